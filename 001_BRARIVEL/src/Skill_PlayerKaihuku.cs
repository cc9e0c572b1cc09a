using UnityEngine;

/// <summary>
/// Heals a summoner by POW1 instead of the target, normally the owner's own side. IsActivate always
/// passes.
/// </summary>
public class Skill_PlayerKaihuku : SkillBase {

	public Skill_PlayerKaihuku()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
                // A non-broadcast co-op call returns before healing, showing the icon or
                // broadcasting.
                if( GameStateManager.IsCoopPlay == true && network == false )
                { 
                   return;
                }
                else if( GameStateManager.IsPvP == true )
                {
                   if( null != m_myObjBase )
                   {
                       if( m_myObjBase.Summoner != Battle.ESummonerType.eEnemy )
                       {
                           BattleMain.GetInst().m_playerSummoner.SetHeal( (int)m_skillPower );
                       }
                       else
                       {
                           BattleMain.GetInst().m_enemySummoner.SetHeal( (int)m_skillPower );
                       }
                   }
                   else
                   {
                       // In PvP with no owner, the enemy summoner is healed. Skill_PlayerDamage
                       // hits the player summoner in that case.
                       BattleMain.GetInst().m_enemySummoner.SetHeal( (int)m_skillPower );
                   }
                }
                else
                {
               
                   // Solo calls and broadcast co-op calls need an owner here, because m_myObjBase
                   // is read without a check.
                   if( m_myObjBase.Summoner != Battle.ESummonerType.eEnemy )
                   {
						BattleMain.GetInst().m_playerSummoner.SetHeal( (int)m_skillPower );
                   }
                   else
                   {
						BattleMain.GetInst().m_enemySummoner.SetHeal( (int)m_skillPower );
                   }
               }

		if( null != m_myObjBase )
		{
			// The icon receives the heal amount: POW1 = 300 passes 300.
			m_myObjBase.SetSkillIconObj( 14, (int)m_skillPower );
		}

		
		
		base.SkillEffect(objBase, network);
	}

	public override void		SetParameter( int[] pow )
	{
		m_skillPower	= (float)pow[0];
		
		base.SetParameter( pow );
	}

	public override bool		IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		return true;
	}
}
