/*
 * Slides a UI element in from the right by moving it MoveDistance past its recorded anchored
 * position and tweening it back with an ease-out-back overshoot. Start records that position once
 * and plays the entry, later enables replay it, and disabling cancels the tween. EndAnim slides it
 * out in half the time and then invokes the callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.Anim
{
	/// <summary>
	/// 壁からにょき
	/// </summary>
	public class SideContent : MonoBehaviour
	{
		#region privateフィールド
		/// <summary>
		/// デフォルトポジション位置
		/// </summary>
		private Vector2? _DefaultPos;
		#endregion

		#region シリアライズ
		/// <summary>
		/// 移動距離
		/// </summary>
		[SerializeField]
		private float MoveDistance = 500;

		/// <summary>
		/// 速度
		/// </summary>
		[SerializeField]
		private float _Sec = 0.5f;

		/// <summary>
		/// 遅延
		/// </summary>
		[SerializeField]
		private float _Delay = 0.1f;
		#endregion

		private void Start()
		{
			_DefaultPos = gameObject.GetRectTransform().anchoredPosition;
			StartAnim();
		}

		/// <summary>
		/// スタートのアニメーション
		/// </summary>
		private void StartAnim()
		{
			var rectTr = gameObject.GetRectTransform();
			rectTr.SetAnchoredPositionX(_DefaultPos.Value.x + MoveDistance);
			LeanTween.move(rectTr, _DefaultPos.Value, _Sec).setDelay(_Delay).setEaseOutBack().setOvershoot(0.6f);
		}

		/// <summary>
		/// エンドのアニメーション
		/// </summary>
		public void EndAnim(UnityAction cb)
		{
			var rectTr = gameObject.GetRectTransform();
			Vector2 delta = _DefaultPos.Value;
			// The exit target keeps the default y but sets x to MoveDistance itself; for example,
			// default x 100 and distance 500 exit to x 500.
			delta.x = MoveDistance;
			LeanTween.move(rectTr, delta, _Sec * 0.5f).setEaseInBack().setOvershoot(0.6f).setOnComplete(() => cb?.Invoke());
		}


		private void OnEnable()
		{
			// _DefaultPos is null before Start, so the first enable does nothing here and Start
			// plays the entry instead.
			if (_DefaultPos.HasValue)
			{
				StartAnim();
			}
		}

		private void OnDisable()
		{
			LeanTween.cancel(gameObject.GetRectTransform());
		}
	}
}
