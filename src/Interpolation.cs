/// <summary>
/// Four named interpolation choices: Linear, SCurve, Square and SquareRoot, valued 0 to 3.
/// </summary>
public enum Interpolation
{
	Linear,
	SCurve,
	Square,
	SquareRoot
}
