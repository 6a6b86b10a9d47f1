/*
 * Draws a fake fullscreen image ad with IMGUI and reports its lifecycle through the provider
 * events, instead of calling a native SDK. Initialize looks up the first IOSChartBoostProvider in
 * the scene, sizes the texture-coordinate and close-button rects from the screen, and loads the
 * GUI skin; it must run before any ad is shown. ShowAd for fullscreen raises
 * DisableAllTouchesEvent and sets showAd. OnGUI then lazily loads one of three random images and
 * draws it until a button is hit. That hit raises EnableAllTouchesEvent and EndOfAdEvent.
 */
using System;
using UnityEngine;

/// <summary>
/// Fast ChartBoost provider component
/// To use this provider please place it on scene
/// </summary>
public class IOSFastChartBoostProvider : MonoBehaviour, IAdsProvider
{
	/// <summary>
	/// Set to true when an ad is shown and again when it is closed, and never set back to false in
	/// this class, so IsAdShowed reports whether any ad has been shown.
	/// </summary>
	private bool isAdShow = false;
	private bool isBannerShow = false;	
	private bool isProviderEnable = true;
	
	private GUISkin skin;
	
	private IOSChartBoostProvider chartBoost;
	private Texture2D ChartBoostTex;
	private Texture2D ChartBoostCross;
	private Texture2D[] Tex = new Texture2D[3];
	private Texture2D[] TexCross = new Texture2D[3];
	
	/// <summary>
	/// Gates all drawing in OnGUI; only a fullscreen ShowAd sets it, and either button in OnGUI
	/// clears it.
	/// </summary>
	private bool showAd;
	
	private bool isCached = true;
	
	private Rect TexCords;
	private Rect CrossPos;
	
