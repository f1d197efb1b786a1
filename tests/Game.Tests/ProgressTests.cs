/*
 * Checks that GameArchives saves progress to PlayerPrefs and reads it back on a simulated new
 * launch. NewLaunch.Run resets two private statics through reflection and calls Init again, so a
 * "launch" reads only what was saved. The tests set values, sometimes clear the in-memory copies,
 * relaunch and compare. They also follow the exp thresholds, the daily login count, the
 * fastest-time rule and name-change marking.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A launch as a new process makes it: GameArchives.Init with no name held yet.</summary>
    internal static class NewLaunch
    {
        /// <summary>
        /// PlayerPrefs is left alone, so saved values survive into the next Init just as they would
        /// on disk.
        /// </summary>
        public static void Run()
        {
            // A new process holds no name yet and has not run Init.
            typeof(GameArchives).GetField("sPlayerName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
            typeof(GameArchives).GetField("isInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            GameArchives.Init();
        }
    }

    public class ProgressTests : TestWorld
    {
        public ProgressTests()
        {
            // GameArchives reaches the app for its leaderboard checks.
            NewApp();
        }

        [Fact]
        public void ProgressIsSavedAndComesBackOnTheNextLaunch()
        {
            NewLaunch.Run();
            GameArchives.AddExp(150);
            GameArchives.AddGold(50);
            GameArchives.UseGold(20);
            GameArchives.AddLevelIndex();
            GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(90));

            // The in-memory values are cleared first, so the checks after relaunch pass only if
            // Init reads them back from storage.
            GameArchives.PlayerExp = 0;
            GameArchives.PlayerFastestTime = TimeSpan.Zero;
            NewLaunch.Run();
            Assert.Equal(150, GameArchives.PlayerExp);
            // 150 exp passes the level-1 threshold of 100, giving level 2.
            Assert.Equal(2, GameArchives.PlayerExpTemp.Level);
            // 50 added minus 20 spent leaves 30.
            Assert.Equal(30, GameArchives.GoldCount);
            Assert.Equal(2, GameArchives.LevelIndex);
            Assert.Equal(TimeSpan.FromSeconds(90), GameArchives.PlayerFastestTime);
        }

        [Fact]
        public void LoginCountsDaysNotLaunchesAndFailedReportsRecordNoAchievement()
        {
            NewLaunch.Run();
            NewLaunch.Run();
            // A second launch on the same day does not add a login.
            Assert.Equal(1, GameArchives.LoginTimes);

            // An old saved date makes the next launch count as a new day.
            PlayerPrefs.SetString("GA-LastLoginDate", "2000-1-1");
            NewLaunch.Run();
            DateTime now = DateTime.Now;
            Assert.Equal(2, GameArchives.LoginTimes);
            Assert.Equal(2, PlayerPrefs.GetInt("GA-LoginTimes", 0));
            // The saved date has no zero padding, e.g. 2024-3-5.
            Assert.Equal(now.Year + "-" + now.Month + "-" + now.Day, PlayerPrefs.GetString("GA-LastLoginDate", ""));
            Assert.Equal(0, PlayerPrefs.GetInt("GA-ReachgameStart01", 0));
            // Achievement reports fail in the test world, so these flags stay 0.
            Assert.Equal(0, PlayerPrefs.GetInt("GA-ReachLoginTimes_2", 0));

            for (int i = 1; i < 10; i++)
            {
                GameArchives.AddLevelIndex();
            }
            Assert.Equal(10, GameArchives.LevelIndex);
            Assert.Equal(0, PlayerPrefs.GetInt("GA-Reachlevel_10", 0));
        }

        [Fact]
        public void ExpLevelsAndProgressFollowTheShippedThresholds()
        {
            // Shipped MaxExp by level: 100, 300, 600, 1000, 1500, 2100; gifts at levels 3 and 5.
            NewLaunch.Run();
            Assert.Equal(1, GameArchives.PlayerExpTemp.Level);
            // AddExp returns the number of levels gained; progress is 50 / 100 = 0.5.
            Assert.Equal(0, GameArchives.AddExp(50));
            Assert.Equal(0.5f, GameArchives.GetExpProgress());

            // A total of 700 passes 100, 300 and 600: three levels, reaching 4. Progress is (700 −
            // 600) / (1000 − 600) = 0.25.
            Assert.Equal(3, GameArchives.AddExp(650));
            Assert.Equal(4, GameArchives.PlayerExpTemp.Level);
            Assert.Equal(0.25f, GameArchives.GetExpProgress());

            // A total of 1600 passes 1000 and 1500, reaching level 6.
            Assert.Equal(2, GameArchives.AddExp(900));
            Assert.Equal(6, GameArchives.PlayerExpTemp.Level);
            Assert.Equal(1f, GameArchives.GetExpProgress());
            // 2600 passes 2100, but the level stays 6, the top. Exp keeps adding up and is saved
            // as 2600.
            Assert.Equal(0, GameArchives.AddExp(1000));
            Assert.Equal(6, GameArchives.PlayerExpTemp.Level);
            Assert.Equal(2600, PlayerPrefs.GetInt("GA-PlayerExp", 0));

            PlayerPrefs.SetInt("UnClock-a", 1);
            PlayerPrefs.SetInt("UnClock-b", 2);
            // Only a stored value of 1 counts as unlocked; 2 does not.
            Assert.True(GameArchives.IsUnclockObj("a"));
            Assert.False(GameArchives.IsUnclockObj("b"));
        }

        [Fact]
        public void FastestTimeKeepsOnlyFirstAndFasterRecords()
        {
            NewLaunch.Run();
            Assert.True(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(90)));
            // A slower time, or an equal one, is not a new record.
            Assert.False(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(100)));
            Assert.False(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(90)));
            Assert.Equal(TimeSpan.FromSeconds(90), GameArchives.PlayerFastestTime);
            Assert.True(GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(60)));
            // The record is saved as a string of its Ticks count.
            Assert.Equal(TimeSpan.FromSeconds(60).Ticks.ToString(), PlayerPrefs.GetString("GA-PlayerFastestTime", ""));
        }

        [Fact]
        public void NameChangeIsMarkedOnlyWhenReplacingAHeldName()
        {
            NewLaunch.Run();
            // With no name held, Init takes the Game Center name.
            Assert.Equal(GameArchives.GameCenterName, GameArchives.PlayerName);
            GameArchives.PlayerName = GameArchives.GameCenterName;
            // Setting the name it already holds does not mark a change.
            Assert.False(GameArchives.IsChangeName);

            GameArchives.PlayerName = "Ann";
            Assert.True(GameArchives.IsChangeName);
            GameArchives.IsChangeName = false;
            NewLaunch.Run();
            // The change mark is saved, so the relaunch restores it after the in-memory flag was
            // cleared.
            Assert.True(GameArchives.IsChangeName);
            Assert.Equal("Ann", GameArchives.PlayerName);
        }
    }
}
