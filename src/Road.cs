using UnityEngine;

/// <summary>
/// The scene's road: its height is the ground the placement helpers rest objects on. Null when the scene
/// has none.
/// </summary>
public class Road : MonoBehaviour {
	private static Road instance;

	public static Road Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(Road)) as Road;
			}
			return instance;
		}
	}
}
