using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MAIN CLASS FOR STORE ADS, IN TROUBLE (BANNED)
/// </summary>
public class PMAdSemafor {
	/// <summary>
	/// Ads that are not beeing displayed, because they may appear to generate
	/// error - if specific ad is too many failed.
	/// Key is ad tag, value is number of failed.
	/// </summary>
	private Dictionary< string,PMPair<int,float> >  adFailCounter;
	
	/// <summary>
	/// Type of AdProvider
	/// </summary>
	private string adType;
	
	/// <summary>
	/// Constructor order matters: this(adType) runs first and may load remote config, then adMaxTry
	/// overwrites the try count.
	/// </summary>
	public PMAdSemafor (string adType, int adMaxTry)
		: this(adType)
	{
		adBanMaxTry=adMaxTry;
	}
	
	private int adBanMaxTry=2;
	private float adBanMaxTime=15;
	
	public PMAdSemafor(string adType){
		this.adType=adType;
		adFailCounter=new Dictionary<string,PMPair<int,float>>();
		if(PluginManager.IsPluginManagerReady) SetConfiguration();
		PlatformPluginManager.ConfigurationWasChangedEvent += SetConfiguration;
	}
	
	private void SetConfiguration(){
		
		// An empty parameter keeps the current value; only text that fails to parse resets to the
		// default.
		if(PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TRY") != string.Empty && !int.TryParse(PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TRY"), out adBanMaxTry))
			adBanMaxTry=2;
		
		if(PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TIME") != string.Empty && !float.TryParse(PluginManager.GetRemoteParameter("PM_"+adType+"_BAN_TIME"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out adBanMaxTime))
			adBanMaxTime=15f;
	}
		
	/// <summary>
	/// UN banns the ad.
	/// </summary>
	/// <param name='adTag'>
	/// Ad tag.
	/// </param>
	public void UnBanAd(string adTag){
		if(adFailCounter.ContainsKey(adTag))
			adFailCounter.Remove(adTag);
	}
	
	/// <summary>
	/// Each failure raises the count and restarts the ban timer.
	/// </summary>
	public void BanAd(string adTag){		
		if(adFailCounter.ContainsKey(adTag))
		{
			adFailCounter[adTag].Key++;
			adFailCounter[adTag].Value=Time.realtimeSinceStartup;
		}else{
			
			adFailCounter.Add(adTag, new PMPair<int, float>(1, Time.realtimeSinceStartup));
		}
	}
	
	/// <summary>
	/// Determines whether ad with specific tag is banned.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is ad banned the specified adTag; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='adTag'>
	/// If set to <c>true</c> ad tag.
	/// </param>
	public bool IsAdBanned(string adTag){
		// Below the limit, each check itself adds a try and refreshes the timestamp. Once the
		// limit is reached, the tag stays banned for adBanMaxTime seconds of real time and is then
		// forgotten, for example 2 tries and 15 s.
		if(adFailCounter.ContainsKey(adTag)){
			if(adFailCounter[adTag].Key<adBanMaxTry){
				adFailCounter[adTag].Key++;
				adFailCounter[adTag].Value=Time.realtimeSinceStartup;
				return false;
			}
			else{
				if(Time.realtimeSinceStartup - adFailCounter[adTag].Value > adBanMaxTime){
					adFailCounter.Remove(adTag);
					return false;
				}
				return true;
			}
		}
		return false;
	}
}
