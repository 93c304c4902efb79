using System.IO;
using System.Reflection;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.Action;
using UnityGame.App.Action.Weapon;
using UnityGame.Core;
using Xunit;

public class PurchaseTest : SceneTest
{

	private static void Buy(int index)
	{
		Scene.Run("show Purchase");
		// The five frames let the items pick up their amount texts; an item without one stays
		// locked.
		StandIn.Step(5);
		Scene.Run("click PurchaseItem" + index);
	}

	[Fact]
	public void PurchaseScreenOpensWithItsInfoPopupsAndClosingPutsTheThresholdBack()
	{
		Scene.Run("show Purchase");
		Assert.Equal("商店", Find<Text>("PurchaseHeader").text);
		Assert.Equal("Decide", Find<AudioSource>("Managers").clip.name);
		// The screen raises the drag threshold while it is open, and closing puts back the default
		// of 10.
		Assert.Equal(50, EventSystem.current.pixelDragThreshold);
		Scene.Run("click ButtonIntroduction");
		Assert.Equal("转蛋卷的获得方法", Find<Text>("MessageTitle").text);
		Scene.Run("click MessagePopupClose");
		StandIn.Step(1);
		Scene.Run("click ButtonNboSCTL");
		Assert.Equal("关于转蛋的说明", Find<Text>("MessageTitle").text);
		Assert.StartsWith("转蛋的结果完全随机，\n", Find<Text>("MessageComment").text);
		Scene.Run("click PurchaseClose");
		Assert.Equal(10, EventSystem.current.pixelDragThreshold);
	}

	[Fact]
	public void ItemWaitsForItsAmountTextAndTrimsIt()
	{
		Assert.Equal("全部强化 ", Find<Text>("TextAmount1").text);
		Assert.False(GameObject.Find("PurchaseItem1").FindEx("Icon1").activeSelf);
		Assert.Equal(100, Find<RectTransform>("TextAmount1").sizeDelta.x);
		var item = Object.Instantiate(GameObject.Find("PurchaseItem0"), GameObject.Find("Purchase").transform);
		var amount = item.FindEx("TextAmount0").GetText();
		amount.text = "";
		StandIn.Step(2);
		Assert.Equal(0.5f, item.GetComponent<CanvasGroup>().alpha);
		Assert.False(item.GetButton().interactable);
		amount.text = "5 转蛋卷 (¥3.00)";
		StandIn.Step(2);
		// The price in parentheses is dropped along with the spaces, so "5 转蛋卷 (¥3.00)" becomes
		// "5转蛋卷".
		Assert.Equal("5转蛋卷", amount.text);
		Assert.True(item.GetButton().interactable);
	}

	[Fact]
	public void UnpaidPurchaseShowsTheFailureAndUnlocks()
	{
		Buy(0);
		// Input is off from the click until the store's answer has been handled.
		Assert.False(EventSystem.current.enabled);
		StandIn.Step(10);
		Assert.True(EventSystem.current.enabled);
		Assert.Equal("购买失败", PopupText);
		Assert.Contains("Interstitial shown", Log.ToString());
		Assert.Equal(0, SaveManager.Instance.Game.GachaTicket);
	}

	[Fact]
	public void PaidTicketsAreAddedAndSaved()
	{
		var shown = Count(UIEvent.ShowGacha);
		UnityPlayer.PayAnswerPaid = true;
		Buy(0);
		StandIn.Step(10);
		Assert.Equal("获得了转蛋卷10张", PopupText);
		Assert.Equal(1, shown());
		Assert.True(EventSystem.current.enabled);
		// The ticket count is written to save.json under persistentDataPath, not only kept in
		// memory.
		Assert.Contains("\"GachaTicket\":10", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.json")));
	}

	[Fact]
	public void PaidEnhancementRaisesEveryWeaponToTheHighestLevel()
	{
		var save = SaveManager.Instance.Game;
		save.WeaponList.Add(new WeaponRecord { Lv = 5 });
		UnityPlayer.PayAnswerPaid = true;
		Buy(1);
		StandIn.Step(10);
		Assert.Equal("全部武器的强化等级已达到最高", PopupText);
		// Every weapon ends at 5, the level of the one added here, and the equipped weapon's
		// private parameter gets it too.
		Assert.All(save.WeaponList, w => Assert.Equal(5, w.Lv));
		var field = typeof(WeaponActionBase).GetField("_WeaponParam", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(5, ((WeaponParameter)field.GetValue(Find<WeaponActionRotation>("Weapon"))).Lv);
	}
}
