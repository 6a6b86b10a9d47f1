using System;
using UnityEngine;

/// <summary>
/// This class encapsulates all the settings for a vehicle. It can be serialized
/// to store and restore all the settings.
/// </summary>
[Serializable]
public class VehicleSettings
{
    public VehicleSteeringSettings steeringSettings;
    public CarCameraSettings cameraSettings;

    public VehicleSettings()
    {
        steeringSettings = new VehicleSteeringSettings();
        cameraSettings = new CarCameraSettings();
    }
}

[Serializable]
public class CarCameraSettings
{
    public bool useMirrors = true;
    public CabCameraPlacement cabCameraPlacement;
    //Must be initialized to include Center and all possible directions (Back, Left, Right, Front).
    public OutsideCameraSetting[] outsideCameraPositions;
    public float outsideMinDistance;
    public float outsideMaxDistance;

    /// <summary>
    /// Builds one outside setting for every RelativePosition value, in enum order, so every
    /// direction has an entry.
    /// </summary>
    public CarCameraSettings()
    {
        cabCameraPlacement = new CabCameraPlacement();
        RelativePosition[] positions = (RelativePosition[])Enum.GetValues(typeof(RelativePosition));
        outsideCameraPositions = new OutsideCameraSetting[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            outsideCameraPositions[i] = new OutsideCameraSetting(positions[i]);
        }
        //Default values
        outsideMinDistance = 10;
        outsideMaxDistance = 100;
    }
}

[Serializable]
public class OutsideCameraSetting
{
    public RelativePosition relativePosition;
    public float yawAngle;
    public float distance;
    public float pitchAngle;
    public CameraTarget target;

    /// <summary>
    /// Creates default camera settings attached to back of the car.
    /// </summary>
    public OutsideCameraSetting() : this(RelativePosition.Back) {}

    /// <summary>
    ///  Creates default camera setting attached to specified <paramref name="position"/>.
    /// </summary>
    public OutsideCameraSetting(RelativePosition position)
    {
        // The centre position looks straight down (pitch 90) with no yaw; every other position
        // gets pitch 30 and a yaw from its direction flags.
        yawAngle = 0;
        distance = 20.0f;
        pitchAngle = 90f;
        if (position != RelativePosition.Center)
        {
            yawAngle = GenerateYawAngle(position);
            pitchAngle = 30f;
        }

        target = CameraTarget.SensorCenter;
        relativePosition = position;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    public OutsideCameraSetting(OutsideCameraSetting settings)
    {
        relativePosition = settings.relativePosition;
        yawAngle = settings.yawAngle;
        distance = settings.distance;
        pitchAngle = settings.pitchAngle;
        target = settings.target;
    }

    /// <summary>
    /// Custom constructor.
    /// </summary>
    public OutsideCameraSetting(float yawAngle, float distance, float height, 
        float defaultPitch, CameraTarget target)
    {
        this.yawAngle = yawAngle;
        this.distance = distance;
        pitchAngle = defaultPitch;
        relativePosition = RelativePosition.Free;
        this.target = target;
    }

    /// <summary>
    /// Generates yaw angle based on specified relative position.
    /// </summary>
    /// <returns>Yaw angle.</returns>
    private float GenerateYawAngle(RelativePosition position)
    {
        float yawAngle = 0f;
        int signMultiplier = 1;
        float flankAngleSum = 90f;
        if (position.IsSet(RelativePosition.Back))
        {
            yawAngle = 0f;
            signMultiplier = 1;
            flankAngleSum /= 2f;
        }
        if (position.IsSet(RelativePosition.Front))
        {
            yawAngle = 180f;
            signMultiplier = -1;
            flankAngleSum /= 2f;
        }
        if (position.IsSet(RelativePosition.Left))
        {
            yawAngle += signMultiplier * flankAngleSum;
        }
        if (position.IsSet(RelativePosition.Right))
        {
            yawAngle -= signMultiplier * flankAngleSum;
        }
        return yawAngle;
    }
}

[Serializable]
public class VehicleSteeringSettings
{
    public float steerTimeDeviation;        // Lag time for steering
    public int maxSteeringWheelRotation;    //Max total rotation for steering wheel in degrees.
    public SteeringSetupName steeringSetup; //Currently selected steering setup name
    public bool manualReverse;

    public VehicleSteeringSettings()
    {
        //Default values
        steerTimeDeviation = 0.5f;
        maxSteeringWheelRotation = 540;
        steeringSetup = SteeringSetupName.Car;
        manualReverse = true;
    }
}
