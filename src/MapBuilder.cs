using MTFrame.MTEvent;
using UnityEngine;

/// <summary>
/// Holds level data for the editor; its lifecycle hooks do nothing.
/// </summary>
public class MapBuilder : EffectWidget
{
    /// <summary>
    /// 地图模板
    /// </summary>
    public MapTemplate mMapTemplate;
    /// <summary>
    /// 编辑器数据
    /// </summary>
    public string mEditJson;
    /// <summary>
    /// 关闭预览的回调
    /// </summary>
    public ED_Void ED_Closepreview;
    /// <summary>
    /// 是否是编辑
    /// </summary>
    public bool IsEdit = false;
    public ED_Void ED_CloseHomePanel;

    protected override void SuperOnAwake()
    {
    }

    protected override void SuperOnStart()
    {
    }
}
