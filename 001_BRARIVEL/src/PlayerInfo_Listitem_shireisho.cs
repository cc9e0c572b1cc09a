/*
 * Declares a list row class whose initializer does nothing.
 */
using UnityEngine;

public class PlayerInfo_Listitem_shireisho : UIBase
{
	public void Init()
	{
	}
}
