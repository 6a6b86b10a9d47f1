// The start. Unity would load the game scene and run its frame loop; no scene is among the sources, so this
// program does that part: it creates the scene's root objects with the game's own components, runs frames on
// the engine stand-in, and holds the throttle as a player would until the level ends.
// Arguments: [level name, default level1] [throttle 0..1, default 1] [folder for saved data]. On a follow level the
// program drives behind the followed car instead.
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
		new GameObject("PluginManager", typeof(PluginManager));
		new GameObject("ApplicationInitialization", typeof(ApplicationInitialization));
		var menus = new GameObject("MenuManager", typeof(MenuManager));
		new GameObject("Loading", typeof(MenuWindow)).transform.parent = menus.transform;
		menus.GetComponent<MenuManager>().OpenMenu("Loading");
		new GameObject("AudioManager", typeof(AudioManager));
		new GameObject("EndGameAnimation", typeof(EndGameAnimation));
		new GameObject("StatsTrackingController", typeof(StatsTrackingController));
		new GameObject("TrafficManager", typeof(TrafficManager));
		new GameObject("FollowIndicator", typeof(FollowIndicator));
		new GameObject("MessageDisplayManager", typeof(MessageDisplayManager));
		return new GameObject("GameManager", typeof(GameManager)).GetComponent<GameManager>();
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		GameSettings.Instance.levelSettings.LevelName = args.Length > 0 ? args[0] : "level1";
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
		Console.WriteLine("Level " + GameSettings.Instance.levelSettings.LevelName + ", throttle " + throttle);
		FollowVehicleFinish follow = null;
		TrafficVehicle followed = null;
		string message = null;
		for (int frame = 0; frame < 60 * 120 && game.GameState != GameState.EndGameScreen; frame++)
		{
			Host.Frame();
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
