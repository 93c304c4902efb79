/*
 * Talks to an online ranking over HTTP with UnityWebRequest. Each call goes through Send, which
 * waits for completion and then either passes the response body to a success callback or logs the
 * error and calls the error callback. The rank and the top list are parsed from plain-text bodies
 * and kept for readers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace UnityGame.App
{
	/// <summary>
	/// ランキングの1行
	/// </summary>
	public class RankingData
	{
		public string Guid;
		public long Score;
	}

	/// <summary>
	/// オンラインランキング
	/// </summary>
	public class Ranking
	{
		private const string Url = "https://mbaas.api.nifcloud.com/2013-09-01/applications/YOUR_APPLICATION_ID/ranking";

		/// <summary>上位から</summary>
		public List<RankingData> RankingList { get; } = new List<RankingData>();

		/// <summary>最後に取得したランク</summary>
		public int Rank { get; private set; } = int.MaxValue;

		/// <summary>自分のスコアを送る</summary>
		public void PostRanking(long score, UnityAction onSuccess, UnityAction onError)
		{
			var guid = SaveManager.Instance.Game.Guid;
			Send(new UnityWebRequest(string.Format("{0}?guid={1}&score={2}", Url, guid, score), "POST"), _ => onSuccess(), onError);
		}

		/// <summary>score のランクを取得</summary>
		public void FetchRank(long score, UnityAction<int> callback)
		{
			Send(UnityWebRequest.Get(Url + "/rank?score=" + score), text =>
			{
				// The body must be a bare integer; Rank keeps int.MaxValue until a fetch succeeds.
				Rank = int.Parse(text);
				callback(Rank);
			}, Utility.Utility.Nothing);
		}

		/// <summary>上位のリストを取得</summary>
		public void FetchRanking(UnityAction callback)
		{
			Send(UnityWebRequest.Get(Url + "/top"), text =>
			{
				RankingList.Clear();
				// One entry per non-empty line, as guid, space, score: lines "a 120" and "b 90"
				// give two rows in that order.
				RankingList.AddRange(text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(' '))
					.Select(x => new RankingData { Guid = x[0], Score = long.Parse(x[1]) }));
				callback();
			}, Utility.Utility.Nothing);
		}

		private static void Send(UnityWebRequest request, UnityAction<string> onSuccess, UnityAction onError)
		{
			request.SendWebRequest().completed += _ =>
			{
				if (request.result == UnityWebRequest.Result.Success)
				{
					onSuccess(request.downloadHandler.text);
				}
				else
				{
					Debug.LogError(request.error);
					onError();
				}
			};
		}
	}
}
