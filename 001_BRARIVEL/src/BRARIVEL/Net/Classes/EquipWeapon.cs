namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// EquipWeapon.
	/// </summary>
	public class EquipWeapon
	{
		/// <summary>
		/// Attaches a parts object, by JUNK_ID, to a weapon.
		/// </summary>
		public EquipWeapon() {}
		
		/// <summary>
		/// 素材武器ID
		/// </summary>
		public long WEAPON_ID { get; set; }
		
		/// <summary>
		/// 素材武器別パーツID
		/// </summary>
		public long JUNK_ID { get; set; }
	}
}
