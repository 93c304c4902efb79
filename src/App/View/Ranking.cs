/*
 * Ranking screen that posts the player's score after game overs and lists the fetched leaderboard.
 * Start listens for GameStatus.GameOver outside the tutorial and posts at most once per five game
 * overs. It then fetches the player's rank and shows the notice object when that rank beats the
 * stored one. OnOpen shows the score, requests the list with CreateList as its callback, stores
 * _Ranking.Rank in the save and shows the banner ad. OnClose sends ReturnResult and hides the
 * banner.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections.Generic;
using UnityGame.Utility;
using UnityGame.Core;
using UnityGame.Core.UI;
using UnityGame.App.Tutorial;

namespace UnityGame.App.View
{
    public class Ranking : UIBase
    {
        [SerializeField] Text _TextMyRank;
        [SerializeField] Text _TextMyScore;

        [SerializeField] RectTransform _Content;
        [SerializeField] GameObject _PrefabItem;

        [SerializeField] GameObject _BtnAnim;
        /// <summary>
        /// Shared by posting, rank lookup and list fetching; its RankingList and Rank feed
        /// CreateList and OnOpen.
        /// </summary>
        private App.Ranking _Ranking = new App.Ranking();

        private List<GameObject> _Items = new List<GameObject>();

        [SerializeField]Button _buttonRankTip;
        protected override string HeaderTextId
        {
            get
            {
                return "Text_Ranking";
            }
        }

        private void Start()
        {
            _TextMyRank.text = TextData.Get("Text_Ranking_Unit").Replace("{n}", "--");
            _TextMyScore.text = "----";
            // Counts the game overs left until the next post; starting at 0 lets the first game
            // over post.
            var limit = 0;

            var game = Singleton<GameController>.Instance;
            var save = SaveManager.Instance;

            game.StreamStatus
                .Where(_ => !TutorialManager.IsTutorial)
                .Where(s => s == GameStatus.GameOver)
                .Do(_ => limit--)
                .Where(_ => limit <= 0)
                .Do(_ => limit = 5)// 最短送信間隔
                .DelayFrame(1)
                .Subscribe(_ =>
                {
                    var score = save.Game.Score.ToRank();
                    _Ranking.PostRanking(score
                        , () => _Ranking.FetchRank(score
                            , (rank) =>
                            {
                                _TextMyRank.text = TextData.Get("Text_Ranking_Unit").Replace("{n}", string.Format("{0}", rank));
                                // A smaller number is a better rank, so the notice shows only when
                                // the fetched rank beats save.Game.Rank.
                                if (rank < save.Game.Rank)
                                {
                                    _BtnAnim.SetActive(true);
                                }
                            })
                        , Utility.Utility.Nothing
                        );
                });

            _BtnAnim.SetActive(false);
        }

        public override void OnOpen()
        {
            base.OnOpen();

            var save = SaveManager.Instance;

            _TextMyScore.text = string.Format("{0}", save.Game.Score.ToUnit(false));

            _Ranking.FetchRanking(CreateList);
            
            // Stores whatever _Ranking.Rank holds right after FetchRanking is called; this becomes
            // the baseline the next fetched rank is compared against.
            save.Game.Rank = _Ranking.Rank;
            _BtnAnim.SetActive(false);

            PlaySeDecide();

            _buttonRankTip.gameObject.SetActive(true);

            XioamiAd.GetInstance().LoadAndShowBannerAds();
        }

        public override void OnClose()
        {
            base.OnClose();

            // ゲームオーバーに戻す
            UIManager.Instance.SendEvent(UIEvent.ReturnResult);
            _buttonRankTip.gameObject.SetActive(false);

            XioamiAd.GetInstance().SetBannerAdsGone();
        }

        private void CreateList()
        {
            // Old rows are destroyed and removed from the list, so each fetch rebuilds the list
            // from scratch.
            _Items.ForEach(x => Object.DestroyImmediate(x));
            _Items.Clear();

            var save = SaveManager.Instance;
            var guid = save.Game.Guid;
            var unit = TextData.Get("Text_Ranking_Unit");
            _Ranking.RankingList.ForEach(x =>
            {
                var item = Instantiate(_PrefabItem);
                _Items.Add(item);
                item.transform.SetParent(_Content, false);

                var text = item.FindEx("TextRank").GetText();
                // The rank shown is the entry's position in RankingList plus one, and rows whose
                // Guid matches the player's take _TextMyRank's colour.
                text.text = unit.Replace("{n}", string.Format("{0}", _Ranking.RankingList.IndexOf(x) + 1));
                if(guid.Equals (x.Guid))
                    text.color = _TextMyRank.color;
                text = item.FindEx("TextScore").GetText();
                text.text = string.Format("{0}", CustomInteger.FromRank(x.Score).ToUnit());
                if (guid.Equals(x.Guid))
                    text.color = _TextMyRank.color;
            });

            var count = _Ranking.RankingList.Count;
            var height = _PrefabItem.GetRectTransform().sizeDelta.y;
            var layout = _Content.GetComponent<VerticalLayoutGroup>();
            var size = _Content.sizeDelta;
            // Content height is the rows times the prefab height, plus the gaps between rows, plus
            // the top and bottom padding; 10 rows of 100 with spacing 10 and padding 20+20 give
            // 1130.
            size.y = (height * count) + (layout.spacing * (count - 1)) +
                (layout.padding.top + layout.padding.bottom);
            _Content.sizeDelta = size;
        }
    }
}
