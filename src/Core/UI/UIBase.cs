/*
 * Base for screens and popups. Awake hides the panel through its CanvasGroup and wires the close
 * button. OnOpen shows the panel and fills the header from TextData when a subclass supplies a
 * text id. OnClose hides the panel and runs the callback last given to SetClose.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGame.App;

namespace UnityGame.Core.UI
{
	/// <summary>
	/// 開くときの引数
	/// </summary>
	public class PopupParam
	{
		public object ArgmentObject { get; set; }
	}

	/// <summary>
	/// UIManager が名前で開く画面・ポップアップ
	/// </summary>
	public class UIBase : MonoBehaviour
	{
		#region シリアライズ
		[SerializeField] private Text _TextHeader;
		[SerializeField] private Button _ButtonClose;
		#endregion

		/// <summary>閉じたときのコールバック</summary>
		private UnityAction _CloseCallback;

		/// <summary>開いたときの引数</summary>
		public PopupParam Param { get; set; }

		/// <summary>ヘッダーのテキストID</summary>
		protected virtual string HeaderTextId
		{
			get { return null; }
		}

		protected virtual void Awake()
		{
			SetVisible(false);
			_ButtonClose?.onClick.AddListener(OnClose);
		}

		public virtual void OnOpen()
		{
			SetVisible(true);
			if (_TextHeader != null && HeaderTextId != null)
			{
				_TextHeader.text = TextData.Get(HeaderTextId);
			}
		}

		/// <summary>隠してからコールバックを呼ぶ</summary>
		public virtual void OnClose()
		{
			SetVisible(false);
			// The callback is cleared before it runs, so it fires once per SetClose, and a new one
			// that it sets, for example by reopening the panel, is not wiped afterwards.
			var callback = _CloseCallback;
			_CloseCallback = null;
			callback?.Invoke();
		}

		public void SetClose(UnityAction callback)
		{
			_CloseCallback = callback;
		}

		public void PlaySeDecide()
		{
			SoundManager.Instance.PlaySe(SoundManager.Se.Decide);
		}

		private void SetVisible(bool isVisible)
		{
			// Needs a CanvasGroup on the same object; only alpha and interactable change, so the
			// object stays active while hidden.
			var canvas = GetComponent<CanvasGroup>();
			canvas.alpha = isVisible ? 1 : 0;
			canvas.interactable = isVisible;
		}
	}
}
