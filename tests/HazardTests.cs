using System;
using System.Collections.Generic;
using System.IO;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// The hazards level: a mine, an obstacle with parts and an animated obstacle before the finish zone.
/// </summary>
public class HazardTests : GameTest
{
	/// <summary>
	/// Looked up on each use rather than cached, so it always follows the current game.Vehicle.
	/// </summary>
	Rigidbody Body { get { return game.Vehicle.GetComponent<Rigidbody>(); } }

	/// <summary>
	/// Placing at 0 and then at 12 makes the vehicle leave and re-enter the mine.
	/// </summary>
	void PlaceVehicle(float z)
	{
		game.Vehicle.transform.position = new Vector3(0, 0.75f, z);
		Host.Frame();
	}

	[Fact]
	public void DrivingOverAMinePushesTheVehicleOnceAndItRearmsAfterFourSecondsAndOnRestart()
	{
		StartLevel("hazards");
		var mine = UnityEngine.Object.FindObjectOfType<Mine>();

		Input.SetAxis("Vertical", 1);
		// Up to 120 frames of driving onto the mine. Once it has gone off, CanApplyForce is false.
		Assert.True(Host.RunUntil(() => !mine.CanApplyForce, 120));
		Input.SetAxis("Vertical", 0);
		// The push goes up and backward.
		Assert.True(Body.velocity.y > 2f && Body.velocity.z < -1f);
		Body.velocity = Vector3.zero;
		PlaceVehicle(0);
		PlaceVehicle(12);
		// Re-entering before the mine rearms gives no push.
		Assert.Equal(Vector3.zero, Body.velocity);
		Host.Frames(200);
		Assert.False(mine.CanApplyForce);
		Host.Frames(45);
		// Two placement frames plus 200 frames make about 3.4 s at 60 frames a second, still
		// unarmed. 45 more make about 4.1 s, and it is armed again.
		Assert.True(mine.CanApplyForce);

		PlaceVehicle(0);
		PlaceVehicle(12);
		Assert.False(mine.CanApplyForce);
		game.RestartLevel();
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));
		// A restart rearms the mine without waiting.
		Assert.True(mine.CanApplyForce);
	}

	[Fact]
	public void AMineDoesNotGoOffOnBabyDifficultyNorWhilePaused()
	{
		// Set before StartLevel, and the mine does not fire on entry.
		GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Baby;
		StartLevel("hazards");
		var mine = UnityEngine.Object.FindObjectOfType<Mine>();
		PlaceVehicle(12);
		Assert.True(mine.CanApplyForce);

		// Normal again, so that only the pause can keep the mine from firing on the next entry.
		GameSettings.Instance.levelSettings.GameDifficulty = GameDifficulty.Normal;
		PlaceVehicle(0);
		game.PauseLevel(true);
		PlaceVehicle(12);

		Assert.True(mine.CanApplyForce);
		Assert.Equal(Vector3.zero, Body.velocity);
	}

	[Fact]
	public void HittingAnAnimatedObstacleMakesItFallAwayFromTheHitAndAddsItsPenalty()
	{
		StartLevel("hazards");
		var animation = UnityEngine.Object.FindObjectOfType<AnimatedObstacle>().GetComponent<Animation>();
		var penalties = new List<float>();
		game.TimePenaltyApplied += penalties.Add;
		// From z 20 driving forward reaches the obstacle from the front.
		PlaceVehicle(20);

		Input.SetAxis("Vertical", 1);
		Assert.True(Host.RunUntil(() => penalties.Count == 1, 120));
		Assert.True(animation.IsPlaying("fallForward"));
		Input.SetAxis("Vertical", 0);
		// From z 31 reversing hits it from the other side, so it falls the other way.
		PlaceVehicle(31);
		Input.SetAxis("Vertical", -1);
		Assert.True(Host.RunUntil(() => penalties.Count == 2, 120));

		Assert.True(animation.IsPlaying("fallBackward"));
		Assert.Equal(new[] { 2f, 2f }, penalties);
		// Two penalties of 2 s plus the driving time put the clock past 4 s.
		Assert.True(game.ElapsedTime > 4f);
	}

	[Fact]
	public void AnObstacleWithPartsPlacesThemFromTheLevelDataAndSavesThemBack()
	{
		StartLevel("hazards");
		var obstacle = UnityEngine.Object.FindObjectOfType<ObstacleWithChild>();
		// The three parts are placed from the level data. The third part sits at (0, 0.5, 1.5),
		// turned 45°.
		Transform[] parts = obstacle.childTransforms;
		Assert.Equal(3, parts.Length);
		Assert.Equal(new Vector3(0, 0.5f, 1.5f), parts[2].localPosition);
		Assert.Equal(45f, parts[2].localRotation.eulerAngles.y, 3);

		parts[0].localPosition = new Vector3(1, 2, 3);
		string saved = Serializer.Serialize(obstacle.Save());
		// Zeroed after saving, so only Load can bring the saved position back.
		parts[0].localPosition = Vector3.zero;
		obstacle.Load(Serializer.Deserialize<LevelElementSerializable>(saved));

		Assert.Equal(new Vector3(1, 2, 3), parts[0].localPosition);
		Assert.Equal(new Vector3(0, 0.5f, 1.5f), parts[2].localPosition);
	}
}

