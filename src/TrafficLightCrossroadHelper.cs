using UnityEngine;

public class TrafficLightCrossroadHelper : MonoBehaviour 
{
	[HideInInspector]public TrafficLightCrossroad trafficLights = null;
	[HideInInspector]public TrafficCrossroadCollider crossCollider = null;
	public int  pathNo    = -1;    //Path number, every path must be unique
	[HideInInspector]public int  pathIndex = -1;	 //Index, Position of helper,
	// when hit target, pathIndex allow us to know what was the previous crossroadHelper
	// and so, where the car is stopped
	
	
	//The index of this crossroadHelper is defined by name
	//By convetion, first chirldren must be name "0", and
	//incremented each time
	void Awake()
	{
		pathIndex 	= int.Parse(name);
	}
	//======================================================
	public void RemoveCar(TrafficCarBehaviour car)
	{
		trafficLights.RemoveCarInfo(car);
	}

	/// <summary>
	/// Admits a car only when this helper's path is the active one; Normal lets straight and right
	/// through, Left only left turns, every other state blocks.
	/// </summary>
	public bool CanEnterOnCrossroads(TrafficCarBehaviour car, TrafficCrossroad.DirectionOnCrossroad dir)
	{
		bool result = false;
		if (trafficLights.activePath == pathNo)
		{
			switch(trafficLights.state)
			{
			case TrafficLightCrossroad.State.Normal: 
				switch(dir)
				{
				case TrafficCrossroad.DirectionOnCrossroad.straight: result = true; break;
				case TrafficCrossroad.DirectionOnCrossroad.left	   : result = false; break;
				case TrafficCrossroad.DirectionOnCrossroad.right   : result = true; break;
				}
				break;
			case TrafficLightCrossroad.State.Left:
				switch(dir)
				{
				case TrafficCrossroad.DirectionOnCrossroad.straight: result = false; break;
				case TrafficCrossroad.DirectionOnCrossroad.left	   : result = true; break;
				case TrafficCrossroad.DirectionOnCrossroad.right   : result = false;break;
				}
				break;
			case TrafficLightCrossroad.State.WaitForEmpty:
				result = false;break;
			case TrafficLightCrossroad.State.WaitForLeft:
				result = false;break;
			case TrafficLightCrossroad.State.Orange: result = false; break;

			}
		}
		else 
		{
			result = false;
		}

		if (trafficLights.DEBUG)
			Debug.Log("trafficLights = " + trafficLights.name + ", car = " + car.name + ", pathNo = " + pathNo + ", dir = " + dir + ", return= = " + result);
		
		// Every query is recorded, refused or not, so asking twice for one car adds two entries.
		trafficLights.carOnCrossroadInfo.Add(
			new TrafficLightCrossroad.TrafficLightCarInfo(car, pathNo, dir, result));
		return result;
	}
}
