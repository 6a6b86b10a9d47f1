/*
 * Wraps the AdColony plugin as a rewarded-video source. Initialize points both plugin result
 * callbacks at VideoFinished and configures the plugin with an app id and one zone.
 * ShowVideoForCoin then starts a currency (V4VC) video or a plain one and records which kind in
 * useCurrency. Only the VideoFinished overload that matches that flag turns the plugin's result
 * into VideoWatchedWithSuccessEvent or FailWhileWathchingVideoEvent. The ad, banner and more-games
 * calls all return false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//! Оболочка для Adcolony.
public class IOSAdColony : MonoBehaviour, IAdsProvider, IProvider, IVideoAds
{
	private string mainZoneId;
    
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction VideoWatchingCaneceledEvent;

	/// <summary>
	/// Each On... helper raises its event only when a handler is attached, because invoking a null
	/// delegate throws.
	/// </summary>
	private void OnAdFail()
	{
		if (this.AdFailEvent!=null)
		{
			this.AdFailEvent();
		}
	}	
	private void OnEndOfAd()
	{
		if (this.EndOfAdEvent!=null)
		{
			this.EndOfAdEvent();
		}
	}
	private void OnEndOfMoreGames()
	{
		if (this.EndOfMoreGamesEvent!=null)
		{
			this.EndOfMoreGamesEvent();
		}
	}		
	private void OnBannerHide()
	{
		if (this.BannerHideEvent!=null)
		{
			this.BannerHideEvent();
		}
	}		
	private void OnBannerNotShown()
	{
		if (this.BannerIsNotShownEvent!=null)
		{
			this.BannerIsNotShownEvent();
		}
	}
	private void OnFalseBackFromBackground()
	{
		if (this.FalseBackFromBackgroundEvent!=null)
		{
			this.FalseBackFromBackgroundEvent();
		}
	}
	/// <summary>
	/// ids needs at least two entries: ids[0] is the app id given to Configure and ids[1] is the
	/// only zone. A shorter array throws IndexOutOfRangeException.
	/// </summary>
	public void Initialize(Transform parent, string[] ids)
	{
		if (Logger.DEBUG)
		{
			Logger.Log("Start AdColony Initialization");
		}
		//устанавливаем родителя
        if (parent != null)
        {
			this.transform.parent = parent;
		}	
		
		//Устанавливаем колбэки для видеорекламы
        AdColony.OnVideoFinished = VideoFinished;              
        AdColony.OnV4VCResult = VideoFinished; 
		
		
		string[] zones = new string[] {ids[1]};
		this.mainZoneId = zones[0];		
		//Конфигурируем плагин: id, список зон
		AdColony.Configure(PlistAndAppVerReader.GetAppVersion(), ids[0], zones);
		
		
		if (Logger.DEBUG)
		{
			Logger.Log("End AdColony Initialization");
		}
	}
	//Инициализация без указания родителя
	public void Initialize(string[] ids)
	{
		this.Initialize(null, ids);
	}
    public AdType[] GetAdTypes()
    {
        return new AdType[0];
    }
    public bool ShowAd()
    {
       return false;
    }   
	
	public bool ShowAd(AdType type)
    {
      return false;
    }
    public bool ShowMoreGames() 
    {
	   return false;
    }
	public bool ShowBanner(BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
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
			return false;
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
	//Видео заверншлось
    private void VideoFinished(bool adShown) 
	{
	
		// Plain-video results are handled only while useCurrency is false, so just one of the two
		// overloads reports a given video. A shown plain video earns a fixed 1 point.
		if (!this.useCurrency)
		{
		    if (adShown) 
			{
				int points = 1;
				
				this.OnVideoWatchedWithSuccess(points);
			} 
			else 
			{	
				this.OnFailWhileWathchingVideo();
			}
		}
	}		
	private bool useCurrency;
	
    /// <summary>
    /// Currency results pass the plugin's amount straight through, so amount 5 raises
    /// VideoWatchedWithSuccessEvent(5). currencyName is not read.
    /// </summary>
    private void VideoFinished(bool adShown, string currencyName, int amount) 
	{
		if(this.useCurrency)
		{
			if (adShown) 
			{
				this.OnVideoWatchedWithSuccess(amount);
			} 
			else 
			{	
				this.OnFailWhileWathchingVideo();
			}
		}
	}
	private void OnVideoWatchingCaneceled()
	{
		if (this.VideoWatchingCaneceledEvent!=null)
		{
			this.VideoWatchingCaneceledEvent();
		}
	}
	private void OnVideoWatchedWithSuccess(int points)
	{
		if (this.VideoWatchedWithSuccessEvent!=null)
		{
			this.VideoWatchedWithSuccessEvent(points);
		}
	}
	private void OnFailWhileWathchingVideo()
	{
		if (this.FailWhileWathchingVideoEvent!=null)
		{
			this.FailWhileWathchingVideoEvent();
		}
	}
	
	public PMVideoAvailability Availability
	{
		get
		{
			return PMVideoAvailability.instant;
		}
	}	
	
    public bool IsVideoAvailable() 
	{
        if (AdColony.IsVideoAvailable() || AdColony.IsV4VCAvailable())
        {
            return true;
        }
        else
        {
            return false;
        }
    }	
    
    /// <summary>
    /// Tries a currency video first, then a plain one. A branch counts only if the plugin reports
    /// availability and its show call returns true, and useCurrency changes only on a successful
    /// start.
    /// </summary>
    public void ShowVideoForCoin() 
	{      			
        if (AdColony.IsV4VCAvailable() && AdColony.ShowV4VC(false))
        {
            this.useCurrency = true;
        }
        else if (AdColony.IsVideoAvailable() && AdColony.ShowVideoAd())
        {
            this.useCurrency = false;
        }
        else
        {
			// The failure is raised at end of frame, after ShowVideoForCoin has already returned
			// to its caller.
			this.StartCoroutine( this.WaitBeforeFailVideo() );
		}
    }	
    private IEnumerator WaitBeforeFailVideo()
    {
        yield return new WaitForEndOfFrame();
        
        this.OnFailWhileWathchingVideo();
    }
    
}
