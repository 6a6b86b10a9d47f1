using System;
using UnityEngine;

/// <summary>
/// The player's vehicle. It moves its transform from PlayerInput each frame: throttle drives forward, brakes slow
/// it down, and brakes pressed again from a standstill drive in reverse; brakes set by code only stop it. Steering turns it in proportion to speed.
/// </summary>
public class Vehicle : MonoBehaviour {
	public float maxSpeed = 10f;
	public float maxReverseSpeed = 4f;
	public float acceleration = 5f;
	public float brakeDeceleration = 12f;
	public float turnRate = 60f;
	public float maxApproachAngle = 90f;

	public event Action<Transform> EndGameTriggerEntered;
	public event Action<Transform> EndGameTriggerExited;
	public event Action<Collision> VehicleCollision;

	private float speed;
	private bool engineRunning = true;
	private bool heldAtStop;
	private Transform endZone;

	public bool CanDrive {
		get { return engineRunning; }
	}

	/// <summary>
	/// Speed in m/s, in either direction.
	/// </summary>
	public float Velocity {
		get { return Mathf.Abs(speed); }
	}

	/// <summary>
	/// 1 forward, -1 in reverse, 0 standing.
	/// </summary>
	public int DrivingDirection {
		get { return Math.Sign(speed); }
	}

	/// <summary>
	/// True in an end zone when the vehicle faces within maxApproachAngle of the zone's direction.
	/// </summary>
	public bool CorrectApproachAngle {
		get { return endZone != null && Vector3.Angle(transform.forward, endZone.forward) <= maxApproachAngle; }
	}

	public void StopEngine() {
		engineRunning = false;
		speed = 0;
	}

	void Update() {
		float drive = engineRunning ? PlayerInput.Instance.Throttle - PlayerInput.Instance.Brakes : 0;
		float dt = Time.deltaTime;
		if (drive < 0 && PlayerInput.Instance.UseRemote || speed != 0 && drive != 0 && Math.Sign(drive) != Math.Sign(speed)) {
			speed = Mathf.MoveTowards(speed, 0, brakeDeceleration * Mathf.Abs(drive) * dt);
			heldAtStop = speed == 0;
		} else if (drive >= 0 || !heldAtStop) {
			heldAtStop = false;
			speed = Mathf.MoveTowards(speed, drive * (drive > 0 ? maxSpeed : maxReverseSpeed), acceleration * dt);
		}
		transform.Rotate(0, PlayerInput.Instance.Steering * turnRate * dt * speed / maxSpeed, 0);
		transform.position += transform.forward * speed * dt;
	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("TruckPlacement")) {
			endZone = other.transform;
			if (EndGameTriggerEntered != null) {
				EndGameTriggerEntered(other.transform);
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.CompareTag("TruckPlacement")) {
			endZone = null;
			if (EndGameTriggerExited != null) {
				EndGameTriggerExited(other.transform);
			}
		}
	}

	/// <summary>
	/// A hit stops the vehicle; an obstacle hit reacts and adds its penalty to the time.
	/// </summary>
	void OnCollisionEnter(Collision collision) {
		speed = 0;
		Obstacle obstacle = collision.gameObject.GetComponent<Obstacle>();
		if (obstacle != null) {
			obstacle.ReactToCollision(collision);
			GameManager.Instance.ApplyTimePenalty(obstacle.collisionPenalty);
		}
		if (VehicleCollision != null) {
			VehicleCollision(collision);
		}
	}
}

/// <summary>
/// A trailer behind the vehicle; index orders the trailers.
/// </summary>
public class Trailer : MonoBehaviour {
	public int index;

	public event Action<Transform, int> EndGameTriggerEntered;
	public event Action<Transform, int> EndGameTriggerExited;

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("TrailerPlacement") && EndGameTriggerEntered != null) {
			EndGameTriggerEntered(other.transform, index);
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.CompareTag("TrailerPlacement") && EndGameTriggerExited != null) {
			EndGameTriggerExited(other.transform, index);
		}
	}
}
