/*
 * Ends a parking level once the truck and every trailer are in the end zone with a correct
 * approach and all waypoints visited, the truck has almost stopped, and the parking precision
 * reaches the required value. Vehicle and trailer trigger events keep the zone state up to date.
 * Update recomputes the zone, stopped and precision values each frame before the base monitor
 * checks CanEndGame. Precision compares the truck and trailers with tagged placement objects, by
 * ground distance and, optionally, by heading.
 */
using System.Linq;
using UnityEngine;

public class PreciseParkingFinish : GameFinishMonitor, IParkingPoint {
	/// <summary>
	/// A summed distance of this many units or more gives zero distance precision.
	/// </summary>
	public float maxRewardedDistance = 5.0f;
	public bool includeAngleInCalculation = true;
	public float maxApproachAngle = 30.0f;
	public float ParkingPrecision { get; private set; }
	public float RequiredPrecision { get; private set; }
	/// <summary>
	/// Means in the finish zone and below the speed threshold.
	/// </summary>
	public bool InInFinishZoneStopped { get; private set; }
	public bool IsInFinishZone { get; private set; }

	private bool isCarInEndZone;
	/// <summary>
	/// Counts trailer enter events minus exit events; the zone needs it to equal the trailer count.
	/// </summary>
	private int trailersInEndZone;

	private GameObject truckPlacement;
	private GameObject[] trailerPlacement;


	protected override void Awake() {
		if (Application.isPlaying) {
			base.Awake();
			InitSettings();
		}
	}

	protected override void Update() {
		if (Application.isPlaying) {
			// This runs before CalculateIsInEndZone, so the stopped check uses the zone result
			// from the previous frame.
			CalculateCanEndGame();
			CalculateIsInEndZone();
			if (GameManager.Instance.IsGameStarted) {
				CalculateParkingPrecision();
			}
			base.Update();
		}
	}

	protected override bool CanEndGame() {
		return InInFinishZoneStopped && ParkingPrecision >= RequiredPrecision;
	}

	protected override void EndGame() {
		base.EndGame();
		GameManager.Instance.Vehicle.StopEngine();
	}

	public override void ResetObjectState() {
		base.ResetObjectState();
		InitSettings();
	}

	private void InitSettings() {
		isCarInEndZone = false;
		trailersInEndZone = 0;
		SetRequiredParkingPrecision();
		InitCarSettings();
	}

	/// <summary>
	/// The requirement rises from 0.6 at level index 0 by 0.01 per level to 0.7 from index 10 on.
	/// For example, index 5 gives 0.7 - 0.5 * 0.1 = 0.65.
	/// </summary>
	private void SetRequiredParkingPrecision() {
		RequiredPrecision = 0.7f;
		if (GameManager.Instance.LevelIndex < 10) {
			RequiredPrecision -= (1f - GameManager.Instance.LevelIndex / 10f) * 0.1f;
		}
	}

	private void CalculateIsInEndZone() {
		if (GameManager.Instance.Vehicle == null) {
			IsInFinishZone = false;
		} else {
			// In the zone means the truck trigger is entered, every trailer is inside (or there
			// are none), the approach angle is correct and all waypoints are visited.
			IsInFinishZone = isCarInEndZone && (
                (GameManager.Instance.Trailers == null ||
				 trailersInEndZone == GameManager.Instance.Trailers.Length) &&
                GameManager.Instance.Vehicle.CorrectApproachAngle && WaypointManager.Instance.VisitedAll);
		}
	}

	private void CalculateCanEndGame() {
		if (GameManager.Instance.Vehicle == null) {
			InInFinishZoneStopped = false;
		} else {
			// A velocity under 0.22 counts as stopped.
			InInFinishZoneStopped =
				IsInFinishZone &&
				GameManager.Instance.Vehicle.Velocity <
				0.22f;
		}
	}

	private void CalculateParkingPrecision() {
		if (IsInFinishZone) {
			ParkingPrecision = CalculatePrecisionMultiplier();
		} else {
			ParkingPrecision = 0f;
		}
	}

	/// <summary>
	/// The truck distance and the average trailer distance are summed. With maxRewardedDistance 5
	/// and a sum of 1, distance precision is 0.8. With maxApproachAngle 30, angles summing to 6
	/// give 24/30 + 0.05 = 0.85, so the result is (0.8 + 0.85 * 0.8) / 2 = 0.74. The angle term
	/// only scales the distance term, so the result never exceeds distance precision.
	/// </summary>
	public float CalculatePrecisionMultiplier() {
		var distances = CalculateDistances(GetTruckPlacement(), GetTrailerPlacement());
		var distTruck = distances.Sum();
		var distPrecisionTruck =
			Mathf.Clamp01((maxRewardedDistance - distTruck) / maxRewardedDistance);

		if (!includeAngleInCalculation) {
			return distPrecisionTruck;
		}

		var angles = CalculateAngles(GetTruckPlacement(), GetTrailerPlacement());
		var angleTruck = angles.Sum();
		var anglePrecisionTruck =
			Mathf.Clamp01((maxApproachAngle - angleTruck) / maxApproachAngle + 0.05f);
		return (distPrecisionTruck + anglePrecisionTruck * distPrecisionTruck) / 2f;
	}

