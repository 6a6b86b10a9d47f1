/// <summary>
/// Where a banner is anchored on the screen.
/// </summary>
public enum BannerPosition
{
	bottom_center,
	bottom_left,
	bottom_right,
	up_center,
	up_left,
	up_right
}
