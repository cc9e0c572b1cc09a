namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// 家系情報
	/// </summary>
	public class Family
	{
		/// <summary>
		/// Holds the name, description, form and race of one family CN.
		/// </summary>
		public Family() {}
		
		/// <summary>
		/// 家系のCN
		/// </summary>
		public int CN { get; set; }
		
		/// <summary>
		/// 家系名
		/// </summary>
		public string NAME { get; set; }
		
		/// <summary>
		/// 家系説明
		/// </summary>
		public string DETAIL { get; set; }
		
		/// <summary>
		/// 家系体系
		/// </summary>
		public int FORM { get; set; }
		
		/// <summary>
		/// 家系種族
		/// </summary>
		public int RACE { get; set; }
	}
}
