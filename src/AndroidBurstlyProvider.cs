/*
 * Presents Burstly ads through the IAdsProvider interface: a fullscreen interstitial placement
 * plus top and bottom banner placements. Initialize renames this GameObject to "BurstlyProvider",
 * registers that name as the plugin's callback target, and creates and pre-caches the placements,
 * so it must run before any show call. ShowAd and ShowBanner ask the plugin to display a placement
 * and set a showing flag. The plugin answers later through BurstlyCallback with "placement|code"
 * strings, which clear those flags and raise the provider's events.
 */
using System;
using UnityEngine;

/// <summary>
/// Android Burstly provider.
/// </summary>
public class AndroidBurstlyProvider : MonoBehaviour, IAdsProvider
{
	protected bool isAdShow;
	protected bool isBannerShow;
	protected bool isBannerRecived;
	protected bool isCreatedBanner;
	protected string[] ids;
	protected string idBanner;
	protected IOSDeviceType deviceType;
	
	#region Events

	/// <summary>
	/// Event is invoked when back from background is false.
	/// </summary>
	public event AdAction FalseBackFromBackgroundEvent;
	
	/// <summary>
	/// Event is invoked when ad is not recived.
	/// </summary>
	public event AdAction AdFailEvent;
	
	/// <summary>
	/// Event is invoked when ad is closed
	/// </summary>
	public event AdAction EndOfAdEvent;
	
	/// <summary>
	/// Event is invoked when more games is closed.
	/// </summary>
	public event AdAction EndOfMoreGamesEvent;
	
	/// <summary>
	/// Event is invoked when banner is hided.
	/// </summary>
	public event AdAction BannerHideEvent;

	/// <summary>
	/// Event is invoked when banner is not shown
	/// </summary>
	public event AdAction BannerIsNotShownEvent;
	
	#endregion

	#region Callbacks

	/// <summary>
	/// Called by the plugin with a message such as "Interestitial|16"; it is split on '|', and
	/// anything with fewer than two parts is ignored. Only a first part of exactly "Banner" reaches
	/// the banner branch. In the interstitial branch two if-chains run one after another: for
	/// "Interestitial|2" while isAdShow is true, the first chain clears the flag and raises
	/// AdFailEvent, and the second then finds isAdShow false and does nothing. Codes 16, 4, 8 and
	/// 128 each end the ad and raise EndOfAdEvent.
	/// </summary>
	public void BurstlyCallback (string message) 
	{
		if (Logger.DEBUG) Logger.Log("Burstly Callback :: " + message);
		string[] data = message.Split('|');
		if (data.Length < 2)
			return;
		if (data[0] == "Banner")
		{
			if (data[1] == "2" && isBannerShow)
			{
				isBannerShow = false;
				OnBannerNotShown();
			}
			else if (data[1] == "32")
				 {
					if (Logger.DEBUG) Logger.Log("BURSTLY SHOW BANNER");
					 }
		}
		else
		{
			if (data[0] == "Interestitial")
			{
				if (data[1] == "2" && isAdShow)
				{
					isAdShow = false;
					OnAdFail();
				}
				else
				if (data[1] == "16")
				{
					isAdShow = false;
					OnEndOfAd();
				}
				else
				if (data[1] == "32")
				{
					if (Logger.DEBUG) Logger.Log("BURSTLY SHOW INTERESTITIAL");
				}

				if (data[1] == "2" && isAdShow)
				{
					isAdShow = false;
					OnAdFail();
				}
				else
				if((data[1] == "4" || data[1] == "8" || data[1] == "128"))
				{
					isAdShow = false;
					OnEndOfAd();
					if (Logger.DEBUG) Logger.Log("Burstly was closed");
				}
				else
				if (data[1] == "1")
				{
					if (Logger.DEBUG) Logger.Log("BURSTLY SHOW INTERESTITIAL");
				}
			}
		}
	}
	#endregion
	
	#region Private Methods

