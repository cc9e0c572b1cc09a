using UnityEngine;

/// <summary>
/// This class has no SetParameter override, so the aim bonus and duration keep their BuffData
/// defaults.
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
}
