/// <summary>
/// Battle notices for phases, turns and outcomes; cNum counts the real values.
/// </summary>
public enum EBattleNotice
{
	eSummonPhase = 0,
	ePlayerTurn = 1,
	eEnemyTurn = 2,
	eWin = 3,
	eLose = 4,
	eGameOver = 5,
	eWinDefeated = 6,
	eWinAnnihilation = 7,
	eLoseDefeated = 8,
	eLoseAnnihilation = 9,
	cNum = 10,
}
