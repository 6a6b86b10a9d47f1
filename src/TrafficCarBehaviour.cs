/*
 * Drives an AI traffic car along a chain of TrafficPoint paths. InitVehicle places the car on a
 * point and seeds two lookahead waypoints. FixedUpdate turns the angles to those waypoints into a
 * throttle value (_vertical) and a steering value (_horizontal), and Update moves and rotates the
 * transform from them and animates the wheels and body tilt. UpdateRay, which this class leaves
 * for others to call, casts one of three forward rays per call and sets the braking, slowCarAhead,
 * crossroadStop and onCrossroad flags that CalculateInput reads next. A collision puts the car
 * into a crashed state in which it coasts to a stop with hazard lights.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TrafficCarBehaviour : TrafficVehicle
{
	/// <summary>
	/// Number of lookahead waypoints. Index 0 drives steering; index 1 drives corner slowing and
	/// aims the forward rays.
	/// </summary>
	public const int ANALIZED_POINTS_COUNT = 2;

	public Transform modelTransform;

	public Transform[] allWheelsTransform;

	private DrivingDirection carDirection;

	public float rayAngleFactor = 0.5f;

	public float maxSpeed = 10;
	public float cornersSpeed = 5;
	public float carAcceleration = 0.0066f;

	public float suspensionSoftnes = 1;
	private float maxBrakeForce = 3;

	/// <summary>
	/// Distance at which each waypoint counts as reached. Waypoint 0 advances within 2 units and
	/// waypoint 1 within 12, so waypoint 1 is kept further ahead.
	/// </summary>
	public float[] waypointDistanceTrigger = new float[]{2, 12};

	public float steeringLerpFactor = 0.264f;
	public float maxTurnSpeedFactor = 0.5f;
	private float defaultRayLength = 12;

	/// <summary>
	/// The TrafficPoint whose path each lookahead waypoint currently lies on.
	/// </summary>
	private TrafficPoint[] analizedTrafficPoint = new TrafficPoint[ANALIZED_POINTS_COUNT];

	public Renderer blinkerR;
	public Renderer blinkerL;
	public Renderer stopLight;

	private Transform trans;
	private Rigidbody rigid;

	private Material blinkerMaterialR;
	private Material blinkerMaterialL;
	private Material myTailLampsMaterial;

	private RaycastHit[] raycast;
	private RaycastHit raycastHit;

	public bool crossroadStop;

	/// <summary>
	/// Crossroad colliders the car is registered with. CheckBackRay matches hits against this list
	/// to leave a crossroad, and a crash releases the car from its first entry.
	/// </summary>
	private List<TrafficCrossroadCollider> currentCrossList;

	/// <summary>
	/// Last traffic car hit by a forward ray. While forceGo is set, CheckRay compares new hits
	/// against it.
	/// </summary>
	private TrafficCarBehaviour carInFrontOfMe;

	private Vector3 vUp = Vector3.up;

	private Vector3[] waypointPosition;
	private Vector3[] rayDeltaPositions;
	private Vector3[] rayPositions;
	/// <summary>
	/// Local offset 2 units behind the car's origin. Waypoint angles and distances are measured
	/// from the world point it maps to.
	/// </summary>
	private Vector3 waypointCalculationDeltaPosition;
	private Vector3 waypointCalculationPosition;
	/// <summary>
	/// Negated model offset. Turning pivots around the world point this offset maps to.
	/// </summary>
	private Vector3	rotationPointDeltaPosition;
	private Vector3 rotationPoint;
	private float slowerCarMaxSpeed; 

	private Vector3 targetModelRotVec;
	private Vector3 vZero = Vector3.zero;

	private Vector3 trans_forward;
	private Vector3 trans_position;

	public bool isVisible;

	/// <summary>
	/// Progress from 0 to 1 along the current point's path, one value per waypoint.
	/// </summary>
	private float[] waypointPathPointFactor;
	/// <summary>
	/// Per-waypoint factor step, equal to nextPointFactorStep divided by the point's PathLength.
	/// For example, a PathLength of 13.3 gives a step of 0.1, so ten advances cross that point.
	/// </summary>
	private float[] nextPointFactor;
	private float nextPointFactorStep = 1.33f;
	private float[] deltaAngle;

	/// <summary>
	/// Smallest distance seen so far to each waypoint. A larger reading means the car has passed
	/// the waypoint.
	/// </summary>
	private float[] maxDistance;
	private float[] currentDistance;

	private Vector3 rayDirection;
	private float rayLength;
	private float defaultRayLength_05f;

	private bool slowPerformance;

	public bool crashed;

	private float currentCarBrakeFactor;
	private float minBrakingDuration = 0.5f;

	private float moveDot;
	private float acceleration;

	public float TURN_ANGLE_TRIGGER = 1;
	private float allowTailLampsOffTime;

	private float targetWheelRotationAngle;

	/// <summary>
	/// Throttle, multiplied by maxSpeed to get the translation speed. _horizontal is steering,
	/// eased toward a value between -1 and 1.
	/// </summary>
	private float _vertical;
	private float _horizontal;

	private bool brakeLampsOn;

	private float angle1;
	private float angle2;
	private float _deltaAngle;

	/// <summary>
	/// Time after which Update clears the braking flag.
	/// </summary>
	private float disableBrakingTime;

	private float prevVelocity;
	private float velocity;

	private int trafficLayerId;
	private int playerCarLayerId;
	private int crossroadLayerId;
	private int rayPositionIndex = 0;

	private float maxWheelAngle = 60;

	/// <summary>
	/// Set for one second by ForceGo. While it is set and the car is off a crossroad, a repeat hit
	/// on carInFrontOfMe is skipped.
	/// </summary>
	private bool forceGo;
	private bool onCrossroad;
	private bool braking;
	private bool slowCarAhead;
	private bool triggered;
	private int myGroupID;

	public float currentTranslateSpeed;
	public float wheelRotationFactor = 50;


	private float prevTranslateSpeed;
	private float crossroadBrakeForce;

	public bool DEBUG = false;

	
	public override Transform Model
	{
		get
		{
			return modelTransform;
		}
	}
	
	
	/// <summary>
	/// Deactivates the GameObject only while isVisible is false, so a car marked visible stays
	/// active.
	/// </summary>
	public void DisableObject()
	{
		if(isVisible)
		{
			return;
		}
		
		gameObject.SetActive(false);
	}

	private void Awake()
	{
		// Half the ray length, cached for CheckRay's shortened ray while steering.
		defaultRayLength_05f = defaultRayLength * 0.5f;
		trans = transform;
		rigid = rigidbody;

		trafficLayerId = LayerMask.NameToLayer("TrafficCar");
		playerCarLayerId = LayerMask.NameToLayer("Vehicle");
		crossroadLayerId = LayerMask.NameToLayer("Crossroad");

		Vector3 size = ((BoxCollider)this.collider).size;
		Vector3 boxColliderCenter = ((BoxCollider)this.collider).center;

		rayPositions = new Vector3[3];
		rayDeltaPositions = new Vector3[3];
		
		// Three ray origins on the collider's front edge (right corner, centre, left corner), each
		// inset 0.1 and raised 1.5. For example, size.x = 2 gives x offsets of 0.9, 0 and -0.9.
		rayDeltaPositions[0] = new Vector3(size.x / 2 - 0.1f, 1.5f, size.z / 2 - 0.1f + boxColliderCenter.z);
		rayDeltaPositions[1] = new Vector3(0, 1.5f, size.z / 2 - 0.1f + boxColliderCenter.z);
		rayDeltaPositions[2] = new Vector3(-(size.x / 2 - 0.1f), 1.5f, size.z / 2 - 0.1f + boxColliderCenter.z);

		waypointCalculationDeltaPosition = new Vector3(0, 0, -2);
		rotationPointDeltaPosition = -modelTransform.localPosition;

		modelTransform.gameObject.AddComponent<RendererVisibleCheck>().car = this;

		// Slower devices skip the suspension tilt in Update.
		if(Performance.DevicePerformance.Instance.ClassSlowerEqual(Performance.DevicePerformanceClass.Medium_Slow))
		{
			slowPerformance = true;

		}	else
		{
			slowPerformance = false;
		}
		
		
	}
	
	/// <summary>
	/// Removes the group-trigger handler each time the component is disabled, provided the manager
	/// still exists.
	/// </summary>
	private void OnDisable()
	{
		if(TrafficManager.Instance != null)
		{
			TrafficManager.Instance.GroupTriggered -= GroupTriggered;
		}
	}
	
	/// <summary>
	/// Picks a reference point past the current path segment: the start of the current point when
	/// Inversed, otherwise the start of the next point. If that point is closer than 33 units, a
	/// further point is used instead. The heading from waypointCalculationPosition to that point is
	/// compared with the heading from the centre ray origin to waypoint 1. Between 10° and 170°
	/// gives right, the mirrored range gives left, and anything else gives straight. For example,
	/// 25° gives right and 175° gives straight.
	/// </summary>
	private TrafficCrossroad.DirectionOnCrossroad CheckDirectionOnCrossroad()
	{
		bool pointFix = false;
		Vector3 nextPointPosition;
		switch(carDirection)
		{
			case DrivingDirection.Inversed:
			nextPointPosition = analizedTrafficPoint[0].GetPathPoint(0);
			if(Vector3.Distance(trans_position, nextPointPosition) < 33)
			{
				pointFix = true;
				nextPointPosition = analizedTrafficPoint[0].PreviousTrafficPoint.GetPathPoint(0);
			}

			if(DEBUG)
			{
				Debug.Log("_ " + Vector3.Distance(trans_position, nextPointPosition) + ", fix = " + pointFix + ", " + name + ", curr = " + analizedTrafficPoint[0].Group + ":" + analizedTrafficPoint[0].Index + ", prev = " + analizedTrafficPoint[0].PreviousTrafficPoint.Group + ":" + analizedTrafficPoint[0].PreviousTrafficPoint.Index);
			}

			break;
			default:
			nextPointPosition = analizedTrafficPoint[0].NextTrafficPoint.GetPathPoint(0);
			if(Vector3.Distance(trans_position, nextPointPosition) < 33)
			{
				pointFix = true;
				nextPointPosition = analizedTrafficPoint[0].NextTrafficPoint.GetPathPoint(1);
			}

			if(DEBUG)
			{
				Debug.Log("_ " + Vector3.Distance(trans_position, nextPointPosition) + ", second point = " + pointFix + ", " + name + ", curr = " + analizedTrafficPoint[0].Group + ":" + analizedTrafficPoint[0].Index + ", next = " + analizedTrafficPoint[0].NextTrafficPoint.Group + ":" + analizedTrafficPoint[0].NextTrafficPoint.Index);
			}
			break;
		}
		Vector3 diffNext = waypointPosition[1] - rayPositions[1];
		float deltaAngle = GetDeltaAngle(nextPointPosition.x - waypointCalculationPosition.x, nextPointPosition.z - waypointCalculationPosition.z, diffNext.x, diffNext.z);

		float deltaAngleLimit = 10;
		if(deltaAngle > deltaAngleLimit && deltaAngle < 180 - deltaAngleLimit)
		{
			return TrafficCrossroad.DirectionOnCrossroad.right;
		} else if(deltaAngle < -deltaAngleLimit && deltaAngle > -(180 - deltaAngleLimit))
		{
			return TrafficCrossroad.DirectionOnCrossroad.left;
		} else
		{
			return TrafficCrossroad.DirectionOnCrossroad.straight;
		}
	}
	
	
		
	/// <summary>
	/// Blinks 0.2 s on and 0.33 s off. Because of the do-while, at least one blink runs, and
	/// blinking repeats while the car is on or stopped at a crossroad. A straight direction does
	/// nothing.
	/// </summary>
	private IEnumerator StartBlink(TrafficCrossroad.DirectionOnCrossroad dir)
	{
		if(dir == TrafficCrossroad.DirectionOnCrossroad.right)
		{
			do
			{
				blinkerR.enabled = true;	
				yield return new WaitForSeconds(0.2f);
				blinkerR.enabled = false;
				yield return new WaitForSeconds(0.33f);
			} while(onCrossroad || crossroadStop);
			
		} else if(dir == TrafficCrossroad.DirectionOnCrossroad.left)
		{
			do
			{
				blinkerL.enabled = true;	
				yield return new WaitForSeconds(0.2f);
				blinkerL.enabled = false;
				yield return new WaitForSeconds(0.33f);
			} while(onCrossroad || crossroadStop);
		}
	}
	
	private void EnableWarningLights()
	{
		// Also ends any running turn-signal coroutine before the hazard lights start.
		StopAllCoroutines();
		StartCoroutine(StartWarningBlink());
	}
	
	/// <summary>
	/// Flashes both blinkers together until crashed is cleared by InitVehicle.
	/// </summary>
	private IEnumerator StartWarningBlink()
	{
		do
		{
			blinkerL.enabled = true;
			blinkerR.enabled = true;
			yield return new WaitForSeconds(0.2f);
			blinkerL.enabled = false;
			blinkerR.enabled = false;
			yield return new WaitForSeconds(0.33f);
		} while(crashed);
	}
	
	/// <summary>
	/// Each request to turn the lamps on pushes the allowed off time 0.5 s ahead, and requests to
	/// turn them off are ignored until then. For example, after an on request at t = 3.0, off
	/// requests before t = 3.5 do nothing.
	/// </summary>
	private void SetBrakeLamps(bool state)
	{
		if(state)
		{
			allowTailLampsOffTime = Time.time + 0.5f;
			if(!brakeLampsOn)
			{
				brakeLampsOn = state;
				stopLight.enabled = true;
			}
		} else if(!state && brakeLampsOn && allowTailLampsOffTime < Time.time)
		{
			brakeLampsOn = state;
			stopLight.enabled = false;
		}		
	}
	
	/// <summary>
	/// Re-enables a car held back by a triggered start once the manager signals its group.
	/// </summary>
	private void GroupTriggered(int groupID)
	{
		if(groupID == myGroupID)
		{
			enabled = true;
		}
	}
	
	public override void InitVehicle(DrivingDirection direction, TrafficPoint point)
	{
		base.InitVehicle(direction, point);
		if(currentCrossList == null)
		{
			currentCrossList = new List<TrafficCrossroadCollider>();
		} else
		{
			// Empties the list kept from the car's previous use.
			currentCrossList.RemoveRange(0, currentCrossList.Count);
		}

		_vertical = 0;
		_horizontal = 0;
		
		trans_position = point.transform.position;
		trans.position = trans_position;

		carDirection = direction;
		
		// Faces the car a short way along its path. An Inversed car looks at 0.97 of the previous
		// point's path, and an Ordered car looks at 0.03 of its own point's path.
		if(carDirection == DrivingDirection.Inversed)
		{
			if(point.PreviousTrafficPoint != null)
			{
				trans.LookAt(point.PreviousTrafficPoint.GetPathPoint(0.97f));
			}
		} else
		{
			trans.LookAt(point.GetPathPoint(0.03f));
		}

		// Keeps only the yaw so the car sits level.
		trans.localRotation = Quaternion.Euler(0, trans.localRotation.eulerAngles.y, 0);
		isVisible = true;
		slowCarAhead = false;

		// A crash turned physics on, so a reused car goes back to kinematic.
		if(crashed)
		{
			crashed = false;
			rigid.isKinematic = true;
		}
		
		blinkerL.enabled = false;
		blinkerR.enabled = false;
		onCrossroad = false;
		crossroadStop = false;
		braking = false;

		waypointPosition = new Vector3[ANALIZED_POINTS_COUNT];
		waypointPathPointFactor = new float[ANALIZED_POINTS_COUNT];
		nextPointFactor = new float[]{0.1f, 0.1f};
		deltaAngle = new float[ANALIZED_POINTS_COUNT];

		maxDistance = new float[]{float.MaxValue, float.MaxValue};
		currentDistance = new float[ANALIZED_POINTS_COUNT];

		for(int i = 0; i < ANALIZED_POINTS_COUNT; i++)
		{
			maxDistance[i] = float.MaxValue;
			currentDistance[i] = 0;
			waypointPathPointFactor[i] = 0;
		}

		SetBrakeLamps(false);

		// Each waypoint starts on the spawn point and advances once with the initial 0.1 step. An
		// Inversed waypoint at factor 0 drops below 0 and moves to the previous point at factor 1.
		// The step is then recomputed from whatever point the waypoint landed on.
		for(int i = 0; i < ANALIZED_POINTS_COUNT; i++)
		{
			analizedTrafficPoint[i] = point;
			GetNextWaypoint(i);

			nextPointFactor[i] = nextPointFactorStep / analizedTrafficPoint[i].PathLength;
		}

		myGroupID = point.Group;
		// Cars in a triggered-start group wait disabled until GroupTriggered fires for their
		// group.
		triggered = point.TrafficGroup.groupType == TrafficGroup.TrafficGroupType.TriggeredStart;

		if(triggered)
		{
			// Disabled first: disabling an enabled car runs OnDisable, which drops the handler.
			enabled = false;
			TrafficManager.Instance.GroupTriggered += GroupTriggered;
		} else
		{
			enabled = true;
		}
	}
	
	/// <summary>
	/// Advances one waypoint by a single step: forward for Ordered, backward for Inversed. Crossing
	/// the end of a path moves the waypoint to the neighbouring point, resets the factor to 0 or 1,
	/// and recomputes the step. For example, 0.95 + 0.1 becomes factor 0 on the next point. With no
	/// neighbouring point, a group whose respawnMode is None marks the car crashed, PathFinished is
	/// raised, and the waypoint position is left unchanged.
	/// </summary>
	private void GetNextWaypoint(int index)
	{
		switch(carDirection)
		{
			case DrivingDirection.Ordered:
			waypointPathPointFactor[index] += nextPointFactor[index];
			if(waypointPathPointFactor[index] >= 1)
			{
				waypointPathPointFactor[index] = 0;
				if(analizedTrafficPoint[index].NextTrafficPoint == null)
				{
					if(analizedTrafficPoint[index].TrafficGroup.respawnMode == TrafficGroup.TrafficGroupRespawnMode.None)
					{
						crashed = true;
					}

					OnPathFinished(analizedTrafficPoint[index]);
					
					return;
				}
				
				analizedTrafficPoint[index] = analizedTrafficPoint[index].NextTrafficPoint;
				nextPointFactor[index] = nextPointFactorStep / analizedTrafficPoint[index].PathLength;
			}
			waypointPosition[index] = analizedTrafficPoint[index].GetPathPoint (waypointPathPointFactor[index]);
			break;
			case DrivingDirection.Inversed:
			waypointPathPointFactor[index] -= nextPointFactor[index];
			if(waypointPathPointFactor[index] <= 0)
			{
				waypointPathPointFactor[index] = 1;
				if(analizedTrafficPoint[index].PreviousTrafficPoint == null)
				{
					if(analizedTrafficPoint[index].TrafficGroup.respawnMode == TrafficGroup.TrafficGroupRespawnMode.None)
					{
						crashed = true;
					}
					
					OnPathFinished(analizedTrafficPoint[index]);
					
					return;
				}
				
				analizedTrafficPoint[index] = analizedTrafficPoint[index].PreviousTrafficPoint;
				nextPointFactor[index] = nextPointFactorStep / analizedTrafficPoint[index].PathLength;
			}
			waypointPosition[index] = analizedTrafficPoint[index].GetPathPoint (waypointPathPointFactor[index]);
			break;
		}
	}
	
	/// <summary>
	/// Caches the pivot, the measuring point and the forward vector. CalculateInput and the rays
	/// rely on these values being current.
	/// </summary>
	private void UpdateForwardsTmp()
	{
		waypointCalculationPosition = trans.TransformPoint(waypointCalculationDeltaPosition);
		rotationPoint = trans.TransformPoint(rotationPointDeltaPosition);

		trans_forward = trans.forward;
	}
	
	private void UpdateRayPositions()
	{
		for(int i = 0; i < rayPositions.Length; i++)
		{
			rayPositions[i] = trans.TransformPoint(rayDeltaPositions[i]);
		}
	}


	private void FixedUpdate()
	{
		UpdateForwardsTmp();
		CalculateInput();

		// Waypoints advance only while the throttle is positive, so a stopped car keeps its
		// targets.
		if(_vertical > 0)
		{
			CheckDistanceFromWaypoints();
		}
	}
	

	
	private void Update()
	{
		// Translation runs first because it sets the currentTranslateSpeed that rotation scales
		// by.
		UpdateTransformTranslate();
		UpdateTransformRotation();

		if(isVisible)
		{
			UpdateWheelRotation();
			
			if(!slowPerformance)
			{
				UpdateSuspensionRotation();
			}
		}
	
		if(braking)
		{
			if(disableBrakingTime < Time.time)
			{
				braking = false;
			}
		}


	}
	
	
	public override void UpdateRay()
	{
		// Crashed cars cast no rays. Ray origins are refreshed from the current transform before
		// each cast.
		if(crashed)
		{
			return;
		}
		UpdateRayPositions();
		CheckRay();
	}
	
	
	private void UpdateTransformTranslate()
	{
		prevTranslateSpeed = currentTranslateSpeed;
		currentTranslateSpeed = _vertical * maxSpeed;
		// Per-frame change in speed, used by the suspension pitch.
		acceleration = currentTranslateSpeed - prevTranslateSpeed;

		trans.Translate(trans_forward * currentTranslateSpeed * Time.deltaTime, Space.World);
		trans_position = trans.position;
	}
	
	/// <summary>
	/// Turn rate grows linearly with speed up to maxSpeed × maxTurnSpeedFactor, then fades from 1
	/// toward 0.5. With maxSpeed 10 and a factor of 0.5, the ratio is 0.5 at speed 2.5 and 0.75 at
	/// speed 10. At speed 10 and full steering, that gives 0.75 × 60 = 45° per second. A stationary
	/// car does not turn.
	/// </summary>
	private void UpdateTransformRotation()
	{	
		if(currentTranslateSpeed > maxSpeed * maxTurnSpeedFactor)
		{
			targetWheelRotationAngle = _horizontal * Mathf.Lerp(1, 0.5f, (currentTranslateSpeed - maxSpeed * maxTurnSpeedFactor) / maxSpeed);
		} else
		{
			targetWheelRotationAngle = _horizontal * (currentTranslateSpeed / (maxSpeed * maxTurnSpeedFactor));
		}
		
		trans.RotateAround(rotationPoint, vUp, targetWheelRotationAngle * maxWheelAngle * Time.deltaTime);

	}
	
	
	private void CalculateInput()
	{
		// A crashed car eases both inputs toward 0 and disables itself once both fall below 0.1.
		if(crashed)
		{
			_vertical = Mathf.Lerp(_vertical, 0, Time.deltaTime);
			_horizontal = Mathf.Lerp(_horizontal, 0, Time.deltaTime);
			
			if(Mathf.Abs(_vertical) < 0.1f && Mathf.Abs(_horizontal) < 0.1f)
			{
				enabled = false;
			}
			return;
		}

		for(int i = 0; i < ANALIZED_POINTS_COUNT; i++)
		{
			deltaAngle[i] = GetAngle(i);
			
			// Angles under 1° are treated as zero to avoid jitter.
			if(Mathf.Abs(deltaAngle[i]) < 1)
			{
				deltaAngle[i] = 0;
			}
		}
		
		if(crossroadStop)
		{
			if(_vertical > 0.05f)
			{
				// The lerp weight grows by 10% each step, so the stop gets sharper. Below 0.05 the
				// throttle snaps to 0.
				_vertical = Mathf.Lerp(_vertical, 0, crossroadBrakeForce * 0.033f);
				crossroadBrakeForce *= 1.1f;
			} else
			{
				_vertical = 0;
			}
			
			SetBrakeLamps(true);
			
		} else
		{
			// A bend at waypoint 1 clears slowCarAhead and takes 0.0266 off the throttle each step
			// while the car is faster than cornersSpeed.
			bool turningWheelMoreDeltaAngle = Mathf.Abs(deltaAngle[1]) > TURN_ANGLE_TRIGGER;
			
			if(turningWheelMoreDeltaAngle)
			{
				slowCarAhead = false;
				if(currentTranslateSpeed > cornersSpeed)
				{
					_vertical -= 0.0266f;
					SetBrakeLamps(true);
				}
			}
			
			if(braking)
			{
				// Braking eases the throttle toward 0 at a rate scaled by the brake factor set in
				// CheckRay or Wait.
				_vertical = Mathf.Lerp(_vertical, 0, 0.033f * currentCarBrakeFactor);
				SetBrakeLamps(true);
				
			} else if(_vertical < 1)
			{
				// Acceleration rules: in a bend, accelerate only below 90% of cornersSpeed. With a
				// free road, take the full step. Behind a slower car, take half a step until its
				// maxSpeed is reached.
				if(turningWheelMoreDeltaAngle)
				{
					if(currentTranslateSpeed < cornersSpeed * 0.9f)
					{
						_vertical += carAcceleration;
						SetBrakeLamps(false);
					}
					
				} else if (!slowCarAhead)
				{
					_vertical += carAcceleration;
					SetBrakeLamps(false);
					
				} else if(slowCarAhead && currentTranslateSpeed < slowerCarMaxSpeed)
				{
					_vertical += carAcceleration * 0.5f;
					SetBrakeLamps(false);
					
				}
				
			}
			
		}
		
		// Steering follows waypoint 0 at 0.05 per degree, clamped, so 20° or more gives full lock.
		// The result is eased by steeringLerpFactor each step.
		_horizontal = Mathf.Lerp(_horizontal, Mathf.Clamp(deltaAngle[0] * 0.05f, -1, 1), steeringLerpFactor);
	}
	
	private float GetAngle(int index)
	{
		return GetDeltaAngle(waypointPosition[index].x - waypointCalculationPosition.x, waypointPosition[index].z - waypointCalculationPosition.z, trans_forward.x, trans_forward.z);
	}

	/// <summary>
	/// Returns heading(a) minus heading(b) in degrees, where Atan2(x, z) gives each vector's
	/// heading in the XZ plane. The value is wrapped into ±180. For example, a = (1, 0) and b = (0,
	/// 1) give 90. Positive values mean a lies clockwise of b seen from above.
	/// </summary>
	private float GetDeltaAngle(float a1, float a2, float b1, float b2)
	{
		angle1 = Mathf.Atan2(a1, a2);
		angle2 = Mathf.Atan2(b1, b2);
		
		_deltaAngle = (angle2 - angle1) * -57.29578f;
		if(_deltaAngle > 180)
		{
			return _deltaAngle - 360;
		} else if(_deltaAngle < -180)
		{
			return _deltaAngle + 360;
		} else
		{
			return _deltaAngle;
		}
	}
	
	private void CheckDistanceFromWaypoints()
	{
		if(DEBUG)
		{
			Debug.Log("CheckDistanceFromWaypoints: waypointCalculationPosition = " + waypointCalculationPosition + ", waypointPosition[0] = " + waypointPosition[0] + ", waypointPosition[1] = " + waypointPosition[1]);
		}

		// A waypoint advances when it is within its trigger distance or when the distance has
		// grown since the last check. Resetting maxDistance lets the next waypoint's first reading
		// be stored. For example, readings of 5, 4 and then 4.5 trigger an advance at 4.5.
		for(int i = 0; i < ANALIZED_POINTS_COUNT; i++)
		{
			currentDistance[i] = Vector3.Distance(waypointCalculationPosition, waypointPosition[i]);
			if(maxDistance[i] < currentDistance[i] || currentDistance[i] < waypointDistanceTrigger[i])
			{
				maxDistance[i] = float.MaxValue;
				GetNextWaypoint(i);
			} else
			{
				maxDistance[i] = currentDistance[i];
			}
		}
	}
	
	private Vector3 GetPathPointAtDistnace(float distance)
	{
		Vector3 wayPointPosition = waypointCalculationPosition;
		float calcDist = 0;
		float factor = waypointPathPointFactor[1];
		TrafficPoint tp = analizedTrafficPoint[1];
		int watchDogIndex = 0;
		do
		{
			if(watchDogIndex++ > 10000)
			{
				Debug.LogError("WatchDog");
				break;
			}
			factor += 0.2f;
			if(factor >= 1)
			{
				tp = tp.NextTrafficPoint;
			}
			calcDist = Vector3.Distance(wayPointPosition, tp.GetPathPoint(factor));
		} while(calcDist < distance);

		return tp.GetPathPoint(factor);
	}

	
	private void CheckRay()
	{
		// The ray is 12 units when driving nearly straight and shorter while steering. For
		// example, |h| = 0.1 gives 6 + 5.4 = 11.4, and |h| ≥ 0.25 gives 6.
		if(Mathf.Abs(_horizontal) < 0.1f)
		{
			rayLength = defaultRayLength;
		} else
		{
			rayLength = defaultRayLength_05f + Mathf.Lerp(defaultRayLength_05f, 0, Mathf.Abs(_horizontal * 4));
		}
		// Cycles through the three origins, so each origin casts once every third call.
		rayPositionIndex++;
		
		if(rayPositionIndex == rayPositions.Length)
		{
			rayPositionIndex = 0;
		}

		rayDirection = waypointPosition[1] - rayPositions[1];
		rayDirection.y = 0;
		// Flattened direction toward waypoint 1, blended with the forward vector by
		// rayAngleFactor.
		rayDirection = Vector3.Lerp(trans_forward, rayDirection.normalized, rayAngleFactor);
		bool hit = Physics.Raycast(rayPositions[rayPositionIndex], rayDirection, out raycastHit, rayLength);
		
		if(hit)
		{
			int layer = raycastHit.collider.gameObject.layer;
			if(layer == trafficLayerId)
			{
				// Cars facing the opposite way are ignored.
				if (Vector3.Dot(trans_forward, raycastHit.collider.transform.forward) < 0)
				{
					return;
				}

				if(!onCrossroad && forceGo && carInFrontOfMe == raycastHit.collider.GetComponent<TrafficCarBehaviour>())
				{
					
				} else
				{
					
					carInFrontOfMe = raycastHit.collider.GetComponent<TrafficCarBehaviour>();

					if(carInFrontOfMe == this)
					{
						return;
					}
					
					// A crashed car ahead triggers full braking for minBrakingDuration.
					if(carInFrontOfMe.crashed)
					{
						slowCarAhead = false;
						currentCarBrakeFactor = maxBrakeForce;
						braking = true;
						disableBrakingTime = Time.time + minBrakingDuration;
					} else
					{
						slowerCarMaxSpeed = carInFrontOfMe.maxSpeed;

						float angle = Vector3.Angle(carInFrontOfMe.trans_forward, trans_forward);
						if(angle < 45)
						{
							slowCarAhead = true;
							// Brake force falls linearly with distance: (1 - distance / rayLength)
							// × maxBrakeForce. For example, a hit at 3 of 12 gives 0.75 × 3 =
							// 2.25. Both branches compute the same force; only headings within 45°
							// count as following a slower car.
							currentCarBrakeFactor = (-(1 / rayLength) * raycastHit.distance + 1) * maxBrakeForce;
						} else
						{
							slowCarAhead = false;
							currentCarBrakeFactor = (-(1 / rayLength) * raycastHit.distance + 1) * maxBrakeForce;
						}
						
						if(DEBUG)
						{
							Debug.Log("slowCarAhead = " + slowCarAhead + ", currentCarBrakeFactor = " + currentCarBrakeFactor + ", fac = " + (-(1 / rayLength) * raycastHit.distance + 1));
						}

						braking = true;
						disableBrakingTime = Time.time + minBrakingDuration;
						
						// When cached headings differ by more than 90° and both cars are stopped,
						// this car asks the car ahead to wait and pushes on for one second.
						if(angle > 90 && currentTranslateSpeed < 0.01f && carInFrontOfMe.currentTranslateSpeed < 0.01f)
						{
							CheckLeftRay();
							ForceGo();
						}
					}
				}
				
				
			} else if(!crossroadStop && !onCrossroad)
			{
				// Crossroad hits are checked only while the car is neither stopped at nor already
				// on a crossroad.
				if(layer == crossroadLayerId)
				{
					TrafficCrossroadCollider cross = raycastHit.collider.GetComponent<TrafficCrossroadCollider>();
					TrafficCrossroad.DirectionOnCrossroad direction = CheckDirectionOnCrossroad();
					
					switch(cross.type)
					{
						case TrafficCrossroadCollider.Type.basic:
						// The car enters a basic crossroad only when it is empty. Otherwise it
						// stops, with a brake force based on distance; for example, a hit at 6 of
						// 12 gives (0.5 + 0.01) × 3 = 1.53. Either way, the car is registered with
						// the crossroad together with its turn direction.
						if(cross.IsEmpty())
						{
							onCrossroad = true;
						} else
						{
							crossroadStop = true;
							crossroadBrakeForce = (-(1 / rayLength) * raycastHit.distance + 1 + 0.01f) * maxBrakeForce;
						}

						currentCrossList.Add(cross);
						cross.AddCar(this, direction);

						StartCoroutine (StartBlink (direction));
						break;
						
						case TrafficCrossroadCollider.Type.trafficLight:
						
						// Traffic-light colliders facing the same way as the car are ignored.
						if (Vector3.Dot(raycastHit.collider.transform.forward, trans_forward) > 0)
						{
							return;
						}

						onCrossroad = true;
						bool canEnter = cross.CanEnterOnCrossroads(this, direction);
						
						if(!canEnter)
						{
							crossroadStop = true;
							crossroadBrakeForce = (-(1 / rayLength) * raycastHit.distance + 1 + 0.01f) * maxBrakeForce;
						}

						// Replaces the list with the crossroad's exit colliders, which
						// CheckBackRay then looks for.
						currentCrossList = cross.GetExitingCrossColliderList();

						StartCoroutine(StartBlink(direction));
						break;
					}
					
					if(DEBUG)
					{
						Debug.Log("cross.type = " + cross.type + ", crossroadBrakeForce = " + crossroadBrakeForce + ", raycastHit.distance = " + raycastHit.distance);
					}

				}
			}

			// For the player vehicle, both braking time and brake force shrink with distance. For
			// example, a hit at 3 of 12 gives 0.75 s of braking with a factor of 2.25.
			if(layer == playerCarLayerId)
			{
				braking = true;
				float brakingFactor = -(1 / rayLength) * raycastHit.distance + 1;
				disableBrakingTime = Time.time + brakingFactor;
				currentCarBrakeFactor = brakingFactor * maxBrakeForce;
			}
		}
		
		if(onCrossroad)
		{
			CheckBackRay();
		}
	}
	
	/// <summary>
	/// Releases a car held at a crossroad and marks it as being on it.
	/// </summary>
	public void EnterOnCrossway()
	{
		slowCarAhead = false;
		crossroadStop = false;
		onCrossroad = true;
	}
	
	/// <summary>
	/// Casts 24 units backward from 1 unit above the car. A hit on a listed crossroad collider ends
	/// the crossroad, except for a traffic-light collider facing against the car. Clearing
	/// onCrossroad also lets the turn-signal loop finish.
	/// </summary>
	private void CheckBackRay()
	{
		bool hit = Physics.Raycast(trans_position + vUp, -trans_forward, out raycastHit, defaultRayLength * 2);

		if(hit && raycastHit.collider.gameObject.layer == crossroadLayerId)
		{
			TrafficCrossroadCollider cross = raycastHit.collider.GetComponent<TrafficCrossroadCollider>();
			if(currentCrossList.Contains(cross))
			{
				if (cross.type == TrafficCrossroadCollider.Type.trafficLight && Vector3.Dot(raycastHit.collider.transform.forward, trans_forward) < 0)
				{
					return;
				}

				currentCrossList.RemoveRange(0, currentCrossList.Count);
				cross.RemoveCar(this);
				onCrossroad = false;
			}
		}
	}
	
	private void CheckLeftRay()
	{
		// The direction is forward minus right, 45° to the front-left, cast 24 units. The other
		// car is told to wait only if it is the same car that blocked this one.
		bool hit = Physics.Raycast(waypointCalculationPosition, trans_forward * defaultRayLength * 2 - trans.right * defaultRayLength * 2, out raycastHit, defaultRayLength * 2);
		
		if(hit && raycastHit.collider.gameObject.layer == trafficLayerId)
		{
			if(carInFrontOfMe == raycastHit.collider.GetComponent<TrafficCarBehaviour>())
			{
				carInFrontOfMe.Wait();
			}
		}
	}
	
	private void ForceGo()
	{
		forceGo = true;
		// Invoke finds EndForceGo by name, so renaming that method silently disables the reset.
		Invoke("EndForceGo", 1);
	}
	
	private void EndForceGo()
	{
		forceGo = false;
	}
	
	/// <summary>
	/// Brakes for one second using the existing brake factor.
	/// </summary>
	public void Wait()
	{
		braking = true;
		disableBrakingTime = Time.time + 1;
	}
	


	private float ClampAngle(float angle, float min, float max) 
	{
		if(angle < -360F)
		{
			angle += 360F;
		}
		
		if(angle > 360F)
		{
			angle -= 360F;
		}
		
		return Mathf.Clamp(angle, min, max);
	}
	
	/// <summary>
	/// Pitch comes from the per-frame speed change and roll from steering, each multiplied by
	/// softness × 6 degrees. The model eases 10% toward the target per frame. For example,
	/// _horizontal 0.5 with softness 1 gives 3° of roll.
	/// </summary>
	private void UpdateSuspensionRotation()
	{
		if(_vertical < 0.05f)
		{
			targetModelRotVec = vZero;
		} else
		{
			targetModelRotVec.x = -acceleration * suspensionSoftnes * 6;
		}
		
		if(Mathf.Abs(_horizontal) > 0.05f)
		{
			targetModelRotVec.z = _horizontal * suspensionSoftnes * 6;
		} else
		{
			targetModelRotVec.z = 0;
		}
		modelTransform.localRotation = Quaternion.Lerp(modelTransform.localRotation, Quaternion.Euler(targetModelRotVec), 0.1f);
	}
	

	private Vector3 rotTmp;
	private float frontWheelAngleTmp;

	/// <summary>
	/// X accumulates wheel spin. Y eases the front-wheel steer angle toward _horizontal mapped onto
	/// ±60°; for example, 0.5 maps to 0.75 and gives 30°. Entries 0 and 1 get both spin and steer,
	/// and entry 2 gets spin only.
	/// </summary>
	private void UpdateWheelRotation()
	{
		rotTmp.x += currentTranslateSpeed * Time.deltaTime * wheelRotationFactor;	
		rotTmp.y = frontWheelAngleTmp = Mathf.Lerp(frontWheelAngleTmp, Mathf.Lerp(-maxWheelAngle, maxWheelAngle, (_horizontal + 1) * 0.5f), Time.deltaTime * 11);
		
		for(int i = 0; i < 2; i++)
		{
			allWheelsTransform[i].localRotation = Quaternion.Euler(rotTmp);
		}
		
		rotTmp.y = 0;
		allWheelsTransform[2].localRotation = Quaternion.Euler(rotTmp);
		
	
	}
	
	/// <summary>
	/// On the first hit from the player or a traffic car, the car switches to crashed: physics is
	/// turned on, the hazard lights start, and any crossroad registration is released through the
	/// first listed collider.
	/// </summary>
	private void OnCollisionEnter(Collision c)
	{
		if(!crashed)
		{
			if(c.gameObject.layer == playerCarLayerId || c.gameObject.layer == trafficLayerId)
			{
				crashed = true;
				rigid.isKinematic = false;
				EnableWarningLights();

				if(onCrossroad || crossroadStop)
				{
					if(currentCrossList.Count == 0)
					{
						
					} else
					{
						currentCrossList[0].RemoveCar(this);
						currentCrossList.RemoveRange(0, currentCrossList.Count);
					}
					
					onCrossroad = false;
				}
			}
		}
	}
}
