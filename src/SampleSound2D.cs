using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays 2D sound effects by key. The key is resolved to a clip and its settings through
/// OnKey2Audio, which the app sets at start.
/// </summary>
public static class SampleSound2D
{
    public delegate void Key2AudioHandler(string key, out string clipResName, out bool isLoop, out float delay, out float volume);
    public delegate void Key2AudioNoParamHandler(string key, out string clipResName);

    #region 成员属性
    public static Key2AudioHandler OnKey2Audio;
    // Set by the app; nothing plays through it.
    public static Key2AudioNoParamHandler OnKey2AudioNoParam;

    private static GameObject sAudioRoot;
    // One source per clip, so a replayed effect restarts its own source only.
    private static Dictionary<string, AudioSource> sSources = new Dictionary<string, AudioSource>();
    #endregion

    #region 功能函数
    /// <summary>
    /// Plays the effect for key with its volume, loop and delay. Nothing plays while the sound
    /// setting is off.
    /// </summary>
    public static void PlayEffect(string key)
    {
        if (!MTUtils.IsOpenSoundEffect)
        {
            return;
        }
        string clipResName;
        bool isLoop;
        float delay;
        float volume;
        OnKey2Audio(key, out clipResName, out isLoop, out delay, out volume);

        AudioSource source = GetSource(clipResName);
        source.clip = Resources.Load<AudioClip>(clipResName);
        source.volume = volume;
        source.loop = isLoop;
        source.PlayDelayed(delay);
    }

    /// <summary>
    /// The source kept for clipResName on the kept audio object, which is made again after it
    /// was destroyed.
    /// </summary>
    private static AudioSource GetSource(string clipResName)
    {
        if (sAudioRoot == null)
        {
            sAudioRoot = new GameObject("SampleSound2D");
            Object.DontDestroyOnLoad(sAudioRoot);
            sSources.Clear();
        }
        AudioSource source;
        if (!sSources.TryGetValue(clipResName, out source))
        {
            source = sAudioRoot.AddComponent<AudioSource>();
            sSources.Add(clipResName, source);
        }
        return source;
    }
    #endregion
}
