/// <summary>
/// Names two ad kinds, fullscreen and small, which take the default values 0 and 1.
/// </summary>
public enum AdType
{
	fullscreen,
	small
}
