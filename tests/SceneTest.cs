using System;
using System.IO;
using System.Threading;
using com.unity3d.player;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.App;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scene against its own backend stand-in and save folder.</summary>
public abstract class SceneTest : IDisposable
{
	protected readonly BackendServer Server = new BackendServer();
	protected readonly StringWriter Log = new StringWriter();
	private readonly TextWriter _Out = Console.Out;

	protected SceneTest()
	{
		Console.SetOut(Log);
		Environment.SetEnvironmentVariable("WEBREQUEST_BASE", Server.Url);
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityGameTest", Guid.NewGuid().ToString());
		UnityPlayer.AdClick = false;
		UnityPlayer.PayAnswerPaid = false;
		Scene.Build();
	}

	public void Dispose()
	{
		Console.SetOut(_Out);
		Server.Dispose();
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

	protected static string PopupText => Find<Text>("CommonPopupText").text;

	/// <summary>Counts the UI events of one kind sent from now on.</summary>
	protected static Func<int> Count(UIEvent kind)
	{
		var count = 0;
		UIManager.Instance.StreamEvent.Subscribe(e => count += e == kind ? 1 : 0);
		return () => count;
	}

	/// <summary>Plays frames until done holds, for answers that come over HTTP.</summary>
	protected static void StepUntil(Func<bool> done)
	{
		for (var end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(5)) StandIn.Step(1);
		Assert.True(done());
	}
}
