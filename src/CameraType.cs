/// <summary>
/// Two camera kinds: Outside, valued 0, and Cabin, valued 1.
/// </summary>
public enum CameraType
{
	Outside,
	Cabin
}
