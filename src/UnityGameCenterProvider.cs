/*
 * Wraps Unity's Social API and Game Center for achievements and leaderboards, translating the
 * game's ids to platform ids through PluginManager local parameters. Initialize must run first: it
 * creates the set of completed achievements and starts authentication, and on success the
 * achievements already completed on the platform are added to that set under their local keys.
 * ReportAchievement skips ids in the set and adds an id once it is reported at 100 percent, and
 * IsAchievementReached reads the same set. The protected On* helpers raise the rank events,
 * turning platform leaderboard ids back into local keys for the keyed variants.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class UnityGameCenterProvider : MonoBehaviour
{
	public event AdActionDoubleString GetWorldRankWithLeaderboardKeyEvent;
	public event AdActionDoubleString GetBestRankWithLeaderboardEvent;
	public event AdActionString GetWorldRankSucesfullEvent;
	public event AdAction GetWorldRankFailEvent;
	public event AdAction FalseBackFromBackgroundEvent;
	public event AdActionString GetBestRankSuccessEvent;
	public event AdAction GetBestRankFailEvent;
	
	private void OnFalseBackFromBackground()
    {
        if(FalseBackFromBackgroundEvent != null){FalseBackFromBackgroundEvent();}
    }
	
	/// <summary>
	/// Raises the score-only event first, then the keyed one, which gets the leaderboard's local
	/// parameter key instead of the platform id.
	/// </summary>
	protected void OnGetWorldRankSucesfull(string score , string leaderboard)
    {
        if(GetWorldRankSucesfullEvent != null){GetWorldRankSucesfullEvent(score);}
		if(GetWorldRankWithLeaderboardKeyEvent != null) {GetWorldRankWithLeaderboardKeyEvent(score,PluginManager.GetLocalParameterKey(leaderboard));}
    }
    
    protected void OnGetWorldRankFail()
    {
        if(GetWorldRankFailEvent != null){GetWorldRankFailEvent();}
    }
    
	protected void OnGetBestRankSuccess(string score , string leaderboard)
    {
        if(GetBestRankSuccessEvent != null){GetBestRankSuccessEvent(score);}
		if(GetBestRankWithLeaderboardEvent != null){GetBestRankWithLeaderboardEvent(score , PluginManager.GetLocalParameterKey(leaderboard));}
    }
    
    protected void OnGetBestRankFail()
    {
        if(GetBestRankFailEvent != null){GetBestRankFailEvent();}
    }
	
	/// <summary>
	/// Holds local keys, not platform ids, of finished achievements; null until Initialize.
	/// </summary>
	private HashSet<string> completeAchievements;
	
	public void Initialize (Transform parent)
	{
		if(completeAchievements == null)
		{
		   completeAchievements = new HashSet<string>();
		}
		
		if(parent != null)
		{
			this.transform.parent = parent;
		}
		// Authentication is asynchronous; achievements are loaded only once ProcessAuthentication
		// gets success.
		Social.localUser.Authenticate(ProcessAuthentication);
	}
	
	void ProcessAuthentication (bool success)
	{
		if (success)
		{			
			if(Logger.DEBUG) {Logger.Log("Authenticated, checking achievements");}
			
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
		else
		{
		   if(Logger.DEBUG) {Logger.Log("Failed to authenticate");}
		}
	}
	
	void ProcessLoadedAchievements (IAchievement[] achievements)
	{
	    // Turns on Game Center's own banner for achievements completed from now on.
	    UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
		if (achievements.Length == 0)
		{
			if(Logger.DEBUG) {Logger.Log ("Error: no achievements found");}         
		}
 		else
		{
		  if(Logger.DEBUG) {Logger.Log ("Got " + achievements.Length + " achievements");}
		}
 		
		for (int i = 0; i != achievements.Length; i++)
		{
			if(Logger.DEBUG) {Logger.Log("GET ACHIEVEMENTS LIST [" + i + "] =" +    achievements[i].id);}
				
			IAchievement achievement = achievements[i];
			if(achievement.completed)
			{
				if(Logger.DEBUG) {Logger.Log("GET ACHIEVEMENT IDENTIFIER [" + i + "] =" + achievement.id + " == in plist = " + PluginManager.GetLocalParameterKey(achievement.id));}
				
				// Stored under the local key so ids passed to ReportAchievement and
				// IsAchievementReached match it.
				completeAchievements.Add(PluginManager.GetLocalParameterKey(achievement.id));
			}
		}
	}
	
	public void ReportScore (int score, string leaderboardId)
	{
	}
	
	public void ShowLeaderboard ()
	{
		Social.ShowLeaderboardUI();
	}
	
	public void ShowLeaderboard (string leaderboardId , LeaderboardTimeScope timeScope)
	{
		// Any scope other than the three handled keeps AllTime.
		UnityEngine.SocialPlatforms.TimeScope ts = UnityEngine.SocialPlatforms.TimeScope.AllTime;

        if (timeScope == LeaderboardTimeScope.allTime)
		{
			ts = UnityEngine.SocialPlatforms.TimeScope.AllTime;
        }
		else if (timeScope == LeaderboardTimeScope.week)
		{
			ts = UnityEngine.SocialPlatforms.TimeScope.Week;
        }
		else if (timeScope == LeaderboardTimeScope.today)
		{
			ts = UnityEngine.SocialPlatforms.TimeScope.Today;
        }
		
		string leaderboard;
		// Nothing is shown for an id missing from the local parameters; otherwise
		// FalseBackFromBackgroundEvent follows opening the UI.
		if(TryGetLeaderboard(leaderboardId , out leaderboard))
		{
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowLeaderboardUI(leaderboard , ts);
			OnFalseBackFromBackground();
		}
	}
	
	
	public void ShowLeaderboards (LeaderboardTimeScope timeScope)
	{
		Social.ShowLeaderboardUI();
	}
	
	
	public void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}
	
	public void ReportAchievement(string achievementId, float percent)
	{	
		// Needs Initialize to have run, as the set is created there. An id already complete is not
		// reported again, e.g. reports at 50 and then 100 both go out, a third call returns here.
		if(completeAchievements.Contains(achievementId))
		{
			return;
		}
		string achievement;
		if(TryGetAchievement(achievementId , out achievement))
		{
		   if(Logger.DEBUG) {Logger.Log("Try report achievement " + achievement + " with percent=" + percent);}
		    
			Social.ReportProgress(achievement,percent,(bool success) =>
		                      {
                                            if (success)
                                            {
                                                   if(Logger.DEBUG) {Logger.Log("Reported achievement successfully");}
                                            }
                                            else
                                            {
                                                   if(Logger.DEBUG) {Logger.Log("Failed to report achievement");}
                                            }
		                   });		 
			// The id is marked complete as soon as the request is sent, before the callback
			// reports success or failure.
			if(percent >= 100.0f)
			{
			  completeAchievements.Add(achievementId);
			}
		}
	}
	
	public bool IsAchievementReached (string achievementId)
	{
		// Before Initialize nothing counts as reached.
		if(completeAchievements == null)
		  return false;
		
		if(completeAchievements.Contains(achievementId))
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Clears only the local record; nothing is sent to Game Center.
	/// </summary>
	void ResetAchievementsCompleted()
	{
		if(completeAchievements == null)
			 completeAchievements = new HashSet<string>();
		
		completeAchievements.Clear();
	}

	public void ResetAchievements()
	{
		// The reset result is ignored by the empty callback.
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements ((bool success) =>
		                               {});
	}
	
	public void GetWorldRank (string leaderboardId)
	{
	}
	
	private bool TryGetLeaderboard(string leaderboardId , out string leaderboard)
	{
		// A null parameter means the id has no entry in the local parameters file.
		leaderboard = PluginManager.GetLocalParameter(leaderboardId);
		if(leaderboard == null)
		{
			if(Logger.DEBUG) {Logger.Log("Plugin Manager dont have leaderboard=" + leaderboardId + " in file with local parameters, please add this tag to local parameters file");}
			return false;
		}
	    return true;
	}
	
	private bool TryGetAchievement(string achievementId , out string achievement)
	{
		achievement = PluginManager.GetLocalParameter(achievementId);
		if(achievement == null)
		{
			if(Logger.DEBUG) {Logger.Log("Plugin Manager dont have achievement=" + achievementId + " in file with local parameters, please add this tag to local parameters file");}
			return false;
		}
		return true;
	}
	
	public string GetGameCenterPlayerName()
	{
	  // Returns the authenticated local user's name from the Social API.
	  return Social.localUser.userName;
	}

}
