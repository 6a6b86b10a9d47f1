/*
 * Runs the parking game mode in the test host. Each test writes the mode into the shared settings,
 * loads a level, drives by setting the vertical input axis or teleporting the vehicle, and steps
 * frames. It then checks the finish monitor, the HUD indicator, saved scores, logged messages and
 * vehicle stats. StartParking must come first, StartPlaying leaves the waiting state before any
 * teleport, and PlaceVehicle lets each placement settle. AchievementTests puts a recording
 * subclass into the plugin manager's private static platform field so button clicks can be
 * observed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// The parking mode: its bay, precision and HUD bar, its place after the first mode, and the vehicle's stats.
/// </summary>
public class ParkingTests : GameTest
{
	void StartParking(string levelName)
	{
		// The mode is set before StartLevel so that the level loads in parking mode.
		GameSettings.Instance.levelSettings.GameMode = GameMode.Parking;
		StartLevel(levelName);
	}

	bool BarUp(ParkingIndicator hud)
	{
		// The indicator counts as shown when its object is on the GUI layer, so visibility is read
		// from the layer.
		return hud.gameObject.layer == LayerMask.NameToLayer("GUI");
	}

	/// <summary>The player's drive, as the example's: throttle, and brakes while the precision bar is up.</summary>
	bool Park()
	{
		ParkingIndicator hud = Object.FindObjectOfType<ParkingIndicator>();
		// Each frame the axis is set before the state is checked: full reverse while the bar is
		// up, full throttle otherwise. The vehicle drives into a zone and brakes there. The run is
		// capped at 60 * 30 = 1800 frames.
		bool ended = Host.RunUntil(() =>
		{
			Input.SetAxis("Vertical", BarUp(hud) ? -1 : 1);
			return game.GameState == GameState.EndGameScreen;
		}, 60 * 30);
		// Clears the axis so later steps do not inherit the last brake or throttle.
		Input.SetAxis("Vertical", 0);
		return ended;
	}

	/// <summary>Starts the play with the vehicle standing still.</summary>
	void StartPlaying()
	{
		// One frame of throttle ends the waiting state, and the two idle frames after release let
		// that take effect before any teleport.
		Input.SetAxis("Vertical", 1);
		Host.Frame();
		Input.SetAxis("Vertical", 0);
		Host.Frames(2);
	}

	void PlaceVehicle(float z, int frames = 5)
	{
		// Teleports onto the centre line at height 0.75 and keeps the current rotation. The frames
		// let trigger events and the precision update run; with 0 frames the vehicle is moved but
		// not simulated.
		game.Vehicle.transform.position = new Vector3(0, 0.75f, z);
		Host.Frames(frames);
	}

	[Fact]
	public void TheBayIsBuiltForTheVehicleAndStoppingInItAfterTheCheckpointSavesAScoreCountedAcrossModes()
	{
		// A career score of 1000 is saved first so the leaderboard line can be checked as the sum
		// across modes, 1000 plus the parking score.
		List<LevelScoreData> career = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Career, GameDifficulty.Normal, VehicleType.DefaultVehicle);
		career[0].scoreFinal = 1000;
		LevelScoreDataManager.Instance.SaveModeScores(career, GameMode.Career, GameDifficulty.Normal, VehicleType.DefaultVehicle);
		StartParking("level1");

		GameObject bay = GameObject.FindWithTag("TruckPlacement");
		// Expected bay for level1: centred at z = 45, a trigger 2 wide, 1.5 high and 4.5 long,
		// four named tiles around it, and a required precision of 0.6.
		Assert.Equal(new Vector3(0, 0, 45), bay.transform.position);
		Assert.True(bay.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal(new Vector3(2, 1.5f, 4.5f), bay.GetComponent<BoxCollider>().size);
		Assert.All(new[] { "CabinFront", "CabinLeft", "CabinRight", "CabinBack" }, tile => Assert.NotNull(bay.transform.Find(tile)));
		var finish = (PreciseParkingFinish) game.FinishMonitor;
		Assert.Equal(0.6f, finish.RequiredPrecision, 4);

		Assert.True(Park());

		Assert.Equal(GameResult.Finished, game.GameResult);
		Assert.InRange(finish.ParkingPrecision, 0.6f, 1f);
		// Index 0 is the level just played; index 1 is the next level, which finishing unlocks.
		var saved = SavedScores("Parking");
		Assert.Equal(game.Score.finalScore, saved[0][VehicleType.DefaultVehicle].scoreFinal);
		Assert.Equal(LevelState.Unlocked, saved[1][VehicleType.DefaultVehicle].levelState);
		Assert.Contains(Debug.Messages, m => m.Contains("leaderboard_Normal_DefaultVehicle: " + (1000 + game.Score.finalScore)));
		// The logged level number continues after the career list, so with N career levels parking
		// level1 is level N + 1.
		int level = LevelDataManager.Instance.GetLevelList(GameMode.Career).Length + 1;
		Assert.Contains(Debug.Messages, m => m.StartsWith("LogEvent FINISHED") && m.Contains(" Level=" + level + " ") && m.Contains("GameMode_Level=Parking_level1"));
	}

	[Fact]
	public void TheGameEndsOnlyInTheBayAfterTheCheckpointAtRestAndPreciseEnough()
	{
		StartParking("level1");
		var finish = (PreciseParkingFinish) game.FinishMonitor;
		StartPlaying();

		// At the bay before the checkpoint the zone does not count; z = 20 visits the checkpoint,
		// after which the bay is recognised.
		PlaceVehicle(45);
		Assert.False(finish.IsInFinishZone);
		PlaceVehicle(20);
		Assert.True(WaypointManager.Instance.VisitedAll);
		PlaceVehicle(42);
		Assert.True(finish.IsInFinishZone);
		// At z = 42, 3 off the bay centre, precision is about 0.4. Centred but turned 30 degrees,
		// it is about 0.525. Both are under 0.6, so play goes on.
		Assert.InRange(finish.ParkingPrecision, 0.39f, 0.41f);
		game.Vehicle.transform.rotation = Quaternion.Euler(0, 30, 0);
		PlaceVehicle(45);
		Assert.InRange(finish.ParkingPrecision, 0.52f, 0.53f);
		game.Vehicle.transform.rotation = Quaternion.identity;
		PlaceVehicle(55);
		Assert.False(finish.IsInFinishZone);
		// Zero frames leave the vehicle at rest at 36. It then drives through the bay at speed and
		// brakes to a stop past z = 55, outside the bay, and the game still plays.
		PlaceVehicle(36, 0);
		Input.SetAxis("Vertical", 1);
		Assert.True(Host.RunUntil(() => game.Vehicle.transform.position.z > 55, 200));
		Assert.Equal(GameState.Playing, game.GameState);
		Input.SetAxis("Vertical", -1);
		Host.RunUntil(() => game.Vehicle.Velocity == 0, 200);
		Input.SetAxis("Vertical", 0);
		Assert.Equal(GameState.Playing, game.GameState);

		// A stationary, straight, centred placement after the checkpoint gives precision 1 and
		// starts the end animation.
		PlaceVehicle(45);
		Assert.Equal(1f, finish.ParkingPrecision, 3);
		Assert.Equal(GameState.EndGameAnimation, game.GameState);
	}

	[Fact]
	public void TheBarIsHiddenOutsideParkingZonesFollowsTheCheckpointsThenTheBayAndTurnsGreenPastTheRequiredPrecision()
	{
		StartParking("level2");
		ParkingIndicator hud = Object.FindObjectOfType<ParkingIndicator>();
		StartPlaying();
		Assert.False(BarUp(hud));
		// With no zone active the required-precision marker sits at 0.61. Inside a zone it moves
		// to that zone's requirement, 0.6.
		Assert.Equal(0.61f, hud.requiredPrecisionIndicator.localPosition.x, 4);

		PlaceVehicle(21.5f, 60);
		Assert.True(BarUp(hud));
		Assert.Equal(0.6f, hud.requiredPrecisionIndicator.localPosition.x, 4);
		// The bar's x scale is the current precision. About 0.3 here is under the requirement, so
		// red outweighs green; in the bay at 75 it reaches 0.9 to 1 and green outweighs red.
		Assert.InRange(hud.precisionBar.transform.localScale.x, 0.29f, 0.31f);
		Assert.True(hud.precisionBar.color.r > hud.precisionBar.color.g);
		PlaceVehicle(25);
		Assert.False(BarUp(hud));
		Assert.Equal(0.61f, hud.requiredPrecisionIndicator.localPosition.x, 4);
		// At 25 and 50 the vehicle is between zones, so the bar is hidden and the marker is back
		// at 0.61.
		PlaceVehicle(50);
		Assert.False(BarUp(hud));
		Assert.Equal(0.61f, hud.requiredPrecisionIndicator.localPosition.x, 4);

		PlaceVehicle(75, 60);
		Assert.Equal(GameState.EndGameAnimation, game.GameState);
		Assert.True(BarUp(hud));
		Assert.InRange(hud.precisionBar.transform.localScale.x, 0.9f, 1f);
		Assert.True(hud.precisionBar.color.g > hud.precisionBar.color.r);
	}

	[Fact]
	public void FinishingTheFirstModesLastLevelReportsTheParkingModeUnlocked()
	{
		string[] career = LevelDataManager.Instance.GetLevelList(GameMode.Career);
		StartLevel(career[career.Length - 1]);
		StartPlaying();

		// The end animation is started directly rather than by driving.
		game.PlayEndGameAnimation();
		Assert.True(Host.RunUntil(() => game.GameState == GameState.EndGameScreen, 200));

		Assert.True(game.NextUnlocked);
		Assert.Equal(GameMode.Parking, game.GetNextMode(GameMode.Career));
		// Parking has no following mode, and GetNextMode returns (GameMode)(-1) for it.
		Assert.Equal((GameMode) (-1), game.GetNextMode(GameMode.Parking));
	}

	[Fact]
	public void DrivingForwardAndInReverseAndCollisionsReachTheStatisticsManager()
	{
		StartParking("level1");
		VehicleStatsMeter meter = game.Vehicle.GetComponent<VehicleStatsMeter>();
		var forward = new List<float>();
		var reverse = new List<float>();
		// Each threshold event passes the distance reached, and the lists keep them in order.
		meter.DistanceThresholdReached += forward.Add;
		meter.ReverseDistanceThresholdReached += reverse.Add;

		// Driving forward to z > 21 and braking should raise thresholds at 10 and 20. One neutral
		// frame separates braking from reversing, and reversing to z < 14 should raise a single
		// reverse threshold at 10.
		Input.SetAxis("Vertical", 1);
		Host.RunUntil(() => game.Vehicle.transform.position.z > 21, 300);
		Input.SetAxis("Vertical", -1);
		Host.RunUntil(() => game.Vehicle.Velocity == 0, 300);
		Input.SetAxis("Vertical", 0);
		Host.Frame();
		Input.SetAxis("Vertical", -1);
		Host.RunUntil(() => game.Vehicle.transform.position.z < 14, 600);
		// A box collider created at the vehicle's position overlaps it, which gives exactly one
		// collision.
		new GameObject("Wall", typeof(BoxCollider)).transform.position = game.Vehicle.transform.position;
		Host.Frames(2);

		Assert.Equal(new[] { 10, 20 }, forward.Select(d => (int) d));
		Assert.Equal(new[] { 10 }, reverse.Select(d => (int) d));
		Assert.Equal(1, meter.CollisionCount);
		StatisticsManager.Statistics stats = StatisticsManager.Instance.statistics;
		// The statistics hold the last threshold distances, forward[1] and reverse[0], to three
		// places.
		Assert.Equal(forward[1], stats.distance, 3);
		Assert.Equal(reverse[0], stats.distanceReverse, 3);
		Assert.Equal(1, stats.collisions);
	}
}

public class AchievementTests : EngineTest
{
	/// <summary>The platform manager, recording the social calls that reach it.</summary>
	class RecordingPlatform : BlackBerryPluginManager
	{
		public readonly List<string> calls = new List<string>();

		/// <summary>
		/// Each call is stored as text so order and arguments can be compared in one assertion.
		/// </summary>
		public override void ReportAchievement(string achievementId, float percent) { calls.Add("report " + achievementId + " " + percent); }

		public override void ShowAchievements() { calls.Add("show"); }
	}

	[Fact]
	public void TheAchievementButtonsReportTheAchievementAndShowTheListOnThePlatform()
	{
		var platform = new GameObject("BlackBerryPluginManager", typeof(RecordingPlatform)).GetComponent<RecordingPlatform>();
		platform.Initialize();
		// Reflection writes the recording platform into PluginManager's private static field so
		// PluginManager's calls reach it.
		typeof(PluginManager).GetField("platform", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, platform);

		Host.Click(new GameObject("RegisterAchievement", typeof(Button), typeof(RegisterAchievementCommand)));
		Host.Click(new GameObject("OpenAchievements", typeof(Button), typeof(OpenAchievementsCommand)));

		// The register button reports achievement_01 at 100 before the list is shown.
		Assert.Equal(new[] { "report achievement_01 100", "show" }, platform.calls);
	}
}
