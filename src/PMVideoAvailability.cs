/// <summary>
/// How far a video provider's availability answer holds: instant is current; after_cache means a
/// false answer starts caching and the question is asked again later.
/// </summary>
public enum PMVideoAvailability
{
	instant,
	after_cache,
	impossible_to_verify
}
