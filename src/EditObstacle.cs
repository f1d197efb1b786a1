/*
 * Edits one obstacle in a level editor: a pooled prefab placed under the child named Object, plus
 * a path drawn by the LineRenderer on the child Track through point objects cloned from its
 * TrackPoint template. Awake finds those children, which Start, LoadJson and the redraw all rely
 * on. Start wires the EditorLis property panel's events to the On* handlers, creates the pooled
 * point panel for the selected path point, seeds two default points when the list is empty, and
 * pushes the current values back into the scene and both panels. While selected, FixedUpdate
 * redraws the path every step, and ToJson and LoadJson carry the same keys between the editor and
 * saved data.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EditObstacle : MonoBehaviour //伤害块
{
    /// <summary>
    /// Pairs one path point object with its stop time, which ToJson writes after the point's x and
    /// y; the point's place on the path comes from its position in lis_TrackPoint.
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

    /// <summary>
    /// Starts true without going through the setter, so panel visibility only changes once
    /// something assigns IsSelect.
    /// </summary>
    private bool isSelect = true;
    public bool IsSelect
    {
        get
        {
            return isSelect;
        }

        set
        {
            isSelect = value;
            sEditorLis.gameObject.SetActive(isSelect);
            //选中的是移动障碍物,显示轨迹
            Track.gameObject.SetActive(isSelect && MoveType != 0);
            // The point panel is created in Start, so an assignment made before Start skips it.
            if (sPointEditPanel)
            {
                sPointEditPanel.gameObject.SetActive(isSelect);
            }
        }
    }
    
    /// <summary>
    /// Depth of the obstacle: it is the z of the object, the world z every path point is forced to,
    /// and the base of the point marker scale; it is edited through the panel's first numeric
    /// field.
    /// </summary>
    private float ObjZ = 10.0f;
    public RectTransform EditParent;
    public ED_Void ED_BtnSelect;
    public ED_Void ED_DestroyLine;
    public ED_Void ED_DestroySelf;
    public ED_Void ED_Copy;
    public EditorLis sEditorLis;
    /// <summary>
    /// 编辑器障碍物
    /// </summary>
    private Transform ScenePrefab;
    //加载对象
    private Transform LoadObject;
    /// <summary>
    /// Toggle value from the property panel's direction button, -1 or 1, saved under the key
    /// istarger.
    /// </summary>
    private int IsTarget = -1;
    private string ObjectName = "brick";

    //走线的点
    private GameObject TrackPoint;
    //曲线渲染
    private LineRenderer Track;
    /// <summary>
    /// Path points in path order; the LineRenderer vertices, the index labels and the vec string
    /// all follow this order, and OnClicDestroy never takes it below two entries.
    /// </summary>
    private List<TrackData> lis_TrackPoint = new List<TrackData>();

    private List<RectTransform> lis_mItem = new List<RectTransform>();

    private GameObject sPointEditPanel;
    private InputField stopTime;//停留时间输入框
    private Text time;
    private float Speed;
    /// <summary>
    /// 0 hides the path; any other whole number shows it while the obstacle is selected.
    /// </summary>
    private int MoveType;
    /// <summary>
    /// Index into lis_TrackPoint that the point panel edits; it stays 0 until a point is picked,
    /// and becomes -1 when OnClickDragTract gets an object that is not on this path.
    /// </summary>
    private int SelectIndex;
    /// <summary>
    /// 缓存选择的轨迹
    /// </summary>
    private GameObject SelectTrack;

    private void Awake()
    {
        ScenePrefab = MTUtils.FindGameObjectByName(gameObject, "Object").transform;
        Track = MTUtils.FindComponent<LineRenderer>(gameObject, "Track");
        TrackPoint = MTUtils.FindGameObjectByName(Track.gameObject, "TrackPoint");
    }
    private void Start()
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
        // Buttons on this pooled panel add a point before or after the selected one, or delete the
        // selected one.
        sPointEditPanel = Singleton<PoolManager>.Instance.CreatePool("UI/Prefabs/Edit/PointEditPanel", EditParent.transform);
        MTUtils.FindComponent<Button>(sPointEditPanel, "LeftAdd").onClick.AddListener(OnClickLeftAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "RightAdd").onClick.AddListener(OnClickRightAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "Destroy").onClick.AddListener(OnClicDestroy);

        stopTime = MTUtils.FindComponent<InputField>(sPointEditPanel, "stopTime");
        stopTime.onEndEdit.AddListener(OnEndEditostopTime);
        time = MTUtils.FindComponent<Text>(sPointEditPanel, "time");

        // Skipped when LoadJson has already filled the list; otherwise two points start 1 unit
        // left and right of the object, each with a stop time of 1, e.g. an object at x 2 gives
        // points at x 1 and x 3.
        if(lis_TrackPoint.Count == 0)
        {
            GameObject pointOne = Instantiate(TrackPoint, Track.transform);
            pointOne.name = gameObject.name + "_" + lis_TrackPoint.Count;
            pointOne.gameObject.SetActive(true);
            Vector3 localPos = ScenePrefab.localPosition;
            localPos.x += -1f;
            pointOne.transform.localPosition = localPos;
            MTUtils.FindComponent<TextMesh>(pointOne, "tx_index").text = "0";
            lis_TrackPoint.Add(new TrackData(pointOne, 1));

            GameObject pointTwo = Instantiate(TrackPoint, Track.transform);
            pointTwo.name = gameObject.name + "_" + lis_TrackPoint.Count;
            pointTwo.gameObject.SetActive(true);
            Vector3 localPos2 = ScenePrefab.localPosition;
            localPos2.x += 1f;
            pointTwo.transform.localPosition = localPos2;
            MTUtils.FindComponent<TextMesh>(pointTwo, "tx_index").text = "1";
            lis_TrackPoint.Add(new TrackData(pointTwo, 1));
        }

        // Reapplies the stored depth, move type and name through the same handlers the panel uses,
        // so the scene and placeholder labels match the fields whether they hold defaults or
        // values from LoadJson.
        UpdateLineRender();
        OnChangeInput01(ObjZ);
        sEditorLis.UpdateLabelChangeInput01(ObjZ);

        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);
    }

    /// <summary>
    /// The old object is destroyed before the new one is requested, so if the pool call throws,
    /// only an error is logged, the obstacle is left with no loaded object, and ObjectName keeps
    /// its previous value.
    /// </summary>
    private void OnChangedName(string name)
    {
        if (LoadObject) { Destroy(LoadObject.gameObject); }
        try
        {
            LoadObject = Singleton<PoolManager>.Instance.CreatePool("brick/" + name, PoolType.Object, ScenePrefab).transform;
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
        // Round-trips the int through its text, so IsTarget simply becomes b.
        int.TryParse(b.ToString(), out IsTarget);
    }
    private void OnChangeDirection(float b)
    {
        // The float is read as an int through its text: 2 gives MoveType 2, while 1.5 fails to
        // parse, TryParse sets MoveType to 0, and the path is hidden.
        int.TryParse(b.ToString(), out MoveType);
        Track.gameObject.SetActive(MoveType != 0);
    }
    /// <summary>
    /// 停留时间
    /// </summary>
    /// <param name="str"></param>
    private void OnEndEditostopTime(string str)
    {
        // Text that does not parse stores a stop time of 0 on the selected point; OnClickDragTract
        // also calls this to show a point's stored time in the field.
        float changVlue = 0;
        float.TryParse(str, out changVlue);
        stopTime.text = str;
        lis_TrackPoint[SelectIndex].StopTime = changVlue;
    }
    private void OnClickLeftAdd()
    {
        CreateTrackPoint(-1);
    }
    private void OnClickRightAdd()
    {
        CreateTrackPoint(+1);
    }
    private void OnClicDestroy()
    {
        // Refuses to delete when only two points are left, so deleting never leaves fewer than
        // two.
        if (lis_TrackPoint.Count <= 2) return;
        Destroy(lis_TrackPoint[SelectIndex].ObjTrack);
        lis_TrackPoint.RemoveAt(SelectIndex);
        // Selection moves to the previous point, or stays at index 0 when the first point was
        // removed: with 4 points and index 0 deleted, index 0 now holds the former second point.
        SelectIndex -= 1;
        if (SelectIndex < 0) SelectIndex = 0;
        SelectTrack = lis_TrackPoint[SelectIndex].ObjTrack;
    }

    /// <summary>
    /// index is -1 for left and +1 for right; the new point is placed 1 unit along x from the
    /// selected point and inserted directly before or after it, and the three branches amount to
    /// that same rule at the list ends.
    /// </summary>
    void CreateTrackPoint(int index)
    {
        GameObject objTrackOne = Instantiate(TrackPoint, Track.transform);
        objTrackOne.gameObject.SetActive(true);
        Vector3 localPosOne = lis_TrackPoint[SelectIndex].ObjTrack.transform.localPosition;
        localPosOne.x += index;
        objTrackOne.transform.localPosition = localPosOne;

        // Example with 3 points and SelectIndex 1: left inserts at 1 and pushes the selected point
        // to 2, right inserts at 2; at index 0 left gives -1 and inserts at the front, at the last
        // index right equals Count and appends.
        if(SelectIndex +index < 0)
        {
            TrackData data = new TrackData(objTrackOne, 1);
            lis_TrackPoint.Insert(0, data);
        }
        else if (SelectIndex + index == lis_TrackPoint.Count)
        {
            TrackData data = new TrackData(objTrackOne, 1);
            lis_TrackPoint.Add(data);
        }
        else
        {
            TrackData data = new TrackData(objTrackOne, 1);
            if (index == 1) lis_TrackPoint.Insert(SelectIndex + index, data);
            else lis_TrackPoint.Insert(SelectIndex, data);
        }
        // Looks the previously selected object up again, so the selection stays on the same point
        // after its index has shifted, and the panel refreshes.
        OnClickDragTract(SelectTrack);

    }

    /// <summary>
    /// Rebuilds the drawn path from the point objects and sizes the vertex count to the list, so
    /// line and points stay in step after any add, remove or move.
    /// </summary>
    void UpdateLineRender()
    {
        Track.positionCount = lis_TrackPoint.Count;

        Vector3[] positions = new Vector3[lis_TrackPoint.Count];
        // Marker scale grows with depth: ObjZ 10 gives 0.1 × 13 × 0.5 = 0.65 on each axis.
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            //放大缩小
            lis_TrackPoint[i].ObjTrack.transform.localScale = Vector3.one * 0.1f * (3f + ObjZ) * 0.5f;
            //更新轨迹点的Z轴
            Vector3 worldPos = lis_TrackPoint[i].ObjTrack.transform.position;
            // Only z is forced, in world space, so x and y stay where dragging left them while
            // every point sits at depth ObjZ.
            worldPos.z = ObjZ;
            lis_TrackPoint[i].ObjTrack.transform.position = worldPos;
            positions[i] = lis_TrackPoint[i].ObjTrack.transform.position;

            // Labels are renumbered on every pass, so inserts and deletes show correct indices
            // after the next redraw.
            MTUtils.FindComponent<TextMesh>(lis_TrackPoint[i].ObjTrack, "tx_index").text = $"{i}";
        }
        Track.SetPositions(positions);
    }
    private void OnClickSetting()
    {
        sEditorLis.gameObject.SetActive(!sEditorLis.gameObject.activeSelf);
    }
    private void OnChangeInput01(float obj)
    {
        // Moves the object to z = obj and redraws, so the path points follow to the same depth.
        ObjZ = obj;
        ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x, ScenePrefab.localPosition.y, obj);
        UpdateLineRender();
    }
    private void OnChangeInput02(float sped)
    {
        // Only stored for ToJson.
        Speed = sped;
    }
    private void OnClickCentered()
    {
        if (ScenePrefab)
        {
            // Only x is reset; y and depth are kept.
            ScenePrefab.localPosition = new Vector3(0, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }
    private void OnClickMirroring()
    {
        if (ScenePrefab)
        {
            // Reflects the object across x = 0, e.g. x 3 becomes -3.
            ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x * -1, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }
    void FixedUpdate()
    {
        // Redraws every physics step while selected, so the line follows points being dragged.
        if (IsSelect) UpdateLineRender();
    }

    public void OnClickSelect()
    {
        ED_BtnSelect?.Invoke();
    }

    public void OnClickDragTract(GameObject obj)
    {
        // A null pick falls back to point 0; the panel title then shows the index, and the stop
        // time field is reloaded from that point.
        SelectTrack = obj;
        if (obj)
        {
            // FindIndex gives -1 for an object that is not a point of this path, which then
            // skips the list lookup below and hides the panel.
            SelectIndex = lis_TrackPoint.FindIndex(item => item.ObjTrack == obj);
        }
        else
        {
            SelectIndex =0;
        }
        time.text = SelectIndex + "的停留时间";
        if (SelectIndex >= 0) OnEndEditostopTime(lis_TrackPoint[SelectIndex].StopTime.ToString());
        sPointEditPanel.gameObject.SetActive(SelectIndex >=0);
    }

    private void OnDestroy()
    {
        // The point panel was created under EditParent rather than under this object, so it would
        // outlive the obstacle without this.
        Destroy(sPointEditPanel);
        if (sEditorLis)
        {
            Destroy(sEditorLis.gameObject);
        }
    }

    /// <summary>
    /// Restores fields from data in the ToJson layout; each number is read with Parse, so a
    /// malformed value throws FormatException, and path points are appended to whatever the list
    /// already holds.
    /// </summary>
    public void LoadJson(LitJson.JsonData Json_LineData)
    {
        ObjZ = float.Parse(Json_LineData["objz"].ToString());
        sEditorLis.UpdateLabelChangeInput01(ObjZ);

        Speed = float.Parse(Json_LineData["speed"].ToString());
        OnChangeDirection(Speed);
        sEditorLis.UpdateLabelChangeInput02(Speed);

        // MoveType is parsed, then reapplied through OnChangeDirection, which sets the path
        // visibility from it.
        MoveType = int.Parse(Json_LineData["movetype"].ToString());
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());

        IsTarget = int.Parse(Json_LineData["istarger"].ToString());
        OnSetDirection01(IsTarget);
        // The panel's toggle graphics show the loaded -1 or 1.
        sEditorLis.SetDirection01(IsTarget);

        ObjectName= Json_LineData["objname"].ToString();
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);

        // vec holds x|y|stopTime triples, each followed by |, so splitting leaves an empty last
        // part that the Length - 1 bound skips: 1|2|0.5|3|4|1| gives 7 parts, read as two points,
        // and the loop stops at i = 6.
        string[] vecstring = Json_LineData["vec"].ToString().Split(new char[] { '|' });

        for (int i = 0; i < vecstring.Length - 1;)
        {
            float x = float.Parse(vecstring[i]);
            i++;
            float y = float.Parse(vecstring[i]);
            i++;
            float time = float.Parse(vecstring[i]);
            i++;

            GameObject point = Instantiate(TrackPoint, Track.transform);
            point.name = gameObject.name + "_" + lis_TrackPoint.Count;
            point.gameObject.SetActive(true);
            // Saved x and y are local positions; z comes from ObjZ, and UpdateLineRender below
            // forces the world z to it as well.
            point.transform.localPosition = new Vector3(x, y, ObjZ);
            MTUtils.FindComponent<TextMesh>(point, "tx_index").text = lis_TrackPoint.Count.ToString();
            lis_TrackPoint.Add(new TrackData(point, time));
        }

        string[] linePos = Json_LineData["linepos"].ToString().Split(new char[] { '|' });
        // linepos carries only the object's x and y; its depth is ObjZ.
        ScenePrefab.localPosition = new Vector3(float.Parse(linePos[0]), float.Parse(linePos[1]), ObjZ);
        UpdateLineRender();

    }

    public string ToJson()
    {
        // Builds comma-separated key-value members without surrounding braces for the caller to
        // place inside an object; every value is written as a quoted string, and the keys match
        // those LoadJson reads.
        string str = "\"name\":\"Edit_Obstacle\",";
        str += "\"objz\":\"" + ObjZ + "\",";
        str += "\"movetype\":\"" + MoveType + "\",";
        str += "\"istarger\":\"" + IsTarget + "\",";
        str += "\"speed\":\"" + Speed + "\",";
        str += "\"objname\":\"" + ObjectName + "\",";
        str += "\"linepos\":\"" + ScenePrefab.localPosition.x + "|" + ScenePrefab.localPosition.y + "\",";
        string VecString = "";
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            // Each point adds x|y|stopTime| in list order, so the string ends with the | that
            // LoadJson's loop bound expects.
            VecString += lis_TrackPoint[i].ObjTrack.transform.localPosition.x + "|" + lis_TrackPoint[i].ObjTrack.transform.localPosition.y + "|"+ lis_TrackPoint[i].StopTime+ "|";
        }
        str += "\"vec\":" + "\"" + VecString + "\"";
        return str;
    }
}
