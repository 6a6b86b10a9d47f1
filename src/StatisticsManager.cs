using UnityEngine;

/// <summary>
/// The scene's statistics of play: the distance driven forward and in reverse and the collisions, as the
/// registered vehicle meters report them.
/// </summary>
public class StatisticsManager : MonoBehaviour {
	public static StatisticsManager Instance { get; private set; }

	public Statistics statistics = new Statistics();

	void Awake() {
		Instance = this;
	}

	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}

	/// <summary>
	/// Counts what the meter reports from now on: each distance report adds what the meter drove since its last one.
	/// </summary>
	public void RegisterCarMeter(VehicleStatsMeter meter) {
		float forward = meter.distance + meter.startDistance;
		float reverse = meter.distanceReverse + meter.startDistanceReverse;
		meter.DistanceThresholdReached += total => {
			statistics.distance += total - forward;
			forward = total;
		};
		meter.ReverseDistanceThresholdReached += total => {
			statistics.distanceReverse += total - reverse;
			reverse = total;
		};
		meter.ObstacleCollision += collision => statistics.collisions++;
	}

	public class Statistics {
		public float distance;
		public float distanceReverse;
		public int collisions;
	}
}
