/*
 * On each press, after the base handling, builds an Achievement01 instance, logs its name and ID,
 * and reports that ID to the achievement manager with a value of 100.
 */
using UnityEngine;

/// <summary>
/// Used to register an achievemnet for testing purposes
/// </summary>
public class RegisterAchievementCommand : ButtonCommand
{	
	protected override void HandlePressed (Button button)
	{
		base.HandlePressed (button);
		
		Achievement achievementTestRegistration = new Achievement(AchievementName.Achievement01, 20000, null);
		
		Debug.Log("======ACH " + achievementTestRegistration.name + " for (achievement plist ID: " + achievementTestRegistration.GetAchievementID() + ")");
		AchievementManager.ReportAchievement(achievementTestRegistration.GetAchievementID(), 100f);
	}
	
}
