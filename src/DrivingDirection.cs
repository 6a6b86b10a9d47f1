/// <summary>
/// Two direction modes, Ordered and Inversed, which take the default values 0 and 1.
/// </summary>
public enum DrivingDirection
{
	Ordered,
	Inversed
}
