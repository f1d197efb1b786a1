/*
 * Drags a RectTransform with the pointer, using events from the UGUIEvent component that it
 * requires. Start subscribes to that component. Each drag step moves anchoredPosition by the
 * change in pointer position, measured in the parent's local space, and the optional delegates get
 * the same converted positions. The canvas used for this conversion is found by the name "Canvas"
 * and kept in a static field that all instances share.
 */
using UnityEngine;
using UnityEngine.EventSystems;
/// <summary>
/// UGUI组件拖动功能
/// </summary>
[RequireComponent(typeof(UGUIEvent))]
public class UGUIDrag : MonoBehaviour
{
    private static Canvas TheCanvas;                //UI搜到总画布
    public bool isCanDrag = true;                   //是否允许拖动

    private RectTransform RectSelf;
    private UGUIEvent UIDrag;
    public ED_2Param<RectTransform,Vector2> Event_PointerDown;
    public ED_2Param<RectTransform, Vector2> Event_BeginDraging;
    public ED_2Param<RectTransform, Vector2> Event_Draging;
    public ED_3Param<RectTransform, Vector2,Vector2> Event_Draging3Param;
    public ED_2Param<RectTransform, Vector2> Event_DragEnd;
    public ED_1Param<RectTransform> Event_Click;
    Vector2 DownPos;        //点击按下位置
    Vector2 StartPos;
    void Start()
    {
        // Static, so each instance's Start overwrites the same canvas reference.
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        RectSelf = this.gameObject.GetComponent<RectTransform>();

        UIDrag = this.gameObject.GetComponent<UGUIEvent>();
        UIDrag.onBeginDrag += BeginDragUI;
        UIDrag.onDrag += DragUI;
        // The end delegate is tied to pointer up, so it also fires on a plain tap with no drag.
        UIDrag.onPointerUp += EndDragUI;

        UIDrag.onPointerDown += PointerDown;
        UIDrag.onPointerClick += PointerClick;
    }
    void PointerDown(PointerEventData t)
    {
        DownPos = t.position;
        if(Event_PointerDown != null)
        {
            Event_PointerDown(RectSelf, PositionConvert(this.transform, t.position));
        }
    }
    void PointerClick(PointerEventData t)
    {
        // A click counts only when the release position equals the press position exactly, so any
        // movement cancels it.
        if (t.position == DownPos)
        {
            if(Event_Click != null)
            {
                Event_Click(RectSelf);
            }
        }
    }
    void BeginDragUI(PointerEventData t)
    {
        StartPos = PositionConvert(this.transform, t.position);
        if(Event_BeginDraging != null)
        {
            Event_BeginDraging(RectSelf, PositionConvert(this.transform, t.position));
        }
    }
    void DragUI(PointerEventData t)
    {
        // For example, if the last local position was (10,0) and the pointer is now at (14,3), the
        // element moves by (4,3).
        Vector2 dis = PositionConvert(this.transform, t.position) - StartPos;
        StartPos = PositionConvert(this.transform, t.position);

        // When dragging is off, the delegates still receive positions, but the element stays in
        // place.
        if (isCanDrag)
        {
            RectSelf.anchoredPosition += dis;
        }
        if(Event_Draging3Param != null)
        {
            Event_Draging3Param(RectSelf, PositionConvert(this.transform, t.position), dis);
        }

        if (Event_Draging != null)
        {
            Event_Draging(RectSelf, PositionConvert(this.transform, t.position));
        }
    }
    void EndDragUI(PointerEventData t)
    {
        if (Event_DragEnd != null)
        {
            Event_DragEnd(RectSelf, PositionConvert(this.transform, t.position));
        }
    }

    public static Vector2 PositionConvert(Transform tran,Vector2 pos)
    {
        if (!TheCanvas)
        {
            TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        }
        Vector2 ChangeXY;
        // Positions are turned into the parent's local space. The canvas camera is null on an
        // overlay canvas, which this conversion accepts.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), pos, TheCanvas.worldCamera, out ChangeXY);
        return ChangeXY;
    }
}
