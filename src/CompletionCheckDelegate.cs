/// <summary>
/// Predicate that returns true or false from an Achievement and a statistics snapshot.
/// </summary>
public delegate bool CompletionCheckDelegate(Achievement achievement, StatisticsManager.Statistics stats);
