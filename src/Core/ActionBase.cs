/*
 * Behaviour whose per-frame work is a swappable delegate: Update calls _Update, subclasses assign
 * it, and SetNothing restores the starting Utility.Nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace UnityGame.Core
{
	/// <summary>
	/// 更新処理を差し替えるアクション
	/// </summary>
	public class ActionBase : MonoBehaviour
	{
		/// <summary>更新処理</summary>
		protected UnityAction _Update = Utility.Utility.Nothing;

		protected virtual void Update()
		{
			_Update();
		}

		/// <summary>更新処理をなくす</summary>
		public void SetNothing()
		{
			_Update = Utility.Utility.Nothing;
		}
	}
}
