/*
 * Request payload classes: a parent with USER_ID and a DECK array of child entries, each holding a
 * deck NO.
 */
using System.Runtime.Serialization.Json;
using BRARIVEL.Net.Classes;

public class ReqFriendShowDeck_SendChild
{
	public int NO;  // [S], デッキ番号

	public ReqFriendShowDeck_SendChild()
	{}
}

public class ReqFriendShowDeck_SendParent
{
	public int USER_ID;
	/// <summary>
	/// The array has one slot, and its entry is null until it is assigned.
	/// </summary>
	public ReqFriendShowDeck_SendChild[] DECK = new ReqFriendShowDeck_SendChild[1];

	public ReqFriendShowDeck_SendParent()
	{}
}
