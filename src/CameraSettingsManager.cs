using System;
using UnityEngine;

/// <summary>
/// Puts the follow camera (on the same object) on each loaded vehicle, at the vehicle's camera settings for the
/// current camera type and position. Switching a camera-position button on sets its type and position, and the
/// position buttons show the current one. While BlockTopView is set, the top view (Center) is refused.
/// </summary>
public class CameraSettingsManager : MonoBehaviour {
	private static CameraSettingsManager instance;

	public static CameraSettingsManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(CameraSettingsManager)) as CameraSettingsManager;
			}
			return instance;
		}
	}

	public CarCameras CarCamera { get; private set; }
	public CameraType CurrentCameraType { get; private set; }
	public RelativePosition CurrentCameraPosition { get; private set; }
	public bool BlockTopView { get; set; }

	private CameraPositionCommand[] positionCommands = new CameraPositionCommand[0];

	void Awake() {
		CarCamera = GetComponent<CarCameras>();
		CurrentCameraPosition = RelativePosition.Back;
	}

	void Start() {
		GameManager.Instance.VehicleLoaded += HandleVehicleLoaded;
		positionCommands = (CameraPositionCommand[]) FindObjectsOfType(typeof(CameraPositionCommand));
		foreach (CameraPositionCommand command in positionCommands) {
			CameraPositionCommand switched = command;
			command.GetComponent<SwitchButton>().StateChanged += (state, button) => {
				if (state) {
					SetCameraPosition(switched.cameraType, switched.cameraPosition);
				}
			};
		}
	}

	public void SetOutsideCameraPosition(RelativePosition position) {
		SetCameraPosition(CameraType.Outside, position);
	}

	private void SetCameraPosition(CameraType cameraType, RelativePosition position) {
		if (cameraType == CameraType.Cabin) {
			CurrentCameraType = cameraType;
		} else if (position != RelativePosition.Center || !BlockTopView) {
			CurrentCameraType = cameraType;
			CurrentCameraPosition = position;
		}
		ApplyCameraPosition();
	}

	private void HandleVehicleLoaded() {
		CarCameraSettings settings = VehicleSettingsManager.Instance.CurrentSettings.cameraSettings;
		CarCamera.target = GameManager.Instance.Vehicle.transform;
		CarCamera.distanceMin = settings.outsideMinDistance;
		CarCamera.distanceMax = settings.outsideMaxDistance;
		ApplyCameraPosition();
	}

	/// <summary>
	/// Before the first vehicle loads, only the buttons change.
	/// </summary>
	private void ApplyCameraPosition() {
		foreach (CameraPositionCommand command in positionCommands) {
			command.GetComponent<SwitchButton>().SetStateWithoutEvent(command.cameraType == CurrentCameraType
				&& (CurrentCameraType == CameraType.Cabin || command.cameraPosition == CurrentCameraPosition));
		}
		if (VehicleSettingsManager.Instance.CurrentSettings == null) {
			return;
		}
		CarCameraSettings settings = VehicleSettingsManager.Instance.CurrentSettings.cameraSettings;
		if (CurrentCameraType == CameraType.Cabin) {
			CarCamera.SetCabinPosition(settings.cabCameraPlacement);
		} else {
			CarCamera.SetOutsidePosition(Array.Find(settings.outsideCameraPositions, s => s.relativePosition == CurrentCameraPosition));
		}
	}
}
