/// <summary>
/// A flag that one side blocks and another frees.
/// </summary>
public class Semafor
{
	public bool IsBlocked { get; private set; }

	public void Block()
	{
		IsBlocked = true;
	}

	public void Unblock()
	{
		IsBlocked = false;
	}
}
