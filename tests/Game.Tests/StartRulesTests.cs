/*
 * Checks that a GotoScene call made while a load is running is dropped, and the scene already
 * queued is reached.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartRulesTests : TestWorld
    {
        [Fact]
        public void GotoSceneDuringALoadIsDroppedAndEditSceneIsReached()
        {
            NewApp("EditScene");

            LoadingScene.GotoScene("GameScene");
            Assert.True(LoadingScene.Loading);
            // The queued EditScene stays the next scene; the GameScene request is ignored.
            Assert.Equal("EditScene", LoadingScene.NextScene);
            RunSeconds(2f);

            string[] scenes = Logs.Where(l => l.StartsWith("Scene '")).ToArray();
            Assert.Equal(3, scenes.Length);
            // Three scene loads are logged, the last being EditScene, so GameScene was never
            // loaded.
            Assert.StartsWith("Scene 'EditScene'", scenes[2]);
            Assert.NotNull(GameObject.Find("EditScene"));
            Assert.Null(GameObject.Find("GameScene"));
            Assert.False(LoadingScene.Loading);
        }
    }
}
