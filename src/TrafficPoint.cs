using UnityEngine;

/// <summary>
/// A point of a traffic path. Its segment runs straight from it to the next point of its group; the last point
/// has none.
/// </summary>
public class TrafficPoint : MonoBehaviour
{
	public TrafficGroup TrafficGroup { get; set; }

	/// <summary>
	/// The id of the point's group.
	/// </summary>
	public int Group { get; set; }

	/// <summary>
	/// The point's place in its group, from 0.
	/// </summary>
	public int Index { get; set; }

	public TrafficPoint NextTrafficPoint { get; set; }
	public TrafficPoint PreviousTrafficPoint { get; set; }

	/// <summary>
	/// The world length of the segment to the next point; 0 for the last point.
	/// </summary>
	public float PathLength
	{
		get
		{
			return NextTrafficPoint == null ? 0 : Vector3.Distance(transform.position, NextTrafficPoint.transform.position);
		}
	}

	/// <summary>
	/// The point at fraction t (0 to 1) of the segment toward the next point; the last point gives itself.
	/// </summary>
	public Vector3 GetPathPoint(float t)
	{
		return NextTrafficPoint == null ? transform.position : Vector3.Lerp(transform.position, NextTrafficPoint.transform.position, t);
	}
}
