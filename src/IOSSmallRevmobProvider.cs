/*
 * Adapts a Revmob provider that must already be in the scene to IAdsProvider, using only the small
 * ad type. Initialize can reparent this object and, outside the editor, picks the first
 * IOSRevmobProvider found in the scene. ShowAd and ShowMoreGames pass the request to that object,
 * and return false when it is missing. The typed ShowAd, the banner methods and the showed flags
 * always report false. The events are declared, but nothing in this class raises them.
 */
using UnityEngine;

public class IOSSmallRevmobProvider : MonoBehaviour, IAdsProvider
{
	#region Implemented from IAdsProvider
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdAction AdFailEvent;
    public event AdAction EndOfAdEvent;
    public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;

	private IOSRevmobProvider revmobProvider;
    #endregion

    /// <summary>
    /// Only the IsProviderEnable property reads or writes this flag.
    /// </summary>
    private bool isProviderEnable = true;
    public void Initialize(Transform parent, string[] ids)
    {
        if (Logger.DEBUG)
        {
            Logger.Log("Start Revmob Initialization");
        }

        if (parent != null)
        {
            // A null parent leaves the object where it is in the hierarchy.
            transform.parent = parent;
        }

        if (!Application.isEditor)
        {
            // In the editor this lookup is skipped, so revmobProvider stays null and every ShowAd
            // call returns false.
            var providers = FindObjectsOfType(typeof(IOSRevmobProvider)) as IOSRevmobProvider[];
            if (providers.Length <= 0)
            {
                if (Logger.DEBUG)
                {
                    Logger.Log("WARNING!!! There is no revmobProvider on scene create one before init FastRevMob");
                }
            }
            else
            {
                // When several providers exist, the first one found is used.
                revmobProvider = providers[0];
            }
        }

        if (Logger.DEBUG)
        {
            Logger.Log("Finish Revmob Initialization");
        }
    }


    public void Initialize(string[] ids)
    {
        Initialize(null, ids);
    }

    /// <summary>
    /// Starts true and nothing here changes it, so IsCached always reports true.
    /// </summary>
    private bool isCached = true;

    #region IAdsProvider implementation

    public AdType[] GetAdTypes()
    {
        return new AdType[0];
    }

    public bool ShowAd()
    {
        // This covers both the editor run and a scene with no IOSRevmobProvider.
        if (revmobProvider == null)
        {
            return false;
        }
        return revmobProvider.ShowAd(AdType.small);
    }

    /// <summary>
    /// The requested type is ignored. Only the parameterless ShowAd reaches the Revmob object.
    /// </summary>
    public bool ShowAd(AdType type)
    {
        return false;
    }

    public bool ShowMoreGames()
    {
        // More games uses the same small ad as ShowAd.
        return ShowAd();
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

    public bool IsAdShowed
    {
        get { return false; }
    }

    public bool IsBannerShowed
    {
        get { return false; }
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
        get { return isCached; }
    }

    #endregion
}
