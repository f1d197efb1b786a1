/*
 * Shows the player's gold and opens the skin shop. Create instantiates the prefab under a parent,
 * Start polls GameArchives.GoldCount into the label every 0.1 s, and the gold button builds a
 * SkinPanel on the object named Canvas and passes it to EventOpenShop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GoldPanel : MonoBehaviour
{
    public ED_1Param<SkinPanel> EventOpenShop;
    /// <summary>
    /// Write-only; shows or hides the gold button itself and leaves isInteractable as it is.
    /// </summary>
    public bool Interactable
    {
        set
        {
            Btn_Gold.gameObject.SetActive(value);
        }
    }
    Text lb_goldcount;
    Button Btn_Gold;
    bool isInteractable = true;
    public static GoldPanel Create(GameObject parent)
    {
        return MTUtils.InstantiateDump("UI/Prefabs/GoldPanel", parent).GetComponent<GoldPanel>();
    }
    void Awake()
    {
        lb_goldcount = MTUtils.FindComponent<Text>(gameObject, "lb_goldcount");
        Btn_Gold = MTUtils.FindComponent<Button>(gameObject, "btn_gold");
        Btn_Gold.onClick.AddListener(OpenShop);
    }
    void Start()
    {
        InvokeRepeating("UpdateStarCount", 0, 0.1f);
    }

    void UpdateStarCount()
    {
        lb_goldcount.text = GameArchives.GoldCount.ToString();
    }
    private void OpenShop()
    {
        if(isInteractable)
        {
            SkinPanel skinPanel = PanelManager.Create<SkinPanel>("UI/Prefabs/SkinPanel", GameObject.Find("Canvas"), null, PanelManager.CloseType.None, 0.9f, Ease.InOutSine, null, 0f);
            EventOpenShop?.Invoke(skinPanel);
        }
    }
}
