// Stand-in for the Unity engine (UnityEngine): Time, advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public static class Time
    {
        static float sTime;
        static float sDeltaTime;
        static float sUnscaledDeltaTime;
        static float sFixedDeltaTime = 0.02f;
        static float sTimeScale = 1f;

        public static float time { get { return sTime; } }
        public static float deltaTime { get { return sDeltaTime; } }
        public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
        public static float fixedDeltaTime { get { return sFixedDeltaTime; } set { sFixedDeltaTime = value; } }
        public static float timeScale { get { return sTimeScale; } set { sTimeScale = value; } }

        internal static void Advance(float dt)
        {
            // dt is used as given, while Unity caps deltaTime at Time.maximumDeltaTime.
            sDeltaTime = dt * sTimeScale;
            sUnscaledDeltaTime = dt;
            sTime += sDeltaTime;
        }
    }
}
