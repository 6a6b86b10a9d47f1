/*
 * Sends analytics events for the current level's start, restart, crash and finish, all carrying
 * one parameter set built in Start. The handlers are hooked to GameManager in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Settings;

public class StatsTrackingController : MonoBehaviour {

	private Dictionary<string, string> levelData;

	private void OnDestroy(){
		if (GameManager.Instance != null){
			GameManager.Instance.GameStarted -= HandleGameStarted;
			GameManager.Instance.GameFinished -= HandleGameFinished;
			GameManager.Instance.GameRestart -= HandleGameRestart;
		}
	}

	private void Start(){
		GameMode[] gameModes = GameConfigDataManager.Instance.Config.gameModeOrder;
		
		int levelCount=0;
		
		// Sums level counts of the modes before the current one in gameModeOrder so level numbers
		// become global; if the current mode is absent, all modes are summed.
		for (int i=0;i<gameModes.Length;i++){
			if (gameModes[i] == GameSettings.Instance.levelSettings.GameMode){
				break;	
			}else{
				string[] levelList = LevelDataManager.Instance.GetLevelList(gameModes[i]);
				if (levelList != null){
					levelCount+=levelList.Length;
				}
			}
		}
		
		string levelName = GameSettings.Instance.levelSettings.LevelName.Replace("level", string.Empty);
		
		int levelNumber;
		
		// Example: earlier modes with 10 and 8 levels and a level named level3 give 18 + 3 = 21; a
		// name that is not numeric after removing "level" is sent unchanged.
		if (Int32.TryParse(levelName, out levelNumber)){
			int levelIndex = levelCount+levelNumber;
			levelName = levelIndex.ToString();
		}else{
			levelName = GameSettings.Instance.levelSettings.LevelName;	
		}
		
		levelData = new Dictionary<string, string>(){
			{"GameMode", GameSettings.Instance.levelSettings.GameMode.ToString()},
			{"GameDifficulty", GameSettings.Instance.levelSettings.GameDifficulty.ToString()},
			{"Vehicle", GameSettings.Instance.levelSettings.VehicleType.ToString()},
			{"Level", levelName},			
			{"GameMode_Level", GameSettings.Instance.levelSettings.GameMode.ToString()+"_"+GameSettings.Instance.levelSettings.LevelName} 
		};
		
		GameManager.Instance.GameStarted += HandleGameStarted;
		GameManager.Instance.GameFinished += HandleGameFinished;
		GameManager.Instance.GameRestart += HandleGameRestart;
	}
	
	
	private void HandleGameRestart()
	{
		PluginManager.LogEvent("RESTARTED", levelData);
	}

	private void HandleGameStarted()
	{
		PluginManager.LogEvent("STARTED", levelData);
	}

	private void HandleGameFinished()
	{
		// A Failed result is logged as CRASHED, any other result as FINISHED.
		if (GameManager.Instance.GameResult == GameResult.Failed){
			PluginManager.LogEvent("CRASHED", levelData);
		}else{
			PluginManager.LogEvent("FINISHED", levelData);
		}
	}
}
