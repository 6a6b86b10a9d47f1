/*
 * Draws two buttons on the immediate-mode GUI: the first creates one GameObject carrying a
 * PushNotificationsAndroid component, and the second registers it for push notifications, so
 * registration does nothing until the first button has been pressed.
 */
using UnityEngine;

public class PushWooshUITest : MonoBehaviour {
    void Start() {
       
    }

    void Update() {
       
    }

    GameObject go;
    PushNotificationsAndroid push;

   
    void OnGUI() {
        if (GUI.Button(new Rect(0, 0, Screen.width * .2f, Screen.height * .2f), "PUSH START")) {
            Debug.Log("Push Start Button");
            // Repeated presses reuse the existing component instead of creating more objects.
            if (push == null) {
                go = new GameObject("PushNotificationsAndroid", typeof(PushNotificationsAndroid));
                push = go.GetComponent<PushNotificationsAndroid>();
            }
        }
        // Placed directly below the first button, each button using a fifth of the screen's width
        // and height.
        if (GUI.Button(new Rect(0, Screen.height * .2f, Screen.width * .2f, Screen.height * .2f), "PUSH REG")) {
            Debug.Log("Push Register Button");
            if (push != null) {
                push.registerForPushNotifications();
            }
        }
    }
}
