/// <summary>
/// Flag test for RelativePosition values.
/// </summary>
public static class RelativePositionExtensions
{
	public static bool IsSet(this RelativePosition value, RelativePosition flag)
	{
		return (value & flag) == flag;
	}
}
