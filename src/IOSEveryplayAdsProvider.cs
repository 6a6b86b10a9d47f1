/*
 * Wraps the ApplifierImpactMobile component as a provider of fullscreen ads and rewarded video,
 * and turns its static close and video-completed callbacks into this class's events. Initialize
 * has to run first: it creates the child component, configures it from ids[0] and a local
 * test-mode parameter, and registers both callbacks. ShowAd and ShowVideoForCoin share one native
 * show call and record which of the two is on screen in isAdShow and isVideoDisplayed. EndOfImpact
 * reads those flags when the view closes and picks the event to raise. When nothing can be shown,
 * the failure is reported one frame later through a coroutine instead of inside the call.
 */
using UnityEngine;
using System.Collections;

public class IOSEveryplayAdsProvider : MonoBehaviour, IAdsProvider, IVideoAds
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
    
    private bool isProviderEnable = true;
    /// <summary>
    /// Nothing in this class ever reassigns it, so IsCached always reports true.
    /// </summary>
    private bool isCached = true;
    /// <summary>
    /// Assigned in Initialize; the show and availability checks themselves go through static
    /// ApplifierImpactMobile members.
    /// </summary>
    private ApplifierImpactMobile impact;
    /// <summary>
    /// True from a fullscreen ShowAd until EndOfImpact consumes it. isVideoDisplayed plays the same
    /// role for ShowVideoForCoin and is also cleared by OnVideoCompleted when a video finishes
    /// unskipped.
    /// </summary>
    private bool isAdShow;
    private bool isVideoDisplayed;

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
        if (BannerHideEvent!=null)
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

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    /// <summary>
    /// The two flags are checked independently, and each is cleared before its event fires. A
    /// repeated close callback therefore raises nothing.
    /// </summary>
    private void EndOfImpact()
    {
        if (Logger.DEBUG)
        {
            Logger.Log("End Of IMPACT Ad");
        }
        if (isAdShow)
        {
            isAdShow = false;
            if (Logger.DEBUG)
            {
                Logger.Log("AS AD");
            }
            OnEndOfAd();
        }
        if (isVideoDisplayed)
        {
            isVideoDisplayed = false;
            if (Logger.DEBUG)
            {
                Logger.Log("AS VIDEO");
            }
            OnVideoWatchingCaneceled();
        }
    }

    /// <summary>
    /// Clears isVideoDisplayed before the close callback arrives, so a completed video raises only
    /// the success event and not a cancel as well. A skipped video stays flagged, so the close
    /// reports it as cancelled and grants nothing.
    /// </summary>
    private void OnVideoCompleted(string rewardItemKey, bool skipped)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("OnVideoCompleted params=" + rewardItemKey + "," + skipped);
        }
        
        if (isVideoDisplayed && !skipped)
        {
            isVideoDisplayed = false;
            int points = 1;
            // TryParse sets points to 0 when parsing fails, so the reset to 1 is needed. A value
            // of "5" gives 5, while "abc" or an empty value gives 1.
            if (!int.TryParse(PluginManager.GetLocalParameter("EVERYPLAY_REWARD"), out points))
            {
                points = 1;
            }
            OnVideoWatchedWithSuccess(points);
        }
    }
    
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("Start Everplay Initialization");
        }
        if (parent!=null)
        {
            transform.parent = parent;
        }
        // The component is added when the GameObject is constructed and parented under this
        // object. It is then fetched back with GetComponent so it can be configured.
        GameObject impactObj = new GameObject("ApplifierImpactMobile", typeof(ApplifierImpactMobile));
        impactObj.transform.parent = this.transform;
        impact = (ApplifierImpactMobile)impactObj.GetComponent(typeof(ApplifierImpactMobile));
        impact.debugModeEnabled = false;
        impact.testModeEnabled = false;
        impact.noOfferscreen = true;
        impact.videoUsesDeviceOrientation = true;
        // Only ids[0] is read here, so ids needs at least one entry.
        impact.gameId = ids[0];
        // The parameter matches "true" in any letter case and switches on debug and test mode
        // together. All of these settings are applied before impact.Initialize runs.
        if (PluginManager.GetLocalParameter("Everyplay_test_mode").ToUpper()=="TRUE")
        {
            impact.debugModeEnabled = true;
            impact.testModeEnabled = true;
        }
        impact.Initialize();
        // The delegates are set on static members after impact.Initialize has run.
        ApplifierImpactMobile.setCloseDelegate(new ApplifierImpactMobile.ApplifierImpactClose(EndOfImpact));
        ApplifierImpactMobile.setVideoCompletedDelegate(new ApplifierImpactMobile.ApplifierImpactVideoCompleted(OnVideoCompleted));
        if (Logger.DEBUG)
        {
            Logger.Log("End Everplay Initialization");
        }
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    public AdType[] GetAdTypes()
    {
        AdType[] types = new AdType[1];
        types[0] = AdType.fullscreen;
        return types;
    }

    public bool ShowAd()
    {
        return ShowAd(AdType.fullscreen);
    }

    /// <summary>
    /// Any fullscreen request returns true, even when nothing can be shown; the failure then
    /// arrives as AdFailEvent one frame later. Every other ad type returns false and raises no
    /// event.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        if (type==AdType.fullscreen)
        {
            // Both checks must pass. isAdShow is set before showImpact so that the flag is already
            // in place when the close callback arrives.
            if (ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact())
            {
                isAdShow = true;
                ApplifierImpactMobile.showImpact();
            }
            else
            {
                StartCoroutine(WaitBeforeFail());
            }
            return true;
        }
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
        get { return isCached; }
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
    /// Waiting for the end of the frame means AdFailEvent never fires from inside ShowAd, so its
    /// listeners run after ShowAd has returned.
    /// </summary>
    private IEnumerator WaitBeforeFail()
    {
        yield return new WaitForEndOfFrame();
        OnAdFail();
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
        // IsVideoAvailable asks the native side directly on every call, and no separate caching
        // step is involved.
        get { return PMVideoAvailability.instant; }
    }
    
    public bool IsVideoAvailable()
    {
        return ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact();
    }
    
    /// <summary>
    /// FalseBackFromBackgroundEvent is raised before showImpact opens the video. Whether the video
    /// pays out or counts as cancelled is decided later in OnVideoCompleted and EndOfImpact.
    /// </summary>
    public void ShowVideoForCoin()
    {
        if (ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact())
        {
            OnFalseBackFromBackground();
            isVideoDisplayed = true;
            ApplifierImpactMobile.showImpact();
        }
        else
        {
            StartCoroutine(WaitBeforeFailWatching());
        }
    }
    
    /// <summary>
    /// This mirrors WaitBeforeFail for the rewarded-video path, so FailWhileWathchingVideoEvent
    /// always fires after ShowVideoForCoin returns.
    /// </summary>
    private IEnumerator WaitBeforeFailWatching()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }
}
