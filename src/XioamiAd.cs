/*
 * Drives banner, splash and interstitial ads by calling methods by name on the Unity player's
 * current Android activity. GetInstance lazily creates one shared instance, and the activity
 * object is fetched once and cached statically. ShowInterstitialAds stores a callback and then
 * either shows a loaded ad or requests a load that shows it. InterstitialInvoke later runs the
 * callback only if the Java side reports a click. StreamLoad exposes the static _StreamLoad
 * property, which starts as false.
 */
using System;
using UnityEngine;
using UnityGame.Core;
using UniRx;

/// <summary>
/// 広告制御クラス
/// </summary>
public class XioamiAd
{
	private static XioamiAd m_Instance = null;
	//安卓包名
	private static readonly string AndroidBridge = "com.unity3d.player.UnityPlayer";

	/// <summary> 安卓插件类 </summary>
	private static AndroidJavaObject m_AndroidBridge = null;

	/// <summary> 插屏关闭（显示完成）回调 </summary>
	private bool m_IsInterstitialDismissed = false;

	private UnityEngine.Events.UnityAction m_InterstitialCb = null;

	private static ReactiveProperty<bool> _StreamLoad = new ReactiveProperty<bool>();
	/// <summary>
	/// ロードストリーム
	/// </summary>
	public static IObservable<bool> StreamLoad
	{
		get { return _StreamLoad; }
	}

	/// <summary> 获取单例对象 </summary>
	public static XioamiAd GetInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new XioamiAd();
		}

		return m_Instance;
	}

	/// <summary> 获取安卓插件对象 </summary>
	private AndroidJavaObject GetAndroidJavaObject()
	{
		if (m_AndroidBridge == null)
		{
			AndroidJavaClass jc = new AndroidJavaClass(AndroidBridge);
			// This reads UnityPlayer's static currentActivity field. Every later call names a Java
			// method on that activity.
			m_AndroidBridge = jc.GetStatic<AndroidJavaObject>("currentActivity");
		}

		return m_AndroidBridge;
	}

	/// <summary> 创建并显示banner广告 </summary>
	public void LoadAndShowBannerAds()
	{
		// An existing banner is made visible again rather than created a second time.
		if (GetInstance().GetIsBannerCreate()) {
			GetInstance().SetBannerAdsVisible();
			return;
		}
		AndroidJavaObject androidBridge = GetAndroidJavaObject();
		if (androidBridge == null)
		{
			return;
		}

		androidBridge.Call("loadAndShowBannerAds");
	}

	/// <summary> 隐藏banner广告 </summary>
	public void SetBannerAdsGone()
	{
		AndroidJavaObject androidBridge = GetAndroidJavaObject();
		if (androidBridge == null)
		{
			return;
		}

		androidBridge.Call("setBannerAdsGone");
	}

	/// <summary> 可视banner广告 </summary>
	public void SetBannerAdsVisible()
	{
		AndroidJavaObject androidBridge = GetAndroidJavaObject();
		if (androidBridge == null)
		{
			return;
		}

		androidBridge.Call("setBannerAdsVisible");
	}

	/// <summary> 判断banner是否被创建 </summary>
	public bool GetIsBannerCreate()
	{
		// Asks the Java side on every call, since nothing is cached here.
		return GetAndroidJavaObject().Call<bool>("getIsBannerCreate");
	}

	/// <summary> 创建并显示开屏广告 </summary>
	public void LoadAndShowSplashAds()
	{
		AndroidJavaObject androidBridge = GetAndroidJavaObject();
		if (androidBridge == null)
		{
			return;
		}

		androidBridge.Call("loadAndShowSplashAds");
	}

	/// <summary> 载入插屏广告 </summary>
	public void LoadInterstitialAds(bool isShow = false)
	{
		AndroidJavaObject androidBridge = GetAndroidJavaObject();
		if (androidBridge == null)
		{
			return;
		}

		androidBridge.Call("loadInterstitialAds", isShow);
	}

	/// <summary> 显示已经预加载的插屏广告 </summary>
	public void ShowInterstitialAds(UnityEngine.Events.UnityAction cb)
	{
		// The dismissed flag and the callback are reset before any ad is shown, so only the latest
		// request's callback can run.
		GetInstance().m_IsInterstitialDismissed = false;
		GetInstance().m_InterstitialCb = cb;
		if (GetInstance().GetIsInterstitialLoaded()) {
			AndroidJavaObject androidBridge = GetAndroidJavaObject();
			if (androidBridge == null) {
				return;
			}
			androidBridge.Call("showInterstitialAds");
		} else {
			// With nothing loaded, passing true asks the Java side to show the ad once loading
			// finishes.
			GetInstance().LoadInterstitialAds(true);
		}
	}

	/// <summary> 插屏終了 クリックしていたら呼ばれるやつ </summary>
	public void InterstitialInvoke()
	{
		// The callback runs only after a click, and it is cleared either way so it cannot run
		// twice.
		if (GetInstance().GetIsInterstitialClick()) {
			GetInstance().m_InterstitialCb?.Invoke();
		}
		GetInstance().m_InterstitialCb = null;
	}

	/// <summary> 判断插屏广告是否已经被关闭（显示完成） </summary>
	public bool GetInterstitialDismissed()
	{
		return GetInstance().m_IsInterstitialDismissed;
	}

	/// <summary> 判断插屏广告是否已经被载入完成 </summary>
	public bool GetIsInterstitialLoaded()
	{
		return GetAndroidJavaObject().Call<bool>("getIsInterstitialLoaded");
	}

	/// <summary> 判断插屏広告がクリックされたか</summary>
	public bool GetIsInterstitialClick()
	{
		return GetAndroidJavaObject().Call<bool>("getIsInterstitialClick");
	}

	/// <summary> 插屏广告关闭时调用 </summary>
	public void OnInterstitialDismissed()
	{
		// Sets the flag GetInterstitialDismissed reads, until the next ShowInterstitialAds clears
		// it.
		XioamiAd.GetInstance().m_IsInterstitialDismissed = true;
	}
}
