/*
 * Temporarily overrides the car camera's limits while a vehicle or camera collider is inside this
 * trigger, then puts the old values back. SaveSettings copies the camera's distance, pitch and
 * their limits into the private fields. It also blocks top view, swaps a Center view to Back and
 * applies this element's pitch range and distance limit. RestoreToSavedSettings writes the copies
 * back and clears isSaved, so a save is followed by at most one restore. Trigger entry and exit
 * decide when these run, with half-second coroutines for camera colliders; game end, restart and
 * level load reset the state, and the four public limits round-trip through elementParameters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CameraSettingsCollider : NestedLevelElement
{
    public float heightMax;
    public float pitchAngleMin;
    public float pitchAngleMax;
    public float distanceMax;

    private float heightTemp;
    private float heightTempMax;
    private float pitchAngleTemp;
    private float pitchAngleTempMin;
    private float pitchAngleTempMax;
    private float distanceTemp;
    private float distanceTempMin;
    private float distanceTempMax;
    /// <summary>
    /// True from SaveSettings until RestoreToSavedSettings; every save and restore call checks it,
    /// so a second save cannot overwrite the stored values and a restore does not run twice.
    /// </summary>
    private bool isSaved;
    private Collider currentCarTrigger;
    private Collider currentCameraTrigger;
    /// <summary>
    /// Number of vehicle-layer colliders inside; the car trigger is cleared only when it drops to
    /// zero. Example: two wheel colliders enter (2), one leaves (1, still inside), the other leaves
    /// (0, cleared).
    /// </summary>
    private int carCounter;
    /// <summary>
    /// Camera position at save time; only when it was Center is the view switched to Back on save
    /// and back to Center on restore.
    /// </summary>
    private RelativePosition cameraEntrancePosition;
    private int vehicleLayer;
    private int cameraLayer;

    protected override void Awake()
    {
        base.Awake();

        cameraLayer = LayerMask.NameToLayer("Camera");
        vehicleLayer = LayerMask.NameToLayer("Vehicle");

        // The manager may not exist yet when this awakes; subscribing to its events then waits for
        // InstanceInit.
        if (GameManager.Instance == null)
        {
            GameManager.InstanceInit += HandleInstanceInit;
        }
        else
        {
            HandleInstanceInit();
        }
    }

    private void OnDestroy()
    {
        GameManager.InstanceInit -= HandleInstanceInit;
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameFinished -= HandleGameFinished;
            GameManager.Instance.LevelLoaded -= HandleLevelLoaded;
            GameManager.Instance.GameRestart -= HandleGameFinished;
        }
    }

    private void HandleInstanceInit()
    {
        // Unsubscribes itself so the game events are hooked only once.
        GameManager.InstanceInit -= HandleInstanceInit;
        GameManager.Instance.GameFinished += HandleGameFinished;
        GameManager.Instance.GameRestart += HandleGameFinished;
        GameManager.Instance.LevelLoaded += HandleLevelLoaded;
    }

    private void HandleGameFinished()
    {
        // Pending entry and exit coroutines are stopped first so none can save or restore after
        // this point.
        StopAllCoroutines();
        if (isSaved)
            RestoreToSavedSettings();
    }

    void HandleLevelLoaded()
    {
        // Starts the vehicle count from zero for the newly loaded level.
        carCounter = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        bool triggerEnterShared = other.gameObject.layer == cameraLayer;
        bool triggerEnterCar = other.gameObject.layer == vehicleLayer;

        if (triggerEnterCar)
        {
            currentCarTrigger = other;
            carCounter++;
        }
        else if (triggerEnterShared)
        {
            currentCameraTrigger = other;
        }
        else return;

        // A vehicle saves at once; a camera collider, or a vehicle entering while already saved,
        // waits 0.5 s in waitEntrance, which saves only if a camera collider is still inside and
        // nothing is saved yet.
        if (triggerEnterCar && !isSaved)
        {
            SaveSettings();
        }
        else
        {
            StartCoroutine(waitEntrance());
        }
    }

    IEnumerator waitEntrance()
    {
        yield return new WaitForSeconds(0.5f);

        if (currentCameraTrigger != null && !isSaved)
        {
            SaveSettings();
        }
    }

    IEnumerator waitExit()
    {
        yield return new WaitForSeconds(0.5f);
        if (currentCarTrigger == null && currentCameraTrigger == null && isSaved)
        {
            RestoreToSavedSettings();
        }
    }

    IEnumerator delay()
    {
        yield return new WaitForSeconds(0.3f);

        if (currentCameraTrigger != null && !isSaved)
        {
            SaveSettings();
        }
    }

    IEnumerator delayExit()
    {
        yield return new WaitForSeconds(0.3f);
        if (currentCarTrigger == null && currentCameraTrigger == null && isSaved)
        {
            RestoreToSavedSettings();
        }
    }

    void OnTriggerExit(Collider other)
    {
        bool triggerEnterShared = other.gameObject.layer == LayerMask.NameToLayer("Camera");
        bool triggerEnterCar = other.gameObject.layer == LayerMask.NameToLayer("Vehicle");

        if (triggerEnterCar)
        {
            carCounter--;
            if (carCounter == 0)
            {
                currentCarTrigger = null;
            }
        }
        else if (triggerEnterShared)
        {
            currentCameraTrigger = null;
        }
        else return;

        // Once neither collider kind is inside, a vehicle exit restores at once, while a camera
        // exit restores only if nothing has re-entered 0.5 s later, so a camera briefly leaving
        // and returning keeps the overrides.
        if (currentCameraTrigger == null && currentCarTrigger == null && isSaved)
        {
            if (triggerEnterCar)
            {
                RestoreToSavedSettings();
            }
            else if (currentCameraTrigger == null && currentCarTrigger == null)
            {
                StartCoroutine(waitExit());
            }
        }
    }

    private void SaveSettings()
    {
        CameraSettingsManager.Instance.BlockTopView = true;
        isSaved = true;
        distanceTemp = CameraSettingsManager.Instance.CarCamera.distance;
        pitchAngleTemp = CameraSettingsManager.Instance.CarCamera.pitchAngle;
        pitchAngleTempMin = CameraSettingsManager.Instance.CarCamera.pitchAngleMin;
        pitchAngleTempMax = CameraSettingsManager.Instance.CarCamera.pitchAngleMax;
        distanceTempMin = CameraSettingsManager.Instance.CarCamera.distanceMin;
        distanceTempMax = CameraSettingsManager.Instance.CarCamera.distanceMax;
        cameraEntrancePosition = CameraSettingsManager.Instance.CurrentCameraPosition;
        if (cameraEntrancePosition == RelativePosition.Center)
        {
            CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativePosition.Back);
        }

        // Only the limits are replaced; the current pitch and distance are not set here, yet
        // RestoreToSavedSettings still writes their saved values back.
        CameraSettingsManager.Instance.CarCamera.pitchAngleMin = pitchAngleMin;
        CameraSettingsManager.Instance.CarCamera.pitchAngleMax = pitchAngleMax;
        CameraSettingsManager.Instance.CarCamera.distanceMax = distanceMax;
    }

    private void RestoreToSavedSettings()
    {
        CameraSettingsManager.Instance.BlockTopView = false;
        if (cameraEntrancePosition == RelativePosition.Center)
        {
            CameraSettingsManager.Instance.SetOutsideCameraPosition(RelativePosition.Center);
        }

        CameraSettingsManager.Instance.CarCamera.pitchAngle = pitchAngleTemp;
        CameraSettingsManager.Instance.CarCamera.distance = distanceTemp;
        CameraSettingsManager.Instance.CarCamera.pitchAngleMin = pitchAngleTempMin;
        CameraSettingsManager.Instance.CarCamera.pitchAngleMax = pitchAngleTempMax;
        CameraSettingsManager.Instance.CarCamera.distanceMin = distanceTempMin;
        CameraSettingsManager.Instance.CarCamera.distanceMax = distanceTempMax;
        isSaved = false;
    }

    protected override void ElementParametersLoaded()
    {
        base.ElementParametersLoaded();

        // Each key must be present and hold a boxed float; a missing key or a value boxed as
        // another numeric type makes the unboxing cast throw.
        if (elementParameters != null)
        {
            heightMax = (float)elementParameters["heightMax"];
            pitchAngleMin = (float)elementParameters["pitchAngleMin"];
            pitchAngleMax = (float)elementParameters["pitchAngleMax"];
            distanceMax = (float)elementParameters["distanceMax"];
        }
    }

    protected override void ElementParametersSaving()
    {
        base.ElementParametersSaving();

        // Creates the table on first save so the four keys read by ElementParametersLoaded can be
        // written.
        if (elementParameters == null)
        {
            elementParameters = new Hashtable();
        }

        elementParameters["heightMax"] = heightMax;
        elementParameters["pitchAngleMin"] = pitchAngleMin;
        elementParameters["pitchAngleMax"] = pitchAngleMax;
        elementParameters["distanceMax"] = distanceMax;
    }
}
