namespace SpecialMission.Map
{
	/// <summary>
	/// Success and Failed index the result animation list in MainViewController.
	/// </summary>
	public enum eQuestResult
	{
		None = 0,
		Success = 1,
		Failed = 2,
	}
}
