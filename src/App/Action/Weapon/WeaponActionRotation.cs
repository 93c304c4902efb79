/*
 * Rotates the weapon continuously about Z at Orbit.Speed degrees per second.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.Action.Weapon
{
	/// <summary>
	/// 武器の回転
	/// </summary>
	public class WeaponActionRotation : WeaponActionBase
	{
		protected override void Setup()
		{
			_Update = () =>
			{
				transform.Rotate(Vector3.forward, _WeaponParam.Orbit.Speed * Time.deltaTime);
			};
		}
	}

}
