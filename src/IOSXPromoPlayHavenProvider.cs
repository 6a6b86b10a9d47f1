/*
 * Exposes PlayHaven cross-promotion as a fullscreen ad provider and a location-based ad provider
 * by delegating to an IOSPlayHavenProvider located in the scene. Each show method returns the
 * result of that provider's ShowCrossPromotion, with or without a location, or false when no
 * provider was found.
 */
using UnityEngine;

public partial class IOSXPromoPlayHavenProvider : MonoBehaviour, IAdsProvider, ILocationAdsProvider
{
    private IOSPlayHavenProvider playHaven = null;
    private bool isCached = false;
    private bool isProviderEnable = true;
    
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
    
    private void OnAdFail()
    {
        if (AdFailEvent != null)
            AdFailEvent();
    }

    private void OnEndOfAd()
    {
        if (EndOfAdEvent != null)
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
        if (BannerIsNotShownEvent != null)
            BannerIsNotShownEvent();
    }
    #endregion
    
    #region IProvider implementation
    
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG) Logger.Log("Start Playhaven Cross-Promotion Initialization");
        if (parent != null)
            transform.parent = parent;
        // This needs an IOSPlayHavenProvider in the scene; if none is found, the show methods
        // return false.
        playHaven = (IOSPlayHavenProvider)FindObjectOfType(typeof(IOSPlayHavenProvider));
        
        if (Logger.DEBUG) Logger.Log("End Playhaven Cross-Promotion Initialization");
    }
    
    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }
    public bool IsProviderEnable
    {
        get { return isProviderEnable; }
        set { isProviderEnable = value; }
    }

    #endregion
    
    #region IAdsProvider implementation
    
    public bool ShowAd()
    {
        return ShowAd(AdType.fullscreen);
    }
    
    /// <summary>
    /// Only fullscreen is handled; other types return false without contacting PlayHaven.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
            if (playHaven != null)
            {
                return playHaven.ShowCrossPromotion();
            }
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// Shows the same default cross-promotion as ShowAd, without the type check.
    /// </summary>
    public bool ShowMoreGames()
    {
        if (playHaven != null)
        {
            return playHaven.ShowCrossPromotion();
        }
        else
            return false;   
    }
    #endregion
    #region ILocationAdsProvider implementation
    
    /// <summary>
    /// Reports the isCached field, which starts false.
    /// </summary>
    public bool IsCached
    {
        get {
            return isCached;
        }
    }

    /// <summary>
    /// Logs the requested location and then passes it unchanged to ShowCrossPromotion; a null
    /// playHaven gives false.
    /// </summary>
    public bool ShowAdWithLocation(string location)
    {
        if(Logger.DEBUG)Logger.Log("TRY SHOW CROSS PROMOTION WITH LOCATION ="+location);
        if (playHaven != null)
        {
            return playHaven.ShowCrossPromotion(location);
        }
        else
            return false;
    }
    
    /// <summary>
    /// More games with a location is handled exactly like an ad with that location.
    /// </summary>
    public bool ShowMoreGamesWithLocation(string location)
    {
        return this.ShowAdWithLocation(location);
    }
    #endregion
}
