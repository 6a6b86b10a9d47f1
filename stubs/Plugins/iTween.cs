// Stand-in for the iTween animation library: MoveTo, with the keys the game passes ("position",
// "islocal", "time", "looptype"), moves the object at a steady pace over frames, once or in a loop.
// See README.md.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum LoopType {
		none,
		loop
	}

	private Vector3 from;
	private Vector3 to;
	private bool isLocal;
	private float time = 1f;
	private LoopType loopType;
	private float elapsed;

	/// <summary>
	/// The arguments in key, value pairs.
	/// </summary>
	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Moves the target from where it is to "position" in "time" seconds; a loop jumps back to the start each time.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.isLocal = args.ContainsKey("islocal") && (bool) args["islocal"];
		tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
		tween.to = (Vector3) args["position"];
		if (args.ContainsKey("time")) {
			tween.time = (float) args["time"];
		}
		if (args.ContainsKey("looptype")) {
			tween.loopType = (LoopType) args["looptype"];
		}
	}

	void Update() {
		elapsed += Time.deltaTime;
		if (elapsed >= time && loopType == LoopType.loop) {
			elapsed %= time;
		}
		Vector3 position = Vector3.Lerp(from, to, elapsed / time);
		if (isLocal) {
			transform.localPosition = position;
		} else {
			transform.position = position;
		}
		if (elapsed >= time) {
			Destroy(this);
		}
	}
}
