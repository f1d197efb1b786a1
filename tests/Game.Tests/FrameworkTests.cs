/*
 * Checks MTUtils' component lookup, the PoolManager singleton, the sound and vibrate switches kept
 * in PlayerPrefs, and SampleSound2D's effect playback. Tests that change shared state, namely the
 * switches and the click sound's template, set it back in finally so later tests see the defaults.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>MTUtils lookups and settings, and SampleSound2D as GameApplication joins it.</summary>
    public class FrameworkTests : TestWorld
    {
        [Fact]
        public void FindComponentFindsDeepInactiveChildAndNullForMissingName()
        {
            GameObject root = new GameObject("Panel");
            GameObject group = new GameObject("Group");
            group.transform.SetParent(root.transform, false);
            GameObject label = new GameObject("Label");
            label.transform.SetParent(group.transform, false);
            Text text = label.AddComponent<Text>();
            // Hiding the middle object makes Label inactive in the hierarchy. The lookup must
            // still reach it two levels down.
            group.SetActive(false);

            Assert.Same(text, MTUtils.FindComponent<Text>(root, "Label"));
            // The extension form must return the same component as the static call.
            Assert.Same(text, root.FindComponent<Text>("Label"));
            Assert.Null(MTUtils.FindComponent<Text>(root, "Missing"));
            // A matching name without the requested component also gives null.
            Assert.Null(MTUtils.FindComponent<Button>(root, "Label"));
        }

        [Fact]
        public void SingletonStaysReachableAfterADuplicateIsDestroyed()
        {
            PoolManager kept = PoolManager.Instance;
            // A second PoolManager is made and destroyed. After the frame, Instance must still be
            // the first one.
            Object.Destroy(new GameObject("PoolManager").AddComponent<PoolManager>().gameObject);
            EngineLoop.Frame(FrameTime);
            Assert.Same(kept, PoolManager.Instance);
        }

        [Fact]
        public void SoundAndVibrateSettingsLastBetweenRuns()
        {
            try
            {
                MTUtils.IsOpenSoundEffect = false;
                MTUtils.IsOpenVibrateEffect = false;
                // A new run: PlayerPrefs read again from its file.
                typeof(PlayerPrefs).GetField("sInts", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Assert.False(MTUtils.IsOpenSoundEffect);
                Assert.False(MTUtils.IsOpenVibrateEffect);
                // Music was never switched off, so it still reads as on.
                Assert.True(MTUtils.IsOpenMusicEffect);
            }
            finally
            {
                MTUtils.IsOpenSoundEffect = true;
                MTUtils.IsOpenVibrateEffect = true;
            }
        }

        [Fact]
        public void PlayEffectPlaysTheTemplatesClipAndIsSilentWithSoundOff()
        {
            SampleSound2D.OnKey2Audio = Sound2DKey2AudioProxy.OnKey2Audio;
            GameObject old = GameObject.Find("SampleSound2D");
            // An object left by an earlier test is removed at once, so the Find after PlayEffect
            // sees the SampleSound2D object that this call sets up.
            if (old != null)
            {
                Object.DestroyImmediate(old, false);
            }
            SoundTemplate tem = SoundTemplate.Tem("click");
            // The template is shared and changed below, so its values are saved for the finally
            // block.
            float volume = tem.volume;
            string clipPath = tem.ClipPath;
            try
            {
                tem.ClipPath = "Sound/Shop";
                tem.volume = 0.4f;
                tem.IsLoop = true;
                SampleSound2D.PlayEffect("click");
                AudioSource source = GameObject.Find("SampleSound2D").GetComponent<AudioSource>();
                Assert.True(source.isPlaying);
                // The clip is named after the last part of ClipPath, Sound/Shop giving Shop.
                Assert.Equal("Shop", source.clip.name);
                Assert.Equal(0.4f, source.volume);
                Assert.True(source.loop);

                source.Stop();
                MTUtils.IsOpenSoundEffect = false;
                SampleSound2D.PlayEffect("click");
                // The source was stopped first, so it not playing shows the call with sound off
                // started nothing.
                Assert.False(source.isPlaying);
            }
            finally
            {
                tem.volume = volume;
                tem.ClipPath = clipPath;
                tem.IsLoop = false;
                MTUtils.IsOpenSoundEffect = true;
            }
        }
    }
}
