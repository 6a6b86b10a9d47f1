/// <summary>
/// Six traffic vehicle kinds, Car0 through Car5, which take the default values 0 to 5.
/// </summary>
public enum TrafficVehicleType
{
	Car0,
	Car1,
	Car2,
	Car3,
	Car4,
	Car5
}
