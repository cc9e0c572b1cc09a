/*
 * Heals the target by POW1 through OnSetHeal, passing the effect type as an int, then calls the
 * base broadcast.
 */
using UnityEngine;

public class Skill_Kaihuku : SkillBase {

	public Skill_Kaihuku()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
		m_buffData.m_id			= 11;
		
		m_buffData.m_effType	= m_EffType;
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
		objBase.OnSetHeal((int)m_skillPower, (int)m_EffType);
		base.SkillEffect(objBase, network);
	}

	public override void		SetParameter( int[] pow )
	{
		m_skillPower	= (float)pow[0];

		base.SetParameter( pow );
	}
}
