/// <summary>
/// Spawning mode that picks either a random vehicle or a specific one.
/// </summary>
public enum VehicleSpawningMode
{
	RandomVehicle,
	SpecificVehicle
}
