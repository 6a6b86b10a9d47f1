/*
 * StartCameraLevel starts a level and caches the camera from CameraSettingsManager and the
 * vehicle's transform. Each test then moves the vehicle, either with the Vertical axis or by
 * setting its position, and steps frames. It then reads the camera's offset and its pitch,
 * distance and damping values, and the manager's BlockTopView and position. The "camera" level
 * holds a zone that narrows the camera limits and gives them back, and walls that pull the camera
 * in.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The follow camera of the example's scene: positions and their buttons, the camera zone and the walls of the
/// "camera" level, and the quality settings.
/// </summary>
public class CameraTests : GameTest
{
	/// <summary>
	/// Both fields are null until StartCameraLevel runs.
	/// </summary>
	CarCameras carCamera;
	Transform vehicle;

	void StartCameraLevel(string levelName = "camera")
	{
		StartLevel(levelName);
		carCamera = CameraSettingsManager.Instance.CarCamera;
		vehicle = game.Vehicle.transform;
	}

	/// <summary>
	/// The offset is in world axes, camera minus vehicle, and each axis is compared after rounding
	/// to one decimal. For example 17.26 passes for 17.3.
	/// </summary>
	void AssertCameraOffset(float x, float y, float z)
	{
		Vector3 offset = carCamera.transform.position - vehicle.position;
		Assert.Equal(x, offset.x, 1);
		Assert.Equal(y, offset.y, 1);
		Assert.Equal(z, offset.z, 1);
	}

	/// <summary>
	/// Returns the SwitchButton so a test can click it and read its State.
	/// </summary>
	static SwitchButton PositionButton(CameraType cameraType, RelativePosition position)
	{
		var command = new GameObject("CameraButton", typeof(SwitchButton), typeof(CameraPositionCommand)).GetComponent<CameraPositionCommand>();
		command.cameraType = cameraType;
		command.cameraPosition = position;
		return command.GetComponent<SwitchButton>();
	}

	[Fact]
	public void TheCameraFollowsTheVehicleFromTheBackAndItsButtonsMoveItToAnotherPositionOrTheCab()
	{
		SwitchButton left = PositionButton(CameraType.Outside, RelativePosition.Left);
		SwitchButton cab = PositionButton(CameraType.Cabin, RelativePosition.Back);
		StartCameraLevel("level1");
		Host.Frame();
		// The camera sits behind and above. The length is about 20, since 17.3² + 10² ≈ 400.
		AssertCameraOffset(0, 10, -17.3f);
		Input.SetAxis("Vertical", 1);
		Host.Frames(60);
		Input.SetAxis("Vertical", 0);
		// The vehicle has moved forward, yet the offset is unchanged, so the camera has followed
		// it.
		Assert.True(vehicle.position.z > 2);
		AssertCameraOffset(0, 10, -17.3f);

		Host.Click(left.gameObject);
		Host.Frame();
		// The same offset turned to the vehicle's left side.
		AssertCameraOffset(-17.3f, 10, 0);
		Host.Click(cab.gameObject);
		Host.Frame();
		// The cab view is a small offset inside the vehicle, and the vehicle's renderer is
		// switched off.
		AssertCameraOffset(-0.4f, 0.5f, 0.6f);
		Assert.False(vehicle.GetComponent<Renderer>().enabled);
		Host.Click(left.gameObject);
		Host.Frame();

		// Going back outside turns the renderer on again, and only the pressed button stays on.
		AssertCameraOffset(-17.3f, 10, 0);
		Assert.True(vehicle.GetComponent<Renderer>().enabled);
		Assert.True(left.State);
		Assert.False(cab.State);
	}

	[Fact]
	public void TheZoneSetsItsLimitsAndRefusesTheTopViewUntilCarAndCameraHaveLeft()
	{
		StartCameraLevel();
		CameraSettingsManager manager = CameraSettingsManager.Instance;
		manager.SetOutsideCameraPosition(RelativePosition.Center);
		Input.SetAxis("Vertical", 1);

		// Drives for up to 600 frames until the zone blocks the top view. The vehicle is then
		// between z 17 and 18.5, and the camera has been forced to Back.
		Assert.True(Host.RunUntil(() => manager.BlockTopView, 600));
		Assert.InRange(vehicle.position.z, 17f, 18.5f);
		Assert.Equal(RelativePosition.Back, manager.CurrentCameraPosition);
		// A Center request made while blocked leaves Back in place. Later in this test the
		// position becomes Center, so the request is applied once the block lifts.
		manager.SetOutsideCameraPosition(RelativePosition.Center);
		Assert.Equal(RelativePosition.Back, manager.CurrentCameraPosition);
		// After 30 frames inside the zone, its limits are in force: pitch 20 and distance 12.
		Host.Frames(30);
		Assert.Equal(20f, carCamera.pitchAngle);
		Assert.Equal(12f, carCamera.distance);
		// Past z 43 the block still holds, because the camera trails behind the car.
		Host.RunUntil(() => vehicle.position.z > 43f, 600);
		Assert.True(manager.BlockTopView);

		// The block lifts between z 52 and 60. The view becomes the Center top view at pitch 90
		// and distance 20, with the maximum back at 100.
		Assert.True(Host.RunUntil(() => !manager.BlockTopView, 600));
		Assert.InRange(vehicle.position.z, 52f, 60f);
		Assert.Equal(RelativePosition.Center, manager.CurrentCameraPosition);
		Assert.Equal(90f, carCamera.pitchAngle);
		Assert.Equal(20f, carCamera.distance);
		Assert.Equal(100f, carCamera.distanceMax);
	}

	[Fact]
	public void TheZoneGivesBackTheCameraLimitsOnFinishAndOnRestart()
	{
		StartCameraLevel();
		// Placed straight inside the zone. One frame is enough for it to set the maximum to 12.
		vehicle.position = new Vector3(0, 0.75f, 30);
		Host.Frame();
		Assert.Equal(12f, carCamera.distanceMax);
		game.PlayEndGameAnimation(GameResult.Failed);
		Assert.True(Host.RunUntil(() => game.GameState == GameState.EndGameScreen, 200));
		Assert.Equal(100f, carCamera.distanceMax);
		Assert.False(CameraSettingsManager.Instance.BlockTopView);

		// RestartLevel is called with no frame in between, so the limits must be given back at
		// once.
		game.RestartLevel();
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));
		game.Vehicle.transform.position = new Vector3(0, 0.75f, 30);
		Host.Frame();
		Assert.Equal(12f, carCamera.distanceMax);
		game.RestartLevel();

		Assert.Equal(100f, carCamera.distanceMax);
		Assert.False(CameraSettingsManager.Instance.BlockTopView);
	}

	[Fact]
	public void AWallPullsTheCameraInNotBelowItsMinimumAndTheDistanceComesBackWhenTheViewClears()
	{
		StartCameraLevel();
		CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativePosition.Left);
		// With the Left view at z 70 a wall pulls the camera in to 13 to 13.5. The real distance
		// to the vehicle agrees within 13.6.
		vehicle.position = new Vector3(0, 0.75f, 70);
		Host.Frames(60);
		Assert.InRange(carCamera.distance, 13f, 13.5f);
		Assert.InRange(Vector3.Distance(carCamera.transform.position, vehicle.position), 13f, 13.6f);
		// Closer to the wall the distance stops at 10, the lowest it may go.
		vehicle.position = new Vector3(-6, 0.75f, 70);
		Host.Frames(60);
		Assert.Equal(10f, carCamera.distance);

		// Once the view is clear, two frames bring back distance 20, maximum 100 and damping 3.
		vehicle.position = new Vector3(0, 0.75f, 90);
		Host.Frames(2);
		Assert.Equal(20f, carCamera.distance);
		Assert.Equal(100f, carCamera.distanceMax);
		Assert.Equal(3f, carCamera.distanceDamping);
	}

	[Fact]
	public void APlayerZoomWhileAWallHoldsTheCameraInIsKeptWhenTheViewClears()
	{
		StartCameraLevel();
		CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativePosition.Left);
		vehicle.position = new Vector3(0, 0.75f, 70);
		Host.Frames(10);
		// The distance the wall holds the camera at.
		float held = carCamera.distance;
		// A scroll of 0.1 for one frame zooms in by 1, so the expected distance becomes held − 1.
		Input.SetAxis("Mouse ScrollWheel", 0.1f);
		Host.Frame();
		Input.SetAxis("Mouse ScrollWheel", 0);

		vehicle.position = new Vector3(0, 0.75f, 90);
		Host.Frames(2);
		// The zoom is kept instead of the distance 20 the clear view would otherwise restore.
		Assert.Equal(held - 1f, carCamera.distance, 3);
		Assert.Equal(100f, carCamera.distanceMax);
	}

	[Fact]
	public void TheCameraCapsTheFrameRateAndASlowDeviceGetsTheShorterFarPlane()
	{
		// Cleared first, so the 30 read below must come from the cameras.
		Application.targetFrameRate = -1;
		var slow = new GameObject("Camera");
		// Inactive while its components are added, so the flag is set before the object becomes
		// active.
		slow.SetActive(false);
		slow.AddComponent<Camera>();
		slow.AddComponent<CameraQualitySettings>().checkForTestSlowDevice = true;
		slow.SetActive(true);
		var fast = new GameObject("Camera", typeof(Camera), typeof(CameraQualitySettings));

		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(1200f, slow.GetComponent<Camera>().farClipPlane);
		Assert.Equal(1000f, fast.GetComponent<Camera>().farClipPlane);
	}
}
