using System;
using UnityEngine;

/// <summary>
/// The app's start: it starts the plugin manager and, once, the video replay, then reports the app
/// initialized.
/// </summary>
public class ApplicationInitialization : MonoBehaviour {
	public static event Action InitializedEvent;

	public static bool IsInitialized { get; private set; }

	void Start() {
		PluginManager.StartPluginManager();
		if (!IsInitialized) VideoReplayManager.Instance.Init();
		IsInitialized = true;
		if (InitializedEvent != null) {
			InitializedEvent();
		}
	}
}
