/// <summary>
/// Index into AdvFxManager.cFxLayer.
/// </summary>
public enum EFxType
{
	eObject = 0,
	eBillboard,
}
