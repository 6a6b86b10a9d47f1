/*
 * GameTest gives each test a new game. It clears the static instance field of five singletons by
 * reflection and empties the debug log. StartLevel writes the level name into GameSettings and
 * only then creates the scene. It waits up to 100 frames for WaitingForPlayer and closes the
 * first-play help. Drive holds the Vertical axis until the end screen, and SavedScores reads the
 * score file written to disk. The tests then check GameManager's state, time, score and events,
 * the messages the game logs, and what was saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh game scene, as the example creates it, with the game's singletons and saved data new for each test.
/// </summary>
public abstract class GameTest : EngineTest
{
	/// <summary>
	/// Set by StartLevel, or directly from Scene.Create, and null before either runs.
	/// </summary>
	protected GameManager game;

	protected GameTest()
	{
		// Each type must declare a static non-public field named instance; otherwise GetField
		// returns null and SetValue throws NullReferenceException. This runs after EngineTest's
		// constructor has reset the host.
		foreach (Type type in new[] { typeof(GameSettings), typeof(LevelScoreDataManager), typeof(PlayerInput), typeof(LevelDataManager), typeof(WaypointManager) })
			type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		// Tests that search the log then see only their own messages.
		Debug.Messages.Clear();
	}

	protected void StartLevel(string levelName = "level1")
	{
		GameSettings.Instance.levelSettings.LevelName = levelName;
		game = Scene.Create();
		// Fails the test if the level is not ready within 100 frames.
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));
		MenuManager.Instance.CloseMenu("Help"); // the help of the first play, closed as the player would
	}

	/// <summary>Holds the throttle until the end screen; false when the level did not end.</summary>
	protected bool Drive(float throttle = 1f)
	{
		Input.SetAxis("Vertical", throttle);
		// 60 frames take about one second of game time (see the clock test below), so 60 * 30 =
		// 1800 frames give the level about 30 seconds to end.
		bool ended = Host.RunUntil(() => game.GameState == GameState.EndGameScreen, 60 * 30);
		// Released even when the level did not end, so the next steps start with no throttle.
		Input.SetAxis("Vertical", 0);
		return ended;
	}

	/// <summary>A menu window of the scene's menu manager beside those the scene holds.</summary>
	protected static MenuWindow AddMenu(string name)
	{
		var menu = new GameObject(name, typeof(MenuWindow)).GetComponent<MenuWindow>();
		// Placed under the manager's transform; the tests then find these menus through
		// MenuManager by name.
		menu.transform.parent = MenuManager.Instance.transform;
		return menu;
	}

	/// <summary>The score file of the mode at the normal difficulty, level by level.</summary>
	protected static List<Dictionary<VehicleType, LevelScoreData>> SavedScores(string mode = "Career")
	{
		// For the Career mode this reads DataPath + "Scores/Career_Normal.txt". Entry 0 is level1.
		// File.ReadAllText throws FileNotFoundException if nothing has been saved yet.
		return Serializer.Deserialize<List<Dictionary<VehicleType, LevelScoreData>>>(
			File.ReadAllText(FileUtils.DataPath + "Scores/" + mode + "_Normal.txt"));
	}
}

public class GamePlayTests : GameTest
{
	[Fact]
	public void TheAppStartsThePluginManagerAndGameManagerLoadsTheChosenLevelAndWaitsForThePlayer()
	{
		GameSettings.Instance.levelSettings.LevelName = "level2";
		int loaded = 0, initialized = 0;
		Action count = () => initialized++;
		// Subscribed before the scene exists so the single initialization is counted. It is
		// removed again because the event is static.
		ApplicationInitialization.InitializedEvent += count;
		game = Scene.Create();
		// Subscribing after Create still counts the load, because loading happens during the
		// frames that follow.
		game.LevelLoaded += () => loaded++;

		Host.Frames(100);
		ApplicationInitialization.InitializedEvent -= count;

		Assert.Equal(1, initialized);
		Assert.True(ApplicationInitialization.IsInitialized);
		Assert.NotNull(GameObject.Find("BlackBerryPluginManager"));
		Assert.Equal(GameState.WaitingForPlayer, game.GameState);
		Assert.Equal(1, loaded);
		// level2 is index 1, counting from zero.
		Assert.Equal(1, game.LevelIndex);
		Assert.Equal(8f, game.BestTime);
		Assert.Equal(2, WaypointManager.Instance.Waypoints.Count);
		Assert.IsType<EnterZoneFinish>(game.FinishMonitor);
		Assert.False(game.IsGameStarted);
		Assert.Equal(0f, game.ElapsedTime);
	}

	[Fact]
	public void ThrottleStartsTheClockWhichStopsWhilePausedAndTakesPenalties()
	{
		StartLevel();
		int timeUp = 0;
		game.TimeUp += () => timeUp++;

		Input.SetAxis("Vertical", 1);
		Host.Frames(60);
		Assert.Equal(GameState.Playing, game.GameState);
		// 60 frames of throttle give about 1 s of elapsed time.
		Assert.InRange(game.ElapsedTime, 0.95f, 1.01f);
		game.PauseLevel(true);
		Host.Frames(60);
		// The 60 paused frames add nothing.
		Assert.InRange(game.ElapsedTime, 0.95f, 1.01f);
		game.PauseLevel(false);
		// Pausing is undone before the penalty, and the penalty adds straight to the clock: about
		// 1 + 3 = 4 s.
		game.ApplyTimePenalty(3f);

		Assert.InRange(game.ElapsedTime, 3.95f, 4.01f);
		Assert.True(game.TimeLeft > 0);
		Assert.Equal(0, timeUp);
		// 61 more frames bring the time to about 5 s. The limit therefore lies between about 4 and
		// 5 s, and TimeUp fires once.
		Host.Frames(61);
		Assert.True(game.TimeLeft < 0);
		Assert.Equal(1, timeUp);
	}

	[Fact]
	public void AnUntimedLevelKeepsNoTimeTakesNoPenaltyAndScoresNothing()
	{
		StartLevel();
		// A first threshold of -1 marks the level as untimed. RestartLevelWithSettingsReload is
		// needed for the changed settings to take effect.
		LevelDataManager.Instance.LastLoadedLevelData.settings.timeThresholds[0] = -1;
		game.RestartLevelWithSettingsReload();
		Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100);

		// The penalty is given before driving, yet the elapsed time stays 0.
		game.ApplyTimePenalty(3f);
		Assert.True(Drive());

		Assert.True(game.IsInfiniteTime);
		Assert.Equal(0f, game.ElapsedTime);
		Assert.Equal(0, game.Score.StarCount);
		Assert.False(game.NextWasUnlocked);
	}

	[Fact]
	public void EnteringTheZoneAfterTheWaypointEndsTheGameThenTheAnimationThenTheEndScreen()
	{
		StartLevel();
		var states = new System.Collections.Generic.List<GameState>();
		// Each handler records the state at the moment its event fires, which shows the order of
		// states.
		game.EndGameAnimationStarted += () => states.Add(game.GameState);
		game.GameFinished += () => states.Add(game.GameState);

		Assert.True(Drive());

		Assert.Equal(new[] { GameState.EndGameAnimation, GameState.EndGameScreen }, states);
		Assert.Equal(GameResult.Finished, game.GameResult);
		// At full throttle level1 ends in 3.4 to 3.8 s.
		Assert.InRange(game.ElapsedTime, 3.4f, 3.8f);
		Assert.False(PlayerInput.Instance.UseRemote);
		// Uses == rather than Assert.Null, so any equality operator defined for the vehicle's type
		// takes part.
		Assert.True(game.Vehicle == null);
	}

	[Fact]
	public void TheZoneIgnoresTheVehicleUntilTheWaypointIsVisitedAndItEntersAgain()
	{
		StartLevel();
		Input.SetAxis("Vertical", 1);
		// One frame of throttle starts the game before the vehicle is moved by hand.
		Host.Frame();
		Input.SetAxis("Vertical", 0);
		Transform vehicle = game.Vehicle.transform;

		// z 30 is inside the finish zone, but the level goes on because the waypoint is still
		// unvisited.
		vehicle.position = new Vector3(0, 0.75f, 30);
		Host.Frames(30);
		Assert.Equal(GameState.Playing, game.GameState);
		// z 15 reaches the waypoint.
		vehicle.position = new Vector3(0, 0.75f, 15);
		Host.Frames(30);
		Assert.True(WaypointManager.Instance.VisitedAll);
		Assert.Equal(GameState.Playing, game.GameState);
		// Entering the zone again now starts the end animation within two frames.
		vehicle.position = new Vector3(0, 0.75f, 30);
		Host.Frames(2);

		Assert.Equal(GameState.EndGameAnimation, game.GameState);
		Host.Frames(30);
		// During the animation the vehicle comes to a halt.
		Assert.Equal(0f, game.Vehicle.Velocity);
	}

	[Fact]
	public void BrakesSlowTheVehicleAndPressedAgainFromAStandstillReverseIt()
	{
		StartLevel();
		Input.SetAxis("Vertical", 1);
		Host.Frames(60);
		Input.SetAxis("Vertical", -1);
		Host.Frames(60);
		// Braking from speed stops the vehicle without reversing it.
		Assert.Equal(0, game.Vehicle.DrivingDirection);
		Input.SetAxis("Vertical", 0);
		Host.Frame();
		// Released for one frame, then braking again from a standstill drives backward. Velocity
		// is positive even in reverse.
		Input.SetAxis("Vertical", -1);
		Host.Frames(30);

		Assert.Equal(-1, game.Vehicle.DrivingDirection);
		Assert.True(game.Vehicle.Velocity > 0);
	}

	[Fact]
	public void FromBrakesHeldAtAStandstillTheThrottleDrivesOnAtOnce()
	{
		StartLevel();
		Input.SetAxis("Vertical", 1);
		Host.Frames(60);
		Input.SetAxis("Vertical", -1);
		Host.Frames(60);
		// No release frame is needed in this direction: throttle straight after the held brake
		// drives forward.
		Input.SetAxis("Vertical", 0.8f);
		Host.Frames(30);

		Assert.Equal(1, game.Vehicle.DrivingDirection);
	}

	[Fact]
	public void RestartResetsTheElementsAndReloadsTheVehicleSoTheLevelFinishesAgain()
	{
		StartLevel();
		Assert.True(Drive());
		int restarted = 0;
		game.GameRestart += () => restarted++;

		game.RestartLevel();
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));

		Assert.Equal(1, restarted);
		Assert.False(WaypointManager.Instance.VisitedAll);
		// The vehicle is back at the start, y 0.75 and z 0, which is where the tests also place it
		// by hand.
		Assert.Equal(0.75f, game.Vehicle.transform.position.y);
		Assert.Equal(0f, game.Vehicle.transform.position.z);
		Assert.Equal(0f, game.ElapsedTime);
		Assert.True(Drive());
		Assert.Equal(GameResult.Finished, game.GameResult);
	}
}

public class StatsTrackingTests : GameTest
{
	[Fact]
	public void StartRestartFinishAndCrashAreLoggedThroughThePluginManager()
	{
		StartLevel();
		Assert.True(Drive());
		game.RestartLevel();
		Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100);
		Input.SetAxis("Vertical", 1);
		// One frame of throttle starts the second run, so it logs STARTED before the failure is
		// logged as CRASHED.
		Host.Frame();
		game.PlayEndGameAnimation(GameResult.Failed);
		Host.RunUntil(() => game.GameState == GameState.EndGameScreen, 200);

		// The event name is the second word of each LogEvent line; "LogEvent STARTED …" gives
		// STARTED.
		var events = Debug.Messages.Where(m => m.StartsWith("LogEvent")).Select(m => m.Split(' ')[1]);
		Assert.Equal(new[] { "STARTED", "FINISHED", "RESTARTED", "STARTED", "CRASHED" }, events);
		// level1 is reported as Level=1 and as Career_level1.
		Assert.Contains(Debug.Messages, m => m.StartsWith("LogEvent STARTED") && m.Contains("Level=1") && m.Contains("GameMode_Level=Career_level1"));
	}
}

public class ScoreTests : GameTest
{
	[Theory]
	[InlineData(1f, 3)]
	[InlineData(0.5f, 2)]
	[InlineData(0.25f, 1)]
	public void TheScoreIsTheTimeLimitOverTheTimeAndGivesStars(float throttle, int stars)
	{
		StartLevel();

		Assert.True(Drive(throttle));

		// The score is round(5000 × BestTime / ElapsedTime). For example, a best time of 8 and an
		// elapsed time of 4 give 10000.
		Assert.Equal(Mathf.RoundToInt(5000 * game.BestTime / game.ElapsedTime), game.Score.finalScore);
		Assert.Equal(stars, game.Score.StarCount);
	}

	[Fact]
	public void TheScoreFileKeepsTheBestOfEachFieldAndOneStarUnlocksTheNextLevel()
	{
		StartLevel();
		// A slow one-star run already unlocks the next level.
		Assert.True(Drive(0.25f));
		Assert.True(game.NextWasUnlocked);
		game.RestartLevel();
		Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100);
		Assert.True(Drive(1f));
		int best = game.Score.finalScore;
		float bestTime = game.ElapsedTime;
		game.RestartLevel();
		Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100);
		// The third run is slower than the second, so it is no highscore, and there is nothing
		// left to unlock.
		Assert.True(Drive(0.5f));

		Assert.False(game.Score.isHighscore);
		Assert.False(game.NextWasUnlocked);
		var saved = SavedScores();
		LevelScoreData first = saved[0][VehicleType.DefaultVehicle];
		// The file keeps the best score and time and 3 stars from the second run, not the values
		// of the last run.
		Assert.Equal(best, first.scoreFinal);
		Assert.Equal(bestTime, first.time);
		Assert.Equal(3, first.starCount);
		Assert.Equal(LevelState.Gold, first.levelState);
		Assert.Equal(LevelState.Unlocked, saved[1][VehicleType.DefaultVehicle].levelState);
		// The best score is posted to the leaderboard of the difficulty and vehicle.
		Assert.Contains(Debug.Messages, m => m.Contains("leaderboard_Normal_DefaultVehicle: " + best));
	}

	[Fact]
	public void AFailedRunScoresNothingAndUnlocksNothing()
	{
		StartLevel();
		Input.SetAxis("Vertical", 1);
		Host.Frames(30);

		// Failed after half a second of driving.
		game.PlayEndGameAnimation(GameResult.Failed);
		Assert.True(Host.RunUntil(() => game.GameState == GameState.EndGameScreen, 200));

		Assert.Equal(0, game.Score.finalScore);
		Assert.Equal(0, game.Score.StarCount);
		Assert.False(game.NextUnlocked);
		// Index 1, the second level, stays Locked in the saved scores.
		Assert.Equal(LevelState.Locked, LevelScoreDataManager.Instance.LoadModeScores(GameMode.Career, GameDifficulty.Normal, VehicleType.DefaultVehicle)[1].levelState);
	}

	[Fact]
	public void HashtableValuesComeBackWithTheirTypes()
	{
		var record = new LevelElementSerializable();
		record.elementParameters["count"] = 3;
		record.elementParameters["distance"] = 2.5f;
		record.elementParameters["state"] = LevelState.Gold;
		record.elementParameters["children"] = new[] { new TransformValue(Vector3.one, Quaternion.Euler(0, 90, 0), Vector3.one) };

		// The casts below throw InvalidCastException if a value comes back as another type, such
		// as a long for the int or a double for the float.
		Hashtable read = Serializer.Deserialize<LevelElementSerializable>(Serializer.Serialize(record)).elementParameters;

		Assert.Equal(3, (int) read["count"]);
		Assert.Equal(2.5f, (float) read["distance"]);
		Assert.Equal(LevelState.Gold, (LevelState) read["state"]);
		// Rotation reads 90 for Quaternion.Euler(0, 90, 0), so it holds the angles in degrees.
		Assert.Equal(90f, ((TransformValue[]) read["children"])[0].Rotation.y, 3);
	}
}
