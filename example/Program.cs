// The start. Unity would load the game scene and run its frame loop; no scene is among the sources, so this
// program does that part: it creates the scene's root objects with the game's own components, runs frames on
// the engine stand-in, and holds the throttle as a player would until the level ends.
// Arguments: [level name, default level1, or mode/level name] [throttle 0..1, default 1] [folder for saved data].
// On a follow level the program drives behind the followed car instead.
using System;
using System.Globalization;
using System.IO;
using Settings;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// The root objects of the game scene, as the scene holds them.
	/// </summary>
	public static GameManager Create()
	{
		Application.loadedLevelName = "game";
		new GameObject("PluginManager", typeof(PluginManager));
		new GameObject("ApplicationInitialization", typeof(ApplicationInitialization));
		new GameObject("StoreManager", typeof(IAP.StoreManager));
		new GameObject("LevelListManager", typeof(LevelListManager));
		new GameObject("HandleLevelsUnlockIAP", typeof(HandleLevelsUnlockIAP));
		new GameObject("PromptHandler", typeof(PromptHandler));
		new GameObject("PluginManagerConfigPrompt", typeof(PluginManagerConfigPrompt));
		new GameObject("DragObserver", typeof(DragObserver));
		var menus = new GameObject("MenuManager", typeof(MenuManager), typeof(HelpWatcher), typeof(AndroidEscapeButton));
		new GameObject("Loading", typeof(MenuWindow)).transform.parent = menus.transform;
		foreach (string menu in new[] { "Help", "BackgroundMenu", "StoryMenu" })
			new GameObject(menu, typeof(MenuWindow)).transform.parent = menus.transform;
		menus.GetComponent<MenuManager>().OpenMenu("Loading");
		new GameObject("AudioManager", typeof(AudioManager));
		new GameObject("EndGameAnimation", typeof(EndGameAnimation));
		new GameObject("StatsTrackingController", typeof(StatsTrackingController));
		var camera = new GameObject("Main Camera", typeof(Camera), typeof(CarCameras), typeof(ObstaclesCheck), typeof(CameraQualitySettings), typeof(CameraSettingsManager));
		camera.GetComponent<CarCameras>().meshHiding.enableMeshHiding = true;
		var cameraCollider = new GameObject("CameraCollider", typeof(BoxCollider));
		cameraCollider.GetComponent<BoxCollider>().isTrigger = true;
		cameraCollider.layer = LayerMask.NameToLayer("Camera");
		cameraCollider.transform.parent = camera.transform;
		camera.GetComponent<ObstaclesCheck>().cameraColliders = new[] { cameraCollider };
		camera.GetComponent<ObstaclesCheck>().collisionLayerMask = 1 << LayerMask.NameToLayer("Default");
		new GameObject("Road", typeof(Road));
		new GameObject("StatisticsManager", typeof(StatisticsManager));
		new GameObject("TrafficManager", typeof(TrafficManager));
		new GameObject("FollowIndicator", typeof(FollowIndicator));
		new GameObject("MessageDisplayManager", typeof(MessageDisplayManager));
		GameManager game = new GameObject("GameManager", typeof(GameManager)).GetComponent<GameManager>();
		// The HUD's parking precision bar, with the marker of the required precision on it.
		var hud = new GameObject("ParkingIndicator", typeof(ParkingIndicator)).GetComponent<ParkingIndicator>();
		hud.precisionBar = new GameObject("PrecisionBar", typeof(exSprite)).GetComponent<exSprite>();
		hud.requiredPrecisionIndicator = new GameObject("RequiredPrecision").transform;
		hud.precisionBar.transform.parent = hud.requiredPrecisionIndicator.parent = hud.transform;
		CreateStory(menus.transform.Find("StoryMenu"));
		return game;
	}

	/// <summary>
	/// The story manager, the dimmer and three speakers' line windows in the story menu; the manager wakes with its windows set.
	/// </summary>
	static void CreateStory(Transform storyMenu)
	{
		new GameObject("DimmManager", typeof(DimmManager));
		var story = new GameObject("StoryManager");
		story.SetActive(false);
		StoryManager manager = story.AddComponent<StoryManager>();
		manager.backgroundMaterial = new Material();
		manager.lineWindows = new StoryLineWindow[3];
		for (int i = 0; i < manager.lineWindows.Length; i++)
		{
			var window = new GameObject("StoryLine" + i, typeof(StoryLineWindow), typeof(GameObjectAnimation));
			var box = new GameObject("LinesBox", typeof(GameObjectAnimation), typeof(exSpriteFontLayout));
			window.transform.parent = storyMenu;
			box.transform.parent = window.transform;
			StoryLineWindow line = manager.lineWindows[i] = window.GetComponent<StoryLineWindow>();
			line.avatarMaterial = new Material();
			line.showAnimation = window.GetComponent<GameObjectAnimation>();
			line.showAnimation.animationTime = 0.5f;
			line.linesBoxAnimation = box.GetComponent<GameObjectAnimation>();
			line.linesBoxAnimation.animationTime = 0.25f;
			line.linesFont = box.GetComponent<exSpriteFontLayout>();
		}
		story.SetActive(true);
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		string[] level = (args.Length > 0 ? args[0] : "level1").Split('/');
		if (level.Length > 1)
			GameSettings.Instance.levelSettings.GameMode = (GameMode)Enum.Parse(typeof(GameMode), level[0]);
		GameSettings.Instance.levelSettings.LevelName = level[level.Length - 1];
		float throttle = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 1f;
		if (args.Length > 2)
			Application.persistentDataPath = Path.GetFullPath(args[2]);
		Debug.ToConsole = false;
		string[] levels = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);
		if (Array.IndexOf(levels, GameSettings.Instance.levelSettings.LevelName) < 0)
		{
			Console.WriteLine("No level " + GameSettings.Instance.levelSettings.LevelName + "; the levels are " + string.Join(", ", levels));
			return 2;
		}

		ApplicationInitialization.InitializedEvent += () => Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"{0,6:F2}s  Application initialized, plugin manager started", Time.time));
		GameManager game = Scene.Create();
		GameState state = game.GameState;
		ParkingIndicator hud = UnityEngine.Object.FindObjectOfType<ParkingIndicator>();
		float precisionShown = 0f;
		StoryLineWindow[] windows = StoryManager.Instance.lineWindows;
		string[] shown = new string[windows.Length];
		Console.WriteLine("Level " + GameSettings.Instance.levelSettings.LevelName + ", throttle " + throttle);
		game.TimePenaltyApplied += penalty => Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
			"{0,6:F2}s  Hit an obstacle: {1:F2}s added to the time", Time.time, penalty));
		FollowVehicleFinish follow = null;
		TrafficVehicle followed = null;
		string message = null;
		for (int frame = 0; frame < 60 * 120 && game.GameState != GameState.EndGameScreen && !Host.HasQuit; frame++)
		{
			Host.Frame();
			if (frame % 60 == 0 && game.Vehicle != null)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s  vehicle at {1}, camera at {2}", Time.time,
					game.Vehicle.transform.position, CameraSettingsManager.Instance.CarCamera.transform.position));
			for (int i = 0; i < windows.Length; i++)
				if (windows[i].linesFont.text != shown[i])
				{
					shown[i] = windows[i].linesFont.text;
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s    {1} ({2}): {3}", Time.time, windows[i].name, windows[i].avatarMaterial.mainTexture.name, shown[i]));
				}
			if (game.GameState != state)
			{
				state = game.GameState;
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s  {1}", Time.time, state));
				if (state == GameState.WaitingForPlayer)
					Input.SetAxis("Vertical", throttle);
				follow = game.FinishMonitor as FollowVehicleFinish;
				if (state == GameState.WaitingForPlayer && follow != null)
					followed = TrafficManager.Instance.ActiveCars.Find(car => car.TrafficPoint.Group == follow.trafficGroupID);
			}
			// The player brakes while the precision bar is up, that is in a parking zone, and drives on when it is not;
			// short of the required precision there, the player moves on at a crawl until it is reached.
			bool barUp = hud.gameObject.layer == LayerMask.NameToLayer("GUI");
			float bar = hud.precisionBar.transform.localScale.x;
			bool crawl = bar < hud.requiredPrecisionIndicator.localPosition.x && game.Vehicle.Velocity < 1f;
			if (game.GameState == GameState.Playing)
				Input.SetAxis("Vertical", barUp && !crawl ? -1f : throttle);
			if (barUp && Math.Abs(bar - precisionShown) >= 0.1f || precisionShown > 0 && bar == 0)
			{
				precisionShown = bar;
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s  Precision {1:F2}, required {2:F2}",
					Time.time, bar, hud.requiredPrecisionIndicator.localPosition.x));
			}
			if (MenuManager.Instance.GetMenu("Help").CurrentMenuState == MenuWindow.MenuState.Open)
			{
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s  Help shown on the first play, the game paused; the player closes it", Time.time));
				MenuManager.Instance.CloseMenu("Help");
			}
			if (followed != null)
				Follow(follow, (TrafficCarBehaviour)followed, game);
			if (MessageDisplayManager.Instance.Message != message && (message = MessageDisplayManager.Instance.Message) != null)
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,6:F2}s  \"{1}\"", Time.time, message));
		}
		if (game.GameState != GameState.EndGameScreen)
		{
			Console.WriteLine("The level did not end.");
			return 1;
		}
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Time {0:F2}s of {1:F2}s", game.ElapsedTime, game.BestTime));
		Console.WriteLine("Score " + game.Score.finalScore + ", stars " + game.Score.StarCount
			+ (game.Score.isHighscore ? ", a new best" : "") + (game.NextWasUnlocked ? ", next level unlocked" : ""));
		Console.WriteLine("Video replay: " + (VideoReplayManager.Instance.IsRecoringSupported() ? "the run was recorded" : "not supported on this platform, nothing recorded"));
		string saved = FileUtils.DataPath + "Scores/" + GameSettings.Instance.levelSettings.GameMode + "_"
			+ GameSettings.Instance.levelSettings.GameDifficulty + ".txt";
		Console.WriteLine("Saved " + saved + ":");
		Console.WriteLine(File.ReadAllText(saved));
		return 0;
	}

	/// <summary>
	/// The player of a follow level: steers toward the followed car and sets the speed to keep the distance in the
	/// middle of the good zone of the bar; once the game ends, lets go.
	/// </summary>
	public static void Follow(FollowVehicleFinish follow, TrafficCarBehaviour car, GameManager game)
	{
		bool playing = game.GameState == GameState.Playing || game.GameState == GameState.WaitingForPlayer;
		Transform vehicle = game.Vehicle.transform;
		Vector3 to = car.transform.position - vehicle.position;
		float angle = (Mathf.Atan2(to.x, to.z) - Mathf.Atan2(vehicle.forward.x, vehicle.forward.z)) * 180 / (float) Math.PI;
		angle = angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
		float speed = car.currentTranslateSpeed + (to.magnitude - (follow.minDistanceWarning + follow.maxDistanceWarning) / 2) * 0.5f;
		float vertical = Mathf.Clamp(speed / game.Vehicle.maxSpeed, -1, 1);
		Input.SetAxis("Horizontal", playing ? Mathf.Clamp(angle / 15, -1, 1) : 0);
		Input.SetAxis("Vertical", playing && (vertical > 0 || game.Vehicle.Velocity > 0.5f) ? vertical : 0);
	}
}
