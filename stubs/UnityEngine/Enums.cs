// Stand-in for the Unity engine (UnityEngine): the enums KeyCode, NetworkReachability and SystemLanguage, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        C = 99,
        D = 100,
        R = 114,
        S = 115,
        T = 116,
        V = 118,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }
}
