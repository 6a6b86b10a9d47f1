/// <summary>
/// A provider of an offer wall; the plugin manager calls nothing of it in this version.
/// </summary>
public interface IOfferWallProvider
{
}