public class LevelServerTests : GameTest
{
	[Fact]
	public void ALevelFromTheLevelServerLoadsAndPlaysToTheEnd()
	{
		StartLevel();
		game.levelURL = new Uri(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", "Career") + "/").AbsoluteUri;
		var reports = new List<string>();

		game.LoadLevelWWW("level2", reports.Add);
		Assert.True(Host.RunUntil(() => game.IsLevelLoaded, 100));

		// On success the callback gets exactly one null.
		Assert.Equal(new string[] { null }, reports);
		Assert.Equal(GameState.WaitingForPlayer, game.GameState);
		Assert.Equal(2, WaypointManager.Instance.Waypoints.Count);
		Assert.Equal(8f, game.BestTime);
		Assert.True(Drive());
		Assert.Equal(GameResult.Finished, game.GameResult);
	}

	[Fact]
	public void ALevelLoadsAgainOnceTheFirstLoadHasFinished()
	{
		StartLevel();
		GameSettings.Instance.levelSettings.LevelName = "level2";

		game.LoadLevel();
		// LoadLevel switches to LoadingLevel at once; the level is ready only after later frames.
		Assert.Equal(GameState.LoadingLevel, game.GameState);
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));

		Assert.Equal(1, game.LevelIndex);
		Assert.Equal(2, WaypointManager.Instance.Waypoints.Count);
	}

	[Fact]
	public void ALevelThatDoesNotParseIsReportedAndLoadsNothing()
	{
		StartLevel();
		string folder = Path.Combine(Application.persistentDataPath, "server");
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "broken.txt"), "{ not a level");
		game.levelURL = new Uri(folder + "/").AbsoluteUri;
		var reports = new List<string>();

		game.LoadLevelWWW("broken", reports.Add);
		Host.Frames(30);

		// A file that does not parse is reported as "Serialization error" followed by its raw
		// text. The single waypoint of level1 stays.
		Assert.Equal(new[] { "Serialization error", "{ not a level" }, reports);
		Assert.False(game.IsLevelLoaded);
		Assert.Single(WaypointManager.Instance.Waypoints);

		reports.Clear();
		game.LoadLevelWWW("missing", reports.Add);
		Host.Frames(30);
		// A missing file gives one report, the message of the failed read.
		Assert.Single(reports);
		Assert.NotNull(reports[0]);
		Assert.False(game.IsLevelLoaded);
	}
}

public class PlacementHelperTests : EngineTest
{
	/// <summary>
	/// The object is placed at y 5 with the given scale. The helper is added last, after the
	/// components listed.
	/// </summary>
	static T Create<T>(string name, Vector3 scale, params Type[] components) where T : MovementHelper
	{
		var placed = new GameObject(name, components);
		placed.transform.position = new Vector3(0, 5, 0);
		placed.transform.localScale = scale;
		return placed.AddComponent<T>();
	}

