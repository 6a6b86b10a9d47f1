/*
 * Drives Xplode interstitials on iOS through PMXplodeBinding, for plain ads, location-based ads
 * and more-games screens. Initialize starts the SDK, and the XplodeInitSuccess and XplodeInitFail
 * callbacks set isProviderActivated, which every show method checks first. Each show records its
 * location and sets isAdShow or isMoreGamesShow, blocking a second show of that kind. The close
 * and fail callbacks compare the reported location with the stored one to raise the matching event
 * and clear the flag. Both ShowBanner overloads return false.
 */
using System;

using UnityEngine;
using ValvitixExtension;

public class IOSXplodeProvider : MonoBehaviour, IAdsProvider, ILocationAdsProvider
{
    private bool isBannerShow = false;
    private bool isAdShow = false;
    private bool isMoreGamesShow = false;
    private string id;
    private bool isSessionOpen = false;
    private bool isProviderActivated = false;
    private string adLocation;
    private string moreGamesLocation;
    private int bannerPos=-1;
	private bool isCached = false;
    private bool isProviderEnable = true;
    
    #region IProvider implementation
    public event AdAction FalseBackFromBackgroundEvent;
    
    public event AdAction AdFailEvent;
    
    public event AdAction EndOfAdEvent;
    
    public event AdAction EndOfMoreGamesEvent;
    
    public event AdAction ShowAdEvent;
    
    public event AdAction ShowMoreGamesEvent;

    public event AdAction BannerHideEvent;

    public event AdAction BannerIsNotShownEvent;
    
    
    public void XplodeInitFail(string empty)
    {
        this.isProviderActivated = false;
    }
    
    public void XplodeInitSuccess(string empty)
    {
        this.isProviderActivated = true;
    }
    
    /// <summary>
    /// An ad and a more-games screen can be open at once. When the location matches both, the ad is
    /// handled first, and the more-games flag stays set until a later callback.
    /// </summary>
    public void XplodeInterestitalClose(string location)
    {
        if (this.isAdShow && location == adLocation)
        {
            this.OnEndOfAd();
            this.isAdShow = false;
        } else if (this.isMoreGamesShow && location == moreGamesLocation)
        {
            this.OnEndOfMoreGames();
            this.isMoreGamesShow = false;
        }
        
    }
    
    /// <summary>
    /// Both kinds of failure raise AdFailEvent; only the flag that matched is cleared.
    /// </summary>
    public void XplodePromoFail(string location)
    {
        if (this.isAdShow && location == adLocation)
        {
            this.OnAdFail();
            this.isAdShow = false;
        } else if (this.isMoreGamesShow && location == moreGamesLocation)
        {
            this.OnAdFail();
            this.isMoreGamesShow = false;
        }
    }
    
    public void XplodePromoLoaded(string location)
    {
        if (Logger.DEBUG) Logger.Log("PM U XplodePromoLoaded with location="+location);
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
    
    private void OnShowAd()
    {
        if (ShowAdEvent != null)
            ShowAdEvent();
    }
    
    private void OnShowMoreGames()
    {
        if (ShowMoreGamesEvent != null)
            ShowMoreGamesEvent();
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
    private void ShowBannerFail(string text) {
        this.isBannerShow = false;
        this.OnBannerNotShown();
    }
    
    #region IProvider implementation
    
    /// <summary>
    /// ids must hold at least two entries, which are passed to PMXplodeBinding.Init in order. Fewer
    /// entries throw IndexOutOfRangeException before the end log.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG) Logger.Log("Start Xplode Initialization"); 
        if (parent != null)
            transform.parent = parent;
        PMXplodeBinding.Init(ids[0], ids[1]);
        if (Logger.DEBUG) Logger.Log("Finish Xplode Initialization");
    }
    
    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }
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
    /// Refuses when the SDK has not reported success or when an ad is still open. The fullscreen ad
    /// always uses the location "ad", which XplodeInterestitalClose and XplodePromoFail compare
    /// against.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        if (!this.isProviderActivated)
            return false;
        if (this.isAdShow) 
            return false;
        if (type == AdType.fullscreen)
        {
            this.adLocation = "ad";
            PMXplodeBinding.ShowInterestital(this.adLocation);
            this.isAdShow = true;
            return true;
        }
        else
            return false;
    }
    
    /// <summary>
    /// Uses the fixed location "more_games" and its own flag, so a more-games screen can be
    /// requested while an ad is open.
    /// </summary>
    public bool ShowMoreGames()
    {
        if (!this.isProviderActivated)
            return false;
        if (this.isMoreGamesShow) return false;
        this.moreGamesLocation = "more_games";
        PMXplodeBinding.ShowInterestital(this.moreGamesLocation);
        this.isMoreGamesShow = true;
        return true;
    }
    
    /// <summary>
    /// Returns false at once when only the suggested size is allowed. Otherwise it returns whatever
    /// ShowBanner(bannerPosition) gives, which is false.
    /// </summary>
    public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
        if (showOnlyInSuggestedSize)
            return false;
        return this.ShowBanner(bannerPosition);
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
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }
    #endregion
    #region ILocationAdsProvider implementation
    
    public bool IsCached
    {
        get {
            return isCached;
        }
    }

    public bool ShowAdWithLocation(string location)
    {
        if (!this.isProviderActivated)
            return false;
        if (this.isAdShow) 
            return false;
        
        //if app is installed on device we cannot show promotion of this app
        if (PluginManager.AppIsInstalled(location))
            return false;
        //if location is equal REST when we try get top apps id from server, because when we have requested top, 
        //device can have these apps installed
        if (location.ToUpper() == "REST" || location.ToUpper() == "ALL")
        {
            // For REST or ALL, in any letter case, the remote parameter XPLODE_APPID_PROMOTION
            // lists app ids separated by ';'. The first id that is not installed lets the
            // interstitial show under the requested location itself, not under that id. Example:
            // with "a;b" and only a installed, it shows at "REST"; with both installed, or with an
            // empty parameter, it returns false.
            if (PluginManager.GetRemoteParameter("XPLODE_APPID_PROMOTION") != string.Empty)
            {
                string []appIds =  PluginManager.GetRemoteParameter("XPLODE_APPID_PROMOTION").SplitWithoutEmpty(';');
                for (int i = 0; i != appIds.Length; ++i)
                {
                    if (!PluginManager.AppIsInstalled(appIds[i]))
                    {
                        this.adLocation = location;
                        PMXplodeBinding.ShowInterestital(this.adLocation);
                        this.isAdShow = true;
                        return true;
                    }
                }
                return false;
                
            }
            return false;
        }
        // Any other location is shown directly once the installed-app check above has passed.
        this.adLocation = location;
        PMXplodeBinding.ShowInterestital(this.adLocation);
        this.isAdShow = true;
        return true;
    }

    /// <summary>
    /// Unlike ShowAdWithLocation, no installed-app check is made here.
    /// </summary>
    public bool ShowMoreGamesWithLocation(string location)
    {
        if (!this.isProviderActivated)
            return false;
        if (this.isMoreGamesShow) return false;
        this.moreGamesLocation = location;
        PMXplodeBinding.ShowInterestital(this.moreGamesLocation);
        this.isMoreGamesShow = true;
        return true;
    }
    #endregion
}
