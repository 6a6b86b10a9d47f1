using UnityEngine;

/// <summary>
/// The ground marking of an area, sized and placed by its owner and shown only while enabled.
/// </summary>
public class WaypointVisual : MonoBehaviour {
	public bool Enabled {
		set { gameObject.SetActive(value); }
	}

	public Vector3 Size {
		set { transform.localScale = value; }
	}

	public Vector3 Position {
		set { transform.position = value; }
	}
}
