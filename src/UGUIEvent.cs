/*
 * Re-exposes every EventTrigger handler as a C# event. Each override first calls the base method,
 * so entries set up on the EventTrigger in the Inspector still run, and then raises the matching
 * event if anything has subscribed. Because EventTrigger implements every event interface, this
 * object catches drag and scroll events itself instead of passing them up to parents such as a
 * ScrollRect. UGUIDrag is built on these events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UGUI触发事件类
/// </summary>
public class UGUIEvent : EventTrigger
{
    /// <summary>
    /// A single-parameter delegate shared by all the events, typed by the kind of event data.
    /// </summary>
    public delegate void EventParam<T>(T t);
    public event EventParam<PointerEventData> onBeginDrag;
    public event EventParam<BaseEventData> onCancel;
    public event EventParam<BaseEventData> onDeselect;
    public event EventParam<PointerEventData> onDrag;
    public event EventParam<PointerEventData> onDrop;
    public event EventParam<PointerEventData> onEndDrag;
    public event EventParam<PointerEventData> onInitializePotentialDrag;
    public event EventParam<AxisEventData> onMove;
    public event EventParam<PointerEventData> onPointerClick;
    public event EventParam<PointerEventData> onPointerDown;
    public event EventParam<PointerEventData> onPointerEnter;
    public event EventParam<PointerEventData> onPointerExit;
    public event EventParam<PointerEventData> onPointerUp;
    public event EventParam<PointerEventData> onScroll;
    public event EventParam<BaseEventData> onSelect;
    public event EventParam<BaseEventData> onSubmit;
    public event EventParam<BaseEventData> onUpdateSelected;
    /// <summary>
    /// 开始检测到拖动
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (onBeginDrag != null)
        {
            onBeginDrag(eventData);
        }
    }
    /// <summary>
    /// Sent by the EventSystem when the cancel input is pressed while this object is selected.
    /// </summary>
    public override void OnCancel(BaseEventData eventData)
    {
        base.OnCancel(eventData);
        if (onCancel != null)
        {
            onCancel(eventData);
        }
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null)
        {
            onDeselect(eventData);
        }
    }
    /// <summary>
    /// 拖动进行时
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (onDrag != null)
        {
            onDrag(eventData);
        }
    }
    /// <summary>
    /// Raised on the object under the pointer when a drag ends over it, not on the object being
    /// dragged.
    /// </summary>
    public override void OnDrop(PointerEventData eventData)
    {
        base.OnDrop(eventData);
        if (onDrop != null)
        {
            onDrop(eventData);
        }
    }
    /// <summary>
    /// Fires on the dragged object when a drag that actually began is released.
    /// </summary>
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (onEndDrag != null)
        {
            onEndDrag(eventData);
        }
    }
    /// <summary>
    /// 检测到拖动
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        base.OnInitializePotentialDrag(eventData);
        if (onInitializePotentialDrag != null)
        {
            onInitializePotentialDrag(eventData);
        }
    }
    /// <summary>
    /// Navigation input such as arrow keys, sent while this object is selected.
    /// </summary>
    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        if (onMove != null)
        {
            onMove(eventData);
        }
    }
    /// <summary>
    /// Unity sends this only when press and release happen on the same object.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (onPointerClick != null)
        {
            onPointerClick(eventData);
        }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (onPointerEnter != null)
        {
            onPointerEnter(eventData);
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onPointerExit != null)
        {
            onPointerExit(eventData);
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (onPointerUp != null)
        {
            onPointerUp(eventData);
        }
    }
    /// <summary>
    /// Scroll wheel input is caught here and does not reach parent objects.
    /// </summary>
    public override void OnScroll(PointerEventData eventData)
    {
        base.OnScroll(eventData);
        if (onScroll != null)
        {
            onScroll(eventData);
        }
    }
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (onSelect != null)
        {
            onSelect(eventData);
        }
    }
    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if (onSubmit != null)
        {
            onSubmit(eventData);
        }
    }
    /// <summary>
    /// Sent every frame while this object is selected.
    /// </summary>
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        base.OnUpdateSelected(eventData);
        if (onUpdateSelected != null)
        {
            onUpdateSelected(eventData);
        }
    }
}
