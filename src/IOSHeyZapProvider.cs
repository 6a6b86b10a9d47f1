/*
 * Wraps the Heyzap SDK for fullscreen interstitials only. Initialize starts the SDK and registers
 * a display listener. ShowAd shows the "default" interstitial and marks an ad as showing. The
 * listener then turns the SDK's string states into EndOfAdEvent or AdFailEvent. Banners and more
 * games return false, and IsCached stays false because nothing sets it.
 */
using System;
using UnityEngine;

public class IOSHeyZapProvider : MonoBehaviour, IAdsProvider {
	
	bool isAdShow = false;
	bool isCached = false;
	private bool  isProviderEnable = true;
	
	public event AdAction FalseBackFromBackgroundEvent;    
	public event AdAction ProviderMakePauseEvent;
	
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	

	void OnFalseBackFromBackground(){
        if (FalseBackFromBackgroundEvent!=null)
            FalseBackFromBackgroundEvent();
    }
	
    void OnAdFail(){
        if (AdFailEvent!=null)
            AdFailEvent();
    }
    void OnEndOfAd(){
        if (EndOfAdEvent!=null)
             EndOfAdEvent();
    }
    void OnEndOfMoreGames(){
        if (EndOfMoreGamesEvent!=null)
            EndOfMoreGamesEvent();
    }
    void OnBannerHide(){
        if (BannerHideEvent!=null)
            BannerHideEvent();
    }
    void OnBannerNotShown(){
        if (BannerIsNotShownEvent!=null)
            BannerIsNotShownEvent();
    }
	
	#region IAdsProvider implementation
	
	public void Initialize (Transform parent, string[] ids)
	{
		if (Logger.DEBUG) Logger.Log("Start HeyZap Initialization");
		if (parent!=null)
			transform.parent = parent;
		
		HeyzapAds.start(HeyzapAds.FLAG_NO_OPTIONS);
		
		// Each final state raises its event only when ShowAd started the ad, then clears the flag.
		// A click followed by a hide raises EndOfAdEvent once, and states for ads not shown
		// through ShowAd raise nothing.
		HeyzapAds.setDisplayListener(
			(adState, tag) => {
			Logger.Log("HeyzapAds adState: " + adState);
			if (adState.Equals("show"))
			{
			}
			if (adState.Equals("hide"))
			{
				if (Logger.DEBUG) Logger.Log("HeyZap Listener  HIDE");
				if (isAdShow)
					OnEndOfAd();
				
				isAdShow = false;
			}
			if (adState.Equals("click"))
			{
				if (Logger.DEBUG) Logger.Log("HeyZap Listener  CLICK");
				if (isAdShow)
					OnEndOfAd();
				
				isAdShow = false;
			}
			// A failure after ShowAd reaches the game as AdFailEvent rather than EndOfAdEvent.
			if (adState.Equals("failed"))
			{
				if (Logger.DEBUG) Logger.Log("HeyZap Listener  FAIL");
				if (isAdShow)
					OnAdFail();
				isAdShow = false;
			}
			if (adState.Equals("available"))
			{
			}
			if (adState.Equals("fetch_failed"))
			{
			}
		});
		
		if (Logger.DEBUG) Logger.Log("End HeyZap Initialization");
	}
	
	public void Initialize (string[] ids)
	{
		Initialize (null, ids);
	}
	
	public AdType[] GetAdTypes ()
	{
		return new AdType[1] { AdType.fullscreen};
	}
	
	public bool ShowAd ()
	{
		return ShowAd (AdType.fullscreen);
	}
	
	public bool ShowAd (AdType type)
	{
		if (type == AdType.fullscreen)
		{
			// Returns true as soon as the call is made; the outcome arrives only through the
			// display listener.
			HZInterstitialAd.show("default");
			isAdShow = true;
			return true;
		}
		return false;
	}
	
	public bool ShowMoreGames ()
	{
		return false;
	}
	
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{
		return false;
	}
	
	public bool ShowBanner (BannerPosition bannerPosition)
	{
		return false;
	}
	
	public bool HideBanner ()
	{
		return false;
	}
	
	public bool IsCached {
		get {
			return isCached;
		}
	}
	
	public bool IsAdShowed {
		get {
			return isAdShow;
		}
	}
	
	public bool IsBannerShowed {
		get {
			return false;
		}
	}
	
	public bool IsProviderEnable {
		get {
			return isProviderEnable;
		}
		set {
			isProviderEnable = value;
		}
	}
	
	#endregion
}
