/*
 * Keeps the player's save in memory and in a JSON file under Application.persistentDataPath. Awake
 * replaces the default GameData with the file's contents if the file exists, and Save writes the
 * whole object back, overwriting the file.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App
{
	/// <summary>
	/// セーブデータ
	/// </summary>
	public class GameData
	{
		public PresentRecord PresentRecord { get; set; } = new PresentRecord();
		public List<WeaponRecord> WeaponList { get; set; } = new List<WeaponRecord>();
		public List<int> EquipWeaponNo { get; set; } = new List<int> { 0 };

		/// <summary>ベストスコア</summary>
		public CustomInteger Score { get; set; }

		/// <summary>前回見たランク</summary>
		public int Rank { get; set; } = int.MaxValue;
		/// <summary>
		/// A new id is made whenever GameData is constructed; loading a file that has one replaces
		/// it.
		/// </summary>
		public string Guid { get; set; } = System.Guid.NewGuid().ToString();
		public int GachaTicket { get; set; }
		public CustomInteger Crystal { get; set; }
	}

	/// <summary>
	/// 武器のセーブデータ
	/// </summary>
	public class WeaponRecord
	{
		public int Lv { get; set; } = 1;
	}

	/// <summary>
	/// セーブ管理
	/// </summary>
	public class SaveManager : Singleton<SaveManager>
	{
		public GameData Game { get; private set; } = new GameData();

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "save.json"); }
		}

		protected override void Awake()
		{
			base.Awake();
			if (File.Exists(FilePath))
			{
				Game = JsonSerializer.Deserialize<GameData>(File.ReadAllText(FilePath));
			}
		}

		public void Save()
		{
			// Creating the directory first lets the first save succeed where the folder does not
			// exist yet.
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Game));
		}
	}
}
