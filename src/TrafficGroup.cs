using UnityEngine;

/// <summary>
/// A traffic path of the level, placed by level data. Its parameters: "groupId" (int), "points" (Vector3[], the
/// path in order, local to the element), "cars" (int[], the points where a car starts) and, optional,
/// "groupType" and "respawnMode".
/// </summary>
public class TrafficGroup : LevelElement
{
	public enum TrafficGroupType
	{
		/// <summary>
		/// The cars drive as soon as they are placed.
		/// </summary>
		Immediate,
		/// <summary>
		/// The cars wait until TrafficManager raises GroupTriggered with the group's id.
		/// </summary>
		TriggeredStart
	}

	public enum TrafficGroupRespawnMode
	{
		/// <summary>
		/// A car stops at the end of the path.
		/// </summary>
		None,
		/// <summary>
		/// A car starts again from the first point.
		/// </summary>
		Respawn
	}

	public int groupId;
	public TrafficGroupType groupType;
	public TrafficGroupRespawnMode respawnMode;
	public TrafficPoint[] points;
	public int[] startPoints;

	protected override void Awake()
	{
		base.Awake();
		// The element's box is kept out of the cars' rays.
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}

	protected override void ElementParametersLoaded()
	{
		base.ElementParametersLoaded();
		groupId = (int)elementParameters["groupId"];
		startPoints = (int[])elementParameters["cars"];
		if (elementParameters["groupType"] != null)
		{
			groupType = (TrafficGroupType)elementParameters["groupType"];
		}
		if (elementParameters["respawnMode"] != null)
		{
			respawnMode = (TrafficGroupRespawnMode)elementParameters["respawnMode"];
		}

		Vector3[] positions = (Vector3[])elementParameters["points"];
		points = new TrafficPoint[positions.Length];
		for (int i = 0; i < positions.Length; i++)
		{
			GameObject pointObject = new GameObject(i.ToString());
			pointObject.transform.parent = transform;
			pointObject.transform.localPosition = positions[i];
			points[i] = pointObject.AddComponent<TrafficPoint>();
			points[i].TrafficGroup = this;
			points[i].Group = groupId;
			points[i].Index = i;
			if (i > 0)
			{
				points[i].PreviousTrafficPoint = points[i - 1];
				points[i - 1].NextTrafficPoint = points[i];
			}
		}
	}
}
