/*
 * Picks one playable URL by weight from a static interstitial list or a static video list, where
 * each entry's chance is a percentage share.
 */
using System.Collections.Generic;
using UnityEngine;

public class PMCrossPromoPlayableDataCollection {
	
	#region  PUBLIC METHODS
	/// <summary>
	/// Returns random string PlayableAd Url
	/// </summary>
	/// <returns>PlayableAdUrl</returns>
	public static string getPlayableAdURL_inter(){
		float totalChance=0f;
		// Chances accumulate until the total reaches the draw. With chances 30 and 50 and a draw
		// of 42, the second URL wins. A draw above the total, or an empty list, returns an empty
		// string.
		float randomChance=Random.Range(0f,100f);

		for(int i=0; i<playableAds_inter.Count; i++){
			totalChance+=playableAds_inter[i].chance;

			if(totalChance>=randomChance){
				return playableAds_inter[i].playableURL;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns random string PlayableAd Url
	/// </summary>
	/// <returns>PlayableAdUrl</returns>
	public static string getPlayableAdURL_video(){
		float totalChance=0f;
		float randomChance=Random.Range(0f,100f);

		for(int i=0; i<playableAds_video.Count; i++){
			totalChance+=playableAds_video[i].chance;

			if(totalChance>=randomChance){
				return playableAds_video[i].playableURL;
			}
		}

		return string.Empty;
	}
	#endregion

	#region  VARIABLES
	/// <summary>
	/// Playable Ad Collections
	/// </summary>
	public static List<PMCrossPromoPlayableData> playableAds_inter = new List<PMCrossPromoPlayableData>();
	public static List<PMCrossPromoPlayableData> playableAds_video = new List<PMCrossPromoPlayableData>();
	#endregion
}
