/*
 * Drives laser shells, where each beam is a sprite whose height grows along the shell direction
 * until it reaches the play-area edge. Awake registers the child SpriteRenderer and its starting
 * height. StartAction resets size and scale, starts a ping-pong width pulse, aims each beam, and
 * installs a per-frame _Update that extends or clamps the height. FinishAction stops the base
 * update and cancels the pulses. _LaserData is protected and Awake is virtual, so subclasses can
 * register more beams, each with its own AddAngle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityGame.Core;

namespace UnityGame.App.Action.Shell
{
	/// <summary>
	/// シェルの弾
	/// </summary>
	public class ShellActionLaser : ShellActionBase
	{
		#region 定数

		/// <summary>
		/// 拡縮時間
		/// </summary>
		private const float ScaleSec = 0.05f;
		#endregion

		#region 拡縮の最大値
		/// <summary>
		/// めっちゃ大きく
		/// </summary>
		private readonly Vector3 ScaleSize = new Vector3(1.05f, 1f, 1f);

		#endregion

		#region 保護フィールド
		/// <summary>
		/// レーザー情報
		/// </summary>
		protected List<LaserData> _LaserData = new List<LaserData>();
		#endregion

		#region 保護メソッド

		/// <summary>
		/// アウェイク
		/// </summary>
		protected virtual void Awake()
		{
			// Only one entry is created here, with AddAngle left at 0. InitHeight keeps the
			// starting height so each StartAction can undo a previous run's growth.
			var laser = new LaserData();
			laser.Render = GetComponentInChildren<SpriteRenderer>();
			laser.InitHeight = laser.Render.size.y;
			_LaserData.Add(laser);
		}

		/// <summary>
		/// 行動開始
		/// </summary>
		protected override void StartAction()
		{
			base.StartAction();
			_LaserData.ForEach(laser =>
			{
				laser.Render.size = new Vector2(laser.Render.size.x, laser.InitHeight);
				laser.Render.transform.localScale = Vector3.one;
				// Scales the beam to 1.05 on X and back every 0.05 s, which flickers its width
				// until FinishAction cancels it.
				LeanTween.scale(laser.Render.gameObject, ScaleSize, ScaleSec).setLoopPingPong();
				// Atan2 gives the direction's angle from +X, and subtracting 90° lines the
				// sprite's up axis up with it. For direction (1,0) the Z rotation is −90° plus
				// AddAngle.
				Quaternion rotate = Quaternion.Euler(0, 0, Mathf.Atan2(_ShellParam.Direction.y, _ShellParam.Direction.x) * Mathf.Rad2Deg - 90 + laser.AddAngle);
				// 角度を直にセットしない, 親依存のシェルは回転させる
				if (GetComponent<ShellParentRotation>() == null)
				{
					// The renderer alone is turned here; when a ShellParentRotation marker is
					// present, the else branch turns the whole shell instead.
					laser.Render.transform.localRotation = rotate;
				}
				else
				{
					transform.localRotation = rotate;
				}
			});
			_Update = () =>
			{
				_LaserData.ForEach(laser =>
				{
					var x = float.MaxValue;
					var y = float.MaxValue;
					// Gives the beam's world-space up axis, and the signs of its components pick
					// which horizontal and vertical boundary the beam heads toward.
					var dir = laser.Render.transform.rotation * Vector3.up;

					//X算出
					if (dir.x >= 0)
					{
						// Needs _WorldMaxPos and _WorldMinPos to hold values by the time the
						// update runs.
						x = DistancePointToPlane(laser.Render.transform.position, Vector2.left, new Vector2(_WorldMaxPos.Value.x, 0));
					}
					else
					{
						x = DistancePointToPlane(laser.Render.transform.position, Vector2.left, new Vector2(_WorldMinPos.Value.x, 0));
					}

					//Y算出
					if (dir.y >= 0)
					{
						y = DistancePointToPlane(laser.Render.transform.position, Vector2.down, new Vector2(0, _WorldMaxPos.Value.y));
					}
					else
					{
						y = DistancePointToPlane(laser.Render.transform.position, Vector2.up, new Vector2(0, _WorldMinPos.Value.y));
					}

					//近い方を採用
					float distance = Mathf.Min(x, y);
					var size = laser.Render.size;
					// The height grows by Speed per second until it reaches the nearer boundary,
					// then snaps to that distance. If the boundary gets closer, the beam shortens
					// at once.
					if (size.y < distance)
					{
						size.y += _ShellParam.Data.Speed * Time.deltaTime;
					}
					else
					{
						size.y = distance;
					}
					laser.Render.size = size;
				});
			};
		}

		/// <summary>
		/// アクション終了
		/// </summary>
		protected override void FinishAction()
		{
			base.FinishAction();
			SetNothing();
			_LaserData.ForEach(laser =>
			{
				LeanTween.cancel(laser.Render.gameObject);
			});
		}

		/// <summary>
		/// 点と平面の最短距離
		/// </summary>
		/// <param name="pos">点の位置</param>
		/// <param name="planeDir">平面の向き</param>
		/// <param name="planePos">平面上の適当な位置</param>
		/// <returns></returns>
		private float DistancePointToPlane(Vector2 pos, Vector2 planeDir, Vector2 planePos)
		{
			// The ray runs along _ShellParam.Direction, and the hit point is pos + t·dir with t =
			// (d − n·pos)/(n·dir). For example, with pos (0,0), n (−1,0), a plane through (5,0)
			// and dir (1,0): d = −5, t = 5, distance 5. When dir is parallel to the plane, n·dir
			// is 0 and the result is not finite.
			Vector2 dir = _ShellParam.Direction;
			var d = Vector2.Dot(planeDir, planePos);                                                  // 平面の原点からの最短距離
			Vector2 intersect = pos + (d - Vector2.Dot(planeDir, pos)) / Vector2.Dot(planeDir, dir) * dir; // 平面との交点
			return Vector2.Distance(intersect, pos);
		}

		#endregion

		/// <summary>
		/// Holds the state of one beam: its renderer, its starting height, and an angle offset in
		/// degrees added to the aim.
		/// </summary>
		protected class LaserData
		{
			/// <summary>
			/// レンダラー
			/// </summary>
			public SpriteRenderer Render { get; set; }

			/// <summary>
			/// 初期のレーザー高さ
			/// </summary>
			public float InitHeight { get; set; }

			/// <summary>
			/// 角度足し
			/// </summary>
			public float AddAngle { get; set; }
		}
	}

}
