// Stand-in for the Unity engine (UnityEngine): TextAsset, a text file loaded by Resources.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        string mText;

        internal TextAsset(string text)
        {
            mText = text;
        }

        public string text { get { return mText; } }
    }
}
