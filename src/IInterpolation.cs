/// <summary>
/// Takes a float t and returns a float computed from it.
/// </summary>
public interface IInterpolation
{
	float Calculate(float t);
}
