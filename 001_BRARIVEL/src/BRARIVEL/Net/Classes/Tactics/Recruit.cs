namespace BRARIVEL.Net.Classes.Tactics
{
	/// <summary>
	/// Recruit.
	/// </summary>
	public class Recruit
	{
		/// <summary>
		/// Names the demon to summon by ID.
		/// </summary>
		public Recruit() {}
		
		/// <summary>
		/// 召喚対象の仲魔ID
		/// </summary>
		public int ID { get; set; }
	}
}

namespace BRARIVEL.Net.Classes.Tactics
{
	/// <summary>
	/// ItemUse.
	/// </summary>
	public class ItemUse
	{
		/// <summary>
		/// Holds the quest Demon and Weapon entries for one user.
		/// </summary>
		public ItemUse() {}
		
		/// <summary>
		/// ユーザーID
		/// </summary>
		public int USER_ID { get; set; }
		
		/// <summary>
		/// 回復させる仲魔配置情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Demon[] DEMON { get; set; }
		
		/// <summary>
		/// 回復させる武器配置情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Weapon[] WEAPON { get; set; }
	}
}

namespace BRARIVEL.Net.Classes.Tactics
{
	/// <summary>
	/// Broken.
	/// </summary>
	public class Broken
	{
		/// <summary>
		/// Holds the quest Weapon entries for one user.
		/// </summary>
		public Broken() {}
		
		/// <summary>
		/// ユーザーID
		/// </summary>
		public int USER_ID { get; set; }
		
		/// <summary>
		/// 修復する武器の配置情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Weapon[] WEAPON { get; set; }
	}
}
