namespace BRARIVEL.Net.Classes.Vend
{
	/// <summary>
	/// アイテム残量情報
	/// </summary>
	public class Item
	{
		/// <summary>
		/// Gives the remaining count of the item with this CN.
		/// </summary>
		public Item() {}
		
		/// <summary>
		/// Offline.Master.X_CNに参照
		/// </summary>
		public int CN { get; set; }
		
		/// <summary>
		/// 件数
		/// </summary>
		public int COUNT { get; set; }
	}
}
