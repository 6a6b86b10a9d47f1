/// <summary>
/// One ad of a sequence; Name is the tag of the provider that shows it.
/// </summary>
public class Ad
{
	public string Name;

	public Ad(string name)
	{
		Name = name;
	}
}
