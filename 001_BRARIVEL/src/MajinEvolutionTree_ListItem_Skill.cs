/*
 * A skill list entry whose Init takes skill data but sets nothing.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;

public class MajinEvolutionTree_ListItem_Skill : UIBase {

	public void Init(DemonSkillData data) {
	
	}
}
