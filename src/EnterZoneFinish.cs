/*
 * Holds the game's end until a vehicle drives into this object's trigger after every waypoint has
 * been visited. Awake spawns a copy of the zoneVisuals prefab, and Start fits that copy to the box
 * collider and hides it. The copy is shown once WaypointManager reports every waypoint visited.
 * Entering the trigger then sets the flag that CanEndGame returns, and EndGame hands the car to
 * remote input with full brakes. GameFinished clears the flag, restores player input and hides the
 * copy again.
 */
using UnityEngine;

public class EnterZoneFinish : GameFinishMonitor
{
    public GameObject zoneVisuals;

    /// <summary>
    /// Zone visuals False by default, Activates when ALL waypoints are visited
    /// </summary>
    private GameObject zoneVisualsInstance;

    private Vector3 visualsSize;
    private Vector3 visualAnchorOffset;


    /// <summary>
    /// Set only by a qualifying trigger entry and read by CanEndGame; cleared again on
    /// GameFinished.
    /// </summary>
    private bool wasVisited;
    private int vehicleLayer;

    protected override void Awake()
    {
        if (Application.isPlaying)
        {
            base.Awake();

            GameManager.Instance.GameFinished += HandleGameFinished;

            // Cached layer index that OnTriggerEnter compares each collider against.
            vehicleLayer = LayerMask.NameToLayer("Vehicle");

            if (zoneVisuals != null)
            {
                zoneVisualsInstance = Instantiate(zoneVisuals) as GameObject;

            }
                         
            WaypointManager.Instance.WaypointVisited += HandleWaypointVisited;
        }
    }

    void Start()
    {
        if(Application.isPlaying)
        {
            if (zoneVisualsInstance != null)
            {
                // Runs in Start, after Awake has created the instance that this setup resizes.
                SetupVisuals();
            }
        }
    }

    protected override void OnDestroy()
    {
        if (Application.isPlaying)
        {
            base.OnDestroy();

            if (WaypointManager.Instance != null)
            {
                WaypointManager.Instance.WaypointVisited -= HandleWaypointVisited;
            }

            if (GameManager.Instance != null)
            {
                GameManager.Instance.GameFinished -= HandleGameFinished;
            }

            if (zoneVisualsInstance != null)
            {
                Destroy(zoneVisualsInstance);
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == vehicleLayer)
        {
            // An entry made before all waypoints are visited is ignored. Because the trigger fires
            // on entry, a vehicle already inside must leave and re-enter to count.
            if (WaypointManager.Instance.VisitedAll)
            {
                wasVisited = true;
            }
        }
    }

    void HandleWaypointVisited(Waypoint obj)
    {
        if (WaypointManager.Instance.VisitedAll)
        {
            if (zoneVisualsInstance != null)
            {
                zoneVisualsInstance.SetActiveRecursively(true);
            }
        }
    }

    void HandleGameFinished()
    {
        wasVisited = false;
        // Gives control back to the player once the game is over.
        PlayerInput.Instance.UseRemote = false;

        if (zoneVisualsInstance != null)
        {
            zoneVisualsInstance.SetActiveRecursively(false);
        }
    }

    protected override bool CanEndGame()
    {
        return wasVisited;
    }

    protected override void EndGame()
    {
        base.EndGame();
        // Switches the player's car to remote control with the brakes fully applied, so it comes
        // to a stop after the finish.
        PlayerInput.Instance.UseRemote = true;
        PlayerInput.Instance.Brakes = 1f;
    }

    private void SetupVisuals()
    {
        Bounds visualBounds = Util.CalculateObjectBounds(zoneVisualsInstance);

        visualsSize = visualBounds.size;
        // Measured before rescaling, so the pivot offset comes from the prefab's own bounds.
        visualAnchorOffset = zoneVisualsInstance.transform.position - visualBounds.center;

        // The attached collider must be a BoxCollider, otherwise this cast throws.
        BoxCollider boxCollider = (BoxCollider)collider;
        Vector3 finalCollizionSize = Vector3.Scale(boxCollider.size, transform.localScale);

        // Example: a box of size (4,1,6) with localScale (2,1,1) has a footprint of (8,1,6).
        // Visual bounds of (2,0.5,3) then give a scale of (4, unchanged y, 2), and the visuals sit
        // 0.5/2 - 0.05 = 0.2 below the trigger position plus the pivot offset.
        Vector3 finalVisualScale = new Vector3(finalCollizionSize.x / visualsSize.x, zoneVisualsInstance.transform.localScale.y, finalCollizionSize.z / visualsSize.z);
        zoneVisualsInstance.transform.localScale = finalVisualScale;
        zoneVisualsInstance.transform.position = transform.position + visualAnchorOffset + Vector3.down * ((visualsSize.y / 2) - 0.05f);
        zoneVisualsInstance.transform.localRotation = transform.localRotation;

        // Stays hidden until HandleWaypointVisited sees every waypoint visited.
        zoneVisualsInstance.SetActiveRecursively(false);
    }
}
