/*
 * Integrates the RevMob SDK for fullscreen ads, popups, banners, a more-games link and custom ads.
 * It receives SDK callbacks as the IRevMobListener, keyed by the ad-type strings "Banner",
 * "Fullscreen" or anything else. A fullscreen is created after a random delay once PluginManager
 * is ready, marked cached when AdDidReceive reports it, and shown by ShowAd. After every
 * non-banner close or click, and after a kill, it is replaced by a new one so the next show can
 * use it. The RevMob instance created in Initialize is also lent to IOSFastRevmobProvider through
 * GetRevMobInstance.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class IOSRevmobProvider : MonoBehaviour, IAdsProvider, ICustomAdsProvider, IKillShowedAd, IRevMobListener
{

	private bool isAdShow = false;
	private bool isBannerShow = false;
	/// <summary>
	/// Set when RevMob displays a banner and cleared by a banner click, close or failure or by
	/// HideBanner; HideBanner only hides and releases a banner that has this flag.
	/// </summary>
	private bool isBannerRecived = false;
	private bool isFullscreenCached = false;
	
	private RevMobFullscreen fullscreen;
	private IOSDeviceType deviceType;
    private RevMobBanner banner;
    private RevMob revmob;

	private bool isProviderEnable = true;
	private bool isCached = true;
	
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;

	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	public event AdActionString CompletePrepareCustomAdEvent;
	public event AdActionString FailPrepareCustomAdEvent;
	public event AdAction CompleteShowCustomAdEvent;
	public event AdAction FailShowCustomAdEvent;
	
	
	
	void OnFalseBackFromBackground(){
        if (FalseBackFromBackgroundEvent!=null)
            FalseBackFromBackgroundEvent();
    }
	
	public void SessionIsStarted(){
		Debug.Log("REVMOB LISTENER : SessionIsStarted");
	}
	public void SessionNotStarted(string message){
		Debug.Log("REVMOB LISTENER : SessionNotStarted - " + message);
	}
	 
	void OnAdFail(){
        if (AdFailEvent!=null)
            AdFailEvent();
    }
    void OnEndOfAd(){
        if (EndOfAdEvent!=null)
            EndOfAdEvent();
    }
    void OnEndOfMoreGames(){
        if (EndOfMoreGamesEvent!=null)
            EndOfMoreGamesEvent();
    }
    void OnBannerHide(){
        if (BannerHideEvent!=null)
	        BannerHideEvent();
    }
    void OnBannerNotShown(){
        if (BannerIsNotShownEvent!=null)
            BannerIsNotShownEvent();
    }
	
	public RevMob GetRevMobInstance()
	{
		return this.revmob;
	}
	
	
	/*RevMobListeners:*/
	
	public  void AdDidReceive (string revMobAdType)
	{
		Debug.Log("REVMOB LISTENER : AdDidReceive : " + revMobAdType);
		
		if (revMobAdType.CompareTo("Banner")==0)
		{
		}
		else if (revMobAdType.CompareTo("Fullscreen")==0)
		{
			isFullscreenCached=true;
		}
		else
		{
		}
	}
	
	/// <summary>
	/// A failed fullscreen load changes nothing here, so isFullscreenCached stays false and the
	/// next ShowAd requests again; only failures of other types raise AdFailEvent.
	/// </summary>
	public void AdDidFail (string revMobAdType)
	{
		Debug.Log("REVMOB LISTENER : AdDidFail : " + revMobAdType);
		if (revMobAdType.CompareTo("Banner")==0)
		{
			OnBannerNotShown();
			isBannerRecived = false;
		}
		else if (revMobAdType.CompareTo("Fullscreen")==0)
		{
		}
		else
		{
			OnAdFail();
			isAdShow = false;
		}
	}
	
	public void AdDisplayed (string revMobAdType)
	{
		Debug.Log("REVMOB LISTENER : AdDisplayed : " + revMobAdType);
		if (revMobAdType.CompareTo("Banner")==0)
		{
			isBannerRecived=true;
			// If the game no longer has a banner requested when one appears, it is hidden at once.
			if (!isBannerShow)
				HideBanner();
		}
		else if (revMobAdType.CompareTo("Fullscreen")==0) 
		{
		}
		else
		{
		}
	}
	public void UserClickedInTheAd (string revMobAdType)
	{
		Debug.Log("REVMOB LISTENER : UserClickedInTheAd : " + revMobAdType);
		if (revMobAdType.CompareTo("Banner")==0)
		{
			isBannerRecived=false;
		}
		else 
		{
			// The new fullscreen is not used by ShowAd until AdDidReceive marks it cached.
			OnEndOfAd();
			fullscreen = revmob.CreateFullscreen();
			isAdShow = false;
		}
		OnFalseBackFromBackground();
	}
	
	public void UserClosedTheAd (string revMobAdType)
	{
		Debug.Log("REVMOB LISTENER : UserClosedTheAd : " + revMobAdType);
		if (revMobAdType.CompareTo("Banner")==0)
		{
			isBannerRecived = false;
		}
		else 
		{
			OnEndOfAd();
			fullscreen = revmob.CreateFullscreen();
			isAdShow = false;
		}
	}
	
	public void InstallDidReceive (string message)
	{
		Debug.Log("REVMOB LISTENER : InstallDidReceive : " + message);
	}
	
	public void InstallDidFail (string message)
	{
		Debug.Log("REVMOB LISTENER : InstallDidFail : " + message);
	}
	
	/// <summary>
	/// Picks the default size by device type: 728x90 on ipad and ipad3, 320x50 on the other types.
	/// </summary>
	private RevMobBanner CreateBanner(BannerPosition position)
	{
		if (deviceType==IOSDeviceType.ipad || deviceType==IOSDeviceType.ipad3)
			// ipad
		return CreateBanner(position,new Vector2(728,90));
		// iphone
		return CreateBanner(position,new Vector2(320,50));
	}
	private RevMobBanner CreateBanner(BannerPosition position, Vector2 size)
	{
		RevMobBanner banner = null;
		
		Vector2 xcodeResolution = GetXCODEResolution();
		ScreenOrientation[] screenOrientations = GetScreenOrientations();
		
		float bannerX=0.0f;
		float bannerY=0.0f;
		
		// Positions are in the resolution from GetXCODEResolution. Centered gives (1024-728)/2 =
		// 148 on a landscape iPad, right gives width minus banner width, left stays 0, and any x
		// of 0 becomes 0.1. Bottom positions sit flush with the bottom edge (768-90 = 678); top
		// ones use y 0.1.
		if (position==BannerPosition.bottom_center || position==BannerPosition.up_center)
			bannerX = (xcodeResolution.x - size.x)/2;
		else if  (position==BannerPosition.bottom_right || position==BannerPosition.up_right)
			bannerX = (xcodeResolution.x - size.x);
		// default left
		if (bannerX==0)
			bannerX=0.1f;
		
		if (position==BannerPosition.bottom_left || position==BannerPosition.bottom_right || position==BannerPosition.bottom_center)
			bannerY = xcodeResolution.y - size.y;
		else
			bannerY = 0.1f;
		
		
		
		if (Logger.DEBUG) Logger.Log("CREATE BANNER IN bannerX="+bannerX+ " bannerY="+ bannerY+ " size="+ size);
		return banner;
	}
	
	private ScreenOrientation[] GetScreenOrientations() 
	{
		if (PluginManager.GetLocalParameter("isLandscape")=="true")
			return new ScreenOrientation[] { ScreenOrientation.LandscapeLeft , ScreenOrientation.LandscapeLeft ,ScreenOrientation.LandscapeRight};
		else
			return new ScreenOrientation[] { ScreenOrientation.Portrait , ScreenOrientation.PortraitUpsideDown};
		
	}
	
	/// <summary>
	/// Returns a size per device type, swapped to landscape when the isLandscape local parameter is
	/// "true": 568x320 for iphone5, 1024x768 for both iPads and 480x320 for any other type.
	/// </summary>
	private Vector2 GetXCODEResolution()
	{
		float width = 0;
		float heigth = 0;
		
		if (deviceType == IOSDeviceType.iphone5)
		{
			if (PluginManager.GetLocalParameter("isLandscape")=="true")
			{
				width = 568;
				heigth = 320;
			}
			else
			{
				width = 320;
				heigth = 568;
			}
		}
		else if (deviceType == IOSDeviceType.ipad || deviceType == IOSDeviceType.ipad3)
		{
			if (PluginManager.GetLocalParameter("isLandscape")=="true")
			{
				width = 1024;
				heigth = 768;
			}
			else
			{
				width = 768;
				heigth = 1024;
			}
		}
		else
		{
			if (PluginManager.GetLocalParameter("isLandscape")=="true")
			{
				width = 480;
				heigth = 320;
			}
			else
			{
				width = 320;
				heigth = 480;
			}
		}
		return new Vector2(width,heigth);
	}
	
	/// <summary>
	/// Infers the device from the pixel size, with the first match winning in the listed order.
	/// 640x1136 matches none of 480, 960, 1024 or 2048 and becomes iphone5, while 1536x2048 becomes
	/// ipad3. A size that matches nothing leaves deviceType unchanged.
	/// </summary>
	private void DiscoverDeviceType()
	{
		int w,h;
		w = Screen.width;
		h = Screen.height;
		
		if (w==480 || h==480)
			deviceType = IOSDeviceType.iphone3;
		else if (w==960 || h==960)
			deviceType = IOSDeviceType.iphone4;
		else if (w==1024 || h==1024)
			deviceType = IOSDeviceType.ipad;
		else if (w==2048 || h==2048)
			deviceType = IOSDeviceType.ipad3;
		else if (w==1136 || h==1136)
			deviceType = IOSDeviceType.iphone5;
	}
	
	#region IAdsProvider implementation
	
	public void Initialize (Transform parent, string[] ids)
	{
		if (Logger.DEBUG) Logger.Log("Start Revmob Initialization");
		if (parent!=null)
			transform.parent = parent;

		// ids[0] is passed to RevMob under the "IOS" key, so Initialize needs at least one entry.
		Dictionary<string, string> InitDictionary = new Dictionary<string, string>();
        InitDictionary.Add("IOS", ids[0]);

        this.revmob = RevMob.Start(InitDictionary, this.transform.name);
        this.revmob.SetTimeoutInSeconds(10);
		DiscoverDeviceType();
		
		// Caching waits for PluginManagerIsReadyEvent; the coroutine is started by name on this
		// component.
		PluginManager.PluginManagerIsReadyEvent += () => StartCoroutine("WaitBeforeCache");
		
		if (Logger.DEBUG) Logger.Log("Finish Revmob Initialization");
	}
	
	public void Initialize (string[] ids)
	{
		Initialize (null, ids);
	}
	
	public AdType[] GetAdTypes ()
	{
		return new AdType[2] { AdType.fullscreen, AdType.small};
	}
	
	public bool ShowAd ()
	{
		// The flag is set first, but the fullscreen branch clears it again when no cached ad
		// exists; the result is always true.
		isAdShow = true;
		ShowAd (AdType.fullscreen);
        return true;
	}
	
	public bool ShowAd (AdType type)
	{
		if (type == AdType.fullscreen)
		{
			if (isFullscreenCached && fullscreen!=null)
			{
				fullscreen.Show();
				isAdShow = true;
                isFullscreenCached = false;
			}
			else
			{
				// Without a cached ad, a new one is requested for later and AdFailEvent is raised
				// at the end of the frame, so the caller gets true now and the failure afterwards.
				fullscreen = this.revmob.CreateFullscreen();
				isAdShow = false;
			    StartCoroutine("WaitBeforeFail");
			}
			return true;
		}
		else if (type == AdType.small)
		{
            revmob.ShowPopup();
            isAdShow = true;
			return true;
		}
		return false;
	}
	
	public bool ShowMoreGames ()
	{
        revmob.OpenAdLink();
        OnFalseBackFromBackground();
        OnEndOfMoreGames();
        return true;
	}
	
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{
		// suggestedSize is used as is on ipad and iphone3 and halved on other types, so 640x100
		// becomes 320x50.
		if (deviceType == IOSDeviceType.ipad || deviceType == IOSDeviceType.iphone3)
		{
			banner = CreateBanner(bannerPosition,suggestedSize);
		}
		else
		{
			banner = CreateBanner(bannerPosition,suggestedSize/2);
		}
		banner.Show();
		isBannerShow = true;
		return true;
	}
	
	public bool ShowBanner (BannerPosition bannerPosition)
	{
        banner = CreateBanner(bannerPosition);
        banner.Show();
        isBannerShow = true;
		return true;
	}
	
	public bool HideBanner ()
	{
		if (banner != null && isBannerRecived)
		{
			banner.Hide();
            banner.Release();
            isBannerShow = false;
			isBannerRecived = false;
		}
		// BannerHideEvent is raised and true is returned even when nothing was hidden because the
		// banner has not been displayed yet.
		OnBannerHide();
		return true;
	}
	
	public bool IsAdShowed {
		get {
			return isAdShow;
		}
	}
	
	public bool IsBannerShowed {
		get {
			return isBannerShow;
		}
	}
	
	public bool IsProviderEnable {
		get {
			return isProviderEnable;
		}
		set {
			isProviderEnable=value;
		}
	}

	public bool IsCached {
		get {
			return isCached;
		}
	}

	#region ICustomAdsProvider implementation
		
	public bool PrepareCustomAd (string location)
	{
		return PrepareCustomAd();
	}
	
	public bool HavePreparedCustomAd (string location)
	{
		return HavePreparedCustomAd();
	}
	
	public bool ShowCustomAd (string location)
	{
		return ShowCustomAd();
	}
	
	/// <summary>
	/// Nothing is prepared: completion is reported at once with an empty location, and
	/// HavePreparedCustomAd always answers true.
	/// </summary>
	public bool PrepareCustomAd ()
	{
		if (CompletePrepareCustomAdEvent!=null)
			CompletePrepareCustomAdEvent(string.Empty);
	    return true;
	}
	
	public bool HavePreparedCustomAd ()
	{
        return true;
	}
	
	public bool ShowCustomAd ()
	{
		// Completion is reported before the link opens, and the location arguments of the
		// overloads are ignored.
		if (CompleteShowCustomAdEvent!=null)
			CompleteShowCustomAdEvent();
		revmob.OpenAdLink();
		OnFalseBackFromBackground();
        return true;
	}

	#endregion
	
	IEnumerator WaitBeforeFail()
	{
		yield return new WaitForEndOfFrame();
		OnAdFail();
	}
	
	IEnumerator WaitBeforeCache()
	{
		// Waits a random whole number of 0 to 19 seconds of real time, so Time.timeScale does not
		// stretch the wait, before requesting the first fullscreen.
		int time = UnityEngine.Random.Range(0,20);
		float startTime = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup-startTime<time)
		{
			yield return new WaitForEndOfFrame();
		}
		fullscreen = this.revmob.CreateFullscreen();
	}
	
	#region IKillShowedAd implementation
	
	public void KillShowedAd ()
	{
		// Acts only while an ad is flagged as showing; it then hides and releases the ad, reports
		// its end and creates the next fullscreen.
		if (isAdShow){
			if (Logger.DEBUG) Logger.Log("Try Kill showed Revmob");
		    fullscreen.Hide();
            fullscreen.Release();
            OnEndOfAd();
            fullscreen = this.revmob.CreateFullscreen();
		    isAdShow = false;
			OnFalseBackFromBackground();
		}
    }
	
	#endregion
	
	#endregion
}
