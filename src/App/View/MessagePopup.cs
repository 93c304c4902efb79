/*
 * Popup with a title and a body: OnOpen casts Param.ArgmentObject to MessagePopup.PopupParam and
 * copies Title and Comment into the two text fields, so the argument must be of that type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Core.UI;

namespace UnityGame.App.View
{
	/// <summary>
	/// タイトルと本文のポップアップ
	/// </summary>
	public class MessagePopup : UIBase
	{
		public class PopupParam
		{
			public string Title { get; set; }
			public string Comment { get; set; }
		}

		[SerializeField] private Text _TextTitle;
		[SerializeField] private Text _TextComment;

		public override void OnOpen()
		{
			base.OnOpen();
			var param = (PopupParam)Param.ArgmentObject;
			_TextTitle.text = param.Title;
			_TextComment.text = param.Comment;
		}
	}
}
