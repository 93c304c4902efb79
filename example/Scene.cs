// The start: builds the game's scene as Unity would load it, then plays commands (the host's part).
using System;
using System.Collections.Generic;
using System.Linq;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityGame.App;
using UnityGame.App.Action;
using UnityGame.App.Action.Shell;
using UnityGame.App.Action.Weapon;
using UnityGame.App.Anim;
using UnityGame.App.View;
using UnityGame.Core;
using UnityGame.Core.UI;

public static class Scene
{
	/// <summary>Builds the scene under an inactive root, wakes it and plays its first frame.</summary>
	public static void Build()
	{
		StandIn.Reset();
		var scene = new GameObject("Scene");
		// The scene root stays inactive while components are added and their fields filled, so
		// their Awake and Start wait until it is activated with every reference in place.
		scene.SetActive(false);
		var prefabs = new GameObject("Prefabs");
		// The prefab root stays inactive in this build, so templates placed under it do not wake
		// on their own.
		prefabs.SetActive(false);
		Make("EventSystem", scene, typeof(EventSystem));
		Make("Main Camera", scene, typeof(Camera)).transform.position = new Vector3(0, 0, -10);

		var dataGame = new DataGame();
		var dataGacha = new DataGacha();
		// The order of PurchaseList fixes each PurchaseItem's _Index and the label text chosen for
		// it below.
		dataGacha.PurchaseList.Add(new PurchaseData { Type = PurchaseItemType.GachaTicket, ProductCode = "gacha_ticket_10", Num = 10 });
		dataGacha.PurchaseList.Add(new PurchaseData { Type = PurchaseItemType.EnhancementAll, ProductCode = "enhancement_all", Num = 1 });

		// SaveManager sits on the same object as GameController, which reads the loaded save in
		// its Start.
		var managers = Make("Managers", scene, typeof(AudioSource), typeof(SaveManager));
		var weapon = new WeaponParameter { Weapon = { OrbitName = "Rotation" }, Orbit = { Speed = 90, Angle = 60 } };
		// One clip at index 0 matches SoundManager.Se.Decide.
		Set(managers.AddComponent<SoundManager>(), "_ListSe", new List<AudioClip> { new AudioClip { name = "Decide" } });
		var controller = managers.AddComponent<GameController>();
		Make("PoolShellEnemy", scene, typeof(PoolManager)).tag = "Pooler/ShellEnemy";
		Make("Bg", scene, typeof(BgAction));

		var shell = Make("ShellEnemy", prefabs, typeof(ShellActionStraight), typeof(SpriteRenderer));
		var enemy = Make("Enemy", scene);
		enemy.transform.position = new Vector3(0, 3);
		// With Vitality 100, the command damage 100 brings the rate to 0 and finishes the enemy's
		// actions.
		Set(enemy.AddComponent<EnemyProvider>(), "_Parameter", new EnemyParameter { Vitality = 100, Score = 10 });
		var shooter = Make("Shooter", enemy);
		// Turned 180 degrees, the shooter's up axis points down toward the weapon slot at y -3.
		shooter.transform.localRotation = Quaternion.Euler(0, 0, 180);
		Set(shooter.AddComponent<ShooterInvoker>(), "_VitarityRateLimitMax", 0.9f);
		// Set takes field names and values in turn.
		Set(shooter.AddComponent<Shooter>(), "_PrefabShell", shell, "_LoopCount", 3, "_ListAtk", new List<RadialData> { new RadialData { Count = 5, Angle = 60, Speed = 3 } });
		var slot = Make("Weapon", scene, typeof(WeaponActionRotation));
		slot.transform.position = new Vector3(0, -3);
		// One weapon and one slot match the default save, which equips weapon 0 in slot 0.
		Set(controller, "_DataGame", dataGame, "_WeaponList", new List<WeaponParameter> { weapon }, "_EquipSlot", new List<GameObject> { slot });

		var ui = Make("UIManager", scene, typeof(UIManager));
		var result = Make("Result", ui);
		var coin = MakeButton("PresentCoin", result, typeof(CanvasGroup), typeof(Animator));
		coin.GetRectTransform().anchoredPosition = new Vector2(-300, 0);
		// PresentCoin and PresentGacha get the same wiring: the button, its Animator and a child
		// label.
		Set(result.AddComponent<PresentCoin>(), "_DataGame", dataGame, "_Present", coin, "_PresentAnime", coin.GetComponent<Animator>(), "_Text", Label("PresentCoinText", coin));
		var gacha = MakeButton("PresentGacha", result, typeof(CanvasGroup), typeof(Animator));
		gacha.GetRectTransform().anchoredPosition = new Vector2(300, 0);
		Set(result.AddComponent<PresentGacha>(), "_DataGame", dataGame, "_Present", gacha, "_PresentAnime", gacha.GetComponent<Animator>(), "_Text", Label("PresentGachaText", gacha, "x1"));
		MakeButton("ButtonRetry", result, typeof(ResultButton));
		Make("SideMenu", result, typeof(SideContent)).GetRectTransform().anchoredPosition = new Vector2(400, -600);

		var purchase = Window<Purchase>("Purchase", ui);
		// Both extra buttons are made inside Purchase and stored as their Button components.
		Set(purchase, "_ButtonIntroduction", MakeButton("ButtonIntroduction", purchase).GetButton(), "_ButtonNboSCTL", MakeButton("ButtonNboSCTL", purchase).GetButton());
		for (int i = 0; i < dataGacha.PurchaseList.Count; i++)
		{
			var item = MakeButton("PurchaseItem" + i, purchase, typeof(CanvasGroup));
			// Index 0 is the ticket pack and index 1 the enhancement, matching PurchaseList's
			// order.
			var amount = Label("TextAmount" + i, item, i == 0 ? "10 转蛋卷 (¥6.00)" : "全部强化 (¥30.00)");
			Set(item.AddComponent<PurchaseItem>(), "_DataGacha", dataGacha, "_Index", i, "_Icon", Make("Icon" + i, item), "_TextAmount", amount);
		}

		var ranking = Window<UnityGame.App.View.Ranking>("Ranking", ui);
		var row = Make("RankingItem", prefabs);
		row.GetRectTransform().sizeDelta = new Vector2(800, 100);
		Label("TextRank", row);
		Label("TextScore", row);
		var content = Make("Content", ranking, typeof(VerticalLayoutGroup));
		content.GetComponent<VerticalLayoutGroup>().spacing = 10;
		var myRank = Label("TextMyRank", ranking);
		myRank.color = new Color(1, 0.8f, 0);
		var tip = MakeButton("ButtonRankTip", ui);
		// The tip button starts hidden; the ranking window receives it through _buttonRankTip.
		tip.SetActive(false);
		Set(ranking, "_TextMyRank", myRank, "_TextMyScore", Label("TextMyScore", ranking), "_Content", content.GetRectTransform(),
			"_PrefabItem", row, "_BtnAnim", Make("BtnAnim", ranking), "_buttonRankTip", tip.GetButton());

		var common = Window<CommonPopup>("CommonPopup", ui);
		Set(common, "_Text", Label("CommonPopupText", common));
		var message = Window<MessagePopup>("MessagePopup", ui);
		Set(message, "_TextTitle", Label("MessageTitle", message), "_TextComment", Label("MessageComment", message));

		// Activation wakes every component in one pass, so Awake runs for all of them before any
		// Start.
		scene.SetActive(true);
		// Set after activation; with DataGame's ratio of 2, the present is 200 crystals.
		controller.Crystal = 100;
		StandIn.Step(1);
	}

