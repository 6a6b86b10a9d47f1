/*
 * Runs two traffic levels in the test host. TrafficTests loads the traffic level, takes the active
 * cars in the manager's order, and starts group 1 at once. Its tests then step frames while
 * sampling positions, speeds, crossroad stops and the lights' active path.
 * FollowVehicleFinishTests loads the follow level, takes its single traffic car and the finish
 * monitor, and teleports the player a set distance behind that car each frame. It reads the end
 * state and the messages logged with a "Message: " prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The traffic level: on the main road (group 0) car 1 drives ahead of car 0 through the plain crossroad and
/// then the lights; car 2 crosses the main road at the plain crossroad (group 1) and car 3 at the lights (group 2).
/// </summary>
public class TrafficTests : GameTest
{
	/// <summary>
	/// Filled by StartTraffic in the manager's order; indices 0 to 3 are the cars named in the
	/// class summary.
	/// </summary>
	private TrafficCarBehaviour[] cars;

	private void StartTraffic()
	{
		StartLevel("traffic");
		// Cast fails when ToArray reaches any active car that is not a TrafficCarBehaviour.
		cars = TrafficManager.Instance.ActiveCars.Cast<TrafficCarBehaviour>().ToArray();
		// Group 1 waits for the player at its trigger; these tests start it at once.
		TrafficManager.Instance.OnGroupTriggered(1);
	}

	[Fact]
	public void ACarDrivesItsPathSlowsForTheCornerAndStartsAgainAtTheEnd()
	{
		StartTraffic();
		TrafficCarBehaviour car = cars[2];
		// Car 2 turns at (0, 0, 25). Samples more than 20 away record its straight speed, and
		// samples under 3 away record its cornering speed.
		var corner = new Vector3(0, 0, 25);
		float straight = 0, cornering = 0;

		Assert.True(Host.RunUntil(() =>
		{
			float distance = Vector3.Distance(car.transform.position, corner);
			if (distance > 20)
				straight = Math.Max(straight, car.currentTranslateSpeed);
			else if (distance < 3)
				cornering = Math.Max(cornering, car.currentTranslateSpeed);
			return car.transform.position.x > 20;
		}, 60 * 15));

		// A z still near 25 after x passes 20 shows the car left the corner along the x axis.
		Assert.InRange(car.transform.position.z, 23f, 27f);
		Assert.Equal(car.maxSpeed, straight, 1);
		// The cornering speed must be at least 1, so the car slows but does not stop, and at most
		// cornersSpeed + 0.5.
		Assert.InRange(cornering, 1f, car.cornersSpeed + 0.5f);
		// After the car passes z = -40, sixty more frames must still leave it above -44.
		Assert.True(Host.RunUntil(() => car.transform.position.z < -40, 60 * 5));
		Host.Frames(60);
		Assert.True(car.transform.position.z > -44);
	}

	[Fact]
	public void ACarWaitsWhileThePlainCrossroadIsTakenAndGoesWhenItEmpties()
	{
		StartTraffic();
		TrafficCarBehaviour waiting = cars[1], crossing = cars[2];
		Bounds crossroad = Object.FindObjectOfType<TrafficCrossroad>().collider.bounds;
		bool waited = false;

		Assert.True(Host.RunUntil(() =>
		{
			bool crossingInside = crossroad.Intersects(crossing.collider.bounds);
			// Checked every frame: the two cars' bounds never meet the crossroad at the same time.
			Assert.False(crossingInside && crossroad.Intersects(waiting.collider.bounds));
			// Becomes true on the first frame the waiting car is stopped while the crossing car is
			// inside.
			waited |= waiting.crossroadStop && crossingInside;
			return waiting.transform.position.x > 5;
		}, 60 * 12));

		Assert.True(waited);
		Assert.False(waiting.crossroadStop);
	}

	[Fact]
	public void CarsWaitAtARedLightTheCarBehindASlowerOneKeepsItsSpeedAndStopsBehindItAndTheyGoOnGreen()
	{
		StartTraffic();
		TrafficCarBehaviour behind = cars[0], ahead = cars[1], crossing = cars[3];
		TrafficLightCrossroad lights = Object.FindObjectOfType<TrafficLightCrossroad>();
		// The car ahead is slowed to 6 so the one behind catches up. The behind car's top speed,
		// sampled until both stop, must lie between 5 and 6.1.
		ahead.maxSpeed = 6;
		float behindTop = 0;

		// The crossing car stops while the lights give path 0, the main road. Once it is through,
		// at z > 8, the lights are on path 1, which halts the main road.
		Assert.True(Host.RunUntil(() => crossing.crossroadStop && crossing.currentTranslateSpeed == 0, 60 * 8));
		Assert.Equal(0, lights.activePath);
		Assert.True(Host.RunUntil(() => crossing.transform.position.z > 8, 60 * 20));
		Assert.Equal(1, lights.activePath);
		Assert.True(Host.RunUntil(() =>
		{
			behindTop = Math.Max(behindTop, behind.currentTranslateSpeed);
			return ahead.crossroadStop && ahead.currentTranslateSpeed == 0 && behind.currentTranslateSpeed < 0.05f;
		}, 60 * 10));
		Assert.Equal(1, lights.activePath);
		Assert.InRange(behindTop, 5f, ahead.maxSpeed + 0.1f);
		// Stopped in a queue, the two cars' bounds do not touch.
		Assert.False(ahead.collider.bounds.Intersects(behind.collider.bounds));
		Assert.True(Host.RunUntil(() => ahead.transform.position.x > 57 && behind.transform.position.x > 57, 60 * 20));
		Assert.Equal(0, lights.activePath);
		Assert.False(behind.crashed);
	}

	[Fact]
	public void ACarHitByThePlayerCrashesWithItsHazardLightsOnToPhysicsAndLeavesItsCrossroad()
	{
		StartTraffic();
		TrafficCarBehaviour waiting = cars[1], hit = cars[2];
		Assert.True(Host.RunUntil(() => waiting.crossroadStop, 60 * 10));

		// The player's vehicle is placed at the car's centre, so the two collide on the next
		// frame.
		game.Vehicle.transform.position = hit.collider.bounds.center;
		Host.Frame();

		Assert.True(hit.crashed);
		Assert.False(hit.rigidbody.isKinematic);
		// Both blinkers are on together, off after 20 frames, and on again within 30.
		Assert.True(hit.blinkerL.enabled && hit.blinkerR.enabled);
		// The crash frees the crossroad, so the car waiting for it stops no longer.
		Assert.False(waiting.crossroadStop);
		Host.Frames(20);
		Assert.False(hit.blinkerL.enabled || hit.blinkerR.enabled);
		Assert.True(Host.RunUntil(() => hit.blinkerL.enabled && hit.blinkerR.enabled, 30));
		Assert.True(Host.RunUntil(() => !hit.enabled, 60 * 5));
	}

	[Fact]
	public void DrivingIntoTheGroupTriggerStartsTheWaitingCarOncePerReset()
	{
		StartLevel("traffic");
		// The waiting car is found by its traffic group rather than by index.
		TrafficCarBehaviour waiting = TrafficManager.Instance.ActiveCars.Cast<TrafficCarBehaviour>().Single(car => car.TrafficPoint.Group == 1);
		Vector3 start = waiting.transform.position;
		int triggered = 0;
		TrafficManager.Instance.GroupTriggered += group => triggered++;
		Host.Frames(60);
		Assert.Equal(start, waiting.transform.position);

		Assert.True(DriveUntil(() => triggered == 1));
		Host.Frames(60);
		Assert.True(waiting.transform.position.z > start.z + 1);
		// The player is moved back behind the trigger and driven past it again, and no second
		// trigger is raised.
		game.Vehicle.transform.position = new Vector3(-30, 1, -40);
		Host.Frame();
		Assert.True(DriveUntil(() => game.Vehicle.transform.position.z > -25));
		Assert.Equal(1, triggered);

		game.RestartLevel();
		// The throttle is released so that the restarted game stays waiting for the player.
		Input.SetAxis("Vertical", 0);
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));
		Host.Frames(60);
		Assert.Equal(start, waiting.transform.position);
		Assert.True(DriveUntil(() => triggered == 2));
	}

	private bool DriveUntil(Func<bool> until)
	{
		// Full throttle stays set after return; the 300-frame cap returns false if the condition
		// never holds.
		Input.SetAxis("Vertical", 1);
		return Host.RunUntil(until, 300);
	}
}

/// <summary>
/// The follow level: the player must follow car 0 of group 0, 8 to 25 from it (the bar runs from 5 to 30), and
/// may lose sight of it for 5 seconds; out of the good distance it has 5 seconds to come back.
/// </summary>
public class FollowVehicleFinishTests : GameTest
{
	private FollowVehicleFinish finish;
	private TrafficCarBehaviour car;

	private void StartFollow()
	{
		StartLevel("follow");
		finish = (FollowVehicleFinish)game.FinishMonitor;
		// Single throws unless the level has exactly one active traffic car.
		car = (TrafficCarBehaviour)TrafficManager.Instance.ActiveCars.Single();
	}

	/// <summary>
	/// Keeps the player's car at the distance behind the followed one, facing the same way, for the seconds.
	/// </summary>
	private void Keep(float distance, float seconds)
	{
		// Runs seconds * 60 frames, so one second is 60 frames, and stops early once the end
		// screen appears.
		for (int i = 0; i < seconds * 60 && game.GameState != GameState.EndGameScreen; i++)
		{
			// The player is put distance units behind the car along its forward axis, one unit up,
			// and turned the same way.
			game.Vehicle.transform.position = car.transform.position - car.transform.forward * distance + Vector3.up;
			game.Vehicle.transform.rotation = car.transform.rotation;
			// Throttle is given on the first frame only; after that the position comes from the
			// teleport alone.
			Input.SetAxis("Vertical", i == 0 ? 1 : 0);
			Host.Frame();
		}
	}

	private string[] Messages()
	{
		// "Message: " is nine characters long, so Substring(9) keeps only the message text.
		return Debug.Messages.Where(m => m.StartsWith("Message: ")).Select(m => m.Substring(9)).ToArray();
	}

	[Fact]
	public void FollowingAtAGoodDistanceUntilTheCarsPathEndsWinsTheLevel()
	{
		StartFollow();

		Assert.True(Host.RunUntil(() =>
		{
			Program.Follow(finish, car, game);
			// Ends at the end screen or at the cap of 60 * 40 = 2400 frames.
			return game.GameState == GameState.EndGameScreen;
		}, 60 * 40));

		Assert.Equal(GameResult.Finished, game.GameResult);
		Assert.Empty(Messages());
		Assert.Equal(3, game.Score.StarCount);
		Assert.True(car.transform.position.x > 60);
		// Once its path ends, the followed car is no longer in the active list.
		Assert.DoesNotContain(car, TrafficManager.Instance.ActiveCars);
	}

	[Fact]
	public void ARestartWithNoCarOfTheFollowedGroupStillSignalsTheLevelLoaded()
	{
		StartFollow();
		// Group 7 has no car, so after the restart there is nothing to follow; LevelLoaded must
		// still fire exactly once.
		finish.trafficGroupID = 7;
		int loaded = 0;
		game.LevelLoaded += () => loaded++;

		game.RestartLevel();
		Host.Frames(30);

		Assert.Equal(1, loaded);
		Assert.Equal(GameState.WaitingForPlayer, game.GameState);
	}

	[Fact]
	public void GettingTooCloseWhenThatEndsTheGameShowsItsMessageAndFailsOnce()
	{
		StartFollow();
		finish.gameFinishType = FollowVehicleFinish.GameFinishType.EndWhenOutOfBounds;
		int ended = 0;
		game.EndGameAnimationStarted += () => ended++;

		// A distance of 15 is inside 8 to 25. At 6, under 8, EndWhenOutOfBounds ends and fails the
		// game once, with a single message.
		Keep(15, 1);
		Assert.Equal(0, ended);
		Keep(6, 3);

		Assert.Equal(new[] { "You got too close" }, Messages());
		Assert.Equal(1, ended);
		Assert.Equal(GameResult.Failed, game.GameResult);
	}

	[Fact]
	public void GettingTooFarWarnsAndFailsWhenTheDistanceTimerRunsOutUnlessThePlayerComesBack()
	{
		StartFollow();

		// 27 is past 25 but inside the bar's 30. Four seconds out and then back keeps the game
		// playing. A second 4.9-second stay still plays, and 0.2 more passes 5 seconds and fails.
		// Each stay out logs a warning, and the failure logs its own message.
		Keep(15, 1);
		Keep(27, 4);
		Keep(15, 3);
		Assert.Equal(GameState.Playing, game.GameState);
		Keep(27, 4.9f);
		Assert.Equal(GameState.Playing, game.GameState);
		Keep(27, 0.2f);

		Assert.Equal(GameState.EndGameAnimation, game.GameState);
		Assert.Equal(new[] { "You're getting too far", "You're getting too far", "You got too far!" }, Messages());
		Assert.Equal(GameResult.Failed, game.GameResult);
	}

	[Fact]
	public void LosingSightOfTheCarLongerThanTheVisibilityTimeFails()
	{
		StartFollow();
		// The scene's follow camera sees the car; then the camera is held turned away from it.
		CarCameras camera = CameraSettingsManager.Instance.CarCamera;

		Keep(15, 1);
		Assert.True(car.isVisible);
		// Disabling the camera component stops its updates, so the half turn holds it facing away
		// and the visibility timer runs.
		camera.enabled = false;
		camera.transform.rotation = Quaternion.Euler(0, 180, 0) * camera.transform.rotation;
		Keep(15, 4.9f);
		Assert.False(car.isVisible);
		Assert.Equal(GameState.Playing, game.GameState);
		Keep(15, 0.2f);

		Assert.Equal(GameState.EndGameAnimation, game.GameState);
		Assert.Equal(GameResult.Failed, game.GameResult);
		// Losing sight of the car fails the game with no message.
		Assert.Empty(Messages());
	}
}
