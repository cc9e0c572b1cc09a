/// <summary>
/// Ten lettered majin ids, then three co-op roles; cNum, value 13, counts all.
/// </summary>
public enum EMajinID
{
	eMajin_A = 0,
	eMajin_B = 1,
	eMajin_C = 2,
	eMajin_D = 3,
	eMajin_E = 4,
	eMajin_F = 5,
	eMajin_G = 6,
	eMajin_H = 7,
	eMajin_I = 8,
	eMajin_J = 9,
	eMajin_CoopPlayer = 10,
	eMajin_CoopEnemy = 11,
	eMajin_CoopFrien = 12,
	cNum = 13,
}
