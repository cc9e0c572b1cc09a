/*
 * Deals true damage equal to POW1 to the target.
 */
using UnityEngine;

public class Skill_Damage : SkillBase {

	public Skill_Damage()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
		m_buffData.m_id			= 12;
		
		m_buffData.m_effType	= m_EffType;
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
		objBase.SetTrueDamage( (int)m_skillPower, null );

		// Only in co-op, and only against the enemy summoner, does the effect reach the base
		// broadcast. Other cases never send.
		if( GameStateManager.IsCoopPlay == true )
		{
			if( objBase.Summoner == Battle.ESummonerType.eEnemy )
			{
				base.SkillEffect(objBase, network);
			}
		}
	}

	public override void		SetParameter( int[] pow )
	{
		m_skillPower = (float)pow[0];
		
		base.SetParameter( pow );
	}
}
