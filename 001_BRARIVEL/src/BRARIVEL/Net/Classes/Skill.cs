namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// スキル情報
	/// </summary>
	public class Skill
	{
		/// <summary>
		/// Gives the display name and description text for one skill CN.
		/// </summary>
		public Skill() {}
		
		/// <summary>
		/// スキルのCN
		/// </summary>
		public int SKILL_CN { get; set; }
		
		/// <summary>
		/// スキル名
		/// </summary>
		public string NAME { get; set; }
		
		/// <summary>
		/// スキル説明
		/// </summary>
		public string DETAIL { get; set; }
	}
}
