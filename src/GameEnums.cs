/// <summary>
/// The game's modes, in no particular order; GameConfig.gameModeOrder gives the order of play. No mode may be -1,
/// which GameManager uses for "no next mode".
/// </summary>
public enum GameMode
{
	Career,
	Parking
}

public enum GameDifficulty
{
	Normal
}

public enum VehicleType
{
	DefaultVehicle
}

/// <summary>
/// Locked is the default value: a new LevelScoreData is a locked level.
/// </summary>
public enum LevelState
{
	Locked,
	Unlocked,
	Gold
}
