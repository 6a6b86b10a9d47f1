// Stand-in for the ad SDK's AdManager that the GUIShowPromo debug screen calls: a full-screen ad
// for a placement stays up until the user closes it (Close, called by the example or a test
// acting as the user); while one is up, another is refused. See README.md.
public static class AdManager
{
	/// <summary>The placement of the full-screen ad up now, or null.</summary>
	public static string Showing { get; private set; }

	public static void ShowFullScreen(string placement)
	{
		if (Showing == null) Showing = placement;
	}

	/// <summary>The user closes the ad.</summary>
	public static void Close()
	{
		Showing = null;
	}
}
