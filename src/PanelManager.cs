using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens panels: loads the prefab under a parent, hands the panel to onCreate before its Start,
/// then plays the entry transition.
/// </summary>
public static class PanelManager
{
    /// <summary>
    /// How a panel enters.
    /// </summary>
    public enum CloseType
    {
        None,   // shown as it is
        FadeIn, // EffectWidget.FadeIn
    }

    /// <summary>
    /// onCreate runs at once, after the panel's Awake and before its Start (next frame), so the
    /// fields it sets are there when SuperOnStart reads them. onShown runs when the entry ends.
    /// </summary>
    public static T Create<T>(string path, GameObject parent, ED_1Param<T> onCreate = null, CloseType closeType = CloseType.None, float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> onShown = null, float delay = 0) where T : EffectWidget
    {
        GameObject obj = MTUtils.InstantiateDump(path, parent);
        T panel = obj.GetComponent<T>();
        // The TouchPanel prefab is also opened as EditTouchPanel (EditPreview), so a panel class
        // the prefab lacks is added to it.
        if (panel == null)
        {
            panel = obj.AddComponent<T>();
        }
        if (onCreate != null)
        {
            onCreate(panel);
        }
        switch (closeType)
        {
            case CloseType.FadeIn:
                panel.FadeIn<T>(duration, ease, onShown, delay);
                break;
            default:
                if (onShown != null)
                {
                    onShown(panel);
                }
                break;
        }
        return panel;
    }
}
