/*
 * Moves the shell along its fixed direction at its data speed each frame and aligns it through
 * AdjustDirection. It kills the shell once it is outside the screen.
 */
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの弾
	/// </summary>
	public class ShellActionStraight : ShellActionBase
	{
		/// <summary>
		/// 行動開始
		/// </summary>
		protected override void StartAction()
		{
			base.StartAction();
			_Update = () =>
			{
				transform.position += _ShellParam.Direction * _ShellParam.Data.Speed * Time.deltaTime;
				AdjustDirection();

				if (IsOuterScreen())
				{
					Dead();
				}
			};

			AdjustDirection();
		}
	}

}
