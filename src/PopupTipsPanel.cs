using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message under the Canvas that pops up and removes itself.
/// </summary>
public class PopupTipsPanel : EffectWidget
{
    private const string sPath = "UI/Prefabs/PopupTipsPanel";
    // Seconds the tip stays before it is destroyed.
    private const float sShowTime = 1.5f;

    private Text tx_tips;

    public static void PopupTips(string text)
    {
        PopupTipsPanel panel = PanelManager.Create<PopupTipsPanel>(sPath, GameObject.Find("Canvas"), (PopupTipsPanel p) =>
        {
            p.tx_tips.text = text;
        });
        panel.Popup<PopupTipsPanel>();
        panel.Invoke("DirectDestroy", sShowTime);
    }

    protected override void SuperOnAwake()
    {
        tx_tips = this.gameObject.GetComponentInChildren<Text>();
    }

    protected override void SuperOnStart()
    {
    }
}
