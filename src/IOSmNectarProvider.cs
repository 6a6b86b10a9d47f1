/*
 * An IAdsProvider that stores its ids and tracks a showed flag, but makes no ad SDK calls. ShowAd
 * only sets isAdShow and returns true. The fullscreen overload and ShowMoreGames both route there.
 * Banners are not supported: the banner methods and IsBannerShowed report false. The On* helpers
 * raise their events only when they have subscribers.
 */
using UnityEngine;

public class IOSmNectarProvider : MonoBehaviour, IAdsProvider
{

	#region Implemented from IAdsProvider
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
	public event AdAction ShowAdEvent;
	public event AdAction ShowMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	#endregion

	private bool isAdShow;
	private string adUnitId;
	/// <summary>
	/// Keeps the whole array passed to Initialize, while adUnitId copies only its first element.
	/// </summary>
	protected string[] ids;
	private BannerPosition lastPosition;

   
	

	#region IDispatchGameObject implementation

	/// <summary>
	/// No shown code path calls these helpers, so the events fire only if the methods are invoked
	/// by name, for example as callbacks.
	/// </summary>
	void OnEndOfAd()
	{
		if (EndOfAdEvent != null)
		{
			EndOfAdEvent ();
		}
	}

	void OnAdFail()
	{
		if (AdFailEvent != null)
		{
			AdFailEvent ();
		}
	}

	void OnEndOfMoreGames()
	{
		if (EndOfMoreGamesEvent != null)
		{
			EndOfMoreGamesEvent ();
		}
	}

	void OnShowAd()
	{
		if (ShowAdEvent != null)
		{
			ShowAdEvent ();
		}
	}

	void OnShowMoreGames()
	{
		if (ShowMoreGamesEvent != null)
		{
			ShowMoreGamesEvent ();
		}
	}
	#endregion


	public void Initialize (Transform parent, string[] ids)
	{
		if(Logger.DEBUG)
		{
			Logger.Log("Start mNectar Initialization");
		}
		
		if(parent != null)
		{
			transform.parent = parent;
		}
		
		this.ids = ids;
		// A null or empty ids array throws here, after the array has already been stored.
		adUnitId = ids[0];
		
		if(Logger.DEBUG)
		{
			Logger.Log("Finish MoPub Initialization");
		}
	}

    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    #region IAdsProvider implementation
    public AdType[] GetAdTypes()
    {
        return new AdType[] { AdType.fullscreen };
    }

    public bool ShowAd()
    {
        // Only sets the flag. Nothing in this class clears it.
        isAdShow = true;
        return true;
    }

    public bool ShowAd(AdType type)
    {
        // Any type other than fullscreen returns false without changing state.
        if (type == AdType.fullscreen)
        {
            return ShowAd();
        }
        return false;
    }

    public bool ShowMoreGames()
    {
        // More games is the same as a fullscreen ad, so it also sets isAdShow.
        return ShowAd();
    }
    
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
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

    #endregion

    #region Implemented From Interface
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
            return false;
        }
    }

    private bool isProviderEnable = true;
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
    #endregion

    /// <summary>
    /// Left at false, so IsCached reports false.
    /// </summary>
    private bool isCached;
    public bool IsCached
    {
        get { return isCached; }
    }


}
