namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Container.
	/// </summary>
	public class Container
	{
		/// <summary>
		/// Holds remaining counts per category, each as a CollectCount array.
		/// </summary>
		public Container() {}
		
		/// <summary>
		/// アイテム残量情報
		/// </summary>
		public CollectCount[] ITEM { get; set; }
		
		/// <summary>
		/// 素材残量情報
		/// </summary>
		public CollectCount[] MATERIAL { get; set; }
		
		/// <summary>
		/// 仲魔残量情報
		/// </summary>
		public CollectCount[] DEMON { get; set; }
		
		/// <summary>
		/// 仲魔別パーツ残量情報
		/// </summary>
		public CollectCount[] DEMON_PARTS { get; set; }
		
		/// <summary>
		/// 武器残量情報
		/// </summary>
		public CollectCount[] WEAPON { get; set; }
		
		/// <summary>
		/// 武器別パーツ残量情報
		/// </summary>
		public CollectCount[] JUNK { get; set; }
	}
}
