namespace BRARIVEL.Net.Master
{
	/// <summary>
	/// Types of the spots on a quest map.
	/// </summary>
	public class MstQuestSpot
	{
		public enum ESpotType
		{
			/// <summary>
			/// A start position of the player's force.
			/// </summary>
			LocationStart = 2,
		}
	}
}
