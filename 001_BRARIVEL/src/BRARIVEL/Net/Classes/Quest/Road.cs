namespace BRARIVEL.Net.Classes.Quest
{
	/// <summary>
	/// Road.
	/// </summary>
	public class Road
	{
		/// <summary>
		/// A road links the two location numbers held in END.
		/// </summary>
		public Road() {}
		
		/// <summary>
		/// 道NO
		/// </summary>
		public int NO { get; set; }
		
		/// <summary>
		/// 道種類
		/// </summary>
		public int TYPE { get; set; }
		
		/// <summary>
		/// 道符号化通過量
		/// </summary>
		public int LENGTH { get; set; }
		
		/// <summary>
		/// 道端
		/// </summary>
		public BRARIVEL.Net.Classes.Quest.End END { get; set; }
	}
	
	/// <summary>
	/// End.
	/// </summary>
	public class End
	{
		/// <summary>
		/// A and B are the numbers of the locations at each end of the road.
		/// </summary>
		public End() {}
		
		/// <summary>
		/// 道端NO_1
		/// </summary>
		public int A { get; set; }
		
		/// <summary>
		/// 道端NO_2
		/// </summary>
		public int B { get; set; }
	}
}
