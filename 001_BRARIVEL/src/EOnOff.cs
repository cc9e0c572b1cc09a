/// <summary>
/// Two-state switch with off as zero and on as one.
/// </summary>
public enum EOnOff
{
	eOff = 0,
	eOn = 1,
}
