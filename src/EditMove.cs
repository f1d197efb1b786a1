/*
 * Edits one moving object in the map editor: a scene object, the model loaded into it, and a track
 * of points drawn by a LineRenderer. Start subscribes to events from the EditorLis panel in
 * sEditorLis, which change depth, speed, move type, target flag and model name. A pooled point
 * panel adds points, removes points and sets the stop time of the selected point. While IsSelect
 * is true, FixedUpdate redraws the line on every physics step. ToJson writes the settings and the
 * points as strings separated by "|", and LoadJson reads them back. sEditorLis and EditParent must
 * be assigned before Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditMove : MonoBehaviour
{
    public RectTransform EditParent = null;

    public ED_Void ED_BtnSelect = null;

    public ED_Void ED_DestroyLine = null;

    public ED_Void ED_DestroySelf = null;

    public ED_Void ED_Copy = null;

    private bool isSelect = true;

    /// <summary>
    /// Target flag; -1 until set by the panel or by LoadJson, and saved under "istarger".
    /// </summary>
    private int IsTarget = -1;

    /// <summary>
    /// A move type of 0 keeps the track line hidden even while the object is selected.
    /// </summary>
    private int MoveType = 1;

    /// <summary>
    /// Showing or hiding the selection also shows or hides the settings panel and the point panel;
    /// the track appears only when MoveType is not 0.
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

    private string ObjectName = "";

    public EditorLis sEditorLis = null;

    Transform ScenePrefab = null;

    Transform LoadObject = null;

    GameObject TrackPoint = null;

    LineRenderer Track = null;

    /// <summary>
    /// One track point: its scene object and how long the mover stops there.
    /// </summary>
    class TrackData
    {
        public int Index = 0;

        public GameObject ObjTrack = null;

        public float StopTime = 0;

        public TrackData(GameObject objTrack, float stopTime)
        {
            ObjTrack = objTrack;
            StopTime = stopTime;
        }
    }

    /// <summary>
    /// List order is the path order; UpdateLineRender draws and numbers the points in this order.
    /// </summary>
    private List<TrackData> lis_TrackPoint = new List<TrackData>();

    private List<RectTransform> lis_mItem = new List<RectTransform>();

    private float ObjZ = 0;
    private float Speed = 0;

    private GameObject sPointEditPanel = null;

    private InputField stopTime = null;
    private Text time = null;

    /// <summary>
    /// Position of the selected point in lis_TrackPoint; -1 after OnClickDragTract with an object
    /// that is not a point.
    /// </summary>
    private int SelectIndex = 0;

    private GameObject SelectTrack = null;

    void Awake()
    {
        // "Object" holds the loaded model, and the inactive "TrackPoint" child of "Track" is
        // cloned for every point.
        ScenePrefab = MTUtils.FindGameObjectByName(this.gameObject, "Object").transform;
        Track = MTUtils.FindComponent<LineRenderer>(this.gameObject, "Track");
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

        // The point panel sits under EditParent and is destroyed in OnDestroy.
        sPointEditPanel = Singleton<PoolManager>.Instance.CreatePool("UI/Prefabs/Edit/PointEditPanel", EditParent.transform);
        MTUtils.FindComponent<Button>(sPointEditPanel, "LeftAdd").onClick.AddListener(OnClickLeftAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "RightAdd").onClick.AddListener(OnClickRightAdd);
        MTUtils.FindComponent<Button>(sPointEditPanel, "Destroy").onClick.AddListener(OnClicDestroy);

        stopTime = MTUtils.FindComponent<InputField>(sPointEditPanel, "stopTime");
        stopTime.onEndEdit.AddListener(OnEndEditostopTime);

        time = MTUtils.FindComponent<Text>(sPointEditPanel, "time");

        // A new object starts with two points one unit left and right of the object, each with a
        // stop time of 1; LoadJson appends after them if it runs after Start.
        if (lis_TrackPoint.Count == 0)
        {
            GameObject go = GameObject.Instantiate(TrackPoint, Track.transform);
            go.name = this.gameObject.name + "_" + lis_TrackPoint.Count;
            go.gameObject.SetActive(true);

            Vector3 pos = ScenePrefab.localPosition;
            pos.x = pos.x - 1;
            go.transform.localPosition = pos;
            MTUtils.FindComponent<TextMesh>(go, "tx_index").text = "0";
            lis_TrackPoint.Add(new TrackData(go, 1));

            GameObject go1 = GameObject.Instantiate(TrackPoint, Track.transform);
            go1.name = this.gameObject.name + "_" + lis_TrackPoint.Count;
            go1.gameObject.SetActive(true);

            Vector3 pos1 = ScenePrefab.localPosition;
            pos1.x = pos1.x + 1;
            go1.transform.localPosition = pos1;
            MTUtils.FindComponent<TextMesh>(go1, "tx_index").text = "1";

            lis_TrackPoint.Add(new TrackData(go1, 1));
        }

        UpdateLineRender();
    }

    /// <summary>
    /// Destroys the current model first, so a failed load leaves no model while keeping the old
    /// name and label.
    /// </summary>
    void OnChangedName(string name)
    {
        if (LoadObject)
        {
            GameObject.Destroy(LoadObject.gameObject);
        }

        try
        {
            LoadObject = Singleton<PoolManager>.Instance.CreatePool(name, PoolType.Object, ScenePrefab).transform;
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
    /// int.TryParse on the float's text: 2 gives MoveType 2, while 1.5 fails and leaves MoveType at
    /// 0.
    /// </summary>
    void OnChangeDirection(float b)
    {
        int.TryParse(b.ToString(), out MoveType);
    }

    /// <summary>
    /// Text that does not parse stores 0 as the selected point's stop time; OnClickDragTract also
    /// calls this to show a point's stored time in the field.
    /// </summary>
    void OnEndEditostopTime(string str)
    {
        float newTime = 0;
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

    /// <summary>
    /// At least two points are always kept. After a removal the previous point is selected, or
    /// point 0 if the first was removed; with four points and point 2 selected, point 1 becomes
    /// selected.
    /// </summary>
    void OnClicDestroy()
    {
        if (lis_TrackPoint.Count <= 2)
        {
            return;
        }

        GameObject.Destroy(lis_TrackPoint[SelectIndex].ObjTrack);

        lis_TrackPoint.RemoveAt(SelectIndex);
        if (SelectIndex - 1 < 0)
        {
            SelectIndex = 0;
        }
        else
        {
            SelectIndex = SelectIndex - 1;
        }
        SelectTrack = lis_TrackPoint[SelectIndex].ObjTrack;
    }

    /// <summary>
    /// Adds a point one unit left (-1) or right (+1) of the selected one in x, with stop time 1,
    /// placed before or after it in the list. With three points and point 2 selected, right gives 2
    /// + 1 == 3 and appends; left with point 1 selected inserts at 1, moving the old point to 2.
    /// </summary>
    void CreateTrackPoint(int index)
    {
        GameObject go = GameObject.Instantiate(TrackPoint, Track.transform);
        go.gameObject.SetActive(true);

        Vector3 pos = lis_TrackPoint[SelectIndex].ObjTrack.transform.localPosition;
        pos.x += index;

        go.transform.localPosition = pos;
        if (SelectIndex + index < 0)
        {
            TrackData data = new TrackData(go, 1);
            lis_TrackPoint.Insert(0, data);
        }
        else if (SelectIndex + index == lis_TrackPoint.Count)
        {
            TrackData data = new TrackData(go, 1);
            lis_TrackPoint.Add(data);
        }
        else
        {
            TrackData data = new TrackData(go, 1);
            if (index == 1)
            {
                lis_TrackPoint.Insert(SelectIndex + index, data);
            }
            else
            {
                lis_TrackPoint.Insert(SelectIndex, data);
            }

        }

        // The insertion may have shifted the selected point, so SelectIndex is found again from
        // its object and the panel is refreshed.
        this.OnClickDragTract(SelectTrack);
    }

    /// <summary>
    /// Point scale follows depth: ObjZ 0 gives 0.1 * 1.5 = 0.15, and ObjZ 1 gives 0.2. Every
    /// point's world z is pinned to ObjZ and its label set to its list position.
    /// </summary>
    void UpdateLineRender()
    {
        Track.positionCount = lis_TrackPoint.Count;

        Vector3[] lins = new Vector3[lis_TrackPoint.Count];

        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            lis_TrackPoint[i].ObjTrack.transform.localScale = 
                Vector3.one* 0.1f * ((3 + ObjZ) * 0.5f);

            Vector3 ve3 = lis_TrackPoint[i].ObjTrack.transform.position;
            ve3.z = ObjZ;
            lis_TrackPoint[i].ObjTrack.transform.position = ve3;

            lins[i] = lis_TrackPoint[i].ObjTrack.transform.position;

            MTUtils.FindComponent<TextMesh>(lis_TrackPoint[i].ObjTrack, "tx_index").text = i + "";
        }

        Track.SetPositions(lins);
    }

    void OnClickSetting()
    {
        sEditorLis.gameObject.SetActive(!sEditorLis.gameObject.activeSelf);
    }

    /// <summary>
    /// Depth moves the scene object and, through UpdateLineRender, every track point.
    /// </summary>
    void OnChangeInput01(float obj)
    {
        ObjZ = obj;
        ScenePrefab.localPosition =
            new Vector3(ScenePrefab.localPosition.x, ScenePrefab.localPosition.y, obj);
        UpdateLineRender();
    }

    void OnChangeInput02(float sped)
    {
        Speed = sped;
    }

    void OnClickCentered()
    {
        if (ScenePrefab)
        {
            ScenePrefab.localPosition =
            new Vector3(0, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }

    void OnClickMirroring()
    {
        if (ScenePrefab)
        {
            ScenePrefab.localPosition =
            new Vector3(ScenePrefab.localPosition.x * -1, ScenePrefab.localPosition.y, ScenePrefab.localPosition.z);
        }
    }

    /// <summary>
    /// Redrawing on every step makes point moves made elsewhere show up on the line and labels.
    /// </summary>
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

    /// <summary>
    /// A null object selects point 0; the label shows the chosen index.
    /// </summary>
    public void OnClickDragTract(GameObject obj)
    {
        SelectTrack = obj;
        if (obj)
        {
            // FindIndex gives -1 for an object that is not a point; the StopTime lookup below is
            // then skipped and the panel is hidden.
            SelectIndex = lis_TrackPoint.FindIndex(item => item.ObjTrack == obj);
        }
        else
        {
            SelectIndex = 0;
        }

        time.text = SelectIndex + "的停留时间";

        // Writes the point's stop time back unchanged and puts it in the input field.
        if (SelectIndex >= 0) OnEndEditostopTime(lis_TrackPoint[SelectIndex].StopTime +"");

        sPointEditPanel.gameObject.SetActive(SelectIndex >= 0);
    }

    /// <summary>
    /// Also destroys the two panels this object drives, which live outside its own hierarchy.
    /// </summary>
    void OnDestroy()
    {
        GameObject.Destroy(sPointEditPanel);

        if (sEditorLis)
        {
            GameObject.Destroy(sEditorLis.gameObject);
        }
    }

    /// <summary>
    /// Reads the keys that ToJson writes; every value is stored as text and parsed here. Points are
    /// appended to any already in the list.
    /// </summary>
    public void LoadJson(LitJson.JsonData Json_LineData)
    {
        ObjZ = float.Parse(Json_LineData["objz"].ToString());
        sEditorLis.UpdateLabelChangeInput01(ObjZ);

        Speed = float.Parse(Json_LineData["speed"].ToString());
        OnChangeDirection(Speed);
        sEditorLis.UpdateLabelChangeInput02(Speed);

        MoveType = int.Parse(Json_LineData["movetype"].ToString());
        OnChangeDirection(MoveType);
        sEditorLis.UpdateLabelDirection(MoveType.ToString());

        // istarger is read only when the saved object has it.
        if (Json_LineData.ContainsKey("istarger"))
        {
            IsTarget = int.Parse(Json_LineData["istarger"].ToString());
            OnSetDirection01(IsTarget);
            sEditorLis.SetDirection01(IsTarget);
        }

        ObjectName = Json_LineData["objname"].ToString();
        OnChangedName(ObjectName);
        sEditorLis.UpdateLabelName(ObjectName);

        string[] str = Json_LineData["vec"].ToString().Split('|');

        // "vec" ends with "|", so Split yields an empty last part: "1|2|3|4|5|6|" gives seven
        // parts, triples are read at 0 and 3, and the loop stops at 6.
        for (int i = 0; i < (str.Length - 1);)
        {
            float x = float.Parse(str[i]);
            i++;
            float y = float.Parse(str[i]);
            i++;
            float time = float.Parse(str[i]);
            i++;

            GameObject go = GameObject.Instantiate(TrackPoint, Track.transform);
            go.name = this.gameObject.name + "_" + lis_TrackPoint.Count;
            go.gameObject.SetActive(true);
            // Saved points carry only x and y; z comes from ObjZ.
            go.transform.localPosition = new Vector3(x, y, ObjZ);
            MTUtils.FindComponent<TextMesh>(go, "tx_index").text = lis_TrackPoint.Count + "";
            lis_TrackPoint.Add(new TrackData(go, time));

        }


        //路径配置

        string[] strpos = Json_LineData["linepos"].ToString().Split('|');

        // "linepos" holds the scene object's x and y as "x|y".
        ScenePrefab.localPosition = new Vector3(float.Parse(strpos[0]), float.Parse(strpos[1]), ObjZ);

        UpdateLineRender();
    }

    /// <summary>
    /// Returns the members without surrounding braces, with every value written as a quoted string.
    /// </summary>
    public string ToJson()
    {
        string mValue = "\"name\":\"Edit_Move\",";

        mValue += "\"objz\":\"" + ObjZ + "\",";
        mValue += "\"movetype\":\"" + MoveType + "\",";
        mValue += "\"istarger\":\"" + IsTarget + "\",";
        mValue += "\"speed\":\"" + Speed + "\",";
        mValue += "\"objname\":\"" + ObjectName + "\",";
        mValue += "\"linepos\":\"" + ScenePrefab.localPosition.x + "|" + ScenePrefab.localPosition.y + "\",";
        string vec = "";
        // Each point adds "x|y|stop|", which gives the trailing "|" that LoadJson's loop bound
        // relies on.
        for (int i = 0; i < lis_TrackPoint.Count; i++)
        {
            vec += lis_TrackPoint[i].ObjTrack.transform.localPosition.x + "|" +
            lis_TrackPoint[i].ObjTrack.transform.localPosition.y + "|"
            + lis_TrackPoint[i].StopTime + "|";
        }

        mValue += "\"vec\":\"" + vec + "\"";
        return mValue;
    }
}
