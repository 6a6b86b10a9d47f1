using UnityEngine;
using System.Collections;

public class IOSiAdProvider : MonoBehaviour , IAdsProvider , IVideoAds
{
	/*
	 * EVENTS:
	 * --------------------------
	*/
	
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction ShowAdEvent;
	public event AdAction ShowMoreGamesEvent;    
	public event AdAction BannerHideEvent;    
	public event AdAction BannerIsNotShownEvent;
    public event AdActionInt VideoWatchedWithSuccessEvent;
    public event AdAction FailWhileWathchingVideoEvent;
    public event AdAction VideoWatchingCaneceledEvent;
	// EVENTS --------------------- 
	
	private bool isBannerShow = false;
	private bool isAdShow = false;
	private bool isBannerViewShowed = false;
	private bool shouldHideBanner = false;
	private bool isCached = false;
	
	private void OnEndOfAd()
	{
		if(EndOfAdEvent != null) {EndOfAdEvent();}
	}
	
	private void OnAdFail()
	{
		if(AdFailEvent != null) {AdFailEvent();}
	}
	
	private void OnEndOfMoreGames()
	{
		if(EndOfMoreGamesEvent != null) {EndOfMoreGamesEvent();}
	}
	
	private void OnShowAd()
	{
		if(ShowAdEvent != null) {ShowAdEvent();}
	}
	
	private void OnShowMoreGames()
	{
		if(ShowMoreGamesEvent !=null) {ShowMoreGamesEvent();}
	}
	
	private void OnBannerHide()
	{
		if(BannerHideEvent != null) {BannerHideEvent();}
	}
	
	private void OnBannerNotShown()
	{
		if(BannerIsNotShownEvent != null) {BannerIsNotShownEvent();}
	}
	
	private void ShowBannerFail(string text)
	{
		isBannerShow = false;
		OnBannerNotShown();
	}
	
	private void FailToLoadInterestitial(string param)
	{
		if(Logger.DEBUG) {Logger.Log("FailToLoadInterestitial with parametr=" + param);}
		isAdShow = false;
		OnAdFail();
	}
	
	private void SuccessfullLoadInterestitial() {}
	
	private void BannerClicked()
	{
		if(Logger.DEBUG) {Logger.Log("BannerClicked iAd");}
		if(FalseBackFromBackgroundEvent != null) {FalseBackFromBackgroundEvent();}
		
		isBannerShow = false;
	}
	
	private void AdViewChange(bool showed)
	{
		if(Logger.DEBUG) {Logger.Log("IA AdViewChange "+ showed);}
		
		if(!showed)
		{
			isBannerShow = false;
			isBannerViewShowed = false;
			shouldHideBanner = false;
			AdBinding.destroyAdBanner();
			OnBannerNotShown();
		}
		else
		{
			if(!shouldHideBanner)
			{
				if(!isBannerShow)
				{
					AdBinding.destroyAdBanner();
					isBannerViewShowed = false;
				}
				else
				{
					isBannerViewShowed = true;
				}
			}
			else
			{
				isBannerViewShowed = false;
				shouldHideBanner = false;
				AdBinding.destroyAdBanner();
				if(isBannerShow) {isBannerShow = false; OnBannerHide();}
			}
		}
	}
	
	private void VideoCompleted()
	{
		OnVideoWatchedWithSuccess(1);
	}
	
	private void VideoFail()
	{
		OnFailWhileWathchingVideo();
	}
	
	public void Initialize (Transform parent, string[] ids)
	{
		if(Logger.DEBUG){Logger.Log("Start iAd Initialization");}
		
		if(parent != null)
		{
			this.transform.parent = parent;
		}
		
#if !UNITY_EDITOR
		
		if(Logger.DEBUG) {Logger.Log("PREPARE IAD VIDEO");}
		AdBinding.prepareVideo();
		
#endif
		
		if(Logger.DEBUG){Logger.Log("Finish iAd Initialization");}
	}
	
	public void Initialize (string[] ids)
	{
		Initialize(null,ids);
	}
	
	public AdType[] GetAdTypes()
	{
		return new AdType[]{AdType.fullscreen};
	}
	
	public bool ShowAd()
	{
		return ShowAd(AdType.fullscreen);
	}
	
	public bool ShowAd(AdType type)
	{
		if(type == AdType.fullscreen)
		{
			isAdShow = true;
			
#if UNITY_EDITOR
			
			return true;
			
#else
			
			return true;
			
#endif
			
		}
		else
		{
			return false;
		}
	}
	
	public bool ShowMoreGames()
	{
		return false;
	}
	
	public bool  ShowBanner (BannerPosition bannerPosition,Vector2 suggestedSize,bool showOnlyInSuggestedSize)
	{
		if(showOnlyInSuggestedSize)
		{
			return false;
		}
		return ShowBanner(bannerPosition);
	}
	
	public bool  ShowBanner (BannerPosition bannerPosition)
	{
#if UNITY_EDITOR
		
		isBannerShow = true;
		
		return true;
		
#else
		isBannerShow = true;
		return true;
#endif
	}
	
	public bool  HideBanner ()
	{
		if(isBannerViewShowed)
		{
			isBannerViewShowed = false;
			StartCoroutine(WaitBeforeHideBanner());
		}
		else if(isBannerShow)
		{
			shouldHideBanner = true;
		}
		else
		{
			StartCoroutine(WaitBeforeHideBanner());
		}
		
		return true;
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
	
	
	private bool isProviderEnable = true;
	
	public bool  IsProviderEnable
	{
		get{return isProviderEnable; }
		set{isProviderEnable = value;} 
	}
	
	public bool IsCached
	{
		get 
		{ 
			return isCached;
		}
	}
	
	private IEnumerator WaitBeforeHideBanner()
	{
		yield return new WaitForEndOfFrame();
		shouldHideBanner = false;
		isBannerShow = false;
		OnBannerHide();
	}
	
	private void OnVideoWatchingCaneceled()
    {
        if (VideoWatchingCaneceledEvent != null) VideoWatchingCaneceledEvent();
    }
    private void OnVideoWatchedWithSuccess(int points)
    {
        if (VideoWatchedWithSuccessEvent != null) VideoWatchedWithSuccessEvent(points);
    }
    private void OnFailWhileWathchingVideo()
    {
        if (FailWhileWathchingVideoEvent != null) FailWhileWathchingVideoEvent();
    }
	
    public PMVideoAvailability Availability
    {
        get { return PMVideoAvailability.impossible_to_verify; }
    }

    public bool IsVideoAvailable()
    {
        return true;
    }

    public void ShowVideoForCoin()
    {
		AdBinding.showVideo();
    }
}
