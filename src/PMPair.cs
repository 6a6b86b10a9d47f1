/// <summary>
/// A key and a value that can both be changed in place.
/// </summary>
public class PMPair<K, V>
{
	public K Key;

	public V Value;

	public PMPair(K key, V value)
	{
		Key = key;
		Value = value;
	}
}
