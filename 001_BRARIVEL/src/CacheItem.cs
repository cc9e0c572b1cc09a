/// <summary>
/// One entry of a CSLRUCache.
/// </summary>
public class CacheItem<K, V>
{
	public K Key { get; private set; }
	public V Value { get; private set; }

	public CacheItem(K key, V value)
	{
		Key = key;
		Value = value;
	}
}
