using UnityEngine;

/// <summary>
/// The player's controls, from the vertical and horizontal axes or the arrow keys. With UseRemote the values set
/// by code are used instead.
/// </summary>
public class PlayerInput {
	private static PlayerInput instance;
	private float throttle;
	private float brakes;
	private float steering;

	public static PlayerInput Instance {
		get { return instance ?? (instance = new PlayerInput()); }
	}

	public bool UseRemote { get; set; }

	public float Throttle {
		get { return UseRemote ? throttle : Mathf.Max(Mathf.Clamp01(Input.GetAxis("Vertical")), Input.GetKey(KeyCode.UpArrow) ? 1 : 0); }
		set { throttle = value; }
	}

	public float Brakes {
		get { return UseRemote ? brakes : Mathf.Max(Mathf.Clamp01(-Input.GetAxis("Vertical")), Input.GetKey(KeyCode.DownArrow) ? 1 : 0); }
		set { brakes = value; }
	}

	public float Steering {
		get {
			if (UseRemote) {
				return steering;
			}
			float keys = (Input.GetKey(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKey(KeyCode.LeftArrow) ? 1 : 0);
			return keys != 0 ? keys : Input.GetAxis("Horizontal");
		}
		set { steering = value; }
	}
}
