namespace BRARIVEL.Net.Classes.Friend
{
	/// <summary>
	/// User.
	/// </summary>
	public class User
	{
		/// <summary>
		/// Names one friend by user ID.
		/// </summary>
		public User() {}
		
		/// <summary>
		/// 対象フレンドのユーザーID
		/// </summary>
		public int USER_ID { get; set; }
	}
}
