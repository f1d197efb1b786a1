// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data asset (loaded from JSON by Resources).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
