namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Arouse.
	/// </summary>
	public class Arouse
	{
		/// <summary>
		/// Combines a main demon with a material demon, and also uses one item.
		/// </summary>
		public Arouse() {}
		
		/// <summary>
		/// 主体仲魔ID
		/// </summary>
		public long DEMON_ID { get; set; }
		
		/// <summary>
		/// 素材仲魔ID
		/// </summary>
		public long STUFF_DEMON_ID { get; set; }
		
		/// <summary>
		/// 消費アイテムCN
		/// </summary>
		public int ITEM_CN { get; set; }
	}
}
