/*
 * Offers AppLovin video as a fullscreen ad provider by forwarding to an IOSAppLovinProvider found
 * in the scene during Initialize. Once PluginManager reports ready, a coroutine waits a random
 * real-time delay and then asks that provider to cache a video. ShowAd and ShowMoreGames both
 * return the result of its ShowVideoAd, or false when no such provider was found.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

public partial class IOSVideoAppLovinProvider : MonoBehaviour, IAdsProvider
{
    
    
    private IOSAppLovinProvider appLovin = null;
    private bool isProviderEnable = true;
    private bool isCached = true;
    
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
        if (Logger.DEBUG) Logger.Log("Start VideoAppLovin Initialization");
        if (parent != null)
            transform.parent = parent;
        appLovin = (IOSAppLovinProvider)FindObjectOfType(typeof(IOSAppLovinProvider));
        // Each Initialize call adds its own handler to the static ready event. The coroutine is
        // started by name, so the string must match the method name WaitBeforeCache.
        PluginManager.PluginManagerIsReadyEvent += () => 
            {
                StartCoroutine("WaitBeforeCache");
            };
        
        if (Logger.DEBUG) Logger.Log("End VideoAppLovin Initialization");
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
    
    public bool ShowAd(AdType type)
    {
        if (type == AdType.fullscreen)
        {
            if (appLovin != null)
            {
                return appLovin.ShowVideoAd();
            }
            else
                return false;
        }
        else
            return false;
    }
    
    /// <summary>
    /// More-games requests are served as fullscreen video ads.
    /// </summary>
    public bool ShowMoreGames()
    {
        return ShowAd();
    }
    
    public bool IsCached
    {
        get { return isCached; }
    }
    
    /// <summary>
    /// Random.Range with int arguments returns 0 to 19, so the delay is a whole number of seconds
    /// below 20. With 7, for example, the loop yields each frame until 7 seconds of unscaled real
    /// time have passed, and only then requests the cache.
    /// </summary>
    private IEnumerator WaitBeforeCache()
    {
        float waitTime = UnityEngine.Random.Range(0, 20);
        float time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < waitTime)
        {
            yield return new WaitForEndOfFrame();
        }
        appLovin.CacheVideoAd();
    }
    #endregion
}
