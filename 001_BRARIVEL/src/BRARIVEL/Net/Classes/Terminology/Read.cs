namespace BRARIVEL.Net.Classes.Terminology
{
	/// <summary>
	/// Read.
	/// </summary>
	public class Read
	{
		/// <summary>
		/// Refers to a terminology entry by CN.
		/// </summary>
		public Read() {}
		
		/// <summary>
		/// 用語のCN
		/// </summary>
		public int CN { get; set; }
	}
}
