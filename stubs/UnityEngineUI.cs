// Stand-in for Unity's UI, events, event system and purchasing types (UnityEngine.UI, .Events, .EventSystems, .Purchasing), not Unity's code.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		private readonly List<UnityAction> _Listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => _Listeners.Add(call);
		public void RemoveListener(UnityAction call) => _Listeners.Remove(call);
		public void Invoke() { foreach (var call in _Listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
		public bool interactable = true;

		/// <summary>自身と親の CanvasGroup がすべて操作可能か</summary>
		public bool IsInteractable()
		{
			// Checks every ancestor's CanvasGroup, enabled or not, and does not stop at one with
			// ignoreParentGroups; Unity's Selectable skips disabled groups and stops climbing at
			// ignoreParentGroups.
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<CanvasGroup>()?.interactable == false) return false;
			return interactable;
		}
	}

	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color(1, 1, 1);
	}

	public class RectOffset { public int left, right, top, bottom; }

	public class VerticalLayoutGroup : Behaviour
	{
		public float spacing;
		public RectOffset padding = new RectOffset();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
		public int pixelDragThreshold = 10;
		private void OnEnable() => current = this;
	}
}

namespace UnityEngine.Purchasing
{
	public class Product { }
	public enum PurchaseFailureReason { Unknown }
}
