namespace BRARIVEL.Net.Classes.Quest
{
	/// <summary>
	/// ItemCounter.
	/// </summary>
	public class ItemCounter
	{
		/// <summary>
		/// Counts how many of one consumable item, by CN, are used.
		/// </summary>
		public ItemCounter() {}
		
		/// <summary>
		/// 消費アイテムCN
		/// </summary>
		public int ITEM_CN { get; set; }
		
		/// <summary>
		/// 消費アイテム数
		/// </summary>
		public int ITEM_COUNT { get; set; }
	}
	
	/// <summary>
	/// Weapon.
	/// </summary>
	public class Weapon
	{
		public Weapon() {}
		
		/// <summary>
		/// 武器オブジェクトID
		/// </summary>
		public int WEAPON_ID { get; set; }
	}
	
	/// <summary>
	/// Demon.
	/// </summary>
	public class Demon
	{
		public Demon() {}
		
		/// <summary>
		/// 仲魔オブジェクトID
		/// </summary>
		public int DEMON_ID { get; set; }
	}
	
	/// <summary>
	/// Broken.
	/// </summary>
	public class Broken
	{
		/// <summary>
		/// Lists which quest weapons break, by object ID.
		/// </summary>
		public Broken() {}
		
		/// <summary>
		/// 破損武器の配置情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Weapon[] WEAPON { get; set; }
	}
}

namespace BRARIVEL.Net.Classes.Quest
{
	/// <summary>
	/// ItemUse.
	/// </summary>
	public class ItemUse
	{
		/// <summary>
		/// Reports the extra demons and weapons used during a quest battle.
		/// </summary>
		public ItemUse() {}
		
		/// <summary>
		/// 使用した追加仲魔情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Demon[] DEMON { get; set; }
		
		/// <summary>
		/// 使用した追加武器情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Weapon[] WEAPON { get; set; }
	}
}

namespace BRARIVEL.Net.Classes.Quest
{
	/// <summary>
	/// DropInfo.
	/// </summary>
	public class DropInfo
	{
		/// <summary>
		/// Holds the IDs of dropped demons and weapons as plain int arrays.
		/// </summary>
		public DropInfo() {}
		
		/// <summary>
		/// ドロップ仲魔情報
		/// </summary>
		public int[] DEMON { get; set; }
		
		/// <summary>
		/// ドロップ武器情報
		/// </summary>
		public int[] WEAPON { get; set; }
	}
}
