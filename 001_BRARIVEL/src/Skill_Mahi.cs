/*
 * Adds the skill's buff data to the target at once instead of queuing it.
 */
using UnityEngine;

public class Skill_Mahi : SkillBase {

	public Skill_Mahi()
	{
	}
	
	public override void		SkillEffect( BattleObjBase objBase, bool network = true)
	{
		objBase.AddBuffData(m_buffData);
		base.SkillEffect(objBase, network);
	}
}
