// Stand-in for LeanTween (not served by a registry): the tweens the project calls, advanced by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
	internal GameObject _Target;
	internal Func<Action<float>> _Begin;
	private Action<float> _Apply;
	internal float _Time;
	private float _Delay, _Passed, _Overshoot = 1;
	private int _Ease;
	private bool _PingPong;
	private Action _OnComplete;

	public LTDescr setDelay(float delay) { _Delay = delay; return this; }
	public LTDescr setEaseOutBack() { _Ease = 1; return this; }
	public LTDescr setEaseInBack() { _Ease = 2; return this; }
	public LTDescr setOvershoot(float overshoot) { _Overshoot = overshoot; return this; }
	public LTDescr setLoopPingPong() { _PingPong = true; return this; }
	public LTDescr setOnComplete(Action onComplete) { _OnComplete = onComplete; return this; }

	/// <summary>1フレーム進める。終わったら false</summary>
	internal bool Update(float dt)
	{
		if (_Delay > 0)
		{
			_Delay -= dt;
			return true;
		}
		_Apply = _Apply ?? _Begin();
		_Passed += dt;
		var t = _Time > 0 ? _Passed / _Time : 1;
		if (_PingPong)
		{
			t = Mathf.Repeat(t, 2);
			_Apply(t > 1 ? 2 - t : t);
			return true;
		}
		t = Mathf.Clamp01(t);
		var s = 1.70158f * _Overshoot;
		_Apply(_Ease == 1 ? (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1 : _Ease == 2 ? t * t * ((s + 1) * t - s) : t);
		if (t < 1) return true;
		_OnComplete?.Invoke();
		return false;
	}
}

public static class LeanTween
{
	internal static readonly List<LTDescr> _Tweens = new List<LTDescr>();

	private static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
	{
		var tween = new LTDescr { _Target = target, _Time = time, _Begin = begin };
		_Tweens.Add(tween);
		return tween;
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) => Add(gameObject, time, () =>
	{
		var tr = gameObject.transform;
		var from = tr.localScale;
		return t => tr.localScale = from + (to - from) * t;
	});

	public static LTDescr move(RectTransform rect, Vector3 to, float time) => Add(rect.gameObject, time, () =>
	{
		Vector3 from = rect.anchoredPosition;
		return t => rect.anchoredPosition = from + (to - from) * t;
	});

	public static LTDescr moveX(RectTransform rect, float to, float time) => Add(rect.gameObject, time, () =>
	{
		var from = rect.anchoredPosition.x;
		return t => rect.anchoredPosition = new Vector2(from + (to - from) * t, rect.anchoredPosition.y);
	});

	/// <summary>近い方へ回す</summary>
	public static LTDescr rotateZ(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
	{
		var tr = gameObject.transform;
		var from = tr.localEulerAngles.z;
		var delta = ((to - from) % 360 + 540) % 360 - 180;
		return t => tr.localRotation = Quaternion.Euler(0, 0, from + delta * t);
	});

	public static void cancel(GameObject gameObject) => _Tweens.RemoveAll(t => t._Target == gameObject);
	public static void cancel(RectTransform rect) => cancel(rect.gameObject);

	/// <summary>
	/// Tweens advance only when StandIn.Step runs a frame, each by its fixed 1/60 s, rather than on
	/// Unity's own frame loop.
	/// </summary>
	internal static void Update()
	{
		foreach (var tween in _Tweens.ToArray())
			if (_Tweens.Contains(tween) && !tween.Update(Time.deltaTime)) _Tweens.Remove(tween);
	}
}
