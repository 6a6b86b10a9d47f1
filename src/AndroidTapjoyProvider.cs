/*
 * Adapts the Android Tapjoy plugin to the game's offer-wall and rewarded-video interfaces by
 * turning plugin callbacks into the provider events declared below. Video runs through the
 * "video_unit" event. IsVideoAvailable or ShowVideoForCoin request it, the ready and fail
 * callbacks set videoAdContent, and showing it sets isVideoDisplayed. Rewards come from a chain of
 * callbacks: closing a view or calling GetOfferWallPoints asks for the point balance, the balance
 * is spent in full, and the spend result raises the reward or failure event. The flags
 * isOfferWallDisplayed, spendOfferWall and spendVideoAd, checked in that order, decide which
 * outcome each callback reports, and Initialize must run first to wire the callbacks.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AndroidTapjoyProvider : MonoBehaviour, IOfferWallProvider, IProvider, IVideoAds
{
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdAction ProviderMakePauseEvent;
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdAction VideoWatchingCaneceledEvent;
	public event AdActionInt EndOfOfferWallEvent;
	public event AdAction FailWhileOfferWallEvent;
	public event AdAction<int,string> GetOfferWallPointsEvent;
	public event AdAction FailToGetOfferWallPointsEvent;

	/// <summary>
	/// True once a "video_unit" request has reported ready content, and cleared when that request
	/// fails or the shown content disappears.
	/// </summary>
	private bool videoAdContent = false;
	/// <summary>
	/// Set while a "video_unit" request is outstanding, so IsVideoAvailable does not send a second
	/// one, and ContentIsReady and SendEventFailed act only on a request made here.
	/// </summary>
	private bool whileCacheVideo = false;
	private TapjoyPlugin tapjoyPlugin;
	private bool isOfferWallDisplayed = false;
	private bool isVideoDisplayed = false;
	private bool spendOfferWall = false;
	private bool spendVideoAd = false;
	/// <summary>
	/// The balance read by HandleGetTapPointsSucceeded and spent in full, which is reported later
	/// as the reward once the spend succeeds.
	/// </summary>
	private int spendPoints = 0;
	private Dictionary<string, object> connectFlags = new Dictionary<string, object>();
	private bool isProviderEnable = true;
	/// <summary>
	/// Throttle state for IsCheckedRecently: adTimeDelay is the window length in seconds, measured
	/// with Time.time from adTimeCounterStart.
	/// </summary>
	private bool videoRecentlyChecked = false;
	private float adTimeCounterStart = 0f;
	private float adTimeDelay = 0.5f;
	private float currentTime = 0f;

	private void OnFalseBackFromBackground()
	{
		if (FalseBackFromBackgroundEvent != null) {
			FalseBackFromBackgroundEvent();
		}
	}

	public void SendEventSucceeded(string eventName)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: SendEventSucceeded for event: " + eventName);
		}
		if (eventName == "video_unit") {
		}
	}

	/// <summary>
	/// Marks the video ready whether or not a request is pending, and ends any cache in progress.
	/// </summary>
	public void VideoIsReady(){
		if (Logger.DEBUG) {
			Logger.Log("Tapjoy VideoIsReady");
		}
		videoAdContent = true;
		whileCacheVideo =false;
	}

	public void ContentIsReady(string eventName)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: ContentIsReady for event:  " + eventName);
		}
		// Only a pending request for "video_unit" changes state, and other event names are just
		// logged.
		if (whileCacheVideo && eventName == "video_unit") {
			videoAdContent = true;
			whileCacheVideo = false;
		}
	}

	public void SendEventFailed(string eventName)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: SendEventFailed for event: " + eventName);
		}
		if (whileCacheVideo && eventName == "video_unit") {
			videoAdContent = false;
			whileCacheVideo = false;
		}
	}

	public void ContentDidAppear(TapjoyEvent tapjoyEvent)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: ContentDidAppear for event: " + tapjoyEvent.GetName());
		}
	}

	/// <summary>
	/// Once content is dismissed, the shown video is used up, so state is reset and a fresh
	/// "video_unit" request starts caching the next one.
	/// </summary>
	public void ContentDidDisappear(TapjoyEvent tapjoyEvent)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: ContentDidDisappear for event: " + tapjoyEvent.GetName());
		}
		whileCacheVideo = true;
		videoAdContent = false;
		TapjoyAndroid.sendEvent("video_unit");
	}

	public void DidRequestAction(TapjoyEvent tapjoyEvent, TapjoyEventRequest request)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: DidRequestAction type:" + request.type + ", identifier:" + request.identifier + ", quantity:" + request.quantity);
		}
		// Completes the request at once without acting on its type, identifier or quantity.
		request.EventRequestCompleted();
	}

	public void HandleVideoAdStarted()
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleVideoAdStarted");
		}
	}

	public void HandleVideoAdFailed(string error)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleVideoAdFailed");
		}
		// Video errors are ignored while the offer wall is up, so an offer-wall session never
		// raises a video failure.
		if (!isOfferWallDisplayed)
		{
			isVideoDisplayed = false;
			OnFailWhileWathchingVideo();
		}
	}

	public void HandleVideoAdCompleted()
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleVideoAdCompleted");
		}
	}

	private void HandleGetTapPointsSucceeded(int points)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleGetTapPointsSucceeded: " + points);
		}
		// The balance is spent in full only when a flow is waiting for it, and an unsolicited
		// balance update leaves spendPoints unchanged. Example: a balance of 30 leads to
		// SpendTapPoints(30) and spendPoints = 30, and HandleSpendTapPointsSucceeded later reports
		// 30.
		if (isOfferWallDisplayed || spendOfferWall || spendVideoAd) {
			TapjoyPlugin.SpendTapPoints(points);
			spendPoints = points;
		}
	}

	public void HandleGetTapPointsFailed(string error)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleGetTapPointsFailed");
		}
		// Same priority as the spend handlers: an open offer wall reports a wall failure, a points
		// query reports a points failure, and a video reward ends without an event.
		if (isOfferWallDisplayed) {
			spendOfferWall = false;
			isOfferWallDisplayed = false;
			OnFailWhileOfferWall();
		} else if (spendOfferWall) {
			spendOfferWall = false;
			isOfferWallDisplayed = false;
			OnFailToGetOfferWallPoints();
		} else if (spendVideoAd) {
			spendVideoAd = false;
		}
	}

	public void HandleSpendTapPointsSucceeded(string points)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleSpendTapPointsSucceeded: " + points);
		}
		// Reports the amount fetched before spending, not the string the plugin returns. The flags
		// are cleared so that a later balance update is not spent on behalf of this flow.
		if (isOfferWallDisplayed) {
			spendOfferWall = false;
			isOfferWallDisplayed = false;
			OnEndOfOfferWall(spendPoints);
		} else if (spendOfferWall) {
			spendOfferWall = false;
			isOfferWallDisplayed = false;
			OnGetOfferWallPoints(spendPoints, "TJ");
		} else if (spendVideoAd) {
			spendVideoAd = false;
		}
	}

	public void HandleSpendTapPointsFailed(string error)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleSpendTapPointsFailed");
		}
		if (isOfferWallDisplayed) {
			spendOfferWall = false;
			isOfferWallDisplayed = false;
			OnFailWhileOfferWall();
		} else if (spendOfferWall) {
			spendOfferWall = false;
			isOfferWallDisplayed = false;
			OnFailToGetOfferWallPoints();
		} else if (spendVideoAd) {
			spendVideoAd = false;
		}
	}

	public void HandleAwardTapPointsSucceeded(string status)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleAwardTapPointsSucceeded");
		}
	}

	public void HandleAwardTapPointsFailed(string error)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleAwardTapPointsFailed");
		}
	}

	public void HandleTapPointsEarned(string points)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: CurrencyEarned: " + points);
		}
	}

	/// <summary>
	/// Wired to contentDidDisappearEvent, and the offer wall is checked first. Both branches ask
	/// for the balance, whose callbacks finish the reward. The video branch raises success with 1
	/// right away, before the balance is read or spent.
	/// </summary>
	public void HandleViewClosed(string viewType)
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleViewClosed " + viewType);
		}
		if (isOfferWallDisplayed) {
			spendOfferWall = true;
			TapjoyAndroid.getTapPoints();
		} else if (isVideoDisplayed) {
			isVideoDisplayed = false;
			spendVideoAd = true;
			TapjoyAndroid.getTapPoints();
			OnVideoWatchedWithSuccess(1);
		}
	}

	public void HandleShowOffers()
	{
		if (Logger.DEBUG) {
			Logger.Log("C#: HandleShowOffers");
		}
	}

	public void HandleShowOffersFailed(string error)
	{
		// A failed offer-wall display ends the session before any balance is read.
		isOfferWallDisplayed = false;
		OnFailWhileOfferWall();
	}

	public void Initialize(Transform parent, string[] ids)
	{
		if (parent != null) {
			transform.parent = parent;
		}

		if (Logger.DEBUG) {
			Logger.Log("[PM] [TJ] START TAPJOY INITIALIZE");
		}

		// These are static events, so each call adds the handlers again, and a second Initialize
		// would run every handler twice.
		TapjoyAndroidManager.getUpdatePointsEvent                += HandleGetTapPointsSucceeded;
		TapjoyAndroidManager.getUpdatePointsFailedEvent          += HandleGetTapPointsFailed;
		TapjoyAndroidManager.getSpendPointsResponseEvent         += HandleSpendTapPointsSucceeded;
		TapjoyAndroidManager.getSpendPointsResponseFailedEvent   += HandleSpendTapPointsFailed;
		TapjoyAndroidManager.getAwardPointsResponseEvent         += HandleAwardTapPointsSucceeded;
		TapjoyAndroidManager.getAwardPointsResponseFailedEvent   += HandleAwardTapPointsFailed;
		TapjoyAndroidManager.earnedTapPointsEvent                += HandleTapPointsEarned;
		TapjoyAndroidManager.videoReadyEvent 					 += VideoIsReady;
		TapjoyAndroidManager.videoErrorEvent 					 += HandleVideoAdFailed;
		TapjoyAndroidManager.videoCompleteEvent 				 += HandleVideoAdCompleted;

		TapjoyAndroidManager.contentDidDisappearEvent            += HandleViewClosed;
		TapjoyAndroidManager.displayAdResponseSucceededEvent     += HandleShowOffers;
		TapjoyAndroidManager.displayAdResponseFailedEvent        += HandleShowOffersFailed;
		TapjoyAndroidManager.sendEventCompletedEvent             += SendEventSucceeded;
		TapjoyAndroidManager.sendEventFailEvent                  += SendEventFailed;
		TapjoyAndroidManager.contentIsReadyEvent                 += ContentIsReady;

		// ids needs at least two entries, which are passed in order to TapjoyAndroid.init.
		TapjoyAndroid.init(ids[0], ids[1]);

		if (Logger.DEBUG) {
			Logger.Log("[PM] [TJ] STOP TAPJOY INITIALIZE");
		}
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

	private void CacheVideo()
	{

		if (Logger.DEBUG) {
			Logger.Log("TapJoy CacheVideo");
		}
		whileCacheVideo = true;
		TapjoyAndroid.sendEvent("video_unit");

	}

	private void OnVideoWatchingCaneceled()
	{
		if (VideoWatchingCaneceledEvent != null) {
			VideoWatchingCaneceledEvent();
		}
	}

	private void OnVideoWatchedWithSuccess(int points)
	{
		if (VideoWatchedWithSuccessEvent != null) {
			VideoWatchedWithSuccessEvent(points);
		}
	}

	private void OnFailWhileWathchingVideo()
	{
		if (FailWhileWathchingVideoEvent != null) {
			FailWhileWathchingVideoEvent();
		}
	}

	public PMVideoAvailability Availability
	{
		get
		{
			// Always after_cache, because whether a video exists is known only after
			// IsVideoAvailable has started caching.
			return PMVideoAvailability.after_cache;
		}
	}

	/// <summary>
	/// Allows one real check per adTimeDelay window. Example with a delay of 0.5: a call at 10.0
	/// opens the window and returns false, 10.3 returns true, 10.6 finds the window expired, clears
	/// the flag and returns false, and 10.7 opens a new window and returns false.
	/// </summary>
	private bool IsCheckedRecently(){
		Debug.Log("AndroidTapjoyProvider IsCheckedRecently");
		currentTime = Time.time;

		if (videoRecentlyChecked && adTimeCounterStart + adTimeDelay >= currentTime) {
			return true;
		} else if (!videoRecentlyChecked) {
			adTimeCounterStart = currentTime;
			videoRecentlyChecked = true;
			Debug.Log("1 IsCheckedRecently: false");
			return false;
		} else if (adTimeCounterStart + adTimeDelay < currentTime) {
			videoRecentlyChecked = false;
			Debug.Log("2 IsCheckedRecently: false");
			return false;
		}
		Debug.Log("3 IsCheckedRecently: true");
		return true;
	}


	/// <summary>
	/// Inside a throttle window the last known answer is returned and no caching starts. Otherwise
	/// a missing video starts a cache unless one is already pending, and this call still returns
	/// false, so only a later call can see the result.
	/// </summary>
	public bool IsVideoAvailable(){

		if (IsCheckedRecently()) {
			return videoAdContent;
		}
		if (Logger.DEBUG) {
			Logger.Log("TapJoy IsVideoAvailable videoAdContent: " + videoAdContent);
		}
		if (videoAdContent) {
			return true;
		} else {
			if (!whileCacheVideo) {
				CacheVideo();
			}
		}
		return false;

	}

	public void ShowVideoForCoin(){
		if (Logger.DEBUG) {
			Logger.Log("TapJoy ShowVideoForCoin videoAdContent: " + videoAdContent);
		}
		// Without ready content, this starts caching and reports failure one frame later through
		// WaitBeforeVideoFail, so the failure event reaches listeners after this call has
		// returned.
		if (videoAdContent) {
			isVideoDisplayed = true;
			TapjoyAndroid.showEventContent("video_unit");
		} else {
			CacheVideo();	
			StartCoroutine(WaitBeforeVideoFail());
		}
	}

	private void OnEndOfOfferWall(int points)
	{
		if (EndOfOfferWallEvent != null) {
			EndOfOfferWallEvent(points);
		}
	}

	private void OnFailWhileOfferWall()
	{
		if (FailWhileOfferWallEvent != null) {
			FailWhileOfferWallEvent();
		}
	}

	private void OnGetOfferWallPoints(int points, string tag)
	{
		if (GetOfferWallPointsEvent != null) {
			GetOfferWallPointsEvent(points, tag);
		}
	}

	private void OnFailToGetOfferWallPoints()
	{
		if (FailToGetOfferWallPointsEvent != null) {
			FailToGetOfferWallPointsEvent();
		}
	}

	public void ShowOfferWall()
	{
		if (Logger.DEBUG) {
			Logger.Log("TapJoy ShowOfferWall");
		}
		// Set before showing, so that HandleViewClosed and the point callbacks send the outcome to
		// the end-of-wall events.
		isOfferWallDisplayed = true;
		TapjoyAndroid.showOffers();
	}

	public void GetOfferWallPoints()
	{
		if (Logger.DEBUG) {
			Logger.Log("TapJoy GetOfferWallPoints");
		}
		// Clearing the display flag sends the balance callbacks to GetOfferWallPointsEvent or
		// FailToGetOfferWallPointsEvent instead of the end-of-wall events.
		isOfferWallDisplayed = false;
		spendOfferWall = true;
		TapjoyAndroid.getTapPoints();
	}

	IEnumerator WaitBeforeVideoFail()
	{
		if (Logger.DEBUG) {
			Logger.Log("TapJoy WaitBeforeVideoFail");
		}
		yield return new WaitForEndOfFrame();
		
		OnFailWhileWathchingVideo();
	}
}
