/*
 * Builds an on-ground placement guide for the loaded vehicle. It draws outline tiles around the
 * cab and trailers, adds trigger colliders tagged TruckPlacement and TrailerPlacement, and adds a
 * looping pointer arrow, with an optional area shown only after every waypoint is visited.
 * Everything is assembled under a temporary root at the origin, so the vehicle-space bounds from
 * VehicleSize can be used as world positions. The root is then moved onto this object and parented
 * to it. Setup runs in Awake, or later from the VehicleLoaded event.
 */
using UnityEngine;

public class VehiclePlacement : MonoBehaviour {
	/// <summary>
	/// Set by SetupPlacement from the pointer prefab and then animated by MoveArrow.
	/// </summary>
	[HideInInspector]
	public GameObject pointerArrow;
	public GameObject outlineTile;
	public GameObject pointer;
	
	public WaypointVisual stretchableArea;
	/// <summary>
	/// The runtime copy of stretchableArea. It stays null when no prefab is set, and every handler
	/// checks for that.
	/// </summary>
	private WaypointVisual stretchableAreaInstance;

	/// <summary>
	/// Never assigned, so it stays 0 and indexes the x component of bounds vectors, while
	/// axisForward indexes z.
	/// </summary>
	private int axisSideways;
	/// <summary>
	/// Thickness of each outline tile in world units. It also pads the outline and area sizes on
	/// every side.
	/// </summary>
	private float defaultOutlineWidth = 0.5f;
	private float trailerCabSpacing = 0.5f;	
	
	// Main axis on which the truck points
	int axisForward = 2;
	
	
	/// <summary>
	/// If the vehicle is not loaded yet, setup waits for VehicleLoaded. SetupPlacement then removes
	/// itself, so it runs once.
	/// </summary>
	void Awake() {
		if (GameManager.Instance.Vehicle != null) {
			SetupPlacement();	
		}
		else {
			GameManager.Instance.VehicleLoaded += SetupPlacement;
		}
		WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
		GameManager.Instance.LevelLoaded += HandleLevelLoaded;
	}

	/// <summary>
	/// Detaches the handlers added in Awake. Removing SetupPlacement again after it removed itself
	/// has no effect.
	/// </summary>
	void OnDestroy() {
		if (GameManager.Instance != null)
		{
			GameManager.Instance.VehicleLoaded -= SetupPlacement;
		}

		if (WaypointManager.Instance != null)
		{
			WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;
		}

		if (GameManager.Instance != null)
		{
			GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
		}
	}

	/// <summary>
	/// A newly loaded level starts with the free placement area hidden.
	/// </summary>
	void HandleLevelLoaded () {
		if (stretchableAreaInstance != null) {
			stretchableAreaInstance.Enabled = false;
		}
	}

	/// <summary>
	/// The visited waypoint itself is not used; only whether all of them have been visited matters.
	/// </summary>
	void HandleWaypointVisited (Waypoint obj)
	{
		if (stretchableAreaInstance != null && WaypointManager.Instance.VisitedAll) {
			// Finally make the player able to position the truck as he likes
			stretchableAreaInstance.Enabled = true;
		}
	}
	
