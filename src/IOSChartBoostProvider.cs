/*
 * Adapts a Chartboost setup to the ad framework, mainly for interstitials and more-games. The
 * did... handlers take interstitial and more-apps results keyed by location. The "Default"
 * location is tracked through cacheAndShow and hasCachedInterestitial, and every other location
 * through haveCachedLocations. isAdShow, set by the Show methods, decides whether a finish or a
 * failure becomes EndOfAdEvent, EndOfMoreGamesEvent or AdFailEvent. The banner methods return
 * false and IsVideoAvailable always returns false.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class IOSChartBoostProvider : MonoBehaviour, IAdsProvider, ILocationAdsProvider, IProvider, IVideoAds
{
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
    public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction VideoWatchingCaneceledEvent;
	
	private void OnFalseBackFromBackground()
	{
		if (this.FalseBackFromBackgroundEvent!=null)
		{
			this.FalseBackFromBackgroundEvent();
		}
	}	
	private void OnAdFail()
	{
		if (this.AdFailEvent!=null)
		{
			this.AdFailEvent();
		}
	}	
	private void OnEndOfAd()
	{
		if (this.EndOfAdEvent!=null)
		{
			this.EndOfAdEvent();
		}
	}
	private void OnEndOfMoreGames()
	{
		if (this.EndOfMoreGamesEvent!=null)
		{
			this.EndOfMoreGamesEvent();
		}
	}
	private void OnBannerHide()
	{
		if (this.BannerHideEvent!=null)
		{
			this.BannerHideEvent();
		}
	}		
	private void OnBannerNotShown()
	{
		if (this.BannerIsNotShownEvent!=null)
		{
			this.BannerIsNotShownEvent();
		}
	}
	
	private void InitEventHandlers()
	{
        
	}
	
	private bool cacheAndShow = false;
	private bool isAdShow = false;
	
	private bool hasCachedInterestitial = false;

	/// <summary>
	/// Created in Initialize, and the location handlers and ShowAdWithLocation dereference it, so
	/// calling them earlier throws NullReferenceException.
	/// </summary>
	private Dictionary<string, bool> haveCachedLocations;
	/// <summary>
	/// For "Default", a failure raises AdFailEvent only while a cache-and-show is pending. For any
	/// other location, the first failure raises AdFailEvent and records false, and later failures
	/// only set the entry back to false.
	/// </summary>
	private void didFailToLoadInterstitialEvent(string location)
	{
		Logger.Log("didFailToLoadInterstitialEvent: " + location);
		if (location == "Default")
		{
			if (this.cacheAndShow)
			{
				this.cacheAndShow = false;
				this.isAdShow = false;
				this.OnAdFail();
			}
			this.hasCachedInterestitial = false;
		}
		else
		{
			if (!this.haveCachedLocations.ContainsKey(location))
			{
				//если не было кэша для локации
				this.isAdShow = false;
				this.OnAdFail();
				this.haveCachedLocations.Add(location, false);
			}
			else
			{
				this.haveCachedLocations[location] = false;
			}
		}

        // Reached with isAdShow still set only when no AdFailEvent was raised above, so one
        // failure never produces both events.
        if (this.isAdShow)
		{
		    this.isAdShow = false;
            this.OnEndOfAd();
		}
	}
	
	private bool getMoreGamesWithLocation = false;
	private string moreGamesLocation;
	
	/// <summary>
	/// Routes by reason, and any reason other than click, close or dismiss does nothing. All three
	/// end a shown ad the same way, and dismiss also drops a pending cache-and-show.
	/// </summary>
	private void didFinnishInterestitalEvent(string location, string reason)
	{
		if (reason == "click")
		{
			this.didClickInterstitialEvent(location);
		}
		else if (reason == "close")
		{
			this.didCloseInterstitialEvent(location);
		}
		else if (reason == "dismiss")
		{
			this.didDismissInterstitialEvent(location);
		}
	}
	
	private void didDismissInterstitialEvent(string location)
	{
		Logger.Log("didDismissInterstitialEvent: "+location);
		if (this.cacheAndShow)
		{
			this.cacheAndShow = false;
		}
		if (this.isAdShow)
        {
            this.OnEndOfAd();
        }
		this.isAdShow = false;
	}
	//Нажали на крестик
	private void didCloseInterstitialEvent(string location)
	{
		Logger.Log("didCloseInterstitialEvent: " + location);
		if (this.isAdShow)
        {
            this.OnEndOfAd();
        }
		this.isAdShow = false;
	}
	
	private void didClickInterstitialEvent(string location)
	{
		Logger.Log("didClickInterstitialEvent: " + location);
		if (this.isAdShow)
        {
            this.OnEndOfAd();
        }
		this.isAdShow = false;	
	}
	
	private int currentVideoPoints = -1;
	
	/// <summary>
	/// For "Default", a cache with no pending cache-and-show is kept for later. With one pending,
	/// the request is consumed, FalseBackFromBackgroundEvent is raised and the cache is counted as
	/// used. For other locations, the first cache event adds the key with false, and later ones set
	/// it to true.
	/// </summary>
	private void didCacheInterstitialEvent(string location)
	{
		if (location == "Default")
		{
           if (!this.cacheAndShow)
		   {
			   //Если не было связанного кэширования и показа
		      this.hasCachedInterestitial = true;
		   }
		   else
		   {
		      //А если было
		      this.cacheAndShow = false;		
              this.OnFalseBackFromBackground();              
              this.hasCachedInterestitial = false;
		   }
		}
		else
		{
            if (!this.haveCachedLocations.ContainsKey(location))
			{
		          this.haveCachedLocations.Add(location, false);
			}
			else
			{
                  this.haveCachedLocations[location] = true;
			}
	    }
		Logger.Log("didCacheInterstitialEvent: " + location);
	}
	
	/// <summary>
	/// A more-apps failure ends a shown item with EndOfMoreGamesEvent, not AdFailEvent, the same as
	/// a normal finish.
	/// </summary>
	private void didFailToLoadMoreAppsEvent(string param)
	{
		Logger.Log("didFailToLoadMoreAppsEvent");
        if (this.isAdShow)
        {
          this.OnEndOfMoreGames();
        }
		this.isAdShow = false;		
	}
	
	private void didFinishMoreAppsEvent(string param, string reason)
	{
		Logger.Log("didFinishMoreAppsEvent: " + param + " || with reason: " + reason);
        if (this.isAdShow)
        {
          this.OnEndOfMoreGames();
        }
		this.isAdShow = false;			
	}
	
	private void didCacheMoreAppsEvent(string location)
	{
		Logger.Log("didCacheMoreAppsEvent "+location);    
	}
	
	/// <summary>
	/// ids needs at least two entries or indexing throws IndexOutOfRangeException.
	/// haveCachedLocations is created before that, so it exists even then.
	/// </summary>
	public void Initialize(Transform parent, string[] ids)
	{
        this.haveCachedLocations = new Dictionary<string, bool>();
		if (Logger.DEBUG)
		{
		   Logger.Log("Start ChartBoost Initialization");
		}
		//устанавливаем родителя
        if (parent != null)
        {
		  this.transform.parent = parent;
		}
	   
	   string appId = ids[0];
	   string appSign = ids[1];
		if (Logger.DEBUG)
		{
		   Logger.Log("Finish ChartBoost Initialization");
		}
	}
	//Инициализация без указания родителя
	public void Initialize(string[] ids)
	{
		this.Initialize(null, ids);
	}
	
    public AdType[] GetAdTypes()
    {
        AdType[] types = new AdType[1];
        types[0] = AdType.fullscreen;
        return types;
    }
    public bool ShowAd()
    {
		return this.ShowAd(AdType.fullscreen);
    }
	
	public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
			this.isAdShow = true;
		   return true;
        }
		else
		{
		  return false;
		}
    }
    /// <summary>
    /// Sets isAdShow so that a later more-apps finish or failure raises EndOfMoreGamesEvent.
    /// </summary>
    public bool ShowMoreGames() 
    {
	   this.isAdShow = true;
	   return true;
    }
	
	public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
       //нет баннеров
       return false;
    }	
	
	public bool ShowBanner(BannerPosition bannerPosition)
	{
        //нет баннеров		
		return false;
	}
	
	public bool HideBanner()
	{
        //нет баннеров		
		return false;
	}	
    public bool IsAdShowed
    {
        get
        {
            return this.isAdShow;
        }
    }
	
    public bool IsBannerShowed
    {
        get
        {
			//баннеров нет
            return false;
        }
    }
	private bool isProviderEnable = true;
	public bool IsProviderEnable
	{
		get
		{
			return this.isProviderEnable;
		}
		set
		{
			this.isProviderEnable = value;
		}
	}	
	
	private bool isCached = true;
	public bool IsCached
	{
		get
		{
			return this.isCached;
		}
	}
	
    private IEnumerator WaitBeforeFail()
    {
        yield return new WaitForEndOfFrame();
        
        this.OnAdFail();
    }	
	
	/// <summary>
	/// Random.Range with int arguments excludes 20, so the wait is a whole number from 0 to 19
	/// seconds. It is measured in real time and checked once per frame.
	/// </summary>
	private System.Collections.IEnumerator WaitBeforeCache()
	{
		float time = UnityEngine.Random.Range(0, 20);
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup-startTime<time)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Marks the ad shown only for a location already seen by a cache or failure event, whatever
	/// its true or false value. Unseen locations still return true.
	/// </summary>
	public bool ShowAdWithLocation(string location)
	{
		if (this.haveCachedLocations.ContainsKey(location))
		{
		    this.isAdShow = true;
		}
	    return true;
    }
    
    public bool ShowMoreGamesWithLocation(string location)
    {
        this.isAdShow = true;
	    return true;
    }
	
	private void OnVideoWatchingCaneceled()
	{
		if (this.VideoWatchingCaneceledEvent!=null)
		{
			this.VideoWatchingCaneceledEvent();
		}
	}
	
	private void OnVideoWatchedWithSuccess(int points)
	{
		if (this.VideoWatchedWithSuccessEvent!=null)
		{
			this.VideoWatchedWithSuccessEvent(points);
		}
	}
	private void OnFailWhileWathchingVideo()
	{
		if (this.FailWhileWathchingVideoEvent!=null)
		{
			this.FailWhileWathchingVideoEvent();
		}
	}
	
    public PMVideoAvailability Availability
    {
        get
        {
		   return PMVideoAvailability.after_cache;
        }
    }	
	
    public bool IsVideoAvailable() 
	{
      return false;		
	}

    public void ShowVideoForCoin() 
	{		      
	}
	
    private IEnumerator WaitBeforeFailWatching()
    {
        yield return new WaitForEndOfFrame();
        
		this.OnFailWhileWathchingVideo();
    }	 
}
