/*
 * Runs on Awake, in edit mode too, to scale a world-space canvas and set its camera's orthographic
 * size so that at least MinWidth by MinHeight canvas units are visible. It then sizes the canvas
 * rect to the visible area, rounded to whole units.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CanvasScalerAdjust : MonoBehaviour {

	public float Scale = 0.01f;
	public  float MinWidth = 768f;
	public float MinHeight = 1280f;
	void ResetCamera()
	{
		Camera cam = GetComponent<Canvas>().worldCamera;
		transform.localScale = Vector3.one * Scale;
		Vector2 rt = cam.ViewportToWorldPoint(new Vector2(1, 1)) - cam.ViewportToWorldPoint(new Vector2(0, 0));
		// rt is now the visible size in canvas units per unit of orthographic size; taking the
		// larger of the two sizes keeps both minimums on screen.
		rt /= cam.orthographicSize * Scale;
		cam.orthographicSize = Mathf.Max(MinWidth / rt.x, MinHeight / rt.y);
		
		rt = cam.ViewportToWorldPoint(new Vector2(1, 1)) - cam.ViewportToWorldPoint(new Vector2(0, 0));
		rt /= Scale;
		rt.x = (int)(rt.x + 0.5f);
		rt.y = (int)(rt.y + 0.5f);
		GetComponent<RectTransform>().sizeDelta = rt;
	}

	void Awake ()
	{
		ResetCamera();
	}
}
