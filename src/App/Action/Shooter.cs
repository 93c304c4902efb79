/*
 * Fires enemy shells in radial patterns from a pooled prefab. Start gets a pool of 10 from the
 * PoolManager tagged Pooler/ShellEnemy, but only if IsValid holds. On the next frame, StartAction
 * fires a volley through GeneratorRadialData and repeats it every _Interval seconds while loops
 * remain, or forever when _LoopCount is 0. It calls Done once loops are used up and the generator
 * reports IsFinish. Damage and score are whatever SetDelivaryShellParameter last stored.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityGame.Utility;
using UnityGame.Core;
using UniRx;

namespace UnityGame.App.Action
{
	/// <summary>
	/// 射撃
	/// </summary>
	public class Shooter : ActionOrder, IDeliveryShellEmParameter, IObservableShot
	{
		#region シリアライズデータ

		/// <summary>
		/// シェルプレハブ
		/// </summary>
		[SerializeField]
		private GameObject _PrefabShell;

		/// <summary>
		/// ライフ
		/// </summary>
		[SerializeField]
		private float _Life = 10f;

		/// <summary>
		/// ループ回数
		/// </summary>
		[SerializeField]
		private int _LoopCount = 1;

		/// <summary>
		/// 遅延
		/// </summary>
		[SerializeField]
		private float _Interval = 1f;

		/// <summary>
		/// 攻撃リスト
		/// </summary>
		[SerializeField]
		private List<RadialData> _ListAtk = new List<RadialData>();

		#endregion

		#region プライベートフィールド
		/// <summary>
		/// プーラー
		/// </summary>
		private Pooler _Pooler;

        #endregion

        #region 保護フィールド

        /// <summary>
        /// 追加の更新処理
        /// </summary>
        protected UnityAction _UpdateEx = Utility.Utility.Nothing;
        #endregion

        #region プロパティ
        /// <summary>
        /// 有効か
        /// </summary>
        public bool IsValid { get { return _PrefabShell != null && _ListAtk.Count > 0; } }
		#endregion

		private void Start()
		{
			if (IsValid)
			{
				// This needs an object with that tag and a PoolManager in the scene. When IsValid
				// is false no pool is created, and StartAction reaches Done before using it.
				_Pooler = GameObject.FindGameObjectWithTag("Pooler/ShellEnemy").GetComponent<PoolManager>().Setup(_PrefabShell, 10);
			}
		}

		#region 保護メソッド

		protected override void StartAction()
		{
			if (!enabled)
			{
				return;
			}
			if (!IsValid)
			{
				Done();
				return;
			}
			// 発射関数
			UnityAction<Vector2, RadialData> shot = (dir, atk) =>
			{
				// Each shot takes an inactive pooled object, fills its parameters from this
				// shooter and the RadialData entry, and places it at the shooter. It is then
				// activated with a callback that frees it back to the pool.
				GameObject go = _Pooler.Get(false);
				var param = new ShellEmParameter
				{
					Damage = _ShellVitality,
					Score = _ShellScore,
					Life = _Life,
					Direction = dir,
					Speed = atk.Speed,
					IsDeceleration = atk.IsDeceleration,
					MinimumSpeed = atk.MinimumSpeed,
					DecelerationSpeedSec = atk.DecelerationSpeedSec
				};

				go.transform.position = transform.position;

				var delivery = go.GetComponent<IDeliveryShellEmParameter>();
				if (delivery != null)
				{
					delivery.SetDelivaryShellParameter(param);
				}

				go.GetComponent<IPooler>().Activation(() => _Pooler.Free(go));
			};

			// loop counts the remaining volleys, going 3→2 after the first of three and reaching 0
			// after the third. With _LoopCount 0 it is never decremented.
			int loop = _LoopCount;
			var radial = new GeneratorRadialData() { ListRadial = _ListAtk };

			UnityAction act = () =>
			{
				radial.Shot(this, shot);
				if (_LoopCount > 0)
				{
					loop--;
				}
				// _StreamShot stays null until OnShot is first called, so earlier volleys go
				// unreported.
				_StreamShot?.OnNext(Unit.Default);
			};
			NextFrameAction(() =>
			{
                act();
				if (_LoopCount == 0 || loop > 0)
				{
					IntervalAction(_Interval, act, false);
				}
				_UpdateEx = () =>
				{
					// Done runs only after the last volley and once the generator says its delayed
					// shots are finished. The check then replaces itself with a no-op, so Done is
					// not repeated.
					if (_LoopCount > 0 && loop <= 0 && radial.IsFinish)
					{
						Done();
						_UpdateEx = Utility.Utility.Nothing;
					}
				};
			});
		}

		protected override void Update()
		{
			base.Update();
            // _UpdateEx is a no-op until the first volley installs the completion check.
            _UpdateEx();
		}

		#endregion

		#region プライベートメソッド

		/// <summary>
		/// ランダムディレイなら乱数を
		/// </summary>
		/// <returns></returns>
		private float GetDelay(RadialData atk, int index)
		{
			// With random delay, the result is StartDelay plus a random value between Delay and
			// DelayRandomEnd. Otherwise delays step by index, so StartDelay 0.5, Delay 0.1 and
			// index 3 give 0.8.
			if (atk.IsRandomDelay)
			{
				return atk.StartDelay + Random.Range(atk.Delay, atk.DelayRandomEnd);
			}
			else
			{
				return atk.StartDelay + atk.Delay * index;
			}
		}

		#region IDeliveryShellEmParameter

		/// <summary>
		/// シェルの攻撃力
		/// </summary>
		private CustomInteger _ShellVitality;

		/// <summary>
		/// シェルのスコア
		/// </summary>
		private CustomInteger _ShellScore;

		public void SetDelivaryShellParameter(ShellEmParameter param)
		{
			_ShellVitality = param.Damage;
			_ShellScore = param.Score;
		}

		#endregion

		#region IObservableShot

		/// <summary>
		/// 発射したストリーム
		/// </summary>
		private Subject<Unit> _StreamShot;

		public System.IObservable<Unit> OnShot()
		{
			// Creates the subject on the first request and returns the same one after that.
			return _StreamShot ?? (_StreamShot = new Subject<Unit>());
		}

		#endregion

		#endregion
	}
}
