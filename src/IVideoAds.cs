/// <summary>
/// A provider of rewarded videos.
/// </summary>
public interface IVideoAds
{
	void ShowVideoForCoin();
}
