/// <summary>
/// Names of the remote configuration's values that the game reads.
/// </summary>
public enum RemoteParamName {
	DISABLE_CONFIG_GESTURE
}

public static class PluginManagerUtil {
	/// <summary>
	/// True when the remote configuration holds "TRUE" (any case) for the name; a missing value is false.
	/// </summary>
	public static bool GetRemoteParamBool(RemoteParamName name) {
		return PluginManager.GetRemoteParameter(name.ToString()).ToUpper() == "TRUE";
	}
}
