/// <summary>
/// Contract for an ad source that prepares, checks and shows custom ads, with or without a location
/// string, and raises four events for preparation and showing.
/// </summary>
public interface ICustomAdsProvider
{
	event AdActionString CompletePrepareCustomAdEvent;

	event AdActionString FailPrepareCustomAdEvent;

	event AdAction CompleteShowCustomAdEvent;

	event AdAction FailShowCustomAdEvent;

	bool PrepareCustomAd();

	bool HavePreparedCustomAd();

	bool ShowCustomAd();

	bool PrepareCustomAd(string location);

	bool HavePreparedCustomAd(string location);

	bool ShowCustomAd(string location);
}
