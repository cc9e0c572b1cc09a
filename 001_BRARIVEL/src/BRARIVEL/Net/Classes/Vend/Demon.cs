/*
 * Carries a single long demon object ID and nothing else.
 */
namespace BRARIVEL.Net.Classes.Vend
{
	public class Demon
	{
		public Demon() {}
		
		/// Demon.NET参照
		public long ID { get; set; }
	}
}
