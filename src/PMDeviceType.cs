/// <summary>
/// Device models the providers tell apart; other is every device that is none of them.
/// </summary>
public enum PMDeviceType
{
	other,
	iPad1,
	iPad2,
	iPad3,
	iPad4,
	iPadAir,
	iPadAir2,
	iPadMini,
	iPadMiniRetina,
	iPadMiniRetina2
}
