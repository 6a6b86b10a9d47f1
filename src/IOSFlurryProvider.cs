/*
 * Implements the ad and video interfaces with no ads of its own: each ad, banner and more-games
 * call returns false, the state properties report false, and IsVideoAvailable always answers
 * false. It does keep a video ad space name, set from ids[0] by Initialize or from the
 * FL_VIDEO_AD_SPACE remote parameter by InitNormal. It also offers LogEvent, which only writes to
 * the debug log.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class IOSFlurryProvider : MonoBehaviour, IAdsProvider, IVideoAds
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
    
    
    private bool showVideo;
    private bool videoFetching;
    
    
    private bool isProviderEnable = true;
    /// <summary>
    /// Starts empty. InitNormal replaces it only when the remote value is non-empty, so an empty
    /// remote parameter keeps the earlier value.
    /// </summary>
    private string videoSpace = string.Empty;
    
    public void LogEvent(string eventName)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("FLURRY LogEvent "+eventName);
        }
    }

    /// <summary>
    /// Only the event name is logged; the parameters dictionary is not read.
    /// </summary>
    public void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("FLURRY LogEvent "+eventName);
        }
    }

    /// <summary>
    /// Differs from Initialize only in where videoSpace comes from: the remote parameter here,
    /// ids[0] there. InitNormal touches ids[0] only inside Logger.DEBUG blocks, so with debug
    /// logging off it does not index ids at all.
    /// </summary>
    public void InitNormal(Transform parent, string[] ids)
    {
        if (parent != null)
        {
            transform.parent = parent;
        }
        
        if (Logger.DEBUG)
        {
            Logger.Log("START FLURRY INITIALIZE " + ids[0]);
        }

        // The remote parameter is read twice, once for the emptiness test and once to store it.
        if (PluginManager.GetRemoteParameter("FL_VIDEO_AD_SPACE") != string.Empty)
        {
            videoSpace = PluginManager.GetRemoteParameter("FL_VIDEO_AD_SPACE");
        }
        if (Logger.DEBUG)
        {
            Logger.Log("END FLURRY INITIALIZE " + ids[0]);
        }
    }

    public void Initialize(Transform parent, string[] ids)
    {
        if (parent != null)
        {
            transform.parent = parent;
        }
        if (Logger.DEBUG)
        {
            Logger.Log("START FLURRY INITIALIZE " + ids[0]);
        }
        // Unlike InitNormal, this indexes ids[0] unconditionally, so ids needs at least one entry.
        videoSpace = ids[0];
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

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

    public bool IsCached
    {
        get { return false; }
    }

    public bool IsAdShowed
    {
        get { return  false; }
    }
    
    public bool IsBannerShowed
    {
        get { return false; }
    }

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    private void OnVideoWatchingCaneceled()
    {
        if (VideoWatchingCaneceledEvent != null)
        {
            VideoWatchingCaneceledEvent();
        }
    }

    private void OnVideoWatchedWithSuccess(int points)
    {
        if (VideoWatchedWithSuccessEvent != null)
        {
            VideoWatchedWithSuccessEvent(points);
        }
    }

    private void OnFailWhileWathchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null)
        {
            FailWhileWathchingVideoEvent();
        }
    }

    public PMVideoAvailability Availability
    {
        // Reports after_cache, but IsVideoAvailable always logs an error and returns false.
        get { return PMVideoAvailability.after_cache; }
    }
    public bool IsVideoAvailable()
    {
        Debug.LogError("Only on android - if you see this on iOS something went verry wrong.");
        return false;
    }

    public void ShowVideoForCoin()
    {
    }

    private IEnumerator WaitBeforeFailVideo()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }
}
