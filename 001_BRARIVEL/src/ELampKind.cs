/// <summary>
/// Lamp kinds stay, summon and action; eMax, value 3, counts them.
/// </summary>
public enum ELampKind
{
	eStay = 0,
	eSummon = 1,
	eAction = 2,
	eMax = 3,
}
