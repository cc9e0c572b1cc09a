/// <summary>
/// Fade direction: in, out, or none, numbered zero to two.
/// </summary>
public enum EFadeType
{
	eFADE_IN = 0,
	eFADE_OUT = 1,
	eFADE_NONE = 2,
}
