/*
 * Special mission map states, numbered upward from None at 0 to QuestResult at 8.
 */
namespace SpecialMission.Map
{
	public enum eMapState
	{
		None = 0,
		QuestStart,
		Move,
		LocationStart,
		Battle,
		BattleFinish,
		LocationFinish,
		QuestFinish,
		QuestResult,
	}
}
