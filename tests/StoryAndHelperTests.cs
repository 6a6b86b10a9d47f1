using System;
using System.Collections.Generic;
using System.IO;
using Settings;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene as the example creates it, with no dialog open and an 800x480 screen.
/// </summary>
public abstract class SceneTest : GameTest
{
	protected SceneTest()
	{
		NativeDialogs.Cancel();
		Host.SetScreenSize(800, 480);
	}

	/// <summary>Whether the plugin manager had read its configuration when the scene's app start reported initialised.</summary>
	protected bool configurationReadWhenInitialised;

	/// <summary>Runs the scene until its app start reports initialised (the configuration is read in real time) and the level waits.</summary>
	protected void StartScene()
	{
		bool initialized = false;
		Action done = () => { initialized = true; configurationReadWhenInitialised = PluginManager.IsPluginManagerReady; };
		ApplicationInitialization.InitializedEvent += done;
		game = Scene.Create();
		RunUntil(() => initialized && game.GameState == GameState.WaitingForPlayer);
		ApplicationInitialization.InitializedEvent -= done;
	}

	protected static void RunUntil(Func<bool> condition)
	{
		Assert.True(Host.RunUntil(condition, 600));
	}

	protected static MenuWindow.MenuState State(string menu)
	{
		return MenuManager.Instance.GetMenu(menu).CurrentMenuState;
	}
}

public class StoryTests : SceneTest
{
	readonly List<string> shown = new List<string>();
	string[] texts = new string[3];

	/// <summary>Runs frames, noting each line as a window shows it: window, avatar, text, and whether the game is paused.</summary>
	bool RunNotingLines(Func<bool> until)
	{
		StoryLineWindow[] windows = StoryManager.Instance.lineWindows;
		return Host.RunUntil(() =>
		{
			for (int i = 0; i < windows.Length; i++)
				if (windows[i].linesFont.text != texts[i])
				{
					texts[i] = windows[i].linesFont.text;
					shown.Add(i + " " + windows[i].avatarMaterial.mainTexture.name + ": " + texts[i] + (Time.timeScale == 0 ? " (paused)" : ""));
				}
			return until();
		}, 3000);
	}

	[Fact]
	public void TheStartDialogPlaysPausedThenTheLevelWaitsAndTheEndDialogPlaysBeforeTheEndScreen()
	{
		GameSettings.Instance.levelSettings.LevelName = "story";
		game = Scene.Create();
		game.GameFinished += () => shown.Add("end screen");

		Assert.True(RunNotingLines(() => game.GameState == GameState.WaitingForPlayer));
		Assert.Equal(new[] {
			"0 avatar_tom: The boss wants his car in the garage. (paused)",
			"0 avatar_tom: Quick, before he sees the scratch! (paused)",
			"1 avatar_ann: Drive past the flag, then park it. (paused)",
			"0 avatar_tom: Go! (paused)" }, shown);
		MenuManager.Instance.CloseMenu("Help");
		Host.Frames(30);
		Assert.Equal(GameState.WaitingForPlayer, game.GameState);
		Assert.Equal(MenuWindow.MenuState.Closed, State("StoryMenu"));
		shown.Clear();

		Input.SetAxis("Vertical", 1);
		Assert.True(RunNotingLines(() => game.GameState == GameState.EndGameScreen));

		// Bob, new in the end dialog, takes the free window; Tom keeps his window and his avatar.
		Assert.Equal(new[] {
			"2 avatar_bob: Who parked my car?",
			"0 avatar_tom: Nobody, boss. It was there all along.",
			"end screen" }, shown);
	}

	[Fact]
	public void AThrottleHeldFromTheLoadStartsTheGameAfterTheStartDialogAndNotBefore()
	{
		GameSettings.Instance.levelSettings.LevelName = "story";
		Input.SetAxis("Vertical", 1);
		game = Scene.Create();
		bool dialogFinished = false;
		StoryManager.Instance.DialogFinished += () => dialogFinished = true;

		Assert.True(Host.RunUntil(() => game.GameState == GameState.Playing, 3000));
		Assert.True(dialogFinished);
		Host.Frames(30);
		Assert.Equal(GameState.Playing, game.GameState);
	}

	[Fact]
	public void ALevelWithoutAStoryGoesStraightOn()
	{
		StartLevel();
		var opened = new List<string>();
		MenuManager.Instance.MenuOpened += menu => opened.Add(menu.name);

		Assert.True(Drive());

		Assert.Empty(opened);
		Assert.All(StoryManager.Instance.lineWindows, window => Assert.Null(window.linesFont.text));
	}
}

public class HelpWatcherTests : SceneTest
{
	[Fact]
	public void HelpOpensPausedOnTheFirstLoadOnlyAlsoAfterTheProgramStartsAgain()
	{
		StartScene();
		Assert.Equal(MenuWindow.MenuState.Open, State("Help"));
		Assert.Equal(0f, Time.timeScale);
		MenuManager.Instance.CloseMenu("Help");
		Assert.Equal(1f, Time.timeScale);
		game.RestartLevel();
		Assert.True(Host.RunUntil(() => game.GameState == GameState.WaitingForPlayer, 100));
		Assert.Equal(MenuWindow.MenuState.Closed, State("Help"));

		// The program starts again: a new scene, the settings read from the saved file.
		string data = Application.persistentDataPath;
		Host.Reset();
		Application.persistentDataPath = data;
		StartScene();

		Assert.Equal(MenuWindow.MenuState.Closed, State("Help"));
		Assert.Equal(1f, Time.timeScale);
	}
}

