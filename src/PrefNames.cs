/// <summary>
/// PlayerPrefs keys, each used through its name.
/// </summary>
public enum PrefNames {
	AllLevelUnlockedThisVersion
}
