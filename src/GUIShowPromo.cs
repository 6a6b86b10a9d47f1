/*
 * Draws an immediate-mode button a tenth of the screen tall; pressing it logs and asks AdManager
 * for the full-screen "CROSS_PROMO" placement.
 */
using UnityEngine;

public class GUIShowPromo : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	void OnGUI()
	{
		if(GUILayout.Button("Show Promo", GUILayout.Height(Screen.height/10f)))
		{
			Debug.Log("SHOW PROMO");
			AdManager.ShowFullScreen("CROSS_PROMO");
		}
	}
}
