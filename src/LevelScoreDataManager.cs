/*
 * Keeps each game mode and difficulty's scores as a list indexed by level, where each entry maps a
 * vehicle type to its score data, and stores each list as a serialized text file.
 * LoadModeScoresRaw is the single path that fills an in-memory cache from disk, creating or
 * padding lists to match LevelDataManager's level list. Reads and unlocks go through that cache,
 * and every change writes the whole list back. The public SaveModeScores patches the cached list,
 * so its mode and difficulty must have been loaded first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LevelScoreDataManager {

	private static LevelScoreDataManager instance;

	private readonly string scorePath = "Scores/";
	private readonly string fileExtension = ".txt";
	/// <summary>
	/// Filled lazily by LoadModeScoresRaw; lists are held by reference, so edits by ScoreRules or
	/// the unlock methods change the cached copy before it is written.
	/// </summary>
	private Dictionary<ScoreCacheKey, List<Dictionary<VehicleType, LevelScoreData>>> scoresCache = new Dictionary<ScoreCacheKey, List<Dictionary<VehicleType, LevelScoreData>>> ();

	public static LevelScoreDataManager Instance {
		get {
			if (instance == null) {
				instance = new LevelScoreDataManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// A mode X and difficulty Y give Scores/X_Y.txt under DataPath, built from the enums' ToString
	/// names.
	/// </summary>
	private string CreateScoreFilePath (GameMode gameMode, GameDifficulty gameDifficulty) {
		return FileUtils.DataPath + scorePath + gameMode + "_" + gameDifficulty + fileExtension;
	}

	private List<Dictionary<VehicleType, LevelScoreData>> LoadModeScoresRaw (GameMode gameMode, GameDifficulty gameDifficulty) {
		List<Dictionary<VehicleType, LevelScoreData>> modeScores;
		ScoreCacheKey key = new ScoreCacheKey (gameMode, gameDifficulty);
		// On a miss the file is read if present; a missing file, null result or empty list goes to
		// InitModeScoreData, while a non-empty list is padded to the current level count.
		if (!scoresCache.TryGetValue (key, out modeScores)) {
			CreatePathIfNotExists ();
			string path = CreateScoreFilePath (gameMode, gameDifficulty);
			if (File.Exists (path)) {
				string fileText = File.ReadAllText (path);
				modeScores = Serializer.Deserialize<List<Dictionary<VehicleType, LevelScoreData>>> (fileText);
				scoresCache [key] = modeScores;
			}
			if (modeScores == null || modeScores.Count == 0) {
				modeScores = InitModeScoreData (gameMode, gameDifficulty);
			} else {
				modeScores = MatchScoresWithLevelCount (modeScores, gameMode, gameDifficulty);
			}
			scoresCache [key] = modeScores;
		}
		return modeScores;
	}

	public List<LevelScoreData> LoadModeScores (GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType) {
		return ScoreRules.ExtractScores (vehicleType, LoadModeScoresRaw(gameMode, gameDifficulty));
	}

	public void SaveModeScores (List<LevelScoreData> scoreList, GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType) {
		List<Dictionary<VehicleType, LevelScoreData>> loadedScores;
		ScoreCacheKey key = new ScoreCacheKey (gameMode, gameDifficulty);
		if (scoresCache.TryGetValue(key, out loadedScores)) {
			ScoreRules.ApplyScores (vehicleType, scoreList, ref loadedScores);
		} else {
			Debug.Log ("<<<<>>>> NOT FOUND IN CACHE");
		}
		SaveModeScores (loadedScores, gameMode, gameDifficulty);
	}

	private void SaveModeScores (List<Dictionary<VehicleType, LevelScoreData>> modeScores, GameMode gameMode, GameDifficulty gameDifficulty)
	{
		string fileText = Serializer.Serialize(modeScores);
		File.WriteAllText(CreateScoreFilePath(gameMode, gameDifficulty), fileText);
	}

	private void CreatePathIfNotExists(){
		FileUtils.CreateDirectoryInDataPath(scorePath);
	}

	/// <summary>
	/// One empty dictionary per level, with level 0 unlocked for every vehicle type, so a fresh
	/// save has a playable first level; an empty level list unlocks nothing. The result is written
	/// at once.
	/// </summary>
	private List<Dictionary<VehicleType, LevelScoreData>> InitModeScoreData(GameMode gameMode, GameDifficulty gameDifficulty)
	{
		string[] gameModeLevelList = LevelDataManager.Instance.GetLevelList(gameMode);
		List<Dictionary<VehicleType, LevelScoreData>> modeScores = new List<Dictionary<VehicleType, LevelScoreData>>();
		for (int i = 0; i < gameModeLevelList.Length; i++) {
			modeScores.Add(new Dictionary<VehicleType, LevelScoreData>());
		}
		if (modeScores.Count > 0) {
			foreach(VehicleType vehicleType in System.Enum.GetValues(typeof(VehicleType))){
				LevelScoreData levelScore = new LevelScoreData();
				levelScore.levelState = LevelState.Unlocked;
				modeScores[0][vehicleType] = levelScore;
			}
		}
		SaveModeScores(modeScores, gameMode, gameDifficulty);
		return modeScores;
	}

	/// <summary>
	/// Only reached with a non-empty list, so lastUnlockIndex - 1 is valid. Example: 5 saved
	/// entries and 8 levels append entries 5 to 7, and each vehicle with starCount above zero at
	/// index 4 gets index 5 unlocked. Longer or equal lists return unchanged.
	/// </summary>
	private List<Dictionary<VehicleType, LevelScoreData>> MatchScoresWithLevelCount(List<Dictionary<VehicleType, LevelScoreData>> scores, GameMode mode, GameDifficulty difficulty){
		string[] gameModeLevelList = LevelDataManager.Instance.GetLevelList(mode);
		if (gameModeLevelList.Length > scores.Count){
			int lastUnlockIndex = scores.Count;
			for (int i = scores.Count; i < gameModeLevelList.Length; i++){
				scores.Add(new Dictionary<VehicleType, LevelScoreData>());
			}
			Dictionary<VehicleType, LevelScoreData> prevScores = scores[lastUnlockIndex - 1];
			
			foreach (VehicleType vehicleType in prevScores.Keys){
				LevelScoreData data = prevScores[vehicleType];
				if (data != null && data.starCount > 0){
					LevelScoreData newData = new LevelScoreData();
					newData.levelState = LevelState.Unlocked;
					scores[lastUnlockIndex][vehicleType] = newData;
				}
				SaveModeScores(scores, mode, difficulty);
			}
		}
		return scores;
	}

	/// <summary>
	/// Loads or creates every mode and difficulty file, adds entries for missing vehicles, turns
	/// Locked into Unlocked while leaving other states alone, then writes each list.
	/// </summary>
	public void UnlockAllLevels(){
		foreach (GameMode mode in System.Enum.GetValues(typeof(GameMode))){
			foreach (GameDifficulty difficulty in System.Enum.GetValues(typeof(GameDifficulty))){
				List<Dictionary<VehicleType, LevelScoreData>> scores = LoadModeScoresRaw(mode, difficulty);
				if (scores != null){						
					foreach (Dictionary<VehicleType, LevelScoreData> scoreDic in scores){
						foreach (VehicleType vehicle in System.Enum.GetValues(typeof(VehicleType))){
							LevelScoreData score;
							if (!scoreDic.TryGetValue(vehicle, out score)){
								score = new LevelScoreData();
								scoreDic[vehicle] = score;
							}
							if (score.levelState == LevelState.Locked){
								score.levelState = LevelState.Unlocked;
							}
						}
					}
				}
				SaveModeScores(scores, mode, difficulty);
			}
		}
	}

	public void UnlockLevel(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, int levelIndex){
		List<Dictionary<VehicleType, LevelScoreData>> modeScores = LoadModeScoresRaw(gameMode, gameDifficulty);
		// An out-of-range index changes and writes nothing.
		if (levelIndex >= 0 && levelIndex < modeScores.Count)
		{
			foreach (VehicleType vt in ScoreRules.GetVehiclesForLevelUnlock(vehicleType)){
				LevelScoreData score;
				if (modeScores[levelIndex].TryGetValue(vt, out score) == false)
				{
					score = new LevelScoreData();
					modeScores[levelIndex][vt] = score;
				}
				score.levelState = LevelState.Unlocked;
			}
			SaveModeScores(modeScores, gameMode, gameDifficulty);
		}
	}

	/// <summary>
	/// As a struct of two enum fields it compares by value, so equal mode and difficulty pairs hit
	/// the same cache entry.
	/// </summary>
	public struct ScoreCacheKey
	{
		public GameMode gameMode;
		public GameDifficulty gameDifficulty;
		
		public ScoreCacheKey(GameMode gameMode, GameDifficulty gameDifficulty){
			this.gameMode = gameMode;
			this.gameDifficulty = gameDifficulty;
		}
	}
}
