/*
 * Small helpers for GameObjects, RectTransforms and sequences. The Get helpers return whatever
 * GetComponent returns, null when the component is missing. FindMin and FindMax sort the whole
 * sequence and return default, which is null for classes, when it is empty; ties go to the
 * earliest element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UnityGame.Core
{
	/// <summary>
	/// 拡張メソッド
	/// </summary>
	public static class Extensions
	{
		#region GameObject
		public static RectTransform GetRectTransform(this GameObject go) => go.GetComponent<RectTransform>();
		public static Button GetButton(this GameObject go) => go.GetComponent<Button>();
		public static Text GetText(this GameObject go) => go.GetComponent<Text>();

		/// <summary>子孫から名前で探す</summary>
		public static GameObject FindEx(this GameObject go, string name)
		{
			// Depth first: each child is checked and then searched before its next sibling, and go
			// itself is never compared; null means no match.
			foreach (Transform child in go.transform)
			{
				var found = child.name == name ? child.gameObject : child.gameObject.FindEx(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
		#endregion

		#region RectTransform
		public static void SetAnchoredPositionX(this RectTransform rect, float x)
		{
			// Only x changes; y is read back so the vertical anchored position is kept.
			rect.anchoredPosition = new Vector2(x, rect.anchoredPosition.y);
		}
		#endregion

		#region IEnumerable
		/// <summary>selector が最小の要素</summary>
		public static T FindMin<T>(this IEnumerable<T> source, Func<T, float> selector) => source.OrderBy(selector).FirstOrDefault();

		/// <summary>selector が最大の要素</summary>
		public static T FindMax<T>(this IEnumerable<T> source, Func<T, float> selector) => source.OrderByDescending(selector).FirstOrDefault();
		#endregion
	}
}
