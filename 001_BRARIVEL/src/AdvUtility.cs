public static class AdvUtility
{
	/// <summary>
	/// Background textures are grouped in tabs named by the part before the last '_', e.g.
	/// "bg_012_a" is in tab "bg_012".
	/// </summary>
	public static string GetBGTabName(string bgName)
	{
		int idx = bgName.LastIndexOf('_');
		return (idx > 0) ? bgName.Substring(0, idx) : bgName;
	}

	public static string GetBGTexPath(string tabName, string bgName)
	{
		return "Adv2/BG/" + tabName + "/" + bgName;
	}

	public static string GetBGDirPath(string tabName, string bgName)
	{
		return GameDefine.cAdvTextureFolderPath + tabName + "/" + bgName;
	}
}
