/*
 * Shows the skin list in a ListScrollRect, which is built from a hidden template item.
 * SuperOnStart subscribes UpdateItemInfo to ED_UpdateItem before it hands the skin count and
 * InstantiateItem to ListViewTranCount. Each created item is stored by its model index, so later
 * updates can give it the skin at the requested data index. A selection in any item passes the key
 * to ED_OnClickSelectSkin and then refreshes the list.
 */
using MTFrame.MTEvent;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkinPanel : EffectWidget
{
    #region 字段

    /// <summary>
    /// 当选中皮肤时的回调
    /// </summary>
    public ED_Void_S ED_OnClickSelectSkin;
    /// <summary>
    /// 当按下关闭按钮时
    /// </summary>
    public ED_Void ED_OnClickClose;

    #endregion 字段
    #region 实体

    CommodityItem Model_Commodity;

    #endregion 实体

    /// <summary>
    /// 游戏皮肤模板
    /// </summary>
    public List<SkinTemplate> lis_SkinTemplate = new List<SkinTemplate>();

    #region 方法

    ListScrollRect sListScrollRect;
 
    #region 基础方法
    protected override void SuperOnAwake()
    {
        MTUtils.FindComponent<Button>(this.gameObject, "btn_close").onClick.AddListener(OnClickClose);
        Model_Commodity = MTUtils.FindComponent<CommodityItem>(this.gameObject, "commodity");
        sListScrollRect = MTUtils.FindComponent<ListScrollRect>(this.gameObject, "Content");
        MTUtils.FindComponent<Image>(Model_Commodity.gameObject, "new").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, StringTemplate.Tem("@1005").text);

        // The template is hidden because it is only used as the source for copies.
        Model_Commodity.gameObject.SetActive(false);
    }

    protected override void SuperOnStart()
    {
        lis_SkinTemplate = SkinTemplate.Lis();
        sListScrollRect.ED_UpdateItem += UpdateItemInfo;
        sListScrollRect.ListViewTranCount(lis_SkinTemplate.Count, InstantiateItem);
    }
    #endregion 基础方法
    #region UnityEvent
    /// <summary>
    /// 关闭面板
    /// </summary>
    private void OnClickClose()
    {
        ED_OnClickClose?.Invoke();
    }
    #endregion UnityEvent

    #region 事件回调
    /// <summary>
    /// 创建条目
    /// </summary>
    /// <param name="modelIndex"></param>
    /// <param name="dataIndex"></param>
    /// <returns></returns>
    private Transform InstantiateItem(int modelIndex, int dataIndex)
    {
        // The copy is made under the list's own transform, not under the template's parent.
        CommodityItem item = GameObject.Instantiate(Model_Commodity, sListScrollRect.transform);
        item.ED_OnClickSelect = OnSelectSkin;
        item.name = "PlayerRank_" + dataIndex;
        // Dictionary.Add throws if the same model index is created twice.
        mDic_CommodityItem.Add(modelIndex, item);
        return item.transform;
    }
    /// <summary>
    /// 更新条目信息
    /// </summary>
    /// <param name="modelIndex"></param>
    /// <param name="dataIndex"></param>
    private void UpdateItemInfo(int modelIndex, int dataIndex)
    {
        // Updates are skipped for model indices that have no created item, and for data indices
        // past the end of the skin list.
        if (mDic_CommodityItem.ContainsKey(modelIndex))
        {
            if (lis_SkinTemplate.Count > dataIndex)
            {
                mDic_CommodityItem[modelIndex].SetSkinData = lis_SkinTemplate[dataIndex];
            }
        }
    }
    Dictionary<int, CommodityItem> mDic_CommodityItem = new Dictionary<int, CommodityItem>();
    /// <summary>
    /// 当选中了皮肤窗口
    /// </summary>
    private void OnSelectSkin(string key)
    {
        ED_OnClickSelectSkin?.Invoke(key);
        // The refresh runs after the listener has handled the key, so the shown entries are
        // updated once the selection has been made.
        sListScrollRect.UpdateShow();
    }

    #endregion 事件回调
    #endregion 方法
}
