namespace BRARIVEL.Net.Classes.Tactics
{
	/// <summary>
	/// Use.
	/// </summary>
	public class Use
	{
		/// <summary>
		/// Holds one consumed item, by CN.
		/// </summary>
		public Use() {}
		
		/// <summary>
		/// 消費アイテムCN
		/// </summary>
		public int ITEM_CN { get; set; }
	}
}
