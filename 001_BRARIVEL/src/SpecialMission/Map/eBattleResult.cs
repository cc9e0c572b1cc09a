/*
 * Battle outcome codes on the special mission map: Win is 1, Lose 2.
 */
namespace SpecialMission.Map
{
	public enum eBattleResult
	{
		None = 0,
		Win,
		Lose,
	}
}
