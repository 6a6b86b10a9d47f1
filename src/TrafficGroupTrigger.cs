/*
 * Tells TrafficManager its group ID the first time a vehicle-layer collider enters it. After that
 * it stays silent until ResetObjectState clears the visited flag. The ID is kept in the level
 * element parameters under "trafficGroupId".
 */
using System.Collections;
using UnityEngine;


public class TrafficGroupTrigger : LevelElement
{
	public int trafficGroupID = -777;

	private bool wasVisited;
	private int vehicleLayer;

	private void Start()
	{
		vehicleLayer = LayerMask.NameToLayer("Vehicle");
	}

	protected override void ElementParametersLoaded()
	{
		var trafficGroupIdValue = elementParameters[ "trafficGroupId" ];
		if( trafficGroupIdValue != null )
		{
			trafficGroupID = (int)trafficGroupIdValue;
		}
	}

	protected override void ElementParametersSaving()
	{
		if( elementParameters == null )
		{
			elementParameters = new Hashtable();
		}

		elementParameters[ "trafficGroupId" ] = trafficGroupID;
	}

	public override void ResetObjectState()
	{
		wasVisited = false;
	}

	private void OnTriggerEnter( Collider collider )
	{
		// The vehicle layer is looked up in Start, so it is only valid for triggers that arrive
		// after Start has run.
		if( collider.gameObject.layer == vehicleLayer && wasVisited == false )
		{
			TrafficManager.Instance.OnGroupTriggered( trafficGroupID );
			wasVisited = true;
		}
	}
}
