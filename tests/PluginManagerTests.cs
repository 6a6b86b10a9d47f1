/*
 * Exercises PluginManager through its TestScript debug screen. StartScene subscribes to the static
 * ready event, creates the screen and steps frames until the manager is ready. It then keeps the
 * ads provider and platform manager the scene made. Tests press named debug buttons or call
 * PluginManager and the platform directly. They read results from the ads provider's Showing and
 * Shows, the native dialogs, and events recorded into a per-test list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The plugin manager as its debug screen (TestScript) drives it on this platform.
/// </summary>
public class PluginManagerTests : EngineTest
{
	/// <summary>
	/// Counts ready events, so a second start can be shown not to raise it again.
	/// </summary>
	int ready;
	readonly List<string> events = new List<string>();
	BlackBerryAdsProvider ads;
	BlackBerryPluginManager platform;

	void Record(string name) { events.Add(name); }

	/// <summary>A scene with the debug screen, run until the plugin manager is ready.</summary>
	void StartScene()
	{
		// Subscribed before the screen exists so that the first ready event is counted.
		PluginManager.PluginManagerIsReadyEvent += () => ready++;
		new GameObject("TestScript", typeof(TestScript));
		RunUntil(() => PluginManager.IsPluginManagerReady);
		ads = Object.FindObjectOfType<BlackBerryAdsProvider>();
		platform = Object.FindObjectOfType<BlackBerryPluginManager>();
	}

	static void RunUntil(System.Func<bool> condition)
	{
		// The cap is 600 frames; if the condition never holds the assertion fails the test.
		Assert.True(Host.RunUntil(condition, 600));
	}

	void Press(string button)
	{
		Host.Press(button);
		// One frame after the press lets the button's action run before the test reads its effect.
		Host.Frame();
	}

	[Fact]
	public void StartReadsLocalAndRemoteParametersAndIsReadyOnce()
	{
		StartScene();
		// Start is pressed after the scene already made the manager ready, and the counter must
		// stay at 1.
		Press("Start PM");
		Host.Frames(3);

		Assert.Equal(1, ready);
		Assert.Equal("com.example.carparking", PluginManager.GetLocalParameter("appId"));
		Assert.Equal("appId", PluginManager.GetLocalParameterKey("com.example.carparking"));
		Assert.Equal("", PluginManager.GetLocalParameter("missing"));
		Assert.Equal("2", PluginManager.GetRemoteParameter("PM_ADS_BAN_TRY"));
		Assert.Equal("", PluginManager.GetRemoteParameter("missing"));
		Assert.True(Logger.DEBUG);
		Assert.Equal("market://details?id=com.example.carparking", platform.GetAppLink());
	}

	[Fact]
	public void AdShowsThroughBbaAndRefusesASecondUntilClosed()
	{
		StartScene();
		Press("ShowAdIfPossible");
		// While one ad is showing, a second ad request and a more-games request are both refused,
		// so Shows stays 1 until Close.
		Assert.Equal("ad", ads.Showing);
		Press("ShowAdIfPossible");
		Press("ShowMoreGames");
		Assert.Equal(1, ads.Shows);

		ads.Close();
		Press("ShowAdIfPossible");
		Assert.Equal(2, ads.Shows);
	}

	[Fact]
	public void BlockedAdsAndABannedTagAreRefused()
	{
		StartScene();
		platform.BlockAllAds();
		PluginManager.ShowAdIfPossible();
		Assert.Equal(0, ads.Shows);
		platform.UnlockAllAds();

		// One failure, then one more try, bans the tag (PM_ADS_BAN_TRY 2) for PM_ADS_BAN_TIME 15 s.
		PluginManager.ShowAdIfPossible();
		ads.Fail();
		PluginManager.ShowAdIfPossible();
		ads.Close();
		// The background variant is refused as well while the tag is banned.
		PluginManager.ShowAdWithVariant(AdVariant.background);
		Assert.Equal(2, ads.Shows);

		// A single 16-second frame passes the 15-second ban, after which an ad shows again.
		Host.Frame(16f);
		PluginManager.ShowAdIfPossible();
		Assert.Equal(3, ads.Shows);
	}

	[Fact]
	public void BannerStaysUntilClosedAndMoreGamesHoldsAds()
	{
		StartScene();
		Press("ShowBanner");
		Assert.True(ads.IsBannerShowed);
		// HideBanner leaves the banner up; only the provider's Close removes it.
		Press("HideBanner");
		Assert.True(ads.IsBannerShowed);
		ads.Close();
		Assert.False(ads.IsBannerShowed);
		Press("ShowBanner");
		Assert.True(ads.IsBannerShowed);

		Press("ShowMoreGames");
		Assert.Equal("more games", ads.Showing);
		// Shows counts the more-games screen too. The request refused while it is up adds nothing,
		// and the request after Close makes the second show.
		PluginManager.ShowAdIfPossible();
		ads.Close();
		PluginManager.ShowAdIfPossible();
		Assert.Equal(2, ads.Shows);
		Assert.Equal("ad", ads.Showing);

		ads.Close();
		Press("ShowMoreGames");
		// A failed more-games request does not stop the next one from showing.
		ads.Fail();
		Press("ShowMoreGames");
		Assert.Equal("more games", ads.Showing);
	}

	[Fact]
	public void PopupsAndPromptsWaitForTheUserAndComeBackAsEvents()
	{
		StartScene();
		PluginManager.PopupButtonClickEvent += Record;
		PluginManager.PromptWithOneFieldFinishedEvent += Record;
		PluginManager.PromptCancelledEvent += () => Record("cancelled");

		Press("ShowValvitixPrompt");
		Assert.Equal("New game", NativeDialogs.Title);
		Assert.Equal(new[] { "Later", "Show me" }, NativeDialogs.Buttons);
		// Frames pass with no event; the prompt reports only when a button is pressed.
		Host.Frames(5);
		Assert.Empty(events);
		NativeDialogs.Press("Show me");

		PluginManager.ShowPopup("Exit Game", "Do you want to exit the game?", new[] { "YES", "NO" });
		NativeDialogs.Press("NO");
		// A one-field prompt reports the text entered, and cancelling raises the separate
		// cancelled event.
		platform.ShowPrompt("Name", "Your name?", new[] { "name" }, false);
		NativeDialogs.Enter("Ann");
		platform.ShowPrompt("Name", "Your name?", new[] { "name" }, false);
		NativeDialogs.Cancel();

		Assert.Equal(new[] { "Show me", "NO", "Ann", "cancelled" }, events);
	}

	[Fact]
	public void PurchaseAnswersUnpaid()
	{
		StartScene();
		PluginManager.PurchaseInappFailEvent += Record;
		PluginManager.PurchaseInappSucesfullEvent += s => Record("bought " + s);

		// The fail event receives the item id, the success handler records nothing, and the item
		// is not marked bought.
		platform.BuyInapp("inapp1");

		Assert.Equal(new[] { "inapp1" }, events);
		Assert.False(platform.IsInappBought("inapp1"));
	}

	[Fact]
	public void RefreshConfigReadsNewValuesAndTheBanLimits()
	{
		StartScene();
		int changed = 0;
		PlatformPluginManager.ConfigurationWasChangedEvent += () => changed++;
		string file = Path.Combine(Application.persistentDataPath, "config.xml");
		// Passed as a file URI, this configuration sets the ban tries to 1 and has no
		// PM_ADS_BAN_TIME key.
		File.WriteAllText(file, "<config><value key=\"PM_ADS_BAN_TRY\" type=\"standard\">1</value>"
			+ "<value key=\"ADS_SEQUENCE\" type=\"sequence\">BBA</value></config>");

		PluginManager.RefreshConfig(new System.Uri(file).AbsoluteUri);
		RunUntil(() => changed == 1);
		Assert.Equal("1", PluginManager.GetRemoteParameter("PM_ADS_BAN_TRY"));
		Assert.Equal("", PluginManager.GetRemoteParameter("PM_ADS_BAN_TIME"));

		// With one try, a single failure bans the tag at once.
		PluginManager.ShowAdIfPossible();
		ads.Fail();
		PluginManager.ShowAdIfPossible();
		// With one try, the failed ad bans the tag, so the second request is refused and Shows
		// stays 1.
		Assert.Equal(1, ads.Shows);

		// Called with no argument, the refresh brings back a ban-try count of 2.
		PluginManager.RefreshConfig();
		RunUntil(() => changed == 2);
		Assert.Equal("2", PluginManager.GetRemoteParameter("PM_ADS_BAN_TRY"));
	}

	[Fact]
	public void ConfigIsReadAgainAfterItsInterval()
	{
		StartScene();
		int changed = 0;
		PlatformPluginManager.ConfigurationWasChangedEvent += () => changed++;
		// Eleven simulated hours and three frames raise no reread, but one more hour does, so the
		// reread interval lies between 11 and 12 hours.
		Host.Frame(11 * 3600f);
		Host.Frames(3);
		Assert.Equal(0, changed);
		Host.Frame(3600f);
		RunUntil(() => changed == 1);
	}

	[Fact]
	public void ReturnFromBackgroundIsPassedOnUnlessAProviderCausedIt()
	{
		StartScene();
		int back = 0;
		PluginManager.BackFromBackgroundEvent += () => back++;

		// A pause followed by a resume counts as one return from background.
		Host.Broadcast("OnApplicationPause", true);
		Host.Broadcast("OnApplicationPause", false);
		Assert.Equal(1, back);
		// TestScript answers with a background ad, which the ad service shows full screen.
		Assert.Equal("ad", ads.Showing);
		ads.Close();

		// The first resume after the ad closes is not counted; the next one is.
		Host.Broadcast("OnApplicationPause", false);
		Assert.Equal(1, back);
		Host.Broadcast("OnApplicationPause", false);
		Assert.Equal(2, back);
	}
}
