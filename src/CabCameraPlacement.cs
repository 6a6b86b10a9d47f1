using System;

/// <summary>
/// Placement of the cab camera; it holds no values of its own yet.
/// </summary>
[Serializable]
public class CabCameraPlacement
{
}
