/*
 * Serializable weapon settings: how the weapon looks and swings, its barrels and its level, plus
 * the interface that hands them to components in an equip slot. GameController overwrites Lv from
 * the save and passes the whole parameter to every receiver under a slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGame.App.Action
{
	/// <summary>
	/// 武器のパラメータ
	/// </summary>
	[Serializable]
	public class WeaponParameter
	{
		public WeaponData Weapon = new WeaponData();
		public OrbitData Orbit = new OrbitData();
		public int Lv = 1;

		[Serializable]
		public class WeaponData
		{
			public string OrbitName;
			public float Scale = 1f;
		}

		[Serializable]
		public class OrbitData
		{
			/// <summary>回転速度(度/秒)</summary>
			public float Speed;
			/// <summary>振れ幅</summary>
			public float Angle;
			public List<BarrelData> Barrel = new List<BarrelData>();
		}
	}

	/// <summary>
	/// 砲身
	/// </summary>
	[Serializable]
	public class BarrelData
	{
		public Vector2 Offset;
		public float Speed;
		/// <summary>曲がるまでの秒数</summary>
		public float RefractionSec;
		/// <summary>曲がった先の交点の高さ</summary>
		public float CrossDistance;
	}

	/// <summary>
	/// 武器のパラメータを受け取る
	/// </summary>
	public interface IDeliveryWeaponParameter
	{
		void SetDelivaryWeaponParameter(WeaponParameter param);
	}
}
