/// <summary>
/// Stage state kept by MissionInfo per stage ID.
/// </summary>
public struct SStageInfo
{
	public int stageID;
	public string locName;
	public bool isClear;
	public int progress;
}
