/*
 * Starts and stops the sibling shooter according to the parent enemy's vitality rate. After
 * gathering its components, the update polls each frame until the rate falls within the limits. It
 * then hands over damage, score and facing, orders the shot, and switches to a check that calls
 * FinishAction once the rate leaves the range.
 */
using System;
using UnityEngine;
using UnityGame.Core;
using UnityGame.Utility;

namespace UnityGame.App.Action
{
	/// <summary>
	/// 射撃
	/// </summary>
	public class ShooterInvoker : ActionBase, IActionEnemy
	{
		#region シリアライズ

		/// <summary>
		/// 体力最小
		/// </summary>
		[SerializeField, Range(0, 1)]
		private float _VitarityRateLimitMin = 0;

		/// <summary>
		/// 体力最大
		/// </summary>
		[SerializeField, Range(0, 1)]
		private float _VitarityRateLimitMax = 1f;

		/// <summary>
		/// 外部パラメーターを使用する、使用しないとデフォルトに戻る
		/// </summary>
		[SerializeField]
		private bool _IsUseExParameter;

		#endregion

		public void StartAction()
		{
			var emParam = GetComponentInParent<IDeliveryEnemyParameter>()?.GetEnemyParameter(_IsUseExParameter);
			var emProv = GetComponentInParent<EnemyProvider>();
			var shooter = GetComponent<IActionOrder>();
			var shellParam = GetComponent<IDeliveryShellEmParameter>();
			_Update = () =>
			{
				// Both bounds are inclusive, so min 0 and max 0.5 start shooting once the enemy is
				// at or below half vitality.
				if (emProv.VitalityRate >= _VitarityRateLimitMin && emProv.VitalityRate <= _VitarityRateLimitMax)
				{
					// The direction is the object's up axis in world space, captured when shooting
					// starts.
					var param = new ShellEmParameter()
					{
						Damage = emParam.Vitality,
						Score = emParam.Score,
						Direction = transform.rotation * Vector3.up
					};
					shellParam.SetDelivaryShellParameter(param);
					shooter.OrderAction();
					// 上限を超えたら停止
					_Update = () =>
					{
						if (emProv.VitalityRate < _VitarityRateLimitMin || emProv.VitalityRate > _VitarityRateLimitMax)
						{
							FinishAction();
						}
					};
				}
			};
		}

		public void FinishAction()
		{
			// The null-conditional skips DoneAction when no IActionOrder is present.
			GetComponent<IActionOrder>()?.DoneAction();
			SetNothing();
		}
	}
}