	/// <summary>
	/// Each On* helper invokes its event only when it has subscribers, because invoking a null
	/// delegate would throw NullReferenceException.
	/// </summary>
	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null)
		{
			FalseBackFromBackgroundEvent.Invoke();
		}
	}
	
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

	/// <summary>
	/// Chooses a 728x90 size when deviceType is ipad or ipad3 and 320x50 for every other value,
	/// then passes it to the two-argument overload.
	/// </summary>
	private void CreateBanner (BannerPosition position)
	{
		if (deviceType == IOSDeviceType.ipad || deviceType == IOSDeviceType.ipad3)
			CreateBanner (position, new Vector2 (728.0f, 90.0f));
		else
			CreateBanner (position, new Vector2 (320.0f, 50.0f));
	}

	private bool isCached = false;
	
	/// <summary>
	/// Takes the plain "Banner" placement off the view first. Bottom-left, bottom-center and
	/// bottom-right use "Banner_DOWN" and every other position uses "Banner_UP"; each is shown,
	/// added to the view and then cached again so the next request has an ad ready.
	/// </summary>
	private void CreateBanner (BannerPosition position, Vector2 size)
	{

		BurstlyAds.removeBannerFromView("Banner");
		if (position == BannerPosition.bottom_center || position == BannerPosition.bottom_left ||
		    position == BannerPosition.bottom_right)
		{
			BurstlyAds.showAd("Banner_DOWN");
			BurstlyAds.addBannerToView("Banner_DOWN");
			BurstlyAds.cacheAd("Banner_DOWN");
		}
		else
		{
			BurstlyAds.showAd("Banner_UP");
			BurstlyAds.addBannerToView("Banner_UP");
			BurstlyAds.cacheAd("Banner_UP");
		}
		if (Logger.DEBUG) Logger.Log("CREATE BANNER");
	}
	
	/// <summary>
	/// Returns the current screen size in pixels, with width as x and height as y.
	/// </summary>
	private Vector2 GetXCODEResolution()
	{
		float screenHeight = 0;
		float screenWidth = 0;
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		return new Vector2(screenWidth, screenHeight);
	}
	/// <summary>
	/// ids must have at least four entries, because indices 0, 1 and 3 are read. The callback name
	/// passed to the plugin has to match gameObject.name set just above, or messages will not find
	/// this object.
	/// </summary>
	public void Initialize (Transform parent, string[] ids)
	{
		if (Logger.DEBUG) Logger.Log("Start Burstly Initialization");
		if (parent != null)
		{
			this.transform.parent = parent;
		}
		gameObject.name = "BurstlyProvider";
		BurstlyAds.setCallbackGameObjectName("BurstlyProvider");
		BurstlyCurrency.setCallbackGameObjectName("BurstlyProvider");
		// The interstitial uses ids[0] and ids[3] and is cached straight away, so the first ShowAd
		// does not need to wait for a load.
		BurstlyAds.createInterstitialPlacement("Interestitial", ids[0], ids[3]);
		BurstlyAds.cacheAd("Interestitial");
		if (Logger.DEBUG) Logger.Log("Screen_width: " + Screen.width + " Screen_height" + Screen.height);
		// Screen.width/2-240 uses integer division, so on an 800-pixel-wide screen x is 400-240 =
		// 160. The bottom placement uses y = Screen.height-75, which is 405 on a 480-pixel-high
		// screen.
		BurstlyAds.createBannerPlacement ("Banner_UP", ids[0], 
		                                  ids[1],
		                                  Screen.width/2-240, 0, 
		                                  320.0f, 
		                                  50.0f);
		BurstlyAds.createBannerPlacement ("Banner_DOWN", ids[0], 
		                                  ids[1],
		                                  Screen.width/2-240, Screen.height-75, 
		                                  320.0f, 
		                                  50.0f);
        
		BurstlyAds.cacheAd("Banner");
		this.ids = ids;
		this.idBanner = ids[1];
		if (Logger.DEBUG) Logger.Log("End Burstly Initialization");
	}

	public void Initialize (string[] ids)
	{
		Initialize (null, ids);
	}
	
	public AdType[] GetAdTypes ()
	{
		return new AdType[] {AdType.fullscreen};
	}
	
	/// <summary>
	/// Returns true even when the typed overload reports failure.
	/// </summary>
	public bool ShowAd ()
	{
		ShowAd (AdType.fullscreen);
		return true;
	}
	
	/// <summary>
	/// Shows the interstitial and then caches the next one right away. isAdShow stays true until
	/// BurstlyCallback reports a fail or close code.
	/// </summary>
	public bool ShowAd (AdType type)
	{
		if (type == AdType.fullscreen)
		{
			BurstlyAds.showAd("Interestitial");
			BurstlyAds.cacheAd("Interestitial");
			isAdShow = true;
			return true;
		}
		else 
		{
			return false;
		}
	}
	
	/// <summary>
	/// Not supported by this provider, so it always returns false.
	/// </summary>
	public bool ShowMoreGames ()
	{
		return false;
	}
	
	/// <summary>
	/// Passes half the suggested size, so a suggested size of (640,100) becomes (320,50).
	/// </summary>
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{
		CreateBanner(bannerPosition, suggestedSize/2);
		isBannerShow = true;
		return true;
	}
	
	/// <summary>
	/// After CreateBanner shows the up or down placement, the plain "Banner" placement is also
	/// shown, added to the view and re-cached.
	/// </summary>
	public bool ShowBanner (BannerPosition bannerPosition)
	{		
		CreateBanner(bannerPosition);
		
		
		BurstlyAds.showAd("Banner");
		BurstlyAds.addBannerToView("Banner");
		BurstlyAds.cacheAd("Banner");
		isBannerShow = true;
		return true;

	}
	
	/// <summary>
	/// Removes both positioned placements and raises BannerHideEvent, whether or not a banner was
	/// on screen.
	/// </summary>
	public bool HideBanner ()
	{
		if (Logger.DEBUG) Logger.Log("Burstly HideBanner");
		BurstlyAds.removeBannerFromView("Banner_UP");
		BurstlyAds.removeBannerFromView("Banner_DOWN");
		isBannerShow = false;
		OnBannerHide();
		return true;
	}
	#endregion
	
	#region Properties
	
	public bool IsAdShowed
	{ get { return isAdShow; } }
	
	public bool IsBannerShowed
	{ get { return isBannerShow; } }
	
	protected bool isProviderEnable = true;
	public bool IsProviderEnable
	{
		get {
			return isProviderEnable;
		}
		set {
			isProviderEnable = value;
		}
	}
	
	/// <summary>
	/// Returns isCached, which starts as false where it is declared.
	/// </summary>
	public bool IsCached
	{ get {
			return isCached;
		} }
	#endregion
}
