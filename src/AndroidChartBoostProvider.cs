/*
 * Adapts the Chartboost Android plugin to the game's ad interfaces: fullscreen interstitials at
 * the "Default" location or at named locations, the more-apps page, and rewarded video, with no
 * banners. Initialize creates the manager object, starts the SDK, subscribes to its events and
 * pre-caches the Default interstitial, and most later state changes happen in those handlers.
 * Default interstitials are tracked by hasCachedInterestitial and cacheAndShow, and named
 * locations by haveCachedLocations. isAdShow is shared by interstitials and more-apps and decides
 * whether an end event is owed. Rewarded video pays through currentVideoPoints, which is set on
 * completion and consumed on finish.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidChartBoostProvider : MonoBehaviour, IAdsProvider, ILocationAdsProvider, IVideoAds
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

    /// <summary>
    /// Set when ShowAd finds no cached Default interstitial. The next Default cache success then
    /// shows the ad at once, and a Default cache failure turns it into AdFail.
    /// </summary>
    private bool cacheAndShow = false;

    /// <summary>
    /// True while an interstitial or more-apps page started here is expected to end. Handlers raise
    /// their end event only when it is set and then clear it, so a later callback for the same show
    /// finds it clear.
    /// </summary>
    private bool isAdShow = false;

    private bool hasCachedInterestitial = false;

    private bool isProviderEnable = true;

    /// <summary>
    /// Points from the last completed rewarded video, or -1 when no completion is pending.
    /// </summary>
    private int currentVideoPoints = -1;

    /// <summary>
    /// Ready state per named location: true after a cache success, false after a show or a cache
    /// failure. Created in Initialize.
    /// </summary>
    private Dictionary<string, bool> haveCachedLocations;

    private bool getMoreGamesWithLocation;

    private string moreGamesLocation;

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    private void OnAdFail()
    {
		if (AdFailEvent != null)
		{
			AdFailEvent();
		}
    }

    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
        {
            EndOfAdEvent();
        }
    }

    private void OnEndOfMoreGames()
    {
        if (EndOfMoreGamesEvent != null)
        {
            EndOfMoreGamesEvent();
        }
    }

    private void OnBannerHide()
    {
        if (BannerHideEvent != null)
        {
            BannerHideEvent();
        }
    }

    private void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null)
        {
            BannerIsNotShownEvent();
        }
    }

    /// <summary>
    /// Must run after ChartboostAndroid.init. Calling it a second time would subscribe every
    /// handler twice, since += adds another delegate each time.
    /// </summary>
    private void InitEventHandlers()
    {
        ChartboostAndroidManager.didFailToCacheInterstitialEvent += didFailToLoadInterstitialEvent;
        ChartboostAndroidManager.didFinishInterstitialEvent += didFinnishInterestitalEvent;
        ChartboostAndroidManager.didCacheInterstitialEvent += didCacheInterstitialEvent;

        ChartboostAndroidManager.didFailToCacheMoreAppsEvent += didFailToLoadMoreAppsEvent;
        ChartboostAndroidManager.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
        ChartboostAndroidManager.didCacheMoreAppsEvent += didCacheMoreAppsEvent;

        // A finish with no completion before it pays nothing and raises the cancel event.
        ChartboostAndroidManager.didFinishRewardedVideoEvent += (location, reason) =>
        {
            if(Logger.DEBUG)
                Logger.Log("CB VIDEO didFinishRewardedVideoEvent : location=" + location + " reason=" + reason);

            // Relies on the complete event arriving before the finish event for the same video.
            // For example, a completion with 10 points followed by a finish pays 10 and resets the
            // field to -1.
            if(currentVideoPoints != -1)
                OnVideoWatchedWithSuccess(currentVideoPoints);
            else
                OnVideoWatchingCaneceled();

            currentVideoPoints = -1;
        };

        // Only stores the points; payment waits for the finish event.
        ChartboostAndroidManager.didCompleteRewardedVideoEvent += points =>
        {
            if(Logger.DEBUG)
                Logger.Log("CB VIDEO  didCompleteRewardedVideoEvent : points=" + points);

            currentVideoPoints = points;
        };

        ChartboostAndroidManager.didCacheRewardedVideoEvent += location =>
        {
            if(Logger.DEBUG)
                Logger.Log("CB VIDEO  didCacheRewardedVideoEvent : location=" + location);
        };
    }

    /// <summary>
    /// For Default, a pending cache-and-show becomes AdFail and clears isAdShow; otherwise only the
    /// ready flag drops. A named location failing for the first time raises AdFail, is recorded as
    /// not ready and is requested again, while a known location is just marked not ready. If
    /// isAdShow is still set afterwards, EndOfAd is raised, for example when a Default re-cache
    /// requested right after a show fails.
    /// </summary>
    private void didFailToLoadInterstitialEvent(string location)
    {
        Logger.Log("didFailToLoadInterstitialEvent: " + location);

        if (location == "Default")
        {
            if (cacheAndShow)
            {
                cacheAndShow = false;
                isAdShow = false;
                OnAdFail();
            }

            hasCachedInterestitial = false;
        }
        else
        {
            if (!haveCachedLocations.ContainsKey(location))
            {
                isAdShow = false;
                OnAdFail();
                haveCachedLocations.Add(location, false);
                ChartboostAndroid.cacheInterstitial(location);
            }
            else
            {
                haveCachedLocations[location] = false;
            }
        }

        if (isAdShow)
        {
            isAdShow = false;
            OnEndOfAd();
        }
    }

    /// <summary>
    /// Routes by the plugin's reason string. Reasons other than click, close and dismiss are
    /// ignored and leave isAdShow set.
    /// </summary>
    private void didFinnishInterestitalEvent(string location, string reason)
    {
        if (reason == "click")
        {
            didClickInterstitialEvent(location);
        }
        else if (reason == "close")
        {
            didCloseInterstitialEvent(location);
        }
        else if (reason == "dismiss")
        {
            didDismissInterstitialEvent(location);
        }
    }

    /// <summary>
    /// Dismiss also cancels a pending cache-and-show, so a later cache success does not bring up an
    /// ad.
    /// </summary>
    private void didDismissInterstitialEvent(string location)
    {
        Logger.Log("didDismissInterstitialEvent: " + location);
        if (cacheAndShow)
        {
            cacheAndShow = false;
        }
        if (isAdShow)
        {
            OnEndOfAd();
        }
        isAdShow = false;
    }

    private void didCloseInterstitialEvent(string location)
    {
        Logger.Log("didCloseInterstitialEvent: " + location);
        if (isAdShow)
        {
            OnEndOfAd();
        }
        isAdShow = false;
    }

    private void didClickInterstitialEvent(string location)
    {
        Logger.Log("didClickInterstitialEvent: " + location);
        if (isAdShow)
        {
            OnEndOfAd();
        }
        isAdShow = false;
    }

    /// <summary>
    /// For Default with a show pending, the ad is shown immediately and the next one is requested,
    /// so hasCachedInterestitial stays false until that request succeeds.
    /// </summary>
    private void didCacheInterstitialEvent(string location)
    {
        if (location == "Default")
        {
            if (!cacheAndShow)
            {
                hasCachedInterestitial = true;
            }
            else
            {
                cacheAndShow = false;
                OnFalseBackFromBackground();
                hasCachedInterestitial = false;
                ChartboostAndroid.showInterstitial("Default");
                ChartboostAndroid.cacheInterstitial("Default");
            }
        }
        else
        {
            // A location first seen here is stored as ready, like a later cache success for it.
            if (!haveCachedLocations.ContainsKey(location))
            {
                haveCachedLocations.Add(location, true);
            }
            else
            {
                haveCachedLocations[location] = true;
            }
        }
        Logger.Log("didCacheInterstitialEvent: " + location);
    }

    /// <summary>
    /// A failure and a finish of the more-apps page end the same way: EndOfMoreGames is raised if
    /// isAdShow is set.
    /// </summary>
    private void didFailToLoadMoreAppsEvent(string param)
    {
        Logger.Log("didFailToLoadMoreAppsEvent");
        if (isAdShow)
        {
            OnEndOfMoreGames();
        }
        isAdShow = false;
    }

    private void didFinishMoreAppsEvent(string param, string reason)
    {
        Logger.Log("didFinishMoreAppsEvent: " + param + " || with reason: " + reason);
        if (isAdShow)
        {
            OnEndOfMoreGames();
        }
        isAdShow = false;
    }
        
    private void didCacheMoreAppsEvent(string location)
    {
        Logger.Log("didCacheMoreAppsEvent " + location);
    }

    /// <summary>
    /// ids must hold at least two entries: ids[0] is the app id and ids[1] the signature. The
    /// dictionary is created here, so ShowAdWithLocation needs Initialize to have run first.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        haveCachedLocations = new Dictionary<string, bool>();

        if (Logger.DEBUG)
        {
            Logger.Log("Start ChartBoost Initialization");
        }

        if (parent != null)
        {
            transform.parent = parent;
        }

        string appId = ids[0];
        string appSignature = ids[1];

        GameObject go = null;
        // Creates an object carrying a ChartboostAndroidManager component, the type whose static
        // events are subscribed below.
        go = new GameObject("ChartboostManager", typeof(ChartboostAndroidManager));
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        ChartboostAndroid.init(appId, appSignature, true);
        InitEventHandlers();
        hasCachedInterestitial = false;
        // Pre-caches the Default interstitial so that the first ShowAd can show it at once.
        ChartboostAndroid.cacheInterstitial("Default");

        if (Logger.DEBUG)
        {
            Logger.Log("Finish ChartBoost Initialization");
        }
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    public AdType[] GetAdTypes()
    {
        return new AdType[] {AdType.fullscreen };
    }

    public bool ShowAd()
    {
        return ShowAd(AdType.fullscreen);
    }

    /// <summary>
    /// Handles only fullscreen. With a cached Default ad, FalseBackFromBackground is raised before
    /// showing and a replacement is requested at once. Without one, a cache request is made and
    /// cacheAndShow defers the show to didCacheInterstitialEvent. Both paths set isAdShow and
    /// return true, so the outcome arrives later as EndOfAd or AdFail.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        Debug.Log("[PM] [CB] ShowAd " + type);
        if (type == AdType.fullscreen)
        {
            if (hasCachedInterestitial)
            {
                if (Logger.DEBUG)
                {
                    Logger.Log("HAS CACHED INTERESTITIAL");
                }
                OnFalseBackFromBackground();
                ChartboostAndroid.showInterstitial("Default");
                hasCachedInterestitial = false;
                ChartboostAndroid.cacheInterstitial("Default");
            }
            else
            {
                if (Logger.DEBUG)
                {
                    Logger.Log("DO NOT HAS CACHED INTERESTITIAL, CACHE AND SHOW");
                }
                ChartboostAndroid.cacheInterstitial("Default");
                cacheAndShow = true;
            }

            isAdShow = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Always returns true; the outcome arrives later as EndOfMoreGames from the more-apps
    /// handlers.
    /// </summary>
    public bool ShowMoreGames()
    {
        Debug.Log("[PM] [CB] ShowMoreGames");
        ChartboostAndroid.showMoreApps("Default");
        isAdShow = true;
        return true;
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

    public bool IsAdShowed
    {
        get { return isAdShow; }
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

    /// <summary>
    /// Never changed, so IsCached always reports true.
    /// </summary>
    private bool isCached = true;

    public bool IsCached
	{
		get { return isCached; }
	}

    private System.Collections.IEnumerator WaitBeforeFail()
    {
        yield return new WaitForEndOfFrame();
        OnAdFail();
    }

    /// <summary>
    /// Waits a random whole number of seconds, 0 to 19 from the int overload of Random.Range,
    /// measured in real time, then requests a Default interstitial.
    /// </summary>
    private System.Collections.IEnumerator WaitBeforeCache()
    {
        float time = UnityEngine.Random.Range(0, 20);
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < time)
        {
            yield return new WaitForEndOfFrame();
        }
        ChartboostAndroid.cacheInterstitial("Default");
    }

    #region ILocationAdsProvider

    public bool ShowAdWithLocation(string location)
    {
        // A known location shows if ready and is marked showing, otherwise it fails next frame.
        // In both cases it is re-cached.
        if (haveCachedLocations.ContainsKey(location))
        {
            if (haveCachedLocations[location])
            {
                if (Logger.DEBUG)
                {
                    Logger.Log("HAS CACHED INTERESTITIAL");
                }
                ChartboostAndroid.showInterstitial(location);
                haveCachedLocations[location] = false;
                isAdShow = true;
            }
            else
            {
                if (Logger.DEBUG)
                {
                    Logger.Log("DO NOT HAS CACHED INTERESTITIAL for location " + location);
                }
                // The failure is raised at the end of the frame, after this method has already
                // returned true.
                StartCoroutine(WaitBeforeFail());
            }

            ChartboostAndroid.cacheInterstitial(location);
        }
        else
        {
            // An unknown location only gets a cache request, with no ad and no event, yet true is
            // still returned. Once it caches, didCacheInterstitialEvent stores it as ready.
            ChartboostAndroid.cacheInterstitial(location);
        }

        return true;
    }

    public bool ShowMoreGamesWithLocation(string location)
    {
        ChartboostAndroid.showMoreApps(location);
        isAdShow = true;
        return true;
    }

    #endregion

#region VideoAds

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
        get { return PMVideoAvailability.after_cache; }
    }

    /// <summary>
    /// Requests a rewarded video when none is cached, as a side effect, so that a later call can
    /// succeed; this fits Availability being after_cache.
    /// </summary>
    public bool IsVideoAvailable()
    {
        if (ChartboostAndroid.hasCachedRewardedVideo("Default"))
        {
            return true;
        }

        ChartboostAndroid.cacheRewardedVideo("Default");
        return false;
    }

    /// <summary>
    /// Without a cached video it requests one and reports failure at the end of the frame.
    /// Otherwise success or cancel comes later from the finish handler.
    /// </summary>
    public void ShowVideoForCoin()
    {
        if (ChartboostAndroid.hasCachedRewardedVideo("Default"))
        {
            ChartboostAndroid.showRewardedVideo("Default");
        }
        else
        {
            ChartboostAndroid.cacheRewardedVideo("Default");
            StartCoroutine(WaitBeforeFailWatching());
        }
    }

    private System.Collections.IEnumerator WaitBeforeFailWatching()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }
#endregion
}
