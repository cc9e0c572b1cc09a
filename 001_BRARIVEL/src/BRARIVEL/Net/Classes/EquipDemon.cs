namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// EquipDemon.
	/// </summary>
	public class EquipDemon
	{
		/// <summary>
		/// Attaches a parts object, by JUNK_ID, to a demon.
		/// </summary>
		public EquipDemon() {}
		
		/// <summary>
		/// 素材仲魔ID
		/// </summary>
		public long DEMON_ID { get; set; }
		
		/// <summary>
		/// 素材仲魔別パーツID
		/// </summary>
		public long JUNK_ID { get; set; }
	}
}
