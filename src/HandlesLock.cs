/// <summary>
/// Handle lock options: one of three axes, None, or RecommendedPosition, valued 0 to 4.
/// </summary>
public enum HandlesLock
{
	AxisX,
	AxisY,
	AxisZ,
	None,
	RecommendedPosition
}
