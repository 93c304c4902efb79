/*
 * Popup with one text line: OnOpen expects Param.ArgmentObject to be a CommonPopup.PopupParam and
 * shows its Text, so any other argument makes the cast fail.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core.UI;

namespace UnityGame.App.View
{
	/// <summary>
	/// テキストと OK ボタンのポップアップ
	/// </summary>
	public class CommonPopup : UIBase
	{
		public enum PopupType
		{
			Single,
		}

		public class PopupParam
		{
			public PopupType Type { get; set; }
			public string Text { get; set; }
		}

		[SerializeField] private Text _Text;

		public override void OnOpen()
		{
			base.OnOpen();
			_Text.text = ((PopupParam)Param.ArgmentObject).Text;
		}
	}
}
