using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PurchaseTest : SceneTest
{
	[Fact]
	public void InfoButtonOpensMessagePopupWithTexts()
	{
		Scene.Run("show Purchase");
		Scene.Run("click ButtonIntroduction");
		StandIn.Step(5);
		Assert.Equal("转蛋卷的获得方法", Find<Text>("MessageTitle").text);
		Assert.Contains("转蛋卷可以在商店购买", Find<Text>("MessageComment").text);
	}
}
