/*
 * Adapts the cross-promo mechanism singleton and a CrossPromoAdsManager to the provider interfaces
 * for interstitials, banners and reward videos. InitializeOnStart must run before any other call:
 * it creates the manager, starts or reuses the mechanism and subscribes the private handlers.
 * Requests go to the mechanism under the "DEFAULT" location. Callbacks update the shown flags,
 * re-cache the interstitial and re-raise this provider's events, some of them deferred to the end
 * of the frame. A counter pairs touch disables with enables.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRANODEX.Utils;
using System;

public class PMCrossPromoProvider : MonoBehaviour, IProvider, IAdsProvider, ITouchesDisablingPossible, ICachedInterstitial, IBannerProvider, IVideoAds, IVideoTracking
{
	#region IPMProvider implementation
	private bool isProviderEnable = true;
	public bool IsProviderEnable {
		get { return isProviderEnable; }
		set { isProviderEnable=value; }
	}
	#endregion
	private bool isAdShow=false;
	private string screenURL;
	private string videoURL;
	private int videoDuration;
	private int videoExitTime;
	private string lastVideoVariant;
	
	protected PMCrossPromoMechanism crossPromoMechanism;
	
	void OnFalseBackFromBackground(){
		if(FalseBackFromBackgroundEvent != null)
			FalseBackFromBackgroundEvent();
	}
	
	// ------------------ACTIONs and EVENTs--------------
	// --- TOUCED EVENTS ---
	//actions
	public event AdAction TouchesEnableEvent;
	public event AdAction TouchesDisableEvent;
	
	/// <summary>
	/// Enables are ignored at zero, so surplus enables from several handlers cannot push the count
	/// negative. After two disables, the first enable leaves 1 and stays silent, and the second
	/// reaches 0 and raises TouchesEnableEvent.
	/// </summary>
	private int touchesSemafor=0;		//it disable touches when > 0
	
	//function
	void OnTouchesEnable(){
		if(touchesSemafor>0){
			touchesSemafor--;
			if(touchesSemafor == 0 && TouchesEnableEvent != null)
				TouchesEnableEvent.Invoke();
		}
	}
	
	/// <summary>
	/// TouchesDisableEvent is raised on every increment, not only on the first one.
	/// </summary>
	void OnTouchesDisable(){
		touchesSemafor++;
		if(TouchesDisableEvent != null)
		TouchesDisableEvent.Invoke();
	}
	
	/// <summary>
	/// Re-caching with "auto" after each finish or fail keeps an interstitial ready for the next
	/// ShowAd.
	/// </summary>
	void OnInterstitialFinnished(string location){
		isAdShow=false;
		StartCoroutine(WaitBeforeEndOfAd());
		if(!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
			crossPromoMechanism.CacheInterstitial("DEFAULT","auto");
	}
	
	void OnInterstitialFail(string location){
		isAdShow=false;
		StartCoroutine(WaitBeforeFail());
		if(!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
			crossPromoMechanism.CacheInterstitial("DEFAULT","auto");
	}
	
	private string videoAdAppId;
	void OnVideoCacheSucces(string appId){
		// This app id is later used for display and click tracking and as the store link on a
		// click.
		videoAdAppId = appId;
		VideoCachedSuccessfulHandler();
	}
	
	void OnCrossPromoInitSuccess(){
		// The handler unsubscribes itself, so only the first init success triggers the initial
		// cache.
		crossPromoMechanism.CrossPromoInitSuccessEvent -= OnCrossPromoInitSuccess;
		if(!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
			crossPromoMechanism.CacheInterstitial("DEFAULT","auto");
	}
	
	void OnInterstitialCacheFinnished(string location){
	}
	
	void OnInterstitialCacheFail(string location){
	}
	
	#region IPMInit implementation
	public void InitializeOnStart(Transform parent)
	{
		if(PMLogger.DEBUG) PMLogger.Log("Start BRANODEX Cross Promo Provider Initialization");
		if(parent != null)
			transform.parent=parent;
		
		GameObject adsManagerObject=new GameObject("CrossPromoAdsManager");
		CrossPromoAdsManager adsManager=adsManagerObject.AddComponent<CrossPromoAdsManager>();
		adsManagerObject.transform.parent=parent;
				
		// An existing mechanism is reused; a new one is started under this provider's transform
		// only when none exists.
		if(!PMCrossPromoMechanism.ExistsInstance)
			PMCrossPromoMechanism.StartCrossPromoMechanism((transform));
		crossPromoMechanism=PMCrossPromoMechanism.Instance;
		
		crossPromoMechanism.TouchesDisableEvent += new AdAction(OnTouchesDisable);
		crossPromoMechanism.InterstitialFailEvent += new AdAction<string>(OnInterstitialFail);
		crossPromoMechanism.InterstitialFinnishedEvent += new AdAction<string>(OnInterstitialFinnished);

		crossPromoMechanism.VideoCacheSucces += new AdActionString(OnVideoCacheSucces);

		crossPromoMechanism.BannerFailEvent += new AdAction<string>(OnBannerIsNotShown);
		// Both a banner failure and a banner finish are reported as "not shown".
		crossPromoMechanism.BannerFinnishedEvent += new AdAction<string>(OnBannerIsNotShown);
		crossPromoMechanism.BannerClickedEvent += new AdAction<string>(OnClickBanner);
		crossPromoMechanism.BannerHideEvent += new AdAction<string>(OnBannerHide);
		crossPromoMechanism.CrossPromoInitSuccessEvent += new AdAction(OnCrossPromoInitSuccess);

		adsManager.CrossPromoAdsManagerVideoClickEvent += new AdAction(VideoClickHandler);
		adsManager.CrossPromoAdsManagerVideoCanceledEvent += new AdAction(StreamingCanceled);
		adsManager.CrossPromoAdsManagerVideoCloseEvent += new AdAction(VideoClose);
		adsManager.CrossPromoAdsManagerVideoSuccessEvent += new AdAction(VideoWatchedSuccesHandler);
		adsManager.CrossPromoAdsManagerVideoFailEvent += new AdAction(StreamingFailed);

		if(PMLogger.DEBUG) PMLogger.Log("End BRANODEX Cross Promo Provider Initialization");
	}
	
	public void Initialize(Transform parent,string[] ids)
	{
		if(PMLogger.DEBUG) PMLogger.Log("There is NO BRANODEX Cross Promo Provider Initialization in this method");
	}

	#endregion
	#region IPMAds IMPLEMENTATION
	//ACTIONs
	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdAction EndOfMoreGamesEvent;
	public event AdAction FalseBackFromBackgroundEvent;
		
	//EVENTs
	void OnEndOfAd(){
		if(EndOfAdEvent != null)
				EndOfAdEvent();
	}
	
	void OnAdFail(){
		if(AdFailEvent != null)
				AdFailEvent();
	}
	
	void OnEndOfMoreGames(){
		if(EndOfMoreGamesEvent != null)
				EndOfMoreGamesEvent();
	}
		
	// ------------ METHODS ----------------
	public bool ShowAd(string variant){		
		// The variant is ignored and true is always returned. isAdShow is cleared later by the
		// finish or fail callback.
		isAdShow=true;
		crossPromoMechanism.ShowInterstitial("DEFAULT", false);
		return true;
	}
	
		
	public bool ShowMoreGames(string variant){
		return false;
	}
	
	/// <summary>
	/// This always returns false; the real cache state comes from IsInterstitialCached.
	/// </summary>
	public bool IsCached{
		get{return false;}
	}
	
	public bool IsAdShowed{
		get{return isAdShow;}
	}
	#endregion

	#region ICachedInterstitials implementation
	public void CacheInterstitial (string variant)
	{
		if(!crossPromoMechanism.IsCachedInterstitial("DEFAULT"))
			crossPromoMechanism.CacheInterstitial("DEFAULT",variant);
	}
	
	public bool IsInterstitialCached ()
	{
		if(crossPromoMechanism.IsCachedInterstitial("DEFAULT")){
			return true;
		}
		return false;
	}
	#endregion

	#region DELEGATES FOR INVOKE ENDING EVENTS
	IEnumerator WaitBeforeFail(){
		yield return new WaitForEndOfFrame();
		// Touches are re-enabled before AdFailEvent is raised, both at the end of the frame.
		OnTouchesEnable();
			OnAdFail();
	}
	
	IEnumerator WaitBeforeEndOfAd(){
		yield return new WaitForEndOfFrame();
		OnTouchesEnable();
			OnEndOfAd();
	}
	#endregion

	#region IBANNERS IMPLEMETATION
	public event AdActionString ClickOnBannerEvent;
	public event AdAction BannerHideEvent;
	public event AdAction BannerIsNotShownEvent;
	
	void OnClickBanner(string location){	
		if(ClickOnBannerEvent != null) ClickOnBannerEvent("CP");
	}
	
	void OnBannerHide(string location){
		isBannerShowed=false;
		// The deferred event is scheduled only if a subscriber exists when the hide arrives.
		if(BannerHideEvent != null)
			StartCoroutine(WaitBeforeBannerHide());
	}
	
	void OnBannerIsNotShown(string location){
		isBannerShowed=false;
		if(BannerIsNotShownEvent != null)
			StartCoroutine(WaitBeforeBannerFail());
	}
	
	public bool ShowBanner(BannerPosition bannerPosition){
		isBannerShowed=true;
        crossPromoMechanism.ShowBanner("DEFAULT");
		return true;
	}
	
	public bool HideBanner(){
		// The mechanism is told to hide only when a banner is up. The flag itself is cleared later
		// by the OnBannerHide callback.
		if(isBannerShowed){
			crossPromoMechanism.HideBanner();
		}
		return true;
	}
	
	private bool isBannerShowed=false;
	public bool IsBannerShowed{
		get{return isBannerShowed;}
	}
	
	private bool isBannerEnable=true;
	public bool IsBannerEnable{
		get { return isBannerEnable; }
		set { isBannerEnable=value; }
	}
	#endregion

	#region IVIDEO ADS implementation
	//ACTIONs
	// ------------------------------------------
	//          VIDEO ADS
	// ------------------------------------------
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction VideoWatchingCaneceledEvent;
	
	private bool isVideoEnable=true;
	public bool IsVideoEnable{
		get { return isVideoEnable; }
		set { isVideoEnable=value; }
	}
	
	public PMVideoAvailability Availability{get{ return PMVideoAvailability.after_cache;}}
	
	private bool isVideoAvailable=false;
	public bool IsVideoAvailable(){
		return isVideoAvailable;
	}
	
	private bool isVideoOnScreen=false;
	
	public void CacheVideo (string variant)
	{
		// A parameter of "FALSE", in any case, turns off cross-promo videos and reports a cache
		// failure at once.
		if(PluginManager.GetParameter("PM_CROSS_PROMO_VIDEOS").ToUpper()=="FALSE")
		{
			VideoCachedFailHandler();
			return;
		}
		crossPromoMechanism.CacheVideo("DEFAULT",variant);
	}
	
	/// <summary>
	/// Shows the video ad with the given variant.
	/// </summary>
	/// <param name='variant'>Variant.</param>
	public void ShowVideoForCoin(string variant)
	{
		if(PMLogger.DEBUG) PMLogger.Log("PMCrossPromoProvider : show video");
		if(FalseBackFromBackgroundEvent != null)
		FalseBackFromBackgroundEvent();
		
		// A second show while a video is on screen is reported as a cache failure rather than
		// overlapping it. Clearing isVideoAvailable requires a new successful cache before the
		// next show.
		if(!isVideoOnScreen)
		{
			isVideoOnScreen=true;
			isVideoAvailable=false;
			lastVideoVariant = variant;
			PMAdTracker.instance.TrackDisplay("AA",PMAdType.video,videoAdAppId,variant,string.Empty);
			VideoDisplayHandler();
			// This disable is balanced by the OnTouchesEnable in the success, cancel or failure
			// handler.
			OnTouchesDisable();
            crossPromoMechanism.ShowVideoForCoin(variant);
		}
		else
		{
			VideoCachedFailHandler();
		}
	}
	
	//--------- VIDEO TRACKING ------------------------
	public event AdActionDoubleString GetVideoRequestEvent;
	public event AdActionString VideoCachedSuccessfulEvent;
	public event AdActionString VideoCachedFailEvent;
	public event AdActionString VideoClickEvent;
	public event AdActionString VideoDisplayEvent;
	
	void VideoCachedSuccessfulHandler(){
		PMLogger.Log("BRANODEX Cross Promo video load succes");
		// Availability is set here and cleared only when a video is shown.
		isVideoAvailable=true;
		if(VideoCachedSuccessfulEvent != null)
			VideoCachedSuccessfulEvent("AA");
	}
	
	void VideoCachedFailHandler(){
		PMLogger.Log("BRANODEX Cross Promo video load fail");
		if(VideoCachedFailEvent != null)
			VideoCachedFailEvent("AA");
	}
	
	void VideoDisplayHandler(){
		PMLogger.Log("BRANODEX Cross Promo video display");
		if(VideoDisplayEvent != null)
			VideoDisplayEvent("AA");
	}
	
	void VideoWatchedSuccesHandler(){
		// The isVideoOnScreen guard makes sure the reward of 1 is raised at most once per show,
		// even when a click and a close both arrive. While the first-interstitial mode is on, the
		// mechanism is notified instead and no reward event is raised.
		if(isVideoOnScreen)
		{
			isVideoOnScreen=false;
			if(!PMCrossPromoMechanism.FirstInterstitialOn){
				if(VideoWatchedWithSuccessEvent != null)
					VideoWatchedWithSuccessEvent(1);
			} else {
				PMCrossPromoMechanism.FirstVideoWatched();
			}
		}
		OnTouchesEnable();
	}
	
	void VideoClickHandler(){
		if(PMLogger.DEBUG) PMLogger.Log("PMCrossPromoProvider :: VideoClickHandler");
		// These defaults cover a click that arrives without a cached or shown video; they fall
		// back to the mechanism's first video app and the "START" variant.
		if(videoAdAppId == null)
			videoAdAppId = PMCrossPromoMechanism.firstVideoAppId;
		if(lastVideoVariant == null)
			lastVideoVariant = "START";
		
		PMAdTracker.instance.TrackClick("AA", PMAdType.video, videoAdAppId, lastVideoVariant, string.Empty);
		PluginManager.DisplayAppInStore(videoAdAppId, "crosspromo_video", PluginManager.GetLocalParameter("appId"));
		
		if(VideoClickEvent != null)
			VideoClickEvent("AA");
			
		// A click counts as finishing the video, so it also settles the reward and the touch
		// state.
		VideoWatchedSuccesHandler();
	}
	
	void VideoClose(){
		if(PMLogger.DEBUG) PMLogger.Log("PMCrossPromoProvider :: VideoClose");
		VideoWatchedSuccesHandler();
	}
	
	void StreamingCanceled(){
		if(PMLogger.DEBUG) PMLogger.Log("PMCrossPromoProvider :: StreamingCanceled");
		if(isVideoOnScreen)
		{
			isVideoOnScreen=false;
			// Cancelling in first-interstitial mode reports to the mechanism instead of raising
			// the cancel event, as the success path does.
			if(!PMCrossPromoMechanism.FirstInterstitialOn){
				if(VideoWatchingCaneceledEvent != null)
					VideoWatchingCaneceledEvent();
			} else {
				PMCrossPromoMechanism.FirstVideoWatched();
			}
		}
		OnTouchesEnable();
	}
	
	void StreamingFailed(){
		if(PMLogger.DEBUG) PMLogger.Log("PMCrossPromoProvider :: StreamingFailed");
		if(isVideoOnScreen)
		{
			isVideoOnScreen=false;
			if(FailWhileWathchingVideoEvent != null)
				FailWhileWathchingVideoEvent();
		}
		OnTouchesEnable();
	}
			
	IEnumerator WaitBeforeBannerFail(){
		yield return new WaitForEndOfFrame();
		BannerIsNotShownEvent();
	}
	
	IEnumerator WaitBeforeBannerHide(){
		yield return new WaitForEndOfFrame();
		BannerHideEvent();
	}
	
	#endregion

    #region AUTO VIDEO SETTINGS
    /// <summary>
    /// These values are stored for automatic video playback.
    /// </summary>
    public void SetData(string screenURL, string videoURL, int videoDuration, int videoExitTime)
    {
        this.screenURL = screenURL;
        this.videoURL = videoURL;
        this.videoDuration = videoDuration;
        this.videoExitTime = videoExitTime;
    }
    #endregion
}
