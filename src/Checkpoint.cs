using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A waypoint where the vehicle must park: parking starts when the vehicle enters its zone as the next waypoint,
/// and the checkpoint is visited once the vehicle stops there at the required precision, measured as
/// PreciseParkingFinish measures it against its bay.
/// </summary>
public class Checkpoint : Waypoint, IParkingPoint {
	public float maxRewardedDistance = 5.0f;
	public float maxApproachAngle = 30.0f;
	public float requiredPrecision = 0.6f;

	public event Action<Checkpoint> ParkingStarted;
	public event Action<Waypoint> WaypointVisited;

	public float ParkingPrecision { get; private set; }

	public float RequiredPrecision {
		get { return requiredPrecision; }
	}

	public bool IsInFinishZone { get; private set; }

	public override void ResetObjectState() {
		base.ResetObjectState();
		IsInFinishZone = false;
		ParkingPrecision = 0f;
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle") && !Visited &&
		    WaypointManager.Instance.Waypoints.TakeWhile(w => w != this).All(w => w.Visited)) {
			IsInFinishZone = true;
			if (ParkingStarted != null) {
				ParkingStarted(this);
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle")) {
			IsInFinishZone = false;
			ParkingPrecision = 0f;
		}
	}

	void Update() {
		Vehicle vehicle = GameManager.Instance.Vehicle;
		if (!IsInFinishZone || vehicle == null) {
			return;
		}
		Vector3 offset = vehicle.transform.position - transform.position;
		offset.y = 0f;
		float distancePrecision = Mathf.Clamp01((maxRewardedDistance - offset.magnitude) / maxRewardedDistance);
		float anglePrecision = Mathf.Clamp01((maxApproachAngle - Vector3.Angle(vehicle.transform.forward, transform.forward)) / maxApproachAngle + 0.05f);
		ParkingPrecision = (distancePrecision + anglePrecision * distancePrecision) / 2f;
		if (vehicle.Velocity < 0.22f && ParkingPrecision >= RequiredPrecision) {
			IsInFinishZone = false;
			WaypointManager.Instance.Visit(this);
			if (WaypointVisited != null) {
				WaypointVisited(this);
			}
		}
	}
}
