/// <summary>
/// Two effect lifetimes numbered from zero: eInfinity and then eAnimEnd.
/// </summary>
public enum EFxLifeSpan
{
	eInfinity = 0,
	eAnimEnd,
}
