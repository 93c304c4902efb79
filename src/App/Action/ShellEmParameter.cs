/*
 * Carries the settings an enemy shell starts with, the interface through which a shell receives
 * them, and a stream that reports each shot as a Unit. ShellActionBase implements the receiving
 * side, reading Life for its countdown and the deceleration fields each frame.
 */
using UnityEngine;
using UnityGame.Core;
using UniRx;

namespace UnityGame.App.Action
{
	/// <summary>
	/// 敵のシェルのパラメータ
	/// </summary>
	public class ShellEmParameter
	{
		public CustomInteger Damage;
		public CustomInteger Score;
		public float Life;
		public Vector2 Direction;
		public float Speed;
		public bool IsDeceleration;
		public float MinimumSpeed;
		public float DecelerationSpeedSec;
	}

	/// <summary>
	/// 敵のシェルのパラメータを受け取る
	/// </summary>
	public interface IDeliveryShellEmParameter
	{
		void SetDelivaryShellParameter(ShellEmParameter param);
	}

	/// <summary>
	/// 発射を通知する
	/// </summary>
	public interface IObservableShot
	{
		System.IObservable<Unit> OnShot();
	}
}
