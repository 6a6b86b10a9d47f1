using UnityEngine;
using BRANODEX.Utils;

public class FBNotificationObserver : MonoBehaviour {
	
	#region EVENTS AND ACTIONS
    // The event to which event handlers can subscribe to
    // notify subscriber of event:
    public event AdAction LaunchedAfterFBNotifcationEvent;
    #endregion

    #region METHODS
	/// <summary>
	/// The string argument is not used; it only fits the single-string message callback form.
	/// </summary>
	public void LaunchedAfterFBNotif(string empty){
		if (PMLogger.DEBUG) PMLogger.Log("FBNotificationObserver : LaunchedAfterFBNotif");
		if(LaunchedAfterFBNotifcationEvent != null)
			LaunchedAfterFBNotifcationEvent();
	}
	#endregion
}
