using UnityEngine;

/// <summary>
/// The player's controls, from the vertical and horizontal axes. With UseRemote the values set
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
		get { return UseRemote ? throttle : Mathf.Clamp01(Input.GetAxis("Vertical")); }
		set { throttle = value; }
	}

	public float Brakes {
		get { return UseRemote ? brakes : Mathf.Clamp01(-Input.GetAxis("Vertical")); }
		set { brakes = value; }
	}

	public float Steering {
		get { return UseRemote ? steering : Input.GetAxis("Horizontal"); }
		set { steering = value; }
	}
}
