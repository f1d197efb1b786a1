/*
 * Checks that level JSON files round-trip between the save helper and the game's loader, and that
 * every shipped level holds a target. The first test copies level_1 into a new file in the built
 * output's MapConfig folder, reads it back through Resources.Load and compares the text. The
 * finally block deletes that file, so a rerun does not find it left over. The second test walks
 * the MapTemplate list and counts target objects in each level's root array.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelFileTests : TestWorld
    {
        // The folder EditMapLis makes when pointed at the output's Resources/MapData.
        static readonly string MapConfig = Path.Combine(AppContext.BaseDirectory, "Resources", "MapData") + "/MapConfig/";

        [Fact]
        public void EditorSavedLevelLoadsInTheGame()
        {
            string content = ResourceManager.LoadFile(MapConfig, "level_1");
            // The editor format wraps every object in a "root" array; both tests index into it.
            Assert.StartsWith("{\"root\":[", content);
            try
            {
                ResourceManager.CreateFile(MapConfig);
                ResourceManager.CreateFile(MapConfig, "level_t1_saved", content);
                TextAsset loaded = Resources.Load("MapData/MapConfig/level_t1_saved", typeof(TextAsset)) as TextAsset;
                Assert.Equal(content, loaded.text);
                // The shipped level_1 holds four objects in its root array.
                Assert.Equal(4, JsonMapper.ToObject(loaded.text)["root"].Count);
                // A name with no file comes back as an empty string, not null and not an
                // exception.
                Assert.Equal("", ResourceManager.LoadFile(MapConfig, "level_t1_missing"));
            }
            finally
            {
                File.Delete(MapConfig + "level_t1_saved.json");
            }
        }

        static readonly string[] Objects = { "Edit_Boss", "Edit_Obstacle", "Edit_Target", "Edit_GoldTarget" };

        [Fact]
        public void EveryShippedLevelLoadsWithATarget()
        {
            foreach (MapTemplate map in MapTemplate.Lis())
            {
                TextAsset level = Resources.Load("MapData/MapConfig/" + map.MapConfigName, typeof(TextAsset)) as TextAsset;
                Assert.NotNull(level);
                int targets = 0;
                foreach (JsonData item in JsonMapper.ToObject(level.text)["root"])
                {
                    // GameScene.InitOject counts only these four kinds.
                    if (Array.IndexOf(Objects, item["name"].ToString()) >= 0 && int.Parse(item["istarger"].ToString()) == 1)
                        targets++;
                }
                // The message names the failing level, so one bad file among many is easy to find.
                Assert.True(targets > 0, map.MapConfigName + " has no target");
            }
        }
    }
}
