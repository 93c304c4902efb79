/*
 * Checks the result screen's tweens, the boss background tilt, text lookup and the ad scaling
 * helpers by stepping frames and reading transforms and static values.
 */
using UnityEngine;
using UnityGame;
using UnityGame.App;
using UnityGame.App.Anim;
using UnityGame.Core;
using Xunit;

public class ResultScreenTest : SceneTest
{
	[Fact]
	public void ResultButtonGrowsOnEnableAndItsTweenStopsOnDisable()
	{
		var button = GameObject.Find("ButtonRetry");
		button.SetActive(false);
		button.SetActive(true);
		Assert.Equal(0.01f, button.transform.localScale.x, 3);
		StandIn.Step(10);
		var scale = button.transform.localScale.x;
		Assert.InRange(scale, 0.02f, 1.2f);
		button.SetActive(false);
		StandIn.Step(20);
		// While the button is disabled the tween holds; on enable it starts again from 0.01 and
		// settles at 1.
		Assert.Equal(scale, button.transform.localScale.x);
		button.SetActive(true);
		StandIn.Step(20);
		Assert.Equal(1, button.transform.localScale.x, 3);
	}

	[Fact]
	public void SideContentSlidesInOnEveryEnableAndOutOnEndAnim()
	{
		var side = Find<SideContent>("SideMenu");
		var rect = side.gameObject.GetRectTransform();
		Assert.Equal(900, rect.anchoredPosition.x, 0);
		StandIn.Step(40);
		Assert.Equal(400, rect.anchoredPosition.x, 0);
		var done = false;
		side.EndAnim(() => done = true);
		StandIn.Step(20);
		Assert.True(done);
		Assert.Equal(500, rect.anchoredPosition.x, 0);
		side.gameObject.SetActive(false);
		side.gameObject.SetActive(true);
		// Enabling again puts the side menu back at its start of 900 before any frame runs.
		Assert.Equal(900, rect.anchoredPosition.x, 0);
	}

	[Fact]
	public void BackgroundTiltsWhileTheBossIsThere()
	{
		var bg = GameObject.Find("Bg").transform;
		Scene.Run("event BossAppear");
		StandIn.Step(60);
		// 330 is a tilt of 30 degrees the other way, given in the range 0 to 360.
		Assert.Equal(330, bg.rotation.eulerAngles.z, 1);
		Scene.Run("event BossDissapear");
		StandIn.Step(60);
		Assert.Equal(0, bg.localEulerAngles.z, 1);
	}

	[Fact]
	public void TextsComeFromTheTableInSimplifiedChinese()
	{
		Assert.Equal(SystemLanguage.ChineseSimplified, AppLanguage.Language);
		Assert.Equal("排行榜", TextData.Get("Text_Ranking"));
		// An unknown key comes back as the key itself.
		Assert.Equal("Text_Unknown", TextData.Get("Text_Unknown"));
	}

	[Fact]
	public void AdUtilityScalesAgainstTheReferenceScreen()
	{
		(Screen.width, Screen.height, Screen.dpi) = (720, 1280, 320);
		try
		{
			// 200 and 100 are two thirds of 300 and 150, as 720 × 1280 is two thirds of the 1080 ×
			// 1920 that the finally block restores.
			Assert.Equal(200, AdUtility.ScalingWidth(300));
			Assert.Equal(100, AdUtility.ScalingHeight(150));
			Assert.Equal(1, AdUtility.ScalingAspect(), 3);
			Assert.Equal(360, AdUtility.GetNativeWidth());
			Screen.dpi = 160;
			Assert.Equal(640, AdUtility.GetNativeHeight());
			(Screen.width, Screen.height) = (640, 1136);
			Assert.True(AdUtility.IsIphone5());
			Assert.False(AdUtility.IsIphone4());
			(Screen.width, Screen.height) = (1080, 2160);
			Assert.True(AdUtility.IsVerticallyLong());
			// 2160 / 1920 is 1.125: the taller screen's height over the reference height, at the
			// same width.
			Assert.Equal(1.125f, AdUtility.ScalingAspect2(), 3);
		}
		finally
		{
			(Screen.width, Screen.height) = (1080, 1920);
		}
	}
}
