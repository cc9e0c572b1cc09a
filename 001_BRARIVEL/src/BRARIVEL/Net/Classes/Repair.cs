namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Repair.
	/// </summary>
	public class Repair
	{
		/// <summary>
		/// Repairs one weapon using the item with the given CN.
		/// </summary>
		public Repair() {}
		
		/// <summary>
		/// 武器オブジェクトID
		/// </summary>
		public int WEAPON_ID { get; set; }
		
		/// <summary>
		/// 消費アイテムCN
		/// </summary>
		public int ITEM_CN { get; set; }
	}
}
