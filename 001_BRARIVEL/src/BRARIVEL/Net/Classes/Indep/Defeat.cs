namespace BRARIVEL.Net.Classes.Indep
{
	/// <summary>
	/// Defeat.
	/// </summary>
	public class Defeat
	{
		/// <summary>
		/// Holds the grade counts of defeated enemy demons and weapons.
		/// </summary>
		public Defeat() {}
		
		/// <summary>
		/// 敵単体の仲魔等級数
		/// </summary>
		public int[] DEMON { get; set; }
		
		/// <summary>
		/// 敵単体の武器等級数
		/// </summary>
		public int[] WEAPON { get; set; }
	}
}
