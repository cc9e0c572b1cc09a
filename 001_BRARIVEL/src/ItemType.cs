/// <summary>
/// Item type of the item parameter table that UserInfo.GetItemCount leaves out; 99 marks a hidden
/// entry, as elsewhere in the game's codes.
/// </summary>
public enum ItemType
{
	DustBox = 99,
}
