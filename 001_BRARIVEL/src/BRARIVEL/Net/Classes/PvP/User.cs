namespace BRARIVEL.Net.Classes.PvP
{
	/// <summary>
	/// User.
	/// </summary>
	public class User
	{
		/// <summary>
		/// Refers to one PvP user by object ID.
		/// </summary>
		public User() {}
		
		/// <summary>
		/// ユーザーのオブジェクトID
		/// </summary>
		public int ID { get; set; }
	}
}

namespace BRARIVEL.Net.Classes.PvP
{
	/// <summary>
	/// UserResult.
	/// </summary>
	public class UserResult
	{
		/// <summary>
		/// Holds one PvP user's ID and the WOL value reported for that user.
		/// </summary>
		public UserResult() {}
		
		/// <summary>
		/// ユーザーのオブジェクトID
		/// </summary>
		public int ID { get; set; }
		
		/// <summary>
		/// ユーザーの勝敗
		/// </summary>
		public int WOL { get; set; }
	}
}
