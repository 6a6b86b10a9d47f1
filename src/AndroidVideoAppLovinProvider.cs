/*
 * Exposes the video ad of an AndroidAppLovinProvider found in the scene as a fullscreen ad
 * provider. Initialize looks up that provider, and once PluginManagerIsReadyEvent fires, it starts
 * WaitBeforeCache to cache a video after a random delay. ShowAd and ShowMoreGames both forward to
 * the video, while banners and other ad types are refused by returning false.
 */
using System;
using System.Collections;
using UnityEngine;

public class AndroidVideoAppLovinProvider : MonoBehaviour, IAdsProvider, IProvider
{
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;

	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;

	private AndroidAppLovinProvider appLovin;
	private bool isProviderEnable = true;
	private bool isCached = true;

	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null) {
			FalseBackFromBackgroundEvent();
		}
	}

	private void OnAdFail()
	{
		if (AdFailEvent != null) {
			AdFailEvent();
		}
	}

	private void OnEndOfAd()
	{
		if (EndOfAdEvent != null) {
			EndOfAdEvent();
		}
	}

	private void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null) {
			EndOfMoreGamesEvent();
		}
	}

	private void OnBannerHide()
	{
		if (BannerHideEvent != null) {
			BannerHideEvent();
		}
	}

	private void OnBannerNotShown()
	{
		if (BannerIsNotShownEvent != null) {
			BannerIsNotShownEvent();
		}
	}

	public void Initialize(Transform parent, string[] ids)
	{
		if (Logger.DEBUG) {
			Logger.Log("Start VideoAppLovin Initialization");
		}
		if (parent != null) {
			transform.parent = parent;
		}

		// This may be null if no AndroidAppLovinProvider exists, and then ShowAd returns false and
		// WaitBeforeCache caches nothing.
		appLovin = (AndroidAppLovinProvider) FindObjectOfType(typeof(AndroidAppLovinProvider));

		// The anonymous handler cannot be removed later, and each Initialize adds another. The
		// coroutine is started by name, so the string must match WaitBeforeCache.
		PluginManager.PluginManagerIsReadyEvent += delegate() {
			StartCoroutine("WaitBeforeCache");
		};

		if (Logger.DEBUG) {
			Logger.Log("End VideoAppLovin Initialization");
		}
	}

	public void Initialize(string[] ids)
	{
		Initialize(null, ids);
	}

	public AdType[] GetAdTypes()
	{
		return null;
	}

	public bool ShowAd()
	{
		return ShowAd(AdType.fullscreen);
	}

	public bool ShowAd(AdType type)
	{
		if (type == AdType.fullscreen) {
			if (appLovin != null) {
				return appLovin.ShowVideoAd();
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	public bool ShowMoreGames()
	{
		return ShowAd();
	}

	public bool ShowBanner(BannerPosition bannerPosition, 
	                       Vector2 suggestedSize,
	                       bool showOnlyInSuggestedSize)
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
		get
		{
			return isCached;
		}
	}

	public bool IsAdShowed
	{
		get
		{
			return false;
		}
	}

	public bool IsBannerShowed
	{
		get
		{
			return false;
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

	private IEnumerator WaitBeforeCache()
	{
		// Integer arguments select the int overload, so the delay is a whole number of seconds
		// from 0 to 19. Real time is used, so the wait ignores Time.timeScale.
		float time = UnityEngine.Random.Range(0, 20);
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - startTime < time) {
			yield return new WaitForEndOfFrame();
		}
		if (appLovin != null) {
			appLovin.CacheVideoAd();
		}
	}
}
