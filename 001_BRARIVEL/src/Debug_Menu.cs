/*
 * Holds only inspector references, a flag and a static instance for the debug menu.
 */
using UnityEngine;
using BRARIVEL;

public class Debug_Menu : UIBase
{
	public GameObject DebugScrollViewPrefab;
	public GameObject DebugScrollViewRoot;

	public bool closedbetaFlag = true;

	public Debug_ListItem pinchListItem;

	public static Debug_Menu SharedInstance;
}
