/*
 * Shows a fullscreen ad drawn with Unity's immediate-mode GUI from one of three bundled image
 * sets, with a close cross in the top-right corner. It borrows the RevMob instance of an
 * IOSRevmobProvider for popups and for opening the ad link. Initialize computes the image crop and
 * the cross rectangle once from the current screen size. ShowAd only raises flags; OnGUI then
 * loads the textures lazily, draws them on every GUI pass and handles the taps. Touches are
 * disabled through DisableAllTouchesEvent when the ad opens, and every close path re-enables them
 * and raises EndOfAdEvent.
 */
using System;
using UnityEngine;

public class IOSFastRevmobProvider : MonoBehaviour, IAdsProvider, IKillShowedAd {
	
    /// <summary>
    /// Set to true when an ad is shown and again on every close path; nothing in this class sets it
    /// back to false, so IsAdShowed stays true after the first show.
    /// </summary>
    private bool isAdShow ;
    private bool isBannerShow;
    private GUISkin skin;
	
	private RevMobBanner banner;
	private RevMob revmob;
	private Texture2D RevMobTex;
	private Texture2D RevMobCross;
	private bool showAd = false;
	private Rect TexCords;
	private Rect CrossPos;
	
	private bool isProviderEnable = true;
	private Texture2D[] Tex = new Texture2D [3];
	private Texture2D[] TexCross = new Texture2D [3];
	private bool isCached = true;
	
	public event AdAction DisableAllTouchesEvent;
	public event AdAction EnableAllTouchesEvent;
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	

