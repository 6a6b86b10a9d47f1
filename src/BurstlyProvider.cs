/*
 * Wraps the Burstly plugin as an IAdsProvider with one interstitial placement and one banner
 * placement. Initialize creates and caches the interstitial and guesses the iOS device type from
 * the pixel screen size. Each banner show destroys the old banner placement and creates a new one,
 * placed from a point-based screen size. The native side reports back through BurstlyCallback with
 * "placement|code" strings. Those are turned into the interface's events, and isAdShow and
 * isBannerShow are cleared so that most failure and end codes are raised once for each show.
 */
using UnityEngine;

public class BurstlyProvider : MonoBehaviour, IAdsProvider
{
    /// <summary>
    /// Set by ShowAd and cleared by the callback codes that end or fail the interstitial.
    /// </summary>
    private bool isAdShow;
    /// <summary>
    /// Set by both ShowBanner overloads and cleared by HideBanner or by banner failure codes 2 and
    /// 64.
    /// </summary>
    private bool isBannerShow;

    /// <summary>
    /// Stored by Initialize; CreateBanner reads ids[0] for every banner placement.
    /// </summary>
    private string[] ids;
    private string idBanner;
    /// <summary>
    /// Set by DiscoverDeviceType; it chooses the banner size and the point resolution.
    /// </summary>
    private IOSDeviceType deviceType;

    private bool isCached;
    


    #region IAdsProvider Members
    public event AdAction FalseBackFromBackgroundEvent;
    public event AdAction ProviderMakePauseEvent;
    public event AdAction AdFailEvent;

    public event AdAction EndOfAdEvent;

    public event AdAction EndOfMoreGamesEvent;

    public event AdAction BannerHideEvent;

    public event AdAction BannerIsNotShownEvent;

    private bool isProviderEnable = true;

    /// <summary>
    /// Messages with fewer than two '|' parts are ignored. For example, "Banner|64" with a banner
    /// showing clears isBannerShow and raises BannerIsNotShownEvent. "Interestitial|2" while an ad
    /// shows raises AdFailEvent in the first chain; the second chain then finds isAdShow false and
    /// raises nothing more. "Interestitial|4" or "|128" raise EndOfAdEvent even when no ad is
    /// marked shown, while "|8" ends the ad only while one is shown.
    /// </summary>
    public void BurstlyCallback(string message)
    {
        if(Logger.DEBUG) Logger.Log("Burstly Callback :: "+message);
        string[] parts = message.Split('|');

        if (parts.Length >= 2)
            if (parts[0] == "Banner")
            {
                if ((parts[1] == "2" || parts[1] == "64") && isBannerShow)
                {
                    isBannerShow = false;
                    OnBannerNotShown();
                }
                else if (parts[1] == "32")
                {
                    if (Logger.DEBUG) Logger.Log("BURSTLY SHOW BANNER");
                }
            }
            else if (parts[0] == "Interestitial")
            {
                if ((parts[1] == "2" || parts[1] == "64") && isAdShow)
                {
                    isAdShow = false;
                    OnAdFail();
                }
                else if (parts[1] == "16")
                { 
                    isAdShow = false;
                    OnEndOfAd();
                }
                else if (parts[1] == "32")
                {
                    if (Logger.DEBUG) Logger.Log("BURSTLY SHOW INTERESTITIAL");
                }
                else if (isAdShow && parts[1] == "8")
                {
                    isAdShow = false;
                    OnEndOfAd();
                }

                if (parts[1] == "2" || parts[1] == "64")
                {
                    if (isAdShow)
                    {
                        isAdShow = false;
                        OnAdFail();
                    }
                }
                else
                    if (parts[1] == "4" || parts[1] == "128")
                    {
                        isAdShow = false;
                        OnEndOfAd();
                    }
                    else if (parts[1] == "1")
                    {
                        if (Logger.DEBUG) Logger.Log("BURSTLY SHOW INTERESTITIAL");
                    }
            }

    }

    private void OnFalseBackFromBackground()
    {
        if (FalseBackFromBackgroundEvent != null) FalseBackFromBackgroundEvent();
    }

    /// <summary>
    /// Each raiser checks for null because an event with no subscribers is null and calling it
    /// would throw.
    /// </summary>
    private void OnAdFail()
    {
        if (AdFailEvent != null)
            AdFailEvent();
    }

    private void OnEndOfAd()
    {
        if(EndOfAdEvent!=null)
            EndOfAdEvent();    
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
        if (BannerIsNotShownEvent!= null)
            BannerIsNotShownEvent();
    }

    #endregion

    #region BURSTLY
    private void CreateBanner(BannerPosition position)
    {
        // iPad types get a 728x90 banner and every other device type gets 320x50.
        if ((deviceType == IOSDeviceType.ipad) || (deviceType == IOSDeviceType.ipad3))
            CreateBanner(position, new Vector2(728, 90));
        else CreateBanner(position, new Vector2(320, 50));
    }
    private void CreateBanner(BannerPosition position, Vector2 size)
    {
        // Any previous banner placement is removed and destroyed so it can be recreated at the new
        // position and size.
        BurstlyAds.removeBannerFromView("Banner");
        BurstlyAds.destroyAdPlacement("Banner");


        Vector2 resolution = GetXCODEResolution();
        float bannerY;
        float bannerX;
        // With a landscape iPad (1024x768 points) and a 728x90 banner at bottom_right, bannerY =
        // 768 - 90 = 678 and bannerX = 1024 - 728 = 296. A centred 320x50 banner on a 320-wide
        // screen gets bannerX = 0.
        if ((position == BannerPosition.bottom_center) || (position == BannerPosition.bottom_left) ||
            position == BannerPosition.bottom_right)
            bannerY = resolution.y - size.y;
        else bannerY = 0;

        if ((position == BannerPosition.bottom_left) || (position == BannerPosition.up_left))
            bannerX = 0;
        else
            if ((position == BannerPosition.bottom_center) || (position == BannerPosition.up_center))
            {
                bannerX = (resolution.x - size.x) / 2;
                if (bannerX == 0f) bannerX = 0;
            }
            else
            {
                bannerX = resolution.x - size.x;
                if (bannerX == 0f )  bannerX =  0;
            }

        if (Logger.DEBUG) Logger.Log("CREATE BANNER IN bannerX=" + bannerX + " bannerY=" + bannerY + " size=" + size);
        // Needs Initialize to have stored ids, because ids[0] and idBanner come from there.
        BurstlyAds.createBannerPlacement("Banner", ids[0], idBanner, bannerX, bannerY, size.x, size.y);

    }

