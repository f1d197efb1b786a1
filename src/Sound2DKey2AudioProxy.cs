/*
 * Looks up a sound template by key and copies its clip path, loop flag, delay and volume into out
 * parameters; the second method returns only the clip path.
 */
using UnityEngine;

public class Sound2DKey2AudioProxy
{
    public static void OnKey2Audio(string key, out string clipResName, out bool isLoop, out float delay,out float volume)
    {
		SoundTemplate tem=SoundTemplate.Tem(key);
		clipResName=tem.ClipPath;
		isLoop=tem.IsLoop;
		delay=tem.Delay;
		volume=tem.volume;
    }

    public static void OnKey2AudioNoParam(string key, out string clipResName)
    {
        SoundTemplate tem = SoundTemplate.Tem(key);
        clipResName = tem.ClipPath;
    }
}
