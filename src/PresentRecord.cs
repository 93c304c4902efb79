/*
 * Holds the daily claim counters for the coin and gacha presents and decides when they reset. Each
 * present is available while its counter is below five. CheckPresent fetches a server Date header.
 * When that time is past PresentUtcDateTime, ResetPresent zeroes both counters and moves the
 * boundary to the next 02:00 UTC, saving if a SaveManager exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class PresentRecord
{
    // 日あたりの取得上限
    private const int DailyLimitCoin = 5;
    private const int DailyLimitGacha = 5;

    public int PresentCoinCountDaily { get; set; }
    public int PresentGachaCountDaily { get; set; }
    public System.DateTime PresentUtcDateTime { get; set; }

    private UnityWebRequest request;
    private bool _isRequesting;

    // コンストラクタ
    public PresentRecord()
    {
        PresentCoinCountDaily = 0;
        PresentGachaCountDaily = 0;
    }

    /// <summary>
    /// PresentCoinを取得できるか
    /// </summary>
    public bool IsPresentCoinAvailable()
    {
        if (PresentCoinCountDaily < DailyLimitCoin)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// PresentGachaを取得できるか
    /// </summary>
    public bool IsPresentGachaAvailable()
    {
        if (PresentGachaCountDaily < DailyLimitGacha)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// それぞれの取得数をリセットする
    /// </summary>
    public void ResetPresent(System.DateTime utcDateTime)
    {
        PresentCoinCountDaily = 0;
        PresentGachaCountDaily = 0;

        PresentUtcDateTime = utcDateTime;
        // Sets the next reset to 02:00 UTC, counting days from 02:00: 02:30 on day D gives D+1
        // 02:00, while 01:00 on day D gives D 02:00.
        PresentUtcDateTime = PresentUtcDateTime.AddHours(-2).Date;
        PresentUtcDateTime = PresentUtcDateTime.AddHours(2).AddDays(1);

        if (UnityGame.App.SaveManager.Instance != null)
        {
            UnityGame.App.SaveManager.Instance.Save();
        }

        Debug.Log("-> Reset Present !");
    }

    /// <summary>
    /// 日付が変わったかチェックする
    /// </summary>
    public IEnumerator CheckPresent()
    {
        // The flag keeps overlapping runs from sending a second request; a run started meanwhile
        // ends at once without checking.
        if (!_isRequesting)
        {
            _isRequesting = true;
            Debug.Log("-> Start Check !");
            request = new UnityWebRequest();
            request.url = "https://mbaas.api.nifcloud.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/time_response_test2.html";
            request.SendWebRequest();

            while (!request.isDone)
            {
                yield return null;
            }

            System.DateTime date = System.DateTime.Now;
            try {
                // The server's Date header is used instead of the device clock. A missing or
                // unparseable header throws, is caught and logged, and leaves the counters and the
                // boundary unchanged.
                date = System.DateTime.Parse(request.GetResponseHeader("Date")).ToUniversalTime();
                Debug.Log(date.ToString("yyyy/MM/dd HH:mm:ss") + " " + PresentUtcDateTime.ToString("yyyy/MM/dd HH:mm:ss"));
                if (System.DateTime.Compare(date, PresentUtcDateTime) > 0)
                {
                    ResetPresent(date);
                }

            } catch {
                Debug.LogError("-> Check Error !");
            }
            // Disposal and clearing the flag run after both a successful check and a caught
            // failure, so a later call can request again.
            request.Dispose();

            _isRequesting = false;

            Debug.Log("-> End Check !");
        }
    }
}
