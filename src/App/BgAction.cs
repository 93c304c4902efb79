/*
 * Rotates the background to _RotZ degrees when a boss appears and back to its starting Z angle,
 * read in Start, when the boss disappears. Each turn takes _ChangeSce seconds.
 */
using UniRx;
using UnityEngine;
using UnityGame.Core;

namespace UnityGame.App
{
	/// <summary>
	/// 背景の回転
	/// </summary>
	public class BgAction : MonoBehaviour
	{
		#region シリアライズで設定できる変数
		[SerializeField]
		private float _RotZ = -30f;

		[SerializeField]
		private float _ChangeSce = 0.7f;
		#endregion

		private void Start()
		{
			float defaultRotZ = transform.rotation.eulerAngles.z;
			var stream = GameController.Instance.StreamEvent;
			stream.Where(s => s == GameEvent.BossAppear).Subscribe(_ => PlayAnim(_RotZ));
			stream.Where(s => s == GameEvent.BossDissapear).Subscribe(_ => PlayAnim(defaultRotZ));
		}

		/// <summary>
		/// アニメーションの開始
		/// </summary>
		private void PlayAnim(float rot)
		{
			// Cancelling first lets a new event interrupt a rotation that is still running.
			LeanTween.cancel(gameObject);
			LeanTween.rotateZ(gameObject, rot, _ChangeSce);
		}
	}
}
