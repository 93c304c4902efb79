/*
 * Purchase screen built on UIBase that supplies its header text id and opens informational message
 * popups from two help buttons. Both buttons throttle repeat clicks to one per 100 ms and play the
 * decide sound after opening their popup. While the screen is open, it sets the drag threshold to
 * 50 through EventSystemController, and on close it passes -1 back.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using UnityGame.Core.UI;

namespace UnityGame.App.View
{
    public class Purchase : UIBase
    {
        [SerializeField]Button _ButtonIntroduction;
        [SerializeField] Button _ButtonNboSCTL;

        protected override string HeaderTextId
        {
            get
            {
                return "Text_Purchase";
            }
        }

        private void Start()
        {
            // 羽織の入手方法ボタンを押したとき
            _ButtonIntroduction.OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
                .Subscribe(_ =>
                {
                    // Title and comment are looked up in TextData by id, so the wording lives in
                    // the text tables rather than here.
                    UIManager.Instance.Show("MessagePopup", new PopupParam()
                    {
                        ArgmentObject = new MessagePopup.PopupParam()
                        {
                            Title = TextData.Get("Text_Gacha_Introduction_Title"),
                            Comment = TextData.Get("Text_Gacha_Introduction_Comment"),
                        }
                    });
                    PlaySeDecide();
                });

            // 「NBO SC TL」疑惑解消ボタンを押したとき
            _ButtonNboSCTL.OnClickAsObservable()
               .ThrottleFirst(TimeSpan.FromSeconds(0.1f))
               .Subscribe(_ =>
               {
                   UIManager.Instance.Show("MessagePopup", new PopupParam()
                   {
                       ArgmentObject = new MessagePopup.PopupParam()
                       {
                           Title = TextData.Get("Text_Gacha_NboSCTL_Title"),
                           Comment = TextData.Get("Text_Gacha_NboSCTL_Comment"),
                       }
                   });
                   PlaySeDecide();
               });
        }

        public override void OnOpen()
        {
            base.OnOpen();

            PlaySeDecide();

            // Set on every open and replaced on every close, so the value of 50 holds only while
            // this screen is shown.
            Utility.EventSystemController.SetDragThreshold(50);
        }

        public override void OnClose()
        {
            base.OnClose();

            Utility.EventSystemController.SetDragThreshold(-1);
        }
    }
}
