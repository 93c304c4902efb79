namespace UnityGame.App.Tutorial
{
	/// <summary>
	/// チュートリアル
	/// </summary>
	public static class TutorialManager
	{
		/// <summary>チュートリアル中か</summary>
		public static bool IsTutorial { get; set; }
	}
}
