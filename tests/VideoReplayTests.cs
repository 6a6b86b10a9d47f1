/*
 * Tests for video replay and for the plugin manager's other parts, both run through a test host
 * that drives frames and clicks. The video tests read the debug messages that the platform's video
 * members log with a fixed suffix, then compare the ordered member names. The parts tests first
 * reset FastHash's static fields and close both ad managers, so no earlier test's state carries
 * over. They then wait for the plugin manager to become ready before checking hashing,
 * configuration refresh and the debug screen buttons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Video replay through the plugin manager, on this version's platform, which has no video recorder.
/// </summary>
public class VideoReplayTests : GameTest
{
	/// <summary>
	/// Every message from the platform's video members ends with this suffix. VideoCalls filters on
	/// it and strips it, leaving only the member name.
	/// </summary>
	const string NoRecorder = ": no video recorder on Blackberry";

	/// <summary>The calls that reached the platform's video members, in order.</summary>
	static List<string> VideoCalls()
	{
		// The order of Debug.Messages is kept, so the assertions check the sequence and count of
		// calls, not just which calls occurred.
		return Debug.Messages.Where(m => m.EndsWith(NoRecorder)).Select(m => m.Replace(NoRecorder, "")).ToList();
	}

	[Fact]
	public void AGamesStartAndFinishAskWhetherItCanRecordAndRecordNothingWhenItCannot()
	{
		StartLevel();
		// Cleared after StartLevel so only calls made while the game is driven remain. The start
		// and the finish each add one IsRecordingSupported.
		Debug.Messages.Clear();

		Assert.True(Drive());

		Assert.Equal(new[] { "IsRecordingSupported", "IsRecordingSupported" }, VideoCalls());
		// No message mentioning RECORDING or THUMB may appear, showing no recording or thumbnail
		// work began.
		Assert.DoesNotContain(Debug.Messages, m => m.Contains("RECORDING") || m.Contains("THUMB"));
	}

	[Theory]
	[InlineData(ShowElementWithVideoReplySupport.VideoAccessibility.Recording)]
	[InlineData(ShowElementWithVideoReplySupport.VideoAccessibility.WatchingOnly)]
	public void AnElementShowsItsStateWithoutReplaySupport(ShowElementWithVideoReplySupport.VideoAccessibility type)
	{
		StartLevel();
		Func<bool, GameObject> element = state =>
		{
			GameObject go = new GameObject("Replay");
			// Unity delays Awake and OnEnable on an inactive object until it is activated, so the
			// component sees state and type already set.
			go.SetActive(false);
			ShowElementWithVideoReplySupport show = go.AddComponent<ShowElementWithVideoReplySupport>();
			show.stateWithVideoAdSupport = state;
			show.type = type;
			go.SetActive(true);
			return go;
		};

		// Without replay support, an element flagged to show with support ends hidden, and one
		// flagged false stays shown, for both accessibility types.
		Assert.False(element(true).activeInHierarchy);
		Assert.True(element(false).activeInHierarchy);
	}

	[Fact]
	public void TheReplayButtonsReachThePluginManagerWithTheLevelsNumberModeAndSavedScore()
	{
		StartLevel();
		// The game is driven to its end first so that game.Score.finalScore holds the saved score
		// the buttons report.
		Assert.True(Drive());
		Debug.Messages.Clear();

		// Clicks happen in this order: open menu, play, share. Each button carries exactly one
		// command component.
		foreach (Type command in new[] { typeof(OpenVideoReplayMenuCommand), typeof(PlayVideoReplayCommand), typeof(ShareVideoReplayCommand) })
			Host.Click(new GameObject(command.Name, typeof(Button), command));

		// The same three metadata calls precede both play and share, but not the menu, carrying
		// level 1, the mode name Career and the final score.
		string[] metadata = { "SetVideoMetadata level=1", "SetVideoMetadata level_name=Career", "SetVideoMetadata score=" + game.Score.finalScore };
		Assert.Equal(new[] { "ShowVideoManager" }.Concat(metadata).Concat(new[] { "PlayLastRecordingVideo" })
			.Concat(metadata).Concat(new[] { "VideoSharingModal" }), VideoCalls());
	}

	[Fact]
	public void AThumbnailErrorPutsTheDefaultTextureOnTheMaterial()
	{
		StartLevel();
		LoadVideoReplayThumbnail thumbnail = new GameObject("Thumbnail").AddComponent<LoadVideoReplayThumbnail>();
		thumbnail.mat = new Material();
		thumbnail.defaultTexturePath = "VideoReplay/DefaultThumbnail";
		// One frame lets the component start before the load result is delivered.
		Host.Frame();

		// The load is expected to fail, so the component falls back to defaultTexturePath, whose
		// last segment is the expected texture name.
		PluginManager.LoadThumbnailFromFile(Path.Combine(Application.persistentDataPath, "thumbnail.png"));

		Assert.Equal("DefaultThumbnail", thumbnail.mat.mainTexture.name);
	}
}

/// <summary>
/// The plugin manager's other parts: FastHash, the Facebook notification handler, the remote
/// configuration's prompt and the debug screens.
/// </summary>
public class PluginManagerPartsTests : EngineTest
{
	public PluginManagerPartsTests()
	{
		// Set back to null so the next hash reads the local parameters again.
		foreach (string field in new[] { "updateVersionBelow1913", "updateVersionBelow14", "useUdidToHash" })
			typeof(FastHash).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		AdManager.Close();
		LeadBoltAndroidManager.Instance.Close();
	}

	static void StartPluginManager()
	{
		PluginManager.StartPluginManager();
		// Fails the test if readiness does not arrive within the limit of 600.
		Assert.True(Host.RunUntil(() => PluginManager.IsPluginManagerReady, 600));
	}

	[Fact]
	public void BeforeThePluginManagerIsReadyTheHashIsTheTextsMd5()
	{
		Assert.Equal("1cb251ec0d568de6a929b520c4aed8d1", FastHash.GenerateFastUniqueHash("text"));
	}

	[Theory]
	[InlineData(null, null, null, "text", "a0e80bda1ca182c930b86b30ef79c3f8")]
	[InlineData("TRUE", null, null, "appId", "011e9ae9b1c2019072c2f7705b11aaec")]
	[InlineData("FALSE", "TRUE", null, "text", "NQAnADoANQAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=")]
	[InlineData("FALSE", "FALSE", "TRUE", "text", "b0ba4f02b13177bbcfc8eef295aac341")]
	[InlineData("FALSE", "FALSE", "FALSE", "text", "1cb251ec0d568de6a929b520c4aed8d1")]
	public void TheUniqueHashFollowsTheLocalParameters(string useIdForVendor, string below14, string useUdid, string text, string hash)
	{
		// Gives the id-for-vendor branch a value to hash.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "IdForVendor.txt"), "VENDOR");
		StartPluginManager();
		// Reflection reaches the running platform manager's private localParameters, so writing
		// keys here selects the branch FastHash takes.
		var local = (Dictionary<string, string>)typeof(PlatformPluginManager).GetField("localParameters", BindingFlags.Instance | BindingFlags.NonPublic)
			.GetValue(UnityEngine.Object.FindObjectOfType<BlackBerryPluginManager>());
		string[] keys = { "USE_ID_FOR_VENDOR", "UPDATE_VERSION_BELOW_1_4", "USE_UDID_TO_HASH" };
		string[] values = { useIdForVendor, below14, useUdid };
		// Null entries are not written, so the first row uses whatever the manager already holds.
		for (int i = 0; i < keys.Length; i++)
			if (values[i] != null) local[keys[i]] = values[i];

		Assert.Equal(hash, FastHash.GenerateFastUniqueHash(text));
	}

	[Fact]
	public void TheFacebookNotificationObserverRaisesItsEventWhenTheNativeMessageArrives()
	{
		GameObject go = new GameObject("FBNotificationObserver", typeof(FBNotificationObserver));
		int launched = 0;
		go.GetComponent<FBNotificationObserver>().LaunchedAfterFBNotifcationEvent += () => launched++;

		// Looked up by name, as a native message would be, and delivered with SendMessage.
		GameObject.Find("FBNotificationObserver").SendMessage("LaunchedAfterFBNotif", "");

		Assert.Equal(1, launched);
	}

	[Fact]
	public void ANewerConfigurationWithoutAValvitixPromptShowsNone()
	{
		StartPluginManager();
		PluginManager.ShowValvitixPrompt();
		Assert.Equal("New game", NativeDialogs.Title);
		NativeDialogs.Press("Later");
		int changed = 0;
		// Subscribed before the refresh so the change event cannot be missed.
		PlatformPluginManager.ConfigurationWasChangedEvent += () => changed++;
		string file = Path.Combine(Application.persistentDataPath, "config.xml");
		File.WriteAllText(file, "<config><value key=\"ADS_SEQUENCE\" type=\"sequence\">BBA</value></config>");

		// The file URI makes the refresh read the local file, whose only value is ADS_SEQUENCE.
		PluginManager.RefreshConfig(new Uri(file).AbsoluteUri);
		Assert.True(Host.RunUntil(() => changed == 1, 600));
		PluginManager.ShowValvitixPrompt();

		Assert.Null(NativeDialogs.Title);
	}

	[Fact]
	public void TheDebugScreensButtonsReachTheirSdks()
	{
		new GameObject("DebugScreens", typeof(GUIShowPromo), typeof(LeadBoltTestScript), typeof(PushWooshUITest));
		// A frame after each press lets its handler run before the next one.
		Action<string> press = text => { Host.Press(text); Host.Frame(); };

		press("Show Promo");
		press("LB ShowAD");
		// Registering before any start creates no push component.
		press("PUSH REG");
		Assert.Null(UnityEngine.Object.FindObjectOfType<PushNotificationsAndroid>());
		press("PUSH START");
		press("PUSH START");
		press("PUSH REG");

		Assert.Equal("CROSS_PROMO", AdManager.Showing);
		Assert.Equal("YOUR_LEADBOLT_SECTION_ID", LeadBoltAndroidManager.Instance.Showing);
		// Two starts must still leave a single push component, which has a token after the last
		// registration.
		PushNotificationsAndroid push = (PushNotificationsAndroid)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(PushNotificationsAndroid)));
		Assert.NotNull(push.PushToken);
	}
}
