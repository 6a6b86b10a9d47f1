using UnityEngine;

#if UNITY_ANDROID
public class FChartBoostAndroid : MonoBehaviour, IAdsProvider
{
	private bool isAdShow = false;
	private bool isBannerShow = false;
	
	private static bool isProviderEnable = true;
	
	private GUISkin skin;

	public event AdAction DisableAllTouchesEvent;
	
	public event AdAction EnableAllTouchesEvent;
	
	public event AdAction FalseBackFromBackgroundEvent;
	
	public event AdAction ProviderMakePauseEvent;

	public event AdAction AdFailEvent;
	
	public event AdAction EndOfAdEvent;
	
	public event AdAction EndOfMoreGamesEvent;

	public event AdAction BannerHideEvent;
	
	public event AdAction BannerIsNotShownEvent;

	private void OnDisableAllTouches()
	{
		if (DisableAllTouchesEvent != null)
		{
			DisableAllTouchesEvent();
		}
	}
	
	private void OnEnableAllTouches()
	{
		if (EnableAllTouchesEvent != null)
		{
			EnableAllTouchesEvent();
		}
	}
	
	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null)
		{
			FalseBackFromBackgroundEvent();
		}
	}
	
	private void OnAdFail()
	{
		if (AdFailEvent != null)
		{
			AdFailEvent();
		}
	}
	
	private void OnEndOfAd()
	{
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent();
		}
	}
	
	private void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null)
		{
			EndOfMoreGamesEvent();
		}
	}
	
	public void Initialize(Transform parent, string[] ids)
	{
		if (Logger.DEBUG)
		{
			Logger.Log("Start Fast Revmob Initialization");
		}
		
		if (parent != null)
		{
			transform.parent = parent;
		}
		
		if (!Application.isEditor)
		{
			var chartBoostRetranslator = GameObject.FindObjectOfType(typeof(ChartBoostAndroid));
			if (chartBoostRetranslator != null)
			{

				ChartBoostAndroid.didFailToLoadInterstitialEvent += failed =>
				{
					OnAdFail();
				};

				ChartBoostAndroid.didDismissInterstitialEvent += failed =>
				{
					OnEndOfAd();
				};
			}
			else
			{
				Logger.Log("WARNING!!! There is no ChartBoostRetranslator on scene create one before init " + GetType().Name);
			}
		}
		
		if (Logger.DEBUG)
		{
			Logger.Log("Finish Fast Revmob Initialization");
		}
	}
	
	public void Initialize(string[] ids)
	{
		Initialize(null, ids);
	}
	
	public AdType[] GetAdTypes()
	{
		return new AdType[] {AdType.fullscreen, AdType.small};
	}
	
	public bool ShowAd()
	{
		return ShowAd(AdType.fullscreen);
	}

	public bool ShowAd(AdType type)
	{
		if (type == AdType.fullscreen)
		{
			if (Application.isEditor)
			{
				Logger.Log("Editor version can't contain real ad for launch application build application for android");
			}
			
			if (Logger.DEBUG)
			{
				Logger.Log("Show Fast ChartBoost");
			}
			
			OnDisableAllTouches();

			return true;
		}
		

		if (type == AdType.small)
		{
			return ShowSmallAd();
		}
		
		return false;
	}

	private bool ShowSmallAd()
	{
		if (Application.isEditor)
		{
			if (Logger.DEBUG)
			{	
				Logger.Log("Editor version can't contain real ad for launch application build application for android");
			}
			return false;
		}
		isAdShow = true;
		
		return true;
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
		this.isBannerShow = false;
		return false; 
	}
	
	public bool HideBanner()
	{
		return false;
	}
	
	public bool IsAdShowed
	{
		get {return isAdShow;}
	}
	
	public bool IsBannerShowed
	{
		get {return false;}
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
	
	public bool IsCached
	{
		get
		{
			return true;
		}
	}

}
#endif
