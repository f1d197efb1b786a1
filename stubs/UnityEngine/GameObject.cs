// Stand-in for the Unity engine (UnityEngine): GameObject, components, activation and lookup by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal int mLayer;
        internal string mTag = "Untagged";
        internal bool mActiveSelf = true;
        internal bool mDontDestroyOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            mTransform = rectTransform ? new RectTransform() : new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            EngineLoop.sObjects.Add(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored as the layer, unlike Unity, which logs an error for a layer outside 0
        /// to 31.
        /// </summary>
        public int layer { get { return mLayer; } set { mLayer = value; } }
        /// <summary>
        /// Any string is accepted as the tag, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get { return mTag; } set { mTag = value; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || !mActiveSelf)
                    return false;
                Transform parent = mTransform.mParent;
                return parent == null || parent.mGameObject.activeInHierarchy;
            }
        }

        #region Activation
        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
                return;
            List<GameObject> tree = Subtree();
            bool[] before = ActiveStates(tree);
            mActiveSelf = value;
            ApplyActivation(tree, before);
        }

        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(list);
            return list;
        }

        void AddSubtree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in mTransform.mChildren)
                child.mGameObject.AddSubtree(list);
        }

        internal static bool[] ActiveStates(List<GameObject> tree)
        {
            bool[] states = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
                states[i] = tree[i].activeInHierarchy;
            return states;
        }

        // Sends Awake/OnEnable or OnDisable to objects whose activeInHierarchy changed.
        internal static void ApplyActivation(List<GameObject> tree, bool[] before)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !before[i])
                    tree[i].Activated();
                else if (!now && before[i])
                    tree[i].Deactivated();
            }
        }

        internal void ActivateTree()
        {
            foreach (GameObject go in Subtree())
            {
                if (go.activeInHierarchy)
                    go.Activated();
            }
        }

        void Activated()
        {
            foreach (Component c in mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.mDestroyed)
                    continue;
                if (!activeInHierarchy)
                    return;
                mb.Wake();
            }
        }

        void Deactivated()
        {
            foreach (Component c in mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.mDestroyed && mb.mAwoken && mb.mEnabled)
                    EngineLoop.SendMessage(mb, "OnDisable");
            }
        }
        #endregion

        #region Components
        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (!c.mDestroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        // Depth first, on active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                found = child.mGameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Awake and OnEnable run before this returns when the object is active.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
                return ReplaceTransform(componentType);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponentOfType(needed) == null)
                        AddComponent(needed);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.mGameObject = this;
            mComponents.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                EngineLoop.sBehaviours.Add(mb);
                if (activeInHierarchy)
                    mb.Wake();
            }
            return c;
        }

        // A RectTransform takes the plain Transform's place, keeping parent, children and local values.
        Component ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(mTransform))
                return mTransform;
            Transform old = mTransform;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.mGameObject = this;
            t.CopyLocalFrom(old);
            t.mParent = old.mParent;
            if (old.mParent != null)
            {
                int index = old.mParent.mChildren.IndexOf(old);
                old.mParent.mChildren[index] = t;
            }
            foreach (Transform child in old.mChildren)
            {
                child.mParent = t;
                t.mChildren.Add(child);
            }
            old.mChildren.Clear();
            old.mParent = null;
            old.mDestroyed = true;
            mComponents[mComponents.IndexOf(old)] = t;
            mTransform = t;
            return t;
        }
        #endregion

        // Active objects only.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.sObjects.ToArray())
            {
                // Unity treats a name containing '/' as a hierarchy path, but here the whole
                // string is compared only against each object's own name.
                if (!go.mDestroyed && go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }
}
