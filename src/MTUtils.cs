using UnityEngine;

/// <summary>
/// Helpers for finding objects by name, loading prefabs, the system language, the sound, music
/// and vibrate settings and screen snapshots.
/// </summary>
public static class MTUtils
{
    #region 查找
    /// <summary>
    /// The T on the first object named childName among root and all its descendants, inactive ones
    /// too, searched depth-first with root first. Null when there is none.
    /// </summary>
    public static T FindComponent<T>(this GameObject root, string childName) where T : Component
    {
        GameObject obj = FindGameObjectByName(root, childName);
        if (obj == null)
        {
            return null;
        }
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// The first object named name among root and all its descendants, inactive ones too, searched
    /// depth-first with root first. Null when there is none.
    /// </summary>
    public static GameObject FindGameObjectByName(this GameObject root, string name)
    {
        if (root.name == name)
        {
            return root;
        }
        return FindGameObjectByNameInAllChildren(root, name);
    }

    /// <summary>
    /// Like FindGameObjectByName, but root itself is not a candidate: only its children at any
    /// depth are searched.
    /// </summary>
    public static GameObject FindGameObjectByNameInAllChildren(GameObject root, string name)
    {
        Transform parent = root.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject found = FindGameObjectByName(parent.GetChild(i).gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
    #endregion

    #region 资源
    /// <summary>
    /// Loads the prefab at resourcesPath and instantiates it under parent (local position kept).
    /// </summary>
    public static GameObject InstantiateDump(string resourcesPath, GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>(resourcesPath);
        return Object.Instantiate<GameObject>(prefab, parent.transform);
    }

    /// <summary>
    /// Texture of the screen area at (x, y) of width by height pixels.
    /// </summary>
    public static Texture2D Snapshoot(int width, int height, int x, int y)
    {
        Texture2D tex = new Texture2D(width, height);
        tex.ReadPixels(new Rect(x, y, width, height), 0, 0);
        tex.Apply();
        return tex;
    }
    #endregion

    #region 设置
    /// <summary>
    /// The system language in lower case, e.g. "english". Every Chinese variant gives "chinese".
    /// </summary>
    public static string GetLanguage()
    {
        SystemLanguage language = Application.systemLanguage;
        if (language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional)
        {
            language = SystemLanguage.Chinese;
        }
        return language.ToString().ToLower();
    }

    // The settings are kept in PlayerPrefs, on by default.
    public static bool IsOpenSoundEffect
    {
        get { return PlayerPrefs.GetInt("MT-IsOpenSoundEffect", 1) == 1; }
        set { SetSetting("MT-IsOpenSoundEffect", value); }
    }

    public static bool IsOpenMusicEffect
    {
        get { return PlayerPrefs.GetInt("MT-IsOpenMusicEffect", 1) == 1; }
        set { SetSetting("MT-IsOpenMusicEffect", value); }
    }

    public static bool IsOpenVibrateEffect
    {
        get { return PlayerPrefs.GetInt("MT-IsOpenVibrateEffect", 1) == 1; }
        set { SetSetting("MT-IsOpenVibrateEffect", value); }
    }

    private static void SetSetting(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
    #endregion
}
