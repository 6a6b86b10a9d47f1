using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses apps by highest priority among those that can be displayed, picking at random among apps
/// that share that priority.
/// </summary>
public class PMCrossPromoStandardLogic : IPMCrossPromoLogic{
	private int appCounter;
	private Dictionary<int,PMCrossPromoApplication> applications;
	private List<int> queue;
		
	public PMCrossPromoStandardLogic () {
		applications=new Dictionary<int, PMCrossPromoApplication>();
		queue=new List<int>();
	}
		
	/// <summary>
	/// Adds the application to collection of all cross promo application.
	/// </summary>
	/// <param name="app">App.</param>
	public void AddApplication(PMCrossPromoApplication app){
		// Ids come from a running counter, so they stay unique and increase for this instance.
		app.id=appCounter;
		applications.Add(appCounter, app);
		PutToQueue(appCounter, app.Priority);
		appCounter++;		
	}

	/// <summary>
	/// Gets the next application
	/// </summary>
	/// <returns>The next app.</returns>
	public PMCrossPromoApplication GetNextApp(){
		return GetNextApp(PMCrossPromoCreativeType.rect, null);
	}

	/// <summary>
	/// Gets the app that has banner to display
	/// </summary>
	/// <returns>The next app with banner.</returns>
	/// <param name="lastApp">Last app.</param>
	public PMCrossPromoApplication GetNextAppWithBanner(PMCrossPromoApplication lastApp=null){
		return GetNextApp(PMCrossPromoCreativeType.banner, lastApp);
	}
	
	public PMCrossPromoApplication GetNextAppWithScreenAd()
	{
		return GetNextApp(PMCrossPromoCreativeType.screen_ad, null);
	}
	
	public PMCrossPromoApplication GetNextAppWithVideoAd()
	{
		return GetNextApp(PMCrossPromoCreativeType.video, null);
	}
	
	public PMCrossPromoApplication GetNextAppWithInterstitialVideoAd()
	{
		return GetNextApp(PMCrossPromoCreativeType.interstitialVideo, null);
	}

	/// <summary>
	/// Gets the next application by type
	/// </summary>
	/// <returns>The next app.</returns>
	/// <param name="type">Type.</param>
	private PMCrossPromoApplication GetNextApp(PMCrossPromoCreativeType type, PMCrossPromoApplication lastApp=null){
		if(PMLogger.DEBUG) PMLogger.Log("PMCrossPromoMechanism :: GetNextApp");
		if(queue.Count == 0) return null;
		
		int appid=-1;
		int maxPriority=-1;
		List<int> chosenApps=new List<int>();
		Ad keyword=null;
		
		if(type == PMCrossPromoCreativeType.banner)
		{
			if(PMCrossPromoMechanism.BannerKeywordsSequence != null) keyword=PMCrossPromoMechanism.BannerKeywordsSequence.GetNextAd();
		}
		if(type == PMCrossPromoCreativeType.screen_ad)
		{
			if(PMCrossPromoMechanism.InterstitialKeywordsSequence != null) keyword=PMCrossPromoMechanism.InterstitialKeywordsSequence.GetNextAd();
		}
		if(type == PMCrossPromoCreativeType.video)
		{
			if(PMCrossPromoMechanism.VideoKeywordsSequence != null) keyword=PMCrossPromoMechanism.VideoKeywordsSequence.GetNextAd();
		}
		if(type == PMCrossPromoCreativeType.interstitialVideo)
		{
			if(PMCrossPromoMechanism.VideoKeywordsSequence != null) keyword=PMCrossPromoMechanism.VideoKeywordsSequence.GetNextAd();
		}
		
		// The queue is sorted by descending priority, so the first eligible app starts the group at
		// the highest eligible priority and only apps of that priority join it.
		for(int i=0; i!=queue.Count; i++){
			
			if(IsAppPossibleToDisplay(queue[i], type, lastApp, keyword)){
				if(maxPriority < applications[queue[i]].Priority){
					appid=GetAppidFromGroup(chosenApps);
					if(appid == -1){
						chosenApps.Clear();
						maxPriority=applications[queue[i]].Priority;
						chosenApps.Add(queue[i]);
					}
					else
						break;
				}
				else if(maxPriority == applications[queue[i]].Priority){
					chosenApps.Add(queue[i]);
				}
			}
		}
		
		if(appid==-1)
			appid=GetAppidFromGroup(chosenApps);
		
		if(appid==-1){
			return null;
		}
		// Records the keyword the app was chosen for, so later code knows why it was shown.
		applications[appid].lastKeyword=keyword;
		return applications[appid];
	}
	
