/*
 * Connects the shared plugin-manager API to BlackBerry providers, held in storeKit for purchases,
 * etcetera for popups and the "BBA" entry of adsProviders for ads. Initialize builds the
 * background Semafor and loads the local plist before handing over to the base class.
 * InitAdProviders and InitUtilityProviders create the provider GameObjects and subscribe the
 * manager's handlers to their events, so they must run before any ad, purchase or popup call. A
 * banner is requested only when IsShowingBannerPossible finds none of the shared busy flags set.
 * Provider callbacks then clear bannerShowed, and a failure re-requests the banner.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Sends every ad request to the single provider stored under "BBA", and purchases to storeKit.
/// Leaderboards, achievements, mail and video recording are stubs that report nothing or false.
/// </summary>
public class BlackBerryPluginManager : PlatformPluginManager
{
    protected Dictionary<string, string[]> providerKey;

    protected IOSEtceteraProvider etcetera;
    protected AndroidGPSProvider gameCenter;
    protected BlackBerryInappProvider storeKit;

    protected Ad actualAd;
    protected Ad actualMoreGames;
    /// <summary>
    /// Holds the last Ad passed to TryShowBanner.
    /// </summary>
    protected Ad actualBanner;


    public BlackBerryPluginManager()
    {
    }

    #region UnityMethod

    private void Start()
    {
    }

    private void Update()
    {
    }

    #endregion

    #region InappProvider
    public override string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol)
    {
        // priceSymbol is filled by the store provider, not by this class.
        return storeKit.GetInappPrice(key, getFormattedPrice, out priceSymbol);
    }
    #endregion

    #region UtilsMethod

    /// <summary>
    /// base imeplemetion, use this link when you set not defined link for market
    /// </summary>
    /// <returns>base market url for Android</returns>
    public override string GetAppLink()
    {
		// appId is read from the plist key "appId" in ParsePlist, so the link has no id until
		// Initialize has parsed it.
		return "market://details?id="+appId;
    }

    public override void Initialize()
    {
        // providerKey is recreated empty on every Initialize call.
        providerKey = new Dictionary<string, string[]>();

        Logger.Log("initialize blackberry");
        // The semafor is created before providers exist because their FalseBackFromBackground
        // events call BlockBackFromBackground, which uses it.
        backgroundSemafor = new Semafor();
        // The plist is parsed before base.Initialize so that localParameters, appId and the other
        // parsed fields already hold values when the base runs.
        InitPlist();
        base.Initialize();
    }

    #endregion

    #region AdsMethods

    public override void ShowBanner(BannerParameters bannerParameters)
    {
        Logger.Log("Android ShowBanner");
        base.ShowBanner(bannerParameters);

        // bannerShowed takes the provider's return value, but only when every gate passes;
        // otherwise the flag keeps its old value.
        if (IsShowingBannerPossible())
            bannerShowed = adsProviders["BBA"].ShowBanner(BannerPosition.bottom_center);

        // The parameters are saved even when no banner was requested, so OnBannerIsNotShown and
        // the retry coroutine can reuse them.
        lastBannerParameters = bannerParameters;
    }

    public override void ShowBannerWithVariant(string bannerVariant, BannerParameters bannerParameters)
    {
        Logger.Log("ShowBannerWithVariant IS NOT IMPLEMENTED FOR ANDROID");
        // The variant string is dropped and the request goes through the normal banner path.
        ShowBanner(bannerParameters);
    }

    public override void HideBanner()
    {
        // Nothing is hidden and bannerShowed stays as it is, so IsShowingBannerPossible keeps
        // refusing new banners while it is true.
        Debug.Log("(DISABLED) Hide banner doesn't work properly on BlackBerry");
    }

    public override void BlockAllAds()
    {
        base.BlockAllAds();
    }

    public override void UnlockAllAds()
    {
        base.UnlockAllAds();
    }

    protected override bool TryShowAd(Ad ad)
    {
        // The Ad argument is not used; every interstitial goes to the single "BBA" provider, whose
        // bool result is passed back to the caller.
        return adsProviders["BBA"].ShowAd();
    }

    protected override bool TryShowMoreGames(Ad ad)
    {
        return adsProviders["BBA"].ShowMoreGames();
    }

    #endregion

    #region SocialGamingMethods
    public override void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope)
    {
        Debug.Log("ShowLeaderboard not implemented on Blackberry");
    }

    public override void ShowLeaderboards(LeaderboardTimeScope timeScope)
    {
        Debug.Log("ShowLeaderboard not implemented on Blackberry");
    }

    public override bool IsSocialGamingSignedIn()
    {
        return false;
    }

    public override bool IsAchievementReached(string achievementId)
    {
        return false;
    }

    public override void ReportAchievement(string achievementId, float percent)
    {
    }
    public override void ResetAchievements()
    {
    }
    public override void ShowAchievements()
    {
    }
    public override void ReportScore(int score, string leaderboardId)
    {
    }

    public override void GetWorldRank(string leaderboard)
    {
    }

    public override string GetGameCenterPlayerName()
    {
        return null;
    }
    #endregion

    #region InappMethods
    /// <summary>
    /// Purchase results do not come back from these calls; they arrive through the storeKit events
    /// subscribed in InitAdProviders, such as OnPurchaseSucesfull and OnPurchaseFail.
    /// </summary>
    public override void InitInapps(string[] keys)
    {
        storeKit.InitInapps(keys);
    }

    public override void BuyInapp(string key)
    {
        storeKit.BuyInapp(key);
    }

    public override bool IsInappBought(string key)
    {
        return storeKit.IsInappBought(key);
    }

    #endregion

    #region StoreMethods
    public override void DisplayAppInStore(string appId)
    {
        Logger.Log("DisplayAppInStore NOT IMPLEMENTED FOR ANDROID");
    }

    public override void RestoreInapps()
    {
        storeKit.RestoreInapps();
    }

    public override void ShowPopup(string title, string message, string[] buttons)
    {
        etcetera.ShowPopup(title, message, buttons);
    }

    public override void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete)
    {
        etcetera.ShowPrompt(title, message, placeHolders, autocomplete);
    }

    /// <summary>
    /// Shows the update popup.(only for Android)
    /// </summary>
    public override void ShowUpdatePopup()
    {
        // Passes the store version and update text held in the base fields to the etcetera popup.
        etcetera.ShowUpdatePopup(actualVersionOnAppstore, updateString);
    }
    #endregion

    #region OtherMethods
    public override bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        Debug.LogWarning("ShowMailComposer IS NOT IMPLEMENTED FOR ANDROID");
        return false;
    }

    public override bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType, string attachmentFilename, string toAddress, string subject, string body, bool isHTML)
    {
        Debug.LogWarning("ShowMailComposerWithAttachment IS NOT IMPLEMENTED FOR ANDROID");
        return false;
    }

    public override bool LaunchPropeller()
    {
        Debug.LogWarning("LaunchPropeller IS NOT IMPLEMENTED FOR ANDROID");
        return false;
    }

    public override bool LaunchPropellerAferMatch(int score)
    {
        Debug.LogWarning("LaunchPropellerAferMatch IS NOT IMPLEMENTED FOR ANDROID");
        return false;
    }

    public override void GetChallengeCounts()
    {
        Debug.LogWarning("GetChallengeCounts IS NOT IMPLEMENTED FOR ANDROID");
    }
    #endregion

    #region VideoMethods
    // BlackBerry registers no video recorder: recording is not supported, nothing is ever being
    // recorded, and no thumbnail can be loaded.
    public override bool IsRecordingSupported()
    {
        NoVideoRecorder("IsRecordingSupported");
        return false;
    }

    public override bool IsDuringRecordingVideo()
    {
        return false;
    }

    public override bool IsRecordingVideoPaused()
    {
        return false;
    }

    public override void ShowVideoManager()
    {
        NoVideoRecorder("ShowVideoManager");
    }

    public override void PlayLastRecordingVideo()
    {
        NoVideoRecorder("PlayLastRecordingVideo");
    }

    public override void SetVideoMetadata(VideoManagerMetadata key, string value)
    {
        NoVideoRecorder("SetVideoMetadata " + key + "=" + value);
    }

    public override void StartRecordingVideo()
    {
        NoVideoRecorder("StartRecordingVideo");
    }

    public override void StopRecordingVideo()
    {
        NoVideoRecorder("StopRecordingVideo");
    }

    public override void PauseRecordingVideo()
    {
        NoVideoRecorder("PauseRecordingVideo");
    }

    public override void ResumeRecordingVideo()
    {
        NoVideoRecorder("ResumeRecordingVideo");
    }

    public override void VideoSharingModal()
    {
        NoVideoRecorder("VideoSharingModal");
    }

    public override void TakeThumbnail()
    {
        NoVideoRecorder("TakeThumbnail");
    }

    public override void LoadThumbnailFromFile(string filePath)
    {
        NoVideoRecorder("LoadThumbnailFromFile " + filePath);
        // The error callback is raised after logging, so code waiting for a thumbnail gets a
        // failure instead of no answer.
        OnThumbnailLoadError();
    }

    private void NoVideoRecorder(string call)
    {
        Debug.Log(call + ": no video recorder on Blackberry");
    }
    #endregion

    #region Notifications
    /// <summary>
    /// Subscribed to the "BBA" provider's BannerHideEvent, so a hide reported by the provider frees
    /// the slot for a new banner.
    /// </summary>
    public void OnBannerHide()
    {
        bannerShowed = false;
    }

    /// <summary>
    /// Subscribed to BannerIsNotShownEvent. The flag is cleared first because ShowBanner's gate
    /// refuses while bannerShowed is true. Each failure report then starts another attempt with the
    /// saved parameters.
    /// </summary>
    public void OnBannerIsNotShown()
    {
        bannerShowed = false;
        ShowBanner(lastBannerParameters);
    }

    private IEnumerator TryShowBannerAgainCoroutine()
    {
        #region try to show banner
        // With an empty remote "SAVE_BANNERS_SEQUENCE" the coroutine just waits 10 seconds and
        // calls ShowBanner. Otherwise it waits only when failBannerCounter has reached the
        // sequence count, and then resets the counter to 0.
        if (PluginManager.GetRemoteParameter("SAVE_BANNERS_SEQUENCE") == string.Empty)
            yield return new WaitForSeconds(10);
        else
            if (failBannerCounter >= saveBannersSequence.Count)
            {
                yield return new WaitForSeconds(10);
                failBannerCounter = 0;
            }

        Logger.Log("TRY SHOW SAVE BANNER with actual banner with fail");
        if (PluginManager.GetRemoteParameter("SAVE_BANNERS_SEQUENCE") != string.Empty)
        {
            if (IsShowingBannerPossible())
            {
                Ad banner = saveBannersSequence.GetNextAd();
                int i = 0;
                // The loop stops once i exceeds saveBannersSequence.Count, and each failed attempt
                // also increases failBannerCounter.
                while (!TryShowBanner(banner, lastBannerParameters))
                {
                    if (i > saveBannersSequence.Count) break;
                    banner = bannerSequence.GetNextAd();
                    failBannerCounter++;
                    i++;
                }
            }
            failBannerCounter++;
        }
        else
            ShowBanner(lastBannerParameters);
        #endregion
    }

    #endregion

    #region UtilityMethods

    /// <summary>
    /// Try Show banner with choosed Ad
    /// </summary>
    public bool TryShowBanner(Ad banner, BannerParameters bannerParameters)
    {
        Debug.Log("Before Showing BlackBerry banner");

        // The provider's return value is not read here. The method marks the banner shown, records
        // the chosen Ad and reports true.
        adsProviders["BBA"].ShowBanner(BannerPosition.bottom_center);
        bannerShowed = true;
        actualBanner = banner;
        return true;
    }


    /// <summary>
    /// The checks run in a fixed order and the first one that fails logs its reason and returns
    /// false. The order is: not initialized, banner already shown, interstitial or more-games on
    /// screen, all ads blocked, game center shown, etcetera popup shown, purchase in progress.
    /// </summary>
    public bool IsShowingBannerPossible()
    {
        if (!isInitialized)
        {
            Logger.Log("Plugin Manager is still not initialized, wiat some moment, initialization in progress.");
            return false;
        }
        
        if (bannerShowed)
        {
            Logger.Log("Now banner is showed, we will dont show same banner twice");
            return false;
        }

        if (adShowed.IsBlocked || moreGamesShowed)
        {
            Logger.Log("Now " + (moreGamesShowed ? "More Games Ad" : "Ad") + " is displayed wait before showing banner");
            return false;
        }

        if (blockAllAds)
        {
            Logger.Log("Now all ads are blocked, we must wait before showing banner");
            return false;
        }

        if (gameCenterDisplayed)
        {
            Logger.Log("Now GameCenter is displayed must wait some time before showing banner");
            return false;
        }

        if (etceteraDisplayed)
        {
            Logger.Log("Now etcetera is displayedmust wait some time before game center will hide");
            return false;
        }

        if (buyingInAppInProgress)
        {
            Logger.Log("Now Buying of InApp is in progress  must wait some time before showing banner");
            return false;
        }
        return true;

    }

    /// <summary>
    /// Uses the same flags as IsShowingBannerPossible except the initialization and bannerShowed
    /// checks.
    /// </summary>
    public bool IsShowingLeaderboardPossible()
    {
        if (adShowed.IsBlocked || moreGamesShowed)
        {
            Logger.Log("Now " + (moreGamesShowed ? "More Games Ad" : "Ad") + " is displayed must wait some time before ad will hide");
            return false;
        }

        if (blockAllAds)
        {
            Logger.Log("Now all ads are blocked, we must wait for unlock of ads");
            return false;
        }

        if (gameCenterDisplayed)
        {
            Logger.Log("Now GameCenter is displayed must wait some time before game center will hide");
            return false;
        }

        if (etceteraDisplayed)
        {
            Logger.Log("Now etcetera is displayedmust wait some time before game center will hide");
            return false;
        }

        if (buyingInAppInProgress)
        {
            Logger.Log("Now Buying of InApp is in progress  must wait some time before purchase finished");
            return false;
        }
        return true;

    }
    #endregion

    #region Initialization methods

    protected override void InitUtilityProviders()
    {
        // Creates the popup provider as its own GameObject under this transform and sends its
        // popup and prompt results to the base handlers.
        etcetera = new GameObject("EtceteraProvider", typeof(IOSEtceteraProvider)).GetComponent<IOSEtceteraProvider>();
        etcetera.Initialize(this.transform);
        etcetera.PopupButtonClickEvent += OnPopupButtonClick;
        etcetera.PromptWithOneFieldFinishedEvent += OnPromptWithOneFieldFinished;
        etcetera.PromptWithTwoFieldFinishedEvent += OnPromptWithTwoFieldFinished;
        etcetera.PromptCancelledEvent += OnPromptCancelled;
    }

    protected override void InitAdProviders()
    {
        // adsProviders is replaced here, so "BBA" exists only after this method. Earlier lookups
        // with the indexer throw KeyNotFoundException.
        adsProviders = new Dictionary<string, IAdsProvider>();
        Logger.Log("InitProviders: BlackBerryInappProvider");

        GameObject bba = new GameObject("StoreKitProivider", typeof(BlackBerryInappProvider));
        storeKit = bba.GetComponent<BlackBerryInappProvider>();

        // Both providers are initialized with a one-element array holding an empty string.
        storeKit.Initialize(this.transform, new string[] { string.Empty });
        storeKit.PurchaseSucesfullEvent += OnPurchaseSucesfull;
        storeKit.PurchaseFailEvent += OnPurchaseFail;
        storeKit.RestoreInappsFailEvent += OnRestoreInappsFail;
        storeKit.RestoreInappsSuccessfullEvent += OnRestoreInappsSuccesssfull;
        // Both storeKit and the "BBA" provider send FalseBackFromBackground to the same handler,
        // which blocks the background semafor.
        storeKit.FalseBackFromBackgroundEvent += BlockBackFromBackground;
        storeKit.InitInappsSuccessfullEvent += OnInitInappsSuccessfull;

        bba = new GameObject("BlackBerryAdsProvider", typeof(BlackBerryAdsProvider));
        adsProviders.Add("BBA", bba.GetComponent<BlackBerryAdsProvider>());
        adsProviders["BBA"].Initialize(this.transform, new string[] { string.Empty });
        adsProviders["BBA"].EndOfAdEvent += EndOfAd;
        adsProviders["BBA"].AdFailEvent += AdFail;
        adsProviders["BBA"].EndOfMoreGamesEvent += EndOfMoreGames;
        adsProviders["BBA"].BannerIsNotShownEvent += OnBannerIsNotShown;
        adsProviders["BBA"].BannerHideEvent += OnBannerHide;
        adsProviders["BBA"].FalseBackFromBackgroundEvent += BlockBackFromBackground;

        Logger.Log("After Init Providers BlackBerry");
    }

    private void BlockBackFromBackground()
    {
        backgroundSemafor.Block();
    }
    
    private void InitPlist()
    {
        // Resources.Load returns null when the asset is missing, and reading .text then throws
        // before any parsing happens.
        TextAsset plistAsset = (TextAsset)Resources.Load("PluginManager/AndroidParams/androidLocalParameters");
        Dictionary<string, string> plist = PlistSimpleReader.LoadPlist(plistAsset.text);

        if (!ParsePlist(plist))
        {
            Debug.LogError("ERROR WHILE PARSING PLIST for android, check this plist, you must add this to Assets/Resources/PluginManager/AndroidParams/ plist androidLocalParameters.plist");
            // Application.Quit does not leave this method, so the lines below still assign the
            // parsed dictionary to localParameters.
            Application.Quit();
        }

        Logger.Log("Initialization params from plist");
        localParameters = plist;
        Logger.Log("LocalParameters set");
        
    }

    private bool ParsePlist(Dictionary<string, string> plist)
    {
        // The version comes from PlistAndAppVerReader, not from the plist. It is prefixed with
        // string.Empty to turn it into a string and is split by ParseVersion.
        actualVersion = string.Empty + PlistAndAppVerReader.GetAppVersion();

        actualVersionParts = ParseVersion(actualVersion);

        Logger.Log("ACTUAL VERSIN IS " + actualVersion);

        // The keys are read in this order and the first one that is missing or does not parse
        // returns false, leaving the later fields unset. Logger.DEBUG is written directly through
        // out.
        if (!TryParseBool(plist, "debug", out Logger.DEBUG)) return false;
        if (!TryParseBool(plist, "isLandscape", out isLandscape)) return false;
        if (!TryParseFloat(plist, "xmlUpdateInterval_hours", out xmlUpdateIntervalHours)) return false;
		if (!TryGetString(plist, "appId", out appId)) return false;
		if (!TryGetString(plist, "xmlUrl", out xmlUrl)) return false;

        Logger.Log("ACHTUNG START PARSING REST OF PLIST");

        return true;
        
    }

#endregion

}
