/// <summary>
/// Debug log categories; eEnumMax, value 6, counts the six real tags.
/// </summary>
public enum EDbgTag
{
	eCommon = 0,
	eSystem = 1,
	eGame = 2,
	eNetwork = 3,
	eUI = 4,
	eSound = 5,
	eEnumMax = 6,
}
