using UnityEngine;

/// <summary>
/// Display a message when the player is in pro or free mode
/// </summary>
public class GlobalDefineCheck : MonoBehaviour {

    private string versionMessage = "!!! CURRENT BUILD TYPE IS SET TO {0} VERSION !!!";

    private void Awake() {
        string buildType = "UNKNOWN";

	#if PAID_BUILD
        buildType = "PRO";
    #else
        buildType = "FREE";
    #endif

        Debug.Log(string.Format(versionMessage, buildType));
    }
}
