/*
 * Preloads prefabs from Resources asynchronously into a path-keyed dictionary and hands them out
 * by path. GetCache falls back to a blocking Resources.Load only when no instance exists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AssetCacheManager : MonoBehaviour
{
	public static AssetCacheManager SharedInstance;
	private Dictionary<string, GameObject> m_cache;

	private void Awake()
	{
		SharedInstance = this;
		m_cache = new Dictionary<string, GameObject>();
	}
	public static GameObject GetCache(string path)
	{
        if (SharedInstance == null)
        {
            return Resources.Load(path) as GameObject;
        }
		// With an instance, the path must already have been loaded through LoadAsyncCache, or the
		// indexer throws KeyNotFoundException.
		return SharedInstance.m_cache[path];
    }
    public static void LoadAsyncCache(string path, Action didEnd = null)
	{
		if (SharedInstance == null)
		{
			return;
		}
		SharedInstance.StartCoroutine(SharedInstance.LoadAsyncCacheEX(path, didEnd));
	}
	private IEnumerator LoadAsyncCacheEX(string path, Action didEnd = null)
	{
		ResourceRequest req = Resources.LoadAsync(path);
		yield return req;
		m_cache[path] = req.asset as GameObject;
		if (didEnd != null)
		{
            didEnd();
        }
    }
}
