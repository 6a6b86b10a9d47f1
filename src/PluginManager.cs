/*
 * Static facade for the game's plugin calls and events. StartPluginManager finds the scene's
 * PluginManager object, or creates one, then creates a platform manager under it and initializes
 * it. Nearly every static call is forwarded to that platform manager, but only when it exists.
 * Before it starts, or once its object is destroyed, actions do nothing and queries return empty
 * text, null or false. The platform manager reports back through the internal On methods, which
 * raise the matching static events. LogEvent is the exception: it never touches the platform
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The plugin manager's facade: the scene object that the platform manager and the providers
/// hang under, and the static calls and events the game uses. StartPluginManager creates the
/// platform manager; every call goes to it.
/// </summary>
public class PluginManager : MonoBehaviour
{
	/// <summary>
	/// These events are static, so handlers stay subscribed across scenes until they remove
	/// themselves, as StoreManager does in OnDestroy.
	/// </summary>
	public static event AdAction PluginManagerIsReadyEvent;
	public static event AdActionString PurchaseInappSucesfullEvent;
	public static event AdActionString PurchaseInappFailEvent;
	public static event AdAction BackFromBackgroundEvent;
	public static event AdActionString PopupButtonClickEvent;
	public static event AdActionString PromptWithOneFieldFinishedEvent;
	public static event AdActionDoubleString PromptWithTwoFieldFinishedEvent;
	public static event AdAction PromptCancelledEvent;
	public static event AdAction EnableAllTouchesEvent;
	public static event AdAction DisableAllTouchesEvent;
	public static event AdAction StartRecordingVideoEvent;
	public static event AdAction StopRecordingVideoEvent;
	public static event AdActionString ThumbnailReadyAtFilePathEvent;
	public static event AdAction<Texture2D> ThumbnailLoadSuccessEvent;
	public static event AdAction ThumbnailLoadErrorEvent;

	/// <summary>
	/// Compares equal to null once its object is destroyed, and is then created again.
	/// </summary>
	private static PlatformPluginManager platform;

	public static void StartPluginManager()
	{
		// A second call does nothing while the platform object lives, so the scene keeps a single
		// platform manager.
		if (platform != null) return;
		// A PluginManager already placed in the scene is reused; only when none is found is a new
		// object made for it.
		PluginManager manager = (PluginManager)FindObjectOfType(typeof(PluginManager));
		if (manager == null) manager = new GameObject("PluginManager", typeof(PluginManager)).GetComponent<PluginManager>();
		// The platform manager is always the BlackBerry one here, and it is parented under the
		// facade's object before Initialize runs.
		platform = new GameObject("BlackBerryPluginManager", typeof(BlackBerryPluginManager)).GetComponent<BlackBerryPluginManager>();
		platform.transform.parent = manager.transform;
		platform.Initialize();
	}

	/// <summary>
	/// Both conditions are needed: a live platform that has not yet reported ready still gives
	/// false.
	/// </summary>
	public static bool IsPluginManagerReady { get { return platform != null && platform.IsReady; } }

	/// <summary>
	/// Empty when the local parameters have no such key.
	/// </summary>
	public static string GetLocalParameter(string key)
	{
		// Without a platform manager this gives empty text, so callers such as PluginManagerUtil
		// can call ToUpper on the result without a null check.
		return platform != null ? platform.GetLocalParameter(key) : string.Empty;
	}

	public static string GetLocalParameterKey(string value)
	{
		// Unlike the parameter lookups, this returns null rather than empty text when the plugin
		// manager has not started, so callers must check for null.
		return platform != null ? platform.GetLocalParameterKey(value) : null;
	}

	/// <summary>
	/// Empty when the remote configuration has no such key.
	/// </summary>
	public static string GetRemoteParameter(string key)
	{
		return platform != null ? platform.GetRemoteParameter(key) : string.Empty;
	}

	public static void RefreshConfig()
	{
		RefreshConfig(null);
	}

	public static void RefreshConfig(string url)
	{
		if (platform != null) platform.RefreshConfig(url);
	}

	public static void ShowAdIfPossible()
	{
		// Empty text is the variant sent when no particular ad variant is asked for.
		if (platform != null) platform.ShowAdWithVariant(string.Empty);
	}

	public static void ShowAdWithVariant(AdVariant variant)
	{
		// The variant goes as its enum name in upper case: a member named Pause would be sent as
		// "PAUSE".
		if (platform != null) platform.ShowAdWithVariant(variant.ToString().ToUpper());
	}

	public static void ShowBanner()
	{
		// A new BannerParameters with its default values is made for each call.
		if (platform != null) platform.ShowBanner(new BannerParameters());
	}

	public static void HideBanner()
	{
		if (platform != null) platform.HideBanner();
	}

	public static void ShowMoreGames()
	{
		if (platform != null) platform.ShowMoreGames();
	}

	public static void ShowVideoForCoin(string variant)
	{
		if (platform != null) platform.ShowVideoForCoin(variant);
	}

	public static void ShowValvitixPrompt()
	{
		if (platform != null) platform.ShowValvitixPrompt();
	}

	public static void ShowPopup(string title, string message, string[] buttons)
	{
		if (platform != null) platform.ShowPopup(title, message, buttons);
	}

	/// <summary>
	/// What the platform's billing service says; nothing is bought before the plugin manager starts.
	/// </summary>
	public static bool IsInappBought(string key)
	{
		// StoreManager relies on this for ownership, so before start every item reads as not
		// bought.
		return platform != null && platform.IsInappBought(key);
	}

	public static void ShowVideoManager()
	{
		if (platform != null) platform.ShowVideoManager();
	}

	public static void PlayLastRecordingVideo()
	{
		if (platform != null) platform.PlayLastRecordingVideo();
	}

	public static void SetVideoMetadata(VideoManagerMetadata key, string value)
	{
		if (platform != null) platform.SetVideoMetadata(key, value);
	}

	public static void StartRecordingVideo()
	{
		if (platform != null) platform.StartRecordingVideo();
	}

	public static void StopRecordingVideo()
	{
		if (platform != null) platform.StopRecordingVideo();
	}

	public static void PauseRecordingVideo()
	{
		if (platform != null) platform.PauseRecordingVideo();
	}

	public static void ResumeRecordingVideo()
	{
		if (platform != null) platform.ResumeRecordingVideo();
	}

	public static bool IsDuringRecordingVideo()
	{
		// Like the other recording queries, this is false until the plugin manager has started.
		return platform != null && platform.IsDuringRecordingVideo();
	}

	public static bool IsRecordingVideoPaused()
	{
		return platform != null && platform.IsRecordingVideoPaused();
	}

	public static bool IsRecordingSupported()
	{
		return platform != null && platform.IsRecordingSupported();
	}

	public static void VideoSharingModal()
	{
		if (platform != null) platform.VideoSharingModal();
	}

	public static void TakeThumbnail()
	{
		if (platform != null) platform.TakeThumbnail();
	}

	/// <summary>
	/// The thumbnail comes back as ThumbnailLoadSuccessEvent or ThumbnailLoadErrorEvent.
	/// </summary>
	public static void LoadThumbnailFromFile(string filePath)
	{
		if (platform != null) platform.LoadThumbnailFromFile(filePath);
	}

	public static void ReportScore(int score, string leaderboardId)
	{
		if (platform != null) platform.ReportScore(score, leaderboardId);
	}

	public static void ReportAchievement(string achievementId, float percent)
	{
		if (platform != null) platform.ReportAchievement(achievementId, percent);
	}

	public static void ShowAchievements()
	{
		if (platform != null) platform.ShowAchievements();
	}

	/// <summary>
	/// This platform has no analytics provider: the event goes to the log.
	/// </summary>
	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		// With parameters {score: 5} and the name level_end, the line logged is "LogEvent
		// level_end score=5". Pairs are appended in the dictionary's enumeration order.
		string text = "LogEvent " + eventName;
		// Null parameters are allowed and log just the event name.
		if (parameters != null)
			foreach (KeyValuePair<string, string> parameter in parameters) text += " " + parameter.Key + "=" + parameter.Value;
		Logger.Log(text);
	}

	/// <summary>
	/// Each On method raises its event only when it has subscribers, because invoking an event with
	/// no subscribers would throw a NullReferenceException.
	/// </summary>
	internal static void OnPluginManagerIsReady() { if (PluginManagerIsReadyEvent != null) PluginManagerIsReadyEvent(); }
	internal static void OnPurchaseInappSucesfull(string inapp) { if (PurchaseInappSucesfullEvent != null) PurchaseInappSucesfullEvent(inapp); }
	internal static void OnPurchaseInappFail(string inapp) { if (PurchaseInappFailEvent != null) PurchaseInappFailEvent(inapp); }
	internal static void OnBackFromBackground() { if (BackFromBackgroundEvent != null) BackFromBackgroundEvent(); }
	internal static void OnPopupButtonClick(string button) { if (PopupButtonClickEvent != null) PopupButtonClickEvent(button); }
	internal static void OnPromptWithOneFieldFinished(string text) { if (PromptWithOneFieldFinishedEvent != null) PromptWithOneFieldFinishedEvent(text); }
	internal static void OnPromptWithTwoFieldFinished(string text1, string text2) { if (PromptWithTwoFieldFinishedEvent != null) PromptWithTwoFieldFinishedEvent(text1, text2); }
	internal static void OnPromptCancelled() { if (PromptCancelledEvent != null) PromptCancelledEvent(); }
	internal static void OnThumbnailLoadError() { if (ThumbnailLoadErrorEvent != null) ThumbnailLoadErrorEvent(); }
}
