using System.Collections.Generic;

/// <summary>
/// The ads of a remote sequence, given as comma-separated tags, taken in turn and round again.
/// </summary>
public class AdSequence
{
	private List<Ad> ads = new List<Ad>();

	private int next;

	public AdSequence(string tags)
	{
		foreach (string tag in tags.Split(','))
			if (tag.Trim() != string.Empty) ads.Add(new Ad(tag.Trim()));
	}

	public int Count { get { return ads.Count; } }

	/// <summary>
	/// Null when the sequence is empty.
	/// </summary>
	public Ad GetNextAd()
	{
		if (ads.Count == 0) return null;
		return ads[next++ % ads.Count];
	}
}
