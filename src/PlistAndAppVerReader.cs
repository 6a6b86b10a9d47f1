/// <summary>
/// The version of the running game, as the app bundle gives it on a device.
/// </summary>
public static class PlistAndAppVerReader
{
	public static string GetAppVersion()
	{
		return typeof(PlistAndAppVerReader).Assembly.GetName().Version.ToString(3);
	}
}
