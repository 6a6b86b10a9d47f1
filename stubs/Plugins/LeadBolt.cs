// Stand-in for the LeadBolt Android ad plugin's manager that the LeadBoltTestScript debug screen
// calls: the ad of a section stays up until the user closes it (Close, called by the example or
// a test acting as the user); while one is up, another is refused. See README.md.
public class LeadBoltAndroidManager
{
	static LeadBoltAndroidManager instance;

	public static LeadBoltAndroidManager Instance
	{
		get { return instance ?? (instance = new LeadBoltAndroidManager()); }
	}

	/// <summary>The section id of the ad up now, or null.</summary>
	public string Showing { get; private set; }

	public void loadAd(string sectionId)
	{
		if (Showing == null) Showing = sectionId;
	}

	/// <summary>The user closes the ad.</summary>
	public void Close()
	{
		Showing = null;
	}
}
