// Stand-in for the Unity engine (UnityEngine): the objects, components and services the project calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	public class Object
	{
		public virtual string name { get; set; }
		public static T Instantiate<T>(T original, Transform parent = null) where T : Object => StandIn.Clone(original, parent);
		/// <summary>
		/// Destroy removes the object at once, whereas Unity waits until the end of the frame.
		/// Passing a Component throws an InvalidCastException here instead of removing just that
		/// component.
		/// </summary>
		public static void Destroy(Object obj) => StandIn.Destroy((GameObject)obj);
		public static void DestroyImmediate(Object obj) => StandIn.Destroy((GameObject)obj);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _Components = new List<Component>();
		internal readonly List<IDisposable> _Disposables = new List<IDisposable>();
		internal bool _Active = true;
		internal bool _Destroyed;
		public string tag = "Untagged";
		public Transform transform { get; }
		public bool activeSelf => _Active;
		public bool activeInHierarchy => _Active && (transform.parent == null ? !_Destroyed : transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform._GameObject = this;
			_Components.Add(transform);
			StandIn.Roots.Add(this);
			foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
		}

		public void SetActive(bool value)
		{
			var was = activeInHierarchy;
			_Active = value;
			if (was != activeInHierarchy) StandIn.Propagate(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			component._GameObject = this;
			_Components.Add(component);
			if (activeInHierarchy) StandIn.Wake(component, true);
			return component;
		}

		public T GetComponent<T>() => _Components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !activeInHierarchy) return new T[0];
			return _Components.OfType<T>().Concat(transform._Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default;
		}

		/// <summary>
		/// Matches the exact name only, while Unity also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name) => StandIn.All().FirstOrDefault(go => go.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => StandIn.All().FirstOrDefault(go => go.tag == tag);
	}

	public class Component : Object
	{
		internal GameObject _GameObject;
		internal bool _Awoken;
		public GameObject gameObject => _GameObject;
		public Transform transform => _GameObject.transform;
		public override string name { get => _GameObject.name; set => _GameObject.name = value; }
		public T GetComponent<T>() => _GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => _GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _GameObject.GetComponentInParent<T>();
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		private Transform _Parent;
		internal readonly List<Transform> _Children = new List<Transform>();

		public Transform parent => _Parent;
		public Vector3 position
		{
			get => _Parent == null ? localPosition : _Parent.position + _Parent.rotation * Vector3.Scale(_Parent.lossyScale, localPosition);
			set
			{
				if (_Parent == null) { localPosition = value; return; }
				var local = Quaternion.Inverse(_Parent.rotation) * (value - _Parent.position);
				var scale = _Parent.lossyScale;
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}
		public Quaternion rotation
		{
			get => _Parent == null ? localRotation : _Parent.rotation * localRotation;
			set => localRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value;
		}
		public Vector3 lossyScale => _Parent == null ? localScale : Vector3.Scale(_Parent.lossyScale, localScale);
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			var was = gameObject.activeInHierarchy;
			var (pos, rot) = (position, rotation);
			if (_Parent == null) StandIn.Roots.Remove(gameObject); else _Parent._Children.Remove(this);
			_Parent = parent;
			if (parent == null) StandIn.Roots.Add(gameObject); else parent._Children.Add(this);
			if (worldPositionStays) (position, rotation) = (pos, rot);
			if (was != gameObject.activeInHierarchy) StandIn.Propagate(gameObject, !was);
		}

		public IEnumerator GetEnumerator() => _Children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// Equal to localPosition here. In Unity it is measured from the anchors, so the two differ
		/// whenever the anchors are not at the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool _Enabled = true;
		public bool enabled
		{
			get => _Enabled;
			set
			{
				if (_Enabled == value) return;
				_Enabled = value;
				if (_Awoken && gameObject.activeInHierarchy) StandIn.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => _Enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<(IEnumerator Routine, int Frame)> _Coroutines = new List<(IEnumerator, int)>();
		internal bool _Started;

		/// <summary>最初の yield まで進め、以後は毎フレーム再開する</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) _Coroutines.Add((routine, Time.frameCount));
		}

		internal void RunCoroutines()
		{
			foreach (var c in _Coroutines.ToArray())
			{
				if (c.Frame >= Time.frameCount || !_Coroutines.Remove(c)) continue;
				// Whatever a coroutine yields is ignored here, so WaitForSeconds or a nested
				// routine waits exactly one frame, unlike Unity.
				if (c.Routine.MoveNext() && gameObject.activeInHierarchy) _Coroutines.Add((c.Routine, Time.frameCount));
			}
		}
	}

	public class ScriptableObject : Object { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		/// <summary>
		/// Returns the first camera on any active object, while Unity's Camera.main returns only an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => StandIn.All().Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var center = transform.position;
			var width = orthographicSize * Screen.width / Screen.height;
			// Treats the camera as orthographic and ignores its rotation, unlike Unity, which uses
			// the camera's projection and orientation.
			return new Vector3(center.x + (p.x / Screen.width * 2 - 1) * width, center.y + (p.y / Screen.height * 2 - 1) * orthographicSize, center.z + p.z);
		}
	}

	public class SpriteRenderer : Component { public Vector2 size = Vector2.one; }
	public class CircleCollider2D : Component { public float radius = 0.5f; }
	public class Animator : Behaviour { }
	public class CanvasGroup : Component { public float alpha = 1; public bool interactable = true; }
	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Only logs the clip name; no sound plays.
		/// </summary>
		public void Play() => Debug.Log("Play " + clip?.name);
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static float dpi = 480;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
	}

	public static class Application
	{
		public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UnityGame");
	}

	public enum AndroidActivityIndicatorStyle { Large }
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() => Debug.Log("Activity indicator on");
		public static void StopActivityIndicator() => Debug.Log("Activity indicator off");
	}

	public enum SystemLanguage { ChineseSimplified }

	/// <summary>Java のクラスは同名の stubs のクラスに、メソッドは名前で対応する</summary>
	public class AndroidJavaObject
	{
		private readonly object _Target;
		internal AndroidJavaObject(object target) { _Target = target; }
		public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
		public T Call<T>(string methodName, params object[] args) => (T)_Target.GetType().GetMethod(methodName).Invoke(_Target, args);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		private readonly Type _Type;
		/// <summary>
		/// Looks up a C# type in this assembly by the Java class name instead of reaching a Java
		/// class through JNI.
		/// </summary>
		public AndroidJavaClass(string className) : base(null) { _Type = typeof(AndroidJavaClass).Assembly.GetType(className); }
		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(_Type.GetField(fieldName).GetValue(null));
	}

	public class AndroidJavaProxy
	{
		public AndroidJavaProxy(string javaInterface) { }
		public virtual object Invoke(string methodName, object[] args) => GetType().GetMethod(methodName).Invoke(this, args);
	}
}
