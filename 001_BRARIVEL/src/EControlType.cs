/// <summary>
/// Whether control is automatic, value zero, or manual, value one.
/// </summary>
public enum EControlType
{
	eAuto = 0,
	eManual = 1,
}
