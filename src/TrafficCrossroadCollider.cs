/*
 * Lets a car talk to a crossroad without knowing which kind it is, by forwarding each call to the
 * crossroad component on the same GameObject. Awake picks the type, so it must run before any
 * other method is called. Basic crossroads handle AddCar, IsEmpty and RemoveCar, while
 * traffic-light helpers handle RemoveCar, CanEnterOnCrossroads and GetExitingCrossColliderList. A
 * call that the current type does not support logs an assertion error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TrafficCrossroadCollider : MonoBehaviour
{
	public enum Type
	{
		basic,
		trafficLight
	}
	
	[HideInInspector] public TrafficCrossroadCollider.Type type;
	
	private TrafficCrossroad crossroad;
	private TrafficLightCrossroadHelper crossroadHelper;
	
	private void Awake()
	{
		crossroad = base.GetComponent<TrafficCrossroad>();
		if(crossroad == null)
		{
			// With no TrafficCrossroad present, a helper is expected instead, and it is handed
			// this collider so that sibling colliders can find it.
			crossroadHelper = base.GetComponent<TrafficLightCrossroadHelper>();
			crossroadHelper.crossCollider = this;
			type = Type.trafficLight;
		}
		else
		{
			type = Type.basic;
		}
	}
	
	public void AddCar(TrafficCarBehaviour car, TrafficCrossroad.DirectionOnCrossroad dir)
	{
		switch(type)
		{
		case Type.basic : crossroad.AddCar(car, dir);break;
		case Type.trafficLight : Debug.LogError("Assertion error (DoGo)");break;
		}
	}

	public bool IsEmpty()
	{
		switch(type)
		{
		case Type.basic : return crossroad.IsEmpty;
		case Type.trafficLight : Debug.LogError("Assertion error (DoGo)");break;
		}
		// Reached only by the traffic-light case, after its error log.
		return false;
	}
	
	public void RemoveCar(TrafficCarBehaviour car)
	{
		switch(type)
		{
		case Type.basic 	 : crossroad.RemoveCar(car);break;
		case Type.trafficLight : crossroadHelper.RemoveCar(car);break;
		}
	}
	
	public bool CanEnterOnCrossroads(TrafficCarBehaviour car, TrafficCrossroad.DirectionOnCrossroad dir)
	{
		if(type == Type.basic)
		{
			Debug.LogError("Assertion error (DoGo)");
		}
		return crossroadHelper.CanEnterOnCrossroads(car, dir);
	}
	
	public List<TrafficCrossroadCollider> GetExitingCrossColliderList()
	{
		if(type == Type.basic)
		{
			Debug.LogError("Assertion error (DoGo) GetExitingCrossColliderList");
			return null;
		}
		List<TrafficCrossroadCollider> list = new List<TrafficCrossroadCollider>();
		
		// Collects the colliders of every other helper on the same traffic-light crossroad; with
		// helpers 0 to 3 and this one at 1, the list holds 0, 2 and 3.
		for(int jjj = 0; jjj < crossroadHelper.trafficLights.crossroadHelpers.Length; jjj++)
		{
			if(this != crossroadHelper.trafficLights.crossroadHelpers[jjj].crossCollider)
				list.Add(crossroadHelper.trafficLights.crossroadHelpers[jjj].crossCollider);
		}
		return list;
	}
}
