using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's traffic. When a level has loaded it puts a car on each start point of the level's traffic groups,
/// starts it and raises WaypointsLoaded. Each frame a few cars in turn cast their ray. A car whose path has ended
/// stays stopped (respawn mode None) or starts again from its group's first point (Respawn).
/// </summary>
public class TrafficManager : MonoBehaviour
{
	/// <summary>
	/// How many cars cast their ray each frame.
	/// </summary>
	public int raysPerFrame = 4;
	/// <summary>
	/// A respawning car starts again once it is this close to the end of its path.
	/// </summary>
	public float respawnDistance = 5;

	private static TrafficManager instance;
	private readonly List<TrafficVehicle> cars = new List<TrafficVehicle>();
	private readonly List<TrafficVehicle> finishedCars = new List<TrafficVehicle>();
	private readonly HashSet<int> triggeredGroups = new HashSet<int>();
	private int rayCar;

	public event Action WaypointsLoaded;
	public event Action<int> GroupTriggered;

	public static TrafficManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TrafficManager)) as TrafficManager;
			}
			return instance;
		}
	}

	/// <summary>
	/// The cars of the loaded level still on their path.
	/// </summary>
	public List<TrafficVehicle> ActiveCars { get; private set; }

	private void Start()
	{
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
	}

	private void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}
	}

	/// <summary>
	/// Called by a group's trigger: the waiting cars of that group start, and for the rest of the run its cars
	/// placed again drive on.
	/// </summary>
	public void OnGroupTriggered(int groupId)
	{
		triggeredGroups.Add(groupId);
		if (GroupTriggered != null)
		{
			GroupTriggered(groupId);
		}
	}

	private void HandleLevelLoaded()
	{
		ActiveCars = new List<TrafficVehicle>();
		finishedCars.Clear();
		triggeredGroups.Clear();
		foreach (TrafficGroup group in FindObjectsOfType(typeof(TrafficGroup)))
		{
			foreach (int start in group.startPoints)
			{
				if (ActiveCars.Count == cars.Count)
				{
					cars.Add(CreateCar(cars.Count));
				}
				TrafficVehicle car = cars[ActiveCars.Count];
				PlaceCar(car, group.points[start]);
				ActiveCars.Add(car);
			}
		}
		// Cars left over from a level with more traffic are put away.
		for (int i = ActiveCars.Count; i < cars.Count; i++)
		{
			cars[i].gameObject.SetActive(false);
		}
		if (WaypointsLoaded != null)
		{
			WaypointsLoaded();
		}
	}

	/// <summary>
	/// A car of a triggered group waits for GroupTriggered, unless its trigger has started the group in this run:
	/// then it drives on.
	/// </summary>
	private void PlaceCar(TrafficVehicle car, TrafficPoint point)
	{
		car.InitVehicle(DrivingDirection.Ordered, point);
		if (triggeredGroups.Contains(point.Group))
		{
			car.enabled = true;
		}
	}

	/// <summary>
	/// Raised again each time the car's look-ahead passes the end, the first time some way before it.
	/// </summary>
	private void HandlePathFinished(TrafficVehicle car, TrafficPoint point)
	{
		switch (point.TrafficGroup.respawnMode)
		{
		case TrafficGroup.TrafficGroupRespawnMode.None:
			// The car coasts to a stop; out of sight it is put away.
			ActiveCars.Remove(car);
			((TrafficCarBehaviour)car).DisableObject();
			break;
		case TrafficGroup.TrafficGroupRespawnMode.Respawn:
			// Placed again in Update, outside the car's own step.
			if (!finishedCars.Contains(car) && Vector3.Distance(car.transform.position, point.transform.position) < respawnDistance)
			{
				finishedCars.Add(car);
			}
			break;
		}
	}

	private void Update()
	{
		foreach (TrafficVehicle car in finishedCars)
		{
			PlaceCar(car, car.TrafficPoint.TrafficGroup.points[0]);
		}
		finishedCars.Clear();

		if (ActiveCars == null)
		{
			return;
		}
		for (int i = 0; i < Mathf.Min(raysPerFrame, ActiveCars.Count); i++)
		{
			rayCar = (rayCar + 1) % ActiveCars.Count;
			TrafficVehicle car = ActiveCars[rayCar];
			if (car.enabled && car.gameObject.activeInHierarchy)
			{
				car.UpdateRay();
			}
		}
	}

	/// <summary>
	/// A traffic car as its prefab holds it: the body with its box collider and kinematic rigidbody on the
	/// TrafficCar layer, and the model with the wheels, the blinkers and the brake light (blank placeholder art).
	/// </summary>
	private TrafficVehicle CreateCar(int number)
	{
		GameObject body = new GameObject("TrafficCar" + number);
		body.SetActive(false);
		body.layer = LayerMask.NameToLayer("TrafficCar");
		body.transform.parent = transform;
		BoxCollider box = body.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 1, 2);
		box.size = new Vector3(2, 2, 4.5f);
		body.AddComponent<Rigidbody>().isKinematic = true;

		TrafficCarBehaviour car = body.AddComponent<TrafficCarBehaviour>();
		car.modelTransform = Part("Model", body.transform, new Vector3(0, 0.75f, 2), new Vector3(2, 1.5f, 4.5f));
		car.modelTransform.gameObject.AddComponent<MeshRenderer>();
		car.allWheelsTransform = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			car.allWheelsTransform[i] = Part("Wheel" + i, car.modelTransform, new Vector3(i % 2 == 0 ? -0.4f : 0.4f, -0.3f, i < 2 ? 0.3f : -0.3f), Vector3.one);
		}
		car.blinkerL = Lamp("BlinkerL", car.modelTransform, new Vector3(-0.4f, 0, -0.5f));
		car.blinkerR = Lamp("BlinkerR", car.modelTransform, new Vector3(0.4f, 0, -0.5f));
		car.stopLight = Lamp("StopLight", car.modelTransform, new Vector3(0, 0, -0.5f));
		car.VehicleType = (TrafficVehicleType)(number % Enum.GetValues(typeof(TrafficVehicleType)).Length);
		car.PathFinished += HandlePathFinished;
		body.SetActive(true);
		return car;
	}

	private static Transform Part(string name, Transform parent, Vector3 localPosition, Vector3 localScale)
	{
		Transform part = new GameObject(name).transform;
		part.parent = parent;
		part.localPosition = localPosition;
		part.localRotation = Quaternion.identity;
		part.localScale = localScale;
		return part;
	}

	/// <summary>
	/// A lamp at the back of the model, switched off.
	/// </summary>
	private static Renderer Lamp(string name, Transform model, Vector3 localPosition)
	{
		Renderer lamp = Part(name, model, localPosition, new Vector3(0.1f, 0.1f, 0.01f)).gameObject.AddComponent<MeshRenderer>();
		lamp.enabled = false;
		return lamp;
	}
}
