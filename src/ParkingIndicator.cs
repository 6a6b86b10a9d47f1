using UnityEngine;
using System.Collections.Generic;

public class ParkingIndicator : MonoBehaviour
{
	public exSprite				precisionBar;				
	public Transform				requiredPrecisionIndicator;
	public Color				colorStart				=	Color.red;
	public Color				colorFinish				=	Color.green;
	
	private Vector3				scale					=	Vector3.one;
	private bool				lastState				=	false;
	/// <summary>
	/// Index 0 is the hidden layer and 1 the visible one, picked by BoolToInt of the state.
	/// </summary>
	private string[]			layersNames				= 	new string[]{"GUIInvisible", "GUI"};//we never disable component in this scripts... instead, we move it to another layer
	
	private IParkingPoint		currentParkingPoint;

	private List<Checkpoint>    checkpoints;
    private PreciseParkingFinish preciseParkingFinish;

	void Awake()
	{
		GameManager.Instance.VehicleLoaded		+=	Init;
		// InitCheckpoints unsubscribes itself, so checkpoints are gathered on the first level load
		// only.
		GameManager.Instance.LevelLoaded		+=	InitCheckpoints;
	}
	
	void OnDestroy()
	{
		if(GameManager.Instance != null)
		{
			GameManager.Instance.VehicleLoaded		-=	Init;
			GameManager.Instance.LevelLoaded		-=	InitCheckpoints;
			GameManager.Instance.GameFinished		-=	HandleGameFinished;
		}
	}
	
	void Update () 
	{
		if(currentParkingPoint != null)//this null won't be true until we actually reach the first check point
		{
			// Layer changes happen only when the finish-zone flag flips, not every frame.
			if(lastState != currentParkingPoint.IsInFinishZone)
				SetState(currentParkingPoint.IsInFinishZone);
		
			// Bar animates only while in the zone; outside it SetState has reset it to zero.
			if(lastState == true)
				SetBarScale();
		}
	}
	
	private void Init()//at this stage vehicle and vehicle settings are loaded
	{
		// On vehicle reload a pending checkpoint is treated as visited, moving back to the finish
		// point.
		if(currentParkingPoint is Checkpoint)
		{
			//make sure this is the next checkpoint after we visit it
			HandleWaypointVisited(currentParkingPoint as Checkpoint);
		}
		
		// Only PreciseParkingFinish levels use the indicator; others keep it on the hidden layer.
		if(GameManager.Instance.FinishMonitor is PreciseParkingFinish)
		{
			preciseParkingFinish									=	GameManager.Instance.FinishMonitor as PreciseParkingFinish; 
			// Paired with the unsubscribe in HandleGameFinished, so one subscription per vehicle
			// load.
			GameManager.Instance.GameFinished						+=	HandleGameFinished;

			currentParkingPoint										=	preciseParkingFinish;
			// Must follow the currentParkingPoint assignment because the indicator position reads
			// its RequiredPrecision.
			HandleLevelLoaded();//also make sure this is correctly set once we get the current parking point, our finish

			//because sometimes the level is reloaded quickly and OnDisable is not called in some cases, we have to check this once more
			SetState(preciseParkingFinish.IsInFinishZone);
		}
		else//we are not in parking mode and are playing. disable this element
		{
			GameManager.Instance.GameFinished						-=	HandleGameFinished;
			SetState(false);
		}
	}
	
	private void InitCheckpoints()
	{
		GameManager.Instance.LevelLoaded -= InitCheckpoints;
		
		checkpoints 												= 	new List<Checkpoint>();
		
		if(WaypointManager.Instance != null && WaypointManager.Instance.Waypoints.Count > 0)
		{
			for(int i = 0; i < WaypointManager.Instance.Waypoints.Count ; i ++)
			{
				if(WaypointManager.Instance.Waypoints[i] is Checkpoint)
				{
					Checkpoint wp																	=	WaypointManager.Instance.Waypoints[i] as Checkpoint;
					checkpoints.Add(wp);
					
				
					//register to checkpoint events
					wp.ParkingStarted 																+= HandleParkingStarted;
					wp.WaypointVisited 																+= HandleWaypointVisited;

				}
			}
		}
	}
	
	private void HandleParkingStarted(Checkpoint checkpoint)
	{
		currentParkingPoint 		= checkpoint;
		SetRequiredPrecisionIndicator();
	}
	
	private void HandleWaypointVisited (Waypoint waypoint)
	{
		// Only the checkpoint being parked at hands over to the finish; other visits are ignored.
		if(waypoint == currentParkingPoint)//we visit the current waypoint
		{
			currentParkingPoint 	= preciseParkingFinish;
			SetRequiredPrecisionIndicator();
			SetState(false);
		}
	}
	
	private void SetBarScale()//based on precision
	{
		if(precisionBar != null)
		{
			// Eases toward the precision at rate 5 per second; at 60 fps each frame closes about
			// 8% of the gap.
			scale.x			= Mathf.Lerp(scale.x, currentParkingPoint.ParkingPrecision, Time.deltaTime * 5);
			precisionBar.transform.localScale = scale;

			// Colour turns green once the bar passes RequiredPrecision, red below it.
			if(scale.x > currentParkingPoint.RequiredPrecision)
				precisionBar.color = Color.Lerp(precisionBar.color, colorFinish, Time.deltaTime * 5);
			else
				precisionBar.color = Color.Lerp(precisionBar.color, colorStart, Time.deltaTime * 5);
		}
	}	
	
	private void SetRequiredPrecisionIndicator()//set required precision indicator
	{
		if(currentParkingPoint != null)
		{
			// Mesh width times precision gives the marker offset, e.g. width 2 and precision 0.75
			// puts it 1.5 right of the bar origin.
			float wholeBarWidth	=	precisionBar.transform.GetComponent<MeshFilter>().sharedMesh.bounds.size.x;
			
			Vector3 pos			=	requiredPrecisionIndicator.localPosition;
			pos.x				=	precisionBar.transform.localPosition.x + wholeBarWidth * currentParkingPoint.RequiredPrecision;
			
			requiredPrecisionIndicator.localPosition	=	pos;
		}
	}
	
	private void HandleLevelLoaded()
	{
		SetRequiredPrecisionIndicator();
		SetState(false);
	}
	
	private void HandleGameFinished()
	{
		GameManager.Instance.GameFinished -= HandleGameFinished;
		
		// Bar is hidden only when the game ended by running out of time.
		if(GameManager.Instance.TimeLeft == 0)
			SetState(false);
	}
	
	private void SetState(bool state)
	{
		// Hiding resets scale and colour so the next show animates up from empty.
		if(!state)
		{
			scale.x = 0;
			precisionBar.transform.localScale = scale;
			precisionBar.color = colorStart;
		}
		
		lastState	=	state;
		// Visibility uses layers, never disabling the component, so Update keeps running.
		Util.MoveToLayer(transform, LayerMask.NameToLayer(layersNames[Util.BoolToInt(lastState)]));
	}
}
