/*
 * Ends a follow mission by watching the distance between the player's vehicle and one traffic car.
 * When traffic waypoints load, the first active car of trafficGroupID is chosen and its visibility
 * and path-finished events are hooked. Each frame while the game is playing or waiting, the
 * distance drives the FollowIndicator bar. The game fails if the car stays out of view past
 * lostVisibilityTimer, if the indicator reports a bad distance bracket, or if the distance
 * countdown expires. CanEndGame turns true only once the followed car finishes its path, and
 * restart or finish drops the car until the next load.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class FollowVehicleFinish : GameFinishMonitor
{
    public int trafficGroupID;

    /// <summary>
    /// The defaults rise from min to max. InitIndicators and SetIndicator map these values onto the
    /// bar by dividing by maxDistance - minDistance, so those two must differ.
    /// </summary>
    public float minDistance = 5f;
    public float minDistanceWarning = 10f;
    public float maxDistanceWarning = 20f;
    public float maxDistance = 30f;
    /// <summary>
    /// Seconds the followed car may stay out of view before the game fails; zero or less turns the
    /// visibility check off.
    /// </summary>
    public float lostVisibilityTimer = 10f;
    public float warningZoneTimer = 7.5f;

    public GameFinishType gameFinishType = GameFinishType.WaitWhenOutOfBounds;

    /// <summary>
    /// EndWhenOutOfBounds fails the game as soon as the car is too close or too far.
    /// WaitWhenOutOfBounds shows a warning and starts a countdown of warningZoneTimer seconds
    /// instead.
    /// </summary>
    public enum GameFinishType
    {
        EndWhenOutOfBounds,
        WaitWhenOutOfBounds
    }

    private TrafficVehicle followedVehicle;
    private RendererVisibleCheck vehicleVisibilityCheck;
    /// <summary>
    /// Set when the followed car finishes its path and returned by CanEndGame; cleared on each
    /// waypoint load.
    /// </summary>
    private bool isGameOver;
    private float currentDistance;

    //Messages displayed when player breaks the rules
    private string messageGotTooClose = "You got too close";
    private string messageGotTooFar = "You got too far";
    private string messageGettingTooClose = "You're getting too close";
    private string messageGettingTooFar = "You're getting too far";

    protected override void Awake()
    {
        base.Awake();
        if (Application.isPlaying)
        {
            TrafficManager.Instance.WaypointsLoaded += HandleWaypointsLoaded;

            GameManager.Instance.GameFinished += HandleGameFinished;

            GameManager.Instance.GameRestart += HandleGameRestart;

            if (FollowIndicator.Instance != null)
            {
                FollowIndicator.Instance.WarningDistanceChanged += HandleWarningDistanceChanged;
                FollowIndicator.Instance.DistanceTimePassed += HandleDistanceTimePassed;
            }
        }
    }

    protected override void OnDestroy()
    {
        if (Application.isPlaying)
        {
            base.OnDestroy();

            if (TrafficManager.Instance != null)
            {
                TrafficManager.Instance.WaypointsLoaded -= HandleWaypointsLoaded;
            }

            if (FollowIndicator.Instance != null)
            {
                FollowIndicator.Instance.WarningDistanceChanged -= HandleWarningDistanceChanged;
                FollowIndicator.Instance.DistanceTimePassed -= HandleDistanceTimePassed;
            }

            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameFinished -= HandleGameFinished;

                GameManager.Instance.GameRestart -= HandleGameRestart;
            }
        }
    }

    protected override void Update()
    {
        if (Application.isPlaying)
        {
            if (followedVehicle != null)
            {
                // The base monitor only updates while a car is being followed.
                base.Update();

                if (FollowStarted())
                {
                    // The indicator is shown on the first frame in which following is active.
                    if (FollowIndicator.Instance.IsEnabled == false)
                    {
                        FollowIndicator.Instance.ShowIndicator();
                    }
                    // Straight-line distance between the two vehicles' pivots.
                    currentDistance = Vector3.Distance(GameManager.Instance.Vehicle.transform.position, followedVehicle.transform.position);
                    SetIndicator();
                }
            }
        }
    }
 
    protected override void ElementParametersLoaded()
    {
        base.ElementParametersLoaded();
        if (elementParameters != null)
        {
            // These keys are required. A missing key yields null and the unboxing cast throws, and
            // so does a value boxed as a different numeric type.
            trafficGroupID = (int)elementParameters["trafficGroupID"];
            minDistance = (float)elementParameters["minDistance"];
            minDistanceWarning = (float)elementParameters["minDistanceWarning"];

            maxDistance = (float)elementParameters["maxDistance"];
            maxDistanceWarning = (float)elementParameters["maxDistanceWarning"];

            lostVisibilityTimer = (float)elementParameters["lostVisibilityTimer"];

            // Optional keys: when one is absent, the current field value is kept.
            object warningTimer = elementParameters["warningZoneTimer"];
            if (warningTimer != null)
            {
                warningZoneTimer = (float)warningTimer;
            }

            object finishType = elementParameters["gameFinishType"];
            if (finishType != null)
            {
                // Read as an int and converted to the enum.
                gameFinishType = (GameFinishType)((int)finishType);
            }
        }
    }

    protected override void ElementParametersSaving()
    {
        base.ElementParametersSaving();
        if (elementParameters == null)
        {
            // Creates the table on first save so every key below can be written.
            elementParameters = new System.Collections.Hashtable();
        }

        elementParameters["trafficGroupID"] = trafficGroupID;
        elementParameters["minDistance"] = minDistance;
        elementParameters["minDistanceWarning"] = minDistanceWarning;

        elementParameters["maxDistance"] = maxDistance;
        elementParameters["maxDistanceWarning"] = maxDistanceWarning;

        elementParameters["lostVisibilityTimer"] = lostVisibilityTimer;

        elementParameters["warningZoneTimer"] = warningZoneTimer;

        elementParameters["gameFinishType"] = gameFinishType;
    }

    private bool FollowStarted()
    {
        // Following counts only while the car exists, its component is enabled and the game is
        // playing or waiting for the player.
        return (followedVehicle != null && followedVehicle.enabled &&
                (GameManager.Instance.GameState == GameState.Playing || GameManager.Instance.GameState == GameState.WaitingForPlayer));
    }

    void HandleWaypointsLoaded()
    {
        // Each load starts a fresh round that cannot end until the new car finishes its path.
        isGameOver = false;

   
        if (TrafficManager.Instance.ActiveCars != null)
        {
            Debug.Log("ACTIVE CARS " + TrafficManager.Instance.ActiveCars.Count);
            // Takes the first active car whose traffic point belongs to trafficGroupID. If none
            // matches, nothing is followed and Update does nothing.
            followedVehicle = TrafficManager.Instance.ActiveCars.FirstOrDefault(x => x.TrafficPoint.Group == trafficGroupID);
            if (followedVehicle != null)
            {
                // The car's model must carry a RendererVisibleCheck, because the result is used
                // without a null check.
                vehicleVisibilityCheck = followedVehicle.Model.GetComponent<RendererVisibleCheck>();

                vehicleVisibilityCheck.VehicleVisibilityChanged += HandleVehicleVisibilityChanged;
                followedVehicle.PathFinished += HandlePathFinished;
            }
            else
            {
                Debug.Log("not found with id " + trafficGroupID);
            }
        }

        // Runs even when no car was found, so the bar's color zones are set up in every case.
        InitIndicators();
    }

    void HandlePathFinished(TrafficVehicle arg1, TrafficPoint arg2)
    {
        // Finishing the path is the success route. The handlers are removed so no further
        // visibility changes reach this monitor, and isGameOver lets CanEndGame pass.
        followedVehicle.PathFinished -= HandlePathFinished;
        vehicleVisibilityCheck.VehicleVisibilityChanged -= HandleVehicleVisibilityChanged;
        isGameOver = true;
    }

    void InitIndicators()
    {
        // Converts the warning thresholds to fractions of the min-to-max range. With the defaults
        // 5, 10, 20 and 30 this gives (10-5)/25 = 0.2 and (20-5)/25 = 0.6.
        float zoneWarning = (minDistanceWarning - minDistance) / (maxDistance - minDistance);
        float zoneMax = (maxDistanceWarning - minDistance) / (maxDistance - minDistance);

        // The bar needs at least two color zones.
        FollowIndicator.Instance.barProgress.colorZones[0].changeValue = zoneWarning;
        FollowIndicator.Instance.barProgress.colorZones[1].changeValue = zoneMax;
        FollowIndicator.Instance.barProgress.InitColorZones();

        if (followedVehicle == null)
        {
            return;
        }
        Bounds vehicleBounds = Util.CalculateObjectBounds(followedVehicle.gameObject);

        FollowIndicator.Instance.carIndicator.worldTarget = followedVehicle.transform;
        // Places the marker above the car, raised by the height of its bounds.
        FollowIndicator.Instance.carIndicator.targetOffset = vehicleBounds.size.y * Vector3.up;
    }

    void SetIndicator()
    {
        // Maps distance to a bar value that is 1 at minDistance and 0 at maxDistance. With the
        // defaults, a distance of 15 gives 1 - 10/25 = 0.6. Values outside the range are not
        // clamped here, so 40 gives -0.4.
        float currentValue = currentDistance - minDistance;
        FollowIndicator.Instance.Progress = 1f - (currentValue / (maxDistance - minDistance));
    }

    void HandleVehicleVisibilityChanged(bool visibility)
    {
        if ((FollowIndicator.Instance != null) && GameManager.Instance != null && GameManager.Instance.IsGameStarted)
        {
            // Starts the visibility countdown only on losing sight while no timer runs, and stops
            // it only on regaining sight while one runs, so repeated events of the same kind do
            // nothing.
            if(lostVisibilityTimer > 0)
            {
                if (visibility == false && FollowIndicator.Instance.IsRunning == false)
                {
                    FollowIndicator.Instance.VisibilityTimePassed += HandleTimePassed;
                    FollowIndicator.Instance.ShowVisibilityTimer(lostVisibilityTimer);
                }
                else if (visibility == true && FollowIndicator.Instance.IsRunning == true)
                {
                    FollowIndicator.Instance.VisibilityTimePassed -= HandleTimePassed;
                    FollowIndicator.Instance.HideVisibilityTimer();
                }
            }  
        }
    }

    void HandleTimePassed()
    {
        // Unsubscribes first so one expired countdown fails the game only once.
        FollowIndicator.Instance.VisibilityTimePassed -= HandleTimePassed;
        GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
    }

    void HandleGameRestart()
    {
        ResetVehicle();
    }

    void HandleGameFinished()
    {
        ResetVehicle();
    }

    /// <summary>
    /// Shared by restart and finish. Clearing followedVehicle stops Update and FollowStarted until
    /// the next waypoint load picks a car again. Removing handlers that HandlePathFinished already
    /// removed does nothing.
    /// </summary>
    void ResetVehicle()
    {
        if (followedVehicle != null)
        {
            followedVehicle.PathFinished -= HandlePathFinished;
            vehicleVisibilityCheck.VehicleVisibilityChanged -= HandleVehicleVisibilityChanged;
            followedVehicle = null;
        }
    }

    void HandleWarningDistanceChanged(FollowIndicator.DistanceBracket distanceState)
    {
        Debug.Log("WARNING DISTANCE CHANGE " + FollowStarted() + " distanceState = " + distanceState);
        if (followedVehicle != null)
        {
            Debug.Log(GameManager.Instance.GameState + ":" + followedVehicle.enabled);
        }
        if (FollowStarted())
        {
            // Returning to JustRight hides the distance countdown, so in wait mode the round fails
            // only if the car stays out of bracket until warningZoneTimer expires.
            switch (distanceState)
            {
                case FollowIndicator.DistanceBracket.JustRight:
                    FollowIndicator.Instance.HideDistanceTimer();
                    break;
                case FollowIndicator.DistanceBracket.TooClose:
                    switch (gameFinishType)
                    {
                        case GameFinishType.EndWhenOutOfBounds:
                            MessageDisplayManager.Instance.DisplayMessage(messageGotTooClose);
                            GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
                            break;
                        case GameFinishType.WaitWhenOutOfBounds:
                            MessageDisplayManager.Instance.DisplayMessage(messageGettingTooClose);
                            FollowIndicator.Instance.ShowDistanceTimer(warningZoneTimer);
                            break;
                    }
                    break;
                case FollowIndicator.DistanceBracket.TooFar:
                    switch (gameFinishType)
                    {
                        case GameFinishType.EndWhenOutOfBounds:
                            MessageDisplayManager.Instance.DisplayMessage(messageGotTooFar);
                            GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
                            break;
                        case GameFinishType.WaitWhenOutOfBounds:
                            MessageDisplayManager.Instance.DisplayMessage(messageGettingTooFar);
                            FollowIndicator.Instance.ShowDistanceTimer(warningZoneTimer);
                            break;
                    }
                    break;
            }
        }
    }

    void DistanceWrongAction()
    {
        switch (gameFinishType)
        {
            case GameFinishType.EndWhenOutOfBounds:
                MessageDisplayManager.Instance.DisplayMessage(messageGotTooClose);
                GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
                break;
            case GameFinishType.WaitWhenOutOfBounds:
                FollowIndicator.Instance.ShowDistanceTimer(warningZoneTimer);
                break;
        }
    }


    void HandleDistanceTimePassed()
    {
        // When the countdown expires, bar zone 0 is reported as too far and any other zone as too
        // close; both fail the game.
        if (FollowIndicator.Instance.barProgress.zone == 0)
        {
            MessageDisplayManager.Instance.DisplayMessage("You got too far!");
            GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
        }
        else
        {
            MessageDisplayManager.Instance.DisplayMessage("You got too close!");
            GameManager.Instance.PlayEndGameAnimation(GameResult.Failed);
        }
    }

    protected override bool CanEndGame()
    {
        // True only after the followed car's PathFinished event.
        return isGameOver;
    }
}