	/// <summary>
	/// Returns the truck's heading difference to its placement and the average heading difference
	/// of the trailers to theirs, in degrees.
	/// </summary>
	private float[] CalculateAngles(GameObject truckPlacement, GameObject[] trailerPlacement) {
		float angle = 0.0f;
		float angle2 = 0.0f;

		// Calculate Truck Angle
		if (GameManager.Instance.Vehicle != null) {
			angle = Vector3.Angle(GameManager.Instance.Vehicle.transform.forward,
				truckPlacement.transform.forward);
		}

		// Calculate Trailer Angle
		if (GameManager.Instance.Trailers != null) {
			var finalAngleSum = 0f;
			for (var i = 0; i < GameManager.Instance.Trailers.Length; i++) {
				finalAngleSum += Vector3.Angle(GameManager.Instance.Trailers[i].transform.forward,
					trailerPlacement[i].transform.forward);
			}

			angle2 = finalAngleSum / GameManager.Instance.Trailers.Length;
		}

		return new[] {angle, angle2};
	}

	public float[] CalculateDistances() {
		return CalculateDistances(GetTruckPlacement(), GetTrailerPlacement());
	}

	/// <summary>
	/// Placements are found once and cached for this object's lifetime. They are sorted by name so
	/// that index i pairs with trailer i in GameManager's index-sorted array.
	/// </summary>
	private GameObject[] GetTrailerPlacement() {
		if (trailerPlacement == null) {
			trailerPlacement = GameObject.FindGameObjectsWithTag("TrailerPlacement");

			//Sort this list based on their name
			trailerPlacement =
				trailerPlacement
					.OrderBy(x => x.name)
					.ToArray(); // First trailer always should come first in array
		}

		return trailerPlacement;
	}

	private GameObject GetTruckPlacement() {
		if (truckPlacement == null) {
			truckPlacement = GameObject.FindWithTag("TruckPlacement");
		}

		return truckPlacement;
	}

	private float[] CalculateDistances(GameObject truckPlacement, GameObject[] trailerPlacement) {
		float dist1 = 0.0f;
		float dist2 = 0.0f;

		// Calculate Truck Distance
		var vehPos = GameManager.Instance.Vehicle.transform.position;
		// Heights are zeroed so that only the horizontal distance counts.
		vehPos.y = 0f;

		var placementPos = truckPlacement.transform.position;
		placementPos.y = 0f;

		if (GameManager.Instance.Vehicle != null) {
			dist1 = Vector3.Distance(vehPos, placementPos);
		}

		// Calculate Trailer Distance
		if (GameManager.Instance.Trailers != null) {
			var finalDistSum = 0f;
			for (var i = 0; i < GameManager.Instance.Trailers.Length; i++) {
				var trailerPos = GameManager.Instance.Trailers[i].transform.position;
				var trailerPlacementPos = trailerPlacement[i].transform.position;

				trailerPos.y = 0f;
				trailerPlacementPos.y = 0f;

				finalDistSum += Vector3.Distance(trailerPos, trailerPlacementPos);
			}

			// Trailer distances are averaged, so many trailers do not weigh more than one.
			dist2 = finalDistSum / GameManager.Instance.Trailers.Length;
		}

		return new[] {dist1, dist2};
	}

	/// <summary>
	/// If the vehicle is not loaded yet, the trigger handlers are attached once VehicleLoaded
	/// fires; that handler then removes itself.
	/// </summary>
	private void InitCarSettings() {
		if (GameManager.Instance.Vehicle != null) {
			InitCarEvents();
		} else {
			GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
		}
	}

	private void HandleVehicleLoaded() {
		GameManager.Instance.VehicleLoaded -= HandleVehicleLoaded;
		InitCarEvents();
	}

	/// <summary>
	/// Each handler is removed before it is added, so a reset with the vehicle loaded attaches it once.
	/// </summary>
	private void InitCarEvents() {
		GameManager.Instance.Vehicle.EndGameTriggerEntered -= CarInEndZone;
		GameManager.Instance.Vehicle.EndGameTriggerExited -= CarOutOfEndZone;
		GameManager.Instance.Vehicle.EndGameTriggerEntered += CarInEndZone;
		GameManager.Instance.Vehicle.EndGameTriggerExited += CarOutOfEndZone;

		if (GameManager.Instance.Trailers != null) {
			for (var i = 0; i < GameManager.Instance.Trailers.Length; i++) {
				GameManager.Instance.Trailers[i].EndGameTriggerEntered -= TrailerInEndZone;
				GameManager.Instance.Trailers[i].EndGameTriggerExited -= TrailerOutOfEndZone;
				GameManager.Instance.Trailers[i].EndGameTriggerEntered += TrailerInEndZone;
				GameManager.Instance.Trailers[i].EndGameTriggerExited += TrailerOutOfEndZone;
			}
		}
	}

	private void CarInEndZone(Transform trigger) {
		isCarInEndZone = true;
	}

	private void CarOutOfEndZone(Transform trigger) {
		isCarInEndZone = false;
	}

	/// <summary>
	/// The trigger and index are not used; every enter or exit only moves the shared counter.
	/// </summary>
	private void TrailerInEndZone(Transform trigger, int index) {
		trailersInEndZone++;
	}

	private void TrailerOutOfEndZone(Transform trigger, int index) {
		trailersInEndZone--;
	}
}
