/// <summary>
/// Persists opened stage numbers under OpenStage, reloading on each read; an absent value reads as
/// an empty array.
/// </summary>
public class LocalOpenStageInfo : LocalSaveData
{
	public LocalOpenStageInfo(string url) : base(url) { }
	
	public int[] GetOpenStageInfo()
	{
		Load ();

		return Get<int[]> ("OpenStage") ?? new int[]{};
	}

	public void SetOpenStageInfo(int[] stage)
	{
		Set ("OpenStage", stage);
		Save ();
	}
}
