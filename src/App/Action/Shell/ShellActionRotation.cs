/*
 * Spins the shell about its Z axis at _RotationSpeed degrees per second without moving it. The
 * spin starts again from no rotation each time the action begins.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの弾
	/// </summary>
	public class ShellActionRotation : ShellActionBase
	{
		#region シリアライズデータ

		/// <summary>
		/// 回転速度
		/// </summary>
		[SerializeField]
		private float _RotationSpeed = 40f;

		#endregion

		/// <summary>
		/// 行動開始
		/// </summary>
		protected override void StartAction()
		{
			base.StartAction();
			transform.rotation = Quaternion.identity;
			_Update = () =>
			{
				transform.Rotate(Vector3.forward, _RotationSpeed * Time.deltaTime);
			};
		}
	}

}
