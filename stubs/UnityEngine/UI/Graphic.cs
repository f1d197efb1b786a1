// Stand-in for the Unity engine (UnityEngine.UI): Graphic and the graphics Image, Text and RawImage. Nothing is drawn; they keep their state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        // A UI object's transform is a RectTransform; one is made if the object has a plain Transform.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = GetComponent<RectTransform>();
                if (rt == null)
                    rt = gameObject.AddComponent<RectTransform>();
                return rt;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        float mFillAmount = 1f;

        public Sprite sprite { get; set; }

        // Clamped to 0..1.
        public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

        // Placeholder sprites have no size, so nothing changes.
        public void SetNativeSize()
        {
        }
    }

    public class Text : MaskableGraphic
    {
        string mText = "";

        public string text { get { return mText; } set { mText = value; } }
    }

    public class RawImage : MaskableGraphic
    {
    }
}
