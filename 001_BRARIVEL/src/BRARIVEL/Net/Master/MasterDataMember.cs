namespace BRARIVEL.Net.Master
{
	/// <summary>
	/// Base of the master tables that MasterData holds, one per MasterData.ID.
	/// </summary>
	public abstract class MasterDataMember
	{
	}
}
