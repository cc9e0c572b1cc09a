/*
 * Records the current server time, formatted with the F pattern, under START, and reads it back
 * after reloading.
 */
using BRARIVEL.Net;

public class LocalQuestData : LocalSaveData
{
	public LocalQuestData(string url) : base(url) { }
	
	public string GetStartTime()
	{
		Load();
		return GetString("START");
	}
	

	public void SaveStartTime()
	{
		Set("START", NetworkManager.ServerTime.ToString("F"));
		Save();
	}
}
