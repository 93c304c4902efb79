/*
 * Swings the weapon back and forth on a cosine curve over an arc of Orbit.Angle degrees centred on
 * zero.
 */
using UnityEngine;
using UnityGame.Core;
using UnityEngine.Events;

namespace UnityGame.App.Action.Weapon
{
	/// <summary>
	/// 武器の往復回転
	/// </summary>
	public class WeaponActionRotationPingPong : WeaponActionBase
	{
		protected override void Setup()
		{
			float t = 0;
            float angle = _WeaponParam.Orbit.Angle;
			// t cycles over 0..2 at Speed/180 per second, so one full swing takes 360/Speed
			// seconds (4 s at Speed 90). val runs 1→0→1, so the swing starts at +angle/2.
			float speed = _WeaponParam.Orbit.Speed / 180;
			_Update = () =>
			{
				t = Mathf.Repeat(t + speed * Time.deltaTime, 2);
				var val = Mathf.Cos(t * Mathf.PI) * 0.5f + 0.5f;
				Vector3 euler = transform.localEulerAngles;
				euler.z = Mathf.Lerp(-angle * 0.5f, angle * 0.5f, val);
				transform.localEulerAngles = euler;
			};
		}
	}

}
