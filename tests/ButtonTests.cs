/*
 * Each test builds the scene with StartLevel, adds a bare button carrying the command and
 * condition components under test, clicks it through Host.Click, and reads the outcome. The
 * outcome is read from menu states, PlayerPrefs counters or the saved Career score file.
 * BlackBerryInappProvider.Pay makes the game treat an item as bought, which for the skip shows as
 * a PlayerPrefs count of 1. Tests about the once-per-version unlock call Host.Reset and StartLevel
 * a second time to see what a later start of the app does.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IAP;
using UnityEngine;
using Xunit;

/// <summary>
/// Buttons of the game scene, clicked through the stand-in, with the commands and conditions on them.
/// </summary>
public class ButtonTests : GameTest
{
	/// <summary>
	/// Every button has the same name. Only the component types passed in make one button differ
	/// from another.
	/// </summary>
	static GameObject Button(params Type[] parts)
	{
		return new GameObject("Button", parts);
	}

	/// <summary>
	/// Reads the file on disk rather than the manager, so it shows what was saved. Index 1 is the
	/// second level. A level with an empty dictionary counts as Locked; otherwise the
	/// DefaultVehicle entry decides.
	/// </summary>
	static LevelState SavedState(int level)
	{
		var saved = SavedScores();
		return saved[level].Count == 0 ? LevelState.Locked : saved[level][VehicleType.DefaultVehicle].levelState;
	}

	[Fact]
	public void OpenMenuOnTopOpensItsMenuAndKeepsTheOneBelowOpen()
	{
		StartLevel();
		MenuWindow pause = AddMenu("PauseMenu"), settings = AddMenu("Settings");
		// PauseMenu is opened first so that Settings opens on top of it. Closing Settings
		// afterwards must leave PauseMenu as the current menu again.
		MenuManager.Instance.OpenMenu("PauseMenu");
		GameObject button = Button(typeof(Button), typeof(OpenMenuOnTopCommand));
		button.GetComponent<OpenMenuOnTopCommand>().menuName = "Settings";

		Host.Click(button);

		Assert.Equal(MenuWindow.MenuState.Open, settings.CurrentMenuState);
		Assert.Equal(MenuWindow.MenuState.Open, pause.CurrentMenuState);
		MenuManager.Instance.CloseMenu("Settings");
		Assert.Same(pause, MenuManager.Instance.CurrentMenu);
	}

	[Fact]
	public void ToggleOpensAndClosesItsMenuAndFollowsAMenuClosedElsewhere()
	{
		StartLevel();
		MenuWindow settings = AddMenu("Settings");
		GameObject button = Button(typeof(SwitchButton), typeof(ToggleMenuOnTopCommand));
		button.GetComponent<ToggleMenuOnTopCommand>().menuName = "Settings";
		Host.Frame();

		Host.Click(button);
		Assert.Equal(MenuWindow.MenuState.Open, settings.CurrentMenuState);
		Host.Click(button);
		Assert.Equal(MenuWindow.MenuState.Closed, settings.CurrentMenuState);
		// The third click opens the menu again, and then the manager closes it without the button.
		// The SwitchButton must follow that and report false.
		Host.Click(button);
		MenuManager.Instance.CloseMenu("Settings");

		Assert.False(button.GetComponent<SwitchButton>().State);
		Assert.Equal(MenuWindow.MenuState.Closed, settings.CurrentMenuState);
	}

	[Fact]
	public void SkipLevelUnlocksTheNextLevelUsesOneSkipAndHides()
	{
		StartLevel();
		// Buying adds one skip; clicking must spend it, taking the count back to 0.
		BlackBerryInappProvider.Pay("iap_skip_level");
		Assert.Equal(1, PlayerPrefs.GetInt("iap_skip_level"));
		GameObject button = Button(typeof(Button), typeof(UnlockLevelCommand));
		Assert.True(button.activeInHierarchy);

		Host.Click(button);

		Assert.Equal(LevelState.Unlocked, SavedState(1));
		Assert.Equal(0, PlayerPrefs.GetInt("iap_skip_level"));
		Assert.False(button.activeInHierarchy);
	}

	[Fact]
	public void SkipLevelIsHiddenOnTheModesLastLevel()
	{
		string[] levels = LevelDataManager.Instance.GetLevelList(GameMode.Career);
		// The final entry of the Career list, for which there is no next level to unlock.
		StartLevel(levels[levels.Length - 1]);

		Assert.False(Button(typeof(Button), typeof(UnlockLevelCommand)).activeInHierarchy);
	}

	/// <summary>A button to the second mode's levels, for owners of all levels or players who finished the career.</summary>
	static GameObject GatedButton()
	{
		AddMenu("Shop");
		AddMenu("Levels");
		// The condition sits before the command. While the item is unpaid and the career is
		// unfinished, a click opens the popup menu named here instead of running the command.
		GameObject button = Button(typeof(Button), typeof(CarrerOrIAPCondition), typeof(OpenMenuOnTopCommand));
		CarrerOrIAPCondition condition = button.GetComponent<CarrerOrIAPCondition>();
		condition.itemID = IAPItemID.iap_level_all;
		condition.menuPopupName = "Shop";
		button.GetComponent<OpenMenuOnTopCommand>().menuName = "Levels";
		return button;
	}

	[Fact]
	public void UnpaidWithTheCareerNotCompleteTheButtonOpensTheShopInsteadUntilTheItemIsBought()
	{
		StartLevel();
		GameObject button = GatedButton();

		Host.Click(button);
		Assert.Equal(MenuWindow.MenuState.Open, MenuManager.Instance.GetMenu("Shop").CurrentMenuState);
		Assert.Equal(MenuWindow.MenuState.Closed, MenuManager.Instance.GetMenu("Levels").CurrentMenuState);
		// After the purchase the same button runs its command and opens Levels.
		BlackBerryInappProvider.Pay("iap_level_all");
		Host.Click(button);

		Assert.Equal(MenuWindow.MenuState.Open, MenuManager.Instance.GetMenu("Levels").CurrentMenuState);
	}

	[Fact]
	public void WithEveryLevelOfTheModeFinishedTheButtonRunsUnpaid()
	{
		StartLevel();
		// Finishes level1 first, then marks every Career level Gold and saves the list, so the
		// condition finds the whole mode complete.
		Assert.True(Drive());
		List<LevelScoreData> scores = LevelScoreDataManager.Instance.LoadModeScores(GameMode.Career, GameDifficulty.Normal, VehicleType.DefaultVehicle);
		foreach (LevelScoreData score in scores)
			score.levelState = LevelState.Gold;
		LevelScoreDataManager.Instance.SaveModeScores(scores, GameMode.Career, GameDifficulty.Normal, VehicleType.DefaultVehicle);
		GameObject button = GatedButton();

		Host.Click(button);

		Assert.Equal(MenuWindow.MenuState.Closed, MenuManager.Instance.GetMenu("Shop").CurrentMenuState);
		Assert.Equal(MenuWindow.MenuState.Open, MenuManager.Instance.GetMenu("Levels").CurrentMenuState);
	}

	[Fact]
	public void OwningAllLevelsUnlocksEveryLevelOncePerAppVersion()
	{
		// Paid before the first start, so that start already finds the item owned and unlocks the
		// second level.
		BlackBerryInappProvider.Pay("iap_level_all");
		StartLevel();
		Assert.Equal(LevelState.Unlocked, SavedState(1));

		Host.Reset();
		StartLevel();

		// After the second start the log must hold exactly one UNLOCKING ALL line, because the
		// version was already recorded as checked.
		Assert.Single(Debug.Messages, m => m.StartsWith("UNLOCKING ALL"));
	}

	[Fact]
	public void UnpaidNothingIsUnlockedAndTheVersionIsNotCheckedAgain()
	{
		// An unpaid first start still records the version as checked.
		StartLevel();
		Assert.Equal(LevelState.Locked, SavedState(1));
		BlackBerryInappProvider.Pay("iap_level_all");

		Host.Reset();
		// This start finds the item owned, yet the second level stays Locked, because the check is
		// not run again for the same version.
		StartLevel();

		Assert.Equal(LevelState.Locked, SavedState(1));
	}
}