	[Fact]
	public void SnapRestsAnObjectOnTheRoadByItsRendererBoxColliderChildRenderersOrTheRoadHeight()
	{
		var byRenderer = Create<MovementHelper>("Sign", new Vector3(1, 3, 1), typeof(MeshRenderer));
		byRenderer.Snap();
		// Without a Road the object stays at y 5.
		Assert.Equal(5f, byRenderer.transform.position.y);

		new GameObject("Road", typeof(Road)).transform.position = new Vector3(0, 2, 0);
		var byCollider = Create<ColliderMovementHelper>("Barrier", new Vector3(1, 1.5f, 1), typeof(BoxCollider));
		// A box 2 high at scale 1.5 is 3 high in the world. With its bottom at 2, its centre ends
		// at 3.5.
		byCollider.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		// Without a renderer or collider the transform itself goes to the road's height, 2.
		var atRoad = Create<ChildColliderMovementHelper>("Zone", Vector3.one);
		var byChildren = Create<ChildRendererMovementHelper>("Stack", Vector3.one);
		var child = new GameObject("Box", typeof(MeshRenderer)).transform;
		child.parent = byChildren.transform;
		child.localPosition = new Vector3(0, -1, 0);
		// The child box hangs below the parent's centre. The box's own bottom must reach the road.
		child.localScale = new Vector3(1, 2, 1);
		foreach (MovementHelper helper in new[] { byRenderer, byCollider, atRoad, byChildren })
			helper.Snap();

		Assert.Equal(2f, byRenderer.renderer.bounds.min.y, 4);
		Assert.Equal(2f, byCollider.collider.bounds.min.y, 4);
		Assert.Equal(2f, atRoad.transform.position.y);
		Assert.Equal(2f, child.GetComponent<Renderer>().bounds.min.y, 4);
	}

	[Fact]
	public void RotationYSetsTheYawAndKeepsTheOtherAngles()
	{
		var helper = new GameObject("Sign").AddComponent<MovementHelper>();
		helper.transform.localRotation = Quaternion.Euler(10, 0, 0);

		// Only the yaw changes; the 10° pitch stays.
		helper.RotationY = 30;

		Assert.Equal(30f, helper.transform.localRotation.eulerAngles.y, 3);
		Assert.Equal(10f, helper.transform.localRotation.eulerAngles.x, 3);
	}
}

public class EffectsTests : EngineTest
{
	[Fact]
	public void PlayingTheEffectsRestartsThemUntilTheirDurationsAndResettingStopsThem()
	{
		var root = new GameObject("PowerUpEffect");
		var curve = new GameObject("Glow", typeof(MeshRenderer)).AddComponent<NcCurveAnimation>();
		// The curve lasts 1 s and the particle bursts repeat every 2 s.
		curve.m_fDurationTime = 1;
		curve.transform.parent = root.transform;
		var sparks = new GameObject("Sparks", typeof(ParticleRenderer), typeof(ParticleEmitter)).AddComponent<NcParticleSystem>();
		sparks.m_fBurstRepeatTime = 2;
		sparks.transform.parent = root.transform;
		var effects = root.AddComponent<NcEffectsController>();
		Host.Frame();
		// One frame after creation both effects are idle.
		Assert.False(curve.gameObject.activeInHierarchy);
		Assert.False(sparks.particleEmitter.emit);

		effects.PlayParticleAnimations();
		Host.Frames(50);
		// After 50 frames, about 0.83 s, both effects run.
		Assert.True(curve.gameObject.activeInHierarchy && sparks.particleEmitter.emit);
		Host.Frames(20);
		// After 70 frames, about 1.17 s, the curve has passed its 1 s and is hidden, while the
		// sparks still emit.
		Assert.True(!curve.gameObject.activeInHierarchy && sparks.particleEmitter.emit);
		Host.Frames(60);
		// After 130 frames, about 2.17 s, the sparks have stopped as well.
		Assert.False(sparks.particleEmitter.emit);

		effects.PlayParticleAnimations();
		// The reset follows the play with no frame in between and stops both at once.
		effects.ResetAnimations();
		Assert.True(!curve.gameObject.activeInHierarchy && !sparks.particleEmitter.emit);
	}
}
