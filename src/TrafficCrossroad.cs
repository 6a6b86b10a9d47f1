using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A crossroad without lights, placed by level data; its box is the crossroad. One car at a time crosses: a car
/// that finds it taken stops and waits, and when the crossroad empties the first waiting car goes.
/// </summary>
public class TrafficCrossroad : LevelElement
{
	public enum DirectionOnCrossroad
	{
		straight,
		left,
		right
	}

	private readonly List<TrafficCarBehaviour> carsOnCrossroad = new List<TrafficCarBehaviour>();
	private readonly List<TrafficCarBehaviour> waitingCars = new List<TrafficCarBehaviour>();

	public bool IsEmpty
	{
		get
		{
			return carsOnCrossroad.Count == 0;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// The cars find the crossroad by their ray, on its layer, through the collider component beside it.
		gameObject.layer = LayerMask.NameToLayer("Crossroad");
		gameObject.AddComponent<TrafficCrossroadCollider>();
	}

	/// <summary>
	/// A car that found the crossroad taken has already stopped, and waits for its turn.
	/// </summary>
	public void AddCar(TrafficCarBehaviour car, DirectionOnCrossroad dir)
	{
		(car.crossroadStop ? waitingCars : carsOnCrossroad).Add(car);
	}

	public void RemoveCar(TrafficCarBehaviour car)
	{
		carsOnCrossroad.Remove(car);
		waitingCars.Remove(car);
		if (IsEmpty && waitingCars.Count > 0)
		{
			TrafficCarBehaviour next = waitingCars[0];
			waitingCars.RemoveAt(0);
			carsOnCrossroad.Add(next);
			next.EnterOnCrossway();
		}
	}

	public override void ResetObjectState()
	{
		base.ResetObjectState();
		carsOnCrossroad.Clear();
		waitingCars.Clear();
	}
}
