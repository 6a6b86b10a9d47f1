using UnityEngine;

/// <summary>
/// The game's sound; pausing it pauses every audio source.
/// </summary>
public class AudioManager : MonoBehaviour {
	private static AudioManager instance;

	public static AudioManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
			}
			return instance;
		}
	}

	public bool Pause {
		get { return AudioListener.pause; }
		set { AudioListener.pause = value; }
	}
}
