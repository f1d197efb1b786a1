/*
 * Loads each configuration table as a text resource and passes its raw contents to the matching
 * template class, which parses it later on first use. Initialize does its work only once until
 * Reset clears the guard flag. When onLanguageConvert is set, it may rewrite the detected language
 * before the string table is picked.
 */
using UnityEngine;

public class ConfigManager
{
    public static System.Func<string, string> onLanguageConvert;
    static bool sInitialized = false;
    private ConfigManager()
    {
    }

    static string GetConfigText(string name)
    {
        // The text is copied into a string before the asset is unloaded.
        TextAsset tmpText = Resources.Load<TextAsset>(name);
        string ret = tmpText.text;
        Resources.UnloadAsset(tmpText);

        return ret;
    }

    public static void Reset()
    {
        sInitialized = false;
        Initialize();
    }

    public static void Initialize()
    {
        if (sInitialized)
        {
            return;
        }
        // The flag is set before any loading, so each template's Serialize can call Initialize
        // without repeating the work.
        sInitialized = true;

        string language = MTUtils.GetLanguage();
        if (onLanguageConvert != null)
        {
            language = onLanguageConvert(language);
        }

        /////////////// Set CSV
        ExpTemplate.SetSerializeCsv(GetConfigText("ExpTemplate"));
        MapTemplate.SetSerializeCsv(GetConfigText("MapTemplate"));
        MessageTemplate.SetSerializeCsv(GetConfigText("MessageTemplate"));
        SkinTemplate.SetSerializeCsv(GetConfigText("SkinTemplate"));
        SoundTemplate.SetSerializeCsv(GetConfigText("SoundTemplate"));
        // Only the exact value "chinese" selects the Chinese string table; every other language
        // uses the default one.
        if (language == "chinese")
        {
            StringTemplate.SetSerializeCsv(GetConfigText("StringTemplate_Chinese"));
        }
        else
        {
            StringTemplate.SetSerializeCsv(GetConfigText("StringTemplate"));
        }
    }
}
