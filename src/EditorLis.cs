/*
 * Provides a property panel whose child widgets are found by name, shown in a subset chosen by
 * EditorTypr, and relayed as delegate events: numeric fields raise their event with the parsed
 * float, while buttons, the slider and the name field raise theirs directly. Owners subscribe to
 * the ED_ fields and call the public UpdateLabel methods and SetDirection01 to show current
 * values, which are written into each field's placeholder text rather than its text. SuperOnAwake
 * has to fill the widget references before SuperOnStart adds listeners or any UpdateLabel call
 * looks up a placeholder.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditorLis : EffectWidget
{
    public string EditorName = "";
    private Button Btn_Centered;
    private Button Btn_Mirroring;
    public ED_Void ED_Centered;
    public ED_Void ED_Mirroring;
    public ED_Void ED_Copy;
    private Button Btn_Copy;
    private InputField Input_Angle_01;
    private InputField Input_Angle_02;
    public ED_Void_F ED_ChangeRectObj_01;
    public ED_Void_F ED_ChangeRectObj_02;
    public ED_Void_I ED_SetDirection_01;

    public ED_Void_F ED_ChangeLineWidth;
    public ED_Void_F ED_ChangeDirection;
    public ED_Void_F ED_Changed_Float_1;
    public ED_Void_F ED_Changed_Float_2;
    public ED_Void_F ED_ChangeTime;
    public ED_Void_S ED_ChangedName;

    private Button Btn_SetDirection_01;
    /// <summary>
    /// Current toggle state, -1 or 1; it starts at -1, so the first click gives 1.
    /// </summary>
    private int ValueDirection_01 = -1;
    private Slider Slider_LineWidth;
    /// <summary>
    /// Chooses which optional widget groups SuperOnStart shows; it is read only there.
    /// </summary>
    public EditMapEditor.TagerType EditorTypr;

    private InputField Input_SetRotate_Direction;
    private InputField Input_SetRotate_Time;
    private InputField Input_Float_1;
    private InputField Input_Float_2;
    private InputField Input_SetObj_Name;

    private RectTransform Centered;
    private RectTransform Mirroring;
    private RectTransform SetAngle_01;
    private RectTransform SetAngle_02;
    private RectTransform LineWidth;
    private RectTransform SetRotate;
    private RectTransform SetFloat_1;
    private RectTransform SetFloat_2;
    private RectTransform SetName;
    /// <summary>
    /// Containers and the controls inside them are separate references, and Centered and Mirroring
    /// are fetched as both RectTransform and Button from the same child names.
    /// </summary>
    protected override void SuperOnAwake()
    {
        Centered = MTUtils.FindComponent<RectTransform>(gameObject, "Centered");
        Mirroring = MTUtils.FindComponent<RectTransform>(gameObject, "Mirroring");
        SetAngle_01 = MTUtils.FindComponent<RectTransform>(gameObject, "SetAngle_01");
        SetAngle_02 = MTUtils.FindComponent<RectTransform>(gameObject, "SetAngle_02");
        LineWidth = MTUtils.FindComponent<RectTransform>(gameObject, "LineWidth");
        SetRotate = MTUtils.FindComponent<RectTransform>(gameObject, "SetRotate");
        SetFloat_1 = MTUtils.FindComponent<RectTransform>(gameObject, "SetFloat_1");
        SetFloat_2 = MTUtils.FindComponent<RectTransform>(gameObject, "SetFloat_2");
        SetName = MTUtils.FindComponent<RectTransform>(gameObject, "SetName");

        Btn_Centered = MTUtils.FindComponent<Button>(gameObject, "Centered");
        Btn_Mirroring = MTUtils.FindComponent<Button>(gameObject, "Mirroring");
        Btn_Copy = MTUtils.FindComponent<Button>(gameObject, "Copy");
        Input_Angle_01 = MTUtils.FindComponent<InputField>(gameObject, "Input_Angle_01");
        Input_Angle_02 = MTUtils.FindComponent<InputField>(gameObject, "Input_Angle_02");
        Btn_SetDirection_01 = MTUtils.FindComponent<Button>(gameObject, "SetDirection_01");
        Slider_LineWidth = MTUtils.FindComponent<Slider>(gameObject, "LineWidth");

        Input_SetRotate_Direction = MTUtils.FindComponent<InputField>(gameObject, "Rotate_direction");
        Input_SetRotate_Time = MTUtils.FindComponent<InputField>(gameObject, "Rotate_time");
        Input_Float_1 = MTUtils.FindComponent<InputField>(gameObject, "Input_Float_1");
        Input_Float_2 = MTUtils.FindComponent<InputField>(gameObject, "Input_Float_2");
        Input_SetObj_Name = MTUtils.FindComponent<InputField>(gameObject, "Object_Name");
    }
    // Use this for initialization
    protected override void SuperOnStart()
    {
        // Every optional group starts hidden; Centered, Mirroring and Copy are not in this list
        // and keep the prefab's state, and neither case below shows the LineWidth group.
        SetAngle_01.gameObject.SetActive(false);
        SetAngle_02.gameObject.SetActive(false);
        Btn_SetDirection_01.gameObject.SetActive(false);
        LineWidth.gameObject.SetActive(false);
        SetFloat_1.gameObject.SetActive(false);
        SetRotate.gameObject.SetActive(false);
        SetName.gameObject.SetActive(false);
        SetFloat_2.gameObject.SetActive(false);

        // Types other than None and Boss keep all optional groups hidden; Boss shows the same
        // groups as None plus the two float fields, relabeled as delay and interval.
        switch (EditorTypr)
        {
            case EditMapEditor.TagerType.None:
                SetAngle_01.gameObject.SetActive(true);
                SetAngle_02.gameObject.SetActive(true);
                SetRotate.gameObject.SetActive(true);
                SetName.gameObject.SetActive(true);
                Btn_SetDirection_01.gameObject.SetActive(true);
                MTUtils.FindComponent<Text>(gameObject, "tx_SetDirection_01").text = "销毁";
                MTUtils.FindComponent<Text>(gameObject, "direction").text = "类型";
                MTUtils.FindComponent<Text>(gameObject, "time").gameObject.SetActive(false);
                break;
            case EditMapEditor.TagerType.Boss:
                SetFloat_1.gameObject.SetActive(true);
                SetFloat_2.gameObject.SetActive(true);
                SetAngle_01.gameObject.SetActive(true);
                SetAngle_02.gameObject.SetActive(true);
                SetRotate.gameObject.SetActive(true);
                SetName.gameObject.SetActive(true);
                Btn_SetDirection_01.gameObject.SetActive(true);
                MTUtils.FindComponent<Text>(gameObject, "Float_1").text = "延时";
                MTUtils.FindComponent<Text>(gameObject, "Float_2").text = "间隔";
                MTUtils.FindComponent<Text>(gameObject, "tx_SetDirection_01").text = "销毁";
                MTUtils.FindComponent<Text>(gameObject, "direction").text = "类型";
                MTUtils.FindComponent<Text>(gameObject, "time").gameObject.SetActive(false);
                break;
        }

        // Numeric fields listen to onValueChanged and fire on every edit that parses, while the
        // name field listens only to onEndEdit; the two angle fields also get an end-edit handler
        // that moves the typed value into the placeholder.
        Btn_Centered.onClick.AddListener(OnClickCentered);
        Btn_Mirroring.onClick.AddListener(OnClickMirroring);
        Btn_Copy.onClick.AddListener(OnClickCopy);
        Input_Angle_01.onValueChanged.AddListener(OnValueChanged01);
        Input_Angle_01.onEndEdit.AddListener(OnEndEdit01);
        Input_Angle_02.onValueChanged.AddListener(OnValueChanged02);
        Input_Angle_02.onEndEdit.AddListener(OnEndEdit02);
        Btn_SetDirection_01.onClick.AddListener(OnClickDirection01);
        Slider_LineWidth.onValueChanged.AddListener(OnClicLineWidth);
        Input_SetRotate_Direction.onValueChanged.AddListener(OnDirectionChanged);
        Input_SetRotate_Time.onValueChanged.AddListener(OnTimeChanged);
        Input_Float_1.onValueChanged.AddListener(OnChangedFloat_1);
        Input_Float_2.onValueChanged.AddListener(OnChangedFloat_2);
        Input_SetObj_Name.onEndEdit.AddListener(OnNameChanged);
    }
    private void OnDirectionChanged(string arg0)
    {
        // Text that does not parse, such as an empty field or a lone minus sign, raises nothing;
        // typing 12 raises 1 and then 12, and EditObstacle takes each value as its move type.
        float direction = 0;
        if (float.TryParse(arg0, out direction))
        {
            ED_ChangeDirection?.Invoke(direction);
        }
    }
    private void OnEndEditDirection(string arg0)
    {
        // Clearing the text makes the placeholder visible, so the field shows the value as a hint
        // without holding editable text.
        Input_SetRotate_Direction.text = "";
        Input_SetRotate_Direction.ForceLabelUpdate();
        UpdateLabelDirection(arg0);
    }
    public void UpdateLabelDirection(string input)
    {
        // The value is shown through the child named Placeholder; null becomes an empty label.
        MTUtils.FindComponent<Text>(Input_SetRotate_Direction.gameObject, "Placeholder").text = input ?? "";
    }
    private void OnTimeChanged(string arg0)
    {
        // Uses the same parse-or-ignore rule as OnDirectionChanged, feeding ED_ChangeTime.
        float time = 0;
        if (float.TryParse(arg0, out time))
        {
            ED_ChangeTime?.Invoke(time);
        }
    }
    private void OnEndEditTime(string arg0)
    {
        Input_SetRotate_Time.text = "";
        Input_SetRotate_Time.ForceLabelUpdate();
        UpdateLabelTime(arg0);
    }
    public void UpdateLabelTime(string input)
    {
        MTUtils.FindComponent<Text>(Input_SetRotate_Time.gameObject, "Placeholder").text = input ?? "";
    }
    private void OnNameChanged(string arg0)
    {
        // Passes the raw text unparsed, including an empty string; EditObstacle reloads its object
        // on each call, so this fires once per finished edit rather than once per keystroke.
        ED_ChangedName?.Invoke(arg0);
    }
    private void OnEndEditName(string arg0)
    {
        Input_SetObj_Name.text = "";
        Input_SetObj_Name.ForceLabelUpdate();
        UpdateLabelName(arg0);
    }
    public void UpdateLabelName(string input)
    {
        MTUtils.FindComponent<Text>(Input_SetObj_Name.gameObject, "Placeholder").text = input ?? "";
    }
    private void OnChangedFloat_1(string arg0)
    {
        // An unparsable entry raises nothing, so the last valid value stays with the subscriber.
        float value = 0;
        if (float.TryParse(arg0, out value))
        {
            ED_Changed_Float_1?.Invoke(value);
        }
    }
    private void OnEndEdit_Float_1(string arg0)
    {
        Input_Float_1.text = "";
        Input_Float_1.ForceLabelUpdate();
        UpdateLabel_Float_1(arg0);
    }
    public void UpdateLabel_Float_1(string input)
    {
        MTUtils.FindComponent<Text>(Input_Float_1.gameObject, "Placeholder").text = input ?? "";
    }
    private void OnChangedFloat_2(string arg0)
    {
        // Same rule as OnChangedFloat_1, feeding ED_Changed_Float_2.
        float value = 0;
        if (float.TryParse(arg0, out value))
        {
            ED_Changed_Float_2?.Invoke(value);
        }
    }
    private void OnEndEdit_Float_2(string arg0)
    {
        Input_Float_2.text = "";
        Input_Float_2.ForceLabelUpdate();
        UpdateLabel_Float_2(arg0);
    }
    public void UpdateLabel_Float_2(string input)
    {
        MTUtils.FindComponent<Text>(Input_Float_2.gameObject, "Placeholder").text = input ?? "";
    }
    private void OnValueChanged01(string arg0)
    {
        // EditObstacle treats this field's value as its depth.
        float angle = 0;
        if (float.TryParse(arg0, out angle))
        {
            ED_ChangeRectObj_01?.Invoke(angle);
        }
    }
    public void UpdateLabelChangeInput01(float input)
    {
        // The float is appended to an empty string, so 10 shows as 10 and 2.5 as 2.5.
        MTUtils.FindComponent<Text>(Input_Angle_01.gameObject, "Placeholder").text = input + "";    
    }
    private void OnEndEdit01(string arg0)
    {
        // Runs after OnValueChanged01 has already forwarded each parsable value, so it only moves
        // the text into the placeholder.
        Input_Angle_01.text = "";
        Input_Angle_01.ForceLabelUpdate();
        MTUtils.FindComponent<Text>(Input_Angle_01.gameObject, "Placeholder").text = arg0 ?? "";
    }

    private void OnValueChanged02(string arg0)
    {
        // EditObstacle stores this field's value as its speed.
        float angle = 0;
        if (float.TryParse(arg0, out angle))
        {
            ED_ChangeRectObj_02?.Invoke(angle);
        }
    }
    public void UpdateLabelChangeInput02(float input)
    {
        MTUtils.FindComponent<Text>(Input_Angle_02.gameObject, "Placeholder").text = input + "";
    }
    private void OnEndEdit02(string arg0)
    {
        Input_Angle_02.text = "";
        Input_Angle_02.ForceLabelUpdate();
        MTUtils.FindComponent<Text>(Input_Angle_02.gameObject, "Placeholder").text = arg0 ?? "";
    }
    public void SetDirection01(int direction)
    {
        // The child named false is shown for -1 and the child named true for 1; any other value
        // hides both but is still stored.
        if (Btn_SetDirection_01 != null)
        {
            MTUtils.FindComponent<RectTransform>(Btn_SetDirection_01.gameObject, "false").gameObject.SetActive(direction == -1);
            MTUtils.FindComponent<RectTransform>(Btn_SetDirection_01.gameObject, "true").gameObject.SetActive(direction == 1);
            ValueDirection_01 = direction;
        }
    }
    private void OnClickDirection01()
    {
        // -1 flips to 1 and every other value to -1; the event carries the new state.
        if (ValueDirection_01 == -1)
        {
            SetDirection01(1);
        }
        else
        {
            SetDirection01(-1);
        }
        ED_SetDirection_01?.Invoke(ValueDirection_01);
    }
    private void OnClickCopy()
    {
        ED_Copy?.Invoke();
    }
    private void OnClickCentered()
    {
        // Raises nothing when no one has subscribed.
        if (ED_Centered != null)
        {
            ED_Centered.Invoke();
        }
    }
    private void OnClickMirroring()
    {
        if (ED_Mirroring != null)
        {
            ED_Mirroring.Invoke();
        }
    }
    public void SetLineWidth(float arg0)
    {
        // Assigning the slider's value raises its onValueChanged when the value actually changes,
        // so this also fires ED_ChangeLineWidth through OnClicLineWidth.
        Slider_LineWidth.value = arg0;
    }
    private void OnClicLineWidth(float arg0)
    {
        if (ED_ChangeLineWidth != null)
        {
            ED_ChangeLineWidth.Invoke(arg0);
        }
    }
}
