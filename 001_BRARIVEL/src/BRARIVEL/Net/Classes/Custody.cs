namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Custody.
	/// </summary>
	public class Custody
	{
		/// <summary>
		/// Gives the CUSTODY order for one object ID.
		/// </summary>
		public Custody() {}
		
		/// <summary>
		/// 見張りだすオブジェクトID
		/// </summary>
		public long ID { get; set; }
		
		/// <summary>
		/// 表示見張り順序
		/// </summary>
		public int CUSTODY { get; set; }
	}
}
