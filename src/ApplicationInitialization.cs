using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The app's start: it starts the plugin manager, then, once the plugin manager is ready (its
/// configuration read), reports the app initialized.
/// </summary>
public class ApplicationInitialization : MonoBehaviour {
	public static event Action InitializedEvent;

	public static bool IsInitialized { get; private set; }

	IEnumerator Start() {
		PluginManager.StartPluginManager();
		while (!PluginManager.IsPluginManagerReady) {
			yield return null;
		}
		IsInitialized = true;
		if (InitializedEvent != null) {
			InitializedEvent();
		}
	}
}
