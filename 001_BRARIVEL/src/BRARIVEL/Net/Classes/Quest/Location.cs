namespace BRARIVEL.Net.Classes.Quest
{
	/// <summary>
	/// Location.
	/// </summary>
	public class Location
	{
		/// <summary>
		/// One point on a quest map: its number, type, position, battle count and extra data.
		/// </summary>
		public Location() {}
		
		/// <summary>
		/// ロケーションNO
		/// </summary>
		public int NO { get; set; }
		
		/// <summary>
		/// ロケーション種類
		/// </summary>
		public int TYPE { get; set; }
		
		/// <summary>
		/// ロケーション位置
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Pos POS { get; set; }
		
		/// <summary>
		/// ロケーション戦闘回数
		/// </summary>
		public int BATTLE_CN { get; set; }
		
		/// <summary>
		/// ロケーション拡張情報
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.Ext EXT { get; set; }
	}
	
	/// <summary>
	/// Pos.
	/// </summary>
	public class Pos
	{
		/// <summary>
		/// Three integer coordinates, X, Y and H.
		/// </summary>
		public Pos() {}
		
		/// <summary>
		/// 位置_X
		/// </summary>
		public int X { get; set; }
		
		/// <summary>
		/// 位置_Y
		/// </summary>
		public int Y { get; set; }
		
		/// <summary>
		/// 位置_H
		/// </summary>
		public int H { get; set; }
	}
	
	/// <summary>
	/// Ext.
	/// </summary>
	public class Ext
	{
		public Ext() {}
		
		/// <summary>
		/// The four fields _1 to _4 are sent with these exact names.
		/// </summary>
		public int _1 { get; set; }
		
		public int _2 { get; set; }
		
		public int _3 { get; set; }
		
		public int _4 { get; set; }
	}
}
