/*
 * Drives InMobi interstitials through InMobiBinding as both a fullscreen ad and a rewarded video,
 * and creates and hides banners. A single native interstitial is shared, so flags decide which use
 * owns it. isVideoCaching and isVideoReady track a video load, isVideoShow and isVideoEarn track a
 * video on screen, and isAdShow marks a fullscreen ad. The On... handlers react to interstitial
 * and banner results, and each reads these flags to choose which of this class's events to raise.
 * Several outcomes reach listeners one frame later through coroutines.
 */
using Prime31;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class IOSInMobiProvider : MonoBehaviour, IAdsProvider, IVideoAds
{
    public event AdAction FalseBackFromBackgroundEvent;

    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
    public event AdAction BannerHideEvent;
    public event AdAction BannerIsNotShownEvent;
    public event AdActionInt VideoWatchedWithSuccessEvent;
    public event AdAction FailWhileWathchingVideoEvent;
    public event AdAction VideoWatchingCaneceledEvent;

    private bool isAdShow;
    private bool isBannerShow;
    private string videoId;
    private string bannerId;
    private bool isVideoCaching;
    private bool isVideoReady;
    private bool isVideoShow;
    private bool isVideoEarn;
    private bool isProviderEnable = true;
    
    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    /// <summary>
    /// A pending video cache claims a finished load first and becomes ready. If a fullscreen ad is
    /// waiting, the interstitial is presented at once, and both cases can apply to the same load.
    /// </summary>
    private void OnInterstitialDidReceiveAdEvent()
    {
        Debug.Log("interstitialDidReceiveAdEvent");
        if (isVideoCaching)
        {
            isVideoCaching = false;
            isVideoReady = true;
        }
        if (isAdShow)
        {
            InMobiBinding.presentInterstitial();
        }
    }

    /// <summary>
    /// A failed load during caching only clears the cache flag, so the next IsVideoAvailable or
    /// ShowVideoForCoin call starts a new load. A waiting fullscreen ad gets AdFailEvent only when
    /// no video was caching.
    /// </summary>
    private void OnInterstitialDidFailToReceiveAdWithErrorEvent(string error)
    {
        Debug.Log("interstitialDidFailToReceiveAdWithErrorEvent: " + error);
        if (isVideoCaching)
        {
            isVideoCaching = false;
        }
        else if (isAdShow)
        {
            isAdShow = false;
            OnAdFail();
        }
    }

    private void OnInterstitialWillPresentScreenEvent()
    {
        Debug.Log("interstitialWillPresentScreenEvent");
    }

    private void OnInterstitialWillDismissScreenEvent()
    {
        Debug.Log("interstitialWillDismissScreenEvent");
    }

    /// <summary>
    /// The outcome depends on isVideoEarn, which the incentivised-complete handler sets before
    /// dismissal. Completing and then dismissing gives success with 1 point, while dismissing
    /// without completing gives a cancel. Both are raised a frame later, and the flags are cleared
    /// first so a repeated dismissal raises nothing.
    /// </summary>
    private void OnInterstitialDidDismissScreenEvent()
    {
        Debug.Log("interstitialDidDismissScreenEvent");
        if (isVideoShow)
        {
            if (isVideoEarn)
            {
                isVideoShow = false;
                isVideoEarn = false;
                StartCoroutine(WaitBeforeWatchingSuccess());
            }
            else
            {
                isVideoShow = false;
                StartCoroutine(WaitBeforeCancelWatching());
            }
        }
        if (isAdShow)
        {
            isAdShow = false;
            OnEndOfAd();
        }
    }

    private void OnInterstitialWillLeaveApplicationEvent()
    {
        Debug.Log("interstitialWillLeaveApplicationEvent");
    }

    private void OnInterstitialDidInteractEvent(Dictionary<string,object> param)
    {
        Debug.Log("interstitialDidInteractEvent");
        Utils.logObject(param);
    }

    /// <summary>
    /// Unlike dismissal, a failure to present raises its events immediately. The video and ad flags
    /// are each checked and cleared on their own.
    /// </summary>
    private void OnInterstitialDidFailToPresentScreenWithErrorEvent(string error)
    {
        Debug.Log("interstitialDidFailToPresentScreenWithErrorEvent: " + error);
        if (isVideoShow)
        {
            isVideoShow = false;
            OnFailWhileWathchingVideo();
        }
        if (isAdShow)
        {
            isAdShow = false;
            OnAdFail();
        }
    }

    /// <summary>
    /// This handler only marks the reward. The success event waits for the dismissal handler, so
    /// listeners run after the view has closed.
    /// </summary>
    private void OnIncentivisedAdDidCompleteWithParamsEvent(Dictionary<string,object> param)
    {
        Debug.Log("incentivisedAdDidCompleteWithParams");
        Utils.logObject(param);
        if (isVideoShow)
        {
            isVideoEarn = true;
        }
    }

    /// <summary>
    /// BannerIsNotShownEvent fires only while a banner is marked as showing. The flag is cleared so
    /// that a second failure does not repeat the event.
    /// </summary>
    private void OnBannerDidFailToReceiveAdWithErrorEvent(string error)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("InMobi OnBannerDidFailToReceiveAdWithErrorEvent "+error);
        }
        if (isBannerShow)
        {
            isBannerShow = false;
            OnBannerNotShown();
        }
    }

    public void Initialize(Transform parent, string[] ids)
    {
    }

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
        {
            EndOfAdEvent();
        }
    }

    private void OnAdFail()
    {
        if (AdFailEvent != null)
        {
            AdFailEvent();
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
    /// For fullscreen, the result is false while a video load is pending or a loaded video is
    /// waiting, which keeps that interstitial for the video; otherwise it is true. Other ad types
    /// return false.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
            if (isVideoCaching || isVideoReady)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    public bool ShowMoreGames()
    {
        return false;
    }

    /// <summary>
    /// A caller that insists on the exact suggested size is refused, because this provider only
    /// uses fixed sizes. Otherwise the suggested size is ignored.
    /// </summary>
    public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
        if (showOnlyInSuggestedSize)
        {
            return false;
        }
        return ShowBanner(bannerPosition);
    }

    public bool ShowBanner(BannerPosition bannerPosition)
    {
        InMobiAdSize size;
        // Every listed iPad model gets the 728x90 leaderboard. Other devices get 468x60 when width
        // exceeds height and 320x50 otherwise, square screens included. For example, a 1136x640
        // screen gives 468x60, and 640x1136 gives 320x50.
        if (PluginManager.GetDeviceType() == PMDeviceType.iPad1 ||
            PluginManager.GetDeviceType() == PMDeviceType.iPad2 ||
            PluginManager.GetDeviceType() == PMDeviceType.iPad3 ||
            PluginManager.GetDeviceType() == PMDeviceType.iPad4 ||
            PluginManager.GetDeviceType() == PMDeviceType.iPadAir ||
            PluginManager.GetDeviceType() == PMDeviceType.iPadMini ||
            PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina ||
            PluginManager.GetDeviceType() == PMDeviceType.iPadMiniRetina2 ||
            PluginManager.GetDeviceType() == PMDeviceType.iPadAir2)
        {
            size = InMobiAdSize.IAB_LEADERBOARD_728_90;
        }
        else
        {
            if (Screen.width > Screen.height)
            {
                size = InMobiAdSize.Banner_468_60;
            }
            else
            {
                size = InMobiAdSize.Banner_320_50;
            }
        }
        // A position outside the six listed creates no banner, yet isBannerShow is still set and
        // true is returned.
        if (bannerPosition == BannerPosition.up_left)
        {
            InMobiBinding.createBannerWithAppId(size, bannerId, 30, InMobiAdPosition.TopLeft);
        }
        else if (bannerPosition == BannerPosition.up_center)
        {
            InMobiBinding.createBannerWithAppId(size, bannerId, 30, InMobiAdPosition.TopCenter);
        }
        else if (bannerPosition == BannerPosition.up_right)
        {
            InMobiBinding.createBannerWithAppId(size, bannerId, 30, InMobiAdPosition.TopRight);
        }
        else if (bannerPosition == BannerPosition.bottom_left)
        {
            InMobiBinding.createBannerWithAppId(size, bannerId, 30, InMobiAdPosition.BottomLeft);
        }
        else if (bannerPosition == BannerPosition.bottom_center)
        {
            InMobiBinding.createBannerWithAppId(size, bannerId, 30, InMobiAdPosition.BottomCenter);
        }
        else if (bannerPosition == BannerPosition.bottom_right)
        {
            InMobiBinding.createBannerWithAppId(size, bannerId, 30, InMobiAdPosition.BottomRight);
        }
        
        isBannerShow = true;
        return true;
    }

    /// <summary>
    /// Returns true whether or not a banner was showing. BannerHideEvent is raised one frame later,
    /// and only when one was showing.
    /// </summary>
    public bool HideBanner()
    {
        if (isBannerShow)
        {
            isBannerShow = false;
            StartCoroutine(WaitBeforeHideBanner());
        }
        return true;
    }

    public bool IsCached
    {
        get {  return false; }
    }

    public bool IsAdShowed
    {
        get { return isAdShow; }
    }
    
    public bool IsBannerShowed
    {
        get { return isBannerShow; }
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
        get { return PMVideoAvailability.after_cache; }
    }
    /// <summary>
    /// The availability check also starts loading. The first call with nothing ready and nothing
    /// loading starts a load and returns false, and later calls return false until the load handler
    /// sets isVideoReady; then they return true. While a fullscreen ad is showing, every call
    /// returns false without loading.
    /// </summary>
    public bool IsVideoAvailable()
    {
        if (isAdShow)
        {
            return false;
        }
        if (isVideoReady)
        {
            return true;
        }
        else
        {
            if (isVideoCaching)
            {
                return false;
            }
            isVideoCaching = true;
            InMobiBinding.loadInterstitialWithAppId(videoId);
            return false;
        }
    }

    /// <summary>
    /// While a fullscreen ad is up, or when no video is ready, failure is reported a frame later.
    /// In the second case a load is started if none is pending, so a later retry can succeed. A
    /// ready video is consumed because isVideoReady clears, so each load is presented once.
    /// </summary>
    public void ShowVideoForCoin()
    {
        if (isAdShow)
        {
            StartCoroutine(WaitBeforeFailWatching());
        }
        else
        {
            if (isVideoReady)
            {
                isVideoReady = false;
                isVideoShow = true;
                OnFalseBackFromBackground();
                InMobiBinding.presentInterstitial();
            }
            else
            {
                if (!isVideoCaching)
                {
                    isVideoCaching = true;
                    InMobiBinding.loadInterstitialWithAppId(videoId);
                }
                StartCoroutine(WaitBeforeFailWatching());
            }
        }
    }
    
    /// <summary>
    /// These coroutines wait one frame so that listeners run after the current handler or call has
    /// returned.
    /// </summary>
    private IEnumerator WaitBeforeCancelWatching()
    {
        yield return new WaitForEndOfFrame();
        OnVideoWatchingCaneceled();
    }

    private IEnumerator WaitBeforeWatchingSuccess()
    {
        yield return new WaitForEndOfFrame();
        // The reward for this provider is always 1 point.
        OnVideoWatchedWithSuccess(1);
    }
    
    private IEnumerator WaitBeforeFailWatching()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

    private IEnumerator WaitBeforeHideBanner()
    {
        yield return new WaitForEndOfFrame();
        OnBannerHide();
    }
}
