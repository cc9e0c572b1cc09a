/*
 * Declares a login bonus list row whose initializer takes bonus data but does nothing.
 */
using UnityEngine;

public class Loginbonus_ListItem : UIBase
{
	public void Init(BRARIVEL.Net.ResLoginbonus.Normal normal, bool isOpened)
	{
	}

}
