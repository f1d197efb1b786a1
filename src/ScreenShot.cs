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
			// Files are named by date and time to the millisecond, so a later capture keeps the earlier ones.
			ScreenCapture.CaptureScreenshot(Application.streamingAssetsPath + "/"+now.ToString("yyyy-MM-dd-HH-mm-ss-fff")+".png");
			Debug.Log("save! "+now.ToString("yyyy-MM-dd-HH-mm-ss-fff")+".png");
		}
	}
}
