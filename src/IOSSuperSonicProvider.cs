/*
 * A video-ads provider whose ad, banner and more-games methods all return false and whose
 * Initialize does nothing. The video-for-coin path depends on availeableVideos. In this class that
 * count starts at zero and nothing raises it, so caching and showing both end in their failure
 * events. Those results arrive through coroutines one frame later, not as return values. Each On*
 * helper raises its event only when it has subscribers.
 */
using UnityEngine;
using System.Collections;

public class IOSSuperSonicProvider : MonoBehaviour, IAdsProvider, IVideoAds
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
	public event AdAction VideoWatchingCaneceledEvent;
	public event AdAction FailWhileVideoCachingEvent;
	public event AdAction SuccessWhileVideoCachingEvent;
    #endregion

    /// <summary>
    /// Gates CacheVideoForCoin and ShowVideoForCoin. Both take the success branch only when the
    /// count is greater than zero.
    /// </summary>
    private int availeableVideos = 0;
    private int totalEarning = 0;
    private bool videoDisplayed = false;

    /// <summary>
    /// The null check is needed because raising an event with no subscribers would throw a
    /// NullReferenceException.
    /// </summary>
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

    void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    /// <summary>
    /// Empty. The single-argument overload forwards here with a null parent.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    #region IAdsProvider implementation

    public AdType[] GetAdTypes()
    {
        return new AdType[0];
    }	

    public bool ShowAd()
    {
       return false;
    }

    public bool ShowAd(AdType type)
    {
        return false;
    }

    public bool ShowMoreGames()
    {
        return false;
    }

    public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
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

    public bool IsCached
    {
        get { return false; }
    }


    #region Implemented From Interface
    public bool IsAdShowed
    {
        get { return false; }
    }

    public bool IsBannerShowed
    {
        get { return false; }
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

    /// <summary>
    /// Reports that this provider cannot cache.
    /// </summary>
    public bool CanCached()
    {
        return false;
    }

    /// <summary>
    /// With the count at 0 this returns false. With 1 or more it returns true.
    /// </summary>
    public bool IsVideoCached()
    {
        if (availeableVideos > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The result is reported only as an event. For example, with availeableVideos at 0,
    /// WaitBeforeFailCache runs and FailWhileVideoCachingEvent fires after the current frame ends.
    /// </summary>
    public void CacheVideoForCoin()
    {
        if (availeableVideos > 0)
        {
            StartCoroutine(WaitBeforeSuccessCache());
        }
        else
        {
            StartCoroutine(WaitBeforeFailCache());
        }
    }

    public void ShowVideoForCoin()
    {
        // The success branch only sets state and raises no event. Only the failure branch notifies
        // listeners.
        if (availeableVideos > 0)
        {
            videoDisplayed = true;
            totalEarning = 0;
        }
        else
        {
            StartCoroutine(WaitBeforeFailVideo());
        }
    }

    /// <summary>
    /// Waiting for WaitForEndOfFrame lets the calling method return before the event reaches its
    /// handlers.
    /// </summary>
    IEnumerator WaitBeforeFailVideo()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

    IEnumerator WaitBeforeFailCache()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileVideoCaching();
    }

    IEnumerator WaitBeforeSuccessCache()
    {
        yield return new WaitForEndOfFrame();
        OnSuccessWhileVideoCaching();
    }

    #endregion
}
