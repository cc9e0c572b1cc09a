using System;
using System.Collections;
using UnityEngine;

public static class ResourceManager
{
	/// <summary>
	/// Loads from the asset bundles or from Resources and calls back once, with isError on failure.
	/// </summary>
	public static IEnumerator LoadAssetData(string path, Action<UnityEngine.Object, bool> callback)
	{
		if (!OptionUtility.IsLoadAssetBundle())
		{
			UnityEngine.Object asset = Resources.Load(path);
			callback(asset, asset == null);
			yield break;
		}

		bool isWait = true;
		AssetBundleManager.GetAsset(path, (asset, isError) =>
		{
			isWait = false;
			callback(asset, isError);
		}, false);

		while (isWait)
		{
			yield return null;
		}
	}
}
