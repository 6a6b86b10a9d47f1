/*
 * Rotates the object a fixed step per frame, so speed follows frame rate.
 */
using UnityEngine;

public class CubeRotation : MonoBehaviour
{
	void Update()
	{
		transform.Rotate(0.2f, 0.5f, 1.0f);
	}
}
