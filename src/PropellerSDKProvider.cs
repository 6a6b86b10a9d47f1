/*
 * Connects the PropellerSDK tournament UI with the game and with Facebook. Initialize restores any
 * pending match from PlayerPrefs and wires a new PropellerListener to this component's handlers,
 * so it has to run before LaunchPropeller or LaunchPropellerAferMatch, which pass that listener to
 * the SDK. A match chosen in the UI arrives in SdkCompletedWithMatch, which stores and persists
 * its ids and raises StartMatchEvent; after play, LaunchPropellerAferMatch sends the score back
 * once and clears the pending flag. Social login, share and invite requests from the SDK each go
 * through FB initialization, FB login and the Facebook call, and their branches end by calling the
 * matching PropellerSDK completion method. PropellerIsActive combines the pending-match flag with
 * the open-UI flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;


public class PropellerSDKProvider : MonoBehaviour
{
	public event AdAction FailEvent;
	public event AdAction EndGUIEvent;
	public event AdAction StartMatchEvent;
	public event AdActionInt UpdateChallengeCountEvent;
	public event AdAction FalseBackFromBackgroundEvent;
	
	private void OnFail()
	{
		if(FailEvent != null){FailEvent();}
	}
	
	private void OnEndGUI()
	{
		if(EndGUIEvent != null){EndGUIEvent();}
	}
	
	private void OnStartMatch()
	{
		if(StartMatchEvent != null){StartMatchEvent();}
	}
	
	private void OnUpdateChallengeCount(int count)
	{
		if(UpdateChallengeCountEvent != null){ UpdateChallengeCountEvent(count);}
	}
	private void OnFalseBackFromBackground()
	{
		if(FalseBackFromBackgroundEvent != null){ FalseBackFromBackgroundEvent();}
	}
	
	/*
	 * Manage Data
	 * */
	private PropellerListener propellerListener;
	/// <summary>
	/// Set only by UserCallBack after a successful profile request; while it is null,
	/// SdkSocialLogin asks Facebook for the profile instead of passing a cached result.
	/// </summary>
	private Dictionary<string, string> loginInfo = null;
	/// <summary>
	/// Both details are kept in fields so the FB.Init and FB.Login callbacks can call OnFBShare or
	/// OnFBInvite again with the same request.
	/// </summary>
	private Dictionary<string, string> shareDetail;
	private Dictionary<string, string> inviteDetail;
	
	public bool PropellerIsActive
	{
		get
		{
			// True while a match result is still owed to the SDK or while the Propeller UI is
			// open.
			return matchIsActive || propellerGUIActive;
		}
	}
	
	/// <summary>
	/// Ids of the pending match; they are set by SdkCompletedWithMatch, mirrored in PlayerPrefs,
	/// and sent back with the score.
	/// </summary>
	private string matchId = null;
	private string tournamentId = null;
	private bool matchIsActive = false;
	private bool propellerGUIActive = false;
	
	public void Initialize (Transform parent, string[] ids)
	{
		if(Logger.DEBUG) {Logger.Log("START PROPELLER INITIALiZATION");}
		
		if(parent != null)
		{
			this.transform.parent = parent;
		}
		
	    // Missing keys fall back to null ids and an inactive match. Any stored nonzero int counts
	    // as active, so a match started before the app was closed can still be reported.
	    matchId = PlayerPrefs.GetString("Propeller_matchId", null);
		tournamentId = PlayerPrefs.GetString("Propeller_tournamentId", null);
		matchIsActive = (PlayerPrefs.GetInt("Propeller_matchIsActive" , 0) == 0)? false : true;

		propellerListener = new PropellerListener();
		SetEvents();
	}
	
	private PropellerSDK propeller; 
	
	/// <summary>
	/// Each SDK callback on the listener goes to the public handler of the same name below.
	/// </summary>
	private void SetEvents()
	{
		propellerListener.SdkFailedEvent += SdkFailed;
		propellerListener.SdkSocialInviteEvent +=SdkSocialInvite;
		propellerListener.SdkSocialLoginEvent += SdkSocialLogin;
		propellerListener.SdkSocialShareEvent += SdkSocialShare;
		propellerListener.SdkCompletedWithExitEvent += SdkCompletedWithExit;
		propellerListener.SdkCompletedWithMatchEvent += SdkCompletedWithMatch;
	}
	
	public bool LaunchPropeller ()
	{
		// Cleared again by SdkCompletedWithExit, SdkCompletedWithMatch or SdkFailed.
		propellerGUIActive = true;
		return PropellerSDK.Launch(propellerListener);
	}
	
	public bool LaunchPropellerAferMatch (int score)
	{		
		// The flag is cleared in memory and in PlayerPrefs before the launch, so a second call for
		// the same match returns false without launching.
		if (matchIsActive)
		{
			propellerGUIActive = true;
			Dictionary<string,object> matchResult = new Dictionary<string ,object>();
			matchResult.Add("matchID" , matchId);
			matchResult.Add("tournamentID",tournamentId);
		    // The score goes as its decimal string, e.g. 1250 becomes "1250".
		    matchResult.Add("score",string.Empty + score);
			PlayerPrefs.SetInt("Propeller_matchIsActive" , 0);
			matchIsActive = false;
			return PropellerSDK.LaunchWithMatchResult(matchResult, propellerListener);
		}
		return false;
	}
	
	public void GetChallengeCounts ()
	{
		PropellerSDK.SyncChallengeCounts();
	}
	
	/// <summary>
	/// With FB initialized and logged in, the cached loginInfo is passed on; until UserCallBack has
	/// succeeded once in this session, the user's info is asked for first.
	/// </summary>
	public void SdkSocialLogin (bool allowCache)
	{
		Debug.Log("PropellerSDK SdkSocialLogin");
		
		// OnInitComplete picks up the login flow once FB.Init has finished.
		if(!FB.IsInitialized)
		{
			// The app id is read from the PluginManager local parameter "Facebook_appId".
			FB.Init(OnInitComplete , PluginManager.GetLocalParameter("Facebook_appId"),true,true,true,false,true,null,null);
		}
		else
		{
			if(!FB.IsLoggedIn)
			{
				// FacebookLoginCallback continues from here.
				FB.Login("email, user_friends, publish_actions, publish_stream, user_photos",FacebookLoginCallback);
			}
			else if(loginInfo != null)
			{			
				PropellerSDK.SdkSocialLoginCompleted(loginInfo);
			}
			else
			{
				GetFBLoginInfo();
			}
		}
	}
	
	public void SdkSocialInvite (Dictionary<string, string> inviteDetail)
	{
		Debug.Log("PropellerSDK SdkSocialInvite");
		OnFBInvite(inviteDetail);
	}
	
	public void SdkSocialShare(Dictionary<string, string> shareDetail)
	{
		Debug.LogWarning("PropellerSDK SdkSocialShare");
		OnFBShare(shareDetail);
	}
	
	public void SdkCompletedWithExit ()
	{
		propellerGUIActive = false;
		if(Logger.DEBUG)  {Logger.Log("PROPELLER SDK left propeller ui");}
		
		// Only the UI flag is cleared; a pending match stays pending.
		OnEndGUI();
	}
	
	public void SdkCompletedWithMatch (Dictionary<string, string> matchInfo)
	{	
		if(Logger.DEBUG)  {Logger.Log("PROPELLER SDK Start Play match in torment");}
		
		// Both keys must be present; the dictionary indexer throws KeyNotFoundException otherwise.
		tournamentId = matchInfo["tournamentID"];
		matchId = matchInfo["matchID"];		
		
		PlayerPrefs.SetString("Propeller_matchId",matchId);		
		PlayerPrefs.SetString("Propeller_tournamentId",tournamentId);
		// Persisting the match lets Initialize restore it in a later session.
		PlayerPrefs.SetInt("Propeller_matchIsActive" , 1);
		matchIsActive = true;
		
		propellerGUIActive = false;		
		OnStartMatch();
	}
	
	public void SdkFailed (string reason)
	{
		propellerGUIActive = false;
		if(Logger.DEBUG)  {Logger.Log("PROPELLER SDK FAIL with reason: " + reason);}
		
		OnFail();
	}
	
	public void ChallengeCountUpdated (int count)
	{
		if(Logger.DEBUG)  {Logger.Log("PROPELLER SDK challenge Count: " + count);}
		
		OnUpdateChallengeCount(count);
	}
	
	/// <summary>
	/// Callback of the FB.Init started by OnFBShare; if Facebook is still not initialized, the
	/// share is reported as finished without posting.
	/// </summary>
	private void BeforeShareFBInit()
	{
		if(FB.IsInitialized)
		{
			OnFBShare(this.shareDetail);
		}
		else
		{
			PropellerSDK.SdkSocialShareCompleted();
		}
	}
	
	private void BeforeShareFBLogin(FBResult result)
	{
		if(Logger.DEBUG) { Logger.Log("BeforeShareFBLogin");}
		
		if(result != null && string.IsNullOrEmpty(result.Error))
        {
			Dictionary<string, object> dict= Json.Deserialize(result.Text) as Dictionary<string, object>;
			object test = 0;
			// A "cancelled" key ends the share; otherwise OnFBShare runs again and checks the
			// login state once more.
			if(dict.TryGetValue("cancelled",out test)) 
			{
				PropellerSDK.SdkSocialShareCompleted();	
			}
			else
			{
				OnFBShare(this.shareDetail);
			}
		}
		else
		{
			PropellerSDK.SdkSocialShareCompleted();	
		}
	}
	
	/// <summary>
	/// Three stages: initialize, log in, then post. Each callback re-enters this method until it
	/// reaches FB.Feed or gives up with SdkSocialShareCompleted.
	/// </summary>
	private void OnFBShare(Dictionary<string, string> shareDetail)
	{		
		this.shareDetail = shareDetail;
		if(!FB.IsInitialized)
		{
			FB.Init(BeforeShareFBInit , PluginManager.GetLocalParameter("Facebook_appId"),true,true,true,false,true,null,null);
		}
		else
		{
			if(!FB.IsLoggedIn)
			{
				FB.Login("email, user_friends, publish_actions, publish_stream, user_photos",BeforeShareFBLogin);
			}
			else
			{
				foreach(KeyValuePair<string,string> kp in shareDetail)
				{
					if(Logger.DEBUG) { Logger.Log("shareDetail[" + kp.Key + "]=" + kp.Value.ToString());}
				}
				
			    // The detail must hold "link", "subject", "long" and "picture"; a missing key
			    // throws here.
			    FB.Feed(FB.UserId,shareDetail["link"],shareDetail["subject"] , string.Empty , shareDetail["long"] ,shareDetail["picture"],string.Empty,string.Empty,string.Empty,string.Empty,null,appFeedCallback);
			}
		}
	}
	
	private void appFeedCallback(FBResult result)
	{
	    if(Logger.DEBUG) { Logger.Log("appFeedCallback");}
		
        if (result != null)
        {
			// The parsed result is only logged; the SDK is told the share is over on every path.
			Dictionary<string, object> dict= Json.Deserialize(result.Text) as Dictionary<string, object>;
			object test = 0;
			
			if(dict != null && dict.TryGetValue("cancelled",out test)) 
			{
				if(Logger.DEBUG) {Logger.Log("Share cancelled");} 
			}
			else if(dict != null && dict.TryGetValue("request" ,out test))
			{
				if(Logger.DEBUG) {Logger.Log("Share sent");}
			}
        }
		PropellerSDK.SdkSocialShareCompleted();
	}
	
	/// <summary>
	/// Same pattern as BeforeShareFBInit, for an invite.
	/// </summary>
	private void BeforeInviteFBInit()
	{
		if(Logger.DEBUG) { Logger.Log("BeforeShareFBInit");}
	    if(FB.IsInitialized)	
		{
			OnFBInvite(inviteDetail);
		}
		else
		{
			PropellerSDK.SdkSocialInviteCompleted();
		}
	}
	
	private void BeforeInviteFBLogin(FBResult result)
	{
		if(Logger.DEBUG) { Logger.Log("BeforeShareFBLogin");}
		
		if(result != null && string.IsNullOrEmpty(result.Error))
        {
			Dictionary<string, object> dict= Json.Deserialize(result.Text) as Dictionary<string, object>;
			object test = 0;
			// A "cancelled" key ends the invite; otherwise OnFBInvite runs again with the stored
			// detail.
			if(dict.TryGetValue("cancelled",out test)) 
			{
				PropellerSDK.SdkSocialInviteCompleted();	
			}
			else
			{
				OnFBInvite(inviteDetail);
			}
		}
		else
		{
			PropellerSDK.SdkSocialInviteCompleted();	
		}
	}
	
	private void OnFBInvite(Dictionary<string, string> inviteDetail)
	{
		this.inviteDetail = inviteDetail;
		if(!FB.IsInitialized)
		{
			FB.Init(BeforeInviteFBInit , PluginManager.GetLocalParameter("Facebook_appId"),true,true,true,false,true,null,null);	
		}
		else
		{
			if(!FB.IsLoggedIn)
			{
				FB.Login("email, user_friends, publish_actions, publish_stream, user_photos",BeforeInviteFBLogin);
			}
			else
			{
				// The title is cut to its first 50 characters, e.g. a 72-character subject keeps
				// characters 0 to 49.
				string subject = inviteDetail["subject"];
				if(subject.Length > 50)
				{
				  subject = subject.Substring(0,50);
				}
				
			    // The message is the "long" text with the "link" appended directly, with no
			    // separator.
			    FB.AppRequest(inviteDetail["long"] + inviteDetail["link"],null,null,null , null, string.Empty , subject ,appRequestCallback);
			}
		}
	}

	private void appRequestCallback(FBResult result)
	{
	    if(Logger.DEBUG) { Logger.Log("appRequestCallback");}
		
        if (result != null)
        {
            Dictionary<string, object> dict= Json.Deserialize(result.Text) as Dictionary<string, object>;
			
			object test = 0;
			if(dict != null && dict.TryGetValue("cancelled",out test)) 
			{
				if(Logger.DEBUG) {Logger.Log("Request cancelled");}
			}
			else if(dict != null && dict.TryGetValue("request" ,out test))
			{
				if(Logger.DEBUG) {Logger.Log("Request sent");}
			}
			
        }
		// Called on every path, as for a share, so the SDK is always told the invite is over.
		PropellerSDK.SdkSocialInviteCompleted();
	}

	private void GetFBLoginInfo()
	{
		// Only id, email and name are requested; UserCallBack turns the reply into the login
		// dictionary.
		FB.API("me?fields=id,email,name", Facebook.HttpMethod.GET ,UserCallBack);
	}

	private void OnInitComplete()
	{
		if(Logger.DEBUG) {Logger.Log("PropellerSDKProvider OnInitComplete");}
		
		
		// If initialization failed, the SDK still gets a login result, holding only the provider.
		if(!FB.IsInitialized)
		{
			Dictionary<string,string> loginInfo = new Dictionary<string, string>();
			loginInfo.Add("provider" , "facebook");
			PropellerSDK.SdkSocialLoginCompleted(loginInfo);
			return;
		}
		
		if(FB.IsLoggedIn)
		{
			GetFBLoginInfo();
		}
		else
		{
			FB.Login("email, user_friends, publish_actions, publish_stream, user_photos",FacebookLoginCallback);
		}
	}
		private void FacebookLoginCallback(FBResult result)
	{
		if(Logger.DEBUG) {Logger.Log("PropellerSDKProvider FacebookLoginCallback");}
		
		// On success and a logged-in user, the profile is fetched before the SDK is answered.
		if(result!= null && string.IsNullOrEmpty(result.Error))
		{
			if(FB.IsLoggedIn)
			{
				if(Logger.DEBUG) {Logger.Log("PropellerSDKProvider FacebookLoginCallback isLoggedIn");}
				GetFBLoginInfo();
			}
			else
			{
				// A cancelled login gets the same provider-only dictionary as an error.
				Dictionary<string,string> loginInfo = new Dictionary<string, string>();
				loginInfo.Add("provider" , "facebook");
				PropellerSDK.SdkSocialLoginCompleted(loginInfo);
			}
		}
		else
		{
			Dictionary<string,string> loginInfo = new Dictionary<string, string>();
			loginInfo.Add("provider" , "facebook");
		    PropellerSDK.SdkSocialLoginCompleted(loginInfo);
			return;
		}
		
	}
	
	private void UserCallBack(FBResult result)
	{
		if(Logger.DEBUG) { Logger.Log("PropellerSDKProvider UserCallBack");}
		
		if(result!= null && string.IsNullOrEmpty(result.Error))
		{
			string text = result.Text;
			if(Logger.DEBUG) {Logger.Log("UserCallBack Text=" + result.Text);}
			Dictionary<string,object> dict = Json.Deserialize(text) as Dictionary<string,object>;
			if(Logger.DEBUG) {Logger.Log("UserCallBack After Json Deserialize with type=" + dict.GetType());}
			
			
			// Only fields present in the reply are added; "name" fills both "nickname" and
			// "token".
			Dictionary<string,string> loginInfo = new Dictionary<string,string>();
			loginInfo.Add("provider" , "facebook");
			if(dict.ContainsKey("email")){loginInfo.Add("email" , dict["email"].ToString());}
			if(dict.ContainsKey("id")){loginInfo.Add("id" , dict["id"].ToString());}
			if(dict.ContainsKey("name")){loginInfo.Add("nickname" , dict["name"].ToString());}
			if(dict.ContainsKey("name")){loginInfo.Add("token" , dict["name"].ToString());}
			if(Logger.DEBUG){Logger.Log("UserCallBack After Getting Value");}
			
			// Cached so later SdkSocialLogin calls answer the SDK without another request.
			this.loginInfo = loginInfo;
			PropellerSDK.SdkSocialLoginCompleted(loginInfo);
			
		}
		else
		{
			// A failed request answers with the provider only and leaves the cache unchanged.
			Dictionary<string,string> loginInfo = new Dictionary<string, string>();
			loginInfo.Add("provider" , "facebook");
		    PropellerSDK.SdkSocialLoginCompleted(loginInfo);
		}
	}
}
