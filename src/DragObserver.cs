using UnityEngine;

/// <summary>
/// The scene's drag input: BlockTouches is set while a native dialog is up, so drags are not taken
/// from the game. The instance is found in the scene on first use.
/// </summary>
public class DragObserver : MonoBehaviour {
	private static DragObserver instance;

	public static DragObserver Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(DragObserver)) as DragObserver;
			}
			return instance;
		}
	}

	public bool BlockTouches { get; set; }
}
