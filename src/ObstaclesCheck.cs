/*
 * Pulls the car camera closer when geometry on collisionLayerMask lies between its target and any
 * of the cameraColliders objects. Update casts one ray per collider object and keeps the nearest
 * hit. The first such frame records the camera's distance and maximum and triples distanceDamping;
 * later frames clamp the camera to the hit, and the first clear frame restores the recorded values
 * and divides the damping back. HandleDistanceChanged, hooked to the camera in Awake, updates the
 * recorded distance while forcing.
 */
using UnityEngine;

public class ObstaclesCheck : MonoBehaviour
{
    public LayerMask collisionLayerMask;
    public GameObject[] cameraColliders;

    private bool isForcingDistance;
    private float preferedMaxDistance;
    private float preferedDistance;
    private float bufferDistance;
    private float setDistance;
    private Component[] rends;
    private CarCameras carCamera;
    private float dampeningSpeedIncrease = 3f;

    private void Awake()
    {
        if (carCamera == null)
        {
            carCamera = GetComponent<CarCameras>();
        }

        if (carCamera != null)
        {
            carCamera.DistanceChanged += HandleDistanceChanged;
        }
    }

    private void OnDestroy()
    {
        if (carCamera != null)
        {
            carCamera.DistanceChanged -= HandleDistanceChanged;
        }
    }



    void Update()
    {

        if (carCamera.target != null)
        {
            bool hit = false;

            bufferDistance = preferedDistance;
            Vector3 direction;
            RaycastHit rayHit;
            for (int i = 0; i < cameraColliders.Length; i++)
            {
                direction = new Vector3(cameraColliders[i].transform.position.x, cameraColliders[i].transform.position.y, cameraColliders[i].transform.position.z) - carCamera.target.transform.position;
                Debug.DrawRay(carCamera.target.transform.position, direction, Color.red);
                if (!isForcingDistance)
                {
                    preferedDistance = carCamera.distance;
                }
                if (Physics.Raycast(carCamera.target.transform.position, direction, out rayHit, preferedDistance - cameraColliders[i].transform.localPosition.z, collisionLayerMask))
                {
                    if (rayHit.distance < bufferDistance)
                    {
                        bufferDistance = rayHit.distance;
                        hit = true;
                    }
                }
            }

            // Example: distance 10, distanceMin 3, damping 2 and a hit at 6 set distanceMax and
            // distance to 6 and damping to 6; a hit at 2 only sets distanceMax to 3; with no hit
            // afterwards, distanceMax and distance return to the recorded values and damping to 2.
            if (hit && bufferDistance < preferedDistance)
            {
                if (!isForcingDistance)
                {
                    preferedMaxDistance = carCamera.distanceMax;
                    preferedDistance = carCamera.distance;
                    isForcingDistance = true;
                    carCamera.distanceDamping = carCamera.distanceDamping * dampeningSpeedIncrease;
                }
                if (bufferDistance > carCamera.distanceMin)
                {
                    carCamera.distanceMax = bufferDistance;
                    carCamera.distance = bufferDistance;
                }
                else
                {
                    carCamera.distanceMax = carCamera.distanceMin;
                }
            }
            else if (isForcingDistance)
            {
                carCamera.distanceMax = preferedMaxDistance;
                carCamera.distance = preferedDistance;
                isForcingDistance = false;
                carCamera.distanceDamping = carCamera.distanceDamping / dampeningSpeedIncrease;
            }
        }
    }

    private void HandleDistanceChanged(bool allowIncrease)
    {
        if (isForcingDistance)
        {
            // While forcing, the distance to return to follows the camera's distance downward
            // always, and upward only when allowIncrease is true.
            if(allowIncrease || carCamera.distance < preferedDistance)
            preferedDistance = carCamera.distance;
        }
    }
}
