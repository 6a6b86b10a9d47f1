/*
 * Adapts the AppLovin plugin to the ad framework. Initialize registers the listener under the name
 * it gives this GameObject, and the plugin's string events arrive in onAppLovinEventReceived,
 * which dispatches them to handlers. Interstitial, banner and rewarded-video state live in
 * isAdShow, isBannerShow, isVideoAdCached, whileCaching and videoForCoinShowed. The Show methods
 * set these flags and the handlers read them to decide which framework event to raise, so a plugin
 * event raises nothing unless the matching flag was set first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//! Оболочка для AppLovin.
/*!
 * \warning закэшированный рекламный блок показывается сразу.
 * \warning Если не закэширован, то сначала кэш, а потом показ - спустя секунду.
 * \warning Если не закэшировался - сигнал фейла через секунду.
 * \warning MoreGames работает как Ad.
 */
public class IOSAppLovinProvider : MonoBehaviour, IAdsProvider, IVideoAds, IKillShowedAd, IProvider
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
	
	/**************************
	 * CallBacks
	 */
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
	
	/**************************
	 * Методы для работы с плагином от AppLovin
	 */	
	public void onAppLovinEventReceived(string evt)
	{ 	   	   
		/*
		 * evt может принимать значения:
		 *  HIDDENINTER
		 *  CLICKED
		 *  LOADFAILED
		 *  LOADEDBANNER
		 *  LOADEDINTER
		 *  LOADEDREWARDED
		 *  VIDEOBEGAN
		 */		
		if (evt == "HIDDENINTER")
		{
			// A hidden interstitial also goes through VideoPlaybackEnd, which spends the video
			// cache and grants any pending reward.
			this.AdWasHidden (evt);
			this.VideoPlaybackEnd(evt);
		}
		else if (evt == "CLICKED")
		{
			this.AdWasClicked(evt);
		}
		else if (evt == "LOADFAILED")
		{
			this.AdDidFail(evt);
		}
		else if (evt == "LOADEDBANNER")
		{
			this.BannerDidLoad(evt);
		}
		else if (evt == "LOADEDINTER")
		{
			this.InterestitalDidLoad(evt);
		}
		else if (evt == "LOADEDREWARDED")
		{
			this.VideoAdDidLoad(evt);
		}
		else if (evt == "VIDEOBEGAN")
		{
			// VideoPlaybackBegin does nothing, and any string not matched above is ignored.
			this.VideoPlaybackBegin(evt);
		}
		
		
	}
	
	public void AdWasDisplayed(string text)
	{
	}
	public void AdWasHidden(string text)
	{
		if (this.isAdShow)
		{
          this.OnEndOfAd();
		  this.isAdShow = false;
		}
	}
	public void AdWasClicked(string text)
	{//была нажата реклама
		// FalseBackFromBackgroundEvent is raised on every click, even with no ad marked shown. A
		// shown interstitial is then ended.
		this.OnFalseBackFromBackground();
		if (this.isAdShow)
		{
          this.OnEndOfAd();
		  this.isAdShow = false;
		}
	}
	/// <summary>
	/// LOADFAILED does not name the unit that failed, so the failure goes to the first active one:
	/// a requested banner, then a shown interstitial, otherwise the rewarded path. When a banner
	/// and an interstitial are both active, only the banner is told.
	/// </summary>
	public void AdDidFail(string text)
	{
		if (this.isBannerShow)
		{
		  this.isBannerShow = false;
		  this.OnBannerNotShown();
		}
		else if (this.isAdShow)
		{
		  this.isAdShow = false;
		  this.OnAdFail();
		}
		else
		{
		  this.VideoAdDidFail(text);
		}
	}
	/// <summary>
	/// A banner that finishes loading while no banner is requested is hidden again at once.
	/// </summary>
	public void BannerDidLoad(string text)
	{
	    if (!this.isBannerShow)
		{
		   AppLovin.HideAd();
		}
	}
	
	public void InterestitalDidLoad(string text)
	{
		if(!this.isAdShow) 
		{
		    //Do Nothing

		}
	}
	public void AdDidLoad(string text)
	{
	}
	/**************************
	 * Реклама с вознаграждением
	 */	
	public void VideoAdDidFail(string text)
	{		
		// Reports a failure only if ShowVideoForCoin marked a reward as pending. The caching flags
		// are cleared either way.
		if (this.videoForCoinShowed)
		{
		  this.videoForCoinShowed = false;
		  
		  this.OnFailWhileWathchingVideo();
		}
		this.whileCaching = false;		
		if (this.cacheForCoin)
		{
			this.cacheForCoin = false;
		}
	}
	
	/// <summary>
	/// A loaded rewarded video counts as cached only while whileCaching is set. Otherwise
	/// isVideoAdCached stays as it was.
	/// </summary>
	public void VideoAdDidLoad(string text)
	{
		if (this.whileCaching)
		{
		  this.isVideoAdCached = true;
		  this.whileCaching = false;
		}		
		if (this.cacheForCoin)
		{
			this.cacheForCoin = false;
		}
	}
	//Не для нас	
	public void VideoPlaybackBegin(string text)
	{		
	}
	public void VideoPlaybackEnd(string text)
	{
	    this.isVideoAdCached = false;
		this.CacheVideoAd();
		if (this.isAdShow)
		{
           this.isAdShow = false;
           this.OnEndOfAd();		
		}
		
		
		
		if (this.videoForCoinShowed)
		{
           // videoForCoinShowed is cleared before the reward event is raised, so each started
           // video is rewarded once.
           this.OnFalseBackFromBackground();
		   this.videoForCoinShowed = false;		   
		   		
		   // A remote reward above 1 is read once and kept for later videos; the fallback of 1 is
		   // read again next time, so a remote value that arrives later is applied.
		   if (this.pointsForVideo<=1)
		   {
			   this.pointsForVideo = this.CalculatePointsForVideo();
		   }
		   this.OnVideoWatchedWithSuccess(this.pointsForVideo);
		}
	}
	/**************************
	 * Для интеграции - Инициализация. Родитель и массив строк - id
	 */
	public void Initialize(Transform parent, string[] ids)
	{
		if (Logger.DEBUG)
		{
		   	Logger.Log("Start AppLovin Initialization");
		}
        //устанавливаем родителя
        if (parent != null)
        {
		  this.transform.parent = parent;
		}
		//Имя именно так, иначе не работает
        this.name = "AppLovinProvider";
		// ids[0] is the SDK key, and an empty array throws IndexOutOfRangeException.
		AppLovin.SetSdkKey(ids[0]);
        AppLovin.InitializeSdk();
    	// This listener string matches the GameObject name set just above.
    	AppLovin.SetUnityAdListener("AppLovinProvider");
		if (Logger.DEBUG)
		{
		   	Logger.Log("End AppLovin Initialization");
		}		
    }
	//Инициализация без указания родителя
	public void Initialize( string[] ids)
	{
		this.Initialize(null, ids);
	}
	
    public AdType[] GetAdTypes()
    {
        AdType[] types = new AdType[1];
        types[0] = AdType.fullscreen;		
        return types;
    }
	
	/**************************
	 * Повзоляют показать либо взаимодействующую рекламу, либо баннер.
	 */
    public bool ShowAd()
    {		
		return this.ShowAd(AdType.fullscreen);
    }
	
	public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
			
			this.isAdShow = true;
           AppLovin.ShowInterstitial();
		   return true;
        }
		else
		{
		   return false;
		}
    }
	
	// More Games
    public bool ShowMoreGames() 
    {
	   return this.ShowAd();
    }
	
	/**************************
	 * Баннер
	 */	
	public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
		// suggestedSize.x is truncated to an int, so 320.7 becomes 320. showOnlyInSuggestedSize is
		// not read.
		AppLovin.SetAdWidth((int)(suggestedSize.x));
		return this.ShowBanner(bannerPosition);
    }	
	
	/// <summary>
	/// Each of the six positions maps to a fixed coordinate pair for AppLovin.ShowAd. Any other
	/// position shows nothing but still marks the banner shown and returns true.
	/// </summary>
	public bool ShowBanner(BannerPosition bannerPosition)
	{
		this.isBannerShow = true;
		if (bannerPosition == BannerPosition.bottom_center)
	    {
            AppLovin.ShowAd(-10000, -50000);
	    }
		else if (bannerPosition == BannerPosition.bottom_left)
		{
            AppLovin.ShowAd(-20000, -50000);
		}
		else if (bannerPosition == BannerPosition.bottom_right)
	    {			
            AppLovin.ShowAd(-30000, -50000);
	    }
		else if (bannerPosition == BannerPosition.up_center)
	    {
            AppLovin.ShowAd(-10000, -40000);
	    }
		else if (bannerPosition == BannerPosition.up_left)
		{			
            AppLovin.ShowAd(-20000, -40000);
		}
		else if (bannerPosition == BannerPosition.up_right)
	    {            
            AppLovin.ShowAd(-30000, -40000);
	    }
		return true;
	}
	
	public bool HideBanner()
	{
		if (this.isBannerShow)
		{
		   this.isBannerShow = false;
		   AppLovin.HideAd();
		   this.OnBannerHide();
		   return true;
		}
		else
		{
		   return false;
		}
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
            return this.isBannerShow;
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
	
    private bool isAdShow = false;		
    private bool isBannerShow = false;
	private bool isVideoAdCached = false;
	
	public void CacheVideoAd()
	{
	}
	
	public bool IsVideoAdCached()
	{		
        return this.isVideoAdCached;		
	}	
	
	/// <summary>
	/// With a cached video, the method marks an ad shown and spends the cache. Without one, it
	/// raises AdFailEvent at end of frame. It returns true in both cases, so callers learn of
	/// failure only through the event.
	/// </summary>
	public bool ShowVideoAd()
	{
	    if (this.isVideoAdCached)
	    {
		   this.isAdShow = true;
		   this.isVideoAdCached = false;
		   return true;
		}		
		else
		{
		  //Если нет закэшированной рекламы, пытаемся закэшировать
		  this.CacheVideoAd();
		  //И спустя время запросить фейл
		  StartCoroutine(WaitBeforeFail());
		  return true;
		}		
	}	
	


    private IEnumerator WaitBeforeFail()
    {
        yield return new WaitForEndOfFrame();
        
        this.OnAdFail();
    }
	
	/// <summary>
	/// Acts only while an ad is marked shown, so two calls in a row raise EndOfAdEvent once.
	/// </summary>
	public void KillShowedAd()
	{
	    if (this.isAdShow)
		{
		   this.isAdShow = false;
		   this.OnEndOfAd();	
		}
	}
	
	/// <summary>
	/// Uses AL_POINTS_FOR_VIDEO when it parses as an int above 0, so "5" gives 5. Values such as
	/// "0", "-2", "abc" or an empty string give 1.
	/// </summary>
	private int CalculatePointsForVideo()
	{		
		int pointsForVideo;
		if (PluginManager.GetRemoteParameter("AL_POINTS_FOR_VIDEO")!=string.Empty && int.TryParse( PluginManager.GetRemoteParameter("AL_POINTS_FOR_VIDEO"), out pointsForVideo) && pointsForVideo>0)
		{
			 //Вернёт сколько указано в ремоут
			 return pointsForVideo;
		}
		//Иначе одну, пока нет интернета
		return 1;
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
	
	private bool cacheForCoin;
	private bool videoForCoinShowed;
    /// <summary>
    /// Answers from the flag as it stands, so a cache that completes later is seen only by a later
    /// call.
    /// </summary>
    public bool IsVideoAvailable() 
	{
		if (!this.isVideoAdCached && !this.whileCaching)
		{
		   this.CacheVideoAd();
		}
	    return this.isVideoAdCached;		
	}
	
	private bool whileCaching;

		//Одно из событий в порядке убывания вероятности нужно использовать 
    //(по результатам - начислить очки, поля и т.п., по выбору)			
    public void ShowVideoForCoin() 
	{		
		// Spends the cached video and marks a reward as pending. The reward itself comes from
		// VideoPlaybackEnd when HIDDENINTER arrives. Without a cache, the method raises
		// FailWhileWathchingVideoEvent at end of frame.
		if(this.isVideoAdCached)
		{
		    this.isVideoAdCached = false;			
		    this.videoForCoinShowed = true;	
		}
		else
		{
			if (!this.whileCaching)
			{
		      this.CacheVideoAd();
			}
		   StartCoroutine(WaitBeforeFailWatching());
		}
	}
	
    private IEnumerator WaitBeforeFailWatching()
    {
        yield return new WaitForEndOfFrame();
        
		this.OnFailWhileWathchingVideo();
    }
	
	/// <summary>
	/// Starts at -1, so the first reward always calls CalculatePointsForVideo.
	/// </summary>
	private int pointsForVideo = -1;
}
