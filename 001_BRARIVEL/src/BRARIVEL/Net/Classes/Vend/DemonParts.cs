namespace BRARIVEL.Net.Classes.Vend
{
	/// <summary>
	/// DemonParts.
	/// </summary>
	public class DemonParts
	{
		/// <summary>
		/// Refers to a demon parts object by its long ID.
		/// </summary>
		public DemonParts() {}
		
		/// <summary>
		/// Offline.ReqVendDemon.DEMON_PARTS_IDに参照
		/// </summary>
		public long ID { get; set; }
	}
}
