/// <summary>
/// Majin motions: summon, attack and two waits; cNum counts the four.
/// </summary>
public enum EMajinMotionType
{
	eSummon = 0,
	eAttack = 1,
	eWait = 2,
	eWait2 = 3,
	cNum = 4,
}
