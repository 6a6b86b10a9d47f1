// Stand-in for the Pushwoosh Android push-notification plugin's component that the PushWooshUITest
// debug screen creates. No push service is reached from this machine: a registration is answered
// by the device, through the SDK's own callback message to the component's object, with a token
// of its own. See README.md.
using System;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour
{
	/// <summary>The token of the last registration, or null before one.</summary>
	public string PushToken { get; private set; }

	public void registerForPushNotifications()
	{
		gameObject.SendMessage("onRegisteredForPushNotifications", Guid.NewGuid().ToString("N"));
	}

	void onRegisteredForPushNotifications(string token)
	{
		PushToken = token;
		Debug.Log("Registered for push notifications: " + token);
	}
}