	void SetupPlacement() {
		
		GameManager.Instance.VehicleLoaded -= SetupPlacement;

		// Identity pose, so the positions and bound centres used below are both world and
		// root-local coordinates until the root is moved at the end.
		GameObject go = new GameObject("VehiclePlacement");
		go.transform.position = Vector3.zero;
		go.transform.rotation = Quaternion.identity;
		
		GameObject cabOutline = new GameObject("CabOutline");
		cabOutline.transform.parent = go.transform;
		
		GameObject[] trailerOutline = null;
		if(GameManager.Instance.Trailers != null) {
			trailerOutline = new GameObject[GameManager.Instance.Trailers.Length];
			for(int i=0; i<trailerOutline.Length; i++) {
				// One empty holder per trailer, named with two digits (index 3 gives
				// TrailerOutline03), placed at the trailer's local position.
				trailerOutline[i] = new GameObject("TrailerOutline" + i.ToString("D2"));
				trailerOutline[i].transform.parent = go.transform;
				trailerOutline[i].transform.localPosition = GameManager.Instance.Trailers[i].transform.localPosition;
			}
		}

		VehicleSize size = GameManager.Instance.VehicleSize;
        cabOutline.transform.localPosition = GameManager.Instance.Vehicle.transform.localPosition;

        // CreatePointer flattens y to 0, so the arrow starts on the ground under the vehicle's
        // centre.
        pointerArrow = CreatePointer(size.totalBounds.center, go.transform);
			
		
		#region create cabin/vehicle outline tiles

		// The front tile is pushed out by half a cab length plus half a tile, so its inner edge
		// touches the cab front. For example, cab extents 2 and width 0.5 put it 2.25 ahead. It is
		// widened by a tile on each side to cover the corners.
		CreateOutlineTile(
			size.cabBounds.center + (Vector3.forward * (size.cabBounds.extents[axisForward] + defaultOutlineWidth / 2f)), //position
			size.cabBounds.size[axisSideways] + (defaultOutlineWidth * 2f), //width
			defaultOutlineWidth, //height
			cabOutline.transform, //parent
			"CabinFront"
		);
			
		// The sides use the total sideways extent, so the cab side tiles line up with the trailer
		// side tiles.
		CreateOutlineTile(
			size.cabBounds.center + (Vector3.left * (size.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f)), //position
			defaultOutlineWidth, //width
			size.cabBounds.size[axisForward], //height
			cabOutline.transform, //parent
			"CabinLeft"
		);

		CreateOutlineTile(
			size.cabBounds.center + (Vector3.right * (size.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f)), //position
			defaultOutlineWidth, //width
			size.cabBounds.size[axisForward], //height
			cabOutline.transform, //parent
			"CabinRight"
		);

		if (stretchableArea != null) {
			stretchableAreaInstance = Instantiate(stretchableArea) as WaypointVisual;
			stretchableAreaInstance.transform.parent = go.transform;
			// Sized to the whole vehicle plus one tile width of padding on every side. The
			// position round trip through the root only zeroes y while the root is still at
			// identity.
			stretchableAreaInstance.Size = size.totalBounds.size + (Vector3.one * defaultOutlineWidth * 2);
			Vector3 pos = go.transform.InverseTransformPoint(size.totalBounds.center);

			pos.y = 0;

			pos = go.transform.TransformPoint(pos);
			
			stretchableAreaInstance.Position = pos;
			stretchableAreaInstance.transform.localRotation = go.transform.localRotation;

			// Hidden until HandleWaypointVisited sees that all waypoints are visited.
			stretchableAreaInstance.Enabled = false;
		}
		
		
		if(GameManager.Instance.Trailers != null) {
			float trailerOutlineWidth = defaultOutlineWidth;
			// Example: total length 12, cab length 4 and spacing 0.5 give a trailer length of
			// 7.75. The centre is then placed 6 − 3.875 + 0.5 = 2.625 behind the total centre.
			float trailerOutlineHeight = size.totalBounds.size[axisForward] - size.cabBounds.size[axisForward] - (trailerCabSpacing / 2f);
			Vector3 trailerBorderContentCenter = size.totalBounds.center + (Vector3.back * (size.totalBounds.extents[axisForward] - (trailerOutlineHeight / 2f) + trailerCabSpacing) );
			
			CreateOutlineTile(
				trailerBorderContentCenter + (Vector3.left * (size.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f)), //position
				trailerOutlineWidth, //width
				trailerOutlineHeight, //height
				trailerOutline[0].transform, //parent
				"TrailerLeft"
			);
			
			CreateOutlineTile(
				trailerBorderContentCenter + (Vector3.right * (size.totalBounds.extents[axisSideways] + defaultOutlineWidth / 2f)), //position
				trailerOutlineWidth, //width
				trailerOutlineHeight,//height
				trailerOutline[0].transform, //parent
				"TrailerRight"
			);

			// The back tile sits just behind the rear of the whole vehicle and spans its full
			// width plus corners.
			CreateOutlineTile(
				size.totalBounds.center + (Vector3.back * (size.totalBounds.extents[axisForward] + defaultOutlineWidth / 2f)), //position
				(size.totalBounds.size[axisSideways] + (defaultOutlineWidth * 2f)), //width
				defaultOutlineWidth, //height
				trailerOutline[0].transform, //parent
				"TrailerBack"
			);
		}
		else {
		
			// If there's no trailer add the back for the cabin (outline is now the full outline of the trailer)
			CreateOutlineTile(
				size.cabBounds.center + (Vector3.back * (size.cabBounds.extents[axisForward] + defaultOutlineWidth / 2f)), //position
				(size.totalBounds.size[axisSideways] + (defaultOutlineWidth * 2f)), //width
				defaultOutlineWidth, //height
				cabOutline.transform, //parent
				"CabinBack"
		    );
		}
		#endregion
	
		
		#region position fix for trigger bounds calculation
		
		// Y is flattened before the trigger is built, because CreatePlacementTrigger measures the
		// collider centre from this object's world position.
		Vector3 cabOffset = cabOutline.transform.localPosition;
		cabOffset.y = 0f;
		cabOutline.transform.localPosition = cabOffset;

		#endregion



		#region create triggers
		
		// Trigger box covering the cab.
		CreatePlacementTrigger(cabOutline, size.cabBounds, "TruckPlacement");
		
		
		#region more position fix for trigger bounds calculation
		
		if(trailerOutline != null) {
			for(int i=0; i<trailerOutline.Length; i++) {
				Vector3 trailerOffset = trailerOutline[i].transform.localPosition;
				trailerOffset.y = 0f;
				// Same flattening for each trailer holder before its trigger is built.
				trailerOutline[i].transform.localPosition = trailerOffset;
			}
		}
		
		#endregion
		
		
		if(trailerOutline != null) {
			for(int i=0; i<GameManager.Instance.Trailers.Length; i++) {
				// One trigger per trailer, taken from the matching entry in trailersBounds.
				CreatePlacementTrigger(trailerOutline[i], size.trailersBounds[i], "TrailerPlacement");
			}
		}
		
		#endregion
		
		
		//Keep track
		go.transform.position = transform.position;
		// The world pose is set before parenting, so the guide keeps this pose and afterwards
		// follows this object.
		go.transform.rotation = transform.rotation;
		go.transform.parent = transform;


		// The arrow starts 80% of the half-length behind the centre and travels 80% of the full
		// length forward. For a length of 10 that is from centre −4 to centre +4.
		MoveArrow(
			new Vector3(
				pointerArrow.transform.localPosition.x,
				0f,
				pointerArrow.transform.localPosition.z - (size.totalBounds.extents.z * 0.8f)
			),        //Starting position
			size.totalBounds.size.z         //Bounding box length
		);
	
		
	}
	
