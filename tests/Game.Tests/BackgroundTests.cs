/*
 * Checks how the app reacts to leaving and coming back, driven only by the OnApplicationFocus and
 * OnApplicationPause messages sent to every object. Leaving schedules three reminder texts from
 * string templates and logs an analytics event. Coming back clears the reminders and runs the
 * interstitial check, whose outcome is read from the log. The ad flags on MTApplicationImp and the
 * last-shown time on GameArchives are static, so each test sets them first, and the second test
 * puts the flags back in finally.
 */
using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BackgroundTests : TestWorld
    {
        [Fact]
        public void BackgroundSchedulesRemindersAndLogsAndReturnChecksTheInterstitial()
        {
            NewApp();
            MTApplicationImp.SetAdsForTest(false, false, false);

            // Focus is lost before the pause, in the order the messages are sent here.
            EngineLoop.SendMessageToAll("OnApplicationFocus", false);
            EngineLoop.SendMessageToAll("OnApplicationPause", true);
            Assert.Equal(new[] { StringTemplate.Tem("@2001").text, StringTemplate.Tem("@2002").text, StringTemplate.Tem("@2003").text },
                MTApplicationImp.sScheduledNotifications);
            Assert.Contains(Logs, l => l.StartsWith("MTApplication: analytics event background time="));

            // Only this return path is checked for the interstitial; the second test shows that an
            // unpause alone is enough to run the check.
            EngineLoop.SendMessageToAll("OnApplicationPause", false);
            EngineLoop.SendMessageToAll("OnApplicationFocus", true);
            Assert.Contains("MTApplication: analytics event interstitial action=notload from=background", Logs);
            Assert.Empty(MTApplicationImp.sScheduledNotifications);
        }

        [Fact]
        public void InterstitialShowsOnlyAfterTheCooldown()
        {
            NewApp();
            MTApplicationImp.SetAdsForTest(true, false, false);
            try
            {
                // The last ad was 301 seconds ago, so the cooldown has passed. The unpause right
                // after it falls inside the cooldown and is logged as countdown.
                GameArchives.s_last_show_ads_time = DateTime.Now.AddSeconds(-301);
                EngineLoop.SendMessageToAll("OnApplicationPause", false);
                Assert.Contains("MTApplication: interstitial ad shown", Logs);
                Assert.Contains("MTApplication: analytics event interstitial action=start from=background", Logs);
                // Showing an ad stamps the last-shown time with now, which puts the second unpause
                // inside the cooldown.
                Assert.True((DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds < 5);

                Logs.Clear();
                EngineLoop.SendMessageToAll("OnApplicationPause", false);
                Assert.DoesNotContain("MTApplication: interstitial ad shown", Logs);
                Assert.Contains("MTApplication: analytics event interstitial action=countdown from=background", Logs);
            }
            finally
            {
                MTApplicationImp.SetAdsForTest(false, false, false);
            }
        }
    }
}
