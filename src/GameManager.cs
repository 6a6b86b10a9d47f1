/*
 * Drives one level's life cycle and is found lazily through Instance. Loading runs as a coroutine
 * chain: scenery, level data and vehicle settings come first. PrepareLoadedLevel then links the
 * scene's finish monitor and end animation, and a few waited frames later LevelLoaded is raised.
 * Play starts when the player gives input. From there the finish monitor, the end animation, an
 * optional story dialog and the end screen run in that order, and the end screen saves the score.
 * Other components react through the public events, and pausing uses Time.timeScale, which this
 * class sets only to 0 or 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Settings;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour {
	//---- Events ----//

	private bool wasFinished = false;

	public event Action LevelDataReloaded;

	public event Action LevelLoaded;

	public event Action VehicleLoaded;

	public event Action LevelPreload;

	public event Action GameRestart;

	public event Action GameStarted;

	public event Action EndGameAnimationStarted;

	public event Action GameFinished;

	public event Action<float> TimePenaltyApplied;

	public static event Action InstanceInit;

	public event Action TimeUp;

	//---- Instance ----//
	private static GameManager instance = null;

	/// <summary>
	/// Looks the manager up in the scene only while the cached reference is null, and raises the
	/// static InstanceInit each time a lookup finds one. Other components call this, so the first
	/// caller can trigger that event.
	/// </summary>
	public static GameManager Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof (GameManager)) as GameManager;
				if (instance != null) {
					OnInstanceInit();
				}
			}
			return instance;
		}
	}


	//---- Properties ----
	public Vehicle Vehicle { get; private set; }
	public Trailer Trailer { get; private set; }
	public Trailer[] Trailers { get; private set; }

	public VehicleSize VehicleSize { get; private set; }

	//Required Components In Level
	public GameFinishMonitor FinishMonitor { get; private set; }
	public EndGameAnimation EndGameAnimation { get; private set; }

	public List<LevelScoreData> CurrentModeScoreData { get; private set; }
	public LevelDataManager.LevelSettings CurrentLevelSettings { get; private set; }
	public int LevelIndex { get; private set; }
	public IScore Score { get; private set; }

	public bool IsLevelLoaded { get; private set; }
	public bool IsLoadingLevel { get; private set; } // It's only by scene. No external assets

	public bool IsGameStarted { get; private set; }
	public GameState GameState { get; private set; }
	public GameResult GameResult { get; private set; }

	public bool NextWasUnlocked { get; private set; }
	public bool NextUnlocked { get; private set; }

	public float ElapsedTime { get; private set; }
	public bool IsInfiniteTime { get; private set; }
	public float BestTime { get; private set; }

	bool isFirstStart = true;

	/// <summary>
	/// Reading this has a side effect: every read at or past the limit raises TimeUp again. For
	/// example, with BestTime 60 and ElapsedTime 61 it raises TimeUp and returns -1. With infinite
	/// time BestTime is negative, so any read raises it.
	/// </summary>
	public float TimeLeft {
		get {
			if ((BestTime - ElapsedTime) <= 0) {
				OnTimeUp();
			}
			return BestTime - ElapsedTime;
		}
	}

	/// <summary>
	/// Paused means gameplay is frozen through timeScale; PauseLevel is the only writer here, and
	/// it uses just 0 and 1.
	/// </summary>
	public bool IsPaused {
		get { return Time.timeScale == 0; }
	}

	/// <summary>
	/// Returns null when LevelIndex is past the loaded list. A LevelIndex of -1 is not caught by
	/// this check.
	/// </summary>
	public LevelScoreData CurrentScoreData {
		get { return CurrentModeScoreData.Count > LevelIndex ? CurrentModeScoreData[LevelIndex] : null; }
	}


	//---- Start ----//
	void Start() {
		// Clears any pause left from a previous scene before loading. Score data is reloaded first
		// so that LevelIndex-based lookups have a list to read.
		isFirstStart = true;
		Time.timeScale = 1;
		ReloadCurrentLevelsData();
		LoadLevel();
	}

	/// <summary>
	/// The folder of the level server that LoadLevelWWW reads "name.txt" from.
	/// </summary>
	public string levelURL = "http://www.levels.example/AdManager/Levels/";

	//---- Update ----//
	void Update() {
		if (IsGameStarted) {
			CalculateGameTime();
		}
	}

	//---- OnApplicationQuit ----//
	void OnApplicationQuit() {
		PauseLevel(false);
	}

	private void ResetStateParams() {
		// The first time threshold is the level's time limit, and a negative threshold means no
		// limit. ElapsedTime is only reset when level settings exist.
		if (CurrentLevelSettings != null) {
			BestTime = CurrentLevelSettings.timeThresholds[0];
			ElapsedTime = 0;
			IsInfiniteTime = BestTime < 0;
		}
		NextWasUnlocked = NextUnlocked = false;
		IsGameStarted = false;
		// A fresh score object also lets UnlockNextLevelCheck act, because it does nothing while
		// Score is null.
		Score = new LevelScore();
	}

	private void StartWaitingForPlayer() {
		// If the vehicle can already drive, play begins on the first throttle or brake input.
		// Otherwise it begins as soon as driving is allowed, with no input needed.
		if (Vehicle.CanDrive) {
			StartCoroutine("WaitForThrottle");
		} else {
			StartCoroutine("WaitForThrottleDelayedStart");
		}
	}


	//---- Public Methods ----//
	public void ReloadCurrentLevelsData() {
		// Score data is per mode, difficulty and vehicle type. It is reloaded before the unlock
		// check, which indexes it by LevelIndex.
		CurrentModeScoreData =
			LevelScoreDataManager.Instance.LoadModeScores(
				GameSettings.Instance.levelSettings.GameMode,
				GameSettings.Instance.levelSettings.GameDifficulty,
				GameSettings.Instance.levelSettings.VehicleType);
		UnlockNextLevelCheck();
		OnLevelDataReloaded();
	}

	public void LoadLevel() {
		LoadLevel(
			GameSettings.Instance.levelSettings.LevelName,
			GameSettings.Instance.levelSettings.SceneryName,
			GameSettings.Instance.levelSettings.GameMode,
			GameSettings.Instance.levelSettings.GameDifficulty,
			GameSettings.Instance.levelSettings.VehicleType);
	}

	private void LoadLevel(string levelName, string sceneryName, GameMode gameMode, GameDifficulty gameDifficulty,
		VehicleType vehicleType) {
		// Only one scene load may run at a time. The flag set below is cleared in OnLevelLoaded,
		// so a load that never signals blocks later loads.
		if (!IsLoadingLevel) {
			GameState = GameState.LoadingLevel;
			Debug.Log("Load level " + levelName + " Mode:" + gameMode + " Difficulty" +
			           gameDifficulty + " Vehicle:" + vehicleType);
			GameSettings.Instance.loadedLevelSettings.GameDifficulty = gameDifficulty;
			GameSettings.Instance.loadedLevelSettings.GameMode = gameMode;
			GameSettings.Instance.loadedLevelSettings.LevelName = levelName;
			GameSettings.Instance.loadedLevelSettings.VehicleType = vehicleType;

			string[] levelList = LevelDataManager.Instance.GetLevelList(gameMode);
			// IndexOf gives -1 when the name is not in the mode's list; LevelIndex keeps that
			// value.
			LevelIndex = Array.IndexOf(levelList, levelName);
			IsLoadingLevel = true;
			StartCoroutine(LoadingSequence(levelName, sceneryName, gameMode, gameDifficulty, vehicleType));
		} else {
			Debug.LogWarning("Loading of level already in progress. Wait for it to finish to load again");
		}
	}

	IEnumerator LoadingSequence(string levelName, string sceneryName, GameMode gameMode, GameDifficulty gameDifficulty,
		VehicleType vehicleType) {
		OnLevelPreload();
		SceneryDataManager.Instance.LoadScenery(sceneryName);
		// The two frames let the newly loaded scenery initialise before the level data is placed
		// into it.
		yield return StartCoroutine(Util.WaitForFrames(2));

		LevelDataManager.Instance.LoadLevel(levelName, gameMode, gameDifficulty, vehicleType);
		// Level settings are passed through the difficulty modifiers, so CurrentLevelSettings can
		// differ from the stored data.
		CurrentLevelSettings = SetLevelSettings(LevelDataManager.Instance.LastLoadedLevelData);
		VehicleSettingsManager.Instance.LoadVehicleSettings(gameDifficulty, vehicleType);
		PrepareLoadedLevel();
	}

	/// <summary>
	/// The loaded level's finish, time limit and vehicle, then the level-loaded signal.
	/// </summary>
	void PrepareLoadedLevel() {
		// The finish monitor and end animation are looked up and subscribed only while unset. As
		// long as these objects survive, later loads and restarts reuse them without adding
		// handlers again.
		if (FinishMonitor == null) {
			FinishMonitor = FindObjectOfType(typeof (GameFinishMonitor)) as GameFinishMonitor;
			if (FinishMonitor != null) {
				FinishMonitor.FinishGame += HandleFinishGame;
			}
		}
		if (EndGameAnimation == null) {
			EndGameAnimation = FindObjectOfType(typeof (EndGameAnimation)) as EndGameAnimation;
			if (EndGameAnimation != null) {
				EndGameAnimation.AnimationFinished += HandleEndGameAnimationFinished;
			}
		}
		ResetStateParams();
		OnVehicleLoaded();

		// Started by name; it waits some frames, then raises LevelLoaded and begins waiting for
		// the player.
		StartCoroutine("WaitForAwakesAndSignalLevelLoaded");
	}


	/// <summary>
	/// Unlike LoadLevel, this takes no IsLoadingLevel guard and updates levelSettings rather than
	/// loadedLevelSettings.
	/// </summary>
	public void LoadLevelWWW(string levelName, Action<string> downloadCallback) {
		string[] levelList = LevelDataManager.Instance.GetLevelList(GameSettings.Instance.levelSettings.GameMode);
		LevelIndex = Array.IndexOf(levelList, levelName);

		GameSettings.Instance.levelSettings.LevelName = levelName;

		OnLevelPreload();
		IsLevelLoaded = false;
		StartCoroutine(LoadLevelFromWWW(levelName, downloadCallback));
	}

	IEnumerator LoadLevelFromWWW(string levelName, Action<string> downloadCallback) {
		Debug.Log("START REQUEST:" + levelURL + levelName + ".txt");
		// The request URL is levelURL, then the level name, then ".txt".
		var dataRequest = new WWW(levelURL + levelName + ".txt");
		yield return dataRequest;

		// When the request fails, the callback gets its error and IsLevelLoaded stays false.
		if (string.IsNullOrEmpty(dataRequest.error)) {
			var levelData = Serializer.Deserialize<LevelDataManager.LevelData>(dataRequest.text);

			if (levelData != null) {
				LevelDataManager.Instance.LoadLevel(levelData, GameSettings.Instance.levelSettings.GameDifficulty);
				// The callback reports success before the modified settings and the level
				// preparation are done.
				downloadCallback(null);
				CurrentLevelSettings = SetLevelSettings(levelData);
				PrepareLoadedLevel();
			} else {
				downloadCallback("Serialization error");

				downloadCallback(dataRequest.text);
			}
		} else {
			downloadCallback(dataRequest.error);
		}
	}

	public void RestartLevel() {
		// GameRestart is raised before the state changes, so listeners still see the previous
		// GameState.
		OnGameRestart();
		GameState = GameState.RestartingLevel;
		// A restart needs level data that is already loaded. The vehicle is destroyed now and
		// rebuilt after a short wait.
		if (LevelDataManager.Instance.LastLoadedLevelData != null) {
			LevelDataManager.Instance.DestroyVehicle();
			StartCoroutine("WaitAndResetElements");
		} else {
			Debug.LogError("Cannot restart. Level was not loaded");
		}
	}

	private LevelDataManager.LevelSettings SetLevelSettings(LevelDataManager.LevelData levelData) {
		return LevelSettingsModifierManager.Instance.ModifySettings(levelData.settings,
			GameSettings.Instance.levelSettings.GameDifficulty);
	}


	/// <summary>
	/// Recomputing the settings reapplies the difficulty modifiers, for example after the
	/// difficulty changed.
	/// </summary>
	public void RestartLevelWithSettingsReload() {
		CurrentLevelSettings = SetLevelSettings(LevelDataManager.Instance.LastLoadedLevelData);
		RestartLevel();
	}

	IEnumerator WaitAndResetElements() {
		// Waits three frames after DestroyVehicle so the old vehicle is gone before elements are
		// reset and a new one is spawned.
		yield return StartCoroutine(Util.WaitForFrames(3));

		ResetStateParams();

		// Every registered level element gets its colliders on again, then its default transform
		// and its initial state.
		foreach (LevelElement element in LevelElementManager.Instance.Elements) {
			element.SetCollidersState(true);
			element.ResetTransformToDefault();
			element.ResetObjectState();
		}

		var sceneryElements = SceneryDataManager.Instance.GetAllElements();
		foreach (var sceneryElement in sceneryElements) {
			sceneryElement.ResetObjectState();
		}

		// VehicleLoaded, which also sets up Vehicle, Trailers and VehicleSize, only runs when a
		// vehicle was actually recreated.
		if (LevelDataManager.Instance.ReloadVehicle() != null) {
			OnVehicleLoaded();
		}

		StartCoroutine("WaitForAwakesAndSignalLevelLoaded");
	}

	IEnumerator WaitForAwakesAndSignalLevelLoaded() {
		// Only the first load of this manager waits two extra frames and applies the device's
		// shader setup.
		if (isFirstStart) {
			yield return StartCoroutine(Util.WaitForFrames(2));
			Performance.DevicePerformance.Instance.SetShaders();
		}
		// Unpauses and closes the "Loading" menu before LevelLoaded is raised.
		yield return StartCoroutine(Util.WaitForFrames(3));
		PauseLevel(false);
		MenuManager.Instance.CloseMenu("Loading");


		if (isFirstStart) {
			isFirstStart = false;
			// On first load with a start story, signalling is deferred until the dialog ends. The
			// handler then unsubscribes itself, so it fires once.
			if (StoryManager.Instance != null && StoryManager.Instance.HasStartStory) {
				StoryManager.Instance.DialogFinished += HandleStartDialogFinished;
				StoryManager.Instance.PlayDialog(StoryManager.DialogType.Start);
			} else {
				SignalLoadingFinished();
			}
		} else {
			SignalLoadingFinished();
		}
	}

	private void SignalLoadingFinished() {
		GameState = GameState.WaitingForPlayer;
		OnLevelLoaded();
		StartWaitingForPlayer();
	}

	private void HandleStartDialogFinished() {
		StoryManager.Instance.DialogFinished -= HandleStartDialogFinished;
		SignalLoadingFinished();
	}


	IEnumerator WaitForThrottle() {
		// Waits for any throttle or brake input while the vehicle is allowed to drive.
		while ((PlayerInput.Instance.Throttle == 0 && PlayerInput.Instance.Brakes == 0) || !Vehicle.CanDrive) {
			yield return null;
		}
		GameState = GameState.Playing;
		IsGameStarted = true;
		OnGameStarted();
	}

	IEnumerator WaitForThrottleDelayedStart() {
		while (!Vehicle.CanDrive) {
			yield return null;
		}
		GameState = GameState.Playing;
		IsGameStarted = true;
		OnGameStarted();
	}

	private void CalculateGameTime() {
		if (IsInfiniteTime) {
			return;
		}
		// deltaTime is scaled, so time does not run while timeScale is 0.
		ElapsedTime += Time.deltaTime;
	}

	/// <summary>
	/// A penalty moves the clock forward. For example, BestTime 60, ElapsedTime 50 and penalty 5
	/// leave 5 seconds. It is ignored when time is infinite.
	/// </summary>
	public void ApplyTimePenalty(float penalty) {
		if (!IsInfiniteTime) {
			ElapsedTime += penalty;
			OnTimePenaltyApplied(penalty);
		}
	}

	public void PlayEndGameAnimation() {
		PlayEndGameAnimation(GameResult.Finished);
	}

	public void PlayEndGameAnimation(GameResult result) {
		GameState = GameState.EndGameAnimation;
		// Clearing IsGameStarted stops Update from counting time. AnimationFinished on the end
		// animation then leads to LevelFinished.
		IsGameStarted = false;
		GameResult = result;
		EndGameAnimation.Play();
		OnEndGameAnimationStarted();
	}

	public void LevelFinished() {
		// The end story plays only for a Finished result and only until the first finish has
		// reached the end screen; every other case goes straight to the end screen.
		if (StoryManager.Instance != null && StoryManager.Instance.HasEndStory && GameResult == GameResult.Finished &&
		    !wasFinished) {
			ShowStory();
		} else {
			ShowEndScreen();
		}
	}

	private void ShowStory() {
		StoryManager.Instance.DialogFinished += HandleDialogFinished;
		StoryManager.Instance.PlayDialog(StoryManager.DialogType.End);
	}

	private void HandleDialogFinished() {
		StoryManager.Instance.DialogFinished -= HandleDialogFinished;
		ShowEndScreen();
	}

	private void ShowEndScreen() {
		// Only a Finished result marks the level as finished once.
		if (!wasFinished && GameResult == GameResult.Finished) {
			wasFinished = true;
		}
		GameState = GameState.EndGameScreen;
		// A new LevelScore is created and computes its points here. SaveLevelScore then compares
		// those points with the stored record.
		Score = new LevelScore();
		Score.CalculatePoints();

		SaveLevelScore();

		OnGameFinished();
		LevelDataManager.Instance.DestroyVehicle();
	}

	private void HandleFinishGame() {
		PlayEndGameAnimation();
	}

	private void HandleEndGameAnimationFinished() {
		LevelFinished();
	}

	public void PauseLevel(bool pause) {
		PauseLevel(pause, pause);
	}

	/// <summary>
	/// Audio and gameplay can be paused apart from each other; audio is skipped when no
	/// AudioManager exists.
	/// </summary>
	public void PauseLevel(bool pauseGameplay, bool pauseAudio) {
		if (AudioManager.Instance != null) {
			AudioManager.Instance.Pause = pauseAudio;
		}
		if (pauseGameplay) {
			if (Time.timeScale != 0) {
				Time.timeScale = 0;
			}
		} else {
			if (Time.timeScale != 1) {
				Time.timeScale = 1;
			}
		}
	}

	private void SaveLevelScore() {
		// Reads the stored record for this level, which needs a valid LevelIndex.
		LevelScoreData levelScoreData = CurrentModeScoreData[LevelIndex];
		if (Score.StarCount == 3) {
			levelScoreData.levelState = LevelState.Gold;
		}

		// A stored final score of 0 counts as never played, so this run is flagged as the first.
		if (levelScoreData.scoreFinal == 0) {
			Score.isFirst = true;
		}

		if (Score.finalScore > levelScoreData.scoreFinal) {
			levelScoreData.scoreFinal = Score.finalScore;
			Score.isHighscore = true;
		}

		// A time is kept only for a Finished result, and only if it beats the stored one or none
		// is stored (0). For example, a stored 42.5 and a run of 40.1 store 40.1.
		if ((ElapsedTime < levelScoreData.time || levelScoreData.time == 0) && GameResult == GameResult.Finished) {
			levelScoreData.time = ElapsedTime;
		}

		if (levelScoreData.starCount < Score.StarCount) {
			levelScoreData.starCount = Score.StarCount;
		}

		// Runs before the record is written back and saved, so an unlock made here is part of the
		// same save.
		UnlockNextLevelCheck();
		CurrentModeScoreData[LevelIndex] = levelScoreData;

		LevelScoreDataManager.Instance.SaveModeScores(CurrentModeScoreData,
			GameSettings.Instance.levelSettings.GameMode,
			GameSettings.Instance.levelSettings.GameDifficulty, GameSettings.Instance.levelSettings.VehicleType);
		RegisterModeScore();
	}

	private void UnlockNextLevelCheck() {
		// This branch is for any level except the last. The next level is unlocked by at least one
		// star, and NextWasUnlocked marks that this run did the unlocking. If the next level is
		// already open, only NextUnlocked is set.
		if (LevelIndex < CurrentModeScoreData.Count - 1 && Score != null) {
			if (CurrentModeScoreData[LevelIndex + 1].levelState == LevelState.Locked) {
				if (Score.StarCount >= 1) {
					CurrentModeScoreData[LevelIndex + 1].levelState = LevelState.Unlocked;
					NextUnlocked = true;
					NextWasUnlocked = true;
				}
			} else {
				NextUnlocked = true;
			}
		} else if (Score != null && GetNextMode(GameSettings.Instance.levelSettings.GameMode) != (GameMode) (-1)) {
			NextUnlocked = true;
		}
	}

	public GameMode GetNextMode(GameMode mode) {
		// FindIndex gives -1 for a mode missing from the order, so the first configured mode is
		// returned. For the last mode, (GameMode)(-1) marks that none follows.
		var modeIndex = Array.FindIndex(GameConfigDataManager.Instance.Config.gameModeOrder, x => x == mode);
		if (modeIndex + 1 < GameConfigDataManager.Instance.Config.gameModeOrder.Length) {
			return GameConfigDataManager.Instance.Config.gameModeOrder[modeIndex + 1];
		}
		return (GameMode) (-1);
	}

	void RegisterModeScore() {
		int finalScore = 0;
		var scores = new List<LevelScoreData>();
		// The leaderboard value is the sum of final scores over every game mode at the current
		// difficulty and vehicle type, not just this level.
		foreach (GameMode mode in Enum.GetValues(typeof (GameMode))) {
			scores.AddRange(LevelScoreDataManager.Instance.LoadModeScores(mode,
				GameSettings.Instance.levelSettings.GameDifficulty,
				GameSettings.Instance.levelSettings.VehicleType));
		}

		for (int i = 0; i < scores.Count; i++) {
			finalScore += scores[i].scoreFinal;
		}

		LeaderboardManager.Instance.RegisterScore(GameSettings.Instance.levelSettings.GameMode,
			GameSettings.Instance.levelSettings.GameDifficulty,
			GameSettings.Instance.levelSettings.VehicleType,
			GameSettings.Instance.levelSettings.LevelName, finalScore);
	}


	//Vehicle Size Calculations
	void SetupVehicleSize() {
		VehicleSize = new VehicleSize();
		// The vehicle's nearest LevelElement ancestor is moved to the origin with no rotation
		// while measuring. This gives bounds in that element's own axes, and its pose is restored
		// afterwards.
		var levelElementRoot = GetLevelElementRoot(Vehicle.transform);
		var originalRotation = levelElementRoot.rotation;
		var originalPosition = levelElementRoot.position;

		levelElementRoot.transform.position = Vector3.zero;
		levelElementRoot.transform.rotation = Quaternion.identity;

		VehicleSize.cabBounds = Util.CalculateObjectBounds(Vehicle.gameObject);
		// Total bounds start as a copy of the cab bounds and are grown to enclose each trailer.
		VehicleSize.totalBounds = new Bounds(VehicleSize.cabBounds.center, VehicleSize.cabBounds.size);

		if (Trailers != null) {
			VehicleSize.trailersBounds = new Bounds[Trailers.Length];
			for (int i = 0; i < Trailers.Length; i++) {
				VehicleSize.trailersBounds[i] = Util.CalculateObjectBounds(Trailers[i].gameObject);
				VehicleSize.totalBounds.Encapsulate(VehicleSize.trailersBounds[i]);
			}
		}

		levelElementRoot.transform.position = originalPosition;
		levelElementRoot.transform.rotation = originalRotation;
	}


	/// <summary>
	/// Walks up from the parent, not the transform itself, and returns the closest ancestor that
	/// has a LevelElement. Returns null if there is none.
	/// </summary>
	Transform GetLevelElementRoot(Transform child) {
		if (child.parent == null) {
			return null;
		}
		var levelElement = child.parent.gameObject.GetComponent<LevelElement>();
		if (levelElement != null) {
			return child.parent;
		}
		return GetLevelElementRoot(child.parent);
	}

	//---- Private events ----//
	private void OnLevelDataReloaded() {
		if (LevelDataReloaded != null) {
			LevelDataReloaded();
		}
	}

	private void OnLevelLoaded() {
		IsLevelLoaded = true;
		IsLoadingLevel = false;
		if (LevelLoaded != null) {
			LevelLoaded();
		}
	}

	private void OnVehicleLoaded() {
		Vehicle = FindObjectOfType(typeof (Vehicle)) as Vehicle;
		// Trailers are sorted by their index so that position 0 is the first trailer. No trailers
		// is stored as null rather than as an empty array.
		Trailers = FindObjectsOfType(typeof (Trailer)) as Trailer[];
		if (Trailers.Length == 0) {
			Trailers = null;
			Trailer = null;
		} else {
			Trailers = Trailers.OrderBy(x => x.index).ToArray();
			Trailer = Trailers[0];
		}
		// Runs after Vehicle and Trailers are set, because the size calculation reads both.
		SetupVehicleSize();

		if (VehicleLoaded != null) {
			VehicleLoaded();
		}
	}

	private void OnLevelPreload() {
		if (LevelPreload != null) {
			LevelPreload();
		}
	}

	private void OnGameRestart() {
		if (GameRestart != null) {
			GameRestart();
		}
	}

	private void OnGameStarted() {
		if (GameStarted != null) {
			GameStarted();
		}
	}

	private void OnEndGameAnimationStarted() {
		if (EndGameAnimationStarted != null) {
			EndGameAnimationStarted();
		}
	}

	private void OnGameFinished() {
		if (GameFinished != null) {
			GameFinished();
		}
	}

	private void OnTimePenaltyApplied(float penalty) {
		if (TimePenaltyApplied != null) {
			TimePenaltyApplied(penalty);
		}
	}

	private static void OnInstanceInit() {
		if (InstanceInit != null) {
			InstanceInit();
		}
	}

	/// <summary>
	/// The log and the event happen only when a listener is attached.
	/// </summary>
	private void OnTimeUp() {
		if (TimeUp != null) {
			Debug.Log("Time is UP! Calling TimeUp Event!");
			TimeUp();
		}
	}
}
