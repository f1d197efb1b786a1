/*
 * Turns pointer input into a click with feedback. A press fades the CanvasGroup alpha to 0.3 and
 * gives a light haptic tap, and a release restores the alpha to 1. A click fires on pointer up
 * only while the button is still touched. Dragging off the pressed object untouches it, so a
 * release elsewhere does nothing, and dragging back touches it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class CustomButton : MonoBehaviour,
	IPointerDownHandler, IPointerUpHandler,
	IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public System.Action onClick;
	public bool NeedClickUpSound=true;
	/// <summary>
	/// Created in Start if the object has none; Touch and Untouch tween its alpha.
	/// </summary>
	CanvasGroup mCanvasGroup;
	bool mTouched = false;
	
	protected virtual void Start()
	{
		mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
		if (!mCanvasGroup)
		{
			mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}
	
	void OnEnable()
	{
		// Untouch acts only when mTouched is set, so enabling a button that is not pressed starts
		// no tween.
		Untouch();
	}
	
	void Touch()
	{
		if (!mTouched) 
		{
			// Killing by the CanvasGroup id stops any running fade first, so the two fades never
			// overlap; SetUpdate(true) keeps the fade running while the time scale is zero.
			DOTween.Kill(mCanvasGroup);
			DOTween.To(()=> mCanvasGroup.alpha, a=> mCanvasGroup.alpha= a, 0.3f, 0.1f).SetUpdate(true).SetEase(Ease.Linear).SetId(mCanvasGroup);
			GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
			mTouched = true;
		}
	}
	
	void Untouch()
	{
		if (mTouched) 
		{
			DOTween.Kill(mCanvasGroup);
			DOTween.To(()=> mCanvasGroup.alpha, a=> mCanvasGroup.alpha= a, 1, 0.1f).SetUpdate(true).SetEase(Ease.Linear).SetId(mCanvasGroup);
			mTouched = false;
		}
	}
	
	/// <summary>
	/// Walks up from the object under the pointer and returns true if that object or any ancestor
	/// is the object that got the press.
	/// </summary>
	private bool IsInButton(PointerEventData eventData)
	{
		var go = eventData.pointerEnter;
		while (go)
		{
			if (go == eventData.pointerPress)
				return true;
            
			if (go.transform.parent)
                go = go.transform.parent.gameObject;
            else
                return false;
		}
		return false;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (IsInButton(eventData))
		{
			Touch();
			return;
		}
        
		Untouch();
	}
	
	public void OnEndDrag(PointerEventData eventData)
	{
	}
    
	public void OnPointerDown(PointerEventData eventData)
	{
		Touch();
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		if (mTouched)
		{
			if (onClick != null)
				onClick();
			if (NeedClickUpSound)
			{
				SampleSound2D.PlayEffect("2001");
			}
			GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Medium);
			
		}

		Untouch();
	}
}
