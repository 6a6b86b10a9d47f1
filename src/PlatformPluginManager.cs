using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The platform side of the plugin manager: the remote configuration, the ad sequences and the
/// gates on ads, and the bridge from provider events to PluginManager's events. A platform manager
/// derives from it, loads the local parameters and registers its providers.
/// </summary>
public abstract class PlatformPluginManager : MonoBehaviour
{
	/// <summary>
	/// Raised after each read of the remote configuration.
	/// </summary>
	public static event AdAction ConfigurationWasChangedEvent;

	protected Dictionary<string, IAdsProvider> adsProviders = new Dictionary<string, IAdsProvider>();
	protected Dictionary<string, string> localParameters = new Dictionary<string, string>();
	protected Dictionary<string, string> remoteParameters = new Dictionary<string, string>();
	protected Dictionary<string, AdSequence> sequences = new Dictionary<string, AdSequence>();
	protected XmlElement valvitixPrompt;

	protected string appId, xmlUrl, actualVersion, actualVersionOnAppstore = string.Empty, updateString = string.Empty;
	protected int[] actualVersionParts;
	protected bool isLandscape;
	protected float xmlUpdateIntervalHours;

	protected bool isInitialized, bannerShowed, moreGamesShowed, blockAllAds, gameCenterDisplayed, etceteraDisplayed, buyingInAppInProgress;
	protected BannerParameters lastBannerParameters;
	protected AdSequence bannerSequence = new AdSequence(string.Empty), saveBannersSequence = new AdSequence(string.Empty);
	protected int failBannerCounter;

	/// <summary>
	/// Held while an ad is up. backgroundSemafor is held from a provider's native UI to the next
	/// return from background.
	/// </summary>
	protected Semafor adShowed = new Semafor(), backgroundSemafor;
	protected PMAdSemafor adSemafor;
	private Ad shownAd;

	public virtual void Initialize()
	{
		adSemafor = new PMAdSemafor("ADS");
		InitUtilityProviders();
		InitAdProviders();
		StartCoroutine(RefreshConfigEveryInterval());
	}

	/// <summary>
	/// Reads the remote configuration now and then every xmlUpdateIntervalHours; the manager is
	/// ready after the first read, whether it succeeded or not.
	/// </summary>
	private IEnumerator RefreshConfigEveryInterval()
	{
		while (true)
		{
			yield return StartCoroutine(LoadConfig(xmlUrl));
			if (!isInitialized)
			{
				isInitialized = true;
				PluginManager.OnPluginManagerIsReady();
			}
			float next = Time.realtimeSinceStartup + xmlUpdateIntervalHours * 3600f;
			while (Time.realtimeSinceStartup < next) yield return null;
		}
	}

	public void RefreshConfig(string url)
	{
		StartCoroutine(LoadConfig(url ?? xmlUrl));
	}

	/// <summary>
	/// A relative url is taken from the game's folder.
	/// </summary>
	private IEnumerator LoadConfig(string url)
	{
		WWW www = new WWW(new Uri(new Uri(Application.dataPath), url).AbsoluteUri);
		yield return www;
		if (www.error != null)
		{
			Logger.Log("Remote configuration not read from " + url + ": " + www.error);
			yield break;
		}
		XmlDocument document = new XmlDocument();
		document.LoadXml(www.text);
		remoteParameters = new Dictionary<string, string>();
		sequences = new Dictionary<string, AdSequence>();
		valvitixPrompt = null;
		foreach (XmlElement value in document.DocumentElement.SelectNodes("value"))
		{
			string key = value.GetAttribute("key");
			remoteParameters[key] = value.InnerText;
			PMXmlValueType type = (PMXmlValueType)Enum.Parse(typeof(PMXmlValueType), value.GetAttribute("type"));
			if (type == PMXmlValueType.sequence || type == PMXmlValueType.more_games) sequences[key] = new AdSequence(value.InnerText);
			if (type == PMXmlValueType.valvitix_prompt) valvitixPrompt = value;
		}
		bannerSequence = Sequence("BANNERS_SEQUENCE");
		saveBannersSequence = Sequence("SAVE_BANNERS_SEQUENCE");
		if (ConfigurationWasChangedEvent != null) ConfigurationWasChangedEvent();
	}

