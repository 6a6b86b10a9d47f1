using System;
using UnityEngine;

/// <summary>
/// Reads the level list of every mode when the scene starts, then raises LevelListInitialized; its listeners
/// subscribe in their Awake.
/// </summary>
public class LevelListManager : MonoBehaviour {
	private static LevelListManager instance;

	public event Action LevelListInitialized;

	public static LevelListManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(LevelListManager)) as LevelListManager;
			}
			return instance;
		}
	}

	private void Start() {
		foreach (GameMode gameMode in Enum.GetValues(typeof(GameMode))) {
			LevelDataManager.Instance.GetLevelList(gameMode);
		}
		if (LevelListInitialized != null) {
			LevelListInitialized();
		}
	}
}
