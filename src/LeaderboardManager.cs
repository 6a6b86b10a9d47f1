using UnityEngine;

/// <summary>
/// Registers the player's total score on the leaderboard of the difficulty and vehicle.
/// </summary>
public class LeaderboardManager {
	private static LeaderboardManager instance;

	public static LeaderboardManager Instance {
		get { return instance ?? (instance = new LeaderboardManager()); }
	}

	public void RegisterScore(GameMode gameMode, GameDifficulty gameDifficulty, VehicleType vehicleType, string levelName, int totalScore) {
		string leaderboardId = "leaderboard_" + gameDifficulty + "_" + vehicleType;
		Debug.Log("Leaderboard " + leaderboardId + ": " + totalScore + " after " + gameMode + " " + levelName);
		PluginManager.ReportScore(totalScore, leaderboardId);
	}
}
