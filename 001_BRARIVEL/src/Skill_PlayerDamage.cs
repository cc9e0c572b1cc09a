/*
 * Deals POW1 as true damage to a summoner, not to the target object. The mode and the owner's side
 * choose which summoner.
 */
using UnityEngine;

public class Skill_PlayerDamage : SkillBase {

	public Skill_PlayerDamage()
	{
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
        // A non-broadcast co-op call always hits the enemy summoner.
        if( GameStateManager.IsCoopPlay == true && network == false )
		{ 
			BattleMain.GetInst().m_enemySummoner.SetTrueDamage( (int)m_skillPower, null );
		}
		else if( GameStateManager.IsPvP == true )
		{
			if( null != m_myObjBase )
			{
				if( m_myObjBase.Summoner != Battle.ESummonerType.eEnemy )
				{
					BattleMain.GetInst().m_enemySummoner.SetTrueDamage( (int)m_skillPower, null );
				}
				else
				{
					BattleMain.GetInst().m_playerSummoner.SetTrueDamage( (int)m_skillPower, null );
				}
			}
			else
			{
				// In PvP with no owner, the player summoner takes the damage.
				BattleMain.GetInst().m_playerSummoner.SetTrueDamage( (int)m_skillPower, null );
			}
		}
		else
		{
			// This branch reads m_myObjBase without a null check, so SetMyObj must have run.
			if( m_myObjBase.Summoner != Battle.ESummonerType.eEnemy )
			{
				BattleMain.GetInst().m_enemySummoner.SetTrueDamage( (int)m_skillPower, null );
			}
			else
			{
				BattleMain.GetInst().m_playerSummoner.SetTrueDamage( (int)m_skillPower, null );
			}
		}

        if( null != m_myObjBase )
        {
			m_myObjBase.SetSkillIconObj( 13, (int)m_skillPower );
        }
		
		base.SkillEffect(objBase, network);
	}

	public override void		SetParameter( int[] pow )
	{
		m_skillPower	= (float)pow[0];
		
		base.SetParameter( pow );
	}
}
