/// <summary>
/// Tab rank of the draw top screen, as GachaData.Rank gives it.
/// </summary>
public enum EGACHARARE
{
	eALL = 0,
	eRARE1,
	eRARE2,
	eRARE3,
}
