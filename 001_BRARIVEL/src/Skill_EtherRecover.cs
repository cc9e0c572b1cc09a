/*
 * Adds POW1 to cost through AddCost and always passes IsActivate. The mode and the owner's side
 * choose AddCost's second argument.
 */
using UnityEngine;

public class Skill_EtherRecover : SkillBase {

	public Skill_EtherRecover()
	{
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
		// A non-broadcast call in co-op does nothing, not even the icon.
		if (GameStateManager.IsCoopPlay == true && network == false)
			return;

		if( GameStateManager.IsPvP == true )
		{
			BattleMain.GetInst().AddCost( (int)m_skillPower, false );
			
			base.SkillEffect(objBase, network);
		}
		else
		{
			if( null != m_myObjBase)
			{
				// Outside PvP, the second argument is true only when an owner exists that is not
				// on the enemy side.
				if( m_myObjBase.Summoner != Battle.ESummonerType.eEnemy )
				{
					BattleMain.GetInst().AddCost( (int)m_skillPower, true );
				}
				else
				{
					BattleMain.GetInst().AddCost( (int)m_skillPower, false );
				}
			}
			else
			{
				BattleMain.GetInst().AddCost( (int)m_skillPower, false );
			}
		}
		
		if( null != m_myObjBase )
		{
			m_myObjBase.SetSkillIconObj( 15, 0 );
		}
	}

	public override bool		IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		return true;
	}

	public override void		SetParameter( int[] pow )
	{
		m_skillPower		= (float)pow[0];
		
		base.SetParameter( pow );
	}
}