    /// <summary>
    /// Returns the screen size in points for banner placement. Orientation comes from the local
    /// parameter "isLandscape", which must be exactly "true". Only iphone5 and the two iPad types
    /// get their own sizes; every other type falls back to 480x320.
    /// </summary>
    private Vector2 GetXCODEResolution()
    {
        float h = 0f;
        float w = 0f;
        if (deviceType == IOSDeviceType.iphone5)
        {
            if (PluginManager.GetLocalParameter("isLandscape") == "true")
            {
                w = 568f;
                h = 320f;
            }
            else
            {
                w = 320f;
                h = 568f;
            }
        }
        else
            if ((deviceType == IOSDeviceType.ipad) || (deviceType == IOSDeviceType.ipad3))
            {
                if (PluginManager.GetLocalParameter("isLandscape") == "true")
                {
                    w = 1024f;
                    h = 768f;
                }
                else
                {
                    w = 768f;
                    h = 1024f;
                }
            }
            else
            {
                if (PluginManager.GetLocalParameter("isLandscape") == "true")
                {
                    w = 480f;
                    h = 320f;
                }
                else
                {
                    w = 320f;
                    h = 480f;
                }
            }
        return new Vector2(w,h);
    }

   

    private void DiscoverDeviceType()
    {
        
        int width = Screen.width;
        int height = Screen.height;


        // The first matching width or height wins, so a 640x1136 screen becomes iphone5 and
        // 1536x2048 becomes ipad3. A screen matching none of these sizes leaves deviceType
        // unchanged.
        if (width == 480 || height == 480) deviceType = IOSDeviceType.iphone3;
        else
            if (width == 960 || height == 960) deviceType = IOSDeviceType.iphone4;
            else
                if (width == 1024 || height == 1024) deviceType = IOSDeviceType.ipad;
                else
                    if (width == 2048 || height == 2048) deviceType = IOSDeviceType.ipad3;
                    else if (width == 1136 || height == 1136) deviceType = IOSDeviceType.iphone5;

    }


    #endregion

    #region IAdsProvider Members

	public void Initialize(Transform parent, string[] ids)
    {
        if(Logger.DEBUG) Logger.Log("Start Burstly Initialization");
        if (parent != null) this.transform.parent = parent;
        this.name = "BurstlyProvider";

        // Native callbacks are addressed by GameObject name, which must stay equal to the name
        // assigned just above.
        BurstlyAds.setCallbackGameObjectName("BurstlyProvider");
        BurstlyCurrency.setCallbackGameObjectName("BurstlyProvider");
        // ids needs at least three entries: ids[0] and ids[2] for the interstitial here, ids[1]
        // for banners.
        BurstlyAds.createInterstitialPlacement("Interestitial", ids[0], ids[2]);
        BurstlyAds.cacheAd("Interestitial");
        DiscoverDeviceType();
        // ids is saved only after the interstitial is set up, and every banner creation reads it,
        // so Initialize must run before any ShowBanner.
        this.ids = ids;
        idBanner = ids[1];
        if (Logger.DEBUG) Logger.Log("End Burstly Initialization");
    }
    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    public AdType[] GetAdTypes()
    {
        return new AdType[]{ AdType.fullscreen};
    }
	public bool ShowAd()
	{
	    // The result of ShowAd(AdType) is ignored and true is reported.
	    ShowAd(AdType.fullscreen);
        return true;
	}

    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
            BurstlyAds.showAd("Interestitial");
            // The next interstitial is cached straight after showing, and isAdShow lets failure
            // codes and end code 8 be reported for this show.
            BurstlyAds.cacheAd("Interestitial");
            isAdShow = true; return true;
        }
        return false;
    }

    public bool ShowMoreGames()
    {
        // More-games is not offered by this provider, so it always reports false.
        return false;
    }

    public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
    {
         // Only ipad and iphone3 use the suggested size as given; every other type halves it, so
         // 640x100 becomes 320x50.
         if ((deviceType == IOSDeviceType.ipad )||( deviceType == IOSDeviceType.iphone3))
                    CreateBanner(bannerPosition, suggestedSize);
          else
        CreateBanner(bannerPosition, suggestedSize / 2);
        BurstlyAds.showAd("Banner");
        BurstlyAds.addBannerToView("Banner");
        isBannerShow = true;
        return true;
    }
	public bool ShowBanner(BannerPosition bannerPosition)
	{
        CreateBanner(bannerPosition);
        BurstlyAds.showAd("Banner");
        BurstlyAds.addBannerToView("Banner");
        isBannerShow = true;
        return true;
	}

    public bool HideBanner()
    {
        BurstlyAds.removeBannerFromView("Banner");
        BurstlyAds.destroyAdPlacement("Banner");
        isBannerShow = false;
        // Clears the flag and raises BannerHideEvent, so listeners learn of hides started from
        // this side as well.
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

    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    public bool IsCached
    {
        get { return isCached; }
    }
    #endregion
}
