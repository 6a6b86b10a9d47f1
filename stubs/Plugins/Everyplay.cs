// Stand-in for the Everyplay video-recording SDK's scene object, named by VideoReplayManager. The
// SDK's object is there only where a platform manager registers it as its video recorder; this
// version's platform (BlackBerry) registers none, so SharedInstance stays null. See README.md.
using UnityEngine;

public class Everyplay : MonoBehaviour
{
	/// <summary>The SDK's object in the scene, or null.</summary>
	public static Everyplay SharedInstance { get; private set; }

	int maxRecordingMinutes;

	void Awake()
	{
		SharedInstance = this;
	}

	/// <summary>A recording is cut at this length.</summary>
	public void SetMaxRecordingMinutesLength(int minutes)
	{
		maxRecordingMinutes = minutes;
	}
}
