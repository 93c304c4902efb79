/*
 * Places a shell at its barrel position on a weapon. Without an AdjusterData entry matching the
 * weapon's OrbitName, the position is the weapon position plus the barrel offset times the weapon
 * scale. With a match, offsets are taken from the innermost barrel on the same side, scaled by
 * AdjustScale, and added back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityGame.Core;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの調整器
	/// </summary>
	public class ShellAdjuster : MonoBehaviour
	{
		#region シリアライズデータ
		/// <summary>
		/// 調整データ
		/// </summary>
		[SerializeField]
		private List<AdjusterData> _AdjusterData;
		#endregion

		/// <summary>
		/// ポジションをセットする
		/// </summary>
		public void SetPosition(Vector3 weaponPos, BarrelData barrel, WeaponParameter weapon)
		{
			var adjuster = _AdjusterData.FirstOrDefault(x => x.OrbitName.Equals(weapon.Weapon.OrbitName));
			if (adjuster != null)
			{
				// 中央を軸に左右反転
				var barrels = weapon.Orbit.Barrel.Where(x => x.Offset.x * barrel.Offset.x >= 0);
				// Take barrels at x −2, −1, 1 and 2 with barrel x = 2: the same-side set is {1,
				// 2}, the centre bar is 1 and the offset is 1, so AdjustScale.x 2 gives 3 before
				// weapon scale. Barrels at x 0 fall in both sides because the product is 0.
				BarrelData centerBar = barrels.FindMin(x => x.Offset.x);
				if (barrel.Offset.x < 0)
				{
					centerBar = barrels.FindMax(x => x.Offset.x);
				}
				Vector2 offset = barrel.Offset - centerBar.Offset;
				offset.x *= adjuster.AdjustScale.x;
				offset.y *= adjuster.AdjustScale.y;
				transform.position = weaponPos + (Vector3)(centerBar.Offset + offset) * weapon.Weapon.Scale;
			}
			else
			{
				transform.position = weaponPos + (Vector3)barrel.Offset * weapon.Weapon.Scale;
			}
		}

		/// <summary>
		/// 調整データ
		/// </summary>
		[System.Serializable]
		private class AdjusterData
		{
			/// <summary>
			/// 適用するオーブ名
			/// </summary>
			public string OrbitName;
			/// <summary>
			/// 長さに影響する拡縮
			/// </summary>
			public Vector2 AdjustScale = Vector2.one;
		}
	}
}
