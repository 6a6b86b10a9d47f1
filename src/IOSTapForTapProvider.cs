/*
 * Wraps the static TapForTap API as an IAdsProvider with three parts: a fullscreen interstitial,
 * an app wall used for more games, and a banner ad view. Initialize must run first, because it
 * registers this object as the listener for all three and prepares the app wall and the
 * interstitial. The show methods set isAdShow or isMoreGamesShow before calling TapForTap. The
 * shared OnDismiss and OnFail callbacks read those flags to pick the event to raise, then clear
 * them. Banner state lives only in the local isBannerShow flag, and a failed banner load raises
 * BannerIsNotShownEvent.
 */
using UnityEngine;
public class IOSTapForTapProvider : MonoBehaviour, IAdsProvider, ITapForTapInterstitial, ITapForTapAdView, ITapForTapAppWall
{
    #region Implemented from IAdsProvider
    public event AdAction FalseBackFromBackgroundEvent;
    public event AdAction ProviderMakePauseEvent;
    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
    public event AdAction BannerHideEvent;
    public event AdAction BannerIsNotShownEvent;
    #endregion

    /// <summary>
    /// Set by the show methods and cleared by OnDismiss or OnFail, so each one marks a request
    /// still waiting for its closing callback.
    /// </summary>
    private bool isAdShow = false;
    private bool isMoreGamesShow = false;
    private bool isBannerShow = false;


    /// <summary>
    /// Nothing here assigns it, so IsCached always reports false.
    /// </summary>
    private bool isCached = false;

    private bool isProviderEnable = true;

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

	#region ITapForTapAdView implementation
	public void OnTapAd ()
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnTapAd");
		}
	}

	public void OnReceiveAd ()
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnReceiveAd");
		}
	}

	/// <summary>
	/// The reason string is neither logged nor passed on. Listeners only learn that the banner was
	/// not shown.
	/// </summary>
	public void OnFailToReceiveAd (string reason)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnFailToReceiveAd");
		}
		OnBannerNotShown();
	}
	#endregion

	#region ITapForTapAppWall implementation
	public void OnReceive ()
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnReceive");
		}
	}

	public void OnShow ()
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnShow");
		}
	}

	public void OnTap ()
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnTap");
		}
	}

	/// <summary>
	/// The interstitial and the app wall share this callback. The flags tell which one closed, and
	/// at most one is cleared per call, the interstitial first. The app wall raises
	/// EndOfMoreGamesEvent; otherwise EndOfAdEvent is raised.
	/// </summary>
	public void OnDismiss ()
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnDismiss");
		}
		// If both flags are set, the first dismiss clears isAdShow and raises EndOfAdEvent. A
		// second dismiss then clears isMoreGamesShow and raises EndOfMoreGamesEvent.
		if (isAdShow)
		{		   
			isAdShow = false;
		}
		else if (isMoreGamesShow)
		{
			isMoreGamesShow = false;
			OnEndOfMoreGames();
			return;
		}		
		OnEndOfAd();
	}

	
	/// <summary>
	/// Clears the flags as OnDismiss does. A failure of either the interstitial or the app
	/// wall raises AdFailEvent.
	/// </summary>
	public void OnFail (string reason)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Tap4Tap OnFail");
		}
		// Only one flag is cleared per call, in the same order as OnDismiss.
		if (isAdShow)
		{
			isAdShow = false;		       
		}
		else if (isMoreGamesShow)
		{
			isMoreGamesShow = false;
        
		}
		// This is raised even when neither flag was set.
		OnAdFail();
	}
	#endregion

	public void Initialize(Transform parent, string[] ids)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Start TapForTap Initialization");
		}
		
		if(parent != null)
		{
			transform.parent = parent;
		}

		// The first element of ids is passed to TapForTap. A null or empty array throws here,
		// before any listener is registered.
		TapForTap.initialize(ids[0]);
		// The same object receives the ad view, app wall and interstitial callbacks, so OnDismiss
		// and OnFail must tell the sources apart using the flags.
		TapForTap.setAdViewListener(this);
		TapForTap.setAppWallListener(this);
		TapForTap.setInterstitiallListener(this);
		TapForTap.PrepareAppWall();
		TapForTap.PrepareInterstitial();
		
		if(Logger.DEBUG)
		{
			Logger.Log("Finish TapForTap Initialization");
		}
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
        // The overload's result is ignored, so this always reports true.
        ShowAd(AdType.fullscreen);//default
        return true;
    }

    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
            // The flag is set before the SDK call, so a callback that arrives during
            // ShowInterstitial already sees it set.
            isAdShow = true;
            TapForTap.ShowInterstitial();
            return true;
        }
        return false;
    }

    public bool ShowMoreGames()
    {
        isMoreGamesShow = true;
        TapForTap.ShowAppWall();
        return true;
    }
	
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{
        // When the size does not have to match, the request falls back to the position-only
        // overload and suggestedSize is ignored.
        if (showOnlyInSuggestedSize)
        {
            return false;//tap for tap have only 320x50
        }
        return ShowBanner(bannerPosition);
	}


	public bool ShowBanner (BannerPosition bannerPosition)
	{
        // The three bottom positions map to Bottom with the matching horizontal alignment.
        // up_center and up_left are handled explicitly. Any other value, including up_right,
        // reaches the final branch and becomes Top/Right.
        if (bannerPosition == BannerPosition.bottom_center || bannerPosition == BannerPosition.bottom_left || bannerPosition == BannerPosition.bottom_right)
        {
            if (bannerPosition == BannerPosition.bottom_center)
            {
                TapForTap.CreateAdView(TapForTapVerticalAlignment.Bottom, TapForTapHorizontalAlignment.Center);
            }
            else if (bannerPosition == BannerPosition.bottom_left)
            {
                TapForTap.CreateAdView(TapForTapVerticalAlignment.Bottom, TapForTapHorizontalAlignment.Left);
            }
            else
            {
                TapForTap.CreateAdView(TapForTapVerticalAlignment.Bottom, TapForTapHorizontalAlignment.Right);
            }
        }
        else if (bannerPosition == BannerPosition.up_center)
        {
            TapForTap.CreateAdView(TapForTapVerticalAlignment.Top, TapForTapHorizontalAlignment.Center);
        }
        else if (bannerPosition == BannerPosition.up_left)
        {
            TapForTap.CreateAdView(TapForTapVerticalAlignment.Top, TapForTapHorizontalAlignment.Left);
        }
        else
        {
            TapForTap.CreateAdView(TapForTapVerticalAlignment.Top, TapForTapHorizontalAlignment.Right);
        }
        // Returns true without knowing whether the ad loaded. A load failure arrives later through
        // OnFailToReceiveAd.
        isBannerShow = true;
        return true;
	}

    public bool HideBanner()
    {
        // Always removes the view, raises BannerHideEvent and returns true, even if no banner was
        // showing.
        isBannerShow = false;
        TapForTap.RemoveAdView();
        OnBannerHide();
        return true;
    }

    public bool IsCached
    {
        get
        {
            return isCached;
        }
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

    public bool IsBannerShowed
    {
        get
        {
            return isBannerShow;
        }
    }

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

}
