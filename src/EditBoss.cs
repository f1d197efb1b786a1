/*
 * Edits one boss entry in a Unity scene: a container transform holding a pooled boss model, and a
 * path of track points drawn by a LineRenderer. Events from the property panel (sEditorLis) change
 * the object's depth, speed, move type, delay, interval and model. Buttons on a pooled point panel
 * add, remove and time the points around the selected one. Awake finds the child objects that
 * Start and LoadJson use; Start wires the handlers and seeds two points only if none exist yet.
 * FixedUpdate redraws the path while selected, and LoadJson and ToJson read and write the same
 * string-valued keys.
 */
using LitJson;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DragableUI;
using DG.Tweening;
public class EditBoss : MonoBehaviour
{
    /// <summary>
    /// One path point: its scene object and how long to stop there.
    /// </summary>
    private class TrackData
    {
        public int Index;
        public GameObject ObjTrack;
        public float StopTime;
        public TrackData(GameObject objTrack, float stopTime)
        {
            ObjTrack = objTrack;
            StopTime = stopTime;
        }
    }
    public RectTransform EditParent;
    public ED_Void ED_BtnSelect;
    private bool isSelect = true;
    public ED_Void ED_DestroyLine;
    public ED_Void ED_DestroySelf;
    public ED_Void ED_Copy;
    /// <summary>
    /// Setting this shows or hides the property panel and the point panel together. sPointEditPanel
    /// is null until Start creates it, hence the check.
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            sEditorLis.gameObject.SetActive(isSelect);
            // The path is shown only while selected and when MoveType is not 0; OnChangeDirection
            // shows or hides it by MoveType alone.
            Track.gameObject.SetActive(isSelect && MoveType != 0);
            if (sPointEditPanel)
            {
                sPointEditPanel.gameObject.SetActive(isSelect);
            }
        }
    }
    /// <summary>
    /// Depth shared by the object and every track point; UpdateLineRender also scales the points by
    /// it.
    /// </summary>
    private float ObjZ = 10;//z轴
    private int IsTarget = -1;//是否针对物体
    private string ObjectName = "boss01S";
    /// <summary>
    /// Ordered path. A point's list index is both its label and its place along the line.
    /// OnClicDestroy never shrinks the list below two points.
    /// </summary>
    private List<TrackData> lis_TrackPoint = new List<TrackData>();
    private List<RectTransform> lis_mItem = new List<RectTransform>();
    public EditorLis sEditorLis;
    Transform ScenePrefab;
    Transform LoadObject;
    GameObject TrackPoint;
    LineRenderer Track;
    GameObject sPointEditPanel;
    InputField stopTime;
    Text time;
    float Speed;
    int MoveType;
    float Interval;
    float Delayed;
    /// <summary>
    /// Index into lis_TrackPoint of the selected point, used by add, remove and stop-time editing.
    /// </summary>
    int SelectIndex;
    /// <summary>
    /// Finds the children by name; Start and LoadJson rely on ScenePrefab, Track and the TrackPoint
    /// template set here.
    /// </summary>
    private void Awake()
    {
        ScenePrefab = MTUtils.FindGameObjectByName(gameObject, "Object").transform;
        Track = MTUtils.FindComponent<LineRenderer>(gameObject, "Track");
        TrackPoint = MTUtils.FindGameObjectByName(Track.gameObject, "TrackPoint");
    }
    /// <summary>
    /// After wiring events and building the point panel, pushes the current values back through
    /// their handlers so the scene and labels agree.
    /// </summary>
    private void Start()
    {
        sEditorLis.ED_Centered += OnClickCentered;
        sEditorLis.ED_Mirroring += OnClickMirroring;
        sEditorLis.ED_Copy += ED_Copy;
        sEditorLis.ED_ChangeRectObj_01 += OnChangeInput01;
        sEditorLis.ED_ChangeRectObj_02 += OnChangeInput02;
        sEditorLis.ED_SetDirection_01 += OnSetDirection01;
        sEditorLis.ED_Changed_Float_1 += OnChanged_Float_1;
        sEditorLis.ED_Changed_Float_2 += OnChanged_Float_2;
        sEditorLis.ED_ChangeDirection += OnChangeDirection;
        sEditorLis.ED_ChangedName += OnChangedName;
        sEditorLis.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        sPointEditPanel = Singleton<PoolManager>.Instance.CreatePool(@"UI/Prefabs/Edit/PointEditPanel", EditParent.transform);
        MTUtils.FindComponent<Button>(sPointEditPanel, "LeftAdd").onClick.AddListener(OnClickLeftAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "RightAdd").onClick.AddListener(OnClickRightAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "Destroy").onClick.AddListener(OnClicDestroy);
        stopTime = MTUtils.FindComponent<InputField>(sPointEditPanel, "stopTime");
        stopTime.onEndEdit.AddListener(OnEndEditostopTime);
        time = MTUtils.FindComponent<Text>(sPointEditPanel, "time");
        // Points added by LoadJson before Start are kept. Otherwise two points are seeded; for
        // example, an object at x=2 gets points at x=1 and x=3, labelled 0 and 1, each with stop
        // time 1.
        if (lis_TrackPoint.Count == 0)
        {
            GameObject childPoint = Instantiate(TrackPoint, Track.transform);
            childPoint.name = gameObject.name + "_" + lis_TrackPoint.Count;
            childPoint.gameObject.SetActive(true);
            var pos = ScenePrefab.localPosition;
            pos.x -= 1;
            childPoint.transform.localPosition = pos;
            MTUtils.FindComponent<TextMesh>(childPoint, "tx_index").text = "0";
            lis_TrackPoint.Add(new TrackData(childPoint, 1));
            GameObject childPoint2 = Instantiate(TrackPoint, Track.transform);
            childPoint2.name = gameObject.name + "_" + lis_TrackPoint.Count;
            childPoint2.gameObject.SetActive(true);
            var pos2 = ScenePrefab.localPosition;
            pos2.x += 1;
            childPoint2.transform.localPosition = pos2;
            MTUtils.FindComponent<TextMesh>(childPoint2, "tx_index").text = "1";
            lis_TrackPoint.Add(new TrackData(childPoint2, 1));
        }
        UpdateLineRender();
        OnChangeInput01(ObjZ);
        sEditorLis.UpdateLabelChangeInput01(ObjZ);
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);
        OnChanged_Float_1(Delayed);
        OnChanged_Float_2(Interval);
    }
    /// <summary>
    /// The old model is destroyed before the new one is requested. ObjectName and the label change
    /// only if CreatePool returns without throwing; otherwise an error is logged.
    /// </summary>
    void OnChangedName(string name)
    {
        if (LoadObject)
        {
            Destroy(LoadObject.gameObject);
        }
        try
        {
            LoadObject = Singleton<PoolManager>.Instance.CreatePool(@"boss/" + name, PoolType.Object, ScenePrefab).transform;
            LoadObject.localPosition = Vector3.zero;
            ObjectName = name;
            sEditorLis.UpdateLabelName(name);
        }
        catch (Exception)
        {
            Debug.LogError("没有这个物体");
        }
    }
    void OnSetDirection01(int b)
    {
        int.TryParse(b.ToString(), out IsTarget);
    }
    /// <summary>
    /// The float is turned into an int through its text: 1f gives "1" and MoveType 1. 1.5f gives
    /// "1.5", which fails to parse, so MoveType becomes 0 and the path is hidden.
    /// </summary>
    void OnChangeDirection(float b)
    {
        int.TryParse(b.ToString(), out MoveType);
        Track.gameObject.SetActive(MoveType != 0);
    }
    /// <summary>
    /// Text that does not parse stores a stop time of 0, while the field keeps showing the typed
    /// text.
    /// </summary>
    void OnEndEditostopTime(string str)
    {
        float newTime;
        float.TryParse(str, out newTime);
        stopTime.text = str;
        lis_TrackPoint[SelectIndex].StopTime = newTime;
    }
    private void OnClickLeftAdd()
    {
        CreateTrackPoint(-1);
    }
    private void OnClickRightAdd()
    {
        CreateTrackPoint(1);
    }
    /// <summary>
    /// Refuses to go below two points. Selection moves to the previous point, or stays at 0. For
    /// example, removing point 0 of three selects the former point 1, which is now at index 0.
    /// </summary>
    private void OnClicDestroy()
    {
        if (lis_TrackPoint.Count <= 2)
            return;
        Destroy(lis_TrackPoint[SelectIndex].ObjTrack);
        lis_TrackPoint.RemoveAt(SelectIndex);
        SelectIndex = ((SelectIndex - 1) < 0 ? 0 : (SelectIndex - 1));
        SelectTrack = lis_TrackPoint[SelectIndex].ObjTrack;
    }
    /// <summary>
    /// index is -1 or +1. The new point sits one unit left or right of the selected point and goes
    /// before or after it in the list. With SelectIndex 0 and -1 it is inserted at 0; with
    /// SelectIndex 2 of three points and +1 it is appended.
    /// </summary>
    void CreateTrackPoint(int index)
    {
        GameObject childPoint = Instantiate(TrackPoint, Track.transform);
        childPoint.gameObject.SetActive(true);
        var pos = lis_TrackPoint[SelectIndex].ObjTrack.transform.localPosition;
        pos.x = pos.x + index;
        childPoint.transform.localPosition = pos;
        if ((SelectIndex + index) < 0)
        {
            TrackData td = new TrackData(childPoint, 1);
            lis_TrackPoint.Insert(0, td);
        }
        else
        {
            if ((SelectIndex + index) == lis_TrackPoint.Count)
            {
                TrackData td = new TrackData(childPoint, 1);
                lis_TrackPoint.Add(td);
            }
            else
            {
                TrackData td = new TrackData(childPoint, 1);
                if (index == 1)
                {
                    lis_TrackPoint.Insert(SelectIndex + index, td);
                }
                else
                {
                    lis_TrackPoint.Insert(SelectIndex, td);
                }
            }
        }
        // SelectTrack still holds the old selection, so this looks up its new index after the
        // insert and refreshes the panel.
        OnClickDragTract(SelectTrack);
    }
    /// <summary>
    /// Redraws the whole path from the list. Each point is snapped to world z = ObjZ and scaled by
    /// 0.05*(3+ObjZ), so ObjZ 10 gives 0.65. Labels are renumbered, so they follow inserts and
    /// removals.
    /// </summary>
    void UpdateLineRender()
    {
        Track.positionCount = lis_TrackPoint.Count;
        Vector3[] pos = new Vector3[lis_TrackPoint.Count];
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            lis_TrackPoint[i].ObjTrack.transform.localScale = Vector3.one * 0.1f * (3 + ObjZ) * 0.5f;
            var worldPos = lis_TrackPoint[i].ObjTrack.transform.position;
            worldPos.z = ObjZ;
            lis_TrackPoint[i].ObjTrack.transform.position = worldPos;
            pos[i] = lis_TrackPoint[i].ObjTrack.transform.position;
            MTUtils.FindComponent<TextMesh>(lis_TrackPoint[i].ObjTrack, "tx_index").text = "" + i;
        }
        Track.SetPositions(pos);
    }
    void OnClickSetting()
    {
        sEditorLis.gameObject.SetActive(!sEditorLis.gameObject.activeSelf);
    }
    /// <summary>
    /// Moves the object to the new depth; the points follow through UpdateLineRender.
    /// </summary>
    private void OnChangeInput01(float obj)
    {
        ObjZ = obj;
        ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x, ScenePrefab.localPosition.y, obj);
        UpdateLineRender();
    }
    /// <summary>
    /// Speed only changes what ToJson writes; nothing in the scene uses it.
    /// </summary>
    private void OnChangeInput02(float sped)
    {
        Speed = sped;
    }
    private void OnClickCentered()
    {
        if (ScenePrefab)
        {
            ScenePrefab.localPosition = new Vector3(0, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }
    /// <summary>
    /// Reflects the object across x=0, for example 3 to -3. The track points are not moved.
    /// </summary>
    private void OnClickMirroring()
    {
        if (ScenePrefab)
        {
            ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x * -1, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }
    private void OnChanged_Float_1(float b)
    {
        Delayed = b;
        sEditorLis.UpdateLabel_Float_1(b.ToString());
    }
    private void OnChanged_Float_2(float b)
    {
        Interval = b;
        sEditorLis.UpdateLabel_Float_2(b.ToString());
    }
    /// <summary>
    /// Redraws every physics step while selected, so dragged points keep the line attached.
    /// </summary>
    private void FixedUpdate()
    {
        if (IsSelect)
        {
            UpdateLineRender();
        }
    }
    /// <summary>
    /// Only raises the event; IsSelect is set by whoever listens.
    /// </summary>
    public void OnClickSelect()
    {
        ED_BtnSelect?.Invoke();
    }
    GameObject SelectTrack;
    /// <summary>
    /// Matches the point by object reference. Any object outside the list gives -1.
    /// </summary>
    public void OnClickDragTract(GameObject obj)
    {
        SelectTrack = obj;
        if (obj)
        {
            SelectIndex = lis_TrackPoint.FindIndex((item) =>
            {
                return item.ObjTrack == obj;
            });
        }
        else
        {
            SelectIndex = 0;
        }
        // A null object selects point 0. Passing the point's own stop time through the end-edit
        // handler refreshes the input field and writes back the same value; an object that is not
        // a point (index -1) only hides the panel.
        time.text = SelectIndex + "的停留时间";
        if (SelectIndex >= 0) OnEndEditostopTime(lis_TrackPoint[SelectIndex].StopTime.ToString());
        sPointEditPanel.gameObject.SetActive(SelectIndex >= 0);
    }
    private void OnDestroy()
    {
        Destroy(sPointEditPanel);
        if (sEditorLis)
        {
            Destroy(sEditorLis.gameObject);
        }
    }
    /// <summary>
    /// Every value is read as text and parsed with float.Parse or int.Parse, which throw on text
    /// that is not a number. Points are appended to the current list, not replacing it.
    /// </summary>
    public void LoadJson(JsonData Json_LineData)
    {

        ObjZ = float.Parse(Json_LineData["objz"].ToString());
        sEditorLis.UpdateLabelChangeInput01(ObjZ);

        Speed = float.Parse(Json_LineData["speed"].ToString());
        OnChangeDirection(Speed);
        sEditorLis.UpdateLabelChangeInput02(Speed);

        // movetype is applied after the speed call, so MoveType and path visibility come from
        // movetype.
        MoveType = int.Parse(Json_LineData["movetype"].ToString());
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());

        IsTarget = int.Parse(Json_LineData["istarger"].ToString());
        OnSetDirection01(IsTarget);
        sEditorLis.SetDirection01(IsTarget);

        Delayed = float.Parse(Json_LineData["delayed"].ToString());
        OnChanged_Float_1(Delayed);

        Interval = float.Parse(Json_LineData["interval"].ToString());
        OnChanged_Float_2(Interval);

        ObjectName = Json_LineData["objname"].ToString();
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);

        // ToJson writes x|y|stop| per point with a trailing bar, so the split ends in an empty
        // element that the Length-1 bound skips. For "1|2|0.5|3|4|1|" (7 parts), the loop reads
        // two points and stops at i=6.
        var vecs = Json_LineData["vec"].ToString().Split('|');
        for (int i = 0; i < vecs.Length - 1; i++)
        {
            var x = float.Parse(vecs[i]);
            ++i;
            var y = float.Parse(vecs[i]);
            ++i;
            var time = float.Parse(vecs[i]);
            GameObject childPoint = Instantiate(TrackPoint, Track.transform);
            childPoint.name = gameObject.name + "_" + lis_TrackPoint.Count;
            childPoint.gameObject.SetActive(true);
            childPoint.transform.localPosition = new Vector3(x, y, ObjZ);
            MTUtils.FindComponent<TextMesh>(childPoint, "tx_index").text = "" + lis_TrackPoint.Count;
            lis_TrackPoint.Add(new TrackData(childPoint, time));
        }

        // Only x and y are stored for the object; z comes from objz.
        var linePos = Json_LineData["linepos"].ToString().Split('|');
        ScenePrefab.localPosition = new Vector3(float.Parse(linePos[0]), float.Parse(linePos[1]), ObjZ);

        UpdateLineRender();
    }
    /// <summary>
    /// Returns the key/value pairs without surrounding braces for the caller to wrap. Every value,
    /// including numbers, is written as a quoted string, which LoadJson parses back. The "name"
    /// entry is not read by LoadJson.
    /// </summary>
    public string ToJson()
    {
        string str = "\"name\":\"Edit_Boss\",";
        str += "\"objz\":\"" + ObjZ + "\",";
        str += "\"movetype\":\"" + MoveType + "\",";
        str += "\"interval\":\"" + Interval + "\",";
        str += "\"delayed\":\"" + Delayed + "\",";
        str += "\"istarger\":\"" + IsTarget + "\",";
        str += "\"speed\":\"" + Speed + "\",";
        str += "\"objname\":\"" + ObjectName + "\",";
        str += "\"linepos\":\"" + ScenePrefab.localPosition.x + "|" + ScenePrefab.localPosition.y + "\",";
        string vec = "";
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            // Point z is not written, because LoadJson and UpdateLineRender restore it from objz.
            vec += lis_TrackPoint[i].ObjTrack.transform.localPosition.x + "|" + lis_TrackPoint[i].ObjTrack.transform.localPosition.y + "|" + lis_TrackPoint[i].StopTime+"|";
        }
        str += "\"vec\":\"" + vec + "\"";
        return str;
    }
}
