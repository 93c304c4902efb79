/*
 * Describes fan-shaped volleys and fires them over time. GeneratorRadialData.Shot starts one
 * coroutine on the owner per bullet, counting it in _Waiting. Each coroutine waits its delay,
 * works out its angle inside the fan, uncounts itself and hands the direction and its RadialData
 * to the shot callback, so IsFinish turns true once every started bullet has fired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.App.Action
{
	/// <summary>
	/// 扇状の攻撃
	/// </summary>
	[Serializable]
	public class RadialData
	{
		/// <summary>弾数</summary>
		public int Count = 1;
		/// <summary>扇の角度</summary>
		public float Angle;
		public float Speed = 5f;
		public bool IsDeceleration;
		public float MinimumSpeed;
		public float DecelerationSpeedSec;
		public float StartDelay;
		/// <summary>1発ごとの遅延、ランダムなら最小</summary>
		public float Delay;
		public bool IsRandomDelay;
		public float DelayRandomEnd;
	}

	/// <summary>
	/// 扇状の攻撃の発射
	/// </summary>
	public class GeneratorRadialData
	{
		/// <summary>まだ撃っていない弾の数</summary>
		private int _Waiting;

		public List<RadialData> ListRadial { get; set; }

		/// <summary>すべて撃ち終えたか</summary>
		public bool IsFinish
		{
			get { return _Waiting == 0; }
		}

		/// <summary>owner の上方向を中心に、遅延ごとに shot を呼ぶ</summary>
		public void Shot(MonoBehaviour owner, UnityAction<Vector2, RadialData> shot)
		{
			foreach (var radial in ListRadial)
			{
				for (int i = 0; i < radial.Count; i++)
				{
					_Waiting++;
					// Coroutines run on the owner, so deactivating it stops pending bullets and
					// leaves them counted in _Waiting.
					owner.StartCoroutine(Fire(owner.transform, radial, i, shot));
				}
			}
		}

		private IEnumerator Fire(Transform owner, RadialData radial, int index, UnityAction<Vector2, RadialData> shot)
		{
			var delay = radial.IsRandomDelay
				? radial.StartDelay + UnityEngine.Random.Range(radial.Delay, radial.DelayRandomEnd)
				: radial.StartDelay + radial.Delay * index;
			// A delay of zero or less fires within the Shot call itself, without waiting a frame.
			for (; delay > 0; delay -= Time.deltaTime)
			{
				yield return null;
			}
			// Bullets spread evenly across Angle, centred on the owner's up axis: Count 5 and
			// Angle 60 give -30, -15, 0, 15 and 30 degrees; a single bullet goes straight.
			var angle = radial.Count > 1 ? radial.Angle * (index / (radial.Count - 1f) - 0.5f) : 0;
			_Waiting--;
			shot(Quaternion.Euler(0, 0, angle) * (owner.rotation * Vector3.up), radial);
		}
	}
}
