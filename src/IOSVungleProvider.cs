/*
 * An IAdsProvider, IVideoAds and IKillShowedAd implementation that turns Vungle-style string
 * callbacks into the shared ad and video events, using private flags. Initialize is empty and the
 * standard show and banner methods return false. The working path is ShowVideoAd: it uses up a
 * cached video and sets isAdShow, or schedules AdFailEvent for the end of the frame.
 * VideoAdDidLoad fills the cache flag. VideoPlaybackEnd empties it, ends the shown ad and, for a
 * for-coin video, pays out points read once from a remote parameter.
 */
using UnityEngine;
using System.Collections;

public class IOSVungleProvider : MonoBehaviour, IAdsProvider, IKillShowedAd, IVideoAds
{
	#region Implemented from IAdsProvider
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction FailWhileVideoCachingEvent;
	public event AdAction SuccessWhileVideoCachingEvent;
	public event AdAction VideoWatchingCaneceledEvent;
    #endregion


	/// <summary>
	/// Each flag is cleared by the callback that reports its outcome, so each event fires at most
	/// once for each time the flag is set.
	/// </summary>
	private bool isAdShow = false;
	private bool isBannerShow = false;
	private bool isVideoAdCached = false;
	private bool cacheForCoin = false;
	private bool videoForCoinShowed = false;

    void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    void OnAdFail()
    {
        if (AdFailEvent != null)
        {
            AdFailEvent();
        }
    }

