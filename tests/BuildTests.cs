using UnityEngine;
using Xunit;

public class BuildTests : EngineTest
{
	[Theory]
	[InlineData(RelativePosition.Back, 0f, 30f)]
	[InlineData(RelativePosition.Front, 180f, 30f)]
	[InlineData(RelativePosition.Left, 90f, 30f)]
	[InlineData(RelativePosition.Right, -90f, 30f)]
	[InlineData(RelativePosition.Back | RelativePosition.Left, 45f, 30f)]
	[InlineData(RelativePosition.Front | RelativePosition.Left, 135f, 30f)]
	[InlineData(RelativePosition.Center, 0f, 90f)]
	public void OutsideCameraDefaultsFollowTheRelativePosition(RelativePosition position, float yaw, float pitch)
	{
		var setting = new OutsideCameraSetting(position);

		Assert.Equal(yaw, setting.yawAngle);
		Assert.Equal(pitch, setting.pitchAngle);
		Assert.Equal(CameraTarget.SensorCenter, setting.target);
	}

	[Fact]
	public void CameraSettingsHoldOneOutsidePositionForEveryDirection()
	{
		var settings = new VehicleSettings();

		Assert.Equal(6, settings.cameraSettings.outsideCameraPositions.Length);
		Assert.Equal(RelativePosition.Free, settings.cameraSettings.outsideCameraPositions[5].relativePosition);
		Assert.Equal(SteeringSetupName.Car, settings.steeringSettings.steeringSetup);
	}

	[Fact]
	public void AmazonAdsManagerTakesItsClassNameAndRaisesLoadedOnExpand()
	{
		int loaded = 0;
		AmazonAdsManager.onAdLoadedEvent += () => loaded++;
		var manager = new GameObject("ads").AddComponent<AmazonAdsManager>();

		manager.gameObject.SendMessage("onAdExpanded", "");

		Assert.Equal("AmazonAdsManager", manager.name);
		Assert.Equal(1, loaded);
	}

	[Fact]
	public void SlowDeviceCameraShortensItsFarPlane()
	{
		var go = new GameObject("camera", typeof(Camera));
		go.SetActive(false);
		go.AddComponent<CameraQualitySettings>().checkForTestSlowDevice = true;

		go.SetActive(true);
		Host.Frame();

		Assert.Equal(1200, go.GetComponent<Camera>().farClipPlane);
		Assert.Equal(30, Application.targetFrameRate);
	}

	[Fact]
	public void CubeRotatesEveryFrame()
	{
		var cube = new GameObject("cube").AddComponent<CubeRotation>();

		Host.Frame();

		Assert.True(Quaternion.Angle(Quaternion.Euler(0.2f, 0.5f, 1.0f), cube.transform.rotation) < 0.01f);
	}
}
