using UnityEngine;

/// <summary>
/// BRANODEX cross promo video data.
/// </summary>
public class PMCrossPromoVideoData{
		
	/// <summary>
	/// The chance.
	/// </summary>
	public float chance;
		
	/// <summary>
	/// The link to video source file.
	/// </summary>
	public string videoURL;

	/// <summary>
	/// Durations are in units defined by the player; they are only stored here.
	/// </summary>
	public int videoDuration;
	public int videoExitTime;
		
	public string loop;
}
