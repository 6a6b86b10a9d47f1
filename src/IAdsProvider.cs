/// <summary>
/// An ad service: interstitials, more-games pages and banners, with the events that end them.
/// </summary>
public interface IAdsProvider : IProvider
{
	event AdAction AdFailEvent;

	event AdAction EndOfAdEvent;

	event AdAction EndOfMoreGamesEvent;

	event AdAction BannerHideEvent;

	event AdAction BannerIsNotShownEvent;

	bool ShowAd();

	bool ShowMoreGames();

	bool ShowBanner(BannerPosition bannerPosition);
}
