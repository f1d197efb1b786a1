/*
 * Application component for the game. On Awake it registers itself as the shared instance, sets
 * frame rate and input options, connects the sound key lookups, logs in and opens the startup
 * scene through a loading scene. Focus and pause events drive local notifications, background-time
 * analytics and interstitial ads. GameArchives holds the timestamps and counters these handlers
 * share. PlayAds reports every attempt under the "interstitial" analytics key, with an action of
 * "start", "countdown" or "notload".
 */
using UnityEngine;

using System.Collections.Generic;

public class GameApplication : MTApplicationImp
{
    static GameApplication _instance = null;
	public static GameApplication Instance
	{
		// When no instance exists yet, this creates a new GameObject carrying the component, and
		// its Awake assigns _instance.
		get { return _instance != null? _instance : new GameObject().AddComponent<GameApplication>(); }
	}

	//////////////////////////////////////// Logic ////////////////////////////////////////

	public static string StartupScene = "GameScene";

	protected override void Awake()
	{
		// The instance is assigned before base.Awake, so code reached from the base setup already
		// sees it through Instance.
		_instance = this;
		base.Awake();

        Application.targetFrameRate = 60;

        // SampleSound2D resolves its sound keys through these proxy callbacks.
        SampleSound2D.OnKey2Audio = Sound2DKey2AudioProxy.OnKey2Audio;
        SampleSound2D.OnKey2AudioNoParam = Sound2DKey2AudioProxy.OnKey2AudioNoParam;

        ///////////////////////// Login
        Login(GameArchives.GameCenterLoadScores);

        Input.multiTouchEnabled = false;

        RegisterLocalNotification();

        // Setting StartupScene to an empty string skips the automatic scene load.
        if (StartupScene != "")
		{
			LoadingScene.GotoScene(StartupScene, "LoadingScene");
		}
	}

	void OnApplicationFocus(bool isFocus)
	{
		// Pending notifications are cleared on every focus change. Three reminders built from the
		// message table are scheduled again only when focus is lost.
		ClearAllLocalNotifications();
		if (!isFocus)
		{
			// Each reminder uses the text of the first string entry of its message.
			AddCommonLocalNotifications(MessageTemplate.Tem("notify:nextday").text.text, MessageTemplate.Tem("notify:thirdday").text.text, MessageTemplate.Tem("notify:fourthday").text.text);
		}

	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
	        // Seconds spent in the session since s_game_time was last set: resuming at 10:00:00
	        // and pausing at 10:05:30 gives 330.
	        int seconds = (int)(System.DateTime.Now - GameArchives.s_game_time).TotalSeconds;

            var key = "background";
            var Dictionary = new Dictionary<string, object>();
            Dictionary.Add("time", seconds);
            Dictionary.Add("Number", GameArchives.OnLineGameTimes);
            Dictionary.Add("allNumber", GameArchives.LevelIndex);
            Dictionary.Add("outLv", GameArchives.t_play_map_key);
            UnityAnalyticsCustom(key, Dictionary);
            // The counter restarts after it is reported, so each background event covers only the
            // latest session.
            GameArchives.OnLineGameTimes = 0;
		}
		else
		{
			// On resume the session timer restarts and an interstitial ad is tried.
			GameArchives.s_game_time = System.DateTime.Now;
			PlayAds();
		}
	}

	public static void PlayAds()
	{
		if (Instance.IsInterstitialAdAvailable())
		{
			// The cooldown comes from remote settings, with 300 seconds as the default. If the
			// last ad was 200 seconds ago, this branch is skipped and "countdown" is reported.
			if ((System.DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds >= RemoteSettings.GetInt("show_interstitial_ads_time", 300))
			{
				// The timestamp is updated before the ad is shown, which starts the next cooldown.
				GameArchives.s_last_show_ads_time = System.DateTime.Now;
				Instance.ShowInterstitialAd();

                var key = "interstitial";
                var Dictionary = new Dictionary<string, object>();
                Dictionary.Add("action", "start");
                Dictionary.Add("from", "background");
                Instance.UnityAnalyticsCustom(key, Dictionary);
            }
            else
			{
                var key = "interstitial";
                var Dictionary = new Dictionary<string, object>();
                Dictionary.Add("action", "countdown");
                Dictionary.Add("from", "background");
                Instance.UnityAnalyticsCustom(key, Dictionary);
            }
        }
        else
		{
            var key = "interstitial";
            var Dictionary = new Dictionary<string, object>();
            Dictionary.Add("action", "notload");
            Dictionary.Add("from", "background");
            Instance.UnityAnalyticsCustom(key, Dictionary);
        }
	}
}
