/// <summary>
/// Outcome of a game, either Finished or Failed, valued 0 and 1.
/// </summary>
public enum GameResult
{
	Finished,
	Failed
}
