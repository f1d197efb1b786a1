// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory and saved to a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Holds only ints and strings; Unity's float calls, HasKey and DeleteKey are absent.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> sInts;
        static Dictionary<string, string> sStrings;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Read from the file on first use.
        static void Load()
        {
            if (sInts != null)
                return;
            sInts = new Dictionary<string, int>();
            sStrings = new Dictionary<string, string>();
            if (!File.Exists(FilePath))
                return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                JsonElement section;
                if (doc.RootElement.TryGetProperty("ints", out section))
                {
                    foreach (JsonProperty p in section.EnumerateObject())
                        sInts[p.Name] = p.Value.GetInt32();
                }
                if (doc.RootElement.TryGetProperty("strings", out section))
                {
                    foreach (JsonProperty p in section.EnumerateObject())
                        sStrings[p.Name] = p.Value.GetString();
                }
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            Load();
            int value;
            return sInts.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            sStrings.Remove(key);
            sInts[key] = value;
        }

        public static string GetString(string key, string defaultValue)
        {
            Load();
            string value;
            return sStrings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Load();
            sInts.Remove(key);
            sStrings[key] = value;
        }

        public static void DeleteAll()
        {
            sInts = new Dictionary<string, int>();
            sStrings = new Dictionary<string, string>();
        }

        public static void Save()
        {
            Load();
            Directory.CreateDirectory(Application.persistentDataPath);
            Dictionary<string, object> all = new Dictionary<string, object>();
            all["ints"] = sInts;
            all["strings"] = sStrings;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
