/// <summary>
/// Read-only parking state: the parking precision, the required precision, and whether the finish
/// zone is reached.
/// </summary>
public interface IParkingPoint
{
	float ParkingPrecision {get;}

	float RequiredPrecision {get;}

	bool IsInFinishZone
	{
		get;
	}
   }