	protected AdSequence Sequence(string key)
	{
		return sequences.ContainsKey(key) ? sequences[key] : new AdSequence(string.Empty);
	}

	public bool IsReady { get { return isInitialized; } }

	public string GetLocalParameter(string key)
	{
		return localParameters.ContainsKey(key) ? localParameters[key] : string.Empty;
	}

	public string GetLocalParameterKey(string value)
	{
		foreach (KeyValuePair<string, string> parameter in localParameters)
			if (parameter.Value == value) return parameter.Key;
		return null;
	}

	public string GetRemoteParameter(string key)
	{
		return remoteParameters.ContainsKey(key) ? remoteParameters[key] : string.Empty;
	}

	#region Ads

	/// <summary>
	/// Refused while ads are blocked, an ad or more-games page is up, or the sequence is empty.
	/// </summary>
	private bool CanShowAd(AdSequence sequence)
	{
		if (isInitialized && !blockAllAds && !adShowed.IsBlocked && !moreGamesShowed && sequence.Count > 0) return true;
		Logger.Log("Ad refused");
		return false;
	}

	/// <summary>
	/// Shows the next ad of the variant's sequence, or of ADS_SEQUENCE when the remote configuration
	/// has none for it; an ad whose tag is banned is refused.
	/// </summary>
	public bool ShowAdWithVariant(string variant)
	{
		AdSequence sequence = sequences.ContainsKey("ADS_SEQUENCE_" + variant) ? sequences["ADS_SEQUENCE_" + variant] : Sequence("ADS_SEQUENCE");
		if (!CanShowAd(sequence)) return false;
		shownAd = sequence.GetNextAd();
		if (adSemafor.IsAdBanned(shownAd.Name))
		{
			Logger.Log("Ad " + shownAd.Name + " is banned");
			return false;
		}
		adShowed.Block();
		if (TryShowAd(shownAd)) return true;
		AdFail();
		return false;
	}

	public bool ShowMoreGames()
	{
		AdSequence sequence = Sequence("MORE_GAMES");
		if (!CanShowAd(sequence)) return false;
		moreGamesShowed = TryShowMoreGames(sequence.GetNextAd());
		return moreGamesShowed;
	}

	public void ShowVideoForCoin(string variant)
	{
		foreach (IAdsProvider provider in adsProviders.Values)
			if (provider is IVideoAds)
			{
				((IVideoAds)provider).ShowVideoForCoin();
				return;
			}
		Logger.Log("No video provider for " + variant);
	}

	public void ShowValvitixPrompt()
	{
		if (valvitixPrompt == null) Logger.Log("No valvitix prompt in the remote configuration");
		else ShowPopup(valvitixPrompt.GetAttribute("title"), valvitixPrompt.GetAttribute("message"), valvitixPrompt.InnerText.Split(','));
	}

	protected void EndOfAd()
	{
		adShowed.Unblock();
	}

	/// <summary>
	/// The service reports a failed more-games page or ad alike: a failed page frees the next one; a failed ad
	/// counts against its tag in adSemafor.
	/// </summary>
	protected void AdFail()
	{
		if (moreGamesShowed) {
			moreGamesShowed = false;
			return;
		}
		adShowed.Unblock();
		adSemafor.BanAd(shownAd.Name);
	}

	protected void EndOfMoreGames()
	{
		moreGamesShowed = false;
	}

	public virtual void ShowBanner(BannerParameters bannerParameters)
	{
		Logger.Log("ShowBanner at " + bannerParameters.position);
	}

	public virtual void BlockAllAds()
	{
		blockAllAds = true;
	}

	public virtual void UnlockAllAds()
	{
		blockAllAds = false;
	}

	#endregion

	#region Events passed on to PluginManager