	/// <summary>
	/// Walks up the parents and returns the first ancestor that has a LevelElement, or null at the
	/// root. The child itself is not checked.
	/// </summary>
	Transform GetLevelElementRoot(Transform child) {
		if(child.parent == null) {
			return null;
		}
		LevelElement levelElement = child.parent.gameObject.GetComponent<LevelElement>(); 
		if(levelElement != null) {
			return child.parent;
		}
		return GetLevelElementRoot(child.parent);
	}
	

	#region OUTLINE/HIGHLIGHT
	void CreatePlacementTrigger(GameObject outlineObject, Bounds outlineBounds, string outlineTag) {
		BoxCollider coll = outlineObject.AddComponent<BoxCollider>();
		coll.isTrigger = true;
		coll.tag = outlineTag;
		coll.size = outlineBounds.size;
		// Subtracting the holder's world position gives a local offset only because the root still
		// has identity rotation and unit scale at this point.
		coll.center = outlineBounds.center - outlineObject.transform.position;
	}

	/// <summary>
	/// Scales the tile prefab in x and z so its measured footprint becomes width by heigth. For
	/// example, a 1×1 tile asked for 0.5 by 4 gets scale (0.5, 1, 4). Local y is then zeroed, so
	/// the tile sits at its parent's height.
	/// </summary>
	void CreateOutlineTile(Vector3 position, float width, float heigth, Transform outlineParent, string name) {
		GameObject go = Instantiate(outlineTile) as GameObject;
		go.name = name;
		go.transform.parent = outlineParent;

		Vector3 outlineScale = Vector3.one;
		
		Bounds originalTileBounds = Util.CalculateObjectBounds(go);
		outlineScale = new Vector3(width / originalTileBounds.size.x, 1f, heigth / originalTileBounds.size.z);

		go.transform.position = position;
		go.transform.localScale = outlineScale;
		
		Vector3 offset = go.transform.localPosition;
		offset.y = 0f;
		go.transform.localPosition = offset;
	}
	
	GameObject CreatePointer(Vector3 position, Transform outlineParent) {
		GameObject go = Instantiate(pointer) as GameObject;
		go.transform.parent = outlineParent;
		position.y = 0f;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// The arrow moves from startingPos to a point 80% of boxSize ahead in local space. The loop
	/// type restarts it from the start every 2 seconds.
	/// </summary>
	void MoveArrow(Vector3 startingPos, float boxSize) {
		pointerArrow.transform.localPosition = startingPos;
		Vector3 end = new Vector3(startingPos.x, startingPos.y, startingPos.z + boxSize * 0.8f);
		iTween.MoveTo(
			pointerArrow, 
			iTween.Hash(
				"position", end,
				"islocal", true,
				"time", 2f,
				"looptype", iTween.LoopType.loop));
	}
	#endregion
	
	
}
