/*
 * Starts a payment by calling the current Android activity's pay method with the product code,
 * count and a listener. The listener's flags are set from Java: isFinish turns true on either
 * outcome and isError only on failure.
 */
using UnityEngine;

/// <summary>
/// 支払い制御クラス
/// </summary>
public static class XiaomiPay
{
	/// <summary> 支払う、結果は listener に届く </summary>
	public static void Pay(string productCode, int count, PayApiListenerCallBack listener)
	{
		new AndroidJavaClass("com.unity3d.player.UnityPlayer")
			.GetStatic<AndroidJavaObject>("currentActivity")
			.Call("pay", productCode, count, listener);
	}
}

/// <summary>
/// 支払い結果のリスナー(Java 側が呼ぶ)
/// </summary>
public class PayApiListenerCallBack : AndroidJavaProxy
{
	public bool isFinish;
	public bool isError;

	public PayApiListenerCallBack() : base("com.unity3d.player.PayApiListener")
	{
	}

	public void onSuccess()
	{
		isFinish = true;
	}

	public void onError(int code)
	{
		isError = true;
		isFinish = true;
	}
}
