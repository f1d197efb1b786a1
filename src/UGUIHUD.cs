/*
 * Keeps a UI element over a target in the world. Each FixedUpdate it shows or hides its own
 * children to match whether the target is active. When the target is active, it maps the target's
 * world position through the main camera to viewport coordinates and scales them by the canvas
 * size to get an anchored position.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// UI架设  需继承EffectWidget类
/// </summary>
public class UGUIHUD : EffectWidget
{
    public Transform Tager;

    private RectTransform Rect_HUDUI;
    private RectTransform sCanvas;
    private Vector2 ObjPos;
    protected override void SuperOnAwake()
    {
        Rect_HUDUI = this.gameObject.GetComponent<RectTransform>();
        // The canvas is found by the name "Canvas", and its size is used for scaling.
        sCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
    }
    protected override void SuperOnStart()
    {

    }
    void FixedUpdate()
    {
        if (Tager && Rect_HUDUI)
        {
            // The children are hidden while the target is inactive and shown again when it returns.
            for (int i = 0, imax = this.transform.childCount; i < imax; i++)
            {
                this.transform.GetChild(i).gameObject.SetActive(Tager.gameObject.activeSelf);
            }
            if (!Tager.gameObject.activeSelf)
            {
                return;
            }

            HUDFollow(Tager);
        }
    }
    /// <summary>
    /// HUDUI表现层跟随坐标转换
    /// </summary>
    /// <param name="tran"></param>
    public void HUDFollow(Transform tran)
    {
        // On a 1080x1920 canvas, a viewport point of (0.5,0.25) gives (540,480). That offset is
        // measured from the anchor, so it sits over the target when the anchor is at the
        // bottom-left of a parent that covers the canvas.
        ObjPos = Camera.main.WorldToViewportPoint(Tager.position);
        ObjPos.x = sCanvas.sizeDelta.x * ObjPos.x;
        ObjPos.y = sCanvas.sizeDelta.y * ObjPos.y;
        this.Rect_HUDUI.anchoredPosition = ObjPos;
    }

}
