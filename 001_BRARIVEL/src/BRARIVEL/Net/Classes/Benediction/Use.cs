namespace BRARIVEL.Net.Classes.Benediction
{
	/// <summary>
	/// Use.
	/// </summary>
	public class Use
	{
		/// <summary>
		/// Lists the Junk entries used for a benediction.
		/// </summary>
		public Use() {}
		
		/// <summary>
		/// 恩恵利用に使用するアイテム情報
		/// </summary>
		public BRARIVEL.Net.Classes.Benediction.Junk[] JUNK { get; set; }
	}
}

namespace BRARIVEL.Net.Classes.Benediction
{
	/// <summary>
	/// Junk.
	/// </summary>
	public class Junk
	{
		/// <summary>
		/// ID here holds an item CN, even though the property is named ID.
		/// </summary>
		public Junk() {}
		
		/// <summary>
		/// 恩恵利用に使用するアイテムのCN
		/// </summary>
		public int ID { get; set; }
	}
}
