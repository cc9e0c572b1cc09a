namespace BRARIVEL.Net.Master
{
	/// <summary>
	/// Types of the locations on a quest map (Quest.Location.TYPE).
	/// </summary>
	public class MstQuestLocation
	{
		public enum ELocationType
		{
			/// <summary>
			/// The goal; occupying it finishes the quest.
			/// </summary>
			Last = 1,
		}
	}
}
