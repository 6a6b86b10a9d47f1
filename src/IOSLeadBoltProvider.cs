/*
 * Drives the LeadBolt SDK through LeadboltController for three ad kinds: fullscreen, more games
 * and banner, each with its own section id. Every show re-creates the ad for its id with
 * InitLeadBolt, then calls loadAd. The flags isAdShow, isBannerShow and isMoreGames record what
 * was requested. The SDK reports back as event-name strings to handleLBEvent, which uses those
 * flags to choose the game event and clears them. Initialize must run first so that the ids are
 * stored.
 */
using System;
using UnityEngine;

public class IOSLeadBoltProvider : MonoBehaviour, IAdsProvider {
	
	bool isAdShow = false;
	bool isBannerShow = false;
	bool isMoreGames = false;
	string interestitalId;
	string bannerId;
	string moreGamesId;
	private bool  isProviderEnable = true;
	
	public event AdAction FalseBackFromBackgroundEvent;    
	public event AdAction ProviderMakePauseEvent;
	
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	

	void OnEndOfAd(){
        if (EndOfAdEvent!=null)
            EndOfAdEvent();
    }
    void OnAdFail(){
        if (AdFailEvent!=null)
            AdFailEvent();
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
	void OnFalseBackFromBackground(){
        if (FalseBackFromBackgroundEvent!=null)
            FalseBackFromBackgroundEvent();
    }
	
	#region IAdsProvider implementation
	
	/// <summary>
	/// Receives SDK event names as strings. When both a fullscreen and a banner are flagged, the
	/// fullscreen gets the event. A click on a banner is reported as a banner hide, and onAdClosed
	/// only ends a fullscreen. A click or close of "more games" raises EndOfMoreGamesEvent.
	/// </summary>
	public void handleLBEvent (string eventName)
	{
		if (Logger.DEBUG) Logger.Log("LeadBolt CALLBACK =[" + eventName + "]");
		if (eventName.Equals("onAdLoaded"))
		{
		}
		if (eventName.Equals("onAdClicked"))
		{
            if (isAdShow)
			{
				isAdShow = false;
				if (isMoreGames) OnEndOfMoreGames(); else OnEndOfAd();
			}
			else if (isBannerShow)
			{
				isBannerShow = false;
				OnBannerHide();
			}
		}
		// A failed load clears the flag it acts on: a flagged fullscreen gets AdFailEvent,
		// otherwise a flagged banner gets BannerIsNotShownEvent.
		if (eventName.Equals("onAdFailed"))
		{
			if (isAdShow)
			{
				isAdShow = false;
				OnAdFail();
			}
			else if (isBannerShow)
			{
				isBannerShow = false;
				OnBannerNotShown();
			}
		}
		if (eventName.Equals("onAdClosed"))
        {
            if (isAdShow)
			{
				isAdShow = false;
	            if (isMoreGames) OnEndOfMoreGames(); else OnEndOfAd();
			}
        }
		if (eventName.Equals("onAdCompleted"))
		{
		}
		if (eventName.Equals("onAdAlreadyCompleted"))
		{
		}
		if (eventName.Equals("onAdPaused"))
		{
		}
		if (eventName.Equals("onAdCached"))
		{
		}
	}
	
	public void Initialize (Transform parent, string[] ids)
	{
		if (Logger.DEBUG) Logger.Log("Start LeadBolt Initialization");
		
		name = "IOSLeadBolt";
		
		// ids must hold at least three entries, in the order fullscreen, banner, more games; fewer
		// throws IndexOutOfRangeException.
		interestitalId = ids[0];
		bannerId = ids[1];
		moreGamesId = ids[2];
		if (parent!=null)
			transform.parent = parent;
		if (Logger.DEBUG) Logger.Log("Finish LeadBolt Initialization");
	}
	
	public void Initialize (string[] ids)
	{
		Initialize (null, ids);
	}
	
	public AdType[] GetAdTypes ()
	{
		// Banners are served through ShowBanner, but only fullscreen is listed here.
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
			InitLeadBolt(interestitalId);
			isAdShow = true;
			isMoreGames = false;
			LeadboltController.loadAd();
			return true;
		}
		return false;
	}
	public bool ShowMoreGames ()
	{
		InitLeadBolt(moreGamesId);
		// "More games" shares the fullscreen flag; isMoreGames turns its click or close into
		// EndOfMoreGamesEvent, while a failure still reaches the game as AdFailEvent.
		isAdShow = true;
		isMoreGames=true;
		LeadboltController.loadAd();
		return true;
	}
	
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{
		// The banner size cannot be chosen here, so a request that insists on the suggested size
		// is refused; otherwise the size is ignored.
		if (showOnlyInSuggestedSize)
			return false;
		return ShowBanner(bannerPosition);
	}
	
	public bool ShowBanner (BannerPosition bannerPosition)
	{
		InitLeadBolt(bannerId);
		isBannerShow = true;
		LeadboltController.loadAd();
		return true;
	}
	
	public bool HideBanner ()
	{
        // Only a banner that is still flagged is destroyed and reported as hidden; a second call
        // returns false.
        if (isBannerShow)
        {
            isBannerShow = false;
            LeadboltController.destroyAd();
            OnBannerHide();
            return true;
        }
        return false;
	}
	
	public bool IsCached {
		get {
			return false;
		}
	}
	
	public bool IsAdShowed {
		get {
			return isAdShow;
		}
	}
	
	public bool IsBannerShowed {
		get {
			return isBannerShow;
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
	
	/// <summary>
	/// Creates the ad for the given section id and switches it to landscape when the isLandscape
	/// local parameter is exactly "true"; portrait is never set explicitly.
	/// </summary>
	private void InitLeadBolt(string id)
	{
		LeadboltController.createAdWithSectionId(id);
		if (PluginManager.GetLocalParameter("isLandscape")=="true")
		{
			LeadboltController.setLandscapeMode("1");
		}
	}
}
