/*
 * Edits one target entry of a level. It shows a chosen target model under the "Object" child,
 * keeps a list of track points drawn by a LineRenderer, and converts all of it to and from the
 * "Edit_Target" JSON fields. EditorLis events change depth, speed, move type, target flag and
 * model name. A pooled point edit panel adds or removes points next to the selected one and edits
 * its stop time. Start creates two default points only when the list is empty, so LoadJson must
 * run before Start for saved points to replace them.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using System;

public class EditTarget : MonoBehaviour
{
    public RectTransform EditParent;
    /// <summary>
    /// Showing or hiding the selection toggles the editor list, the point edit panel once it
    /// exists, and the track line. The line stays hidden whenever MoveType is 0, and sEditorLis
    /// must already be assigned.
    /// </summary>
    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            sEditorLis.gameObject.SetActive(isSelect);
            Track.gameObject.SetActive(isSelect && MoveType != 0);

            if (sPointEditPanel)
            {
                sPointEditPanel.gameObject.SetActive(isSelect);
            }
        }
    }
    /// <summary>
    /// Starts true, so FixedUpdate redraws the track from the first physics step.
    /// </summary>
    private bool isSelect = true;
    public ED_Void ED_BtnSelect;
    public ED_Void ED_DestroyLine;
    public ED_Void ED_DestroySelf;
    public ED_Void ED_Copy;

    public EditorLis sEditorLis;

    Transform ScenePrefab; // prefab 预览场景物体
    Transform LoadObject;
    GameObject TrackPoint;
    LineRenderer Track;

    GameObject sPointEditPanel;
    InputField stopTime;
    Text time;
    /// <summary>
    /// Depth shared by the object and every track point; it also scales the point markers in
    /// UpdateLineRender.
    /// </summary>
    float ObjZ = 10;
    float Speed = 0;
    int IsTarget = -1;
    /// <summary>
    /// A value of 0 means the object has no track, so the line is hidden.
    /// </summary>
    int MoveType = 0;
    string ObjectName = "targetS";
    /// <summary>
    /// Index into lis_TrackPoint of the selected point. It becomes -1 when OnClickDragTract gets an
    /// object not in the list.
    /// </summary>
    int SelectIndex = 0;
    GameObject SelectTrack;

    private void Awake()
    {
        // The prefab must hold an "Object" child and a "Track" line renderer with a "TrackPoint"
        // template under it.
        ScenePrefab = gameObject.FindGameObjectByName("Object").transform;
        Track = gameObject.FindComponent<LineRenderer>("Track");
        TrackPoint = Track.gameObject.FindGameObjectByName("TrackPoint");
    }
    private void Start()
    {
        sEditorLis.ED_Centered += OnClickCentered;
        sEditorLis.ED_Mirroring += OnClickMirroring;
        // Adding ED_Copy here copies only the handlers it holds at this moment, so handlers added
        // to ED_Copy after Start are not called by the panel.
        sEditorLis.ED_Copy += ED_Copy;
        sEditorLis.ED_ChangeRectObj_01 += OnChangeInput01;
        sEditorLis.ED_ChangeRectObj_02 += OnChangeInput02;
        sEditorLis.ED_SetDirection_01 += OnSetDirection01;
        sEditorLis.ED_ChangeDirection += OnChangeDirection;
        sEditorLis.ED_ChangedName += OnChangedName;


        sEditorLis.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        sPointEditPanel = Singleton<PoolManager>.Instance.CreatePool("UI/Prefabs/Edit/PointEditPanel", EditParent.transform);

        sPointEditPanel.gameObject.FindComponent<Button>("LeftAdd").onClick.AddListener(OnClickLeftAdd);
        sPointEditPanel.gameObject.FindComponent<Button>("RightAdd").onClick.AddListener(OnClickRightAdd);
        sPointEditPanel.gameObject.FindComponent<Button>("Destroy").onClick.AddListener(OnClicDestroy);

        stopTime = sPointEditPanel.FindComponent<InputField>("stopTime");
        stopTime.onEndEdit.AddListener(OnEndEditostopTime);

        time = sPointEditPanel.FindComponent<Text>("time");

        // Defaults apply only when LoadJson has not already filled the list: two points one unit
        // left and right of the object, each with stop time 1.
        if (lis_TrackPoint.Count == 0)
        {
            GameObject sPoint_s = Instantiate(TrackPoint, Track.transform);
            sPoint_s.name = gameObject.name + "_" + lis_TrackPoint.Count;
            sPoint_s.gameObject.SetActive(true);
            Vector3 p = ScenePrefab.localPosition;
            p.x -= 1;
            sPoint_s.transform.localPosition = p;
            sPoint_s.FindComponent<TextMesh>("tx_index").text = "0";

            lis_TrackPoint.Add(new TrackData(sPoint_s, 1));

            GameObject sPoint_e = Instantiate(TrackPoint, Track.transform);
            sPoint_e.name = gameObject.name + "_" + lis_TrackPoint.Count;
            sPoint_e.gameObject.SetActive(true);
            Vector3 p_e = ScenePrefab.localPosition;
            p_e.x += 1;
            sPoint_e.transform.localPosition = p_e;
            sPoint_e.FindComponent<TextMesh>("tx_index").text = "1";

            lis_TrackPoint.Add(new TrackData(sPoint_e, 1));
        }



        UpdateLineRender();

        // Pushing the current values through the handlers makes the scene and the panel labels
        // agree, whether the values are defaults or loaded.
        OnChangeInput01(ObjZ);
        sEditorLis.UpdateLabelChangeInput01(ObjZ);
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);
    }


    private void OnChangedName(string name)
    {
        if (LoadObject)
        {
            Destroy(LoadObject.gameObject);
        }

        try
        {
            // The old model is already destroyed, so if the pool throws, nothing is shown and
            // ObjectName keeps its previous value.
            LoadObject = Singleton<PoolManager>.Instance.CreatePool("target/" + name, PoolType.Object, ScenePrefab).transform;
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
        int.TryParse(b.ToString(), out IsTarget);
    }
    private void OnChangeDirection(float b)
    {
        // The float round-trips through text, so only whole numbers parse. A value of 2 gives
        // MoveType 2, while 1.5 fails, sets MoveType to 0 and hides the track.
        int.TryParse(b.ToString(), out MoveType);
        Track.gameObject.SetActive(MoveType != 0);
    }
    private void OnEndEditostopTime(string str)
    {
        float newTime;
        // Text that is not a number stores a stop time of 0.
        float.TryParse(str, out newTime);
        // Writing the text back lets OnClickDragTract use this method to show the selected point's
        // stored time.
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
    private void OnClicDestroy()
    {

        // A track always keeps at least two points.
        if (lis_TrackPoint.Count <= 2)
        {
            return;
        }
        Destroy(lis_TrackPoint[SelectIndex].ObjTrack);
        lis_TrackPoint.RemoveAt(SelectIndex);
        // Selection moves to the previous point, or stays at 0 when the first point was removed.
        SelectIndex = SelectIndex - 1 < 0 ? 0 : SelectIndex - 1;
        SelectTrack = lis_TrackPoint[SelectIndex].ObjTrack;
    }
    /// <summary>
    /// index is -1 or 1: the new point sits one unit left or right of the selected one and is
    /// inserted directly before or after it. With SelectIndex 0 and index -1 it goes to the front;
    /// with the last point selected and index 1 it is appended.
    /// </summary>
    private void CreateTrackPoint(int index)
    {
        GameObject sPoint_lt = Instantiate(TrackPoint, Track.transform);
        sPoint_lt.gameObject.SetActive(true);
        Vector3 p = lis_TrackPoint[SelectIndex].ObjTrack.transform.localPosition;
        p.x += index;
        sPoint_lt.transform.localPosition = p;

        if (SelectIndex + index < 0)
        {
            TrackData sTrackData = new TrackData(sPoint_lt, 1);
            lis_TrackPoint.Insert(0, sTrackData);
        }
        else if (SelectIndex + index == lis_TrackPoint.Count)
        {
            TrackData sTrackData = new TrackData(sPoint_lt, 1);
            lis_TrackPoint.Add(sTrackData);
        }
        else
        {
            TrackData sTrackData = new TrackData(sPoint_lt, 1);
            if (index == 1)
            {
                lis_TrackPoint.Insert(SelectIndex + index, sTrackData);
            }
            else
            {
                lis_TrackPoint.Insert(SelectIndex, sTrackData);
            }
        }

        // Inserting before the selection shifts its index, so SelectIndex is found again from
        // SelectTrack. If no point has been clicked yet, it falls back to 0.
        OnClickDragTract(SelectTrack);

    }


    private void UpdateLineRender()
    {
        Track.positionCount = lis_TrackPoint.Count;
        Vector3[] posi = new Vector3[lis_TrackPoint.Count];
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            // Marker scale grows with depth: ObjZ 10 gives 0.1 × 13 × 0.5 = 0.65.
            lis_TrackPoint[i].ObjTrack.transform.localScale = Vector3.one * 0.1f * (3 + ObjZ) * 0.5f;
            Vector3 p = lis_TrackPoint[i].ObjTrack.transform.position;
            // Forces every point's world z to ObjZ and renumbers its label to match its list
            // position.
            p.z = ObjZ;
            lis_TrackPoint[i].ObjTrack.transform.position = p;
            posi[i] = lis_TrackPoint[i].ObjTrack.transform.position;
            lis_TrackPoint[i].ObjTrack.FindComponent<TextMesh>("tx_index").text = i + "";
        }
        Track.SetPositions(posi);
    }

    void OnClickSetting()
    {
        sEditorLis.gameObject.SetActive(!sEditorLis.gameObject.activeSelf);
    }

    private void OnChangeInput01(float obj)
    {
        ObjZ = obj;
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
            // Centering zeroes the object's local x.
            ScenePrefab.localPosition = new Vector3(0, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }

    void OnClickMirroring()
    {
        if (ScenePrefab)
        {
            // Mirroring negates local x, so 2 becomes -2.
            ScenePrefab.localPosition = new Vector3(ScenePrefab.localPosition.x * -1, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }


    void FixedUpdate()
    {
        if (IsSelect)
        {
            UpdateLineRender();
        }
    }
    public void OnClickSelect()
    {
        if (ED_BtnSelect != null)
        {
            ED_BtnSelect();
        }
    }

    #region 轨迹连
    public void OnClickDragTract(GameObject obj)
    {
        SelectTrack = obj;
        if (obj)
        {
            // FindIndex gives -1 for an object not in the list, which hides the point edit panel.
            SelectIndex = lis_TrackPoint.FindIndex(delegate (TrackData item)
            {
                return item.ObjTrack == obj;
            });
        }
        else
        {
            SelectIndex = 0;
        }
        time.text = SelectIndex + "的停留时间";
        // Routing the stored time through OnEndEditostopTime refreshes the input field and writes
        // the same value back.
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
    #endregion
    List<TrackData> lis_TrackPoint = new List<TrackData>();
    /// <summary>
    /// A track point marker and how long the object stays there; points made in this class start
    /// with stop time 1.
    /// </summary>
    class TrackData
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

    List<RectTransform> lis_mItem = new List<RectTransform>();

    #region 保存

    public void LoadJson(JsonData Json_LineData)
    {
        // Every value is stored as a quoted string and parsed back here, and float.Parse throws on
        // malformed text.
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

        // "vec" holds x|y|stopTime triples with a trailing "|", so Split leaves an empty last
        // element that the Length - 1 bound skips. "1|2|1|3|4|0.5|" splits into 7 parts and yields
        // two points.
        string[] lisPos = Json_LineData["vec"].ToString().Split('|');

        int i = 0;
        while (i < lisPos.Length - 1)
        {
            float x = float.Parse(lisPos[i]);
            i++;
            float y = float.Parse(lisPos[i]);
            i++;


            float stopTime = float.Parse(lisPos[i]);
            i++;
            GameObject sPoint_s = Instantiate(TrackPoint, Track.transform);
            sPoint_s.name = gameObject.name + "_" + lis_TrackPoint.Count;
            sPoint_s.gameObject.SetActive(true);
            sPoint_s.transform.localPosition = new Vector3(x, y, ObjZ);
            sPoint_s.FindComponent<TextMesh>("tx_index").text = lis_TrackPoint.Count + "";

            lis_TrackPoint.Add(new TrackData(sPoint_s, stopTime));

        }

        string[] linePos = Json_LineData["linepos"].ToString().Split('|');

        // "linepos" holds the object's local x and y; its depth comes from ObjZ.
        ScenePrefab.localPosition = new Vector3(float.Parse(linePos[0]), float.Parse(linePos[1]), ObjZ);

        UpdateLineRender();

    }


    /// <summary>
    /// Returns the members without enclosing braces for the caller to wrap. The "Edit_Target" name
    /// matches the case EditPreview.InitOject uses to spawn a target, and every format mirrors what
    /// LoadJson parses.
    /// </summary>
    public string ToJson()
    {
        string strJson = "\"name\":\"Edit_Target\",";

        strJson += "\"objz\":\"" + ObjZ + "\",";

        strJson += "\"movetype\":\"" + MoveType + "\",";

        strJson += "\"istarger\":\"" + IsTarget + "\",";

        strJson += "\"speed\":\"" + Speed + "\",";

        strJson += "\"objname\":\"" + ObjectName + "\",";

        strJson += "\"linepos\":\"" + ScenePrefab.localPosition.x + "|" + ScenePrefab.localPosition.y + "\",";
        string lisPos = "";
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            // Each point adds x|y|stopTime|, so the string ends in the separator LoadJson expects.
            lisPos += lis_TrackPoint[i].ObjTrack.transform.localPosition.x + "|" + lis_TrackPoint[i].ObjTrack.transform.localPosition.y + "|" + lis_TrackPoint[i].StopTime + "|";
        }
        strJson += "\"vec\":\"" + lisPos + "\"";

        return strJson;
    }
    #endregion
}
