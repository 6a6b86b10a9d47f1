using UnityEngine;

/// <summary>
/// The plugin manager's log. DEBUG is the local parameter "debug"; callers check it before
/// verbose lines.
/// </summary>
public class Logger
{
	public static bool DEBUG;

	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
