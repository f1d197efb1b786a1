// Stand-in for the Unity engine (UnityEngine): Application (paths, reachability, language, log event) and LogType.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "persistent"); }
        }

        public static NetworkReachability internetReachability
        {
            // The stub always reports NotReachable, unlike Unity, which reports the device's
            // actual network state.
            get { return NetworkReachability.NotReachable; }
        }

        // ISO 639-1 code of the UI culture -> SystemLanguage name.
        static readonly Dictionary<string, string> sLanguages = new Dictionary<string, string>
        {
            { "zh", "Chinese" }, { "en", "English" }
        };

        public static SystemLanguage systemLanguage
        {
            get
            {
                string code = CultureInfo.CurrentUICulture.Name.Split('-')[0].ToLowerInvariant();
                string name;
                SystemLanguage language;
                // Only Chinese and English are recognized, and any other UI culture gives Unknown,
                // unlike Unity, which reports the device language from its full list.
                if (sLanguages.TryGetValue(code, out name) && Enum.TryParse<SystemLanguage>(name, out language))
                    return language;
                return SystemLanguage.Unknown;
            }
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(condition, stackTrace, type);
        }
    }
}
