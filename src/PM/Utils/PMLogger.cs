using UnityEngine;

/// <summary>
/// The log of the newer plugin-manager files; it shares Logger's DEBUG switch.
/// </summary>
public class PMLogger
{
	public static bool DEBUG { get { return Logger.DEBUG; } }

	public static void Log(string message)
	{
		Debug.Log(message);
	}
}

namespace PM.Utils
{
	/// <summary>
	/// The same log, under the namespace that some files name.
	/// </summary>
	public class PMLogger : global::PMLogger
	{
	}
}

namespace BRANODEX.Utils
{
	/// <summary>
	/// The older name of PM.Utils: the same native utilities.
	/// </summary>
	public class PMNativeUtils : PM.Utils.PMNativeUtils
	{
	}
}
