using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// The engine's world, PlayerPrefs and the game's statics are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of every test class: a scene with no objects but the kept singletons, no app or loader
    /// left by another test, normal time, empty PlayerPrefs, GameArchives as in a new process, and
    /// the log recorded.
    /// </summary>
    public abstract class TestWorld : IDisposable
    {
        protected const float FrameTime = 1f / 60f;
        protected readonly List<string> Logs = new List<string>();

        protected TestWorld()
        {
            EngineLoop.Reset();
            foreach (Object old in Object.FindObjectsOfType(typeof(GameApplication)).Concat(Object.FindObjectsOfType(typeof(LoadingScene))))
            {
                Object.DestroyImmediate(((Component)old).gameObject, true);
            }
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            LoadingScene.Loading = false;
            GameApplication.StartupScene = "GameScene";
            typeof(GameArchives).GetField("sPlayerName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
            typeof(GameArchives).GetField("isInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Application.logMessageReceived += OnLog;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            Logs.Add(condition);
        }

        /// <summary>The app object as the first scene makes it, here starting the given scene ("" none).</summary>
        protected static void NewApp(string startupScene = "")
        {
            GameApplication.StartupScene = startupScene;
            new GameObject("GameApplication").AddComponent<GameApplication>();
            GameApplication.StartupScene = "GameScene";
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        protected static void RunSeconds(float seconds)
        {
            for (float t = 0; t < seconds; t += FrameTime)
            {
                EngineLoop.Frame(FrameTime);
            }
        }
    }
}
