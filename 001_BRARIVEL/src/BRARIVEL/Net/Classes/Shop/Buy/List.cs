namespace BRARIVEL.Net.Classes.Shop.Buy
{
	/// <summary>
	/// List.
	/// </summary>
	public class List
	{
		/// <summary>
		/// One purchase line: the item bought, the item paid with, and the count.
		/// </summary>
		public List() {}
		
		/// <summary>
		/// 購入アイテムCN
		/// </summary>
		public int COM_CN { get; set; }
		
		/// <summary>
		/// 利用アイテムCN
		/// </summary>
		public int USE_ITEM_CN { get; set; }
		
		/// <summary>
		/// 購入数
		/// </summary>
		public int COUNT { get; set; }
	}
}
