/// <summary>
/// Three strategies for initial spawning: prioritized even spread, complete random, or prioritized
/// random.
/// </summary>
public enum InitialSpawnMode
{
	PrioritizedEvenSpread,
	CompleteRandom,
	PrioritizedRandom
}
