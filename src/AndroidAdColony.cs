/*
 * Wraps the AdColony plugin as a rewarded-video-only provider: the interstitial, more-games and
 * banner members of IAdsProvider return false or an empty array, while IVideoAds is backed by a
 * single zone. Initialize stores that zone and hooks both AdColony completion callbacks.
 * ShowVideoForCoin picks the currency (V4VC) path or the plain video path and records the choice
 * in useCurrency, and the matching VideoFinished overload turns the callback into a success or
 * failure event. IsVideoAvailable limits its plugin queries through IsCheckedRecently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidAdColony : MonoBehaviour, IAdsProvider, IVideoAds
{
    /// <summary>
    /// The only zone passed to Configure; every availability check and show call uses it.
    /// </summary>
    private string mainZoneId;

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

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null)
        {
            FalseBackFromBackgroundEvent();
        }
    }

    /// <summary>
    /// Expects ids to hold at least two entries: ids[0] goes to Configure after the app version,
    /// and ids[1] becomes the only zone. Both callbacks are set before Configure is called.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("Start AdColony Initialization");
        }

        if (parent != null)
        {
            transform.parent = parent;
        }

		// Both callbacks stay registered; useCurrency decides which of them reports a result.
		AdColony.OnVideoFinished = VideoFinished;
		AdColony.OnV4VCResult = new AdColony.V4VCResultDelegate(VideoFinished);

        string[] zoneIDs = new string[] { ids[1] };
        mainZoneId = zoneIDs[0];
        AdColony.Configure(PlistAndAppVerReader.GetAppVersion(), ids[0], zoneIDs);

        if (Logger.DEBUG)
        {
            Logger.Log("End AdColony Initialization");
        }

    }

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    /// <summary>
    /// Returns an empty array because this provider offers no interstitial ad types, matching the
    /// false returns below.
    /// </summary>
    public AdType[] GetAdTypes()
    {
        return new AdType[] {};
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
        return false ;
    }

    public bool IsCached
    {
        get { return false; }
    }

    public bool IsAdShowed
    {
        get { return false; }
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
    /// Handles the plain-video callback. It is ignored when the last show took the V4VC path, so a
    /// currency video is not reported twice. A shown plain video always pays a reward of 1.
    /// </summary>
    private void VideoFinished(bool adShown)
    {
        if (!useCurrency)
            if (adShown)
            {
                int reward = 1;
                OnVideoWatchedWithSuccess(reward);
            }
            else
            {
                OnFailWhileWathchingVideo();
            }
    }

    /// <summary>
    /// Handles the V4VC callback and pays the amount it carries. It is ignored unless the last show
    /// took the V4VC path, and currencyName is not read.
    /// </summary>
    private void VideoFinished(bool adShown, string currencyName, int amount)
    {
        if (useCurrency)
            if (adShown)
            {
                OnVideoWatchedWithSuccess(amount);
            }
            else
            {
                OnFailWhileWathchingVideo();
            }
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
        get { return PMVideoAvailability.instant; }
    }

    /// <summary>
    /// Length in seconds of the window during which IsVideoAvailable reuses videoRecentlyAvailable.
    /// </summary>
    private float adTimeDelay = 0.5f;

    private float adTimeCounterStart = 0;

    private float currentTime;

    private bool videoRecentlyChecked;

    private bool videoRecentlyAvailable;

    /// <summary>
    /// Returns true only while a window opened by an earlier call is still running. With
    /// adTimeDelay 0.5: a first call at t=10 opens the window and returns false; a call at 10.3
    /// returns true; a call at 11 finds 10.5 &lt; 11, clears the flag and returns false; the next
    /// call then opens a new window and also returns false. Time.time is scaled game time.
    /// </summary>
    private bool IsCheckedRecently()
    {
        Debug.Log("AndroidAdColony IsCheckedRecently");

        currentTime = Time.time;
        if (videoRecentlyChecked == true && adTimeCounterStart + adTimeDelay >= currentTime)
        {
            return true;
        }
        if (videoRecentlyChecked == false)
        {
            adTimeCounterStart = currentTime;
            videoRecentlyChecked = true;
            Debug.Log("1 IsCheckedRecently: false");
            return false;
        }
        if (adTimeCounterStart + adTimeDelay < currentTime)
        {
            videoRecentlyChecked = false;
            Debug.Log("2 IsCheckedRecently: false");
            return false;
        }

        Debug.Log("3 IsCheckedRecently: true");
        return true;
    }

    public bool IsVideoAvailable()
    {
        // A repeated query inside the window repeats the last answer rather than asking AdColony
        // again.
        if (IsCheckedRecently())
            return videoRecentlyAvailable;
        Debug.Log("[PM] [AC] IsVideoAvailable: IsVideoAvailable -> " + AdColony.IsVideoAvailable(mainZoneId) +
            " IsV4VCAvailable -> " + AdColony.IsV4VCAvailable(mainZoneId));
        // A plain video or a V4VC video in the main zone counts as available.
        videoRecentlyAvailable = AdColony.IsVideoAvailable(mainZoneId) || AdColony.IsV4VCAvailable(mainZoneId);
        return videoRecentlyAvailable;
    }



    /// <summary>
    /// Set by ShowVideoForCoin to record which path started the video, and read by both
    /// VideoFinished overloads.
    /// </summary>
    private bool useCurrency;

    /// <summary>
    /// Tries V4VC first, then plain video, and sets useCurrency only when the show call itself
    /// returns true. If neither shows, the failure is raised from a coroutine, so it arrives after
    /// this call has returned.
    /// </summary>
    public void ShowVideoForCoin()
    {
        if (AdColony.IsV4VCAvailable(mainZoneId) && AdColony.ShowV4VC(false, mainZoneId))
		{
	        useCurrency = true;
		}
        else if (AdColony.IsVideoAvailable(mainZoneId) && AdColony.ShowVideoAd(mainZoneId))
        {
            useCurrency = false;
        }
        else
        {
            StartCoroutine(WaitBeforeFailVideo());
        }
    }

    /// <summary>
    /// Waits for the end of the current frame, then raises the video failure event.
    /// </summary>
    private IEnumerator WaitBeforeFailVideo()
    {
        yield return new WaitForEndOfFrame();
        OnFailWhileWathchingVideo();
    }

}
