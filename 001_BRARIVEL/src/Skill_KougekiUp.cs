/*
 * Timed attack buff, queued on the target with AddNextBuffData before the base class broadcasts
 * it.
 */
using UnityEngine;

public class Skill_KougekiUp : SkillBase {

	public Skill_KougekiUp()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
		m_buffData.m_id			= 0;
		m_buffData.m_buffKind 	= BuffData.eBuffKind.eBuff;
		m_buffData.m_endKind	= BuffData.eBuffEndKind.eTime;
		m_buffData.m_name		= "攻撃力上昇";
		
		m_buffData.m_effType	= m_EffType;
		
	}
	
	public override void SkillEffect( BattleObjBase objBase, bool network = true)
	{
		objBase.AddNextBuffData(m_buffData);
		base.SkillEffect(objBase, network);
	}

	public override void		SetParameter( int[] pow )
	{
		// POW1 = 30 gives an attack bonus of +0.3. POW2 goes to SetTime unchanged.
		m_buffData.m_buffStatus.m_fAttackBonus	= (float)pow[0] / 100.0f;
		m_buffData.SetTime((float)pow[1]);
		
		base.SetParameter( pow );
	}
}
