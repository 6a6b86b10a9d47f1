using UnityEngine;

public class CameraQualitySettings : MonoBehaviour
{
	public bool checkForTestSlowDevice;

	//Awake is always called before any Start functions
	void Awake()
	{
		//Check the settings to see if this is a slow device
		if(IsDevideSlow() == true){
			// Far distance is in world units.
			GetComponent<Camera>().farClipPlane = 1200;
		}
		
		// Frame cap applies app-wide, slow device or not.
		Application.targetFrameRate = 30;
	}
	
	bool IsDevideSlow() {
		return checkForTestSlowDevice;
	}
}
