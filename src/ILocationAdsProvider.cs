/// <summary>
/// A provider of ads shown at a named location; the plugin manager calls nothing of it in this version.
/// </summary>
public interface ILocationAdsProvider
{
}
