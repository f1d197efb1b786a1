// Stand-in for the MT application services base (MTApplicationImp): ads, billing and sign-in answer no; analytics, notifications and haptics are logged.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MTApplicationImp : MonoBehaviour
{
    // The texts of the scheduled reminders, for tests to read.
    public static readonly List<string> sScheduledNotifications = new List<string>();

    static bool sInterstitialAvailable;
    static bool sIncentivizedAvailable;
    static bool sRewardCompletes;

    // No ad is available unless a test makes one available; rewardCompletes says whether a rewarded ad is watched to the end.
    public static void SetAdsForTest(bool interstitial, bool incentivized, bool rewardCompletes)
    {
        sInterstitialAvailable = interstitial;
        sIncentivizedAvailable = incentivized;
        sRewardCompletes = rewardCompletes;
    }

    // The app object lives across scenes.
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public bool leaderboardSupported
    {
        get { return false; }
    }

    public void Login(Action<bool> onResult = null)
    {
        Social.localUser.Authenticate(success =>
        {
            Debug.Log("MTApplication: sign-in " + (success ? "succeeded" : "failed"));
            if (onResult != null) onResult(success);
        });
    }

    public void TapticImpact(MTApplication.TapticImpactType type)
    {
        Debug.Log("MTApplication: haptic pulse " + type);
    }

    public void UnityAnalyticsCustom(string eventName, Dictionary<string, object> data)
    {
        StringBuilder line = new StringBuilder("MTApplication: analytics event " + eventName);
        if (data != null)
        {
            foreach (KeyValuePair<string, object> pair in data)
            {
                line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
            }
        }
        Debug.Log(line.ToString());
    }

    public void ReportScoreToLeaderboard(long score, string boardId)
    {
        Debug.Log("MTApplication: score " + score + " for leaderboard " + boardId + " not sent (no leaderboard)");
    }

    public void RegisterLocalNotification()
    {
        Debug.Log("MTApplication: local notifications registered");
    }

    public void ClearAllLocalNotifications()
    {
        sScheduledNotifications.Clear();
        Debug.Log("MTApplication: local notifications cleared");
    }

    // Reminders for the next day, the third day and the fourth day.
    public void AddCommonLocalNotifications(string nextDay, string thirdDay, string fourthDay)
    {
        foreach (string text in new string[] { nextDay, thirdDay, fourthDay })
        {
            sScheduledNotifications.Add(text);
            Debug.Log("MTApplication: local notification scheduled: " + text);
        }
    }

    public bool IsInterstitialAdAvailable()
    {
        return sInterstitialAvailable;
    }

    public bool IsIncentivizedAdAvailable()
    {
        return sIncentivizedAvailable;
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("MTApplication: interstitial ad shown");
    }

    // onFinish gets whether the reward was earned.
    public void ShowIncentivizedAd(Action<bool> onFinish)
    {
        bool rewarded = sIncentivizedAvailable && sRewardCompletes;
        Debug.Log("MTApplication: rewarded ad " + (sIncentivizedAvailable ? (rewarded ? "completed" : "skipped") : "not available"));
        onFinish(rewarded);
    }
}
