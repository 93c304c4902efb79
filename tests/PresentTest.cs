using System;
using System.Text.Json;
using System.Text.RegularExpressions;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using Xunit;

public class PresentTest : SceneTest
{
	private static PresentRecord Record => SaveManager.Instance.Game.PresentRecord;
	/// <summary>
	/// Each finished check of the server time writes one End Check line, so this counts the checks
	/// ended since the log was set up.
	/// </summary>
	private int ChecksEnded => Regex.Matches(Log.ToString(), "End Check").Count;

	/// <summary>Waits for the game start's own check of the server time.</summary>
	public PresentTest() => StepUntil(() => ChecksEnded == 1);

	private static void TakePresent(string button)
	{
		Scene.Run("ui Result");
		StandIn.Step(60);
		Scene.Run("click " + button);
		Scene.Run("click CommonPopupClose");
		// AdFrames plus five frames lets the interstitial close and its dismissal reach the game
		// before the result is read.
		StandIn.Step(UnityPlayer.AdFrames + 5);
	}

	private void CheckPresent(DateTime nextReset)
	{
		Record.PresentCoinCountDaily = 3;
		Record.PresentUtcDateTime = nextReset;
		GameController.Instance.StartCoroutine(Record.CheckPresent());
		StepUntil(() => ChecksEnded == 2);
	}

	[Fact]
	public void GameStartShowsTheSplashAndBannersAreMadeOnce()
	{
		var ad = XioamiAd.GetInstance();
		ad.LoadAndShowBannerAds();
		ad.LoadAndShowBannerAds();
		ad.SetBannerAdsGone();
		Assert.Contains("Splash shown", Log.ToString());
		Assert.True(ad.GetIsInterstitialLoaded());
		// However often loading is asked for, the log holds at most one creation line.
		Assert.InRange(Regex.Matches(Log.ToString(), "Banner created").Count, 0, 1);
		Assert.EndsWith("Banner shown\nBanner hidden\n", Log.ToString().Replace("\r", ""));
	}

	[Fact]
	public void InterstitialCallbackRunsOnlyWhenTappedAndOnlyOnce()
	{
		var ad = XioamiAd.GetInstance();
		var calls = 0;
		ad.ShowInterstitialAds(() => calls++);
		StandIn.Step(UnityPlayer.AdFrames);
		// The first ad closed untapped, so this invoke must not run its callback.
		ad.InterstitialInvoke();
		UnityPlayer.AdClick = true;
		ad.ShowInterstitialAds(() => calls++);
		StandIn.Step(UnityPlayer.AdFrames);
		Assert.True(ad.GetInterstitialDismissed());
		ad.InterstitialInvoke();
		ad.InterstitialInvoke();
		Assert.Equal(1, calls);
		ad.ShowInterstitialAds(null);
		// Showing a new interstitial clears the dismissed flag until that ad closes.
		Assert.False(ad.GetInterstitialDismissed());
	}

	[Fact]
	public void ServerTimePastTheResetStartsANewDay()
	{
		CheckPresent(DateTime.UtcNow.AddHours(-1));
		Assert.Equal(0, Record.PresentCoinCountDaily);
		// The next reset is the next 02:00 UTC after now: at 03:00, the date of 01:00 plus a day
		// gives tomorrow's 02:00; at 01:00, the date of 23:00 the day before plus a day gives
		// today's 02:00.
		Assert.Equal(DateTime.UtcNow.AddHours(-2).Date.AddDays(1).AddHours(2), Record.PresentUtcDateTime);
		Record.ResetPresent(new DateTime(2026, 12, 14, 1, 0, 0));
		Assert.Equal(new DateTime(2026, 12, 14, 2, 0, 0), Record.PresentUtcDateTime);
	}

	[Fact]
	public void ServerTimeBeforeTheResetOrNoServerKeepsTheCounts()
	{
		CheckPresent(DateTime.UtcNow.AddHours(1));
		Assert.Equal(3, Record.PresentCoinCountDaily);
		Server.Dispose();
		// With the server gone, the check ends with an error line and leaves the counts as they
		// were.
		GameController.Instance.StartCoroutine(Record.CheckPresent());
		StepUntil(() => ChecksEnded == 3);
		Assert.Contains("Check Error", Log.ToString());
		Assert.Equal(3, Record.PresentCoinCountDaily);
	}

	[Fact]
	public void TappedAdGivesTheCrystalPresent()
	{
		var presents = Count(UIEvent.Present);
		UnityPlayer.AdClick = true;
		TakePresent("PresentCoin");
		Assert.Equal("获得\n结晶200", PopupText);
		Assert.Equal(1, presents());
		Assert.Equal("200", SaveManager.Instance.Game.Crystal.Value);
		Assert.Equal(1, Record.PresentCoinCountDaily);
	}

	[Fact]
	public void UntappedAdGivesNothing()
	{
		TakePresent("PresentCoin");
		Assert.Equal(0, Record.PresentCoinCountDaily);
		Assert.Equal("0", SaveManager.Instance.Game.Crystal.Value);
		Assert.Equal(0, Find<CanvasGroup>("CommonPopup").alpha);
	}

	[Fact]
	public void LastPresentOfTheDayHidesTheButton()
	{
		UnityPlayer.AdClick = true;
		Record.PresentCoinCountDaily = 4;
		TakePresent("PresentCoin");
		// This closes the reward popup, after which the daily-limit message shows.
		Scene.Run("click CommonPopupClose");
		Assert.StartsWith("已达每日領取上限", PopupText);
		Scene.Run("ui Result");
		StandIn.Step(60);
		Assert.Equal(0, Find<CanvasGroup>("PresentCoin").alpha);
		Assert.False(Find<Button>("PresentCoin").interactable);
	}

	[Fact]
	public void GachaPresentAddsATicketAndInitHidesThePresents()
	{
		UnityPlayer.AdClick = true;
		TakePresent("PresentGacha");
		Assert.Equal("获得\n转蛋卷x1", PopupText);
		Assert.Equal(1, SaveManager.Instance.Game.GachaTicket);
		Assert.False(Find<Button>("PresentGacha").interactable);
		Scene.Run("ui Result");
		Scene.Run("status Init");
		StandIn.Step(1);
		Assert.Equal(0, Find<CanvasGroup>("PresentCoin").alpha);
		Assert.False(Find<Button>("PresentCoin").interactable);
	}

	[Fact]
	public void SaveIsReadBackByTheNextSaveManager()
	{
		var game = SaveManager.Instance.Game;
		(game.GachaTicket, game.Crystal, game.Score, game.Rank) = (3, 1234567, 99, 5);
		game.WeaponList[0].Lv = 4;
		game.PresentRecord.PresentGachaCountDaily = 2;
		SaveManager.Instance.Save();
		Scene.Build();
		Assert.NotSame(game, SaveManager.Instance.Game);
		// Comparing the JSON of both objects checks every serialized field at once, not just the
		// ones set above.
		Assert.Equal(JsonSerializer.Serialize(game), JsonSerializer.Serialize(SaveManager.Instance.Game));
	}
}
