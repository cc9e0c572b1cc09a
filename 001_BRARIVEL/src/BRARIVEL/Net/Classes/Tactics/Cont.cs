namespace BRARIVEL.Net.Classes.Tactics
{
	/// <summary>
	/// Cont.
	/// </summary>
	public class Cont
	{
		/// <summary>
		/// Holds a user's slot and the point value attached to it.
		/// </summary>
		public Cont() {}
		
		/// <summary>
		/// ユーザーID
		/// </summary>
		public int USER_ID { get; set; }
		
		/// <summary>
		/// ユーザーのオブジェクト配置番号
		/// </summary>
		public int NO { get; set; }
		
		/// <summary>
		/// 戦術PT
		/// </summary>
		public int POINT { get; set; }
	}
}