public class AndroidEscapeButtonTests : SceneTest
{
	static void Press(KeyCode key)
	{
		Input.SetKey(key, true);
		Host.Frame();
		Input.SetKey(key, false);
	}

	[Fact]
	public void EscapeAsksToExitNoResumesYesQuitsAndTheMenuKeyOpensThePauseMenu()
	{
		StartScene();
		MenuManager.Instance.CloseMenu("Help");
		AddMenu("PauseMenu");

		Press(KeyCode.Menu);
		Assert.Equal(MenuWindow.MenuState.Open, State("PauseMenu"));
		Press(KeyCode.Escape);
		Assert.Equal("Exit Game", NativeDialogs.Title);
		Assert.Equal(new[] { "YES", "NO" }, NativeDialogs.Buttons);
		Assert.Equal(0f, Time.timeScale);
		NativeDialogs.Press("NO");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Host.HasQuit);
		Press(KeyCode.Escape);
		NativeDialogs.Press("YES");

		Assert.True(Host.HasQuit);
	}
}

public class PromptAndConfigGestureTests : SceneTest
{
	/// <summary>
	/// The app is initialised once per program; the scene's handler, started before that in a fresh program, shows the
	/// prompt then, and one started after it (as here, a later scene's) shows it at once.
	/// </summary>
	[Fact]
	public void OnceTheAppIsInitialisedThePromptOfTheConfigurationShowsOnce()
	{
		StartScene();
		Assert.True(configurationReadWhenInitialised);
		NativeDialogs.Cancel();
		new GameObject("PromptHandler", typeof(PromptHandler));
		Host.Frame();
		Assert.Equal("New game", NativeDialogs.Title);
		Assert.Equal(new[] { "Later", "Show me" }, NativeDialogs.Buttons);
		NativeDialogs.Press("Later");

		new GameObject("ApplicationInitialization", typeof(ApplicationInitialization));
		Host.Frames(2);

		Assert.Null(NativeDialogs.Title);
	}

	static readonly Vector2[] corners = { new Vector2(10, 10), new Vector2(790, 10), new Vector2(790, 470), new Vector2(10, 470) };

	/// <summary>Taps the corners: 0 bottom left, 1 bottom right, 2 top right, 3 top left.</summary>
	static void Tap(params int[] order)
	{
		foreach (int corner in order)
		{
			Input.Tap(corners[corner].x, corners[corner].y);
			Host.Frame();
		}
	}

	[Fact]
	public void FiveCornersWithTheShopOpenOpenTheConfigPromptWhichReadsTheTestOrTheRemoteConfiguration()
	{
		StartScene();
		AddMenu("Shop");
		MenuManager.Instance.OpenMenu("Shop");

		Tap(0, 1, 2, 3, 1);
		Assert.Equal("config", NativeDialogs.Title);
		Assert.True(DragObserver.Instance.BlockTouches);
		NativeDialogs.Press("2");
		Assert.False(DragObserver.Instance.BlockTouches);
		RunUntil(() => PluginManager.GetRemoteParameter("PM_ADS_BAN_TRY") == "1");
		Tap(0, 1, 2, 3, 1);
		NativeDialogs.Press("1");
		RunUntil(() => PluginManager.GetRemoteParameter("PM_ADS_BAN_TRY") == "2");
	}

	[Fact]
	public void AWrongOrderTheShopClosedOrTheConfigurationSwitchOpenNothing()
	{
		StartScene();
		NativeDialogs.Cancel();
		AddMenu("Shop");
		MenuManager.Instance.OpenMenu("Shop");
		Tap(0, 1, 2, 2, 3, 1);
		Assert.Null(NativeDialogs.Title);
		MenuManager.Instance.CloseMenu("Shop");
		Tap(0, 1, 2, 3, 1);
		Assert.Null(NativeDialogs.Title);

		string config = Path.Combine(Application.persistentDataPath, "config.xml");
		File.WriteAllText(config, "<config><value key=\"DISABLE_CONFIG_GESTURE\" type=\"standard\">TRUE</value></config>");
		PluginManager.RefreshConfig(new Uri(config).AbsoluteUri);
		RunUntil(() => PluginManager.GetRemoteParameter("DISABLE_CONFIG_GESTURE") == "TRUE");
		// A scene loaded now has a gesture that reads the configuration as it wakes.
		UnityEngine.Object.DestroyImmediate(GameObject.Find("PluginManagerConfigPrompt"));
		new GameObject("PluginManagerConfigPrompt", typeof(PluginManagerConfigPrompt));
		MenuManager.Instance.OpenMenu("Shop");
		Tap(0, 1, 2, 3, 1);

		Assert.Null(NativeDialogs.Title);
	}
}
