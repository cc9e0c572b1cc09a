using System.Collections.Generic;
using BRARIVEL;

/// <summary>
/// One way to pay for an action (MstAction.GetActionData): the items and junk it uses.
/// </summary>
public class ActionData
{
	public List<ItemData> ItemDataList = new List<ItemData>();
	public List<JunkData> JunkDataList = new List<JunkData>();
}
