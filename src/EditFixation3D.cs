using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer layer over the editor's 3D view. A press picks the object under the pointer, a drag
/// moves it in x and y, and a release reports the object under the pointer (null over empty
/// space) for selection.
/// </summary>
public class EditFixation3D : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// The object under the pointer when it is released, or null.
    /// </summary>
    public ED_1Param<GameObject> ED_OnMoustUp;

    // World units the dragged object moves per pixel of pointer movement.
    private float mSpeed = 0.01f;
    private GameObject mDragObj;

    /// <summary>
    /// Drag speed, from the editor's moveSpeed field.
    /// </summary>
    public float Speed
    {
        set { mSpeed = value; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        mDragObj = Pick(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (mDragObj)
        {
            // The editor's objects keep x and y; their z is set from each object's depth.
            mDragObj.transform.position = mDragObj.transform.position + new Vector3(eventData.delta.x, eventData.delta.y, 0) * mSpeed;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mDragObj = null;
        if (ED_OnMoustUp != null)
        {
            ED_OnMoustUp(Pick(eventData.position));
        }
    }

    /// <summary>
    /// The object whose collider is under the screen point, or null.
    /// </summary>
    private GameObject Pick(Vector2 screenPos)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
        {
            return hit.collider.gameObject;
        }
        return null;
    }
}
