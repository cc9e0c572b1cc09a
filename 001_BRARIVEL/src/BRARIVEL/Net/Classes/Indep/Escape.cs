namespace BRARIVEL.Net.Classes.Indep
{
	/// <summary>
	/// 失敗時の場合にのみEscapeはnullになる
	/// </summary>
	public class Escape
	{
		/// <summary>
		/// Holds the item CN used when escaping.
		/// </summary>
		public Escape() {}
		
		/// <summary>
		/// 消費アイテムCN
		/// </summary>
		public int ITEM_CN { get; set; }
	}
}
