using System;
using UnityEngine;

/// <summary>
/// The follow camera. Outside, it orbits its target at the yaw of the current position and at pitchAngle, distance
/// away: distance is kept within distanceMin..distanceMax and pitchAngle within pitchAngleMin..pitchAngleMax, and
/// the camera eases to a new distance at distanceDamping. In the cab it sits at the cab placement, looking ahead.
/// The player zooms with the scroll wheel.
/// </summary>
public class CarCameras : MonoBehaviour {
	public Transform target;
	public float distance = 20f;
	public float distanceMin = 10f;
	public float distanceMax = 100f;
	public float distanceDamping = 3f;
	public float pitchAngle = 30f;
	public float pitchAngleMin = 0f;
	public float pitchAngleMax = 90f;
	public float zoomSpeed = 10f;
	public MeshHiding meshHiding = new MeshHiding();

	/// <summary>
	/// Raised when the player zooms; allowIncrease is set for a zoom out.
	/// </summary>
	public event Action<bool> DistanceChanged;

	private float yawAngle;
	private CameraTarget lookAt = CameraTarget.SensorCenter;
	private CabCameraPlacement cabPlacement;
	private float currentDistance;

	/// <summary>
	/// Moves the camera to an outside position at once.
	/// </summary>
	public void SetOutsidePosition(OutsideCameraSetting setting) {
		cabPlacement = null;
		yawAngle = setting.yawAngle;
		pitchAngle = setting.pitchAngle;
		distance = currentDistance = setting.distance;
		lookAt = setting.target;
	}

	public void SetCabinPosition(CabCameraPlacement placement) {
		cabPlacement = placement;
	}

	void LateUpdate() {
		if (target == null) {
			return;
		}
		float zoom = Input.GetAxis("Mouse ScrollWheel");
		if (zoom != 0 && cabPlacement == null) {
			distance = Mathf.Clamp(distance - zoom * zoomSpeed, distanceMin, distanceMax);
			if (DistanceChanged != null) {
				DistanceChanged(zoom < 0);
			}
		}
		distance = Mathf.Clamp(distance, distanceMin, distanceMax);
		pitchAngle = Mathf.Clamp(pitchAngle, pitchAngleMin, pitchAngleMax);
		currentDistance = Mathf.Lerp(currentDistance, distance, distanceDamping * Time.deltaTime);
		if (cabPlacement != null) {
			transform.position = target.position + target.rotation * cabPlacement.position;
			transform.rotation = target.rotation;
		} else {
			transform.rotation = Quaternion.Euler(pitchAngle, target.rotation.eulerAngles.y + yawAngle, 0);
			transform.position = LookPoint() + transform.rotation * new Vector3(0, 0, -currentDistance);
		}
		HideMesh();
	}

	/// <summary>
	/// The body's centre, the trailer, or a sensor at the middle of a side of the body.
	/// </summary>
	private Vector3 LookPoint() {
		switch (lookAt) {
			case CameraTarget.Trailer:
				return GameManager.Instance.Trailer != null ? GameManager.Instance.Trailer.transform.position : target.position;
			case CameraTarget.SensorFront:
				return target.TransformPoint(Vector3.forward * 0.5f);
			case CameraTarget.SensorBack:
				return target.TransformPoint(Vector3.back * 0.5f);
			case CameraTarget.SensorLeft:
				return target.TransformPoint(Vector3.left * 0.5f);
			case CameraTarget.SensorRight:
				return target.TransformPoint(Vector3.right * 0.5f);
			default:
				return target.position;
		}
	}

	/// <summary>
	/// Hides the mesh (the target's by default) while the camera is nearer than MeshHideDistance to its bounds.
	/// </summary>
	private void HideMesh() {
		if (!meshHiding.enableMeshHiding) {
			return;
		}
		GameObject mesh = meshHiding.meshObject != null ? meshHiding.meshObject : target.gameObject;
		Bounds bounds = Util.CalculateObjectBounds(mesh);
		Vector3 nearest = Vector3.Max(bounds.min, Vector3.Min(bounds.max, transform.position));
		bool hidden = Vector3.Distance(nearest, transform.position) < meshHiding.MeshHideDistance;
		Renderer[] renderers = meshHiding.hideAllChildMesh ? mesh.GetComponentsInChildren<Renderer>() : new[] { mesh.GetComponent<Renderer>() };
		foreach (Renderer meshRenderer in renderers) {
			if (meshRenderer != null) {
				meshRenderer.enabled = !hidden;
			}
		}
	}
}
