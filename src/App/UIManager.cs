/*
 * Broadcasts UI events through a UniRx subject and opens child windows by GameObject name. Show
 * searches all UIBase components beneath it, inactive ones too, and sets the parameter before
 * calling OnOpen; it throws if no child has the name. AddGachaTicket changes only the in-memory
 * save.
 */
using System;
using System.Linq;
using UnityGame.Core;
using UnityGame.Core.UI;
using UniRx;

namespace UnityGame.App
{
	/// <summary>UIのイベント</summary>
	public enum UIEvent
	{
		Result,
		ReturnResult,
		Present,
		ShowGacha,
	}

	/// <summary>
	/// UI管理
	/// </summary>
	public class UIManager : Singleton<UIManager>
	{
		private readonly Subject<UIEvent> _StreamEvent = new Subject<UIEvent>();

		public IObservable<UIEvent> StreamEvent { get { return _StreamEvent; } }

		public void SendEvent(UIEvent e)
		{
			_StreamEvent.OnNext(e);
		}

		/// <summary>子の UIBase を名前で開く</summary>
		public UIBase Show(string name, PopupParam param)
		{
			var ui = GetComponentsInChildren<UIBase>(true).First(x => x.name == name);
			ui.Param = param;
			ui.OnOpen();
			return ui;
		}

		/// <summary>ガチャチケットを加える</summary>
		public void AddGachaTicket(int num)
		{
			SaveManager.Instance.Game.GachaTicket += num;
		}
	}
}
