public static class OptionUtility
{
	/// <summary>
	/// Assets come from asset bundles while the bundle manager runs, otherwise from Resources.
	/// </summary>
	public static bool IsLoadAssetBundle()
	{
		return AssetBundleManager.SharedInstance != null;
	}
}
