/*
 * Generic MonoBehaviour base that finds or creates one scene object per type T, keeps a created
 * one across scene loads, and stops handing out instances once the application quits. Its Update
 * also advances every entry in TimerManager.timerList each frame.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;

    private static T _instance;
    public static T Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    // When more than one instance exists, the found one is returned without
                    // creating anything.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }
                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                        // Only an instance created here is kept across scene loads; one found in
                        // the scene is not marked.
                        DontDestroyOnLoad(singleton);
                    }
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// Every enabled component deriving from this class runs this Update, so each one advances the
    /// whole timer list once per frame.
    /// </summary>
    void Update()
    {
        foreach (IAnimatable obj in TimerManager.timerList)
        {
            obj.AdvanceTime();
        }
    }

    /// <summary>
    /// Once the app quits, Instance returns null, so nothing makes a new instance while the objects
    /// are destroyed.
    /// </summary>
    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
}
