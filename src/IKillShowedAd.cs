/// <summary>
/// A provider of an ad that can be closed from the code; the plugin manager calls nothing of it in this version.
/// </summary>
public interface IKillShowedAd
{
}
