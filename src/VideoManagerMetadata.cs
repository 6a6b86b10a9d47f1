/// <summary>
/// Video manager metadata keys: level, level_name and score.
/// </summary>
public enum VideoManagerMetadata
{
	level,
	level_name,
	score
}
