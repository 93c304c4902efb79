/*
 * Broadcasts game events and status changes through UniRx subjects and links saved progress to
 * weapons. Start launches the save's present check as a coroutine, makes the ad calls, copies
 * saved weapon levels into the weapon list and gives each equipped slot its weapon's parameters. A
 * play's crystals times the DataGame ratio form the present that CalcPresent adds to the save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityGame.Core;
using UnityGame.App.Action;
using UniRx;

namespace UnityGame.App
{
	/// <summary>ゲームのイベント</summary>
	public enum GameEvent
	{
		SpecialAttack,
		BossAppear,
		BossDissapear,
	}

	/// <summary>ゲームの状態</summary>
	public enum GameStatus
	{
		Init,
		GameOver,
	}

	/// <summary>
	/// ゲーム制御
	/// </summary>
	public class GameController : Singleton<GameController>
	{
		#region シリアライズ
		[SerializeField] private DataGame _DataGame;

		/// <summary>武器番号ごとのパラメータ</summary>
		[SerializeField] private List<WeaponParameter> _WeaponList = new List<WeaponParameter>();

		/// <summary>装備スロット</summary>
		[SerializeField] private List<GameObject> _EquipSlot = new List<GameObject>();
		#endregion

		private readonly Subject<GameEvent> _StreamEvent = new Subject<GameEvent>();
		private readonly Subject<GameStatus> _StreamStatus = new Subject<GameStatus>();

		#region プロパティ
		public IObservable<GameEvent> StreamEvent { get { return _StreamEvent; } }
		public IObservable<GameStatus> StreamStatus { get { return _StreamStatus; } }

		/// <summary>このプレイの結晶</summary>
		public CustomInteger Crystal { get; set; }

		/// <summary>プレゼントの結晶</summary>
		public CustomInteger GetPresentCoin { get { return Crystal * _DataGame.PresentCoinRatio; } }
		#endregion

		private void Start()
		{
			// The save is already loaded: SaveManager reads its file in Awake, which Unity runs
			// before any Start.
			var save = SaveManager.Instance.Game;
			StartCoroutine(save.PresentRecord.CheckPresent());
			XioamiAd.GetInstance().LoadAndShowSplashAds();
			XioamiAd.GetInstance().LoadInterstitialAds();
			ApplyWeaponList();
			for (int i = 0; i < save.EquipWeaponNo.Count; i++)
			{
				// Each saved slot index must be below _EquipSlot.Count and each number below
				// _WeaponList.Count; the default save equips weapon 0 in slot 0.
				ApplyEquip(i, save.EquipWeaponNo[i]);
			}
		}

		public void SendEvent(GameEvent e)
		{
			_StreamEvent.OnNext(e);
		}

		public void SendStatus(GameStatus status)
		{
			_StreamStatus.OnNext(status);
		}

		/// <summary>プレゼントの結晶を加えて保存</summary>
		public void CalcPresent()
		{
			var save = SaveManager.Instance;
			// Adds Crystal times the ratio, e.g. 100 crystals at ratio 2 add 200, then writes the
			// whole save file.
			save.Game.Crystal += GetPresentCoin;
			save.Save();
		}

		/// <summary>保存したレベルを武器パラメータへ</summary>
		public void ApplyWeaponList()
		{
			var list = SaveManager.Instance.Game.WeaponList;
			for (int i = 0; i < _WeaponList.Count; i++)
			{
				// A save with fewer records than weapons is padded with level 1 records, so a
				// fresh save leaves every weapon at level 1; the padding is not written until
				// Save.
				if (list.Count <= i)
				{
					list.Add(new WeaponRecord());
				}
				_WeaponList[i].Lv = list[i].Lv;
			}
		}

		/// <summary>スロットへ武器 no のパラメータを渡す</summary>
		public void ApplyEquip(int slot, int no)
		{
			foreach (var delivery in _EquipSlot[slot].GetComponentsInChildren<IDeliveryWeaponParameter>(true))
			{
				delivery.SetDelivaryWeaponParameter(_WeaponList[no]);
			}
		}
	}
}
