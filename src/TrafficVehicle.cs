/*
 * Base for traffic vehicles. It holds the vehicle's type and current TrafficPoint, offers
 * overridable Model, InitVehicle and UpdateRay members, and lets subclasses raise PathFinished
 * with the point where the path ended.
 */
using UnityEngine;

public class TrafficVehicle : MonoBehaviour
{
	public TrafficVehicleType VehicleType { get; set; }
	public virtual TrafficPoint TrafficPoint { get; set; }
	
	
	public event System.Action<TrafficVehicle, TrafficPoint> PathFinished;
	
	public virtual Transform Model
	{
		get
		{
			return transform;
		}
	}

	
	public virtual void InitVehicle(DrivingDirection direction, TrafficPoint point)
	{
		TrafficPoint = point;
	}

	public virtual void UpdateRay()
	{
	}
	
	protected void OnPathFinished(TrafficPoint trafficPoint)
	{
		if(PathFinished != null)
		{
			PathFinished(this, trafficPoint);
		}
	}

}
