using UnityEngine;

/// <summary>
/// The start: does what the engine does when the game starts. The first scene creates the
/// GameApplication object; frames run; the app goes to the background and comes back.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 60f;

    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            GameApplication.StartupScene = args[0];
        }

        new GameObject("GameApplication").AddComponent<GameApplication>();
        RunFrames(3f);

        Debug.Log("Host: the app goes to the background.");
        EngineLoop.SendMessageToAll("OnApplicationFocus", false);
        EngineLoop.SendMessageToAll("OnApplicationPause", true);
        RunFrames(0.5f);

        Debug.Log("Host: the app comes back.");
        EngineLoop.SendMessageToAll("OnApplicationPause", false);
        EngineLoop.SendMessageToAll("OnApplicationFocus", true);
        RunFrames(1f);
        Debug.Log("Host: exit.");
    }

    static void RunFrames(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
        {
            EngineLoop.Frame(FrameTime);
        }
    }
}
