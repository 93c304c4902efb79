// Stand-in for the Unity host (not Unity's API): the scene, the frame loop and what a scene file or a tap does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class StandIn
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<(Type, string), MethodInfo> _Messages = new Dictionary<(Type, string), MethodInfo>();
		internal static readonly List<GameObject> Roots = new List<GameObject>();

		/// <summary>毎フレーム、Update とコルーチンの後に呼ばれる</summary>
		internal static event Action Frame;

		#region ホスト

		/// <summary>1/60 秒のフレームを進める</summary>
		public static void Step(int frames = 1)
		{
			for (var i = 0; i < frames; i++)
			{
				Time.frameCount++;
				Time.deltaTime = 1 / 60f;
				Time.time += Time.deltaTime;
				var live = All().SelectMany(go => go._Components.OfType<MonoBehaviour>()).ToList();
				foreach (var b in live.Where(b => !b._Started && b.isActiveAndEnabled))
				{
					b._Started = true;
					Send(b, "Start");
				}
				foreach (var b in live.Where(b => b._Started && b.isActiveAndEnabled)) Send(b, "Update");
				// Coroutines run only while their behaviour is enabled, so disabling a component
				// pauses them here. In Unity, disabling the component leaves its coroutines
				// running, and only deactivating the object stops them.
				foreach (var b in live.Where(b => b.isActiveAndEnabled)) b.RunCoroutines();
				LeanTween.Update();
				Frame?.Invoke();
			}
		}

		/// <summary>すべてのオブジェクトと時間を忘れる</summary>
		public static void Reset()
		{
			Roots.Clear();
			Frame = null;
			LeanTween._Tweens.Clear();
			EventSystem.current = null;
			Time.frameCount = 0;
			Time.time = 0;
		}

		/// <summary>シーンファイルのようにシリアライズフィールドを設定する</summary>
		public static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Fields);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>タップ:有効で押せるボタンだけ、EventSystem が有効な間だけ</summary>
		public static bool Click(Button button)
		{
			// With no EventSystem at all this still clicks, whereas in Unity a tap reaches a
			// button only through an EventSystem.
			if (!button.isActiveAndEnabled || !button.IsInteractable() || EventSystem.current?.enabled == false) return false;
			button.onClick.Invoke();
			return true;
		}

		#endregion

		#region エンジン内部

		internal static IEnumerable<GameObject> All() => Roots.ToList().SelectMany(Tree).Where(go => go.activeInHierarchy);
		private static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform._Children.ToList().SelectMany(c => Tree(c.gameObject)));

		internal static void Later(int frames, Action act)
		{
			var at = Time.frameCount + frames;
			Action hook = null;
			hook = () =>
			{
				if (Time.frameCount < at) return;
				Frame -= hook;
				act();
			};
			Frame += hook;
		}

		internal static void Send(object target, string message)
		{
			var type = target.GetType();
			if (!_Messages.TryGetValue((type, message), out var method))
			{
				for (var t = type; method == null && t != null; t = t.BaseType) method = t.GetMethod(message, Fields, Type.EmptyTypes);
				_Messages[(type, message)] = method;
			}
			try { method?.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Wake(Component c, bool on)
		{
			if (on && !c._Awoken)
			{
				c._Awoken = true;
				Send(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && c._Awoken) Send(c, on ? "OnEnable" : "OnDisable");
			if (!on && c is MonoBehaviour m) m._Coroutines.Clear();
		}

		internal static void Propagate(GameObject go, bool on)
		{
			foreach (var c in go._Components.ToArray()) Wake(c, on);
			foreach (var child in go.transform._Children.ToArray()) if (child.gameObject._Active) Propagate(child.gameObject, on);
		}

		internal static void Destroy(GameObject go)
		{
			go.SetActive(false);
			go.transform.SetParent(null, false);
			Roots.Remove(go);
			Kill(go);
		}

		private static void Kill(GameObject go)
		{
			go._Destroyed = true;
			foreach (var c in go._Components.Where(c => c._Awoken)) Send(c, "OnDestroy");
			go._Disposables.ForEach(d => d.Dispose());
			foreach (var child in go.transform._Children) Kill(child.gameObject);
		}

		internal static T Clone<T>(T original, Transform parent) where T : Object
		{
			var source = original as GameObject ?? ((Component)(object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(source, map);
			foreach (var pair in map.ToArray()) if (pair.Key is Component c) CopyFields(c, pair.Value, map);
			copy.transform.SetParent(parent, false);
			copy.SetActive(source._Active);
			return (T)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = source.tag, _Active = false };
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (var c in source._Components.Where(c => !(c is Transform))) map[c] = go.AddComponent(c.GetType());
			foreach (var child in source.transform._Children)
			{
				var copy = CopyTree(child.gameObject, map);
				copy.transform.SetParent(go.transform, false);
				copy._Active = child.gameObject._Active;
			}
			return go;
		}

		/// <summary>public と [SerializeField] のフィールドを写す。複製内への参照は複製を指す</summary>
		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (var t = source.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
					f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
			if (map.TryGetValue(value, out var done)) return done;
			if (value is Object) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			// Plain objects are copied here whether or not they are marked [Serializable], and one
			// object referenced from two fields stays shared in the copy. Unity's Instantiate
			// skips classes without [Serializable] and gives each field its own copy.
			var result = map[value] = Activator.CreateInstance(value.GetType(), true);
			if (value is IList list) foreach (var item in list) ((IList)result).Add(CopyValue(item, map));
			else CopyFields(value, result, map);
			return result;
		}

		#endregion
	}
}
