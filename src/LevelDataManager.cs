using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Reads the level lists and level data from Resources/Levels and builds a level's elements and its vehicle.
/// An element record names its component; the element gets a unit trigger box that its scale sizes, solid for an
/// obstacle, and the record's fields set the component's values, as a prefab would.
/// </summary>
public class LevelDataManager {
	private static LevelDataManager instance;
	private const string levelsPath = "Levels/";
	private Dictionary<GameMode, string[]> levelLists;
	private GameObject levelRoot;
	private GameObject vehicleRoot;

	public static LevelDataManager Instance {
		get { return instance ?? (instance = new LevelDataManager()); }
	}

	public LevelData LastLoadedLevelData { get; private set; }

	/// <summary>
	/// The mode's level names in order; an empty list for a mode without levels.
	/// </summary>
	public string[] GetLevelList(GameMode gameMode) {
		if (levelLists == null) {
			var listAsset = (TextAsset) Resources.Load(levelsPath + "LevelList");
			levelLists = Serializer.Deserialize<Dictionary<GameMode, string[]>>(listAsset.text);
		}
		string[] levels;
		return levelLists.TryGetValue(gameMode, out levels) ? levels : new string[0];
	}

	public void LoadLevel(string levelName, GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType) {
		var levelAsset = Resources.Load(levelsPath + gameMode + "/" + levelName) as TextAsset;
		if (levelAsset == null) {
			Debug.LogError("Level " + levelName + " of " + gameMode + " not found");
			return;
		}
		LoadLevel(Serializer.Deserialize<LevelData>(levelAsset.text), gameDifficulty);
	}

	public void LoadLevel(LevelData levelData, GameDifficulty gameDifficulty) {
		if (levelRoot != null) {
			Object.DestroyImmediate(levelRoot);
		}
		if (vehicleRoot != null) {
			Object.DestroyImmediate(vehicleRoot);
		}
		LastLoadedLevelData = levelData;
		LevelElementManager.Instance.Elements.Clear();
		levelRoot = new GameObject("Level");
		foreach (ElementData record in levelData.elements) {
			var elementObject = new GameObject(record.type);
			elementObject.layer = LayerMask.NameToLayer(record.layer);
			elementObject.transform.parent = levelRoot.transform;
			var type = Type.GetType(record.type, true);
			elementObject.AddComponent<BoxCollider>().isTrigger = !typeof(Obstacle).IsAssignableFrom(type);
			if (typeof(AnimatedObstacle).IsAssignableFrom(type)) {
				elementObject.AddComponent<Animation>();
			}
			var element = (LevelElement) elementObject.AddComponent(type);
			if (record.fields != null) {
				Serializer.Populate(record.fields, element);
			}
			if (element is ObstacleWithChild) {
				((ObstacleWithChild) element).childTransforms = AddParts(elementObject, record);
			}
			if (element is PreciseParkingFinish) {
				AddParkingBay(elementObject);
			}
			element.Load(record);
			LevelElementManager.Instance.Elements.Add(element);
		}
		ReloadVehicle();
	}

	/// <summary>
	/// One part, a unit box, for each child transform the record saves.
	/// </summary>
	private static Transform[] AddParts(GameObject elementObject, ElementData record) {
		var parts = new Transform[((TransformValue[]) record.elementParameters["childrenTransforms"]).Length];
		for (int i = 0; i < parts.Length; i++) {
			parts[i] = new GameObject("Part" + i, typeof(MeshRenderer)).transform;
			parts[i].parent = elementObject.transform;
		}
		return parts;
	}

	public void DestroyVehicle() {
		Object.Destroy(vehicleRoot);
	}

	/// <summary>
	/// Places a new vehicle, a body that explosions can push, at the level's start, under a LevelElement root in the
	/// level; null when no level is loaded.
	/// </summary>
	public Vehicle ReloadVehicle() {
		if (LastLoadedLevelData == null) {
			return null;
		}
		vehicleRoot = new GameObject("VehicleRoot");
		vehicleRoot.transform.parent = levelRoot.transform;
		vehicleRoot.AddComponent<LevelElement>().Load(new LevelElementSerializable { transformValue = LastLoadedLevelData.vehicle });
		var body = new GameObject("Vehicle", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody));
		body.GetComponent<Rigidbody>().drag = 2f;
		body.layer = LayerMask.NameToLayer("Vehicle");
		body.transform.parent = vehicleRoot.transform;
		body.transform.localPosition = Vector3.zero;
		body.transform.localRotation = Quaternion.identity;
		body.transform.localScale = new Vector3(2f, 1.5f, 4.5f);
		var vehicle = body.AddComponent<Vehicle>();
		// Its stats meter reports every 10 m driven.
		body.AddComponent<VehicleStatsMeter>().distanceNotificationThreshold = 10f;
		return vehicle;
	}

	/// <summary>
	/// A parking finish holds its bay: a VehiclePlacement with blank placeholder art, a box for the outline tiles
	/// and the pointer, and a hidden free-parking area.
	/// </summary>
	private static void AddParkingBay(GameObject finish) {
		var tile = new GameObject("Placeholder", typeof(MeshRenderer));
		var area = new GameObject("StretchableArea", typeof(MeshRenderer), typeof(WaypointVisual));
		tile.transform.parent = finish.transform;
		area.transform.parent = finish.transform;
		area.SetActive(false);
		var placement = finish.AddComponent<VehiclePlacement>();
		placement.outlineTile = tile;
		placement.pointer = tile;
		placement.stretchableArea = area.GetComponent<WaypointVisual>();
	}

	[Serializable]
	public class LevelData {
		public LevelSettings settings = new LevelSettings();
		public TransformValue vehicle = new TransformValue();
		public List<ElementData> elements = new List<ElementData>();
	}

	[Serializable]
	public class LevelSettings {
		/// <summary>
		/// The first is the time limit in seconds; a negative one makes the level untimed.
		/// </summary>
		public float[] timeThresholds = { -1f };
	}

	[Serializable]
	public class ElementData : LevelElementSerializable {
		public string type;
		/// <summary>
		/// Scenery the camera must not pass through, such as a wall, goes on the "Default" layer.
		/// </summary>
		public string layer = "LevelElement";
		public JObject fields;
	}
}
