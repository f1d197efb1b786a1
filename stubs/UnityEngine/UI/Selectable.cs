// Stand-in for the Unity engine (UnityEngine.UI): Selectable and the controls Button, InputField and Slider, whose events fire when code sets or invokes them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string mText = "";
        SubmitEvent mOnEndEdit = new SubmitEvent();
        OnChangeEvent mOnValueChanged = new OnChangeEvent();

        // Setting a different text raises onValueChanged.
        public string text
        {
            get { return mText; }
            set
            {
                string v = value == null ? "" : value;
                if (mText == v)
                    return;
                mText = v;
                mOnValueChanged.Invoke(mText);
            }
        }

        public SubmitEvent onEndEdit { get { return mOnEndEdit; } set { mOnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }

        // Nothing is drawn, so there is no label to update.
        public void ForceLabelUpdate()
        {
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float mValue;
        SliderEvent mOnValueChanged = new SliderEvent();

        // Setting a different value raises onValueChanged.
        public float value
        {
            get { return mValue; }
            set
            {
                if (mValue == value)
                    return;
                mValue = value;
                mOnValueChanged.Invoke(mValue);
            }
        }

        public SliderEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }
    }
}
