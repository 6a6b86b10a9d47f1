/*
 * Adapts an AdMob setup to the framework's provider interfaces, keeping four ids from Initialize
 * and tracking banners in three flags. isBannerShow records that a banner was requested,
 * isBannerViewShowed records that its view appeared, and shouldHideBanner records a hide asked for
 * before the view appeared. BannerWasShow and ShowBannerFail reconcile these flags, and HideBanner
 * either hides at end of frame or defers through shouldHideBanner. The percentage methods draw a
 * random number to choose between the house ids and the regular path. Fullscreen ad and more-games
 * calls return true without changing any state.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class IOSAdMobProvider : MonoBehaviour, IAdsProvider, IKillShowedAd, ILocationAdsProvider, ILocationBannersProvider, IPercentageAds, IProvider
{
    public event AdAction FalseBackFromBackgroundEvent;
    public event AdAction ProviderMakePauseEvent;
    public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;

    public event AdAction ShowAdEvent;
    public event AdAction ShowMoreGamesEvent;

    public event AdAction BannerHideEvent;
    public event AdAction BannerIsNotShownEvent;	
	
    private string interestitalId;
    private string bannerId;

    private string houseBannerId;
    private string houseInterestitialId;
	
    private void OnFalseBackFromBackground()
    {
        if (this.FalseBackFromBackgroundEvent != null)
        {
            this.FalseBackFromBackgroundEvent();
        }
    }

    private void OnEndOfAd()
    {
        if (this.EndOfAdEvent != null)
        {
            this.EndOfAdEvent();
        }
    }

    private void OnAdFail()
    {
        if (this.AdFailEvent != null)
        {
            this.AdFailEvent();
        }
    }

    private void OnEndOfMoreGames()
    {
        if (this.EndOfMoreGamesEvent != null)
        {
            this.EndOfMoreGamesEvent();
        }
    }

    private void OnShowAd()
    {
        if (this.ShowAdEvent != null)
        {
            this.ShowAdEvent();
        }
    }

    private void OnShowMoreGames()
    {
        if (this.ShowMoreGamesEvent != null)
        {
            this.ShowMoreGamesEvent();
        }
    }

    private void OnBannerHide()
    {
        if (this.BannerHideEvent != null)
        {
            this.BannerHideEvent();
        }
    }

    private void OnBannerNotShown()
    {
        if (this.BannerIsNotShownEvent != null)
        {
            this.BannerIsNotShownEvent();
        }
    }		
	/// <summary>
	/// Clears all three banner flags, dropping any pending hide, and then raises
	/// BannerIsNotShownEvent. text is not read.
	/// </summary>
	private void ShowBannerFail(string text)
	{
		this.isBannerShow = false;
		this.isBannerViewShowed = false;
		this.shouldHideBanner = false;
		this.OnBannerNotShown();
	}
	/// <summary>
	/// With no pending hide, isBannerViewShowed copies isBannerShow, so a banner hidden in the
	/// meantime is not counted as visible. With a pending hide from HideBanner, the pending flag is
	/// cleared. If a show is still recorded, it is cleared too and BannerHideEvent is raised, so a
	/// hide requested early takes effect when the view arrives.
	/// </summary>
	private void BannerWasShow()
	{
		if (!this.shouldHideBanner)
		{
			if (!this.isBannerShow)
			{
				this.isBannerViewShowed = false;
			}
			else
			{
				this.isBannerViewShowed = true;
			}
		}
		else
		{
			this.isBannerViewShowed = false;
			this.shouldHideBanner = false;
			if (this.isBannerShow)
			{
				this.isBannerShow = false;
				this.OnBannerHide();
			}
		}
	}			
	public void Initialize(Transform parent, string[] ids)
	{
		if (Logger.DEBUG)
		{
		   Logger.Log("Start AdMob Initialization");
		}
		//устанавливаем родителя
        if (parent != null)
        {
		  this.transform.parent = parent;
		}		
        // This parameter only chooses which debug line is logged. ToUpper makes the check
        // case-insensitive, so "true" and "True" both log the non-test message.
        if (PluginManager.GetLocalParameter("AdMob_On").ToUpper() == "TRUE")
        {
            if (Logger.DEBUG)
            {
                Logger.Log("Admob NOT FOR TEST");
            }
        }
        else
        {
            if (Logger.DEBUG)
            {
                Logger.Log("Admob TEST");
            }
        }
		
		// ids needs at least four entries, in this order: banner, interstitial, house banner,
		// house interstitial. A shorter array throws IndexOutOfRangeException.
		this.bannerId = ids[0];
		this.interestitalId = ids[1];
		this.houseBannerId = ids[2];
		this.houseInterestitialId = ids[3];
		   
		if (Logger.DEBUG)
		{
		   Logger.Log("Finish AdMob Initialization");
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
		return this.ShowAd(AdType.fullscreen);
    }
	
	public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
			return true;
        }
		else
		{
		  return false;
		}
    }
    public bool ShowMoreGames() 
    {
	   return this.ShowAd();
    }
	
	
	public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
		if (showOnlyInSuggestedSize)
		{
          return false;
		}
		else
		{
		  return this.ShowBanner(bannerPosition);
		}
    }	
	private bool isBannerShow = false;
		
	public bool ShowBanner(BannerPosition bannerPosition)
	{
		if (Logger.DEBUG)
		{
		   Logger.Log("SHOW AdMob Banner");
		}
		this.isBannerShow = true;
		return true;
	}
	
	private bool isBannerViewShowed = false;
	
	private bool shouldHideBanner = false;
	
	/// <summary>
	/// There are three cases. A visible view is hidden at end of frame. A requested banner whose
	/// view has not appeared gets shouldHideBanner, so BannerWasShow hides it later. With nothing
	/// requested, BannerHideEvent is still raised at end of frame. The method returns true in every
	/// case.
	/// </summary>
	public bool HideBanner()
	{
            if (Logger.DEBUG)
            {
                Logger.Log("HIDE AdMob Banner");
            }

        if (this.isBannerViewShowed)
        {
            this.isBannerViewShowed = false;
            StartCoroutine(WaitBeforeHideBanner());
        }
        else
        {
            if (this.isBannerShow)
            {
                this.shouldHideBanner = true;
            }
            else
            {
                StartCoroutine(WaitBeforeHideBanner());
            }
        }
		return true;
	}	
	
    public bool IsAdShowed
    {
        get
        {
            return this.isAdShowed;
        }
    }
	
    /// <summary>
    /// Reports the requested flag, not isBannerViewShowed, so it is true from ShowBanner onward,
    /// even before the view appears.
    /// </summary>
    public bool IsBannerShowed
    {
        get
        {
            return this.isBannerShow;
        }
    }
					
	private bool isProviderEnable = true;
	public bool IsProviderEnable
	{
		get
		{
			return this.isProviderEnable;
		}
		set
		{
			this.isProviderEnable = value;
		}
	}
	private bool isCached = true;
	public bool IsCached
	{
		get
		{
			return this.isCached;
		}
	}
	private bool isAdShowed = false;
	
    private IEnumerator WaitBeforeAdEnd()
    {
        yield return new WaitForEndOfFrame();

        this.OnEndOfAd();
        //Чтобы полностью убрать ретурнКанал
        this.OnFalseBackFromBackground();
    }
    
    private IEnumerator WaitBeforeFail()
    {
        yield return new WaitForEndOfFrame();

        this.OnAdFail();
    }	
	/// <summary>
	/// Clears both request flags before raising the event, so a handler that calls ShowBanner again
	/// starts from a clean state.
	/// </summary>
	private IEnumerator WaitBeforeHideBanner()
	{
		yield return new WaitForEndOfFrame();
		this.shouldHideBanner = false;
		this.isBannerShow = false;
		this.OnBannerHide();
	}
	public bool ShowAdWithLocation(string location)
	{
        return true;
    }
    
    public bool ShowMoreGamesWithLocation(string location)
    {
        return this.ShowAdWithLocation(location);
    }

    public bool ShowBannerWithLocation(string location, BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
		if (showOnlyInSuggestedSize)
		{
          return false;
		}
		else
		{
		  return this.ShowBannerWithLocation(location, bannerPosition);
		}
    }	
		
	public bool ShowBannerWithLocation(string location, BannerPosition bannerPosition)
	{
		if (Logger.DEBUG)
		{
		   Logger.Log("SHOW AdMob Banner "+location);
		}
		this.isBannerShow = true;
	
        // Needs Initialize to have run, because bannerId is split here. The location replaces
        // everything after the first '/': "a/b" with location "x" gives "a/x". An id without '/'
        // is kept whole as the prefix. The method returns true.
        string[] idParts = bannerId.Split('/');

        string bannerIdWithLocation = idParts[0] + "/" + location;
		return true;
	}

	
    public bool ShowPercentageBanner(float percentage, BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
        if (this.ShowHouseAd(percentage) && this.houseBannerId != null)
        {
            // The house banner id is passed as the location, so it replaces the part of bannerId
            // after the first '/'.
            return this.ShowBannerWithLocation(this.houseBannerId, bannerPosition, suggestedSize, showOnlyInSuggestedSize);
        }
        else
        {
            return this.ShowBanner(bannerPosition);
        }
    }
    public bool ShowPercentageBanner(float percentage, BannerPosition bannerPosition)
    {
        if (this.ShowHouseAd(percentage) && this.houseBannerId != null)
        {
            return this.ShowBannerWithLocation(this.houseBannerId, bannerPosition);
        }
        else
        {
            return this.ShowBanner(bannerPosition);
        }
    }
    public bool ShowPercentageAd(float percentage)
    {
        if (this.ShowHouseAd(percentage) && this.houseInterestitialId != null)
        {
            return this.ShowAdWithLocation(this.houseInterestitialId);
        }
        else
        {
            return this.ShowAd();
        }
    }
    public bool ShowPercentageMoreGames(float percentage)
    {
        if (this.ShowHouseAd(percentage) && this.houseInterestitialId != null)
        {
            return this.ShowMoreGamesWithLocation(this.houseInterestitialId);
        }
        else
        {
            return this.ShowMoreGames();
        }
    }
    /// <summary>
    /// Compares percentage with UnityEngine.Random.value, which lies in [0, 1]. A value of 0.3
    /// takes the house path about 30% of the time, and 1 or more takes it on every call. Callers
    /// fall back to the regular path when the matching house id is null.
    /// </summary>
    private bool ShowHouseAd(float percentage)
    {
        if (UnityEngine.Random.value <= percentage)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raises EndOfAdEvent on every call, whether or not an ad is showing.
    /// </summary>
    public void KillShowedAd()
    {
        this.OnEndOfAd();
    }
}
