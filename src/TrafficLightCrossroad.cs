using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A crossroad with traffic lights, placed by level data. Each approach is a helper child named by its index,
/// from the parameters "helpers" (TransformValue[]: a box across the lane, its forward pointing out of the
/// crossroad) and "paths" (int[]: the path of each helper; opposite approaches share a path). The paths get
/// green in turn: straight and right (Normal), orange, a wait until the crossroad is empty, the left turns
/// (Left), and another wait before the next path. Cars that asked while their turn was red go when it comes.
/// </summary>
public class TrafficLightCrossroad : LevelElement
{
	public enum State
	{
		Normal,
		Left,
		WaitForEmpty,
		WaitForLeft,
		Orange
	}

	public class TrafficLightCarInfo
	{
		public TrafficCarBehaviour car;
		public int pathNo;
		public TrafficCrossroad.DirectionOnCrossroad dir;
		public bool canEnter;

		public TrafficLightCarInfo(TrafficCarBehaviour car, int pathNo, TrafficCrossroad.DirectionOnCrossroad dir, bool canEnter)
		{
			this.car = car;
			this.pathNo = pathNo;
			this.dir = dir;
			this.canEnter = canEnter;
		}
	}

	public bool DEBUG = false;
	public float greenTime = 10;
	public float orangeTime = 2;
	public float leftTime = 3;

	public int activePath;
	public State state;
	public TrafficLightCrossroadHelper[] crossroadHelpers;
	/// <summary>
	/// One entry per query of a car, let in or held; a car's entries go when it leaves.
	/// </summary>
	public List<TrafficLightCarInfo> carOnCrossroadInfo = new List<TrafficLightCarInfo>();

	private List<int> paths = new List<int>();
	private float stateEndTime;

	protected override void Awake()
	{
		base.Awake();
		// The element's own box is kept out of the cars' rays; its helpers are what they see.
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
	}

	protected override void ElementParametersLoaded()
	{
		base.ElementParametersLoaded();
		TransformValue[] helperTransforms = (TransformValue[])elementParameters["helpers"];
		int[] pathNumbers = (int[])elementParameters["paths"];
		crossroadHelpers = new TrafficLightCrossroadHelper[helperTransforms.Length];
		for (int i = 0; i < helperTransforms.Length; i++)
		{
			GameObject helperObject = new GameObject(i.ToString());
			helperObject.layer = LayerMask.NameToLayer("Crossroad");
			helperObject.transform.parent = transform;
			helperObject.transform.localPosition = helperTransforms[i].Position;
			helperObject.transform.localRotation = Quaternion.Euler(helperTransforms[i].Rotation);
			helperObject.transform.localScale = helperTransforms[i].Scale;
			helperObject.AddComponent<BoxCollider>().isTrigger = true;
			crossroadHelpers[i] = helperObject.AddComponent<TrafficLightCrossroadHelper>();
			crossroadHelpers[i].pathNo = pathNumbers[i];
			crossroadHelpers[i].trafficLights = this;
			helperObject.AddComponent<TrafficCrossroadCollider>();
			if (!paths.Contains(pathNumbers[i]))
			{
				paths.Add(pathNumbers[i]);
			}
		}
		ResetObjectState();
	}

	public override void ResetObjectState()
	{
		base.ResetObjectState();
		carOnCrossroadInfo.Clear();
		activePath = paths[0];
		SetState(State.Normal, greenTime);
	}

	public void RemoveCarInfo(TrafficCarBehaviour car)
	{
		carOnCrossroadInfo.RemoveAll(info => info.car == car);
	}

	private void Update()
	{
		switch (state)
		{
		case State.Normal:
			if (Time.time >= stateEndTime)
			{
				SetState(State.Orange, orangeTime);
			}
			break;
		case State.Orange:
			if (Time.time >= stateEndTime)
			{
				SetState(State.WaitForLeft, 0);
			}
			break;
		case State.WaitForLeft:
			if (IsEmpty())
			{
				SetState(State.Left, leftTime);
			}
			break;
		case State.Left:
			if (Time.time >= stateEndTime)
			{
				SetState(State.WaitForEmpty, 0);
			}
			break;
		case State.WaitForEmpty:
			if (IsEmpty())
			{
				activePath = paths[(paths.IndexOf(activePath) + 1) % paths.Count];
				SetState(State.Normal, greenTime);
			}
			break;
		}
	}

	private bool IsEmpty()
	{
		return !carOnCrossroadInfo.Exists(info => info.canEnter);
	}

	/// <summary>
	/// On green the held cars of the active path that may now go are let in.
	/// </summary>
	private void SetState(State newState, float duration)
	{
		state = newState;
		stateEndTime = Time.time + duration;
		foreach (TrafficLightCarInfo info in carOnCrossroadInfo.ToArray())
		{
			bool allowed = state == State.Normal ? info.dir != TrafficCrossroad.DirectionOnCrossroad.left
				: state == State.Left && info.dir == TrafficCrossroad.DirectionOnCrossroad.left;
			if (!info.canEnter && info.pathNo == activePath && allowed)
			{
				info.canEnter = true;
				info.car.EnterOnCrossway();
			}
		}
		if (DEBUG)
		{
			Debug.Log("trafficLights = " + name + ", activePath = " + activePath + ", state = " + state);
		}
	}
}
