namespace Settings
{
	/// <summary>
	/// The level the player chose (levelSettings) and the one GameManager loaded last (loadedLevelSettings).
	/// </summary>
	public class GameSettings
	{
		private static GameSettings instance;

		public static GameSettings Instance {
			get { return instance ?? (instance = new GameSettings()); }
		}

		public LevelSelection levelSettings = new LevelSelection();
		public LevelSelection loadedLevelSettings = new LevelSelection();

		public class LevelSelection
		{
			public string LevelName = "level1";
			public string SceneryName = "";
			public GameMode GameMode;
			public GameDifficulty GameDifficulty;
			public VehicleType VehicleType;
		}
	}
}
