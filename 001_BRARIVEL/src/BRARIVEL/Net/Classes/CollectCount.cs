namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// コレクション系オブジェクトに対する件数情報
	/// </summary>
	public class CollectCount
	{
		/// <summary>
		/// Pairs an object CN with its count; Container uses it for every inventory kind.
		/// </summary>
		public CollectCount() {}
		
		/// <summary>
		/// オブジェクトのCN
		/// </summary>
		public int CN { get; set; }
		
		/// <summary>
		/// Count
		/// </summary>
		public int COUNT { get; set; }
	}
}
