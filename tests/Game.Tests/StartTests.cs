/*
 * Checks that starting the app passes through LoadingScene and LoadingBlankScene before the chosen
 * startup scene. It also checks that the loading scene is gone at the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests : TestWorld
    {
        [Fact]
        public void StartGoesThroughTheLoadingScenesToTheStartupScene()
        {
            NewApp("GameScene");
            Assert.True(LoadingScene.Loading);
            RunSeconds(2f);

            string[] scenes = Logs.Where(l => l.StartsWith("Scene '")).ToArray();
            // Exactly three scene loads, in this order.
            Assert.Equal(3, scenes.Length);
            Assert.StartsWith("Scene 'LoadingScene'", scenes[0]);
            Assert.StartsWith("Scene 'LoadingBlankScene'", scenes[1]);
            Assert.StartsWith("Scene 'GameScene'", scenes[2]);
            // Game Center sign-in fails in the test world and is logged, but start-up still
            // completes.
            Assert.Contains("Failed to authenticate", Logs);
            Assert.False(LoadingScene.Loading);
            Assert.NotNull(GameObject.Find("GameScene"));
            Assert.Null(GameObject.Find("LoadingScene"));
        }
    }
}
