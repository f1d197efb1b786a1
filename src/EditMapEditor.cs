/*
 * Edits one map for a Unity UI tool and loads and saves it as JSON. On start it reads the config
 * for mMapTemplate.MapConfigName and rebuilds every entry through CreatePrefabForJson. Each
 * editable object is an entity under the scene root Tran_Art plus a clickable list row, linked by
 * a TagerData entry in Lis_TagerData and identified by a reusable integer index. Clicks in the
 * scene (through EditFixation3D), on list rows and on object callbacks all route to SelectTager,
 * DestroyLine or CopyThisObject by that index. Saving opens a preview, writes the JSON from
 * GetJson, then captures a 512x512 PNG thumbnail through a chain of timed Invoke calls.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;
using System;
using System.IO;

public class EditMapEditor : EffectWidget {
    /// <summary>
    /// Picks which component field of TagerData is filled and which ToJson, Destroy or IsSelect
    /// call is dispatched; None is only handed to the EditorLis panels of non-boss objects.
    /// </summary>
    public enum TagerType
    {
        None,
        GoldTarget,//金陨石
        Obstacle,//障碍物
        Target,//白点
        Boss,//boss
    }
    /// <summary>
    /// Links one edited object to its list row: the index, the kind, the one component reference
    /// that matches eTagerType, the row itself and the row's "Select" highlight child.
    /// </summary>
    class TagerData
    {
        public int TagerIndex;
        public TagerType eTagerType;
        public EditBoss sEditBoss;
        public EditObstacle sEditObstacle;
        public EditGoldTarget sEditGoldTarget;
        public EditMove sEditMove;
        public EditTarget sEditTarget;
        public RectTransform TagerObj;
        public RectTransform Rect_Select;

        /// <summary>
        /// The four constructors differ only in which component field and eTagerType they set; each
        /// labels the row's "Name" text with the index followed by a fixed suffix, so index 3 shows
        /// as "3" plus that suffix.
        /// </summary>
        public TagerData(int index, RectTransform tager, EditBoss prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.Boss;
            sEditBoss = prefab;
            TagerObj = tager;
            MTUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "预制";
            Rect_Select = MTUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditGoldTarget prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.GoldTarget;
            sEditGoldTarget = prefab;
            TagerObj = tager;
            MTUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "预制";
            Rect_Select = MTUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditTarget prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.Target;
            sEditTarget = prefab;
            TagerObj = tager;
            MTUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "预制";
            Rect_Select = MTUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
        public TagerData(int index, RectTransform tager, EditObstacle prefab)
        {
            TagerIndex = index;
            eTagerType = TagerType.Obstacle;
            sEditObstacle = prefab;
            TagerObj = tager;
            MTUtils.FindComponent<Text>(tager.gameObject, "Name").text = TagerIndex + "预制";
            Rect_Select = MTUtils.FindComponent<RectTransform>(tager.gameObject, "Select");
        }
    }

    /// <summary>
    /// Its MapConfigName names both the JSON config read and written through ResourceManager and
    /// the thumbnail PNG file.
    /// </summary>
    public MapTemplate mMapTemplate;
    /// <summary>
    /// Fired only from OnClickCloseAgain; while null, confirming close does nothing.
    /// </summary>
    public ED_Void Event_CloseMapEditor;
    /// <summary>
    /// Location handed to ResourceManager, together with MapConfigName, for both LoadFile and
    /// CreateFile.
    /// </summary>
    public string MapConfig = "";
    /// <summary>
    /// Folder prefix for the thumbnail; Snapshoot writes MapBrief + "/" + MapConfigName + ".png".
    /// </summary>
    public string MapBrief = "";
    /// <summary>
    /// Kept in creation order, which is also the order GetJson writes objects; indices inside it
    /// stay distinct because GetTagerIndex only returns unused values.
    /// </summary>
    List<TagerData> Lis_TagerData = new List<TagerData>();
    /// <summary>
    /// Parent of every edit entity, created at the scene root rather than under this widget.
    /// </summary>
    private Transform Tran_Art;
    private RectTransform EditParent, TagerModel, ObjContent, ListPanel, An_Spine, CloseTips;
    /// <summary>
    /// True while the right-hand list panel sits at x = 0, in view.
    /// </summary>
    private bool isShow = true;
    /// <summary>
    /// Run at the end of Thumbnail; OnClickSaveAgain adds the close handler here so a confirmed
    /// save also closes the editor.
    /// </summary>
    private ED_Void OnClickSaveOver;
    /// <summary>
    /// Looks up the UI parts, wires every button and input field, and hides the close prompt, the
    /// length panel and the "other" list so the solid list is shown first.
    /// </summary>
    protected override void SuperOnAwake()
    {
        // Being a root object, it is not destroyed with this widget, which is why OnDestroy
        // removes it.
        Tran_Art = new GameObject("MapEdit").transform;
        
        EditParent = MTUtils.FindComponent<RectTransform>(gameObject, "EditParent");
        TagerModel = MTUtils.FindComponent<RectTransform>(gameObject, "TagerModel");
        ObjContent = MTUtils.FindComponent<RectTransform>(gameObject, "ObjContent");
        ListPanel = MTUtils.FindComponent<RectTransform>(gameObject, "ListPanel");
        An_Spine = MTUtils.FindComponent<RectTransform>(gameObject, "An_Spine");
        CloseTips = MTUtils.FindComponent<RectTransform>(gameObject, "CloseTips");
        // Adaptive is found under the parent object, not under this widget.
        Adaptive = MTUtils.FindComponent<RectTransform>(transform.parent.gameObject, "Adaptive_W").gameObject;

        CloseTips.gameObject.SetActive(false);
        MTUtils.FindComponent<Button>(gameObject, "SaveAgain").onClick.AddListener(OnClickSaveAgain);
        MTUtils.FindComponent<Button>(gameObject, "Close").onClick.AddListener(OnClickCloseAgain);
        

        // The pooled EditFixation3D reports mouse releases, and its Speed is taken from the
        // moveSpeed field.
        sEditFixation3D = Singleton<PoolManager>.Instance.CreatePool("UI/Prefabs/Edit/Editor_Fixation3D", EditParent.transform).GetComponent<EditFixation3D>();
        // OnMoustUp turns each release into a selection change.
        sEditFixation3D.ED_OnMoustUp += OnMoustUp;

        mEdit = MTUtils.FindComponent<RectTransform>(gameObject, "Edit");
        mSetLengthPanel = MTUtils.FindComponent<RectTransform>(gameObject, "length");
        oStar = MTUtils.FindComponent<InputField>(gameObject, "oStar");
        tStar = MTUtils.FindComponent<InputField>(gameObject, "tStar");
        sStar = MTUtils.FindComponent<InputField>(gameObject, "sStar");
        oStar.onEndEdit.AddListener(OnEndEditoStar);
        tStar.onEndEdit.AddListener(OnEndEdittStar);
        sStar.onEndEdit.AddListener(OnEndEditsStar);

        moveSpeed = MTUtils.FindComponent<InputField>(gameObject, "moveSpeed");
        moveSpeed.onEndEdit.AddListener(OnEndEditomoveSpeed);

        MTUtils.FindComponent<Button>(gameObject, "Btn_ShowPanel").onClick.AddListener(OnClickShowOrHideSelf);
        MTUtils.FindComponent<Button>(gameObject, "Btn_SetLength").onClick.AddListener(OnClickSetLength);
        MTUtils.FindComponent<Button>(gameObject, "test_0").onClick.AddListener(() => { OnClickAddObj("test_0"); });
        MTUtils.FindComponent<Button>(gameObject, "test_1").onClick.AddListener(() => { OnClickAddObj("test_1"); });
        MTUtils.FindComponent<Button>(gameObject, "test_2").onClick.AddListener(() => { OnClickAddObj("test_2"); });
        MTUtils.FindComponent<Button>(gameObject, "boss_0").onClick.AddListener(() => { OnClickAddObj("boss_0"); });
        MTUtils.FindComponent<RectTransform>(gameObject, "other_10").gameObject.SetActive(false);
        MTUtils.FindComponent<Button>(gameObject, "Btn_Preview").onClick.AddListener(CopyThis);
        MTUtils.FindComponent<Button>(gameObject, "Btn_Save").onClick.AddListener(OnClickSave);
        MTUtils.FindComponent<Button>(gameObject, "Btn_close").onClick.AddListener(OnClickClose);
        MTUtils.FindComponent<Button>(gameObject, "Btn_Adaptive").onClick.AddListener(OnClickAdaptive);
        MTUtils.FindComponent<Button>(gameObject, "BackGround").onClick.AddListener(OnClickNoSelect);

        MTUtils.FindComponent<Button>(gameObject, "btn_solid").onClick.AddListener(() => { OnClickChangeList("btn_solid"); });
        MTUtils.FindComponent<Button>(gameObject, "btn_other").onClick.AddListener(() => { OnClickChangeList("btn_other"); });
        MTUtils.FindComponent<Button>(gameObject, "Btn_Guide").onClick.AddListener(OnClickGuide);
        MTUtils.FindComponent<RectTransform>(gameObject, "OtherScroll").gameObject.SetActive(false);
        mSetLengthPanel.gameObject.SetActive(false);
    }
    void OnDraging(RectTransform rect, Vector2 point, Vector2 offset)
    {
        
    }
    protected override void SuperOnStart()
    {
        //读取地图
       MTUtils.FindComponent<RawImage>(gameObject, "MapSketch");
        Texture2D tex = new Texture2D(100, 100);
        // An empty or null result makes LoadJson return false and leaves the map empty, so a new
        // map starts blank.
        string json = ResourceManager.LoadFile(MapConfig, mMapTemplate.MapConfigName);
        LoadJson(json);
    }

    /// <summary>
    /// Tran_Art lives outside this widget's hierarchy, so the edit entities would outlive the
    /// editor without this.
    /// </summary>
    void OnDestroy()
    {
        if (Tran_Art)
        {
            Destroy(Tran_Art.gameObject);
        }
    }
    #region 框右边列表开关
    /// <summary>
    /// Slides ListPanel along x over 0.3 s: to its own width to move it aside, back to 0 to show
    /// it; y is forced to 0 in both tweens.
    /// </summary>
    void OnClickShowOrHideSelf()
    {
        if (isShow)
        {
            DOTween.To(() => ListPanel.anchoredPosition.x, (float a) => {
                ListPanel.anchoredPosition = new Vector2(a, 0);
            }, ListPanel.sizeDelta.x, 0.3f);
        }
        else
        {
            DOTween.To(() => ListPanel.anchoredPosition.x, (float a) => {
                ListPanel.anchoredPosition = new Vector2(a, 0);
            }, 0, 0.3f);
        }
        // The flag flips when the tween starts, not when it ends.
        isShow = !isShow;
    }
    #endregion

    #region 设置金标位置间距倍率

    private RectTransform mSetLengthPanel;
    private InputField oStar;
    private InputField tStar;
    private InputField sStar;

    /// <summary>
    /// Its value is pushed straight to sEditFixation3D.Speed, not stored here.
    /// </summary>
    InputField moveSpeed;

    /// <summary>
    /// Shows or hides the panel with the three ratio fields; it starts hidden.
    /// </summary>
    void OnClickSetLength()
    {
        mSetLengthPanel.gameObject.SetActive(!mSetLengthPanel.gameObject.activeSelf);
    }

    /// <summary>
    /// float.TryParse stores 0 on text that does not parse, so an invalid entry resets that ratio
    /// to 0; the three ratios are saved in the Edit_Length entry.
    /// </summary>
    private void OnEndEditoStar(string str)
    {
        float.TryParse(str, out olength);
    }

    private void OnEndEdittStar(string str)
    {
        float.TryParse(str, out tlength);
    }

    private void OnEndEditsStar(string str)
    {
        float.TryParse(str, out slength);
    }
    /// <summary>
    /// Unparsable text sets the speed to 0 for the same reason.
    /// </summary>
    private void OnEndEditomoveSpeed(string str)
    {
        float s;
        float.TryParse(str, out s);
        sEditFixation3D.Speed = s;
    }
    #endregion

    #region 点击创建预制物
    /// <summary>
    /// 添加物体
    /// </summary>
    /// <param name="type"></param>
    void OnClickAddObj(string type)
    {
        // Maps the four creation buttons to object kinds: test_0 obstacle, test_1 target, test_2
        // gold target, boss_0 boss; any other name creates nothing.
        switch (type)
        {
            case "test_0":
                {
                    InstantiateEditObstacle();
                    break;
                }
            case "test_1":
                {
                    InstantiateEditTarget();
                    break;
                }
            case "test_2":
                {
                    InstantiateEditGoldTarget();
                    break;
                }
            case "boss_0":
                {
                    InstantiateEditBoss();
                    break;
                }
        }
    }
    /// <summary>
    /// Creates a boss: the entity under Tran_Art, a list row cloned from TagerModel, an index, and
    /// an EditorLis panel under EditParent typed Boss. The three other Instantiate methods follow
    /// the same steps with their own prefab path and type None.
    /// </summary>
    EditBoss InstantiateEditBoss()
    {
        
        GameObject newObj = MTUtils.InstantiateDump("Entities/Prefabs/Edit/Edit_Boss", Tran_Art.gameObject);
        RectTransform tagerObj = GameObject.Instantiate(TagerModel, ObjContent.transform);
        tagerObj.gameObject.SetActive(true);
        // Computed before the new entry is added, so it is chosen among the existing entries only.
        int inex = GetTagerIndex();
        // OnMoustUp recovers the index from the text after the last '_' of this name, so the name
        // must end in "_" plus the index.
        newObj.name = "Edit_Boss_" + inex;
        EditBoss Prefab = newObj.GetComponent<EditBoss>();

        TagerData newTagerData = new TagerData(inex, tagerObj, Prefab);
        Prefab.EditParent = EditParent;
        Prefab.sEditorLis = PanelManager.Create<EditorLis>("UI/Prefabs/Edit/EditorLis", EditParent.gameObject, (EditorLis panel) =>
        {
            panel.EditorTypr = TagerType.Boss;
        });
        // Every callback captures newTagerData and reads TagerIndex when it runs, so all of them
        // act on this object's entry.
        MTUtils.FindComponent<Button>(Prefab.sEditorLis.gameObject, "DestroyLine").onClick.AddListener(() => { DestroyLine(newTagerData.TagerIndex); });
        Prefab.ED_BtnSelect = () =>
        {
            SelectTager(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroySelf += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroyLine += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_Copy += () =>
        {
            CopyThisObject(newTagerData.TagerIndex);
        };
        tagerObj.GetComponent<Button>().onClick.AddListener(() => { SelectTager(newTagerData.TagerIndex); });
        // Added before SelectTager so that the new object becomes the only selected one; objects
        // restored by LoadJson or copied are also selected on creation.
        Lis_TagerData.Add(newTagerData);
        SelectTager(newTagerData.TagerIndex);
        return Prefab;
    }
    /// <summary>
    /// Same steps as InstantiateEditBoss with the gold target prefab and an EditorLis typed None.
    /// </summary>
    EditGoldTarget InstantiateEditGoldTarget()
    {
        
        GameObject newObj = MTUtils.InstantiateDump("Entities/Prefabs/Edit/Edit_GoldTarget", Tran_Art.gameObject);
        RectTransform tagerObj = GameObject.Instantiate(TagerModel, ObjContent.transform);
        tagerObj.gameObject.SetActive(true);
        int inex = GetTagerIndex();
        newObj.name = "Edit_GoldTarget_" + inex;
        EditGoldTarget Prefab = newObj.GetComponent<EditGoldTarget>();
        
        TagerData newTagerData = new TagerData(inex, tagerObj, Prefab);
        Prefab.EditParent = EditParent;
        Prefab.sEditorLis = PanelManager.Create<EditorLis>("UI/Prefabs/Edit/EditorLis", EditParent.gameObject, (EditorLis panel) =>
        {
            panel.EditorTypr = TagerType.None;
        });
        MTUtils.FindComponent<Button>(Prefab.sEditorLis.gameObject, "DestroyLine").onClick.AddListener(() => { DestroyLine(newTagerData.TagerIndex); });
        Prefab.ED_BtnSelect = () =>
        {
            SelectTager(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroySelf += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroyLine += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_Copy += () =>
        {
            CopyThisObject(newTagerData.TagerIndex);
        };
        tagerObj.GetComponent<Button>().onClick.AddListener(() => { SelectTager(newTagerData.TagerIndex); });
        Lis_TagerData.Add(newTagerData);
        SelectTager(newTagerData.TagerIndex);
        return Prefab;
    }
    /// <summary>
    /// Same steps as InstantiateEditBoss with the obstacle prefab and an EditorLis typed None.
    /// </summary>
    EditObstacle InstantiateEditObstacle()
    {
        GameObject newObj = MTUtils.InstantiateDump("Entities/Prefabs/Edit/Edit_Obstacle", Tran_Art.gameObject);
        RectTransform tagerObj = GameObject.Instantiate(TagerModel, ObjContent.transform);
        tagerObj.gameObject.SetActive(true);
        int inex = GetTagerIndex();
        newObj.name = "Edit_Obstacle_" + inex;
        EditObstacle Prefab = newObj.GetComponent<EditObstacle>();
        
        TagerData newTagerData = new TagerData(inex, tagerObj, Prefab);
        Prefab.EditParent = EditParent;
        Prefab.sEditorLis = PanelManager.Create<EditorLis>("UI/Prefabs/Edit/EditorLis", EditParent.gameObject, (EditorLis panel) =>
        {
            panel.EditorTypr = TagerType.None;
        });
        MTUtils.FindComponent<Button>(Prefab.sEditorLis.gameObject, "DestroyLine").onClick.AddListener(() => { DestroyLine(newTagerData.TagerIndex); });
        Prefab.ED_BtnSelect = () =>
        {
            SelectTager(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroySelf += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroyLine += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_Copy += () =>
        {
            CopyThisObject(newTagerData.TagerIndex);
        };
        tagerObj.GetComponent<Button>().onClick.AddListener(() => { SelectTager(newTagerData.TagerIndex); });
        Lis_TagerData.Add(newTagerData);
        SelectTager(newTagerData.TagerIndex);
        return Prefab;
    }
    /// <summary>
    /// Same steps as InstantiateEditBoss with the target prefab and an EditorLis typed None.
    /// </summary>
    EditTarget InstantiateEditTarget()
    {
        GameObject newObj = MTUtils.InstantiateDump("Entities/Prefabs/Edit/Edit_Target", Tran_Art.gameObject);
        RectTransform tagerObj = GameObject.Instantiate(TagerModel, ObjContent.transform);
        tagerObj.gameObject.SetActive(true);
        int inex = GetTagerIndex();
        newObj.name = "Edit_Target_" + inex;
        EditTarget Prefab = newObj.GetComponent<EditTarget>();
        
        TagerData newTagerData = new TagerData(inex, tagerObj, Prefab);
        Prefab.EditParent = EditParent;
        Prefab.sEditorLis = PanelManager.Create<EditorLis>("UI/Prefabs/Edit/EditorLis", EditParent.gameObject, (EditorLis panel) =>
        {
            panel.EditorTypr = TagerType.None;
        });
        MTUtils.FindComponent<Button>(Prefab.sEditorLis.gameObject, "DestroyLine").onClick.AddListener(() => { DestroyLine(newTagerData.TagerIndex); });
        Prefab.ED_BtnSelect = () =>
        {
            SelectTager(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroySelf += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_DestroyLine += () =>
        {
            DestroyLine(newTagerData.TagerIndex);
        };
        Prefab.ED_Copy += () =>
        {
            CopyThisObject(newTagerData.TagerIndex);
        };
        tagerObj.GetComponent<Button>().onClick.AddListener(() => { SelectTager(newTagerData.TagerIndex); });
        Lis_TagerData.Add(newTagerData);
        SelectTager(newTagerData.TagerIndex);
        return Prefab;
    }
    /// <summary>
    /// Returns the highest index below Count that no entry uses, or Count when none is free. With
    /// indices {0,2,3}: i=1 is free, so 1 is returned. With {0,1,2}: nothing is free, so 3. Since
    /// entries are distinct, if all of 0..Count-1 are taken, Count itself is unused.
    /// </summary>
    int GetTagerIndex()
    {
        int endIndex = -1;//返回-1 则总数量是新Index
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            // A later free i overwrites an earlier one, so the last gap wins: {1,3} gives 0, while
            // {0,1,3} gives 2.
            if (!Lis_TagerData.Exists((TagerData tdata) => { return tdata.TagerIndex == i; }))
            {
                endIndex = i;
            }
        }
        if (endIndex == -1) endIndex = Lis_TagerData.Count;
        return endIndex;
    }
    #endregion

    #region 点击编辑物体
    /// <summary>
    /// 当鼠标点击的值
    /// </summary>
    /// <param name="tran"></param>
    void OnMoustUp(GameObject tran)
    {
        // A null object means the release hit nothing, so everything is deselected. A segment on a
        // track sits two levels below the entity and is passed on so the entity can start dragging
        // it; other hits sit one level below. Names without a numeric suffix are ignored.
        if (tran)
        {
            if (tran.transform.parent.name == "Track")//说明点击的是轨道上的线段
            {
                string pstr = tran.transform.parent.parent.name;
                int pinex = 0;
                // The index is the part of the name after its last '_', as in "Edit_Target_12".
                if (int.TryParse(pstr.Substring(pstr.LastIndexOf('_') + 1), out pinex))//得到index
                {
                    SelectTager(pinex, tran);//找到父物体的index
                }
            }
            else
            {
                string inexStr = tran.transform.parent.name;
                int inex = 0;
                if (int.TryParse(inexStr.Substring(inexStr.LastIndexOf('_') + 1), out inex))//得到index
                {
                    SelectTager(inex);
                }
            }
        }
        else SelectTager(-999);
    }
    /// <summary>
    /// 选择物体
    /// </summary>
    /// <param name="inex"></param>
    /// <param name="obj"></param>
    public void SelectTager(int inex, GameObject obj = null)
    {
        // -999 deselects every entry. Any other value selects only the entry with that index; an
        // index that no entry has also leaves everything deselected.
        if (inex == -999)
        {
            for (int i = 0; i < Lis_TagerData.Count; i++)
            {
                SetEditShowHide(Lis_TagerData[i], false);
            }
            return;
        }
        // obj is passed to every entry, but SetEditShowHide only uses it for the one being
        // selected.
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            SetEditShowHide(Lis_TagerData[i], Lis_TagerData[i].TagerIndex == inex, obj);
        }
    }
    /// <summary>
    /// 拷贝物体
    /// </summary>
    /// <param name="inex"></param>
    public void CopyThisObject(int inex)
    {
        // Duplicates by round trip: the entry's ToJson fragment is wrapped into an object and
        // rebuilt through CreatePrefabForJson, so the copy gets a fresh index and becomes
        // selected.
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            if (Lis_TagerData[i].TagerIndex == inex)
            {
                string json = "";
                switch (Lis_TagerData[i].eTagerType)
                {
                    case TagerType.GoldTarget:
                        json = Lis_TagerData[i].sEditGoldTarget.ToJson();
                        break;
                    case TagerType.Target:
                        json = Lis_TagerData[i].sEditTarget.ToJson();
                        break;
                    case TagerType.Obstacle:
                        json = Lis_TagerData[i].sEditObstacle.ToJson();
                        break;
                    case TagerType.Boss:
                        json = Lis_TagerData[i].sEditBoss.ToJson();
                        break;
                }
                // ToJson returns bare "key":value pairs; the braces make it a JSON object, the
                // same wrapping GetJson uses.
                json = "{" + json + "}";
                CreatePrefabForJson(json);
                return;
            }
        }
    }
    /// <summary>
    /// 删除物体
    /// </summary>
    /// <param name="inex"></param>
    public void DestroyLine(int inex)
    {
        // Destroys the entity and its list row and removes the entry, freeing the index for
        // GetTagerIndex; an unknown index does nothing.
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            if (Lis_TagerData[i].TagerIndex == inex)
            {
                switch (Lis_TagerData[i].eTagerType)
                {
                    case TagerType.GoldTarget:
                        Destroy(Lis_TagerData[i].sEditGoldTarget.gameObject);
                        break;
                    case TagerType.Target:
                        Destroy(Lis_TagerData[i].sEditTarget.gameObject);
                        break;
                    case TagerType.Obstacle:
                        Destroy(Lis_TagerData[i].sEditObstacle.gameObject);
                        break;
                    case TagerType.Boss:
                        Destroy(Lis_TagerData[i].sEditBoss.gameObject);
                        break;
                }
                Destroy(Lis_TagerData[i].TagerObj.gameObject);
                Lis_TagerData.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Sets IsSelect and the row highlight to isShow; when a track segment was clicked, the newly
    /// selected object also gets OnClickDragTract with that segment.
    /// </summary>
    void SetEditShowHide(TagerData data, bool isShow, GameObject obj = null)
    {
        switch (data.eTagerType)
        {
            case TagerType.GoldTarget:
                data.sEditGoldTarget.IsSelect = isShow;
                if (obj && isShow) data.sEditGoldTarget.OnClickDragTract(obj);
                break;
            case TagerType.Target:
                data.sEditTarget.IsSelect = isShow;
                if (obj && isShow) data.sEditTarget.OnClickDragTract(obj);
                break;
            case TagerType.Obstacle:
                data.sEditObstacle.IsSelect = isShow;
                if (obj && isShow) data.sEditObstacle.OnClickDragTract(obj);
                break;
            case TagerType.Boss:
                data.sEditBoss.IsSelect = isShow;
                if (obj && isShow) data.sEditBoss.OnClickDragTract(obj);
                break;
        }
        data.Rect_Select.gameObject.SetActive(isShow);
    }
    #endregion

    #region 边界引导

    /// <summary>
    /// 是否开启边界引导
    /// </summary>
    bool IsGuide = false;
    /// <summary>
    /// Toggles the "tager_guide" overlay; the state is saved as the Edit_Guide entry.
    /// </summary>
    void OnClickGuide()
    {
        IsGuide = !IsGuide;
        MTUtils.FindComponent<RectTransform>(gameObject, "tager_guide").gameObject.SetActive(IsGuide);
    }
    #endregion

    #region 时间点清单的切换
    /// <summary>
    /// Shows one list, hides the other, and puts the mask on the tab that is not chosen; other
    /// names change nothing.
    /// </summary>
    void OnClickChangeList(string str_name)
    {
        if (str_name == "btn_solid")
        {
            MTUtils.FindComponent<Image>(gameObject, "sp_solid_mask").gameObject.SetActive(false);
            MTUtils.FindComponent<Image>(gameObject, "sp_other_mask").gameObject.SetActive(true);
            MTUtils.FindComponent<RectTransform>(gameObject, "SolidScroll").gameObject.SetActive(true);
            MTUtils.FindComponent<RectTransform>(gameObject, "OtherScroll").gameObject.SetActive(false);
        }
        else if (str_name == "btn_other")
        {
            MTUtils.FindComponent<Image>(gameObject, "sp_solid_mask").gameObject.SetActive(true);
            MTUtils.FindComponent<Image>(gameObject, "sp_other_mask").gameObject.SetActive(false);
            MTUtils.FindComponent<RectTransform>(gameObject, "SolidScroll").gameObject.SetActive(false);
            MTUtils.FindComponent<RectTransform>(gameObject, "OtherScroll").gameObject.SetActive(true);
        }
    }
    #endregion

    #region 预览相关
    /// <summary>
    /// 预览地图
    /// </summary>
    void CopyThis()
    {
        CopyThisTool(false);
    }
    /// <summary>
    /// Builds the JSON before anything is hidden, then hides the editor, the entities and, if
    /// shown, Adaptive, recording its state in isOpenAdaptive so OnEndPreview can restore it.
    /// </summary>
    void CopyThisTool(bool isSave)
    {
        string json = GetJson();
        gameObject.SetActive(false);
        Tran_Art.gameObject.SetActive(false);
        isOpenAdaptive = Adaptive.activeSelf;
        if (isOpenAdaptive)
        {
            Adaptive.SetActive(false);
        }
        // The preview is created under the object named "Canvas" and calls OnEndPreview when it
        // ends.
        sEditPreview = PanelManager.Create<EditPreview>("UI/Prefabs/Edit/Edit_Preview",
        GameObject.Find("Canvas"), (EditPreview panel) =>
        {
            panel.EventEndPreviwe = OnEndPreview;
            panel.json = json;
            panel.IsSave = isSave;
        });
    }
    /// <summary>
    /// Undoes CopyThisTool and destroys the preview; SaveSnapshoot also calls it to end the preview
    /// opened for saving.
    /// </summary>
    void OnEndPreview()
    {
        if (isOpenAdaptive) { Adaptive.SetActive(true); isOpenAdaptive = false; }
        gameObject.SetActive(true);
        Tran_Art.gameObject.SetActive(true);
        Destroy(sEditPreview.gameObject);
        sEditPreview = null;
    }
    /// <summary>
    /// 生成缩略图
    /// </summary>
    /// <returns></returns>
    Texture2D Snapshoot()
    {
        // Any old thumbnail is deleted before the new PNG is written under the same name.
        string path = MapBrief+"/" + mMapTemplate.MapConfigName + ".png";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        RectTransform Panel = GameObject.Find("Canvas").GetComponent<RectTransform>();
        // The returned texture is destroyed by Thumbnail once the file is written.
        Texture2D tx = MTUtils.Snapshoot(512,512,0,0);
        File.WriteAllBytes(path, tx.EncodeToPNG());
        return tx;
    }
    #endregion

    #region 保存相关
    /// <summary>
    /// Only opens the confirmation; SaveAgain and Close on that prompt decide what happens next.
    /// </summary>
    void OnClickClose()
    {
        CloseTips.gameObject.SetActive(true);
    }
    void OnClickSaveAgain()
    {
        CloseTips.gameObject.SetActive(false);
        // Subscribed before the save starts so that Thumbnail, the last step of the chain, closes
        // the editor.
        OnClickSaveOver += OnClickCloseAgain;
        OnClickSave();
    }
    /// <summary>
    /// Hides Adaptive before notifying the owner, only when a handler is set.
    /// </summary>
    void OnClickCloseAgain()
    {
        if (Event_CloseMapEditor != null)
        {
            Adaptive.SetActive(false);
            Event_CloseMapEditor();
        }
    }
    /// <summary>
    /// Holds Adaptive's state from before a preview so OnEndPreview shows it again only if it had
    /// been shown.
    /// </summary>
    bool isOpenAdaptive;
    /// <summary>
    /// 隐藏边框和安全区
    /// </summary>
    void OnClickAdaptive()
    {
        // Shows or hides Adaptive; a preview hides it and restores the prior state afterwards.
        Adaptive.SetActive(!Adaptive.activeSelf);
    }
    /// <summary>
    /// Clicking the empty background clears the selection.
    /// </summary>
    void OnClickNoSelect()
    {
        SelectTager(-999);
    }
    /// <summary>
    /// First of three timed steps: open the preview in save mode, then after 0.5 s SaveSnapshoot,
    /// then after 0.1 s more Thumbnail.
    /// </summary>
    void OnClickSave()
    {
        CopyThisTool( true);
        // Invoke finds the method by name, so renaming SaveSnapshoot or Thumbnail breaks the save
        // chain without a compile error.
        Invoke("SaveSnapshoot", 0.5f);
    }
    void SaveSnapshoot()
    {
        // GetJson runs again here, so the file reflects the editor's current data, not the string
        // given to the preview.
        ResourceManager.CreateFile(MapConfig, mMapTemplate.MapConfigName, GetJson());
        OnEndPreview();
        // mEdit stays hidden from here until Thumbnail has taken the capture, while the editor and
        // entities are visible again.
        mEdit.gameObject.SetActive(false);
        Invoke("Thumbnail", 0.1f);
    }
    void Thumbnail()
    {
        // Snapshoot writes the PNG; the texture it returns is destroyed at once because only the
        // file is kept.
        Destroy(Snapshoot());
        mEdit.gameObject.SetActive(true);
        OnClickSaveOver?.Invoke();
    }


    #endregion
    /// <summary>
    ///  将json填入到地图中
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public bool LoadJson(string json)
    {
        // null and "" both return false without creating anything; otherwise each element of the
        // "root" array is created in file order.
        Debug.Log(json);
        if (json != "" && json != null)
        {
            JsonData rootData = JsonMapper.ToObject(json);
            // Guide and length come first in files from GetJson, so they are restored before the
            // objects, which get indices 0, 1, 2 in load order on an empty editor.
            foreach (JsonData node in rootData["root"])
            {
                CreatePrefabForJson(node);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// 根据Json创建物体
    /// </summary>
    /// <param name="json"></param>
    private void CreatePrefabForJson(string json)
    {
        // Parses a single object, as built by CopyThisObject, and hands it to the JsonData
        // overload.
        JsonData node = JsonMapper.ToObject(json);
        CreatePrefabForJson(node);
       
    }


    #region 保存的数据与数据项解析
    /// <summary>
    /// 根据Json创建物体
    /// </summary>
    /// <param name="node"></param>
    private void CreatePrefabForJson(JsonData node)
    {
        // Names not listed in the switch create nothing here. Edit_Guide and Edit_Length, written
        // by GetJson, restore the guide and the ratios.
        string name = node["name"].ToString();
        switch (name)
        {
            case "Edit_GoldTarget":
                {
                    InstantiateEditGoldTarget().LoadJson(node);
                    break;
                }
            case "Edit_Target":
                {
                    InstantiateEditTarget().LoadJson(node);
                    break;
                }
            case "Edit_Obstacle":
                {
                    InstantiateEditObstacle().LoadJson(node);
                    break;
                }
            case "Edit_Boss":
                {
                    InstantiateEditBoss().LoadJson(node);
                    break;
                }
            case "Edit_Guide":
                {
                    // "1" means on; the guide is toggled only when the stored state differs from
                    // the current one.
                    if ((node["guide"].ToString() == "1") != IsGuide) OnClickGuide();
                    break;
                }
            case "Edit_Length":
                {
                    LengthLoadJson(node);
                    break;
                }
        }
    }
    /// <summary>
    /// 保存引导条数据项
    /// </summary>
    /// <returns></returns>
    public string GuideToJson()
    {
        // Returns a fragment without braces; with the guide on it is
        // "name":"Edit_Guide","guide":"1".
        string json = "\"name\":\"Edit_Guide\",";
        json += "\"guide\":\"" + (IsGuide ? 1 : 0) + "\"";
        return json;
    }

    /// <summary>
    /// 比率
    /// </summary>
    public void LengthLoadJson(JsonData Json_LineData)
    {
        // Fills the three fields and parses the same strings into the ratios; unparsable values
        // become 0.
        string one = Json_LineData["one"].ToString();
        string two = Json_LineData["two"].ToString();
        string three = Json_LineData["three"].ToString();
        oStar.text = one;
        tStar.text = two;
        sStar.text = three;
        float.TryParse(one, out olength);
        float.TryParse(two, out tlength);
        float.TryParse(three, out slength);
    }

    /// <summary>
    /// 保存比率
    /// </summary>
    /// <returns></returns>
    public string LengthToJson()
    {
        // With ratios 1.5, 2 and 0 the fragment is
        // "name":"Edit_Length","one":"1.5","two":"2","three":"0", each value stored as a string.
        string json = "\"name\":\"Edit_Length\",";
        json += "\"one\":\"" + olength + "\",";
        json += "\"two\":\"" + tlength + "\",";
        json += "\"three\":\"" + slength + "\"";
        return json;
    }
    #endregion

    #region 获取Json
    /// <summary>
    /// 每次点击拉线的预设将数据保存进Json
    /// 时机：保存、预览
    /// </summary>
    /// <returns></returns>
    public string GetJson()
    {
        // Builds {"root":[guide, length, objects...]}; with one target this is
        // {"root":[{guide},{length},{target}]}, the form LoadJson reads back.
        string json = "";
        json += "{" + GuideToJson() + "},";
        json += "{" + LengthToJson() + "},";
        for (int i = 0; i < Lis_TagerData.Count; i++)
        {
            switch (Lis_TagerData[i].eTagerType)
            {
                case TagerType.GoldTarget:
                    json += "{" + Lis_TagerData[i].sEditGoldTarget.ToJson() + "},";
                    break;
                case TagerType.Target:
                    json += "{" + Lis_TagerData[i].sEditTarget.ToJson() + "},";
                    break;
                case TagerType.Obstacle:
                    json += "{" + Lis_TagerData[i].sEditObstacle.ToJson() + "},";
                    break;
                case TagerType.Boss:
                    json += "{" + Lis_TagerData[i].sEditBoss.ToJson() + "},";
                    break;
            }
        }
        if (json.Length == 0) return json;
        // Each piece ends with a comma, so the last one is removed before the list is wrapped.
        if (json[json.Length - 1] == ',')
        {
            json = json.Remove(json.Length - 1);
        }
       
        json = "{\"root\":[%content%]}".Replace("%content%", json);
        Debug.Log(json);
        return json;
    }
    #endregion

    /// <summary>
    /// Toggled by Btn_Adaptive, hidden during a preview and when the editor closes.
    /// </summary>
    private GameObject Adaptive;
    RectTransform mEdit;

    /// <summary>
    /// Its Speed comes from the moveSpeed field.
    /// </summary>
    EditFixation3D sEditFixation3D;
    /// <summary>
    /// The three ratios saved as Edit_Length; they start at 0 until typed or loaded.
    /// </summary>
    float olength, tlength, slength;
    /// <summary>
    /// Set only while a preview is open; OnEndPreview destroys it and clears the reference.
    /// </summary>
    EditPreview sEditPreview;
}
