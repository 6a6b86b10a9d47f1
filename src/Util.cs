using System.Collections;
using UnityEngine;

public static class Util
{
	public static IEnumerator WaitForFrames(int frames) {
		for (int i = 0; i < frames; i++) {
			yield return null;
		}
	}

	/// <summary>
	/// Waits in unscaled time, so it also runs while the game is paused.
	/// </summary>
	public static IEnumerator WaitForSecondsRealTime(float seconds) {
		float end = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
	}

	/// <summary>
	/// World bounds of the renderers in the object's hierarchy; a zero box at its position when it has none.
	/// </summary>
	public static Bounds CalculateObjectBounds(GameObject obj) {
		Bounds bounds = new Bounds(obj.transform.position, Vector3.zero);
		bool first = true;
		foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>()) {
			if (first) {
				bounds = renderer.bounds;
				first = false;
			} else {
				bounds.Encapsulate(renderer.bounds);
			}
		}
		return bounds;
	}

	/// <summary>
	/// Puts the object and all its children on the layer.
	/// </summary>
	public static void MoveToLayer(Transform root, int layer) {
		root.gameObject.layer = layer;
		foreach (Transform child in root) {
			MoveToLayer(child, layer);
		}
	}

	public static int BoolToInt(bool value) {
		return value ? 1 : 0;
	}
}
