/*
 * Name tables indexed by the matching enums. Each *_MAX member equals its array's length (4, 4 and
 * 5), so it can bound loops over the array.
 */
using UnityEngine;

public static class StringDefine {
	public static string[] m_NpcName = new string[]{"npc_1","npc_2","npc_3","npc_4","npc_5"};
	public static string[] m_CharModelName = new string[]{"HUM_01","HUM_02","HUM_03","HUM_04"};
	
	public static string[] m_AcIcon = new string[]{"ac_icon01","ac_icon02","ac_icon03","ac_icon04"};
	
	public enum ACTION_ICON
	{
		eACTION01,
		eACTION02,
		eACTION03,
		eACTION04,
		ACTION_MAX,
	}
	
	public enum CharModel_List
	{
		eHUM01,
		eHUM02,
		eHUM03,
		eHUM04,
		HUM_MAX,
	}
	
	public enum Npc_List
	{
		NPC01,
		NPC02,
		NPC03,
		NPC04,
		NPC05,
		NPC_MAX,
	}
}
