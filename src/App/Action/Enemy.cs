/*
 * Holds an enemy's remaining vitality and starts and stops its behaviours. EnemyProvider copies
 * the configured maximum into the remaining value on Awake and calls StartAction on every active
 * IActionEnemy beneath it on Start. On the blow that brings vitality to zero or below, it clamps
 * vitality to zero and calls FinishAction on those behaviours once.
 */
using System;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.Action
{
	/// <summary>
	/// 敵の行動
	/// </summary>
	public interface IActionEnemy
	{
		void StartAction();
		void FinishAction();
	}

	/// <summary>
	/// 敵のパラメータ
	/// </summary>
	[Serializable]
	public class EnemyParameter
	{
		public CustomInteger Vitality;
		public CustomInteger Score;
	}

	/// <summary>
	/// 敵のパラメータを渡す
	/// </summary>
	public interface IDeliveryEnemyParameter
	{
		EnemyParameter GetEnemyParameter(bool useEx);
	}

	/// <summary>
	/// 敵の根元
	/// </summary>
	public class EnemyProvider : MonoBehaviour, IDeliveryEnemyParameter
	{
		[SerializeField] private EnemyParameter _Parameter = new EnemyParameter();

		/// <summary>残りの体力</summary>
		private CustomInteger _Vitality;

		/// <summary>残りの体力 / 最大</summary>
		public float VitalityRate
		{
			get { return _Vitality / _Parameter.Vitality; }
		}

		private void Awake()
		{
			_Vitality = _Parameter.Vitality;
		}

		private void Start()
		{
			foreach (var action in GetComponentsInChildren<IActionEnemy>())
			{
				action.StartAction();
			}
		}

		/// <summary>ダメージ、体力がなくなったら行動を終える</summary>
		public void Damage(CustomInteger damage)
		{
			if (VitalityRate <= 0)
			{
				return;
			}
			// Example: max 100, hits of 30 then 80 leave 70 (rate 0.7) and then -10, which is
			// clamped to 0; later calls return at the first check.
			_Vitality -= damage;
			if (VitalityRate <= 0)
			{
				_Vitality = 0;
				foreach (var action in GetComponentsInChildren<IActionEnemy>())
				{
					action.FinishAction();
				}
			}
		}

		public EnemyParameter GetEnemyParameter(bool useEx)
		{
			return _Parameter;
		}
	}
}
