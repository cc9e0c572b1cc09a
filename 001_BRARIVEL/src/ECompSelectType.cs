/// <summary>
/// Two selection types, eBase and eBui, with values zero and one.
/// </summary>
public enum ECompSelectType
{
	eBase = 0,
	eBui = 1,
}
