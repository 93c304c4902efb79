// Stand-in for the Java side (the ad SDK, the store SDK and the project's Java plug-in), reached through AndroidJavaClass by its Java class name;
// as the native side does, it tells the game's XioamiAd by name when an interstitial closes.
using System;
using System.Linq;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static readonly UnityPlayer currentActivity = new UnityPlayer();

		/// <summary>プレイヤーがインタースティシャルをタップするか</summary>
		public static bool AdClick;

		/// <summary>インタースティシャルが開いているフレーム数</summary>
		public const int AdFrames = 10;

		/// <summary>ストアが支払い済みと答えるか。テスト自身の呼び出しだけが立てる</summary>
		public static bool PayAnswerPaid;

		private bool _BannerCreate, _InterstitialLoaded, _InterstitialClick;

		public void loadAndShowBannerAds() { _BannerCreate = true; Debug.Log("Banner created"); }
		public void setBannerAdsVisible() => Debug.Log("Banner shown");
		public void setBannerAdsGone() => Debug.Log("Banner hidden");
		public bool getIsBannerCreate() => _BannerCreate;
		public void loadAndShowSplashAds() => Debug.Log("Splash shown");

		/// <summary>すぐに読み込み終わる</summary>
		public void loadInterstitialAds(bool isShow)
		{
			_InterstitialLoaded = true;
			if (isShow) showInterstitialAds();
		}

		/// <summary>表示し、AdFrames フレーム後に閉じてゲームの XioamiAd.OnInterstitialDismissed を呼ぶ。タップは表示中に決まる。次の広告は読み込み済みのまま</summary>
		public void showInterstitialAds()
		{
			_InterstitialClick = false;
			Debug.Log("Interstitial shown");
			StandIn.Later(AdFrames, () =>
			{
				_InterstitialClick = AdClick;
				Debug.Log("Interstitial closed" + (AdClick ? ", tapped" : ""));
				var ad = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("XioamiAd")).First(t => t != null);
				ad.GetMethod("OnInterstitialDismissed").Invoke(ad.GetMethod("GetInstance").Invoke(null, null), null);
			});
		}

		public bool getIsInterstitialLoaded() => _InterstitialLoaded;
		public bool getIsInterstitialClick() => _InterstitialClick;

		/// <summary>次のフレームでリスナーに答える</summary>
		public void pay(string productCode, int count, AndroidJavaProxy listener)
		{
			var paid = PayAnswerPaid;
			StandIn.Later(1, () => listener.Invoke(paid ? "onSuccess" : "onError", paid ? new object[0] : new object[] { -1 }));
		}
	}
}
