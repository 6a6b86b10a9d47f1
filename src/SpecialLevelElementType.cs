/// <summary>
/// Special level element kinds; VehiclePlacementStart is the only one declared.
/// </summary>
public enum SpecialLevelElementType
{
	VehiclePlacementStart
}
