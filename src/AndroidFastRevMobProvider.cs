/*
 * Gives a fullscreen "fast" ad that Unity's immediate-mode GUI draws from bundled textures, and
 * uses a shared RevMob instance for small popups and the more-games link. Outside the editor,
 * Initialize borrows the RevMob instance from the first AndroidRevmobProvider in the scene. It
 * also precomputes the texture window and the close-button rectangle from the screen size and
 * loads the GUI skin. ShowAd(fullscreen) raises DisableAllTouchesEvent and sets showAd. OnGUI then
 * draws a random one of three ads with a cross on every GUI pass until a tap ends it and touches
 * are enabled again.
 */
using System;
using UnityEngine;
/// <summary>
/// Android fast RevMob provider.
/// </summary>
public class AndroidFastRevmobProvider : MonoBehaviour, IAdsProvider
{
	#region Enumiration
	/// <summary>
	/// Declared inside this class, so deviceType here uses this nested enum. Its default value,
	/// iphone5, remains when DiscoverDeviceType matches no resolution.
	/// </summary>
	protected enum IOSDeviceType
	{
		iphone5,
		iphone4,
		iphone3,
		ipad,
		ipad3
	};
	#endregion
	
	protected bool isAdShow;
	protected bool isBannerShow;
	protected bool isBannerRecived;
	/// <summary>
	/// Loaded in Initialize and assigned to GUI.skin only while the fullscreen ad is being drawn.
	/// </summary>
	private GUISkin skin;
	
	#region Events
	
	protected IOSDeviceType deviceType;
	protected RevMobBanner banner;
	protected RevMob revmob;
	private Texture2D RevMobTex;
	private Texture2D RevMobCross;
	/// <summary>
	/// The switch that makes OnGUI draw the ad. ShowAd sets it, and either close button clears it.
	/// </summary>
	private bool showAd = false;
	private Rect TexCords;
	private Rect CrossPos;
	/// <summary>
	/// Event is invoked when revmob requests to disable all touches.
	/// </summary>
    public event AdAction DisableAllTouchesEvent;
	
	/// <summary>
	/// Event is invoked when revmob requests to enable all touches.
	/// </summary>
	public event AdAction EnableAllTouchesEvent;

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
	
	private void OnDisableAllTouches()
	{
		if (DisableAllTouchesEvent != null)
		{
			DisableAllTouchesEvent.Invoke();
		}
	}
	
	private void OnEnableAllTouches()
	{
		if (EnableAllTouchesEvent != null)
		{
			EnableAllTouchesEvent.Invoke();
		}
	}
	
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
	#endregion
	
	#region Public Methods
	
	/// <summary>
	/// Stays null in the editor, or when no AndroidRevmobProvider was found during Initialize.
	/// </summary>
	public RevMob GetRevMobInstance ()
	{
		return revmob;
	}
	
	/// <summary>
	/// Tests width and height alike, so both orientations map to the same type. The first match
	/// wins; for example 1136x640 matches none of 480, 960, 1024 or 2048 and ends as iphone5.
	/// </summary>
	private void DiscoverDeviceType ()
	{ 

		int width = Screen.width;
		int height = Screen.height;

        //960 x 640 px (iPhone 4)
		//480 x 320 px (iPhone 3)
		//1024 x 768 pix (iPad)
		//2048 x 1536 pix (iPad3)
		if (width == 480 || height == 480)
			deviceType = IOSDeviceType.iphone3;
		else
		if (width == 960 || height == 960)
			deviceType = IOSDeviceType.iphone4;
		else
		if (width == 1024 || height == 1024)
			deviceType = IOSDeviceType.ipad;
		else
		if (width == 2048 || height == 2048)
			deviceType = IOSDeviceType.ipad3;
		else if(width == 1136 || height == 1136)
			deviceType = IOSDeviceType.iphone5;
	}

