using UnityEngine;

public enum AchievementName {
	Achievement01
}

/// <summary>
/// An achievement of the game; its id on the platform's social service is the plugin manager's local parameter
/// named after it.
/// </summary>
public class Achievement {
	public AchievementName name;

	/// <summary>
	/// Nothing in this version checks achievements against the statistics, so the value and the completion
	/// check are not kept.
	/// </summary>
	public Achievement(AchievementName name, int value, CompletionCheckDelegate completionCheck) {
		this.name = name;
	}

	public string GetAchievementID() {
		return PluginManager.GetLocalParameter(name.ToString());
	}
}

/// <summary>
/// Shows and reports achievements through the plugin manager, on the platform's social service.
/// </summary>
public static class AchievementManager {
	public static void ShowAchievements() {
		PluginManager.ShowAchievements();
	}

	public static void ReportAchievement(string achievementId, float percent) {
		Debug.Log("Achievement " + achievementId + ": " + percent + "%");
		PluginManager.ReportAchievement(achievementId, percent);
	}
}
