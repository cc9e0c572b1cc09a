namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Demon.
	/// </summary>
	public class Demon
	{
		/// <summary>
		/// Identifies a demon in a deck by its long object ID together with its display order.
		/// </summary>
		public Demon() {}
		
		/// <summary>
		/// 仲魔オブジェクトID
		/// </summary>
		public long ID { get; set; }
		
		/// <summary>
		/// 表示味方順序
		/// </summary>
		public int DISP { get; set; }
	}
}
