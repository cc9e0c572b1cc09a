/*
 * Timed speed debuff: the skill queues its buff data on the target with AddNextBuffData, then lets
 * the base class broadcast it.
 */
using UnityEngine;

public class Skill_BinshoDown : SkillBase {

	public Skill_BinshoDown()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
		m_buffData.m_id			= 9;
		m_buffData.m_buffKind	= BuffData.eBuffKind.eDebuff;
		m_buffData.m_endKind	= BuffData.eBuffEndKind.eTime;
		m_buffData.m_name		= "俊敏力減少";
		m_buffData.m_effType	= m_EffType;
		
	}
	
	public override void SkillEffect( BattleObjBase objBase, bool network = true)
	{
		objBase.AddNextBuffData(m_buffData);
		base.SkillEffect(objBase, network);
	}
	
	public override void		SetParameter( int[] pow )
	{
		// POW1 is a percentage turned into a negative fraction, so 20 gives -0.2. POW2 goes to
		// SetTime unchanged.
		m_buffData.m_buffStatus.m_fSpeedBonus	= -((float)pow[0] / 100.0f);
		m_buffData.SetTime((float)pow[1]);

		base.SetParameter( pow );
	}
}
