/// <summary>
/// Draw type as GachaData.Type gives it; step-up draws are always type 2.
/// </summary>
public enum EGACHATYPE
{
	eSTEPUP = 2,
}