	private int GetAppidFromGroup(List<int> group){
		if(group.Count == 0) return -1;
		// Random.Range with int arguments excludes the upper bound, so the index is always valid.
		return group[Random.Range(0,group.Count)];
	}

	/// <summary>
	/// called when is some app clicked
	/// </summary>
	/// <param name="app">App.</param>
	public void CrossPromoWasClicked(PMCrossPromoApplication app){

		if(app.trackingLink != string.Empty)
			PMTrackerBinding.PMTryOpenUrl(app.trackingLink);
	}
	
	/// <summary>
	/// determine whether it is possible to display specific application
	/// </summary>
	/// <returns><c>true</c>, if app can be displayed, <c>false</c> otherwise.</returns>
	/// <param name="app">App.</param>
	public bool CanShowApp(PMCrossPromoApplication app){
		// Checks that the app object still matches the one stored under its id, so an app from
		// another collection with the same id is rejected.
		if(applications != null &&
		applications.ContainsKey(app.id) && 
		applications[app.id].appId == app.appId)
		return true;
		
		return false;
	}

	/// <summary>
	/// Determines whether it is possible to display specific app.
	/// </summary>
	/// <returns><c>true</c> if this instance is possible to display app the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	private bool IsAppPossibleToDisplay(int id){
		return IsAppPossibleToDisplay(id, PMCrossPromoCreativeType.rect, null, null);
	}
		
	/// <summary>
	/// Determines whether it is possible to display specific app.
	/// </summary>
	/// <returns><c>true</c> if this instance is possible to display app the specified id; otherwise, <c>false</c>.</returns>
	/// <param name="id">Identifier.</param>
	private bool IsAppPossibleToDisplay(int id, PMCrossPromoCreativeType type, PMCrossPromoApplication lastApp, Ad keyword){
		if(type == PMCrossPromoCreativeType.banner && !applications[id].IsAnyBanner()) return false;
		if(type == PMCrossPromoCreativeType.rect && !applications[id].IsAnyInterstitial()) return false;
		if(type == PMCrossPromoCreativeType.screen_ad && !applications[id].IsAnyScreenAd()) return false;
		if(type == PMCrossPromoCreativeType.video && !applications[id].IsAnyVideoAd()) return false;
		if(type == PMCrossPromoCreativeType.interstitialVideo && !applications[id].IsAnyInterstitialVideo()) return false;
					
		// Apps that are already installed, not started yet, or refused by CanBeDisplayed are
		// skipped.
		if(PluginManager.AppIsInstalled(applications[id].appId)) return false;
		if(System.DateTime.Compare(System.DateTime.Now,applications[id].startTime) < 0) return false;
		if(!applications[id].CanBeDisplayed()) return false;
		
		// A banner never shows the same app twice in a row.
		if(lastApp != null && type == PMCrossPromoCreativeType.banner &&
			applications[id].appId == lastApp.appId) return false;
		
		// Apps without a keyword list pass any keyword filter.
		if(keyword != null && applications[id].keywords != null && !applications[id].keywords.Contains(keyword.Name)) return false;
		
		return true;
	}

	/// <summary>
	/// Puts to queue.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="priority">Priority.</param>
	private void PutToQueue(int id, int priority){
		// Inserts before the first lower priority, so equal priorities keep the order they were
		// added in.
		for(int i=0; i!=queue.Count; i++){
			if(applications[queue[i]].Priority<priority){
				queue.Insert(i,id);
				return;
			}
		}
		queue.Add(id);
	}
}
