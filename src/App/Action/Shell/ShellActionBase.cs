/*
 * Base behaviour for pooled projectiles, fed either by a weapon or by an enemy. One of the two
 * SetDelivaryShellParameter overloads picks the mode, and Activation stores the free callback and
 * starts the shell. Per-frame movement runs through the inherited _Update, and Update adds a life
 * countdown and slowing only for enemy shells. Dead stops everything, hides the object and hands
 * it back through the callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityGame.Core;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルのパラメータ
	/// </summary>
	public class ShellParameter
	{
		public Vector3 Direction;
		public Transform Parent;
		public BarrelData Data;
	}

	/// <summary>
	/// シェルの基底
	/// </summary>
	public abstract class ShellActionBase : ActionBase, IPooler, IDeliveryShellEmParameter
	{
		#region 保護フィールド
		protected ShellParameter _ShellParam = new ShellParameter();

		/// <summary>画面の左下(ワールド)</summary>
		protected Vector2? _WorldMinPos;

		/// <summary>画面の右上(ワールド)</summary>
		protected Vector2? _WorldMaxPos;
		#endregion

		#region プライベートフィールド
		/// <summary>敵のシェルのパラメータ</summary>
		private ShellEmParameter _EmParam;
		private float _Life;
		private UnityAction _OnFree;
		#endregion

		/// <summary>武器のシェル</summary>
		public void SetDelivaryShellParameter(ShellParameter param)
		{
			_ShellParam = param;
			_EmParam = null;
		}

		/// <summary>敵のシェル</summary>
		public void SetDelivaryShellParameter(ShellEmParameter param)
		{
			_EmParam = param;
			// Enemy shells get a fresh ShellParameter whose BarrelData carries only the speed,
			// which Update then lowers; Parent stays null.
			_ShellParam = new ShellParameter
			{
				Direction = param.Direction,
				Data = new BarrelData { Speed = param.Speed },
			};
		}

		public void Activation(UnityAction onFree)
		{
			_OnFree = onFree;
			gameObject.SetActive(true);
			StartAction();
		}

		/// <summary>終えてプールに戻る</summary>
		public void Dead()
		{
			FinishAction();
			SetNothing();
			gameObject.SetActive(false);
			var onFree = _OnFree;
			// The callback is cleared before it runs, so a second Dead, from the callback or
			// later, cannot free the shell twice.
			_OnFree = null;
			onFree?.Invoke();
		}

		#region 保護メソッド

		protected virtual void StartAction()
		{
			var camera = Camera.main;
			// Screen corners are taken in world space when the shell starts, so IsOuterScreen
			// needs StartAction to have run first.
			_WorldMinPos = camera.ScreenToWorldPoint(Vector3.zero);
			_WorldMaxPos = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
			_Life = _EmParam == null ? 0 : _EmParam.Life;
		}

		protected virtual void FinishAction()
		{
		}

		protected override void Update()
		{
			base.Update();
			if (_EmParam == null || !gameObject.activeSelf)
			{
				return;
			}
			if (_EmParam.IsDeceleration)
			{
				// MinimumSpeed まで DecelerationSpeedSec 秒で落とす
				var speed = _ShellParam.Data.Speed - (_EmParam.Speed - _EmParam.MinimumSpeed) / _EmParam.DecelerationSpeedSec * Time.deltaTime;
				_ShellParam.Data.Speed = Mathf.Max(speed, _EmParam.MinimumSpeed);
			}
			_Life -= Time.deltaTime;
			if (_Life <= 0)
			{
				Dead();
			}
		}

		/// <summary>画面外か</summary>
		protected bool IsOuterScreen()
		{
			var pos = transform.position;
			return pos.x < _WorldMinPos.Value.x || pos.x > _WorldMaxPos.Value.x || pos.y < _WorldMinPos.Value.y || pos.y > _WorldMaxPos.Value.y;
		}

		/// <summary>進行方向を向く</summary>
		protected void AdjustDirection()
		{
			AdjustDirection(_ShellParam.Direction);
		}

		protected void AdjustDirection(Vector3 dir)
		{
			// Subtracting 90 turns the sprite's up axis along dir: (0,1) gives 0 degrees and (1,0)
			// gives -90.
			transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90);
		}

		#endregion
	}
}
