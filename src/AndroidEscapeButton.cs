/*
 * Turns Escape into a pause with an exit confirmation popup that quits or resumes, and Menu into
 * the pause menu or the settings screen, depending on the loaded scene.
 */
using UnityEngine;
using System;

public class AndroidEscapeButton : MonoBehaviour 
{
	
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// The handler unsubscribes itself on its first call, so it catches only this popup's
			// answer.
			PluginManager.PopupButtonClickEvent += HandlePluginManagerPopupButtonClickEvent;
			if(GameManager.Instance!=null){GameManager.Instance.PauseLevel (true);}
			PluginManager.ShowPopup("Exit Game", "Do you want to exit the game?", new string[]{"YES","NO"});
		}
		
		if(Input.GetKeyDown(KeyCode.Menu))
		{
			if(Application.loadedLevelName.Contains ("game")){MenuManager.Instance.OpenMenu("PauseMenu",true);}
			else if(Application.loadedLevelName=="menu"){MenuManager.Instance.OpenMenu("Settings",true,false);}
		}

	}
	
	void HandlePluginManagerPopupButtonClickEvent (string value)
	{
		PluginManager.PopupButtonClickEvent -= HandlePluginManagerPopupButtonClickEvent;
		if(value=="YES")
		{
			Application.Quit();
			
		}
		else 
		{ 
			// Any answer other than "YES" resumes the paused level.
			if(GameManager.Instance!=null){GameManager.Instance.PauseLevel (false);}
			
		}

	}
}
