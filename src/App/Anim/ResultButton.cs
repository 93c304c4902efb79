/*
 * Pops the object in each time it is enabled, growing from 1% scale to full size after _Delay with
 * an ease-out-back overshoot. Disabling cancels the tween, and the next enable resets the scale.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core;

namespace UnityGame.App.Anim
{
	/// <summary>
	/// 伸びながら登場する
	/// </summary>
	public class ResultButton : MonoBehaviour
	{
		#region シリアライズ

		/// <summary>
		/// 遅延
		/// </summary>
		[SerializeField]
		private float _Delay = 0;

		/// <summary>
		/// 秒数
		/// </summary>
		[SerializeField]
		private float _Sec = 0.3f;

		#endregion

		void OnEnable()
		{
			transform.localScale = Vector3.one * 0.01f;
			LeanTween.scale(gameObject, Vector3.one, _Sec).setDelay(_Delay).setEaseOutBack();
		}

		private void OnDisable()
		{
			LeanTween.cancel(gameObject);
		}
	}
}