	/// <summary>
	/// A return from background after a provider's native UI is not the user's and is not passed on.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause) return;
		if (backgroundSemafor != null && backgroundSemafor.IsBlocked) backgroundSemafor.Unblock();
		else PluginManager.OnBackFromBackground();
	}

	protected void OnPurchaseSucesfull(string inapp)
	{
		PluginManager.OnPurchaseInappSucesfull(inapp);
	}

	protected void OnPurchaseFail(string inapp)
	{
		PluginManager.OnPurchaseInappFail(inapp);
	}

	protected void OnRestoreInappsFail()
	{
		Logger.Log("Restoring inapps failed");
	}

	protected void OnRestoreInappsSuccesssfull()
	{
		Logger.Log("Inapps restored");
	}

	protected void OnInitInappsSuccessfull()
	{
		Logger.Log("Inapps initialized");
	}

	protected void OnPopupButtonClick(string button)
	{
		PluginManager.OnPopupButtonClick(button);
	}

	protected void OnPromptWithOneFieldFinished(string text)
	{
		PluginManager.OnPromptWithOneFieldFinished(text);
	}

	protected void OnPromptWithTwoFieldFinished(string text1, string text2)
	{
		PluginManager.OnPromptWithTwoFieldFinished(text1, text2);
	}

	protected void OnPromptCancelled()
	{
		PluginManager.OnPromptCancelled();
	}

	protected void OnThumbnailLoadError()
	{
		PluginManager.OnThumbnailLoadError();
	}

	#endregion

	#region Parsing helpers

	protected bool TryParseBool(Dictionary<string, string> plist, string key, out bool value)
	{
		value = false;
		return plist.ContainsKey(key) && bool.TryParse(plist[key], out value);
	}

	protected bool TryParseFloat(Dictionary<string, string> plist, string key, out float value)
	{
		value = 0f;
		return plist.ContainsKey(key) && float.TryParse(plist[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
	}

	protected bool TryGetString(Dictionary<string, string> plist, string key, out string value)
	{
		return plist.TryGetValue(key, out value);
	}

	/// <summary>
	/// The numbers of a dotted version; a part that is not a number counts as 0.
	/// </summary>
	protected int[] ParseVersion(string version)
	{
		string[] parts = version.Split('.');
		int[] numbers = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) int.TryParse(parts[i], out numbers[i]);
		return numbers;
	}

	#endregion

	#region Platform members

	public abstract string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol);
	public abstract string GetAppLink();
	public abstract void ShowBannerWithVariant(string bannerVariant, BannerParameters bannerParameters);
	public abstract void HideBanner();
	protected abstract bool TryShowAd(Ad ad);
	protected abstract bool TryShowMoreGames(Ad ad);
	public abstract void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope);
	public abstract void ShowLeaderboards(LeaderboardTimeScope timeScope);
	public abstract bool IsSocialGamingSignedIn();
	public abstract bool IsAchievementReached(string achievementId);
	public abstract void ReportAchievement(string achievementId, float percent);
	public abstract void ResetAchievements();
	public abstract void ShowAchievements();
	public abstract void ReportScore(int score, string leaderboardId);
	public abstract void GetWorldRank(string leaderboard);
	public abstract string GetGameCenterPlayerName();
	public abstract void InitInapps(string[] keys);
	public abstract void BuyInapp(string key);
	public abstract bool IsInappBought(string key);
	public abstract void DisplayAppInStore(string appId);
	public abstract void RestoreInapps();
	public abstract void ShowPopup(string title, string message, string[] buttons);
	public abstract void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete);
	public abstract void ShowUpdatePopup();
	public abstract bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML);
	public abstract bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename, string toAddress, string subject, string body, bool isHTML);
	public abstract bool LaunchPropeller();
	public abstract bool LaunchPropellerAferMatch(int score);
	public abstract void GetChallengeCounts();
	public abstract void ShowVideoManager();
	public abstract void PlayLastRecordingVideo();
	public abstract void SetVideoMetadata(VideoManagerMetadata key, string value);
	public abstract void StartRecordingVideo();
	public abstract void StopRecordingVideo();
	public abstract void PauseRecordingVideo();
	public abstract void ResumeRecordingVideo();
	public abstract bool IsDuringRecordingVideo();
	public abstract bool IsRecordingVideoPaused();
	public abstract bool IsRecordingSupported();
	public abstract void VideoSharingModal();
	public abstract void TakeThumbnail();
	public abstract void LoadThumbnailFromFile(string filePath);
	protected abstract void InitUtilityProviders();
	protected abstract void InitAdProviders();

	#endregion
}
