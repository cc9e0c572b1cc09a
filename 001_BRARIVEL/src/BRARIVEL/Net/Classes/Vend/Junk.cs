namespace BRARIVEL.Net.Classes.Vend
{
	/// <summary>
	/// Junk.
	/// </summary>
	public class Junk
	{
		/// <summary>
		/// Refers to a weapon parts object by its long ID.
		/// </summary>
		public Junk() {}
		
		/// <summary>
		/// Offline.ReqVendWeapon.WEAPON_PARTS_IDに参照
		/// </summary>
		public long ID { get; set; }
	}
}
