/*
 * Holds serializable bounds for the whole vehicle, the cab and each trailer.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleSize {
	public Bounds totalBounds;
	public Bounds cabBounds;
	public Bounds[] trailersBounds;
}
