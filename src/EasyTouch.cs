/*
 * Joystick widget built on EffectWidget. During Awake it finds the Canvas and subscribes its drag
 * handlers to the required UGUIEvent. When a drag begins, it records the pointer position in the
 * local space of this object's parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UGUIEvent))]
public class EasyTouch : EffectWidget {

    public RectTransform Rect_Area;//范围
    public RectTransform Rect_Rocker;//摇杆
    private Canvas TheCanvas;
    private UGUIEvent sUGUIEvent;

    private Vector2 StartPos;

    protected override void SuperOnStart() {
    }

    protected override void SuperOnAwake() {
        InitUI();
    }

    void InitUI() {
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        sUGUIEvent = this.gameObject.GetComponent<UGUIEvent>();
        sUGUIEvent.onBeginDrag += BeginDragUI;
        sUGUIEvent.onDrag += DragUI;
        sUGUIEvent.onEndDrag += EndDragUI;
    }

    void BeginDragUI(PointerEventData t) {
        Debug.LogError(t.position);
        StartPos = PositionConvert(this.transform, t.position);
    }

    void DragUI(PointerEventData t) {
        Debug.LogError(t.position);
    }

    void EndDragUI(PointerEventData t) {
        Debug.LogError(t.position);
    }


    /// <summary>
    /// Converts a screen point into the parent RectTransform's local space using the canvas's
    /// worldCamera, so tran must have a parent that carries a RectTransform.
    /// </summary>
    public Vector2 PositionConvert(Transform tran, Vector2 pos) {
        Vector2 bvec2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), pos, this.TheCanvas.worldCamera, out bvec2);
        return bvec2;
    }
}