	/// <summary>Plays one command line.</summary>
	public static void Run(string line)
	{
		// Splits once, so "click ButtonRetry" gives the command and its argument, and any further
		// spaces stay in the argument.
		var words = line.Split(' ', 2);
		var arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "frames":
				// The player loop runs in real time, so answers over HTTP can arrive between frames.
				for (int i = int.Parse(arg); i > 0; i--, System.Threading.Thread.Sleep(16)) StandIn.Step(1);
				break;
			// GameObject.Find sees only active objects; a missing name throws, and Main prints the
			// error and reads on.
			case "click": Console.WriteLine((StandIn.Click(GameObject.Find(arg).GetButton()) ? "clicked " : "not clickable: ") + arg); break;
			case "adclick": UnityPlayer.AdClick = arg == "yes"; break;
			// Enum names must match exactly, e.g. status GameOver.
			case "status": GameController.Instance.SendStatus(Enum.Parse<GameStatus>(arg)); break;
			case "event": GameController.Instance.SendEvent(Enum.Parse<GameEvent>(arg)); break;
			case "ui": UIManager.Instance.SendEvent(Enum.Parse<UIEvent>(arg)); break;
			case "show": UIManager.Instance.Show(arg, null); break;
			// The long converts implicitly to CustomInteger.
			case "damage": GameObject.Find("Enemy").GetComponent<EnemyProvider>().Damage(long.Parse(arg)); break;
			case "print": Console.WriteLine(Print(arg)); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	/// <summary>One line of an object's state.</summary>
	public static string Print(string name)
	{
		var go = GameObject.Find(name);
		if (go == null) return name + ": not found";
		var tr = go.transform;
		// Texts come from active descendants, with line breaks escaped so each print stays on one
		// line.
		var texts = go.GetComponentsInChildren<Text>().Select(t => t.text.Replace("\n", "\\n"));
		var line = $"{name}: position={tr.position} rotation={tr.rotation.eulerAngles.z:0.#} scale={tr.localScale} active={go.activeSelf} text=\"{string.Join(" | ", texts)}\"";
		var canvas = go.GetComponent<CanvasGroup>();
		var button = go.GetButton();
		var children = tr.Cast<Transform>().ToList();
		if (canvas != null) line += $" alpha={canvas.alpha:0.##}";
		if (button != null) line += $" interactable={button.IsInteractable()}";
		// Direct children only: active count over total.
		if (children.Count > 0) line += $" children={children.Count(c => c.gameObject.activeSelf)}/{children.Count}";
		return line;
	}

	#region scene helpers

	private static GameObject Make(string name, object parent, params Type[] components)
	{
		// Every object gets a RectTransform first so UI layout and anchored positions work on all
		// of them.
		var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
		// parent may be a GameObject or any Component; anything else leaves the object at the
		// root, and false keeps local coordinates.
		go.transform.SetParent((parent as GameObject)?.transform ?? (parent as Component)?.transform, false);
		return go;
	}

	/// <summary>
	/// Button is added ahead of the caller's components.
	/// </summary>
	private static GameObject MakeButton(string name, object parent, params Type[] components) => Make(name, parent, components.Prepend(typeof(Button)).ToArray());

	private static Text Label(string name, object parent, string text = "")
	{
		var label = Make(name, parent, typeof(Text)).GetText();
		label.text = text;
		return label;
	}

	private static T Window<T>(string name, GameObject parent) where T : UIBase
	{
		var go = Make(name, parent, typeof(CanvasGroup));
		// Every window gets a header label and a close button wired into _TextHeader and
		// _ButtonClose.
		return Set(go.AddComponent<T>(), "_TextHeader", Label(name + "Header", go), "_ButtonClose", MakeButton(name + "Close", go).GetButton());
	}

	private static T Set<T>(T target, params object[] fields)
	{
		// fields alternates names and values, so its length must be even and every even slot must
		// hold a string.
		for (int i = 0; i < fields.Length; i += 2) StandIn.Set(target, (string)fields[i], fields[i + 1]);
		return target;
	}

	#endregion
}