	/// <summary>
	/// When revmob is left null, small ads and ShowMoreGames return false and the ad tap opens no
	/// link. SetTexCords and SetCrossPos must run before the first OnGUI draw, because it uses
	/// their results.
	/// </summary>
	public void Initialize (Transform parent, string[] ids)
	{
		if (Logger.DEBUG) Logger.Log("Start Fast Revmob Initialization");
		if (parent != null)
		{
			this.transform.parent = parent;
		}
		if (!Application.isEditor)
		{
			AndroidRevmobProvider[] prov = (AndroidRevmobProvider[])FindObjectsOfType(typeof(AndroidRevmobProvider));
			if (prov.Length <= 0) { 
					if (Logger.DEBUG) Logger.Log("WARNING!!! There is no revmobProvider on scene create one before init FastRevMob");
			}
			else
				revmob = prov[0].GetRevMobInstance();
		}
		SetTexCords();
		SetCrossPos();
		DiscoverDeviceType();
		skin = Resources.Load("PluginManager/ValvitixRevMob/RevMobGUISkin") as GUISkin;
		if (Logger.DEBUG) Logger.Log("Finish Fast Revmob Initialization");

	}

	public void Initialize (string[] ids)
	{
		Initialize (null, ids);
	}
	
	public AdType[] GetAdTypes ()
	{
        return new AdType[] {AdType.fullscreen,AdType.small};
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
	/// Fullscreen needs no RevMob instance because the ad is drawn locally; small ads need revmob
	/// and otherwise return false.
	/// </summary>
	public bool ShowAd (AdType type)
	{
		if (type == AdType.fullscreen)
		{
			if (Logger.DEBUG) Logger.Log("Show Fast RevMob");
			OnDisableAllTouches();
			showAd = true;
			isAdShow = true;
			return true;
		}
		else if (type == AdType.small && revmob != null)
        {
            revmob.ShowPopup();
			isAdShow = true;
            return true;
        }
		else 
		{
			return false;
		}
	}
	#region procedural AD
	/// <summary>
	/// Builds a UV rectangle centred on the texture. For 800x600, x = 800/1024 = 0.78125 and y =
	/// 0.5859375, giving a rect at (0.109375, 0.20703125). For 1920x1080, y = 0.5625 and x = 1,
	/// giving a top of 0.21875. In both the wide and the tall case the short side is never cropped
	/// below half the texture.
	/// </summary>
	private void SetTexCords()
	{
		float x,y;
		
		if (Screen.width >= 512 && Screen.height >= 512 && Screen.width <= 1024 && Screen.height <= 1024)
		{
			x = Screen.width/1024f;
			y = Screen.height/1024f;
		}
		else if (Screen.width > Screen.height)
		{
			y = ((float)Screen.height/(float)Screen.width);
			
			if (y < 0.5f)
				y = 0.5f;
			
			x = 1;
		}
		else
		{
			x = ((float)Screen.width/(float)Screen.height);
			
			if (x < 0.5f)
				x = 0.5f;
			
			y = 1;
		}
		
		float minX = (1-x)/2;
		float minY = (1-y)/2;
		
		TexCords = new Rect(minX,minY,x,y);	
	}
	
	/// <summary>
	/// Sizes the cross as a square of baseSize, or smaller on small screens, inside the top-right
	/// fifth of the screen. For 1280x720: baseSize stays 64 because the height is not over 1024,
	/// sizeW = 236, sizeH = 124, both become 64, posX = 1024+(256-20-64)/2 = 1110, posY =
	/// 20+(144-20-64)/2 = 50.
	/// </summary>
	private void SetCrossPos()
	{
		float posX,posY,sizeW,sizeH;
		float baseSize = 64;
		
		if (Screen.width > 1024 && Screen.height > 1024)
			baseSize = 128;
		
		sizeW = Screen.width*0.2f;
		sizeH = Screen.height*0.2f;
		
		sizeW -= 20;
		sizeH -= 20;
		
		if (sizeW < sizeH)
		{
			if (sizeW < baseSize)
				sizeH = sizeW;
			else
			{
				sizeW = baseSize;
				sizeH = baseSize;
			}
		}
		else 
		{
			if (sizeH < baseSize)
				sizeW = sizeH;
			else
			{
				sizeW = baseSize;
				sizeH = baseSize;
			}
		}
		
		posX = Screen.width*0.8f+((Screen.width/5-20-sizeW)/2);
		posY = 20+((Screen.height/5-20-sizeH)/2);
		
		CrossPos = new Rect(posX,posY,sizeW,sizeH);	
	}
	
	/// <summary>
	/// Loads the single cross texture; LoadAd later overwrites RevMobCross with the cross that
	/// matches the chosen ad.
	/// </summary>
	private void LoadCross()
	{
        RevMobCross = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross");
	}
	
	
	/// <summary>
	/// Loads all three ad/cross pairs when any ad texture is missing, then picks an index: a value
	/// below 0.33 gives 1, below 0.66 gives 2, and anything else gives 0. For example 0.5 selects
	/// revmob_3 with cross_3, and using the same index keeps each ad paired with its cross.
	/// </summary>
	private void LoadAd()
	{
		if (Tex[1] == null || Tex[0] == null || Tex[2] == null)
		{
			Tex[0] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/revmob_"+1);
			Tex[1] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/revmob_"+2);
			Tex[2] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/revmob_"+3);
			
			TexCross[0] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross_"+1);
			TexCross[1] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross_"+2);
			TexCross[2] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross_"+3);
			
		}
		
		int id = 0;
		float rnd = UnityEngine.Random.value;
		if (rnd < 0.33f)
            id = 1;
		else if (rnd < 0.66f)
            id = 2;
		
		RevMobTex = Tex[id];
        RevMobCross = TexCross[id];
	}
	/// <summary>
	/// Kept between ads, so the textures are loaded from Resources only once.
	/// </summary>
	private Texture2D[] Tex = new Texture2D[3];
	private Texture2D[] TexCross = new Texture2D[3];
	/// <summary>
	/// Clearing only the ad texture makes the next OnGUI call LoadAd, which chooses a fresh random
	/// ad.
	/// </summary>
	private void ClearTex()
	{
		RevMobTex = null;
	}
	
	/// <summary>
	/// The ad is stretched over the whole screen using the TexCords window, with the cross drawn on
	/// top. The cross button is tested first; if it fires, showAd is already false when the
	/// full-screen button is tested, so the inner check skips the link path on that pass.
	/// </summary>
	void OnGUI()
	{
		if (showAd )
        {
			GUI.skin = skin;
			
			if (RevMobCross == null)
				LoadCross();
			
			if (RevMobTex == null)
				LoadAd();
			GUI.DrawTextureWithTexCoords(new Rect(0, 0, Screen.width, Screen.height), RevMobTex,TexCords);
			
			GUI.DrawTexture(CrossPos,RevMobCross);
			
			if (GUI.Button(CrossPos, string.Empty))
			{
				isAdShow = true;
				 showAd = false;
				ClearTex();
				OnEnableAllTouches();
				OnEndOfAd();
			}
			
			if (GUI.Button(new Rect(Screen.width * 0,Screen.height * 0, Screen.width * 1, Screen.height * 1), string.Empty))
			{
				if (showAd)
				{
					isAdShow = true;
					showAd = false;
					OnFalseBackFromBackground();
					ClearTex();
					OnEndOfAd();
					OnEnableAllTouches();
                    // The link is opened only when a RevMob instance exists and the "RevMob_id"
                    // local parameter is not empty.
                    if (revmob != null && PluginManager.GetLocalParameter("RevMob_id") != string.Empty)
					{
						revmob.OpenAdLink();
					}
				}
			}
			
			GUI.skin = null;
        }
	}
	#endregion
	/// <summary>
	/// Both events fire at once, right after the link is requested. Without a RevMob instance
	/// nothing is shown and false is returned.
	/// </summary>
	public bool ShowMoreGames ()
	{
		// Without a RevMob instance nothing is shown and false is returned.
		if (revmob == null)
			return false;
		revmob.OpenAdLink();
		this.OnFalseBackFromBackground();
		this.OnEndOfMoreGames();
        return true;
	}
	
	/// <summary>
	/// Banners are not supported, so every banner method returns false.
	/// </summary>
	public bool ShowBanner (BannerPosition bannerPosition, Vector2 suggestedSize, bool showOnlyInSuggestedSize)
	{
		return false;
	}
	
	public bool ShowBanner (BannerPosition bannerPosition)
	{
		return false;
	}
	
	public bool HideBanner ()
	{
		return false;
	}
	#endregion
	
	#region Properties
	
	public bool IsAdShowed
	{ get { return isAdShow; } }
	
	public bool IsBannerShowed
	{ get { return isBannerShow; } }
	
	private bool isProviderEnable = true;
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
	/// Backed by isCached, which is declared below with the value true.
	/// </summary>
	public bool IsCached
	{ get { return isCached; } }
	#endregion

	private bool isCached = true;
}
