/// <summary>
/// Scroll direction with a single member, eUp, equal to zero.
/// </summary>
public enum EScrollType
{
	eUp = 0,
}
