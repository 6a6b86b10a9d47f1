/// <summary>
/// PlayerPrefs keys of integer settings, used by name.
/// </summary>
public enum PrefNamesInt {
	WasHelpOpened
}
