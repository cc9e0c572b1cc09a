/// <summary>
/// Weapon identifiers, with eWeapons_A as the only member, equal to zero.
/// </summary>
public enum EWeaponsID
{
	eWeapons_A = 0,
}
