/*
 * Skill kind whose activation check always returns false and whose effect does nothing.
 */
using UnityEngine;

public class Skill_Counter : SkillBase {

	public Skill_Counter()
	{
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
	}
	
	public override bool		IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		bool result = false;
		
		return result;
	}
}
