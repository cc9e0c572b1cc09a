/// <summary>
/// Three color identifiers, numbered zero to two: red, green, blue.
/// </summary>
public enum EColor
{
	eRED = 0,
	eGREEN = 1,
	eBLUE = 2,
}
