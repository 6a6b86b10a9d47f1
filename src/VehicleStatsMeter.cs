/*
 * Tracks how far the vehicle has driven forwards and in reverse, and how many collisions it has
 * had, and raises events for both. Each frame, provided a StatisticsManager existed at Start, the
 * frame's travel is added to the reverse or the forward total according to driving direction. An
 * event fires whenever a total, plus its start offset, reaches a new multiple of
 * distanceNotificationThreshold.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Vehicle))]
public class VehicleStatsMeter : MonoBehaviour
{
    /// <summary>
    /// Offsets added to the accumulated distances before thresholds are checked.
    /// </summary>
    public float startDistance;
    public float startDistanceReverse;

    public float distance;
    public float distanceReverse;

    public float distanceNotificationThreshold;

    private int lastSignaledDistanceForwards;
    private int lastSignaledDistanceReverse;

    private Vehicle vehicle;

    private bool registerStatistics;

    public int CollisionCount { get; private set; }

    private void Start()
    {
        CollisionCount = 0;

        vehicle = GetComponent<Vehicle>();
        vehicle.VehicleCollision += HandleVehicleCollision;

        // Seeding with the count already reached keeps distance covered earlier from firing
        // events. With threshold 100, start 250 and distance 0 the count is 2, so the first event
        // fires at 300.
        lastSignaledDistanceForwards = InitNotificationsCount(distance, startDistance);
        lastSignaledDistanceReverse = InitNotificationsCount(distanceReverse, startDistanceReverse);

        // Distance is only accumulated when a StatisticsManager existed at Start; collisions are
        // counted either way.
        registerStatistics = StatisticsManager.Instance != null;
        if (registerStatistics)
        {
            StatisticsManager.Instance.RegisterCarMeter(this);
        }
    }

    private void Update()
    {
        if (registerStatistics)
        {
            if (vehicle.DrivingDirection < 0)
            {
                distanceReverse += vehicle.Velocity * Time.deltaTime;

                CheckForNotification(distanceReverse + startDistanceReverse, ref lastSignaledDistanceReverse, OnReverseDistanceThresholdReached);
            }
            else
            {
                distance += vehicle.Velocity * Time.deltaTime;

                CheckForNotification(distance + startDistance, ref lastSignaledDistanceForwards, OnDistanceThresholdReached);
            }
        }
    }

    private int InitNotificationsCount(float distanceCurrent, float distanceStart)
    {
        return (int)((distanceCurrent + distanceStart) / distanceNotificationThreshold);
    }

    /// <summary>
    /// Fires at most once per call. If one frame crosses several multiples, the count jumps
    /// straight to the latest, and the event carries the current distance rather than the multiple
    /// crossed.
    /// </summary>
    private void CheckForNotification(float currentDistance, ref int lastNotificationValue, Action<float> notify)
    {
        int notificationCount = (int)(currentDistance / distanceNotificationThreshold);

        if (notificationCount > lastNotificationValue)
        {
            lastNotificationValue = notificationCount;

            notify(currentDistance);
        }
    }

    private void HandleVehicleCollision(Collision collision)
    {
        // Counts every collision reported since Start, whether or not statistics are registered.
        CollisionCount++;

        OnObstacleCollision(collision);
    }

    public event Action<float> DistanceThresholdReached;
    public event Action<float> ReverseDistanceThresholdReached;
    public event Action<Collision> ObstacleCollision;

    private void OnDistanceThresholdReached(float distance)
    {
        if (DistanceThresholdReached != null)
        {
            DistanceThresholdReached(distance);
        }
    }

    private void OnReverseDistanceThresholdReached(float distance)
    {
        if (ReverseDistanceThresholdReached != null)
        {
            ReverseDistanceThresholdReached(distance);
        }
    }

    private void OnObstacleCollision(Collision collision)
    {
        if (ObstacleCollision != null)
        {
            ObstacleCollision(collision);
        }
    }
}
