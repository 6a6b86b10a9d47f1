using UnityEngine;
using System.Collections.Generic;

public class CarrerOrIAPCondition : ButtonCondition
{
	public IAP.IAPItemID		itemID;
	public GameMode				gameMode;
	public string 				menuPopupName;
	List<LevelScoreData>		CurrentModeScoreData;

	/// <summary>
	/// Passes when the item or its dependencies are bought or the mode is fully completed;
	/// otherwise opens the popup menu, so each failed check shows it.
	/// </summary>
	public override bool IsFullfiled ()
	{
		if(IAP.StoreManager.Instance.ItemOrDependenciesPurchaseCheck(itemID) || isCarrerCompleted())
			return true;
		else
			MenuManager.Instance.OpenMenu(menuPopupName,true);

		return false;
	}

	bool isCarrerCompleted()
	{
		// Only Normal difficulty and the default vehicle are checked.
		CurrentModeScoreData = LevelScoreDataManager.Instance.LoadModeScores(gameMode,GameDifficulty.Normal,VehicleType.DefaultVehicle);
		bool completed = true;
		for(int i=0;i<CurrentModeScoreData.Count;i++)
		{
			// Any state other than Locked or Unlocked counts as done; an empty score list returns
			// true.
			if(CurrentModeScoreData[i].levelState==LevelState.Locked || CurrentModeScoreData[i].levelState==LevelState.Unlocked)
				completed = false;	
		}
		return completed;
	}
}
