/// <summary>
/// Names four corners, each pairing left or right with top or bottom, valued 0 to 3.
/// </summary>
public enum BubbleCorner
{
	left_top,
	left_bottom,
	right_top,
	right_bottom
}
