namespace BRARIVEL.Net.Classes.Tactics
{
	/// <summary>
	/// Member.
	/// </summary>
	public class Member
	{
		/// <summary>
		/// Places one user object at a slot number.
		/// </summary>
		public Member() {}
		
		/// <summary>
		/// ユーザーのオブジェクトID
		/// </summary>
		public int ID { get; set; }
		
		/// <summary>
		/// ユーザーのオブジェクト配置番号
		/// </summary>
		public int NO { get; set; }
	}
}
