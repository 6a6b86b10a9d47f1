/// <summary>
/// The period a leaderboard shows.
/// </summary>
public enum LeaderboardTimeScope
{
	allTime,
	week,
	today
}
