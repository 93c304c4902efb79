/*
 * Drives one purchase button whose product is picked from DataGacha.PurchaseList by _Index. A
 * click starts the payment through XiaomiPay and locks the screen. WaitPay polls the listener
 * until it finishes, then routes to CompletePurchase or FailedPurchase; both unlock the screen and
 * show a popup. A ticket purchase adds tickets, and an enhancement purchase raises every weapon to
 * the current top level. The button stays disabled and dimmed until its amount label gets text,
 * and that label is trimmed whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.Purchasing;
using System.Collections;
using System.Linq;
using UnityGame.Core;
using UI = UnityGame.Core.UI;

namespace UnityGame.App.View
{

    public class PurchaseItem : MonoBehaviour
    {
        [SerializeField] DataGacha _DataGacha;
        [SerializeField] int _Index;
        [SerializeField] GameObject _Icon;
        [SerializeField] Text _TextAmount;
        /// <summary>
        /// A new listener replaces this on every Pay call, and WaitPay reads the current instance
        /// each frame.
        /// </summary>
        private PayApiListenerCallBack PayListenerCB;

        private Button _Button;

        private void Start()
        {
            _Button = gameObject.GetButton();
            // Listeners run in the order added: Pay starts the payment first, then the screen is
            // locked.
            _Button.onClick.AddListener(() => Pay());
            _Button.onClick.AddListener(() => ScreenLock(true));

            var info = _DataGacha.PurchaseList[_Index];

            switch (info.Type)
            {
                case PurchaseItemType.GachaTicket:
                    break;
                case PurchaseItemType.EnhancementAll:
                    _Icon.SetActive(false);
                    // The hidden icon's room is given to the amount label by widening it 100
                    // units.
                    Vector2 size = _TextAmount.gameObject.GetRectTransform().sizeDelta;
                    size.x = size.x + 100;
                    _TextAmount.gameObject.GetRectTransform().sizeDelta = size;
                    break;
            }

            StartCoroutine(WaitInitialize());

            _TextAmount
                .ObserveEveryValueChanged(a => a.text)
                .Subscribe(_ =>
            {
                // Cuts from the last '(' to the end, and ticket labels also lose every space; for
                // example 'x 10 (abc)' becomes 'x10'. Writing the text back triggers one more
                // change, which finds nothing left to strip.
                int addSign = _TextAmount.text.LastIndexOf("(");
                if (addSign >= 0)
                {
                    _TextAmount.text = _TextAmount.text.Remove(addSign);
                } 
                if (info.Type == PurchaseItemType.GachaTicket)
                {
                    _TextAmount.text = _TextAmount.text.Replace(" ","");
                }

            });
        }

        private IEnumerator WaitInitialize()
        {
            var btn   = gameObject.GetButton();
            var canvas = GetComponent<CanvasGroup>();
            btn.interactable = false;
            canvas.alpha = 0.5f;

            // Nothing in this class fills the label, so the button stays at half alpha and
            // disabled until other code sets the text.
            while (string.IsNullOrEmpty(_TextAmount.text))
            {
                yield return null;
            }

            btn.interactable = true;
            canvas.alpha = 1.0f;
        }
        
        IEnumerator WaitPay()
        {
            // Polled once a frame; the screen stays locked until the listener reports isFinish.
            while (!PayListenerCB.isFinish)
            {
                yield return null;
            }

            if(!PayListenerCB.isError)
            {
                // No Product object exists on this path, so null is passed; CompletePurchase reads
                // the item through _Index instead.
                CompletePurchase(null);
                XioamiAd.GetInstance().ShowInterstitialAds(()=>
                {
                    //広告おわった後
                });
            }
            else
            {
                FailedPurchase(null, PurchaseFailureReason.Unknown);
            }
        }

        void Pay()
        {
            Debug.Log("Pay");
            PayListenerCB = new PayApiListenerCallBack();
            // Sends the product code with the argument 1 and the fresh listener; WaitPay then
            // watches that same listener.
            XiaomiPay.Pay(_DataGacha.PurchaseList[_Index].ProductCode, 1, PayListenerCB);
            StartCoroutine(WaitPay());
        }

        private void CompletePurchase(Product product)
        {
            var info = _DataGacha.PurchaseList[_Index];

            string comment = string.Empty;

            switch (info.Type)
            {
                case PurchaseItemType.GachaTicket:
                    // 羽織券を加算
                    UIManager.Instance.AddGachaTicket(info.Num);
                    UIManager.Instance.SendEvent(UIEvent.ShowGacha);

                    // 「羽織券がN枚追加されました」テキストを表示
                    comment = TextData.Get("Text_Purchase_Popup_GachaTicket");
                    // The placeholders {ticketname}, {num} and {unit} are filled in turn; with Num
                    // 10, the {num} slot becomes 10.
                    comment = comment.Replace("{ticketname}", TextData.Get("Text_Gacha_Ticket"));
                    comment = comment.Replace("{num}", info.Num.ToString());
                    comment = comment.Replace("{unit}", TextData.Get("Text_Gacha_Ticket_Unit"));

                    break;
                case PurchaseItemType.EnhancementAll:

                    // 「全羽織の強化値がMAXになりました」テキストを表示
                    comment = TextData.Get("Text_Purchase_Popup_EnhancementAll");
                    SetWeaponLvMax();
                    break;
            }

            // Saving happens before the unlock, so the granted items are stored before the player
            // can act again.
            SaveManager.Instance.Save();

            ScreenLock(false);

            // 購入完了ポップアップを表示
            UIManager.Instance.Show("CommonPopup", new UI.PopupParam()
            {
                ArgmentObject = new CommonPopup.PopupParam()
                {
                    Type = CommonPopup.PopupType.Single,
                    Text = comment,
                }
            });
        }

        public void FailedPurchase(Product product, PurchaseFailureReason reason)
        {
            var comment = TextData.Get("Text_Purchase_Popup_Failed");

            UIManager.Instance.Show("CommonPopup", new UI.PopupParam()
            {
                ArgmentObject = new CommonPopup.PopupParam()
                {
                    Type = CommonPopup.PopupType.Single,
                    Text = comment,
                }
            });

            ScreenLock(false);

            // An interstitial is shown after a failure as well as after a success.
            XioamiAd.GetInstance().ShowInterstitialAds(()=>
            {
                //広告おわった後
            });
        }

        void SetWeaponLvMax()
        {
            var save = SaveManager.Instance;
            var game = Singleton<GameController>.Instance;

            var list = save.Game.WeaponList;
            // Levels are raised to the highest level any weapon already has, not to a fixed cap,
            // so levels 3, 7 and 5 all become 7. Max throws on an empty list, so WeaponList must
            // hold at least one weapon.
            var lv = list.Max(x => x.Lv);
            list.ForEach(x => x.Lv = lv);

            // 反映
            game.ApplyWeaponList();
            // Each equipped weapon number is applied to the slot given by its index in
            // EquipWeaponNo.
            save.Game.EquipWeaponNo.ForEach(x => game.ApplyEquip(save.Game.EquipWeaponNo.IndexOf(x), x));
        }
        private void ScreenLock(bool isLock)
        {
            // Locking turns off input through EventSystemController and shows the large activity
            // indicator; unlocking reverses both.
            Utility.EventSystemController.IsEnable = !isLock;
            if (isLock)
            {
                Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
                Handheld.StartActivityIndicator();
            }
            else
            {
                Handheld.StopActivityIndicator();
            }
        }
    }
}
