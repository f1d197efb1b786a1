using UnityEngine;
public class ScreenShot : MonoBehaviour {

	int index=1;
	int preindex=1;
	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.S))
		{
			System.DateTime now = System.DateTime.Now.ToLocalTime();
			// Files are named by time of day only, so captures in the same second overwrite each
			// other.
			ScreenCapture.CaptureScreenshot(Application.streamingAssetsPath + "/"+now.ToString("HH-mm-ss")+".png");
			Debug.Log("save! "+now.ToString("HH-mm-ss")+".png");
		}
	}
}
