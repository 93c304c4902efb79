/*
 * Moves a shell straight for RefractionSec seconds, then turns it once toward a point
 * CrossDistance above the parent's starting position. It keeps that heading until it leaves the
 * screen, and AdjustDirection gets the current direction at start and every frame.
 */
using System;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの弾
	/// </summary>
	public class ShellActionRefraction : ShellActionBase
	{
		/// <summary>
		/// 行動開始
		/// </summary>
		protected override void StartAction()
		{
			base.StartAction();
			// The parent position is sampled once, so later parent movement does not shift the
			// turn target.
			var startPos = _ShellParam.Parent.position;
			var dir = _ShellParam.Direction;
			var timer = _ShellParam.Data.RefractionSec;
			_Update = () =>
			{
				transform.position += dir * _ShellParam.Data.Speed * Time.deltaTime;
				if (timer > 0)
				{
					timer -= Time.deltaTime;
					// 開始位置より一定距離進んだ地点から進む
					if (timer <= 0)
					{
						var pos = startPos;
						pos.y += _ShellParam.Data.CrossDistance;
						dir = pos - transform.position;
						dir.Normalize();
					}
				}
				AdjustDirection(dir);

				if (IsOuterScreen())
				{
					Dead();
				}
			};

			AdjustDirection(dir);
		}
	}

}
