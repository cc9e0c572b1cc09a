namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Behavior.
	/// </summary>
	public class Behavior
	{
		/// <summary>
		/// Holds the display name and description of one behavior CN.
		/// </summary>
		public Behavior() {}
		
		/// <summary>
		/// 行動のCN
		/// </summary>
		public int CN { get; set; }
		
		/// <summary>
		/// 行動名
		/// </summary>
		public string NAME { get; set; }
		
		/// <summary>
		/// 行動説明
		/// </summary>
		public string DETAIL { get; set; }
	}
}
