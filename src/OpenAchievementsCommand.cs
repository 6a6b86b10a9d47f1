/// <summary>
/// Button command that shows the achievements screen after the base press handling.
/// </summary>
public class OpenAchievementsCommand : ButtonCommand
{	
	protected override void HandlePressed (Button button)
	{
		base.HandlePressed (button);
		AchievementManager.ShowAchievements ();
	}
	
}
