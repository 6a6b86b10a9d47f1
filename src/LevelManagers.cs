using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The elements of the loaded level, in level data order.
/// </summary>
public class LevelElementManager {
	private static LevelElementManager instance;

	public static LevelElementManager Instance {
		get { return instance ?? (instance = new LevelElementManager()); }
	}

	public List<LevelElement> Elements = new List<LevelElement>();
}

/// <summary>
/// The scenery is part of the scene: its elements are the NestedLevelElements the scene holds.
/// </summary>
public class SceneryDataManager {
	private static SceneryDataManager instance;

	public static SceneryDataManager Instance {
		get { return instance ?? (instance = new SceneryDataManager()); }
	}

	/// <summary>
	/// Nothing to build: the scene already holds the scenery.
	/// </summary>
	public void LoadScenery(string sceneryName) {
	}

	public NestedLevelElement[] GetAllElements() {
		return (NestedLevelElement[]) Object.FindObjectsOfType(typeof(NestedLevelElement));
	}
}

/// <summary>
/// The settings of the chosen vehicle; the VehicleSettings defaults are a complete record.
/// </summary>
public class VehicleSettingsManager {
	private static VehicleSettingsManager instance;

	public static VehicleSettingsManager Instance {
		get { return instance ?? (instance = new VehicleSettingsManager()); }
	}

	public VehicleSettings CurrentSettings { get; private set; }

	public void LoadVehicleSettings(GameDifficulty gameDifficulty, VehicleType vehicleType) {
		CurrentSettings = new VehicleSettings();
	}
}

/// <summary>
/// Adjusts level settings to the difficulty; this version plays them as they are at every difficulty.
/// </summary>
public class LevelSettingsModifierManager {
	private static LevelSettingsModifierManager instance;

	public static LevelSettingsModifierManager Instance {
		get { return instance ?? (instance = new LevelSettingsModifierManager()); }
	}

	public LevelDataManager.LevelSettings ModifySettings(LevelDataManager.LevelSettings settings, GameDifficulty gameDifficulty) {
		return settings;
	}
}

/// <summary>
/// The game configuration, read once from Resources/GameConfig.
/// </summary>
public class GameConfigDataManager {
	private static GameConfigDataManager instance;

	public static GameConfigDataManager Instance {
		get { return instance ?? (instance = new GameConfigDataManager()); }
	}

	public GameConfig Config { get; private set; }

	private GameConfigDataManager() {
		Config = Serializer.Deserialize<GameConfig>(((TextAsset) Resources.Load("GameConfig")).text);
	}

	public class GameConfig {
		public GameMode[] gameModeOrder = new GameMode[0];
	}
}

/// <summary>
/// The points of a drift run, which DriftLevelScore turns into a score; nothing in this version collects any.
/// </summary>
public class PointsManager {
	private static PointsManager instance;
	private float totalPoints;

	public static PointsManager Instance {
		get { return instance ?? (instance = new PointsManager()); }
	}

	public float GetTotalPoints() {
		return totalPoints;
	}
}
