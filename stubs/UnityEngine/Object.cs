// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (null semantics, Destroy, Find, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string mName = "";
        internal bool mDestroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return mName; }
        internal virtual void SetName(string value) { mName = value; }

        #region Unity null semantics
        // A destroyed object equals null and converts to false.
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
        #endregion

        #region Destroy
        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
                return;
            EngineLoop.QueueDestroy(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored and the object goes at once, whereas Unity refuses to
        /// destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
                return;
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
                return;
            // Marks the GameObject even when it has a parent, whereas Unity only keeps root
            // GameObjects and logs a warning for others.
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go != null)
                go.mDontDestroyOnLoad = true;
        }
        #endregion

        #region Find
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type, true);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return FindObjectsOfType(type, false);
        }

        // Components (or GameObjects) on objects active in the hierarchy.
        static Object[] FindObjectsOfType(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.sObjects.ToArray())
            {
                if (go.mDestroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.mComponents)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                        if (firstOnly)
                            return found.ToArray();
                    }
                }
                if (firstOnly && found.Count > 0)
                    return found.ToArray();
            }
            return found.ToArray();
        }
        #endregion

        #region Instantiate
        /// <summary>
        /// Only the plain and parent overloads are here; Unity also takes a position and rotation,
        /// or a world-space flag.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true);
        }

        static Object Clone(Object original, Transform parent, bool withParent)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component)
                source = ((Component)original).gameObject;
            if (source == null)
            {
                // A plain asset (ScriptableObject, TextAsset, ...): a copy of its fields.
                Object copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType());
                Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> remap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneObjects(source, remap, pairs);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, remap);

            Transform t = clone.transform;
            if (withParent)
            {
                // Local values kept relative to the new parent.
                t.Link(parent);
            }
            else
            {
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            if (clone.activeInHierarchy)
                clone.ActivateTree();
            if (original is Component)
                return (Object)remap[original];
            return clone;
        }

        // New GameObjects with transforms and blank components, linked as in the source; nothing activated.
        static GameObject CloneObjects(GameObject source, Dictionary<object, object> remap, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform);
            go.mLayer = source.mLayer;
            go.mTag = source.mTag;
            go.mActiveSelf = source.mActiveSelf;
            remap[source] = go;
            Transform st = source.transform;
            Transform ct = go.transform;
            ct.CopyLocalFrom(st);
            remap[st] = ct;
            foreach (Component c in source.mComponents)
            {
                if (c is Transform || c.mDestroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.mGameObject = go;
                go.mComponents.Add(copy);
                if (copy is MonoBehaviour)
                {
                    ((MonoBehaviour)copy).mEnabled = ((MonoBehaviour)c).mEnabled;
                    EngineLoop.sBehaviours.Add((MonoBehaviour)copy);
                }
                else if (copy is Behaviour)
                {
                    ((Behaviour)copy).mEnabled = ((Behaviour)c).mEnabled;
                }
                remap[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneObjects(st.GetChild(i).gameObject, remap, pairs);
                child.transform.Link(ct);
            }
            return go;
        }
        #endregion

        #region Field copy
        // Fields of the engine's own base classes hold engine state and are not copied.
        static readonly HashSet<Type> sEngineBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour),
            typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject)
        };

        // Engine stand-in types copy every field (their native state); the game's types copy the
        // fields the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && !sEngineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !IsSerialized(f))
                        continue;
                    object value;
                    if (TryCopyValue(f.GetValue(from), map, out value))
                        f.SetValue(to, value);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        // False when the clone keeps the value its constructor gave it (delegates, non-serializable classes).
        static bool TryCopyValue(object value, Dictionary<object, object> map, out object result)
        {
            result = value;
            // A null field of a [Serializable] class type stays null in the clone, whereas Unity's
            // serializer gives the clone a new instance there.
            if (value == null || value is string)
                return true;
            Type type = value.GetType();
            if (type.IsValueType)
                return true;
            if (value is Delegate)
                return false;
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                result = mapped;
                return true;
            }
            if (value is Object)
                return true;
            if (type.IsArray)
            {
                Array src = (Array)value;
                List<object> items = new List<object>();
                foreach (object item in src)
                {
                    object copy;
                    // Items that cannot be copied, such as delegates, are dropped, so the copy can
                    // be shorter; Unity leaves a field of such items unserialized.
                    if (TryCopyValue(item, map, out copy))
                        items.Add(copy);
                }
                Array arr = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    arr.SetValue(items[i], i);
                map[value] = arr;
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    object copy;
                    if (TryCopyValue(item, map, out copy))
                        list.Add(copy);
                }
                result = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                // Registering the copy keeps shared references shared and cycles intact in the
                // clone, whereas Unity's serializer copies each reference to a plain class as a
                // separate value.
                map[value] = copy;
                CopyFields(value, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
        #endregion
    }
}
