/*
 * Offers the player an optional coin reward for watching an interstitial ad on the result screen,
 * up to the daily limit kept in PresentRecord. Start wires the button to the ad flow. It hides the
 * panel when the game status returns to Init. It slides the panel in when the UI reports Result,
 * provided a coin present remains today and an interstitial is loaded. A click shows a popup whose
 * close starts the ad with OnGetRewarded as its callback, while WaitInterstitial polls for
 * dismissal. Update re-checks availability every frame, so the button and its animation switch off
 * once the limit is reached or no ad is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections;
using UnityGame.Core;
using UI = UnityGame.Core.UI;

namespace UnityGame.App.View
{
    public class PresentCoin : MonoBehaviour
    {
        [SerializeField] DataGame _DataGame;
        [SerializeField]GameObject _Present;
        [SerializeField]Animator _PresentAnime;
        [SerializeField]Text _Text;

        private const float AnimOffset = 500f;
        private const float AnimSec = 0.7f;
        private const float AnimDelay = 0.5f;
        /// <summary>
        /// Save-data record set in Start and read by Update, the stream filters and OnGetRewarded;
        /// Unity runs Start before the first Update, so it is assigned by then.
        /// </summary>
        private PresentRecord record;
        private Button btn;

        private void Update()
        {
            Debug.Log(record.IsPresentCoinAvailable());
            Debug.Log(record.PresentCoinCountDaily);
            bool available = record.IsPresentCoinAvailable() && XioamiAd.GetInstance().GetIsInterstitialLoaded();
            // The alpha check keeps a hidden panel unclickable even while a present is still
            // available.
            btn.interactable = available && _Present.GetComponent<CanvasGroup>().alpha > 0;
            _PresentAnime.enabled = available;
        }        
        
        private void Start()
        {
            var game = Singleton<GameController>.Instance;

            record = SaveManager.Instance.Game.PresentRecord;

            var canvas = _Present.GetComponent<CanvasGroup>();
            btn = _Present.GetButton();
            var rect = _Present.GetRectTransform();
            var defaultPos = rect.anchoredPosition.x;

            // The ?. skips the click wiring when _Present has no Button, and ThrottleFirst drops
            // repeat clicks that arrive within 100 ms of the first.
            _Present.GetComponent<Button>()?
                    .OnClickAsObservable()
                    .ThrottleFirst(System.TimeSpan.FromSeconds(0.1f))
                    .Subscribe(_ =>
            {
                UIManager.Instance.Show("CommonPopup", new UI.PopupParam()
                {
                    ArgmentObject = new CommonPopup.PopupParam()
                    {
                        Type = CommonPopup.PopupType.Single,
                        Text = "需要点击广告\n才能获得奖励",
                    }
                }).SetClose(() =>
                    {
                        // OnGetRewarded is handed to the ad as its reward callback; the coroutine
                        // started next waits for the ad to be dismissed.
                        XioamiAd.GetInstance().ShowInterstitialAds(OnGetRewarded);
                        StartCoroutine(WaitInterstitial());
                    });
                SoundManager.Instance.PlaySe(SoundManager.Se.Decide);
            });

            // 非表示
            game.StreamStatus
                .Where(s => s == GameStatus.Init)
                .Subscribe(_ =>
            {
                canvas.alpha = 0;
                btn.interactable = false;
            });

            // 表示
            UIManager.Instance.StreamEvent
                .Where(x => x == UIEvent.Result)
                .Where(_ => record.IsPresentCoinAvailable())
                .Where(_ => XioamiAd.GetInstance().GetIsInterstitialLoaded())
                .Subscribe(_ =>
            {
                canvas.alpha = 1;
                btn.interactable = true;
                // The panel starts 500 units left of its layout position and eases back after a
                // 0.5 s delay over 0.7 s; with defaultPos 0 it travels from -500 to 0.
                rect.SetAnchoredPositionX(defaultPos - AnimOffset);
                LeanTween.moveX(rect, defaultPos, AnimSec)
                         .setDelay(AnimDelay)
                         .setEaseOutBack();
            });

            // The panel stays hidden and disabled until the first Result event passes both
            // filters.
            canvas.alpha = 0;
            btn.interactable = false;

            // With PresentCoinRatio 3, the label starts with x3 followed by the fixed suffix.
            _Text.text = string.Format("x{0}倍", _DataGame.PresentCoinRatio);
        }

        private IEnumerator WaitInterstitial()
        {
            // Polls once per frame until the ad reports dismissal, then calls InterstitialInvoke.
            while (!XioamiAd.GetInstance().GetInterstitialDismissed())
            {
                yield return null;
            }

            XioamiAd.GetInstance().InterstitialInvoke();
        }

        public void OnGetRewarded()
        {
            var game = Singleton<GameController>.Instance;
            var canvas = _Present.GetComponent<CanvasGroup>();

            // The amount text is captured before the counter and CalcPresent run, so the popup
            // shows the value GetPresentCoin held when the reward arrived.
            var str = game.GetPresentCoin.ToUnit();

            // Counts this claim toward the daily limit of five; after the fifth claim
            // IsPresentCoinAvailable returns false.
            record.PresentCoinCountDaily++;

            game.CalcPresent();

            UIManager.Instance.SendEvent(UIEvent.Present);

            UIManager.Instance.Show("CommonPopup", new UI.PopupParam()
            {
                ArgmentObject = new CommonPopup.PopupParam()
                {
                    Type = CommonPopup.PopupType.Single,
                    Text = "获得\n结晶" + str,
                }
            }).SetClose(() =>
            {
                Debug.Log(record.IsPresentCoinAvailable());
                // Checked after the reward popup closes: once the limit is hit, the panel is
                // hidden and a second popup announces the limit.
                if (!record.IsPresentCoinAvailable())
                {
                    canvas.alpha = 0;
                    btn.interactable = false;

                    UIManager.Instance.Show("CommonPopup", new UI.PopupParam()
                    {
                        ArgmentObject = new CommonPopup.PopupParam()
                        {
                            Type = CommonPopup.PopupType.Single,
                            Text = "已达每日領取上限\n結晶礼物將暫時不再出現",
                        }
                    });
                }
            });
        }
    }
}
