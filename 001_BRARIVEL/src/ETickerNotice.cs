/// <summary>
/// Battle ticker notices in declaration order, from eSummon at zero through eWinTerms.
/// </summary>
public enum ETickerNotice
{
	eSummon = 0,
	eBattle,
	eTurnMajin,
	eBATTLE_TICKER_03,
	eBATTLE_TICKER_04,
	eBATTLE_TICKER_05,
	eBATTLE_TICKER_06,
	eBATTLE_TICKER_07,
	eBATTLE_TICKER_08,
	eBATTLE_TICKER_09,
	eWinTerms,
}
