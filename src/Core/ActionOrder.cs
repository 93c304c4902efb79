/*
 * Behaviour that starts on OrderAction and runs frame timers until DoneAction. Timers are
 * functions kept in a list and called each Update after the base delegate; one that returns false
 * is dropped, and Done clears them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core
{
	/// <summary>
	/// 命令できるアクション
	/// </summary>
	public interface IActionOrder
	{
		void OrderAction();
		void DoneAction();
	}

	/// <summary>
	/// 命令で始まり Done で終わるアクション
	/// </summary>
	public abstract class ActionOrder : ActionBase, IActionOrder
	{
		#region プライベートフィールド
		/// <summary>タイマー、終わったら false を返す</summary>
		private readonly List<Func<bool>> _Timers = new List<Func<bool>>();
		#endregion

		public void OrderAction()
		{
			StartAction();
		}

		public void DoneAction()
		{
			Done();
		}

		#region 保護メソッド

		protected abstract void StartAction();

		/// <summary>命令を終えてタイマーを止める</summary>
		protected void Done()
		{
			_Timers.Clear();
		}

		/// <summary>次のフレームで実行</summary>
		protected void NextFrameAction(UnityAction act)
		{
			var frame = Time.frameCount;
			_Timers.Add(() =>
			{
				// Keeps waiting during the frame it was registered in, then runs once on a later
				// frame and is removed.
				if (Time.frameCount == frame)
				{
					return true;
				}
				act();
				return false;
			});
		}

		/// <summary>Done まで sec 秒ごとに実行、isFirst なら今も実行</summary>
		protected void IntervalAction(float sec, UnityAction act, bool isFirst)
		{
			if (isFirst)
			{
				act();
			}
			var timer = 0f;
			_Timers.Add(() =>
			{
				timer += Time.deltaTime;
				if (timer >= sec)
				{
					// Carrying the remainder keeps the rhythm: with sec 0.5 and frames of 0.3, the
					// timer reaches 0.6, runs once and keeps 0.1; a long frame still runs it only
					// once.
					timer -= sec;
					act();
				}
				return true;
			});
		}

		protected override void Update()
		{
			base.Update();
			foreach (var timer in _Timers.ToArray())
			{
				// Iterating a copy lets callbacks add timers or call Done; Contains skips a timer
				// removed earlier in the same pass, and new timers wait for the next frame.
				if (_Timers.Contains(timer) && !timer())
				{
					_Timers.Remove(timer);
				}
			}
		}

		#endregion
	}
}
