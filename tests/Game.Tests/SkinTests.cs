/*
 * Checks GameArchives' skin rules: buying with gold only when affordable, unlocking by per-skin ad
 * count, and saving the selected model across launches. Each test starts from NewLaunch.Run,
 * adjusts gold or the ad counts in PlayerPrefs, calls UnlockModel or SetSelectModel, and checks
 * ownership, charges and saved keys.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SkinTests : TestWorld
    {
        public SkinTests()
        {
            // GameArchives reaches the app for its leaderboard checks.
            NewApp();
        }

        [Fact]
        public void GoldSkinIsOwnedAndChargedOnlyWhenAffordable()
        {
            // Shipped prices: 1002 costs 100, 1003 costs 200; 1001 is free.
            NewLaunch.Run();
            Assert.True(GameArchives.IsUnlockModel("1001"));
            GameArchives.AddGold(150);
            // 150 gold covers the 100 price of 1002, leaving 50.
            Assert.True(GameArchives.UnlockModel("1002"));
            Assert.True(GameArchives.IsUnlockModel("1002"));
            Assert.Equal(50, GameArchives.GoldCount);

            // 1003 costs 200, more than the 50 left, so nothing is unlocked or charged.
            Assert.False(GameArchives.UnlockModel("1003"));
            Assert.False(GameArchives.IsUnlockModel("1003"));
            Assert.Equal(50, GameArchives.GoldCount);

            GameArchives.AddGold(250);
            // With false as the second argument, the call only reports that 300 covers 200;
            // nothing is unlocked and no gold is taken.
            Assert.True(GameArchives.UnlockModel("1003", false));
            Assert.False(GameArchives.IsUnlockModel("1003"));
            Assert.Equal(300, GameArchives.GoldCount);

            // Third owned skin: the achievement report fails here, so its flag stays unset.
            Assert.True(GameArchives.UnlockModel("1003"));
            // 300 − 200 = 100.
            Assert.Equal(100, GameArchives.GoldCount);
            Assert.Equal(0, PlayerPrefs.GetInt("GA-ReachModel_3", 0));
        }

        [Fact]
        public void AdSkinNeedsItsOwnWatchedCount()
        {
            // Shipped: 1007 needs 2 watched ads.
            NewLaunch.Run();
            PlayerPrefs.SetInt("GA-AdsTimes", 10);
            PlayerPrefs.SetInt("GA-AdsTimes1007", 1);
            // The overall ad count of 10 does not count; only the skin's own count does, and 1 is
            // below its 2.
            Assert.False(GameArchives.UnlockModel("1007"));

            PlayerPrefs.SetInt("GA-AdsTimes1007", 2);
            Assert.True(GameArchives.UnlockModel("1007", false));
            Assert.False(GameArchives.IsUnlockModel("1007"));
            Assert.True(GameArchives.UnlockModel("1007"));
            Assert.True(GameArchives.IsUnlockModel("1007"));
            // Unlocking does not use up the watched count, and the skin costs no gold.
            Assert.Equal(2, PlayerPrefs.GetInt("GA-AdsTimes1007", 0));
            Assert.Equal(0, GameArchives.GoldCount);
        }

        [Fact]
        public void SelectedModelIsSavedAndComesBackOnTheNextLaunch()
        {
            NewLaunch.Run();
            Assert.Equal("1001", GameArchives.PlayerModel);
            GameArchives.SetSelectModel("1001");
            // Selecting the model already in use does not set the change flag.
            Assert.Equal(0, PlayerPrefs.GetInt("GA-ChangeModel", 0));

            GameArchives.SetSelectModel("1002");
            Assert.Equal(1, PlayerPrefs.GetInt("GA-ChangeModel", 0));
            NewLaunch.Run();
            Assert.Equal("1002", GameArchives.PlayerModel);
        }
    }
}
