/// <summary>
/// Persists achievement CNs as an int array under AchieveCN, reloading on each read; an absent
/// value reads as empty.
/// </summary>
public class LocalAchieveData : LocalSaveData
{
	public LocalAchieveData(string url) : base(url) { }
	
	public int[] GetAchieveCNArray()
	{
		Load ();

		return Get<int[]> ("AchieveCN") ?? new int[]{};
	}

	public void SetAchieveCNArray(int[] cn)
	{
		Set ("AchieveCN", cn);
		Save ();
	}
}
