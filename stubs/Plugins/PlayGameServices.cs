// Stand-in for the Prime31 Play Game Services plugin (sign-in, leaderboards, achievements) that
// AndroidGPSProvider calls. No game service is reached from this machine: the player is never
// signed in, scores and unlocks are dropped and nothing answers. See README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGLeaderboardTimeScope { ALL_TIME, WEEKLY, DAILY }

public class GPGAchievementMetadata { }

public class GPGPlayerInfo
{
	public string name = string.Empty;
	public string playerId = string.Empty;
}

public class GPGScore
{
	public string formattedScore, playerId, displayName, leaderboardId;
	public int rank;
}

public class GPGManager : MonoBehaviour
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
}

public static class PlayGameServices
{
	public static void enableDebugLog(bool enable) { }
	public static void authenticate() { }
	public static bool isSignedIn() { return false; }
	public static GPGPlayerInfo getLocalPlayerInfo() { return new GPGPlayerInfo(); }
	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope) { }
	public static void showLeaderboards() { }
	public static void showAchievements() { }
	public static void submitScore(string leaderboardId, long score) { }
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { }
	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool social, bool personalWindow) { }
}
