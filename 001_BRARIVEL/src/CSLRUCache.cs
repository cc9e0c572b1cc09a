using System.Collections.Generic;
using BradeRel.Unity;

/// <summary>
/// Least-recently-used cache: lruList runs from the least to the most recently used item and
/// cacheMap finds an item by key. With a capacity above zero, Add drops the oldest items beyond it.
/// </summary>
public class CSLRUCache<K, V>
{
	protected Dictionary<K, CacheItem<K, V>> cacheMap = new Dictionary<K, CacheItem<K, V>>();
	protected List<CacheItem<K, V>> lruList = new List<CacheItem<K, V>>();
	private readonly int capacity;

	public CSLRUCache(int capacity = 0)
	{
		this.capacity = capacity;
	}

	/// <summary>
	/// A hit becomes the most recently used item; a miss gives default(V).
	/// </summary>
	public V Get(K key)
	{
		CacheItem<K, V> item;
		if (!cacheMap.TryGetValue(key, out item))
		{
			return default(V);
		}
		lruList.Remove(item);
		ListHelper.Enqueue(lruList, item);
		return item.Value;
	}

	public void Add(K key, V value)
	{
		CacheItem<K, V> old;
		if (cacheMap.TryGetValue(key, out old))
		{
			lruList.Remove(old);
		}
		CacheItem<K, V> item = new CacheItem<K, V>(key, value);
		ListHelper.Enqueue(lruList, item);
		cacheMap[key] = item;
		while (capacity > 0 && lruList.Count > capacity)
		{
			cacheMap.Remove(ListHelper.Dequeue(lruList).Key);
		}
	}
}
