// Stand-in for the BlackBerry ad service behind the plugin manager's "BBA" provider. An
// interstitial, a more-games page or a banner stays up until the user closes it (Close, called by
// the example or a test acting as the user); Fail is the service reporting that the ad it shows
// failed. A full-screen page takes the app to the background, so it raises
// FalseBackFromBackgroundEvent. See README.md.
using UnityEngine;

public class BlackBerryAdsProvider : MonoBehaviour, IAdsProvider
{
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;

	/// <summary>The full-screen page up now ("ad" or "more games"), or null.</summary>
	public string Showing { get; private set; }

	/// <summary>How many full-screen pages the service has shown.</summary>
	public int Shows { get; private set; }

	public bool IsBannerShowed { get; private set; }

	public void Initialize(Transform parent, string[] ids)
	{
		transform.parent = parent;
	}

	public bool ShowAd() { return Open("ad"); }

	public bool ShowMoreGames() { return Open("more games"); }

	bool Open(string page)
	{
		Showing = page;
		Shows++;
		Raise(FalseBackFromBackgroundEvent);
		return true;
	}

	public bool ShowBanner(BannerPosition bannerPosition)
	{
		IsBannerShowed = true;
		return true;
	}

	/// <summary>The user closes the full-screen page, or else the banner.</summary>
	public void Close()
	{
		string page = Showing;
		Showing = null;
		if (page == "ad") Raise(EndOfAdEvent);
		else if (page == "more games") Raise(EndOfMoreGamesEvent);
		else if (IsBannerShowed)
		{
			IsBannerShowed = false;
			Raise(BannerHideEvent);
		}
	}

	public void Fail()
	{
		Showing = null;
		Raise(AdFailEvent);
	}

	static void Raise(AdAction action)
	{
		if (action != null) action();
	}
}
