namespace BRARIVEL.Net.Classes
{
	/// <summary>
	/// Weapon.
	/// </summary>
	public class Weapon
	{
		/// <summary>
		/// A deck weapon: its ID, its grid position and display order, and its CUSTODY value.
		/// </summary>
		public Weapon() {}
		
		/// <summary>
		/// 武器オブジェクトID
		/// </summary>
		public long ID { get; set; }
		
		/// <summary>
		/// 表示味方配置座標X
		/// </summary>
		public int POSITION_X { get; set; }
		
		/// <summary>
		/// 表示味方配置座標Y
		/// </summary>
		public int POSITION_Y { get; set; }
		
		/// <summary>
		/// 表示味方順序
		/// </summary>
		public int DISP { get; set; }
		
		/// <summary>
		/// 見張り
		/// </summary>
		public int CUSTODY { get; set; }
	}
}
