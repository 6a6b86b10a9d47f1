using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's waypoints, to be visited in level data order.
/// </summary>
public class WaypointManager {
	private static WaypointManager instance;

	public static WaypointManager Instance {
		get { return instance ?? (instance = new WaypointManager()); }
	}

	public event Action<Waypoint> WaypointVisited;

	public List<Waypoint> Waypoints = new List<Waypoint>();

	/// <summary>
	/// True when every waypoint is visited, and so on a level without waypoints.
	/// </summary>
	public bool VisitedAll {
		get { return Waypoints.TrueForAll(w => w.Visited); }
	}

	/// <summary>
	/// A waypoint counts only when every waypoint before it is visited.
	/// </summary>
	public void Visit(Waypoint waypoint) {
		int index = Waypoints.IndexOf(waypoint);
		if (index < 0 || waypoint.Visited || Waypoints.GetRange(0, index).Exists(w => !w.Visited)) {
			return;
		}
		waypoint.Visited = true;
		if (WaypointVisited != null) {
			WaypointVisited(waypoint);
		}
	}
}

/// <summary>
/// A trigger zone the vehicle must pass through before it can finish.
/// </summary>
public class Waypoint : LevelElement {
	public bool Visited { get; set; }

	protected override void Awake() {
		base.Awake();
		WaypointManager.Instance.Waypoints.Add(this);
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		WaypointManager.Instance.Waypoints.Remove(this);
	}

	public override void ResetObjectState() {
		Visited = false;
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Vehicle")) {
			WaypointManager.Instance.Visit(this);
		}
	}
}
