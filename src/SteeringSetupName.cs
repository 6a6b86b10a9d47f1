/// <summary>
/// Name of a steering setup a vehicle can use.
/// </summary>
public enum SteeringSetupName
{
	Car
}