	void OnDisableAllTouches(){
		if (DisableAllTouchesEvent!=null)
			DisableAllTouchesEvent();
	}
    void OnEnableAllTouches(){
        if (EnableAllTouchesEvent!=null)
            EnableAllTouchesEvent();
    }
    void OnFalseBackFromBackground(){
        if (FalseBackFromBackgroundEvent!=null)
            FalseBackFromBackgroundEvent();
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

	#region IAdsProvider implementation
	
	public void Initialize (Transform parent, string[] ids)
	{
		if (Logger.DEBUG) Logger.Log("Start Fast Revmob Initialization");
		if (parent!=null)
			transform.parent = parent;
		
		if (Application.isEditor == false)
		{
			IOSRevmobProvider iosRevmob;
            IOSRevmobProvider[] revmobProviders;

            // Takes the first IOSRevmobProvider found, so that provider must already be
            // initialized or GetRevMobInstance hands back null and popups and link opening stay
            // off; in the editor revmob always stays null.
            revmobProviders = (IOSRevmobProvider[]) FindObjectsOfType(typeof(IOSRevmobProvider));

            if(revmobProviders.Length > 0)
            {
                iosRevmob = revmobProviders[0];
                this.revmob = iosRevmob.GetRevMobInstance();
            }
            else
            {
                if (Logger.DEBUG) Logger.Log("WARNING!!! There is no revmobProvider on scene create one before init FastRevMob");
            }
		}
		
		
		// Layout depends on the screen size at this moment; a later resolution or orientation
		// change is not picked up.
		SetTexCords();
        SetCrossPos();

        skin = (GUISkin) Resources.Load("PluginManager/ValvitixRevMob/RevMobGUISkin");

        if (Logger.DEBUG) Logger.Log("Finish Fast Revmob Initialization");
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
		ShowAd (AdType.fullscreen);
        return true;
	}
	
	public bool ShowAd (AdType type)
	{
		// A fullscreen show only sets flags; drawing and touch handling happen in OnGUI on the
		// following GUI passes.
		if (type == AdType.fullscreen)
		{
			if (Logger.DEBUG) Logger.Log("Show Fast RevMob");
			OnDisableAllTouches();
			showAd = true;
			isAdShow=true;
			return true;
		}
		else if (type == AdType.small && revmob != null)
		{
            revmob.ShowPopup();
            isAdShow = true;
			return true;
		}
        return false;
	}
	
	
	/// <summary>
	/// Picks a centered texture crop. When both sides are between 512 and 1024, each side is its
	/// size over 1024: 800x600 gives x 0.78 and y 0.59, offset 0.11 and 0.21. Otherwise the longer
	/// side takes the full image and the shorter uses the aspect ratio, floored at 0.5: 2048x1536
	/// gives y 0.75, x 1 and offset 0.125, while 2000x800 gives 0.4, raised to 0.5.
	/// </summary>
	private void SetTexCords()
	{
		float x,y;
		
		if (Screen.width>=512 && Screen.height>=512 && Screen.width<=1024 && Screen.height<=1024)
		{
			x = ((float)(Screen.width))/1024;
			y = ((float)(Screen.height))/1024;
		}
		else
		{
			if (Screen.width>Screen.height)
			{
				y = ((float)(Screen.height))/((float)(Screen.width));
                if (y < 0.5f) y = 0.5f;
				x = 1;
			}
			else 
			{
				x = ((float)(Screen.width))/((float)(Screen.height));
                if (x < 0.5f) x = 0.5f;
				y = 1;
			}
		}
		
		float OX = (1-x)/2;
		float OY = (1-y)/2;
		
		TexCords = new Rect(OX,OY,x,y);
	}
	/// <summary>
	/// The cross is a square whose side is the smaller of (20% of the smaller screen side minus 20)
	/// and maxR, centered in the top-right fifth below a 20-pixel margin. For 1024x768 the side is
	/// 64, PosX = 819.2 + (204-20-64)/2 = 879.2 and PosY = 20 + (153-20-64)/2 = 54.5, with the
	/// divisions by 5 truncated as integers.
	/// </summary>
	private void SetCrossPos()
	{
		float PosX,PosY,R,w,h;
		float maxR = 64;
        
		if (Screen.width>1024 && Screen.height>1024)
			maxR = 128;
		
		w = Screen.width*0.2f;
		h = Screen.height*0.2f;
		
        w = w - 20;
        h = h - 20;
		
		if (w<h)
		{
            if (w < maxR) h = w;
            else {w = maxR;h = maxR;}
		}
		else
		{
            if (h < maxR) w = h;
            else {w = maxR;h = maxR;}
		}
		
		PosX = (Screen.width * 0.8f) + ((Screen.width/5) - 20 - w)/2;
		PosY = 20 + ((Screen.height/5) - 20 - h)/2;
        
		CrossPos = new Rect(PosX,PosY,w,h);
	}
	
	private void LoadCross()
	{
		RevMobCross = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/cross");
	}
    /// <summary>
    /// All three variants are loaded only when a slot is empty, then one is picked at random: a
    /// value below 0.33 gives index 1, below 0.66 index 2, otherwise 0. Image and cross always
    /// share the index.
    /// </summary>
    private void LoadAd()
	{
		if (Tex[1] == null || Tex[0] == null || Tex[2] == null)
		{
			Tex[0] = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/revmob_" + 1);
			Tex[1] = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/revmob_" + 2);
			Tex[2] = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/revmob_" + 3);

			TexCross[0] = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/cross_" + 1);
			TexCross[1] = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/cross_" + 2);
			TexCross[2] = (Texture2D) Resources.Load("PluginManager/ValvitixRevMob/cross_" + 3);
			
		}
			
		int index = 0;
        float randomValue = UnityEngine.Random.value;
        if (randomValue < 0.33f) index = 1;
        else if (randomValue < 0.66f) index = 2;
        
        RevMobTex = Tex[index];
		RevMobCross = TexCross[index];									
	}
	private void ClearTex()
	{
		RevMobTex = null;
	}
	
	
	void OnGUI()
	{
		if (showAd)
		{
			GUI.skin = skin;
			
			if (RevMobCross == null)
			{
				LoadCross();
			}
			if (RevMobTex == null)
			{
				LoadAd();
			}
			GUI.DrawTextureWithTexCoords(new Rect(0,0,Screen.width,Screen.height),RevMobTex,TexCords);	
			
			GUI.DrawTexture(CrossPos, RevMobCross);
			
			// The cross button is tested before the full-screen button that covers it; both have
			// empty labels and take their look from the loaded skin.
			if (GUI.Button(CrossPos,string.Empty))
			{
				isAdShow=true;
				showAd = false;
				ClearTex();
				OnEnableAllTouches();
				OnEndOfAd();
			}
			
			if (GUI.Button(new Rect(Screen.width*0.0f,Screen.height*0.0f,Screen.width*1.0f,Screen.height*1.0f),string.Empty))
			{
				// The cross handler clears showAd first, so this check keeps a cross tap from also
				// counting as a tap on the ad in the same pass.
				if (showAd)
				{			
					isAdShow=true;
					showAd = false;
					OnFalseBackFromBackground();
					ClearTex();
					OnEndOfAd();
					OnEnableAllTouches();
					// A tap on the ad opens the RevMob link only when a RevMob instance exists and
					// the RevMob_id local parameter is non-empty; otherwise the tap just closes
					// the ad.
					if (revmob != null && PluginManager.GetLocalParameter("RevMob_id") != string.Empty)
					{
						revmob.OpenAdLink();
					}
				}
			}
			
			GUI.skin = null;
		}
		
		
	}
	
	/// <summary>
	/// The end of "more games" is reported right after the link opens, not when the player comes
	/// back. Without a RevMob instance nothing opens and false is returned.
	/// </summary>
	public bool ShowMoreGames ()
	{
        if (revmob == null)
            return false;
        revmob.OpenAdLink();
        OnFalseBackFromBackground();
        OnEndOfMoreGames();
        return true;
	}
	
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

	#region IKillShowedAd implementation
		
	public void KillShowedAd ()
	{
        // Closes the drawn ad the same way as the cross button does.
        isAdShow = true;
        showAd = false;
        ClearTex();
        OnEnableAllTouches();
        OnEndOfAd();
	}
	
	#endregion

	#endregion
}
