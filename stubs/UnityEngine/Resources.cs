// Stand-in for the Unity engine (UnityEngine): Resources, loading from the Resources folder beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.U2D;

namespace UnityEngine
{
    // Text files load as TextAsset, ScriptableObject types from <name>.json by the engine's JsonUtility
    // rules, art as a blank placeholder; prefabs are not in the source and load as null.
    public static class Resources
    {
        static readonly string[] sTextExtensions = { ".txt", ".json", ".bytes", ".csv" };

        static string Root
        {
            // Files are read from a Resources folder next to the executable at run time, while
            // Unity reads them from assets built into the player.
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string name = Path.GetFileName(path);
            if (IsArt(type))
            {
                // Art never comes from disk here: a texture becomes a blank 1×1 Texture2D and any
                // other art a default instance. Unity returns the stored asset, or null when there
                // is none at that path.
                Object art = typeof(Texture).IsAssignableFrom(type) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
                art.name = name;
                return art;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                string json = FindFile(path, new string[] { ".json" });
                if (json == null)
                    return null;
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json)))
                    FillFields(asset, doc.RootElement);
                asset.name = name;
                return asset;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = FindFile(path, sTextExtensions);
                if (file != null)
                {
                    TextAsset text = new TextAsset(File.ReadAllText(file));
                    text.name = name;
                    return text;
                }
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                Debug.Log("Resources.Load(\"" + path + "\"): the prefab is not in the source, so it loads as null.");
            return null;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is already done when it is returned, while Unity carries out the
            // unload over later frames.
            AsyncOperation op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        static bool IsArt(Type type)
        {
            return typeof(Texture).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type)
                || typeof(AudioClip).IsAssignableFrom(type) || typeof(SpriteAtlas).IsAssignableFrom(type);
        }

        // The file in path's folder whose name without extension is path's last part.
        static string FindFile(string path, string[] extensions)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
                return null;
            foreach (string ext in extensions)
            {
                string file = Path.Combine(dir, name + ext);
                if (File.Exists(file))
                    return file;
            }
            return null;
        }

        #region JsonUtility rules
        // Serialized fields found in the JSON object are overwritten; the rest keep their values.
        static void FillFields(object target, JsonElement obj)
        {
            if (obj.ValueKind != JsonValueKind.Object)
                return;
            for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    JsonElement value;
                    if (!Object.IsSerialized(f) || !obj.TryGetProperty(f.Name, out value))
                        continue;
                    object result;
                    if (TryRead(value, f.FieldType, f.GetValue(target), out result))
                        f.SetValue(target, result);
                }
            }
        }

        static bool TryRead(JsonElement v, Type type, object current, out object result)
        {
            result = null;
            if (type == typeof(string))
            {
                if (v.ValueKind != JsonValueKind.String && v.ValueKind != JsonValueKind.Null)
                    return false;
                result = v.ValueKind == JsonValueKind.String ? v.GetString() : null;
                return true;
            }
            if (type == typeof(bool))
            {
                if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False)
                    result = v.GetBoolean();
                else if (v.ValueKind == JsonValueKind.Number)
                    result = v.GetDouble() != 0;
                return result != null;
            }
            if (type.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number)
                    result = Enum.ToObject(type, v.GetInt64());
                else if (v.ValueKind == JsonValueKind.String)
                    result = Enum.Parse(type, v.GetString());
                return result != null;
            }
            if (type.IsPrimitive)
            {
                if (v.ValueKind != JsonValueKind.Number)
                    return false;
                if (type == typeof(float) || type == typeof(double))
                    result = Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
                else
                    result = Convert.ChangeType(v.GetInt64(), type, CultureInfo.InvariantCulture);
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
                return false;
            if (type.IsArray)
            {
                if (v.ValueKind != JsonValueKind.Array)
                    return false;
                Type element = type.GetElementType();
                Array arr = Array.CreateInstance(element, v.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    object value;
                    if (TryRead(item, element, null, out value))
                        arr.SetValue(value, i);
                    i++;
                }
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (v.ValueKind != JsonValueKind.Array)
                    return false;
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray())
                {
                    object value;
                    if (!TryRead(item, element, null, out value))
                        value = element.IsValueType ? Activator.CreateInstance(element) : null;
                    list.Add(value);
                }
                result = list;
                return true;
            }
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                if (v.ValueKind != JsonValueKind.Object)
                    return false;
                object box = current ?? Activator.CreateInstance(type, true);
                FillFields(box, v);
                result = box;
                return true;
            }
            return false;
        }
        #endregion
    }
}
