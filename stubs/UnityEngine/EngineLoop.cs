// Stand-in for the Unity engine (UnityEngine): EngineLoop, the host's handle on the engine (frames, keys, messages) and the frame loop itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<GameObject> sObjects = new List<GameObject>();
        internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static int sFrame;
        static List<Object> sPendingDestroy = new List<Object>();
        static HashSet<object> sDestroying = new HashSet<object>(ReferenceEqualityComparer.Instance);
        static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
        static List<Coroutine> sCoroutines = new List<Coroutine>();
        static Dictionary<ValueTuple<Type, string, int>, MethodInfo> sMethods = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public float rate;
            public int frame;
        }

        #region Host API
        // One frame: time, scene loads, Start, FixedUpdate, Update, invokes, coroutines, LateUpdate, destroys.
        public static void Frame(float deltaTime)
        {
            sFrame++;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            SceneManager.RunPendingLoads();
            RunStarts();
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times per frame according to the fixed timestep. No physics, animation or rendering
            // step runs between these calls.
            SendToAll("FixedUpdate");
            SendToAll("Update");
            RunInvokes();
            RunCoroutines();
            SendToAll("LateUpdate");
            RunDestroys();
            Input.EndFrame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void SendMessageToAll(string methodName, object arg)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mDestroyed)
                    continue;
                if (FindMethod(mb.GetType(), methodName, 1) != null)
                    SendMessage(mb, methodName, arg);
                else
                    SendMessage(mb, methodName);
            }
        }

        public static void Reset()
        {
            DestroyRoots();
            SceneManager.ClearPendingLoads();
            Input.Clear();
        }
        #endregion

        #region Messages
        // The most derived method of that name and parameter count, private ones too.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            ValueTuple<Type, string, int> key = new ValueTuple<Type, string, int>(type, name, parameterCount);
            MethodInfo found;
            if (sMethods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            sMethods[key] = found;
            return found;
        }

        internal static bool SendMessage(MonoBehaviour target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null)
                return false;
            Call(target, m, null);
            return true;
        }

        internal static bool SendMessage(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            if (m == null)
                return false;
            Call(target, m, new object[] { arg });
            return true;
        }

        // An exception is logged as the engine logs it and the caller goes on.
        static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogExceptionInternal(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogExceptionInternal(e);
            }
            return null;
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.mDestroyed && mb.mEnabled && mb.mGameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            // Components created by a Start get theirs in the same frame.
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in sBehaviours.ToArray())
                {
                    if (mb.mAwoken && !mb.mStarted && Runs(mb))
                    {
                        mb.mStarted = true;
                        any = true;
                        SendMessage(mb, "Start");
                    }
                }
                if (!any)
                    break;
            }
        }

        static void SendToAll(string name)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (mb.mStarted && Runs(mb))
                    SendMessage(mb, name);
            }
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            if (FindMethod(owner.GetType(), name, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.name = name;
            e.due = Time.time + time;
            e.rate = rate;
            e.frame = sFrame;
            sInvokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            sInvokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (name == null || e.name == name));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            return sInvokes.Exists(e => ReferenceEquals(e.owner, owner) && e.name == name);
        }

        // Each due invoke runs once a frame, never in the frame it was made.
        static void RunInvokes()
        {
            foreach (InvokeEntry e in sInvokes.ToArray())
            {
                if (!sInvokes.Contains(e))
                    continue;
                if (e.owner.mDestroyed)
                {
                    sInvokes.Remove(e);
                    continue;
                }
                if (e.frame >= sFrame || Time.time < e.due)
                    continue;
                if (e.rate < 0f)
                {
                    sInvokes.Remove(e);
                }
                else
                {
                    e.due += e.rate;
                    e.frame = sFrame;
                }
                SendMessage(e.owner, e.name);
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.mOwner = owner;
            c.mStack.Push(routine);
            sCoroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs until the next yield; a yielded IEnumerator runs nested.
        static void Step(Coroutine c)
        {
            while (true)
            {
                if (c.mStack.Count == 0)
                {
                    c.mDone = true;
                    return;
                }
                IEnumerator top = c.mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogExceptionInternal(e);
                    c.mDone = true;
                    return;
                }
                if (!moved)
                {
                    c.mStack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    c.mStack.Push((IEnumerator)yielded);
                    continue;
                }
                c.mWait = yielded;
                c.mWaitFrame = sFrame;
                if (yielded is WaitForSeconds)
                    c.mWaitUntil = Time.time + ((WaitForSeconds)yielded).mSeconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (sFrame <= c.mWaitFrame)
                return false;
            if (c.mWait is WaitForSeconds)
                return Time.time >= c.mWaitUntil;
            if (c.mWait is AsyncOperation)
                return ((AsyncOperation)c.mWait).isDone;
            if (c.mWait is Coroutine)
                return ((Coroutine)c.mWait).mDone;
            return true;
        }

        // Coroutines stop with their component's destruction or its object's deactivation.
        static void RunCoroutines()
        {
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (!c.mDone && (c.mOwner.mDestroyed || !c.mOwner.mGameObject.activeInHierarchy))
                    c.mDone = true;
                if (!c.mDone && Ready(c))
                    Step(c);
            }
            sCoroutines.RemoveAll(c => c.mDone);
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj)
        {
            if (!sPendingDestroy.Exists(o => ReferenceEquals(o, obj)))
                sPendingDestroy.Add(obj);
        }

        static void RunDestroys()
        {
            while (sPendingDestroy.Count > 0)
            {
                Object[] list = sPendingDestroy.ToArray();
                sPendingDestroy.Clear();
                foreach (Object obj in list)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed || sDestroying.Contains(obj))
                return;
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        // OnDisable and OnDestroy go to components that had their Awake.
        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = go.Subtree();
            foreach (GameObject g in tree)
                sDestroying.Add(g);
            try
            {
                foreach (GameObject g in tree)
                {
                    bool active = g.activeInHierarchy;
                    foreach (Component c in g.mComponents.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || mb.mDestroyed || !mb.mAwoken)
                            continue;
                        if (active && mb.mEnabled)
                            SendMessage(mb, "OnDisable");
                        SendMessage(mb, "OnDestroy");
                    }
                }
                go.transform.Link(null);
                foreach (GameObject g in tree)
                {
                    sObjects.Remove(g);
                    foreach (Component c in g.mComponents)
                    {
                        if (c is MonoBehaviour)
                            sBehaviours.Remove((MonoBehaviour)c);
                        c.mDestroyed = true;
                    }
                    g.mDestroyed = true;
                }
            }
            finally
            {
                foreach (GameObject g in tree)
                    sDestroying.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.mAwoken)
            {
                sDestroying.Add(mb);
                try
                {
                    if (mb.mEnabled && mb.mGameObject.activeInHierarchy)
                        SendMessage(mb, "OnDisable");
                    SendMessage(mb, "OnDestroy");
                }
                finally
                {
                    sDestroying.Remove(mb);
                }
            }
            c.mGameObject.mComponents.Remove(c);
            if (mb != null)
                sBehaviours.Remove(mb);
            c.mDestroyed = true;
        }

        // Every root object not kept by DontDestroyOnLoad, at once.
        internal static void DestroyRoots()
        {
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.mDestroyed && go.transform.mParent == null && !go.mDontDestroyOnLoad)
                    DestroyNow(go);
            }
        }
        #endregion
    }
}
