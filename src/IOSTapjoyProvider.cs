/*
 * Adapts Tapjoy on iOS to the game's ad, video and offer-wall interfaces, turning plugin callbacks
 * into the AdAction events that callers subscribe to. Rewards are collected by reading the
 * tap-point balance and then spending all of it: a view close or GetOfferWallPoints calls
 * GetTapPoints, the success handler spends the whole amount and stores it in spendPoints, and the
 * spend handler reports that number. The flags isOfferWallDisplayed, spendOfferWall and
 * spendVideoAd decide, in that order of precedence, which event the shared point callbacks raise.
 * Video and fullscreen ads are TapjoyEvent objects matched to callbacks by name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

public class IOSTapjoyProvider : MonoBehaviour, IOfferWallProvider, IVideoAds, ITapjoyEvent
{   
    private Dictionary<string, object> connectFlags = new Dictionary<string, object>();
       
    private bool isProviderEnable = true;
    private TapjoyPlugin tapjoyPlugin = null;
    
    private bool isOfferWallDisplayed;
    private bool isVideoDisplayed;
    private bool spendOfferWall;
    private bool spendVideoAd;
    private int spendPoints;
    
    private bool isAdShow;
    private TapjoyEvent fullscreenAdEvent;
    


    
    #region IProvider implementation
    public event AdAction FalseBackFromBackgroundEvent;
    
    public event AdAction ProviderMakePauseEvent;
    
    public event AdAction AdFailEvent;
    
    public event AdAction EndOfAdEvent;
    
    public event AdAction EndOfMoreGamesEvent;

    public event AdAction BannerHideEvent;

    public event AdAction BannerIsNotShownEvent;

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
            FalseBackFromBackgroundEvent();
    }
    
    #region TapjoyPlugin events
    
    /// <summary>
    /// videoAdContent becomes true only when ContentIsReady arrives while a video cache request is
    /// pending. whileCacheVideo marks that pending request so that IsVideoAvailable does not send a
    /// second one.
    /// </summary>
    private bool videoAdContent;
    private TapjoyEvent videoAdEvent;
    private bool whileCacheVideo;
    
    /// <summary>
    /// A successful send with no content ends a pending video cache with no video available, or
    /// reports a fullscreen ad failure. When content is available nothing changes here, and the
    /// video waits for ContentIsReady.
    /// </summary>
    public void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: SendEventSucceeded, contentIsAvailable: " + contentIsAvailable + " for event: " + tapjoyEvent.GetName());
        if (videoAdEvent != null && tapjoyEvent.GetName() == videoAdEvent.GetName()) 
        {
            if (!contentIsAvailable) 
            {
                videoAdContent = contentIsAvailable;
                whileCacheVideo = false;
            }
        } else if (fullscreenAdEvent != null && tapjoyEvent.GetName() == fullscreenAdEvent.GetName())
        {
            if (!contentIsAvailable) 
            {
                OnAdFail();
            }
        }
    }
    
    /// <summary>
    /// Marks the video ready only while a cache request is pending, so a ready callback that
    /// arrives after the request was ended by a failure is ignored.
    /// </summary>
    public void ContentIsReady(TapjoyEvent tapjoyEvent, int status)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: ContentIsReady for event: " + tapjoyEvent.GetName() + " with status: " + status);
        if (videoAdEvent != null && tapjoyEvent.GetName() == videoAdEvent.GetName() && whileCacheVideo) 
        {
            videoAdContent = true;
            whileCacheVideo = false;
        }
    }
    
    /// <summary>
    /// A failed send for the video event ends a pending cache. For the fullscreen event it raises
    /// AdFailEvent, one of the two failure paths for ShowAd besides a send with no content.
    /// </summary>
    public void SendEventFailed(TapjoyEvent tapjoyEvent, string error)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: SendEventFailed for event: " + tapjoyEvent.GetName() + " with error: " + error);
        if (videoAdEvent != null && tapjoyEvent.GetName() == videoAdEvent.GetName()) 
        {
            if (whileCacheVideo) 
            {
                videoAdContent = false;
                whileCacheVideo = false;
            }
        } else if (fullscreenAdEvent != null && tapjoyEvent.GetName() == fullscreenAdEvent.GetName())
        {
            OnAdFail();
        }
    }
    
    public void ContentDidAppear(TapjoyEvent tapjoyEvent)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: ContentDidAppear for event: " + tapjoyEvent.GetName());
    }
    
    /// <summary>
    /// When the video closes, a new video_unit event is created and preloaded at once, so a later
    /// IsVideoAvailable call can find content without sending its own request.
    /// </summary>
    public void ContentDidDisappear(TapjoyEvent tapjoyEvent)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: ContentDidDisappear for event: " + tapjoyEvent.GetName());
        if (videoAdEvent != null && tapjoyEvent.GetName() == videoAdEvent.GetName()) 
        {
            whileCacheVideo = true;
            videoAdContent = false;
            videoAdEvent = new TapjoyEvent("video_unit", this);
            videoAdEvent.EnablePreload(true);
            videoAdEvent.Send();
        } 
    }
    
    public void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest request)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: DidRequestAction type:" + request.type + ", identifier:" + request.identifier + ", quantity:" + request.quantity);
        
        // allow action to occur...
        request.EventRequestCompleted();
    }
    
    #region TapjoyPlugin callbacks
    
    // Video
    
    public void HandleVideoAdStarted()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleVideoAdStarted");
    }

    /// <summary>
    /// Video failure is passed to FailWhileWathchingVideoEvent only while the offer wall is not
    /// open; during the offer wall this callback is just logged.
    /// </summary>
    public void HandleVideoAdFailed()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleVideoAdFailed");
        if (!isOfferWallDisplayed) {
            isVideoDisplayed = false;
            this.OnFailWhileWathchingVideo();
        }
    }

    public void HandleVideoAdCompleted()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleVideoAdCompleted");
    }

    // PPA
    
    private void HandleGetTapPointsSucceeded(int points)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleGetTapPointsSucceeded: " + points);
        // Any pending flow spends the entire balance just read. For example, a balance of 40 calls
        // SpendTapPoints(40) and stores 40, which HandleSpendTapPointsSucceeded later passes on.
        // With no flow pending, the balance is left untouched.
        if (isOfferWallDisplayed || spendOfferWall || spendVideoAd)
        {
            TapjoyPlugin.SpendTapPoints(points);
            spendPoints = points;
        }
    }
    
    public void HandleGetTapPointsFailed()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleGetTapPointsFailed");
        // Mirrors the spend-success branches. An open offer wall raises FailWhileOfferWallEvent, a
        // GetOfferWallPoints request raises FailToGetOfferWallPointsEvent, and a video spend only
        // drops its flag. Both offer-wall flags are cleared so that later point callbacks are not
        // matched to this flow.
        if (isOfferWallDisplayed)
        {
            spendOfferWall = false;
            isOfferWallDisplayed = false;
            this.OnFailWhileOfferWall();
        } else if (spendOfferWall) {
            spendOfferWall = false;
            isOfferWallDisplayed = false;
            this.OnFailToGetOfferWallPoints();
        } else if (spendVideoAd) {
            spendVideoAd = false;
        }
    }
    
    public void HandleSpendTapPointsSucceeded(int points)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleSpendTapPointsSucceeded: " + points);
        // After HandleViewClosed both offer-wall flags are set, and this branch comes first. So
        // closing the wall reports EndOfOfferWallEvent with the spent amount, not
        // GetOfferWallPointsEvent.
        if (isOfferWallDisplayed)
        {
            spendOfferWall = false;
            isOfferWallDisplayed = false;
            this.OnEndOfOfferWall(this.spendPoints);
        } else if (spendOfferWall) {
            spendOfferWall = false;
            isOfferWallDisplayed = false;
            // GetOfferWallPointsEvent receives the spent amount together with the fixed tag "TJ".
            this.OnGetOfferWallPoints(this.spendPoints, "TJ");
        } else if (spendVideoAd) {
            // A video spend only clears its flag, because the reward was already reported in
            // HandleViewClosed.
            spendVideoAd = false;
        }
    }
    
    public void HandleSpendTapPointsFailed()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleSpendTapPointsFailed");
        if (isOfferWallDisplayed)
        {
            spendOfferWall = false;
            isOfferWallDisplayed = false;
            this.OnFailWhileOfferWall();
        } else if (spendOfferWall) {
            spendOfferWall = false;
            isOfferWallDisplayed = false;
            this.OnFailToGetOfferWallPoints();
        } else if (spendVideoAd) {
            spendVideoAd = false;
        }
    }
    
    public void HandleAwardTapPointsSucceeded()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleAwardTapPointsSucceeded");
    }
    
    public void HandleAwardTapPointsFailed()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleAwardTapPointsFailed");
    }
    
    public void HandleTapPointsEarned(int points)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: CurrencyEarned: " + points);
    }
    
    // general
    
    public void HandleViewClosed(TapjoyViewType viewType)
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleViewClosed " + viewType);
        // Closing the offer wall keeps isOfferWallDisplayed set and starts the balance read, so
        // the spend callbacks complete it as an offer-wall end. Closing a video raises a success
        // of 1 at once, before and regardless of the points read and spent afterwards.
        if (isOfferWallDisplayed) {
            this.spendOfferWall = true;
            TapjoyPlugin.GetTapPoints();
        } else if (isVideoDisplayed) {
            this.isVideoDisplayed = false;
            this.spendVideoAd = true;
            TapjoyPlugin.GetTapPoints();
            this.OnVideoWatchedWithSuccess(1);
        }
    }
    
    public void HandleShowOffers()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleShowOffers");
    }
    
    #endregion
    
    #region PM callbacks
    
    /// <summary>
    /// Clears only isOfferWallDisplayed and leaves spendOfferWall as it was.
    /// </summary>
    public void HandleShowOffersFailed()
    {
        this.isOfferWallDisplayed = false;
        this.OnFailWhileOfferWall();
    }
    
    /// <summary>
    /// Shows the display ad and raises EndOfAdEvent in the same call, without waiting for the ad to
    /// close.
    /// </summary>
    public void HandleGetDisplayAdSucceeded()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleGetDisplayAdSucceeded");
        TapjoyPlugin.ShowDisplayAd();
        this.OnEndOfAd();
    }

    public void HandleGetDisplayAdFailed()
    {
        if (Logger.DEBUG)
            Logger.Log("C#: HandleGetDisplayAdFailed");
        this.OnAdFail();
    }
    #endregion

    #endregion


    #region IProvider
    public void Initialize(Transform parent, string[] ids)
    {
        
        if (parent != null)
            transform.parent = parent;
    }

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }
    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
            EndOfAdEvent();
    }
    private void OnAdFail()
    {
        if (AdFailEvent != null)
            AdFailEvent();
    }
    private void OnEndOfMoreGames()
    {
        if (EndOfMoreGamesEvent != null)
            EndOfMoreGamesEvent();
    }
    private void OnBannerHide()
    {
        if (BannerHideEvent != null)
            BannerHideEvent();
    }
    private void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null)
            BannerIsNotShownEvent();
    }
    #endregion
    #endregion

    #region IAdsProvider implementation

    public AdType[] GetAdTypes()
    {
        return new AdType[1];
    }
    
    public bool ShowAd()
    {
        return ShowAd(AdType.fullscreen);
    }
    
    /// <summary>
    /// Sends a preloaded ad_unit event and returns true as soon as it is sent. A missing ad is
    /// reported later through AdFailEvent from SendEventSucceeded or SendEventFailed. Any type
    /// other than fullscreen returns false without sending.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
            if (Logger.DEBUG)
                Logger.Log("SHOW TAPJOY AD start");
            
            fullscreenAdEvent = new TapjoyEvent("ad_unit", this);
            fullscreenAdEvent.EnablePreload(true);
            fullscreenAdEvent.Send();
            if (Logger.DEBUG)
                Logger.Log("SHOW TAPJOY AD end");
            return true;
        }
        else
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
        get { return isAdShow; }
    }

    public bool IsBannerShowed
    {
        get { return false; }
    }
    #endregion

    #region IVideoAds implementation
    /// <summary>
    /// Marks a request as pending and replaces videoAdEvent with a new preloaded video_unit event,
    /// which the readiness callbacks match by name.
    /// </summary>
    private void CacheVideo() {
        this.whileCacheVideo = true;
        videoAdEvent = new TapjoyEvent("video_unit", this);
        videoAdEvent.EnablePreload(true);
        videoAdEvent.Send();
    }
    
    public event AdAction VideoWatchingCaneceledEvent;
    
    private void OnVideoWatchingCaneceled()
    {
        if (VideoWatchingCaneceledEvent != null)
            VideoWatchingCaneceledEvent();
    }
    
    public event AdActionInt VideoWatchedWithSuccessEvent;

    private void OnVideoWatchedWithSuccess(int points)
    {        
        if (VideoWatchedWithSuccessEvent != null)
            VideoWatchedWithSuccessEvent(points);
    }
    
    public event AdAction FailWhileWathchingVideoEvent;
    
    private void OnFailWhileWathchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null)
            FailWhileWathchingVideoEvent();
    }
    
    /// <summary>
    /// Reports after_cache: a video becomes available only once a cache request made through
    /// IsVideoAvailable or ShowVideoForCoin has completed.
    /// </summary>
    public PMVideoAvailability Availability
    {
        get 
        {
            return PMVideoAvailability.after_cache;
        }
    }
    
    /// <summary>
    /// Returns true only when ContentIsReady has been seen and the event still reports ready
    /// content. Otherwise it starts a cache request unless one is pending, so callers can poll it
    /// repeatedly without stacking requests.
    /// </summary>
    public bool IsVideoAvailable()
    {
        if (videoAdContent && videoAdEvent.IsContentReady())
            return true;
        if (!this.whileCacheVideo)
            this.CacheVideo();
        return false;
    }
    
    /// <summary>
    /// When no video is ready, a cache request is started for a later try, and the failure is
    /// raised one frame later through WaitBeforeVideoFail, after this call has returned.
    /// </summary>
    public void ShowVideoForCoin()
    {
        if (videoAdContent && videoAdEvent.IsContentReady()) 
        {
            this.isVideoDisplayed = true;
            videoAdEvent.Show();
        } else {
            this.CacheVideo();
            StartCoroutine(this.WaitBeforeVideoFail());
        }
    }

    #endregion

    #region IOfferWallProvider

    public event AdActionInt EndOfOfferWallEvent;
    
    private void OnEndOfOfferWall(int points)
    {
        if (EndOfOfferWallEvent != null)
            EndOfOfferWallEvent(points);
    }
    
    public event AdAction FailWhileOfferWallEvent;
    
    private void OnFailWhileOfferWall()
    {
        if (FailWhileOfferWallEvent != null)
            FailWhileOfferWallEvent();
    }
    
    public event AdAction<int, string> GetOfferWallPointsEvent;

    private void OnGetOfferWallPoints(int points, string tag)
    {
        if (GetOfferWallPointsEvent != null)
            GetOfferWallPointsEvent(points, tag);
    }
    
    public event AdAction FailToGetOfferWallPointsEvent;
    
    private void OnFailToGetOfferWallPoints()
    {
        if (FailToGetOfferWallPointsEvent != null)
            FailToGetOfferWallPointsEvent();
    }
    
    /// <summary>
    /// The flag is set before the wall opens; it later routes HandleViewClosed and the point
    /// callbacks to the offer-wall end events.
    /// </summary>
    public void ShowOfferWall()
    {
        this.isOfferWallDisplayed = true;
        TapjoyPlugin.ShowOffers();
    }
    
    /// <summary>
    /// Reads and spends the balance outside the offer wall. Clearing isOfferWallDisplayed makes the
    /// spend callbacks raise GetOfferWallPointsEvent or FailToGetOfferWallPointsEvent.
    /// </summary>
    public void GetOfferWallPoints()
    {
        this.isOfferWallDisplayed = false;
        this.spendOfferWall = true;
        TapjoyPlugin.GetTapPoints();
    }
    
    #endregion

    /// <summary>
    /// Yields until the end of the current frame before raising the video failure, so the event is
    /// not raised inside the ShowVideoForCoin call.
    /// </summary>
    private IEnumerator WaitBeforeVideoFail() {
        yield return new WaitForEndOfFrame();
        this.OnFailWhileWathchingVideo();
    }
}
