/// <summary>
/// Internal correction direction: upward, downward, or no correction (value 2).
/// </summary>
internal enum EContCorrectionType
{
	eUpward = 0,
	eDownward = 1,
	eNo = 2,
}
