/*
 * Tests the level editor's level list: setting the folder that holds the levels, and adding
 * levels. The list reads and writes the static paths EditMapLis.MapConfig and MapBrief, which the
 * constructor clears because they outlive each test. A second list built with MakeList stands for
 * a restart. Items are views under Content, so tests reach an item through Content's children and
 * read its key from its Text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The editor's level list (EditMapLis) on a hand-built Edit_MapLis; the editor panels need prefabs.
    public class EditorTests : TestWorld
    {
        /// <summary>
        /// A folder name unique to each test instance, so runs never share level folders. The test
        /// that creates it deletes it in finally.
        /// </summary>
        readonly string mDir = Path.Combine(Path.GetTempPath(), "t4-edit-" + Guid.NewGuid().ToString("N"));

        public EditorTests()
        {
            EditMapLis.MapConfig = "";
            EditMapLis.MapBrief = "";
        }

        // The children EditMapLis looks up (GAPS §7); each view and item is 100 high, so three views.
        static EditMapLis MakeList()
        {
            GameObject root = ShopTests.Child<RectTransform>(null, "Edit_MapLis").gameObject;
            ShopTests.Child<InputField>(root, "InputPath");
            ShopTests.Child<Button>(root, "btn_update");
            GameObject view = ShopTests.Child<ScrollRect>(root, "Scroll View").gameObject;
            view.AddComponent<RectTransform>();
            // The ListScrollRect goes on Content, whose height the tests read as the number of
            // items times 100.
            ShopTests.Child<RectTransform>(view, "Content").gameObject.AddComponent<ListScrollRect>();
            ShopTests.Child<RectTransform>(root, "GroupTitle");
            GameObject model = ShopTests.Child<RectTransform>(root, "GardeModel").gameObject;
            // The model's Text child gets a Button, and the first test opens an item by invoking
            // that Button on Content's first child.
            ShopTests.Child<Text>(model, "Text").gameObject.AddComponent<Button>();
            return root.AddComponent<EditMapLis>();
        }

        static Transform Content(EditMapLis list)
        {
            return list.gameObject.FindGameObjectByName("Content").transform;
        }

        [Fact]
        public void LevelFoldersPathIsCreatedAndKeptAndNeededToOpenALevel()
        {
            EditMapLis list = MakeList();
            InputField input = list.gameObject.FindComponent<InputField>("InputPath");
            // Opening a level before any path is set only logs a prompt, and the list stays open.
            Content(list).GetChild(0).gameObject.FindComponent<Button>("Text").onClick.Invoke();
            Assert.Contains("请输入路径", Logs);
            Assert.True(list.gameObject.activeSelf);

            // An empty path logs a different message and sets no MapConfig.
            input.onEndEdit.Invoke("");
            Assert.Contains("请输入有效路径", Logs);
            Assert.Equal("", EditMapLis.MapConfig);

            try
            {
                input.onEndEdit.Invoke(mDir);
                Assert.True(Directory.Exists(Path.Combine(mDir, "MapConfig")));
                Assert.True(Directory.Exists(Path.Combine(mDir, "MapBrief")));
                // The path is stored with /MapConfig/ appended, always with forward slashes.
                Assert.Equal(mDir + "/MapConfig/", EditMapLis.MapConfig);

                // With the static cleared, the new list still brings back both the input text and
                // MapConfig on its own.
                EditMapLis.MapConfig = "";
                EditMapLis next = MakeList();
                Assert.Equal(mDir, next.gameObject.FindComponent<InputField>("InputPath").text);
                Assert.Equal(mDir + "/MapConfig/", EditMapLis.MapConfig);
            }
            finally
            {
                if (Directory.Exists(mDir)) Directory.Delete(mDir, true);
            }
        }

        [Fact]
        public void AddingLevelsAppendsTenAfterTheLastAndScrollsToThem()
        {
            EditMapLis list = MakeList();
            // 1000 is ten items at 100 each, before any are added.
            Assert.Equal(1000f, Content(list).GetComponent<RectTransform>().sizeDelta.y);
            list.gameObject.FindComponent<Button>("btn_update").onClick.Invoke();
            // One click adds ten levels and saves that count under Edit_MapConfigAddCount.
            Assert.Equal(10, PlayerPrefs.GetInt("Edit_MapConfigAddCount", 0));
            RunSeconds(1.2f);
            // The three views are read in key order because their child order need not follow the
            // keys. Keys 11 to 13 show the list scrolled to the first of the added levels.
            string[] keys = Enumerable.Range(0, 3).Select(i => Content(list).GetChild(i).GetComponentInChildren<Text>().text).OrderBy(k => k).ToArray();
            Assert.Equal(new[] { "11", "12", "13" }, keys);

            // A restart rebuilds the added levels from the saved count.
            Assert.Equal(2000f, Content(MakeList()).GetComponent<RectTransform>().sizeDelta.y);
        }
    }
}
