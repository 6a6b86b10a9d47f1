/// <summary>
/// A provider of ads shown by a share of the requests; the plugin manager calls nothing of it in this version.
/// </summary>
public interface IPercentageAds
{
}
