/// <summary>
/// The occasion an ad is asked for; the remote configuration may give it its own sequence.
/// </summary>
public enum AdVariant
{
	background
}
