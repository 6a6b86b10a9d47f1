using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The app's start: it starts the plugin manager and, once, the video replay, then, once the plugin
/// manager is ready (its configuration read), reports the app initialized.
/// </summary>
public class ApplicationInitialization : MonoBehaviour {
	public static event Action InitializedEvent;

	public static bool IsInitialized { get; private set; }

	IEnumerator Start() {
		PluginManager.StartPluginManager();
		if (!IsInitialized) VideoReplayManager.Instance.Init();
		while (!PluginManager.IsPluginManagerReady) {
			yield return null;
		}
		IsInitialized = true;
		if (InitializedEvent != null) {
			InitializedEvent();
		}
	}
}
