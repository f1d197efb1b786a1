// Stand-in for the Unity engine (UnityEngine): RemoteSettings, never fetched, so every value is its default.
namespace UnityEngine
{
    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue)
        {
            return defaultValue;
        }
    }
}
