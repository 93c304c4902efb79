/*
 * Small static helpers: an empty action, a switch for input on the current EventSystem, and a drag
 * threshold setter that remembers the value it first replaced.
 */
using UnityEngine.EventSystems;

namespace UnityGame.Utility
{
	/// <summary>
	/// 汎用
	/// </summary>
	public static class Utility
	{
		/// <summary>何もしない</summary>
		public static void Nothing()
		{
		}
	}

	/// <summary>
	/// EventSystem の制御
	/// </summary>
	public static class EventSystemController
	{
		/// <summary>最初に変える前のドラッグ閾値</summary>
		private static int? _DefaultDragThreshold;

		/// <summary>入力の受付(支払い中の画面ロック)</summary>
		public static bool IsEnable
		{
			get { return EventSystem.current.enabled; }
			set { EventSystem.current.enabled = value; }
		}

		/// <summary>ドラッグ閾値、負ならデフォルトに戻す</summary>
		public static void SetDragThreshold(int threshold)
		{
			var eventSystem = EventSystem.current;
			// The original threshold is captured only on the first call, so a negative value
			// restores it even after several changes.
			_DefaultDragThreshold = _DefaultDragThreshold ?? eventSystem.pixelDragThreshold;
			eventSystem.pixelDragThreshold = threshold < 0 ? _DefaultDragThreshold.Value : threshold;
		}
	}
}
