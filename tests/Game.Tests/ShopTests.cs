using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Skin shop (SkinPanel, CommodityItem, ListScrollRect) and the gold label, on hand-built panels.
    public class ShopTests : TestWorld
    {
        public ShopTests()
        {
            // Sounds and ads need the app.
            NewApp();
            MTApplicationImp.SetAdsForTest(false, false, false);
            GameArchives.GoldCount = 0;
        }

        /// <summary>
        /// With a null parent the object stays at the scene root. With false for worldPositionStays
        /// it keeps its local layout under the parent.
        /// </summary>
        internal static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        static GameObject MakeCanvas()
        {
            GameObject canvas = Child<RectTransform>(null, "Canvas").gameObject;
            Child<CanvasGroup>(canvas, "CutScreen");
            return canvas;
        }

        // An item with the children CommodityItem looks up (GAPS §7).
        static CommodityItem MakeItem(GameObject parent)
        {
            GameObject go = Child<RectTransform>(parent, "commodity").gameObject;
            foreach (string n in new[] { "sp_0", "sp_1", "sp_2", "sp_icon", "is_equip", "new" }) Child<Image>(go, n);
            // The icon already has an Image; the Button is added on top, so clicking the icon
            // selects the skin.
            go.FindGameObjectByName("sp_icon").AddComponent<Button>();
            Child<Button>(go, "Ads");
            Child<Button>(go, "Gold");
            Child<Text>(go, "tx_price");
            Child<Text>(go, "tx_ads");
            return go.AddComponent<CommodityItem>();
        }

        static Button Btn(Component item, string name)
        {
            return item.gameObject.FindComponent<Button>(name);
        }

        // The purchase effects come from the pool; their prefabs are not in the source.
        static void PoolShopEffects()
        {
            // Empty objects named like the effect paths, so a purchase takes them from the pool.
            PoolManager.Instance.RecycleObj(new GameObject("Shop/coloured"));
            PoolManager.Instance.RecycleObj(new GameObject("Shop/gold"));
        }

        [Fact]
        public void SkinPanelListsSkinsAndReportsTheSelectedOwnedSkin()
        {
            GameArchives.UnlockModel("1001");
            GameObject canvas = MakeCanvas();
            GameObject panel = Child<RectTransform>(canvas, "SkinPanel").gameObject;
            Child<Button>(panel, "btn_close");
            MakeItem(panel);
            Transform content = Child<RectTransform>(panel, "Content");
            content.gameObject.AddComponent<ListScrollRect>();
            SkinPanel shop = panel.AddComponent<SkinPanel>();
            string selected = null;
            shop.ED_OnClickSelectSkin = k => selected = k;
            EngineLoop.Frame(FrameTime);

            // A 100-high view with 100-high items holds three views: skins 1001, 1002, 1003.
            Assert.Equal(3, content.childCount);
            Transform owned = content.GetChild(0), priced = content.GetChild(1);
            // An owned skin hides both of its buy buttons.
            Assert.False(Btn(owned, "Gold").gameObject.activeSelf);
            Assert.False(Btn(owned, "Ads").gameObject.activeSelf);
            Assert.True(Btn(priced, "Gold").gameObject.activeSelf);
            Assert.Equal("100", priced.gameObject.FindComponent<Text>("tx_price").text);
            Assert.Equal("200", content.GetChild(2).gameObject.FindComponent<Text>("tx_price").text);

            // The icon click passes the skin key to ED_OnClickSelectSkin.
            Btn(owned, "sp_icon").onClick.Invoke();
            Assert.Equal("1001", selected);
        }

        [Fact]
        public void GoldBuysTheSkinOnlyWhenEnoughAndChargesThePrice()
        {
            MakeCanvas();
            CommodityItem item = MakeItem(null);
            GameArchives.GoldCount = 150;
            item.SetSkinData = SkinTemplate.Tem("1002");
            string selected = null;
            item.ED_OnClickSelect = k => selected = k;
            // Showing an affordable skin marks it new without buying it (CommodityItem:91).
            Assert.True(item.gameObject.FindGameObjectByName("new").activeSelf);
            Assert.False(GameArchives.IsUnlockModel("1002"));
            Assert.Equal(150, GameArchives.GoldCount);
            GameArchives.GoldCount = 50;

            // Too little: the "not enough gold" tip is opened (its prefab is missing, so it throws).
            Assert.Throws<ArgumentException>(() => Btn(item, "Gold").onClick.Invoke());
            // The log names the tip prefab that could not be found.
            Assert.Contains(Logs, l => l.Contains("UI/Prefabs/PopupTipsPanel"));
            Assert.False(GameArchives.IsUnlockModel("1002"));
            Assert.Equal(50, GameArchives.GoldCount);

            GameArchives.GoldCount = 150;
            PoolShopEffects();
            Btn(item, "Gold").onClick.Invoke();
            Assert.True(GameArchives.IsUnlockModel("1002"));
            // 150 minus the 100 price leaves 50, and the bought skin is selected.
            Assert.Equal(50, GameArchives.GoldCount);
            Assert.Equal("1002", selected);
            // Once the skin is owned, its gold button is hidden.
            Assert.False(Btn(item, "Gold").gameObject.activeSelf);
        }

        [Fact]
        public void ASkinPricedInGoldAndAdsTakesNoAdFromTheGoldButtonAndNoGoldFromTheAdButton()
        {
            MakeCanvas();
            SkinTemplate skin = SkinTemplate.Tem("1002");
            skin.AdsTimes = 2;
            try
            {
                MTApplicationImp.SetAdsForTest(false, true, true);
                CommodityItem item = MakeItem(null);
                item.SetSkinData = skin;
                GameArchives.GoldCount = 50;
                Assert.Throws<ArgumentException>(() => Btn(item, "Gold").onClick.Invoke());
                RunSeconds(0.5f);
                // The failed gold purchase did not fall back to showing an ad.
                Assert.DoesNotContain(Logs, l => l.Contains("rewardedVideo"));

                GameArchives.GoldCount = 150;
                PoolShopEffects();
                Btn(item, "Ads").onClick.Invoke();
                RunSeconds(0.5f);
                Assert.Equal(150, GameArchives.GoldCount);
                // One finished ad charges no gold and does not reach the two ads needed.
                Assert.False(GameArchives.IsUnlockModel("1002"));
            }
            finally
            {
                // AdsTimes and the ad flags are put back even when an assertion fails, so later
                // tests start from the shipped values.
                skin.AdsTimes = 0;
                MTApplicationImp.SetAdsForTest(false, false, false);
            }
        }

        [Fact]
        public void OnlyFinishedAdsCountAndTheSkinUnlocksAtItsAdCount()
        {
            CommodityItem item = MakeItem(null);
            item.SetSkinData = SkinTemplate.Tem("1007");
            Text count = item.gameObject.FindComponent<Text>("tx_ads");
            // The label reads watched/needed.
            Assert.Equal("0/2", count.text);

            Btn(item, "Ads").onClick.Invoke();
            // With ads off, the click logs a not-ready failure and nothing else happens.
            Assert.Contains("MTApplication: analytics event rewardedVideo action=fail reason=notready network=NotReachable", Logs);

            try
            {
                MTApplicationImp.SetAdsForTest(false, true, false);
                Btn(item, "Ads").onClick.Invoke();
                RunSeconds(0.5f);
                // A cancelled ad is logged with its skin key and does not add to the count.
                Assert.Contains(Logs, l => l.Contains("rewardedVideo action=fail from=shop skinkey=1007 reason=cancel"));
                Assert.Equal("0/2", count.text);

                MTApplicationImp.SetAdsForTest(false, true, true);
                PoolShopEffects();
                Btn(item, "Ads").onClick.Invoke();
                RunSeconds(0.5f);
                Assert.Equal("1/2", count.text);
                Assert.False(GameArchives.IsUnlockModel("1007"));
                Btn(item, "Ads").onClick.Invoke();
                RunSeconds(0.5f);
                Assert.True(GameArchives.IsUnlockModel("1007"));
                // After the second ad the skin is unlocked and its ad button is hidden.
                Assert.False(Btn(item, "Ads").gameObject.activeSelf);
            }
            finally
            {
                MTApplicationImp.SetAdsForTest(false, false, false);
            }
        }

        [Fact]
        public void GoldLabelFollowsTheGoldCount()
        {
            GameObject go = new GameObject("GoldPanel");
            Text label = Child<Text>(go, "lb_goldcount");
            Child<Button>(go, "btn_gold");
            go.AddComponent<GoldPanel>();
            GameArchives.GoldCount = 120;
            // The label picks up the new count within a few frames.
            RunSeconds(0.05f);
            Assert.Equal("120", label.text);
            GameArchives.UseGold(40);
            RunSeconds(0.2f);
            Assert.Equal("80", label.text);
        }
    }
}
