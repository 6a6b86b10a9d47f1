/*
 * Wraps PlayGameServices calls for leaderboards and achievements, turning the game's own ids into
 * platform ids through PluginManager.GetLocalParameter. Initialize must run first: it reparents
 * the object, creates a GPGManager object, starts authentication and subscribes to GPGManager's
 * static events. World-rank requests go out through GetWorldRank and come back later in
 * RecivedWorldRank or FailToReciveWorldRank, which re-raise the result as this component's events.
 * Calls that open a platform screen raise FalseBackFromBackgroundEvent right after making the
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AndroidGPSProvider : MonoBehaviour 
{
	private bool loginInProgress = false;
	private HashSet<string> completeAchievements;
	
	private void OnFalseBackFromBackground() {
	    if(FalseBackFromBackgroundEvent != null) {
	        FalseBackFromBackgroundEvent();
	    }
	}
	
	public event AdActionDoubleString GetWorldRankWithLeaderboardKeyEvent;
	public event AdActionDoubleString GetBestRankWithLeaderboardEvent;	
	
	public event AdActionString GetWorldRankSucesfullEvent;
	public event AdAction GetWorldRankFailEvent;	
	public event AdAction FalseBackFromBackgroundEvent;

	public event AdActionString GetBestRankSuccessEvent;
	public event AdAction GetBestRankFailEvent;	
	
	/// <summary>
	/// Raises the score-only event first, then the leaderboard-aware event with the key
	/// PluginManager.GetLocalParameterKey returns for the leaderboard.
	/// </summary>
	protected void OnGetWorldRankSucesfull(string score, string leaderboard){			
		if(GetWorldRankSucesfullEvent != null) {
			GetWorldRankSucesfullEvent(score);	
		}	
		if(GetWorldRankWithLeaderboardKeyEvent != null) {
			GetWorldRankWithLeaderboardKeyEvent(score, PluginManager.GetLocalParameterKey(leaderboard));	
		}
	}	
	
	protected void OnGetWorldRankFail(){			
		if(GetWorldRankFailEvent != null) {
			GetWorldRankFailEvent();		
		}
	}	

	/// <summary>
	/// Same two-step dispatch as OnGetWorldRankSucesfull, for best-rank results.
	/// </summary>
	protected void OnGetBestRankSuccess(string score, string leaderboard){			
		if(GetBestRankSuccessEvent != null) {
			GetBestRankSuccessEvent(score);	
		}
		
		if(GetBestRankWithLeaderboardEvent != null) {
			GetBestRankWithLeaderboardEvent(score, PluginManager.GetLocalParameterKey(leaderboard));	
		}
	}
	
	
	protected void OnGetBestRankFail(){			
		if(GetBestRankFailEvent != null) {
			GetBestRankFailEvent();		
		}
	}
	
	private void GetAchievementList(List<GPGAchievementMetadata> achievementList){			
	    Logger.Log("NOT IMPLEMENTED ON ANDROID - Shows achievement list: GetAchievementList");
		if(completeAchievements != null) {
		    completeAchievements = new HashSet<string>();
		}
		if(Logger.DEBUG) {			
	     	Logger.Log("GET ACHIEVEMENTS LIST");
		}      
	     
	    PlayGameServices.showAchievements();
		OnFalseBackFromBackground();
	}	
	
	public bool IsSignedIn(){
        return PlayGameServices.isSignedIn();		
	}	
	
	/// <summary>
	/// Always returns false on this platform, whatever the id.
	/// </summary>
	public bool IsAchievementReached(string achievementId){
		if(Logger.DEBUG) {
		    Logger.Log("NOT IMPLEMENTED ON ANDROID: IsAchievementReached");
		}
		return false;
	}	
	
	private void ResetAchievementsCompleted(){
		if(Logger.DEBUG) {
		    Logger.Log("NOT IMPLEMENTED ON ANDROID: ResetAchievementsCompleted");
		}
	}	
	
	/// <summary>
	/// There are two FailToReciveWorldRank overloads; the += on loadScoresFailedEvent binds
	/// whichever matches that event's delegate signature, and both end in OnGetWorldRankFail.
	/// </summary>
	private void FailToReciveWorldRank(string error){
		if(Logger.DEBUG) {
			Logger.Log("FAIL TO RECIVE WORLD RANK ="+error);
		}
		
		OnGetWorldRankFail();		
	}
	public void Initialize(Transform parent)
	{
	    if(parent != null) {	        
	        transform.parent = parent;
	    }
        // The new GameObject is not kept; its events are static and are reached through the type
        // name below.
        new GameObject("GPGManager", typeof(GPGManager));		
		PlayGameServices.enableDebugLog(true);
		
		Debug.Log("ABBA Before PlayGameServices initialization");
		PlayGameServices.authenticate();
		Debug.Log("ABBA After PlayGameServices initialization");
		// Handlers are added with +=, so each extra Initialize call subscribes them again and each
		// callback then runs once more.
		GPGManager.authenticationSucceededEvent += serviceReadyHandler;
        GPGManager.authenticationFailedEvent    += serviceNotReadyHandler;
		GPGManager.loadScoresSucceededEvent += RecivedWorldRank;
        GPGManager.loadScoresFailedEvent    += FailToReciveWorldRank;
	}	

    /// <summary>
    /// Finds the local player's row by matching playerId and forwards its rank as a string, with an
    /// empty leaderboard string. Example: rows ranked 3 and 7 where the second is the local
    /// player's give "7"; if no row matches, "_" is sent.
    /// </summary>
    void RecivedWorldRank(List<GPGScore> scoreList)
	{
	    Debug.Log("RecivedWorldRank");
		   // Retrieve local player info
		GPGPlayerInfo info = PlayGameServices.getLocalPlayerInfo();
        Logger.Log("PlayerInfo: " + info.name + " " + info.playerId);
        string mojScore = "_";
        // Now we can iterate through the score list 
        foreach( GPGScore s in scoreList )
		{    	
            Logger.Log("ActScore: " + s.formattedScore + " " + s.playerId + " " + s.displayName + " " + s.leaderboardId + " " + s.rank + " ");
            if(s.playerId == info.playerId)
            {
                Logger.Log("MOJ SCORE" + s.rank);
                mojScore = s.rank.ToString();
            }
		}
		OnGetWorldRankSucesfull(mojScore + string.Empty, string.Empty);
	}
	
	void FailToReciveWorldRank(string error, string error2)
	{
	    Debug.Log("FailToReciveWorldRank");
		OnGetWorldRankFail();
	}
	
	void serviceNotReadyHandler(string error)
    {
        if(Logger.DEBUG) {
			Logger.Log("Service is not ready");
		}
    }

    void serviceReadyHandler(string param)
    {
       	if(Logger.DEBUG) {
			Logger.Log("Service is ready ");
		}
    }

    public void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope)
    {
         string leaderboard = PluginManager.GetLocalParameter(leaderboardId);
         // allTime maps to ALL_TIME, week to WEEKLY, today to DAILY; any other value opens nothing
         // but still raises FalseBackFromBackgroundEvent.
         switch (timeScope) {
             case LeaderboardTimeScope.allTime: 
		    PlayGameServices.showLeaderboard(leaderboard, GPGLeaderboardTimeScope.ALL_TIME); 
            break;
            case LeaderboardTimeScope.week: 
		    PlayGameServices.showLeaderboard(leaderboard, GPGLeaderboardTimeScope.WEEKLY); 
            break;
            case LeaderboardTimeScope.today: 
		    PlayGameServices.showLeaderboard(leaderboard, GPGLeaderboardTimeScope.DAILY); 
            break;
         }
         OnFalseBackFromBackground();
    }
    
    public void ReportScore(int score, string leaderboardId)
    {
        string leaderboard = PluginManager.GetLocalParameter(leaderboardId);
       // When not signed in, the score is dropped without any log or event.
       if(PlayGameServices.isSignedIn())
       {
            PlayGameServices.submitScore(leaderboard, score); 
       }     
    }

    public string GetGameCenterPlayerName()
    {
       // The returned player info is dereferenced directly, with no null check.
       return PlayGameServices.getLocalPlayerInfo().name;        
    }
    
    public void GetWorldRank(string leaderboardId)
    {
        Debug.Log("!!! ANDROID GetWorldRank");
        string leaderboard = PluginManager.GetLocalParameter(leaderboardId);
        // Only all-time scores are requested; the result arrives through the handlers attached in
        // Initialize.
        PlayGameServices.loadScoresForLeaderboard(leaderboard, GPGLeaderboardTimeScope.ALL_TIME, false, false);
        OnFalseBackFromBackground();
    }
    
     public void ShowLeaderboards(LeaderboardTimeScope timeScope)
    {
        Debug.Log("!!! ANDROID ShowLeaderboards");
        PlayGameServices.showLeaderboards();
        OnFalseBackFromBackground();
    }    
    
    public void ReportAchievement(string achievementId, float percent)
    {
        string achievement = PluginManager.GetLocalParameter(achievementId);
        // Unlocks only at 100 percent or more; partial progress such as 50 is not reported.
        if(percent >= 100.0f)
        {
          PlayGameServices.unlockAchievement(achievement, true);
        }
    }

    public void ResetAchievements()
    {
        Logger.Log("NOT IMPLEMENTED ON ANDROID: ResetAchievements");
    }
    
    public void ShowAchievements()
    {
      PlayGameServices.showAchievements();
      OnFalseBackFromBackground();
    }

    /// <summary>
    /// Returns false, and logs the missing id when Logger.DEBUG is set, if the id has no entry in
    /// the local parameters.
    /// </summary>
    private bool TryGetLeaderboard(string leaderboardId, out string leaderboard)
    {
        leaderboard = PluginManager.GetLocalParameter(leaderboardId);
        if(leaderboard == null) 
        {
			if(Logger.DEBUG) {
				Logger.Log("Plugin Manager dont have leaderboard="+leaderboardId+" " +
						"in file with local parameters, please add this tag to local parameters file");
			}
			return false;
        }
        return true;
    }
    private bool TryGetAchievement(string achievementId, out string achievement)
    {
        achievement = PluginManager.GetLocalParameter(achievementId);
        if(achievement == null) 
        {
			if(Logger.DEBUG) {
				Logger.Log("Plugin Manager dont have achievement="+achievementId+" " +
						"in file with local parameters, please add this tag to local parameters file");
			}
			return false;
        }	
        return true;
    }

	/// <summary>
	/// Only a pause (pause true) with loginInProgress set raises the event; resumes do nothing.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if(pause && loginInProgress) {			
			OnFalseBackFromBackground();
		}
	}
}
