using System;
using UnityEngine;

/// <summary>
/// The app's start: it starts the plugin manager, then reports the app initialized.
/// </summary>
public class ApplicationInitialization : MonoBehaviour {
	public static event Action InitializedEvent;

	public static bool IsInitialized { get; private set; }

	void Start() {
		PluginManager.StartPluginManager();
		IsInitialized = true;
		if (InitializedEvent != null) {
			InitializedEvent();
		}
	}
}
