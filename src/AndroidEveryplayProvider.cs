/*
 * Provides fullscreen ads and rewarded video through static ApplifierImpactMobile calls, and both
 * shows are gated on canShowCampaigns and canShowImpact. Two flags record what is on screen:
 * isAdShow for a fullscreen ad and isVideoDisplayed for a rewarded video. EndOfImpact and
 * OnVideoCompleted read and clear these flags to choose between end, cancel and reward events. The
 * recording, thumbnail and video-manager members do nothing, return false, or only raise
 * FalseBackFromBackground. Failures and cache results are raised from coroutines at the end of the
 * frame, after the calling method has returned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidEveryplayProvider : MonoBehaviour, IAdsProvider, IVideoAds
{
    private ApplifierImpactMobile impact;

    /// <summary>
    /// Set when ShowAd shows a fullscreen ad; cleared by EndOfImpact, which then raises EndOfAd.
    /// </summary>
    private bool isAdShow;

    /// <summary>
    /// Set when ShowVideoForCoin shows a rewarded video. Whichever of OnVideoCompleted and
    /// EndOfImpact runs first clears it, so one video yields either a reward or a cancel, not both.
    /// </summary>
    private bool isVideoDisplayed;

    public event AdActionString ThumbnailReadyAtFilePathEvent;

    public event AdAction ThumbnailLoadErrorEvent;

    public event AdAction<Texture2D> ThumbnailLoadSuccessEvent;

    public event AdAction StartRecordingVideoEvent;

    public event AdAction StopRecordingVideoEvent;

    public event AdActionInt UploadVideoDidStartEvent;

    public event AdAction<int, float> UploadVideoDidProgressEvent;

    public event AdActionInt UploadVideoDidCompleteEvent;

    public event AdAction VideoManagerWasClosedEvent;

    public event AdAction FalseBackFromBackgroundEvent;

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

    private void OnAdFail()
    {
		if (AdFailEvent != null)
		{
			AdFailEvent.Invoke();
		}
    }

    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
        {
            EndOfAdEvent.Invoke();
        }
    }

    private void OnEndOfMoreGames()
    {
        if (EndOfMoreGamesEvent != null)
        {
            EndOfMoreGamesEvent.Invoke();
        }
    }

    private void OnBannerHide()
    {
        if (BannerHideEvent != null)
        {
            BannerHideEvent.Invoke();
        }
    }

    private void OnBannerNotShown()
    {
        if (BannerIsNotShownEvent != null)
        {
            BannerIsNotShownEvent.Invoke();
        }
    }

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent.Invoke();
        }
    }

    /// <summary>
    /// A video still flagged at this point was not completed through OnVideoCompleted, so it is
    /// reported as canceled.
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
    /// Pays only when a rewarded video is flagged as showing. The amount comes from the
    /// EVERYPLAY_REWARD local parameter: "5" pays 5, while a missing or non-numeric value pays 1,
    /// because TryParse leaves 0 in reward on failure. skipped is only logged.
    /// </summary>
    private void OnVideoCompleted(string rewardItemKey, bool skipped)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("OnVideoCompleted params=" + rewardItemKey + "," + skipped);
        }

        if (isVideoDisplayed)
        {
            isVideoDisplayed = false;
            int reward = 1;
            if (!int.TryParse(PluginManager.GetLocalParameter("EVERYPLAY_REWARD"), out reward))
            {
                reward = 1;
            }
            OnVideoWatchedWithSuccess(reward);
        }
    }

    private void OnThumbnailReadyAtFilePath(string filePath)
    {
        if (ThumbnailReadyAtFilePathEvent != null)
        {
            ThumbnailReadyAtFilePathEvent(filePath);
        }
    }

    private void OnThumbnailLoadError(string error)
    {
        if (ThumbnailLoadErrorEvent != null)
        {
            ThumbnailLoadErrorEvent();
        }
    }

    private void OnThumbnailLoadSuccess(Texture2D tex)
    {
        if (ThumbnailLoadSuccessEvent != null)
        {
            ThumbnailLoadSuccessEvent(tex);
        }
    }

    private void OnStopRecordingVideo()
    {
        if (StopRecordingVideoEvent != null)
        {
            StopRecordingVideoEvent();
        }
    }

    private void OnStartRecordingVideo()
    {
        if (StartRecordingVideoEvent != null)
        {
            StartRecordingVideoEvent();
        }
    }

    private void OnUploadVideoDidStart(int videoId)
    {
        if (UploadVideoDidStartEvent != null)
        {
            UploadVideoDidStartEvent(videoId);
        }
    }

    private void OnUploadVideoDidProgress(int videoId, float progress)
    {
        if (UploadVideoDidProgressEvent != null)
        {
            UploadVideoDidProgressEvent(videoId, progress);
        }
    }

    private void OnUploadVideoDidComplete(int videoId)
    {
        if (UploadVideoDidCompleteEvent != null)
        {
            UploadVideoDidCompleteEvent(videoId);
        }
    }

    private void OnVideoManagerWasClosed()
    {
        if (VideoManagerWasClosedEvent != null)
        {
            VideoManagerWasClosedEvent();
        }
    }

    /// <summary>
    /// Only reparents this object; ids is not read and no SDK call is made.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("Start Everplay Initialization");
        }

        if (parent != null)
        {
            transform.parent = parent;
        }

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
        return new AdType[] { AdType.fullscreen };
    }

    public bool ShowAd()
    {
        return ShowAd(AdType.fullscreen);
    }

    /// <summary>
    /// Returns true for fullscreen even when nothing can be shown; in that case AdFail arrives at
    /// the end of the frame.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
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

    /// <summary>
    /// Never changed, so IsCached always reports true.
    /// </summary>
    private bool isCached = true;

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

    private bool isProviderEnable = true;

    public bool IsProviderEnable
	{
		get { return isProviderEnable; }
		set { isProviderEnable = value; }
	}

    private System.Collections.IEnumerator WaitBeforeFail()
    {
        yield return new WaitForEndOfFrame();
        OnAdFail();
    }

    /// <summary>
    /// Like PlayLastRecordingVideo and VideoSharingModal, this only raises FalseBackFromBackground.
    /// </summary>
    public void ShowVideoManager()
    {
        OnFalseBackFromBackground();
    }

    /// <summary>
    /// The recording and thumbnail members below have empty bodies, and the support checks return
    /// false.
    /// </summary>
    public void StartRecordingVideo()
    {
    }

    public void StopRecordingVideo()
    {
    }

    public void PauseRecordingVideo()
    {
    }

    public void ResumeRecordingVideo()
    {
    }

    public bool IsRecordingVideoPaused()
    {
        return false;
    }

    public bool IsDuringRecordingVideo()
    {
        return false;
    }

    public void PlayLastRecordingVideo()
    {
        OnFalseBackFromBackground();
    }

    public void TakeThumbnail()
    {
    }

    public void LoadThumbnailFromFile(string filePath)
    {
    }

    public void VideoSharingModal()
    {
        OnFalseBackFromBackground();
    }

    public bool IsRecordingSupported()
    {
        return false;
    }

    public bool IsVideoManagerSupported()
    {
        return false;
    }

    public void SetDisableCoreDevicesForVideoRecording(bool disabled)
    {
    }

    public void SetLowMemoryDeviceForVideoRecording(bool state)
    {
    }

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

    private void OnFailWhileVideoCaching()
    {
        if (FailWhileVideoCachingEvent != null)
        {
            FailWhileVideoCachingEvent();
        }
    }

    private void OnSuccessWhileVideoCaching()
    {
        if (SuccessWhileVideoCachingEvent != null)
        {
            SuccessWhileVideoCachingEvent();
        }
    }


    public PMVideoAvailability Availability
    {
        get { return PMVideoAvailability.instant; }
    }

    public bool IsVideoAvailable()
    {
        return ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact();
    }

    /// <summary>
    /// Returns false even though CacheVideoForCoin exists, because that method only checks
    /// availability.
    /// </summary>
    public bool CanCached()
    {
        return false;
    }

    /// <summary>
    /// Caches nothing. It runs the same check as IsVideoAvailable and reports success or failure
    /// through the caching events at the end of the frame.
    /// </summary>
    public void CacheVideoForCoin()
    {
        if (ApplifierImpactMobile.canShowCampaigns() && ApplifierImpactMobile.canShowImpact())
        {
            StartCoroutine(WaitBeforeSuccessCache());
        }
        else
        {
            StartCoroutine(WaitBeforeFailCache());
        }
    }

    /// <summary>
    /// FalseBackFromBackground is raised before the show. isVideoDisplayed is set so that
    /// OnVideoCompleted or EndOfImpact can report the result.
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
    /// Maps level and level_name to their key names; any other value maps to "score".
    /// </summary>
    public void SetVideoManagerMetadata(VideoManagerMetadata metadataKey, string metadataValue)
    {
        string key;
        switch(metadataKey)
        {
            case VideoManagerMetadata.level:
                key = "level";
                break;

            case VideoManagerMetadata.level_name:
                key = "level_name";
                break;

            default:
                key = "score";
                break;
        }
    }

    /// <summary>
    /// This coroutine and the two below wait for the end of the current frame before raising their
    /// event.
    /// </summary>
    private System.Collections.IEnumerator WaitBeforeFailWatching()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

    private System.Collections.IEnumerator WaitBeforeFailCache()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        OnFailWhileVideoCaching();
    }

    private System.Collections.IEnumerator WaitBeforeSuccessCache()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        OnSuccessWhileVideoCaching();
    }

    #endregion
}
