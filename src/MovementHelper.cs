using UnityEngine;

/// <summary>
/// Also runs in the editor, so placement works while building levels.
/// </summary>
[ExecuteInEditMode]
public class MovementHelper : MonoBehaviour {

	public static float rotationStep = 1f;

	public bool setInHierarchy = true;
	public string parentTagName;
	public bool snapRotation = true;
	[SerializeField]
	float gridSizeLocal = 0.01f;
	public float GridSize {
		get {
			return gridSizeLocal;
		}
		set {
			gridSizeLocal = value;
		}
	}
	public bool snapHeight = true;
	
	public float rotationY;
	/// <summary>
	/// The setter writes the Y angle straight into the local rotation and keeps X and Z.
	/// </summary>
	public float RotationY {
		get {
			return rotationY;
		}
		set {
			rotationY = value;
			Vector3 euler= transform.localRotation.eulerAngles;
			euler.y = value;
			transform.localRotation = Quaternion.Euler(euler);
		}
	}
	protected Vector3 rendererAnchorOffset;
	protected Renderer usedRenderer;
	Vector3 prevPositionLocal;
	Vector3 prevPosition;
	Quaternion prevRotation; 
	Vector3 prevScale;
	float prevRotationY;
	
	LevelElement levelElement;

	
	/// <summary>
	/// Only the world Y changes; X and Z stay where they are.
	/// </summary>
	public void Snap() {
		Vector3 position = transform.position;
		float offset = CalculateGroundOffset();
		position.y = offset;
		transform.position = position;
	}

	/// <summary>
	/// Rounds to the nearest multiple of step, e.g. 0.237 with 0.01 gives 0.24. A zero step returns
	/// 0.
	/// </summary>
	float Round (float input, float step) {
		if(step != 0) {
			return step * Mathf.Round(input / step);
		}
		return 0f;
	}
	
	/// <summary>
	/// Rests the renderer's bounds on the road. Without a renderer it uses the road height, and
	/// without a road the current height.
	/// </summary>
	protected virtual float CalculateGroundOffset() {
		Debug.Log("CALC");
		if(renderer != null && Road.Instance != null) {
			return Road.Instance.transform.position.y + renderer.bounds.extents.y + rendererAnchorOffset.y;
		}
		else if(Road.Instance != null) {
			return Road.Instance.transform.position.y;
		}
		else {
			return transform.position.y;
		}
	}
}
