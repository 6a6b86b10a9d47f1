/// <summary>
/// The game's modes, in no particular order; GameConfig.gameModeOrder gives the order of play. No mode may be -1,
/// which GameManager uses for "no next mode".
/// </summary>
public enum GameMode
{
	Career,
	Parking
}

/// <summary>
/// Normal stays the default; on Baby the mines do not go off.
/// </summary>
public enum GameDifficulty
{
	Normal,
	Baby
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
