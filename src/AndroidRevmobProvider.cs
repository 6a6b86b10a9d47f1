/*
 * Adapts the RevMob SDK to the game's ad-provider interfaces on Android. Initialize starts a
 * RevMob session with the first id and, once PluginManager reports ready, requests a fullscreen ad
 * after a random delay. RevMob then calls the listener methods, which update the shared flags
 * (fullscreen cached, ad shown, banner wanted, banner displayed) and raise the provider's events.
 * ShowAd, the banner methods and KillShowedAd read and reset those same flags, so their results
 * depend on which callbacks have arrived. The custom-ad methods report success at once and open
 * the RevMob ad link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidRevmobProvider : MonoBehaviour, IAdsProvider, ICustomAdsProvider, IKillShowedAd, IRevMobListener
{
    /// <summary>
    /// Each event below has a private raiser that invokes it only when a handler is attached, so
    /// raising an event with no subscriber does nothing.
    /// </summary>
    public event AdAction FalseBackFromBackgroundEvent;
    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
            FalseBackFromBackgroundEvent();
    }
    public event AdAction AdFailEvent;
    private void OnAdFail()
    {
        if (AdFailEvent != null)
            AdFailEvent();
    }
    public event AdAction EndOfAdEvent;
    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
            EndOfAdEvent();
    }
    public event AdAction EndOfMoreGamesEvent;
    private void OnEndOfMoreGames()
    {
        if (EndOfMoreGamesEvent != null)
            EndOfMoreGamesEvent();
    }
    public event AdAction BannerHideEvent;
    private void OnBannerHide()
    {
        if (BannerHideEvent != null)
            BannerHideEvent();
    }
    public event AdAction BannerIsNotShownEvent;
    private void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null)
            BannerIsNotShownEvent();
    }

    /// <summary>
    /// Set by ShowAd and cleared when a non-banner ad is clicked, closed or killed, or fails with a
    /// type other than Banner or Fullscreen.
    /// </summary>
    private bool isAdShow;
    /// <summary>
    /// Records whether the caller wants a banner on screen: ShowBanner sets it, HideBanner clears
    /// it.
    /// </summary>
    private bool isBannerShow;
    /// <summary>
    /// True only between a banner's AdDisplayed callback and its click, close, failure or release;
    /// HideBanner releases the banner only while this is true.
    /// </summary>
    private bool isBannerRecived;

    /// <summary>
    /// Chosen by DiscoverDeviceType from the screen size alone.
    /// </summary>
    private enum IOSDeviceType
    {
        iphone5,
        iphone4,
        iphone3,
        ipad,
        ipad3,
    }

    private IOSDeviceType deviceType;

    /// <summary>
    /// Set when RevMob reports a received fullscreen and cleared when ShowAd displays it.
    /// </summary>
    private bool isFullscreenCached;
    private RevMobFullscreen fullscreen;
    private RevMob revmob;
    private RevMobBanner banner;

    public RevMob GetRevMobInstance()
    {
        return revmob;
    }

    #region RevMobImplementation
    /// <summary>
    /// Only a Fullscreen receipt changes state; banners are tracked from AdDisplayed instead.
    /// </summary>
    public void AdDidReceive(string revMobAdType)
    {
        Debug.Log("REVMOB LISTENER : AdDidReceive : " + revMobAdType);
        if (revMobAdType == "Banner")
        {
        }
        else
            if (revMobAdType == "Fullscreen")
            {
                isFullscreenCached = true;
            }
    }

    public void SessionIsStarted()
    {
        Debug.Log("REVMOB LISTENER : SessionIsStarted");
    }

    public void SessionNotStarted(string message)
    {
        Debug.Log("REVMOB LISTENER : SessionNotStarted - " + message);
    }

    /// <summary>
    /// A banner failure raises BannerIsNotShownEvent, and a Fullscreen failure changes nothing, so
    /// isFullscreenCached stays false and the next ShowAd requests a new ad. Any other type counts
    /// as a failed shown ad.
    /// </summary>
    public void AdDidFail(string revMobAdType)
    {
        Debug.Log("REVMOB LISTENER : AdDidFail : " + revMobAdType);
        if (revMobAdType == "Banner")
        {
            OnBannerNotShown();
            isBannerRecived = false;
        }
        else
            if (revMobAdType == "Fullscreen")
            {
            }
            else
            {
                OnAdFail();
                isAdShow = false;
            }
    }

    /// <summary>
    /// If HideBanner ran before the banner appeared, isBannerShow is already false and the banner
    /// is hidden here as soon as it displays. That HideBanner call also raises BannerHideEvent.
    /// </summary>
    public void AdDisplayed(string revMobAdType)
    {
        Debug.Log("REVMOB LISTENER : AdDisplayed : " + revMobAdType);
        if (revMobAdType == "Banner")
        {
            isBannerRecived = true;
            if (!isBannerShow)
                HideBanner();
        }
        else
        {
        }
    }

    /// <summary>
    /// A click on any non-banner ad ends it. Every click, banner or not, then raises
    /// FalseBackFromBackgroundEvent.
    /// </summary>
    public void UserClickedInTheAd(string revMobAdType)
    {
        Debug.Log("REVMOB LISTENER : UserClickedInTheAd : " + revMobAdType);
        if (revMobAdType == "Banner")
        {
            isBannerRecived = false;
        }
        else
        {
            OnEndOfAd();
            isAdShow = false;            
        }       
        OnFalseBackFromBackground();
    }

    /// <summary>
    /// Closing a non-banner ad ends it and requests a fresh fullscreen, which ShowAd can use once
    /// AdDidReceive marks it cached.
    /// </summary>
    public void UserClosedTheAd(string revMobAdType)
    {
        Debug.Log("REVMOB LISTENER : UserClosedTheAd : " + revMobAdType);
        if (revMobAdType == "Banner")
        {
            isBannerRecived = false; 
        }
        else
        {
            OnEndOfAd();
            fullscreen = revmob.CreateFullscreen();
            isAdShow = false;
        }
    }

    public void InstallDidReceive(string message)
    {
        Debug.Log("REVMOB LISTENER : InstallDidReceive : " + message);
    }

    public void InstallDidFail(string message)
    {
        Debug.Log("REVMOB LISTENER : InstallDidFail : " + message);
    }

    /// <summary>
    /// Picks the banner size from the screen: 728x90 when either side is at least 1024, else
    /// 320x50. For example, 720x1280 gets 728x90 because its height reaches 1024, while 480x800
    /// gets 320x50.
    /// </summary>
    private RevMobBanner CreateBanner(BannerPosition position)
    {
        Debug.Log("!!! ANDROID Revmob CreateBanner");
        if (Screen.width >= 1024 || Screen.height >= 1024)
        {
            return CreateBanner(position, new Vector2(728, 90));
        }
        else
        {
            return CreateBanner(position, new Vector2(320, 50));
        }
    }

    /// <summary>
    /// Only the vertical group of the position reaches RevMob (TOP or BOTTOM). The left, centre and
    /// right variants all produce the same centred banner. For a position outside the six listed,
    /// the banner field keeps its previous value.
    /// </summary>
    private RevMobBanner CreateBanner(BannerPosition position, Vector2 size)
    {
        Vector2 scaledSize = GetXCODEResolution();

        ScreenOrientation[] screenOrientations = GetScreenOrientations();

        float bannerX;
        float bannerY;

        if (position == BannerPosition.bottom_center || position == BannerPosition.bottom_left || position == BannerPosition.bottom_right)
        {
            bannerY = scaledSize.y - size.y;
        }
        else
        {
            bannerY = 0.1f;
        }

        if (position == BannerPosition.bottom_left || position == BannerPosition.up_left)
        {
            bannerX = 0.1f;
        }
        else
            if (position == BannerPosition.bottom_center || position == BannerPosition.up_center)
            {
                bannerX = (scaledSize.x - size.x) / 2;
                if (bannerX == 0)
                    bannerX = 0.1f;
            }
            else
            {
                bannerX = scaledSize.x - size.x;
            }


        if (Logger.DEBUG)
        {
            Logger.Log("CREATE BANNER IN bannerX=" + (Screen.width / 2 - (int)size.x / 2) + " bannerY=" + 0 + " size=" + size);
        } 

        if (position == BannerPosition.up_left || position == BannerPosition.up_center || position == BannerPosition.up_right)
        {
            // The x offset centres the banner. A width of 1080 and a size of 728 give 540 - 364 =
            // 176. y is 0 for both anchors, and the Position value selects the edge.
            banner = revmob.CreateBanner(RevMob.Position.TOP, Screen.width / 2 - (int)size.x / 2, 0, (int)size.x, (int)size.y);
        }

        if (position == BannerPosition.bottom_left || position == BannerPosition.bottom_center || position == BannerPosition.bottom_right)
        {
            banner = revmob.CreateBanner(RevMob.Position.BOTTOM, Screen.width / 2 - (int)size.x / 2, 0, (int)size.x, (int)size.y);
        }



        return banner;
    }

    private ScreenOrientation[] GetScreenOrientations()
    {
        // The landscape choice comes from the PluginManager local parameter isLandscape, matched
        // against the exact string "true".
        if (PluginManager.GetLocalParameter("isLandscape") == "true")
        {
            return new ScreenOrientation[] { ScreenOrientation.LandscapeLeft, ScreenOrientation.LandscapeLeft, ScreenOrientation.LandscapeRight };
        }
        else
        {
            return new ScreenOrientation[] { ScreenOrientation.Portrait, ScreenOrientation.PortraitUpsideDown };
        }
    }

    /// <summary>
    /// Returns the current screen size in pixels, width then height.
    /// </summary>
    private Vector2 GetXCODEResolution()
    {
        float deviceHeight = 0;
        float deviceWidth = 0;
        deviceWidth = Screen.width;
        deviceHeight = Screen.height;

        Debug.Log("DeviceWidth: " + deviceWidth + " deviceHeight: " + deviceHeight);
        return new Vector2(deviceWidth, deviceHeight);
    }

    /// <summary>
    /// The first threshold that either side fits wins, so the smaller side decides. For example,
    /// 720x1280 gives iphone4 (720 &lt;= 960), and 1080x1920 gives iphone5 (1080 &lt;= 1136). A
    /// screen with both sides over 2048 leaves deviceType at its default, iphone5, the first enum
    /// value.
    /// </summary>
    private void DiscoverDeviceType()
    {
        int maxXResolution = Screen.width;
        int maxYResolution = Screen.height;
        if (maxXResolution <= 480 || maxYResolution <= 480)
        {
            deviceType = IOSDeviceType.iphone3;
        }
        else
            if (maxXResolution <= 960 || maxYResolution <= 960)
            {
                deviceType = IOSDeviceType.iphone4;
            }
            else
                if (maxXResolution <= 1024 || maxYResolution <= 1024)
                {
                    deviceType = IOSDeviceType.ipad;
                }
                else
                    if (maxXResolution <= 1136 || maxYResolution <= 1136)
                    {
                        deviceType = IOSDeviceType.iphone5;
                    }
                    else
                        if (maxXResolution <= 2048 || maxYResolution <= 2048)
                        {
                            deviceType = IOSDeviceType.ipad3;
                        }
    }

    #endregion

    /// <summary>
    /// ids must hold at least one element. Only ids[0] is used, as the Android app id.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("Start Revmob Initialization");
        }

        if (parent != null)
        {
            transform.parent = parent;
        }
        Dictionary<string, string> appIds;

        appIds = new Dictionary<string, string>() { { "Android", ids[0] }
        };
        revmob = RevMob.Start(appIds, transform.name);

        // Setting mode
        if (Logger.DEBUG)
        {
            // Debug builds request test ads, and other builds disable testing mode.
            revmob.SetTestingMode(RevMob.Test.WITH_ADS);
        }
        else
        {
            revmob.SetTestingMode(RevMob.Test.DISABLED);
        }
        // Changing Timeout
        revmob.SetTimeoutInSeconds(10);

        DiscoverDeviceType();

        // The first fullscreen request waits for PluginManager to be ready. Each Initialize call
        // adds one more handler to that event.
        PluginManager.PluginManagerIsReadyEvent += () => { StartCoroutine("WaitBeforeCache"); };
        if (Logger.DEBUG)
        {
            Logger.Log("Finish Revmob Initialization");
        }  
    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    #region ADS

    private bool isCached;

    public AdType[] GetAdTypes()
    {
        return new AdType[] { AdType.fullscreen, AdType.small };
    }

    /// <summary>
    /// Sets isAdShow before delegating, but the fullscreen branch then overwrites it. The call
    /// returns true either way.
    /// </summary>
    public bool ShowAd()
    {
        isAdShow = true;
        Debug.Log("ShowAd REVMOB android");
        ShowAd(AdType.fullscreen);
        return true;
    }

    public bool ShowAd(AdType type)
    {

        switch (type)
        {
            case AdType.fullscreen:
                // A cached fullscreen is shown only once, and clearing the flag makes the next
                // call request a new one. Without a cached ad, a new one is requested, no ad is
                // marked shown and failure is reported at the end of the frame. True is returned
                // in both cases.
                if (isFullscreenCached && fullscreen != null)
                {
                    fullscreen.Show();
                    isAdShow = true;
                    isFullscreenCached = false;
                }
                else
                {
                    fullscreen = revmob.CreateFullscreen();
                    isAdShow = false;
                    StartCoroutine("WaitBeforeFail");
                }
                return true;
            // A popup is requested with no cache check, and the ad counts as shown at once.
            case AdType.small:
                revmob.ShowPopup();
                isAdShow = true;
                return true;
        }
        // Any type other than the two listed in GetAdTypes returns false.
        return false;
    }

    public bool ShowMoreGames()
    {
        // Both events fire right after the link is opened, without waiting for any RevMob
        // callback.
        revmob.OpenAdLink();
        OnFalseBackFromBackground();
        OnEndOfMoreGames();
        return true;        
    }

    public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
        // showOnlyInSuggestedSize is ignored. Marks the banner as wanted, so AdDisplayed keeps it
        // on screen.
        CreateBanner(bannerPosition, suggestedSize);
        // banner is null here only if the position matched neither group and no banner was created
        // earlier.
        if (banner != null)
        {
            banner.Show();
        }
        isBannerShow = true;
        return true;
    }

    public bool ShowBanner(BannerPosition bannerPosition)
    {
        Debug.Log("!!! ANDROID Revmob ShowBanner ");
        CreateBanner(bannerPosition);
        if (banner != null)
        {
            banner.Show();
        }
        isBannerShow = true; 
        return true;
    }

    public bool HideBanner()
    {
        // The banner is hidden and released only after it has been displayed. Every call marks it
        // as not wanted, so one displayed later is hidden by AdDisplayed, and raises
        // BannerHideEvent.
        isBannerShow = false;
        if (banner != null && isBannerRecived)
        {
            banner.Hide();
            banner.Release();
            isBannerRecived = false;
        }
        OnBannerHide();
        return true;
    }

    public bool IsAdShowed
    {
        get { return isAdShow; }
    }

    public bool IsBannerShowed
    {
        get { return isBannerShow; }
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

    public bool IsCached
    {
        get { return isCached; }
    }
    #endregion

    /////////////////////////////////////////////////////////////
    /// CustomAd

    public bool PrepareCustomAd(string location)
    {
        // The location is ignored, as it is by the other two location overloads.
        return PrepareCustomAd();
    }

    public bool HavePreparedCustomAd(string location)
    {
        return HavePreparedCustomAd();
    }

    public bool ShowCustomAd(string location)
    {
        return ShowCustomAd();
    }

    public event AdActionString CompletePrepareCustomAdEvent;
    public event AdActionString FailPrepareCustomAdEvent;
    public event AdAction CompleteShowCustomAdEvent;
    public event AdAction FailShowCustomAdEvent;

    /// <summary>
    /// Nothing is loaded: completion is reported at once with an empty string, and
    /// HavePreparedCustomAd always answers true.
    /// </summary>
    public bool PrepareCustomAd()
    {
        if (CompletePrepareCustomAdEvent != null)
            CompletePrepareCustomAdEvent(string.Empty);
        return true;
    }

    public bool HavePreparedCustomAd()
    {
        return true;
    }

    public bool ShowCustomAd()
    {
        // The completion event fires before the ad link opens, so its handlers run first.
        if (CompleteShowCustomAdEvent != null)
            CompleteShowCustomAdEvent();
        
        revmob.OpenAdLink();
        OnFalseBackFromBackground();
        return true;
    }
    /////////////////////////////////////////////////////////////

    private IEnumerator WaitBeforeFail()
    {
        // Delaying the failure until the end of the frame lets ShowAd return true before
        // AdFailEvent reaches listeners.
        yield return new WaitForEndOfFrame();
        OnAdFail();
    }

    private IEnumerator WaitBeforeCache()
    {
        // With int arguments, Random.Range excludes its maximum, so the delay is a whole number of
        // seconds from 0 to 19.
        float time = UnityEngine.Random.Range(0, 20);
        float startTime = Time.realtimeSinceStartup;
        // Real time since startup ignores Time.timeScale, so pausing the game does not stretch
        // this wait.
        while (Time.realtimeSinceStartup - startTime < time)
        {
            yield return new WaitForEndOfFrame();
        }
        // When RevMob calls back, AdDidReceive marks this request as cached.
        fullscreen = revmob.CreateFullscreen();
    }

    public void KillShowedAd()
    {
        // Nothing happens unless an ad is marked shown. Otherwise the current fullscreen is hidden
        // and released, the end of the ad is reported, and a replacement is requested before
        // FalseBackFromBackgroundEvent fires.
        if (isAdShow)
        {
            if (Logger.DEBUG)
            {
                Logger.Log("Try Kill showed Revmob");
            }
            if (fullscreen != null)
            {
                fullscreen.Hide();
                fullscreen.Release();
            }
            OnEndOfAd();
            fullscreen = revmob.CreateFullscreen();
            isAdShow = false;
            OnFalseBackFromBackground();
        }
    }
}
