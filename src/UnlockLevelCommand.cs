/*
 * Button that spends the skip-level consumable to unlock a later level for the current mode,
 * difficulty and vehicle, then hides itself; it also hides whenever the current level is the last
 * in the mode's list.
 */
using UnityEngine;

public class UnlockLevelCommand : ButtonCommand 
{

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();

		// If the end screen is already showing when this awakes, the last-level check runs now;
		// GameFinished reruns it on each later finish.
		if (GameManager.Instance != null)
		{
			if (GameManager.Instance.GameState == GameState.EndGameScreen)
			{
				OnEnable();
			}

			GameManager.Instance.GameFinished += HandleGameFinished;
		}
	}

	void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
			GameManager.Instance.GameFinished -= HandleGameFinished;
        }
    }

	void OnEnable()
	{
		string[] levels = LevelDataManager.Instance.GetLevelList(Settings.GameSettings.Instance.levelSettings.GameMode);
		// Example: with 5 levels in the list, index 4 gives 5 >= 5 and the button is hidden.
		if (GameManager.Instance.LevelIndex + 1 >= levels.Length)
		{
			gameObject.SetActiveRecursively(false);
		}
	}

	void HandleGameFinished()
	{
		OnEnable();
	}

	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);

		IAP.StoreManager.Instance.UnlockLevel(Settings.GameSettings.Instance.levelSettings.GameMode, 
		                                      Settings.GameSettings.Instance.levelSettings.GameDifficulty, 
		                                      Settings.GameSettings.Instance.levelSettings.VehicleType,
		                                      GameManager.Instance.LevelIndex + 2);
		IAP.StoreManager.Instance.UseConsumableItem(IAP.IAPItemID.iap_skip_level);

		this.gameObject.SetActiveRecursively(false);
	}
}
