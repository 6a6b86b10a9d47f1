/*
 * Draws a test button that requests a LeadBolt ad, laying buttons out in a screen-width grid.
 */
using UnityEngine;

public class LeadBoltTestScript : MonoBehaviour {
		
	float buttonLeft = 0; 
	float buttonTop = 0;
	int buttonCount = 0;
	float buttonWidth = 150;
	float buttonHeight = 100;	
		
	void Start () {
	
	}	
	
	void Update () {
	
	}
	
	void OnGUI () {		
		// Reset every OnGUI pass so each button gets the same cell on every redraw.
		buttonCount = 0;	
		
		if(GUI.Button(CreateRect("LB ShowAD"), "LB ShowAD")) {
			Debug.Log("PM: LB ShowAD");
			LeadBoltAndroidManager.Instance.loadAd("YOUR_LEADBOLT_SECTION_ID");
		}
	}
	
	Rect CreateRect(string name) {
		// Example: an 800-pixel screen gives 800/150 = 5 columns; the button at index 6 lands at
		// column 6%5 = 1, row 6/5 = 1, so at (150, 100).
		int columns = Screen.width / (int)buttonWidth;
		Rect rect = new Rect(buttonLeft + buttonCount % columns * buttonWidth, buttonTop + buttonCount / columns * buttonHeight, buttonWidth, buttonHeight);
		buttonCount++;
		return rect;
	}

}
