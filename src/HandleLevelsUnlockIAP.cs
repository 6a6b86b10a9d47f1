using IAP;

/// <summary>
/// Handle All Levels Unlock With In App.
/// </summary>
public class HandleLevelsUnlockIAP : UnityEngine.MonoBehaviour {
	private string prefName;
	
	private void Awake()
	{
		LevelListManager.Instance.LevelListInitialized += HandleLevelListInitialized;
	}
	
	private void OnDestroy()
	{
		if (LevelListManager.Instance != null){
			LevelListManager.Instance.LevelListInitialized -= HandleLevelListInitialized;
		}
	}
	
	/// <summary>
	/// Unsubscribes itself so the check runs at most once per object.
	/// </summary>
	private void HandleLevelListInitialized()
	{
		LevelListManager.Instance.LevelListInitialized -= HandleLevelListInitialized;
		CheckForIAPAndUnlock();
	}
	
	private void CheckForIAPAndUnlock(){
		// The key includes the app version, so each new version runs the check once more.
		prefName = PrefNames.AllLevelUnlockedThisVersion.ToString();
		prefName += PlistAndAppVerReader.GetAppVersion();
		//if it was not triggered this v app, make it for the future considering prefname.
		if (UnityEngine.PlayerPrefs.GetInt(prefName) == 0 ){
			// The flag is set before the purchase check, so a player without the purchase is not
			// checked again in this version. GetInt gives 0 for a missing key.
			UnityEngine.PlayerPrefs.SetInt(prefName, 1);
			if (StoreManager.Instance.ItemOrDependenciesPurchaseCheck(IAPItemID.iap_level_all)){
				UnityEngine.Debug.Log("UNLOCKING ALL "+prefName);
				StoreManager.Instance.UnlockAllLevels();
			}
		}
	}
}