	// events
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
			// Outside the editor, the first provider found is kept. With none in the scene, the
			// warning appears only when debug logging is on, and chartBoost stays null.
			var chartBoostObjs = (IOSChartBoostProvider[])GameObject.FindObjectsOfType(typeof(IOSChartBoostProvider));
			if (chartBoostObjs.Length <= 0)
			{
				if (Logger.DEBUG)
				{
					Logger.Log("WARNING!!! There is no revmobProvider on scene create one before init FastChartBoost");
				}
			}
			else
			{
				chartBoost = chartBoostObjs[0];
			}
		}
		
		// Both rects are computed from the screen size at this moment, so a later resolution or
		// orientation change keeps the old values.
		SetTexCords();
		SetCrossPos();
		
		skin = (GUISkin)Resources.Load("PluginManager/ValvitixRevMob/RevMobGUISkin");
		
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
			if (Logger.DEBUG)
			{
				Logger.Log("Show Fast ChartBoost");
			}
					
			OnDisableAllTouches();
			
			showAd = true;
			isAdShow = true;
			return true;
		}
		

		// A small ad only sets the flag; nothing is drawn because showAd stays false.
		if (type == AdType.small)
		{
			isAdShow = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Picks a centered crop of the ad texture. For 800x600, the 512–1024 branch gives tmpX 0.78125
	/// and tmpY 0.5859375, so the rect is (0.109375, 0.20703125, 0.78125, 0.5859375). For 1920x1080
	/// it gives (0, 0.21875, 1, 0.5625). On very narrow screens the short side is clamped to 0.5.
	/// </summary>
	private void SetTexCords()
	{	
		var tmpX = 0f;
		var tmpY = 0f;
		
		if ((Screen.width >= 512) && (Screen.height >= 512) && (Screen.width <= 1024) && (Screen.height <= 1024))
		{
			tmpX = Screen.width / 1024f;
			tmpY = Screen.height / 1024f;
		}
		else
		{
			if (Screen.width > Screen.height)
			{
				tmpY = Screen.height / (float)Screen.width;
				if (tmpY < 0.5f)
				{
					tmpY = 0.5f;
				}
				tmpX = 1f;
			}
			else
			{
				tmpX = Screen.width / (float)Screen.height;
				if (tmpX < 0.5f)
				{
					tmpX = 0.5f;
				}
				tmpY = 1f;

			}
		}
		
        var x0 = (1f - tmpX) / 2f;
        var y0 = (1f - tmpY) / 2f;

        TexCords = new Rect(x0, y0, tmpX, tmpY);
	}
	
	/// <summary>
	/// Fits a square button into the top-right fifth of the screen with a 20 px inset, capped at
	/// max. For 1920x1080, max is 128, tmpX is 364 and tmpY is 196, so both become 128. With
	/// integer Screen.width / 5, x0 is 1536 + (384 - 20 - 128) / 2 = 1654 and y0 is 54.
	/// </summary>
	private void SetCrossPos()
	{
		var tmpX = 0f;
        var tmpY = 0f;
        var x0 = 0f;
        var y0 = 0f;
		
		float max = 64;
		if (Screen.width > 1024 && Screen.height > 1024)
		{
			max = 128;
		}

        // Компенсация для кнопки закрыть 
        tmpX = Screen.width * 0.2f;
        tmpY = Screen.height * 0.2f;
        tmpX -= 20;
        tmpY -= 20;
        if (tmpX < tmpY)
        {
            if (tmpX < max)
            {
                tmpY = tmpX;
            }
            else
            {
                tmpX = max;
                tmpY = max;
            }
        }
        else
        {
            if (tmpY < max)
            {
                tmpX = tmpY;
            }
            else
            {
                tmpX = max;
                tmpY = max;
            }
        }

        x0 = (Screen.width * 0.8f) + (Screen.width / 5 - 20 - tmpX) / 2;
        y0 = 20 + (Screen.height / 5 - 20 - tmpY) / 2;
        CrossPos = new Rect(x0, y0, tmpX, tmpY);
	}

	private void LoadCross()
	{
		ChartBoostCross = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross");
	}
	
	private void LoadAd()
	{
		// Only the ad images are checked; when any is missing, all six textures are reloaded.
		if ((Tex[1] == null) || (Tex[0] == null) || (Tex[2] == null))
		{
			Tex[0] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/revmob_" + 1);
			Tex[1] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/revmob_" + 2);
			Tex[2] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/revmob_" + 3);
			TexCross[0] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross_" + 1);
			TexCross[1] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross_" + 2);
			TexCross[2] = (Texture2D)Resources.Load("PluginManager/ValvitixRevMob/cross_" + 3);
		}
		
		int index = 0;
		// Values below 0.33 pick index 1, below 0.66 pick index 2, and the rest pick index 0.
		float randomValue = UnityEngine.Random.value;
		if (randomValue < 0.33f)
		{
			index = 1;
		}
		else if (randomValue < 0.66f)
		{
			index = 2;
		}
		
		ChartBoostTex = Tex[index];
		ChartBoostCross = TexCross[index];
	}
	
	private void ClearTex()
	{
		ChartBoostTex = null;
	}

	private void OnGUI()
	{
		if (!showAd)
		{
			return;
		}
		
		GUI.skin = skin;
		
		// The plain cross loaded here is replaced by LoadAd's random cross in the same frame
		// whenever the ad texture is also empty.
		if (ChartBoostCross == null)
		{
			LoadCross();
		}
		
		if (ChartBoostTex == null)
		{
			LoadAd();
		}

		GUI.DrawTextureWithTexCoords(new Rect(0, 0, Screen.width, Screen.height), ChartBoostTex, TexCords);
		GUI.DrawTexture(CrossPos, ChartBoostCross);
		
		// The cross button is tested before the fullscreen button. Its handler clears showAd, so
		// the `&& showAd` check keeps the second block from also running on that click.
		if (GUI.Button(CrossPos, String.Empty))
		{
			isAdShow = true;
			showAd = false;

			ClearTex();

			OnEnableAllTouches();
			OnEndOfAd();
		}
		
				
		// A tap anywhere else also ends the ad, but it raises FalseBackFromBackgroundEvent first
		// and raises EndOfAdEvent before EnableAllTouchesEvent.
		if (GUI.Button(new Rect(Screen.width * 0, Screen.height * 0, Screen.width * 1, Screen.height * 1), String.Empty) && showAd)
		{
			isAdShow = true;
			showAd = false;

            OnFalseBackFromBackground();
			
			ClearTex();
			
			OnEndOfAd();
			OnEnableAllTouches();
		}

		// Resets the skin so later IMGUI drawing doesn't inherit the ad skin.
		GUI.skin = null;	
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
	
	public bool IsAdShowed
	{
		get {return isAdShow;}
	}
	
	public bool IsBannerShowed
	{
		get {return isBannerShow;}
	}

	public bool IsProviderEnable
	{
		get {return isProviderEnable;}
		set {isProviderEnable = value;}
	}
	
	public bool IsCached
	{
		// isCached starts true and is never changed in this class.
		get
		{
			return isCached;
		}
	}
}
