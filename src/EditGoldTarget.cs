/*
 * Lets a level editor place one gold object and edit the path it may move along. The object is
 * loaded under a child named Object, and a LineRenderer child named Track draws a path through
 * cloned TrackPoint markers held in lis_TrackPoint. Awake must find these children before Start
 * and LoadJson, which clone markers from them. Editor list events and point panel buttons change
 * depth, speed, move type, object name and path points. While selected, FixedUpdate redraws the
 * line each step. ToJson and LoadJson write and read the same keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class EditGoldTarget : MonoBehaviour
{
    public RectTransform EditParent;
    /// <summary>
    /// Starts true, so the editor UI is visible and the line is redrawn until a caller clears it.
    /// </summary>
    private bool isSelect = true;
    public bool IsSelect
    {
        get { return isSelect; }
        // The point panel is created in Start, so the null check covers the setter running before
        // Start. The track stays hidden while MoveType is 0, even when selected.
        set
        {
            isSelect = value;
            sEditorLis.gameObject.SetActive(isSelect);
            Track.gameObject.SetActive(isSelect&&MoveType!=0);
            if (sPointEditPanel)
            {
                sPointEditPanel.gameObject.SetActive(isSelect);
            }
        }
    }
    public ED_Void ED_BtnSelect;
    public ED_Void ED_DestroyLine;
    public ED_Void ED_DestroySelf;
    public ED_Void ED_Copy;
    public EditorLis sEditorLis;
    Transform ScenePrefab;
    Transform LoadObject;
    GameObject TrackPoint;
    LineRenderer Track;
    GameObject sPointEditPanel;
    /// <summary>
    /// Depth used for the object, the path markers and the marker scale.
    /// </summary>
    float ObjZ = 10;
    int IsTarget = -1;
    float Speed;
    /// <summary>
    /// 0 hides the track; any other value shows it when selected.
    /// </summary>
    int MoveType = 0;
    string ObjectName = "goldS";

    void Awake()
    {
        ScenePrefab = MTUtils.FindGameObjectByName(gameObject, "Object").transform;
        Track = MTUtils.FindComponent<LineRenderer>(gameObject, "Track");
        TrackPoint = MTUtils.FindGameObjectByName(Track.gameObject, "TrackPoint");
    }

    void Start()
    {
        sEditorLis.ED_Centered += OnClickCentered;
        sEditorLis.ED_Mirroring += OnClickMirroring;
        sEditorLis.ED_Copy += ED_Copy;
        sEditorLis.ED_ChangeRectObj_01 += OnChangeInput01;
        sEditorLis.ED_ChangeRectObj_02 += OnChangeInput02;
        sEditorLis.ED_SetDirection_01 += OnSetDirection01;
        sEditorLis.ED_ChangeDirection += OnChangeDirection;
        sEditorLis.ED_ChangedName += OnChangedName;
        sEditorLis.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        sPointEditPanel = Singleton<PoolManager>.Instance.CreatePool("UI/Prefabs/Edit/PointEditPanel", EditParent.transform);
        MTUtils.FindComponent<Button>(sPointEditPanel, "LeftAdd").onClick.AddListener(OnClickLeftAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "RightAdd").onClick.AddListener(OnClickRightAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "Destroy").onClick.AddListener(OnClicDestroy);
        stopTime = MTUtils.FindComponent<InputField>(sPointEditPanel, "stopTime");
        stopTime.onEndEdit.AddListener(OnEndEditostopTime);
        time = MTUtils.FindComponent<Text>(sPointEditPanel, "time");
        // When the list already holds points, for example from LoadJson, no defaults are added.
        // Otherwise a two-point path is made, one unit left and one unit right of the object.
        if (lis_TrackPoint.Count == 0)
        {
            GameObject point01 = GameObject.Instantiate(TrackPoint, Track.transform);
            point01.name = name + "_" + lis_TrackPoint.Count;
            point01.gameObject.SetActive(true);
            Vector3 TrackPos = ScenePrefab.localPosition;
            TrackPos.x -= 1;
            point01.transform.localPosition = TrackPos;
            MTUtils.FindComponent<TextMesh>(point01, "tx_index").text = "0";
            lis_TrackPoint.Add(new TrackData(point01,1));

            GameObject point02 = GameObject.Instantiate(TrackPoint, Track.transform);
            point02.name = name + "_" + lis_TrackPoint.Count;
            point02.gameObject.SetActive(true);
            Vector3 EndPoint = ScenePrefab.localPosition;
            EndPoint.x += 1;
            point02.transform.localPosition = EndPoint;
            MTUtils.FindComponent<TextMesh>(point02, "tx_index").text = "1";
            lis_TrackPoint.Add(new TrackData(point02, 1));
        }
        // Pushes the current field values into the scene and the editor labels so both start in
        // step.
        UpdateLineRender();
        OnChangeInput01(ObjZ);
        sEditorLis.UpdateLabelChangeInput01(ObjZ);
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);
    }

    void OnChangedName(string name)
    {
        // Only one loaded object exists at a time, so the old one is destroyed before the new one
        // is loaded.
        if (LoadObject)
        {
            Destroy(LoadObject.gameObject);
        }

        try
        {
            LoadObject = Singleton<PoolManager>.Instance.CreatePool("gold/" + name, PoolType.Object, ScenePrefab).transform;
            LoadObject.localPosition = Vector3.zero;
            ObjectName = name;
            sEditorLis.UpdateLabelName(name);
        }
        catch (Exception)
        {
            Debug.LogError("没有这个物体");
        }
    }

    private void OnSetDirection01(int b)
    {
        // Goes through ToString and back to int, so IsTarget simply takes the value of b.
        int.TryParse(b.ToString(), out IsTarget);
    }

    void OnChangeDirection(float b)
    {
        // A whole value such as 2 gives "2" and MoveType 2. A value such as 1.5 gives "1.5", which
        // int.TryParse rejects, leaving MoveType 0 and the track hidden.
        int.TryParse(b.ToString(), out MoveType);
        Track.gameObject.SetActive(MoveType != 0);
    }


    InputField stopTime;
    Text time;
    void OnEndEditostopTime(string str)
    {
        float newTime;
        // Text that does not parse gives 0. The text is written back so that calls from
        // OnClickDragTract show the stored time in the field.
        float.TryParse(str, out newTime);
        stopTime.text = str;
        lis_TrackPoint[SelectIndex].StopTime = newTime;
    }

    void OnClickLeftAdd()
    {
        CreateTrackPoint(-1);
    }

    void OnClickRightAdd()
    {
        CreateTrackPoint(1);
    }

    void OnClicDestroy()
    {
        // The path always keeps at least two points, so no removal happens at two or fewer.
        if (lis_TrackPoint.Count <= 2)
            return;

        Destroy(lis_TrackPoint[SelectIndex].ObjTrack);
        lis_TrackPoint.RemoveAt(SelectIndex);
        // The previous point becomes selected. Removing slot 0 of four points selects the new slot
        // 0, which was slot 1.
        SelectIndex = SelectIndex - 1 < 0 ? 0 : SelectIndex - 1;
        SelectTrack = lis_TrackPoint[SelectIndex].ObjTrack;
    }

    void CreateTrackPoint(int index)
    {
        // The new marker is not named here; UpdateLineRender sets its index label on the next
        // redraw.
        GameObject nodePoint = GameObject.Instantiate(TrackPoint, Track.transform);
        nodePoint.gameObject.SetActive(true);
        Vector3 mypos = lis_TrackPoint[SelectIndex].ObjTrack.transform.localPosition;
        mypos.x += index;
        nodePoint.transform.localPosition = mypos;
        // SelectIndex + index is the slot the new point takes. When it is less than 0, the point
        // goes at the front, and when it equals Count, at the end. Adding left of point 2 puts the
        // new point in slot 2, which moves the old one to slot 3.
        if (SelectIndex + index < 0)
        {
            TrackData data = new TrackData(nodePoint,1);
            lis_TrackPoint.Insert(0, data);
        }
        else if (SelectIndex + index == lis_TrackPoint.Count)
        {
            TrackData data = new TrackData(nodePoint,1);
            lis_TrackPoint.Add(data);
        }
        else
        {
            TrackData data = new TrackData(nodePoint,1);
            if (index == 1)
                lis_TrackPoint.Insert(SelectIndex + index, data);
            else
                lis_TrackPoint.Insert(SelectIndex, data);
        }

        // An insert at or before the selected slot shifts the selected point, so its index is
        // looked up again.
        OnClickDragTract(SelectTrack);
    }

    GameObject SelectTrack;
    void UpdateLineRender()
    {
        Track.positionCount = lis_TrackPoint.Count;
        Vector3[] positions = new Vector3[lis_TrackPoint.Count];
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            // Marker scale grows with depth. At ObjZ 10 it is 0.1 × 13 × 0.5 = 0.65.
            lis_TrackPoint[i].ObjTrack.transform.localScale = Vector3.one * 0.1f*(3+ ObjZ) *0.5f ;
            Vector3 mypos = lis_TrackPoint[i].ObjTrack.transform.position;
            // World z is forced to ObjZ, so dragged markers stay on the object's depth plane.
            mypos.z = ObjZ;
            lis_TrackPoint[i].ObjTrack.transform.position = mypos;
            positions[i] = lis_TrackPoint[i].ObjTrack.transform.position;
            // Labels are renumbered from list order, which keeps them correct after inserts and
            // removals.
            MTUtils.FindComponent<TextMesh>(lis_TrackPoint[i].ObjTrack, "tx_index").text = i + "";
        }
        Track.SetPositions(positions);
    }

    void OnClickSetting()
    {
        sEditorLis.gameObject.SetActive(!sEditorLis.gameObject.activeSelf);
    }

    private void OnChangeInput01(float obj)
    {
        ObjZ = obj;
        // Only z changes, so the object keeps its x and y at the new depth.
        ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x, ScenePrefab.localPosition.y, obj);
        UpdateLineRender();
    }

    private void OnChangeInput02(float sped)
    {
        Speed = sped;
    }

    void OnClickCentered()
    {
        if (ScenePrefab)
        {
            ScenePrefab.localPosition = new Vector3(0, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }

    void OnClickMirroring()
    {
        if (ScenePrefab)
        {
            ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x * -1, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }

    void FixedUpdate()
    {

        // Markers can be dragged between events, so the line is rebuilt every physics step while
        // selected.
        if (IsSelect)
        {
            UpdateLineRender();
        }

    }

    public void OnClickSelect()
    {
        ED_BtnSelect?.Invoke();
    }

    int SelectIndex = 0;
    public void OnClickDragTract(GameObject obj)
    {
        SelectTrack = obj;
        if (obj)
        {
            // FindIndex returns -1 when obj is not in the list. SelectIndex is then -1
            // and the panel is hidden.
            SelectIndex = lis_TrackPoint.FindIndex(item => item.ObjTrack == obj);
        }
        else
        {
            // With no object given, the first point is shown in the panel.
            SelectIndex = 0;
        }

        time.text = SelectIndex + "的停留时间";
        if (SelectIndex >= 0) OnEndEditostopTime(lis_TrackPoint[SelectIndex].StopTime + "");
        sPointEditPanel.gameObject.SetActive(SelectIndex>=0);
    }

    private void OnDestroy()
    {
        // The point panel and the editor list UI live outside this object's hierarchy, so they are
        // destroyed here along with it.
        Destroy(sPointEditPanel);
        if (sEditorLis)
        {
            Destroy(sEditorLis.gameObject);
        }
    }

    List<RectTransform> lis_mItem = new List<RectTransform>();
    List<TrackData> lis_TrackPoint = new List<TrackData>();
    class TrackData
    {
        public int Index;
        public GameObject ObjTrack;
        public float StopTime;
        public TrackData(GameObject objTrack,float stopTime)
        {
            ObjTrack = objTrack;
            StopTime = stopTime;
        }
    }

    /// <summary>
    /// Every value is parsed from the string form that ToJson writes, and a missing key or
    /// unparsable number throws. Each value is applied to the scene and then to its editor label.
    /// </summary>
    public void LoadJson(JsonData Json_LineData)
    {
        ObjZ = float.Parse(Json_LineData["objz"].ToString());
        sEditorLis.UpdateLabelChangeInput01(ObjZ);
        Speed = float.Parse(Json_LineData["speed"].ToString());
        OnChangeDirection(Speed);
        sEditorLis.UpdateLabelChangeInput02(Speed);
        MoveType = int.Parse(Json_LineData["movetype"].ToString());
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());
        IsTarget = int.Parse(Json_LineData["istarger"].ToString());
        OnSetDirection01(IsTarget);
        sEditorLis.SetDirection01(IsTarget);
        ObjectName = Json_LineData["objname"].ToString();
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);

        //TrackPoint-------------
        string[] vec = Json_LineData["vec"].ToString().Split(new Char[] { '|' });
        // ToJson ends vec with a trailing "|", so the split leaves one empty last element. For
        // "1|2|3|4|5|6|" there are seven elements, and the loop reads the triples at 0–2 and 3–5.
        // Points are appended to any already in the list.
        for (int i = 0; i < vec.Length - 1;)
        {
            float x = float.Parse(vec[i++]);
            float y = float.Parse(vec[i++]);
            float t = float.Parse(vec[i++]);
            GameObject nodePoint = GameObject.Instantiate(TrackPoint, Track.transform);
            nodePoint.name = name + "_" + lis_TrackPoint.Count;
            nodePoint.gameObject.SetActive(true);
            nodePoint.transform.localPosition = new Vector3(x, y, ObjZ);
            MTUtils.FindComponent<TextMesh>(nodePoint, "tx_index").text = lis_TrackPoint.Count + "";
            lis_TrackPoint.Add(new TrackData(nodePoint, t));
        }
        //Line--------
        var myObjLinepos = Json_LineData["linepos"].ToString().Split(new Char[] { '|' });
        // Only x and y are stored for the object, and z comes from ObjZ loaded above.
        ScenePrefab.localPosition = new Vector3(float.Parse(myObjLinepos[0]), float.Parse(myObjLinepos[1]), ObjZ);
        UpdateLineRender();
    }

    /// <summary>
    /// Returns comma-separated key-value pairs with no enclosing braces, every value quoted as a
    /// string. Numbers use float.ToString.
    /// </summary>
    public string ToJson()
    {
        //名称
        string str = "\"name\":\"Edit_GoldTarget\",";
        //Objz
        str += "\"objz\":\"" + ObjZ + "\",";
        str += "\"movetype\":\"" + MoveType + "\",";
        str += "\"istarger\":\"" + IsTarget + "\",";
        str += "\"speed\":\"" + Speed + "\",";
        str += "\"objname\":\"" + ObjectName + "\",";
        str += "\"linepos\":\"" + ScenePrefab.localPosition.x + "|" + ScenePrefab.localPosition.y + "\",";
        string vec = "";
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            // Each point writes x, y and stop time, each followed by "|", in list order, which
            // LoadJson reads back in triples.
            vec += lis_TrackPoint[i].ObjTrack.transform.localPosition.x + "|" + lis_TrackPoint[i].ObjTrack.transform.localPosition.y + "|" + lis_TrackPoint[i].StopTime + "|";
        }

        str += "\"vec\":\"" + vec + "\"";
        return str;
    }

}
