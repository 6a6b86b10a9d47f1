using System;
using UnityEngine;

/// <summary>
/// Placement of the cab camera: the driver's eye, relative to the vehicle body, looking ahead.
/// </summary>
[Serializable]
public class CabCameraPlacement
{
	public Vector3 position = new Vector3(-0.4f, 0.5f, 0.6f);
}