    void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
        {
            EndOfAdEvent();
        }
    }

    void OnEndOfMoreGames()
    {
        if (EndOfMoreGamesEvent != null)
        {
            EndOfMoreGamesEvent();
        }
    }

    void OnBannerHide()
    {
        if (BannerHideEvent != null)
        {
            BannerHideEvent();
        }
    }

    void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null)
        {
            BannerIsNotShownEvent();
        }
    }

	#region IDispatchGameObject implementation
	public void AdWasDisplayed (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("AdWasDisplayed = " + text);
		}
	}
	
	public void AdWasHidden (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("AdWasHidden = " + text);
		}
		// The event is raised before the flag is cleared, so a handler that reads IsAdShowed
		// during EndOfAdEvent still sees true.
		if (isAdShow)
		{
			OnEndOfAd();      
       
			isAdShow = false;
      
		}
	}
	
	public void AdWasClicked (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("AdWasClicked = " + text);
		}
        // Every click raises FalseBackFromBackgroundEvent, whether or not an ad is marked as
        // shown. After that it ends the ad as AdWasHidden does.
        OnFalseBackFromBackground();
		if (isAdShow)
		{
			OnEndOfAd();   
            
			isAdShow = false;
           
		}
	}
	
	public void AdDidFail (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("AdDidFail = " + text);
		}
		// A banner failure takes priority. If both flags are set, only isBannerShow is cleared on
		// this call.
		if (isBannerShow)
		{
			isBannerShow = false;
            OnBannerNotShown();
		}
		else if (isAdShow)
		{
			isAdShow = false;
            OnAdFail();
		}
	}
	
	public void BannerDidLoad (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("BannerDidLoad = " + text);
		}
	}
	
	public void InterestitalDidLoad (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("InterestitalDidLoad = " + text);
		}
	}
	
	public void AdDidLoad (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("AdDidLoad = " + text);
		}
	}
	
	public void VideoAdDidFail (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("VideoAdDidFail = " + text);
		}
		
		// Failures are forwarded only while a for-coin cache request is pending. Other failures
		// are just logged.
		if (cacheForCoin)
		{			
			cacheForCoin = false;
			OnFailWhileVideoCaching();
		}
	}
	
	public void VideoAdDidLoad (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("VideoAdDidLoad = " + text);
		}
		
		// Set on every load, even when no for-coin request was waiting.
		isVideoAdCached = true;
		
		if (cacheForCoin)
		{			
			cacheForCoin = false;
			OnSuccessWhileVideoCaching ();
		}
	}
	
	public void VideoPlaybackBegin (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("VideoPlaybackBegin = " + text);
		}
	}
	
	public void VideoPlaybackEnd (string text)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("VideoPlaybackEnd = " + text);
		}
        OnFalseBackFromBackground();
		// The cached video is used up by playback, so the next ShowVideoAd needs a new
		// VideoAdDidLoad.
		isVideoAdCached = false;

		if (isAdShow)
		{
			isAdShow = false;
			OnEndOfAd();
		}
		
		if (videoForCoinShowed)
		{
			videoForCoinShowed = false;			
			
			// pointsForVideo starts at -1, so the first reward computes it and later rewards reuse
			// that value. For example, a remote value of "5" gives 5 points from then on, even if
			// the parameter changes later.
			if (pointsForVideo <= 0)
			{
				pointsForVideo = CalculatePointsForVideo();
			}
			
			OnVideoWatchedWithSuccess(pointsForVideo);
		}
	}
	#endregion
	

	
	
	/// <summary>
	/// Empty. Nothing here calls the Vungle SDK, and the single-argument overload forwards here
	/// with a null parent.
	/// </summary>
	public void Initialize (Transform parent, string[] ids)
	{

    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    #region IAdsProvider implementation
    
    public AdType[] GetAdTypes()
    {
        return new AdType[] { AdType.fullscreen };
    }

    public bool ShowAd()
    {
        // Always false, because the typed overload rejects every type.
        return ShowAd(AdType.fullscreen);
    }

    public bool ShowAd(AdType type)
    {
        return false;
    }

    public bool ShowMoreGames()
    {
        return ShowAd();
    }

	
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{	
		return false;
	}

    public bool ShowBanner(BannerPosition bannerPosition)
    {
        return false;
    }

    public bool HideBanner()
    {
        return false;
    }
    #endregion

    #region Implemented From Interface
    public bool IsAdShowed
    {
        get
        {
            return isAdShow;
        }
    }

    private bool isProviderEnable = true;
    public bool IsProviderEnable
    {
        get
        {
            return isProviderEnable;
        }

        set
        {
            isProviderEnable = value;
        }
    }

    #endregion

    #region IKillShowedAd

    public void KillShowedAd()
    {
        // The end-of-ad event fires only if an ad is marked as shown, so repeated calls raise it
        // once.
        if (isAdShow)
        {
            isAdShow = false;
            OnEndOfAd();
        }
    }

    #endregion

	public bool IsBannerShowed {
		get {
			return isBannerShow;
		}
	}

	public void CacheVideoAd()
	{
	}
	
	public bool IsVideoAdCached()
	{
		// Logs an error and returns false on every call.
		Debug.LogError("Only on android - if you see this on iOS something went verry wrong.");
		return false;
	}
	
	public bool ShowVideoAd()
	{
		// Returns true in both branches. On the failure path the caller learns the outcome only
		// through AdFailEvent.
		if (isVideoAdCached)
		{
			isAdShow = true;
			isVideoAdCached = false;
		}
		else
		{		
			// Empty in this class, so the else branch always ends in the deferred failure.
			CacheVideoAd();
			StartCoroutine(WaitBeforeFail());
		}
		
		return true;
	}
	
	IEnumerator WaitBeforeFail()
    {
        // Deferring to the end of the frame lets ShowVideoAd return before AdFailEvent runs.
        yield return new WaitForEndOfFrame();
        OnAdFail();
    }

    /// <summary>
    /// Starts true and is never changed, so IsCached always reports true.
    /// </summary>
    private bool isCached = true;
    public bool IsCached
    {
        get { return isCached; }
    }

    /// <summary>
    /// -1 means the reward has not been calculated yet.
    /// </summary>
    int pointsForVideo = -1;
	int CalculatePointsForVideo()
	{
		// Any value that is missing, not a number or not positive gives 1. For example, "abc", "0"
		// and "-3" all return 1, and "10" returns 10.
		if (PluginManager.GetRemoteParameter("AL_POINTS_FOR_VIDEO") != string.Empty)
		{
			int points;
			bool result = int.TryParse(PluginManager.GetRemoteParameter("AL_POINTS_FOR_VIDEO"), out points);
			if(result && points > 0)
			{
				return points;
			}
		}
		return 1;
	}

    void OnVideoWatchingCaneceled()
    {
        if (VideoWatchingCaneceledEvent != null)
        {
            VideoWatchingCaneceledEvent();
        }
    }

    void OnVideoWatchedWithSuccess(int points)
    {
        if (VideoWatchedWithSuccessEvent != null)
        {
            VideoWatchedWithSuccessEvent(points);
        }
    }

    void OnFailWhileWathchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null)
        {
            FailWhileWathchingVideoEvent();
        }
    }

    void OnFailWhileVideoCaching()
    {
        if (FailWhileVideoCachingEvent != null)
        {
            FailWhileVideoCachingEvent();
        }
    }

    void OnSuccessWhileVideoCaching()
    {
        if (SuccessWhileVideoCachingEvent != null)
        {
            SuccessWhileVideoCachingEvent();
        }
    }

    public bool IsVideoCached()
    {
        // Same on-device guard as IsVideoAdCached: logs an error and returns false.
        Debug.LogError("Only on android - if you see this on iOS something went verry wrong.");
        return false;
    }

    public bool CanCached()
    {
        return false;
    }
    public void CacheVideoForCoin()
    {

    }

    public void ShowVideoForCoin()
    {

    }

    IEnumerator WaitBeforeSuccessCache()
    {
        yield return new WaitForEndOfFrame();
        OnSuccessWhileVideoCaching();
    }

    IEnumerator WaitBeforeFailCache()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileVideoCaching();
    }

    IEnumerator WaitBeforeFailWatching()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

    void InitEventHandlers()
    {

    }
}
