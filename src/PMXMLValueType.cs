/// <summary>
/// XML value kinds: standard, valvitix_prompt, sequence, more_games and other.
/// </summary>
public enum PMXmlValueType
{
	standard,
	valvitix_prompt,
	sequence,
	more_games,
	other
}
