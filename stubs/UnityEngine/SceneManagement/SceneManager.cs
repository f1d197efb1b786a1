// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager; a scene stands in as one root object holding the game's script named after it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static List<PendingLoad> sPending = new List<PendingLoad>();

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The scene loads at once, before LoadScene returns, while Unity finishes the load on
            // the next frame.
            Load(sceneName, mode);
        }

        // The load happens at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            PendingLoad load = new PendingLoad();
            load.name = sceneName;
            load.mode = LoadSceneMode.Single;
            load.operation = new AsyncOperation();
            sPending.Add(load);
            return load.operation;
        }

        internal static void RunPendingLoads()
        {
            PendingLoad[] loads = sPending.ToArray();
            sPending.Clear();
            foreach (PendingLoad load in loads)
            {
                Load(load.name, load.mode);
                load.operation.SetDone();
            }
        }

        internal static void ClearPendingLoads()
        {
            sPending.Clear();
        }

        // Single removes every root object not kept by DontDestroyOnLoad.
        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                EngineLoop.DestroyRoots();
            Type script = FindSceneScript(sceneName);
            // Any name loads here and leaves a root object even when no script matches. Unity
            // refuses a scene that is not in the build and logs an error.
            GameObject root = new GameObject(sceneName);
            if (script != null)
            {
                Debug.Log("Scene '" + sceneName + "' loaded: its script " + script.Name + " stands in for it; the scene's own objects (camera, Canvas, Art, lights) and prefabs are not in the source.");
                root.AddComponent(script);
            }
            else
            {
                Debug.Log("Scene '" + sceneName + "' loaded: no script of that name; the scene's own objects (camera, Canvas, Art, lights) and prefabs are not in the source.");
            }
        }

        // The MonoBehaviour type named like the scene; for an abstract one, its one concrete subclass.
        static Type FindSceneScript(string sceneName)
        {
            List<Type> types = new List<Type>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in TypesOf(asm))
                {
                    if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t))
                        types.Add(t);
                }
            }
            Type found = types.Find(t => t.Name == sceneName && !t.IsGenericTypeDefinition);
            if (found == null || !found.IsAbstract)
                return found;
            List<Type> concrete = types.FindAll(t => !t.IsAbstract && found.IsAssignableFrom(t));
            return concrete.Count == 1 ? concrete[0] : null;
        }

        static Type[] TypesOf(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }
    }
}
