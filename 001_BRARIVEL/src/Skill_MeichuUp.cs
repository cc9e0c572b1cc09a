using UnityEngine;

/// <summary>
/// Time-limited aim buff. The strength and duration come from the row's POW1 and POW2.
/// </summary>
public class Skill_MeichuUp : SkillBase {

	public Skill_MeichuUp()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
		m_buffData.m_id			= 3;
		m_buffData.m_buffKind 	= BuffData.eBuffKind.eBuff;
		m_buffData.m_endKind	= BuffData.eBuffEndKind.eTime;
		m_buffData.m_name		= "照準上昇";
		m_buffData.m_effType	= m_EffType;
		
	}
	
	public override void SkillEffect( BattleObjBase objBase, bool network = true)
	{
		objBase.AddNextBuffData(m_buffData);
		base.SkillEffect(objBase, network);
	}

	public override void		SetParameter( int[] pow )
	{
		// POW1 = 25 gives an aim bonus of 0.25.
		m_buffData.m_buffStatus.m_fAimBonus	= (float)pow[0] / 100.0f;
		m_buffData.SetTime((float)pow[1]);

		base.SetParameter( pow );
	}
}
