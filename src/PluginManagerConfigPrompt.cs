/*
 * Opens a developer config popup when the user taps a fixed sequence of screen corners while the
 * Shop menu is open. Init reads a remote flag that can disable the gesture and builds the corner
 * rectangles, running at once in Awake or when ApplicationInitialization reports ready. Update
 * feeds ended touches to ProcessTouch, which tracks progress; the popup's answer refreshes either
 * the normal config or a test config.
 */
using UnityEngine;
public class PluginManagerConfigPrompt : MonoBehaviour {

	private bool disableDevConfig;

	private int lastTouchID;
	private Rect[] screenRects;

	private readonly string testConfigNameAppendix = "_Test";
	private readonly string allowedMenuName = "Shop";
	private readonly string localParameterUrlKey = "xmlUrl";
	private readonly string[] promptButtons = new string[]{"1","2"};
	
	private void Awake()
	{
		ApplicationInitialization.InitializedEvent += HandleInitializedEvent;
		if (ApplicationInitialization.IsInitialized){
			Init();
		}
	}
	
	private void OnDestroy()
	{
		ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;
	}
	
	private void Update(){
		if (disableDevConfig == false && MenuManager.Instance != null && MenuManager.Instance.CurrentMenu != null && MenuManager.Instance.CurrentMenu.name == allowedMenuName){//shitty dirty gesture
			if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended){
				ProcessTouch(Input.touches[0].position);	
			}
		}
	}

	private void HandleInitializedEvent()
	{
		Init();
	}

	private void Init()
	{
		disableDevConfig = PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISABLE_CONFIG_GESTURE);
		if (disableDevConfig){
			this.enabled = false;
		}else{
			this.enabled = true;

		}

		// Each target is a square a quarter of the screen width on a side, e.g. 270 by 270 pixels
		// on a 1080-wide screen; the fifth rectangle repeats the second, so the sequence ends back
		// at that corner.
		float rectSize = Screen.width / 4f;
		float yOffset = Screen.width / 4f;
		
		screenRects = new Rect[]{
			new Rect(0,0,rectSize, yOffset),
			new Rect(Screen.width - rectSize, 0, rectSize, yOffset),
			new Rect(Screen.width - rectSize, Screen.height - yOffset, rectSize, yOffset),
			new Rect(0, Screen.height - yOffset, rectSize, yOffset),
			new Rect(Screen.width - rectSize, 0, rectSize, yOffset)
			};
	}
	
	private void ProcessTouch(Vector2 touchPosition){
		
		// lastTouchID is the index of the next rectangle to hit; a miss resets it to 0 without
		// counting the missed touch as a new first step.
		if (lastTouchID < screenRects.Length && screenRects[lastTouchID].Contains(touchPosition)){
			
			if (lastTouchID == screenRects.Length-1){
				OpenDevPrompt();
				lastTouchID=0;
			}else{
				lastTouchID++;
			}
		}else{
			if (lastTouchID != 0){
				lastTouchID = 0;
			}
			
		}		
	}
	
	
	
	
	private void OpenDevPrompt(){
		// The handler unsubscribes itself and unblocks touches on the first click, so each prompt
		// handles one answer.
		PluginManager.PopupButtonClickEvent +=HandlePopupButtonClickEvent;
		DragObserver.Instance.BlockTouches = true;
		PluginManager.ShowPopup("config","config", promptButtons);
	}

	private void HandlePopupButtonClickEvent (string value)
	{
		PluginManager.PopupButtonClickEvent -=HandlePopupButtonClickEvent;
		DragObserver.Instance.BlockTouches = false;
		if (value == promptButtons[0]){
			Debug.Log("DEV CMD REFRESHING CONFIG");
			PluginManager.RefreshConfig();
		}else if (value == promptButtons[1]){
			Debug.Log("DEV CMD REFRESHING TEST CONFIG: "+testConfigNameAppendix);
			PluginManager.RefreshConfig(PluginManager.GetLocalParameter(localParameterUrlKey)+testConfigNameAppendix);
		}
	}
}
