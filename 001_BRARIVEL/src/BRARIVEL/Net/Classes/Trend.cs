namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Trend.
	/// </summary>
	public class Trend
	{
		/// <summary>
		/// Holds the deck's attribute data as four integer fields.
		/// </summary>
		public Trend() {}
		
		/// <summary>
		/// 範囲属性
		/// </summary>
		public int RANGE { get; set; }
		
		/// <summary>
		/// 元素属性
		/// </summary>
		public int ELEMENTAL { get; set; }
		
		/// <summary>
		/// 元素属性配率
		/// </summary>
		public int RATE { get; set; }
		
		/// <summary>
		/// 39属性分類
		/// </summary>
		public int TOTAL { get; set; }
	}
}
