/*
 * Shows every map level in a scrolling list, lets the user choose a root folder, appends levels
 * ten at a time and opens the level editor for a clicked row. The root folder is saved in
 * PlayerPrefs under "Edit_MapConfigPath", and the number of appended levels under
 * "Edit_MapConfigAddCount". Awake replays that count through NewMapConfig, so appended levels come
 * back after a restart. The static MapConfig and MapBrief folders are derived from the root and
 * handed to the editor panel that SelectLevel creates; CloseMapEditor destroys that panel and
 * shows the list again.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditMapLis : MonoBehaviour
{
    private EditMapEditor sEditMapEditor;
    /// <summary>
    /// Count of levels appended after the template list; persisted and replayed in Awake.
    /// </summary>
    int AddMapConfig = 0;
    ScrollRect mScrollRect;
    ListScrollRect mListView;
    RectTransform mContent;
    RectTransform mGardeModel;
    RectTransform mGroupTitle;
    InputField input;
    string path;
    /// <summary>
    /// Both stay empty until a root folder is known, and SelectLevel refuses to open the editor
    /// while either is empty.
    /// </summary>
    public static string MapConfig = "";
    public static string MapBrief = "";
    /// <summary>
    /// Levels added per button press, and also how far back from the end ContentToMaxMap scrolls.
    /// </summary>
    int mGroupItemCount = 10;
    /// <summary>
    /// Row object per model index, so UpdateItemInfo can rewrite a reused row; Add throws if a
    /// model index is created twice.
    /// </summary>
    Dictionary<int, RectTransform> mDic_MapGarde = new Dictionary<int, RectTransform>();
    List<MapTemplate> lis_MapTemplate = new List<MapTemplate>();

    void Awake()
    {
        lis_MapTemplate = MapTemplate.Lis();
        input = MTUtils.FindComponent<InputField>(this.gameObject, "InputPath");
        input.onEndEdit.AddListener(OnEndEditPath);
        path = PlayerPrefs.GetString("Edit_MapConfigPath", "");

        // A saved root R gives R/MapConfig/ and R/MapBrief/.
        if (path != "")
        {
            MapConfig = path + "/MapConfig/";
            MapBrief = path + "/MapBrief/";
            input.text = path;
        }

        MTUtils.FindComponent<Button>(this.gameObject, "btn_update").onClick.AddListener(OnClickAddOneLevel);
        mScrollRect = MTUtils.FindComponent<ScrollRect>(this.gameObject, "Scroll View");
        mListView = MTUtils.FindComponent<ListScrollRect>(this.gameObject, "Content");
        mContent = MTUtils.FindComponent<RectTransform>(this.gameObject, "Content");
        mGroupTitle = MTUtils.FindComponent<RectTransform>(this.gameObject, "GroupTitle");
        mGardeModel = MTUtils.FindComponent<RectTransform>(this.gameObject, "GardeModel");

        lis_MapTemplate = MapTemplate.Lis();

        // Null entries are dropped before NewMapConfig reads the last entry, which must exist
        // because it indexes Count - 1.
        lis_MapTemplate.RemoveAll(item => item.IsNull);

        AddMapConfig = PlayerPrefs.GetInt("Edit_MapConfigAddCount" , 0);

        for (int i = 0; i < AddMapConfig; i++)
        {
            NewMapConfig();
        }

        mListView.ED_UpdateItem += UpdateItemInfo;
        // Sets the row count and uses InstantiateItem to build each row from mGardeModel.
        mListView.ListViewTranCount(lis_MapTemplate.Count, InstantiateItem);

        // Refreshes the list a tenth of a second after Awake, in addition to the refresh Unity
        // runs when the object is enabled.
        this.Invoke("OnEnable" , 0.1f);
    }

    /// <summary>
    /// With 30 levels, a press makes 40 and scrolls to index 30, the first new level; the count is
    /// saved after each single addition.
    /// </summary>
    void OnClickAddOneLevel()
    {
        for (int i = 0; i < mGroupItemCount; i++)
        {
            AddMapConfig++;

            PlayerPrefs.SetInt("Edit_MapConfigAddCount", AddMapConfig);

            PlayerPrefs.Save();

            NewMapConfig();
        }

        mListView.ListViewTranCount(lis_MapTemplate.Count);

        mListView.UpdateShow();

        ContentToMaxMap(lis_MapTemplate.Count - mGroupItemCount);
    }

    /// <summary>
    /// Builds the successor of the last level: last key "25" with MapIndex 25 gives key "26",
    /// MapIndex 26 and name "level_26"; a key that is not an integer makes int.Parse throw.
    /// </summary>
    void NewMapConfig()
    {
        MapTemplate mapTemplate = lis_MapTemplate[lis_MapTemplate.Count - 1];
        MapTemplate tempMapTemplate = new MapTemplate();

        int index = int.Parse(mapTemplate.key) + 1;

        tempMapTemplate.key = index + "";
        tempMapTemplate.MapIndex = mapTemplate.MapIndex + 1;
        tempMapTemplate.MapConfigName = "level_" + index;
        tempMapTemplate.IsNull = false;
        lis_MapTemplate.Add(tempMapTemplate);
    }

    void OnEnable()
    {
        mListView.UpdateShow();
    }
    
    /// <summary>
    /// Tweens the content's y over one second with cubic easing, then refreshes the rows that are
    /// now in view.
    /// </summary>
    void ContentToMaxMap(int count)
    {
        float H = mContent.rect.height;
        float SH = mScrollRect.GetComponent<RectTransform>().rect.height;

        float y = mListView.GetAnchoredPositionByDataIndex(count).y;
        // Content is moved by the negated item y, so an item at y = -500 puts the content at 500.
        y = -y;
        DOTween.To(() => {
            return mContent.anchoredPosition.y;
        },
       x => {
           mContent.anchoredPosition = new Vector2(mContent.anchoredPosition.x, x);
       }, y, 1.0f).SetEase(Ease.InOutCubic)
       .OnComplete(() =>
       {
           mListView.UpdateShow();
       });
    }

    /// <summary>        
    /// 参数表示 ：当item创建时的model的索引<br/>     
    /// 如果你的显示条目的模板有多个，将model的索引保存下来好来区分不同的item类别，<br/> 
    /// 负责显示的物体转成Transform然后返回 <br/>   
    /// </summary> 
    /// <returns>The item.</returns> 
    Transform InstantiateItem(int modelIndex, int dataIndex)
    {
        MapTemplate tempMapTemplate = null;

        // A dataIndex past the end leaves tempMapTemplate null; the row is still created and
        // registered, but without text or a click handler.
        try
        {
            tempMapTemplate = lis_MapTemplate[dataIndex];
        }
        catch (Exception)
        {

        }

        RectTransform go = GameObject.Instantiate(mGardeModel, mListView.transform);
        go.gameObject.SetActive(true);

        if (tempMapTemplate != null)
        {
            MTUtils.FindComponent<Text>(go.gameObject, "Text").text = tempMapTemplate.key;
            MTUtils.FindComponent<Button>(go.gameObject, "Text").onClick.AddListener(() =>
            {
                // The template is looked up by dataIndex when the click happens, not when the row
                // is built.
                this.SelectLevel(lis_MapTemplate[dataIndex]);
            });
        }

        mDic_MapGarde.Add(modelIndex, go);
        return go.transform;
    }

    /// <summary>
    /// 更新每个item的信息,负责渲染的时候用<br/>
    /// 参数 ：当一个item更新时会调用这个函数 <br/>
    /// modelIndex 这个item所用的model的索引 <br/>
    /// dataIndex  这个item所对应的数据的索引 <br/>
    /// </summary>
    void UpdateItemInfo(int modelIndex, int dataIndex)
    {
        // Runs when the list view shows a reused row for other data; the listeners are cleared
        // first so that clicks don't also fire handlers for the row's earlier data.
        if (mDic_MapGarde.ContainsKey(modelIndex) && lis_MapTemplate.Count > dataIndex)
        {
            MTUtils.FindComponent<Text>(mDic_MapGarde[modelIndex].gameObject, "Text").text = lis_MapTemplate[dataIndex].key;
            MTUtils.FindComponent<Button>(mDic_MapGarde[modelIndex].gameObject, "Text").onClick.RemoveAllListeners();
            MTUtils.FindComponent<Button>(mDic_MapGarde[modelIndex].gameObject, "Text").onClick.AddListener(() =>
            {
                this.SelectLevel(lis_MapTemplate[dataIndex]);
            });
        }
    }

    void SelectLevel(MapTemplate temp)
    {
        // Opens the editor under "Canvas" with the chosen template, both folders and
        // CloseMapEditor as its close callback, then hides this list.
        if (MapConfig == "" || MapBrief == "")
        {
            Debug.LogError("请输入路径");
            return;
        }

        sEditMapEditor = PanelManager.Create<EditMapEditor>("UI/Prefabs/Edit/Edit_MapEditor", GameObject.Find("Canvas"), (panel) =>
        {
            panel.mMapTemplate = temp;
            panel.Event_CloseMapEditor = this.CloseMapEditor;
            panel.MapConfig = MapConfig;
            panel.MapBrief = MapBrief;
        });

        this.gameObject.SetActive(false);
    }

    void OnEndEditPath(string arg0)
    {
        // Empty input restores the field to the path read in Awake and leaves both folders
        // unchanged.
        if (arg0 == "")
        {
            input.text = path;
            Debug.LogError("请输入有效路径");
            return;
        }

        MapConfig = arg0 + "/MapConfig/";
        MapBrief = arg0 + "/MapBrief/";

        // Both folder paths go to ResourceManager.CreateFile; the root is then saved and the list
        // refreshed.
        ResourceManager.CreateFile(MapConfig);
        ResourceManager.CreateFile(MapBrief);

        PlayerPrefs.SetString("Edit_MapConfigPath", arg0);
        PlayerPrefs.Save();

        this.OnEnable();
    }

    /// <summary>
    /// Reverses SelectLevel: destroys the editor panel, clears the reference and shows the list
    /// again.
    /// </summary>
    void CloseMapEditor()
    {
        sEditMapEditor.DirectDestroy();
        sEditMapEditor = null;
        this.gameObject.SetActive(true);
    }
}
