/*
 * Exercises posting to and fetching from the ranking server that SceneTest runs, and the game-over
 * and ranking screens built on it. The helpers wrap each callback-style Ranking call and step
 * frames until its answer arrives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.Tutorial;
using UnityGame.Core;
using Xunit;

public class RankingTest : SceneTest
{
	private static Text TextMyRank => Find<Text>("TextMyRank");

	private static void Post(string guid, long score)
	{
		var game = SaveManager.Instance.Game;
		var (mine, done) = (game.Guid, false);
		// The Guid is swapped only around the call, so the post must read it before PostRanking
		// returns; the player's own Guid is back before the answer comes.
		game.Guid = guid;
		new Ranking().PostRanking(score, () => done = true, null);
		game.Guid = mine;
		StepUntil(() => done);
	}

	private static Ranking Fetch()
	{
		var (ranking, done) = (new Ranking(), false);
		ranking.FetchRanking(() => done = true);
		StepUntil(() => done);
		return ranking;
	}

	private static int RankOf(long score)
	{
		var rank = 0;
		new Ranking().FetchRank(score, r => rank = r);
		// Waiting for a nonzero rank works because ranks start at 1.
		StepUntil(() => rank != 0);
		return rank;
	}

	[Fact]
	public void ServerKeepsEachPlayersBestAndRanksScoresWithTies()
	{
		Post("a", 50);
		Post("a", 30);
		Post("b", 70);
		Assert.Equal(new[] { ("b", 70L), ("a", 50L) }, Fetch().RankingList.Select(x => (x.Guid, x.Score)));
		Assert.Equal(2, RankOf(50));
		Assert.Equal(1, RankOf(70));
		// A score below both players ranks one past them, while 50 ties player a's stored best and
		// shares its place 2.
		Assert.Equal(3, RankOf(10));
	}

	[Fact]
	public void GameOverPostsTheBestScoreAtTheFirstAndEveryFifthAfter()
	{
		var guid = SaveManager.Instance.Game.Guid;
		for (var i = 1; i <= 6; i++)
		{
			SaveManager.Instance.Game.Score = i * 10;
			Scene.Run("status GameOver");
			StandIn.Step(2);
			if (i == 1) StepUntil(() => TextMyRank.text == "第1名");
			// At the fifth game over the server still holds the first score of 10, so games two to
			// five posted nothing; the sixth posts 60.
			if (i == 5) Assert.Equal(10, Fetch().RankingList.Single(x => x.Guid == guid).Score);
		}
		StepUntil(() => Fetch().RankingList.Single().Score == 60);
	}

	[Fact]
	public void TutorialOrServerDownLeavesMyRankUnknown()
	{
		TutorialManager.IsTutorial = true;
		Scene.Run("status GameOver");
		StandIn.Step(5);
		TutorialManager.IsTutorial = false;
		Assert.Empty(Fetch().RankingList);
		Server.Dispose();
		Scene.Run("status GameOver");
		// The Error: line shows the failed request has been handled before the rank text is read.
		StepUntil(() => Log.ToString().Contains("Error:"));
		StandIn.Step(5);
		Assert.Equal("第--名", TextMyRank.text);
	}

	[Fact]
	public void RankingScreenListsTheRowsAndClosesBackToTheResult()
	{
		var returned = Count(UIEvent.ReturnResult);
		Post("rival", 3000);
		SaveManager.Instance.Game.Score = 1500;
		Scene.Run("status GameOver");
		StepUntil(() => TextMyRank.text == "第2名");
		Assert.True(Find<Transform>("Ranking").gameObject.FindEx("BtnAnim").activeSelf);
		Scene.Run("show Ranking");
		var content = Find<RectTransform>("Content");
		StepUntil(() => content.Cast<Transform>().Count() == 2);
		var rows = content.Cast<Transform>().Select(t => t.gameObject).ToList();
		Assert.Equal("第2名", rows[1].FindEx("TextRank").GetText().text);
		Assert.Equal("1.5K", rows[1].FindEx("TextScore").GetText().text);
		// The player's own row takes TextMyRank's colour, and the rival's row does not.
		Assert.Equal(TextMyRank.color, rows[1].FindEx("TextScore").GetText().color);
		Assert.NotEqual(TextMyRank.color, rows[0].FindEx("TextRank").GetText().color);
		Assert.Equal(210, content.sizeDelta.y);
		Assert.Equal("1K", Find<Text>("TextMyScore").text);
		Assert.Equal(2, SaveManager.Instance.Game.Rank);
		Assert.True(GameObject.Find("ButtonRankTip").activeSelf);
		Scene.Run("click RankingClose");
		Assert.Equal(1, returned());
		Assert.Null(GameObject.Find("ButtonRankTip"));
		Assert.Contains("Banner hidden", Log.ToString());
	}
}
