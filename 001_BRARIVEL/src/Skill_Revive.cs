/*
 * Revives the owner, or a given object on a non-broadcast call. It activates only once the owner's
 * HP is zero or below.
 */
using UnityEngine;

public class Skill_Revive : SkillBase {

	public Skill_Revive()
	{
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
		if( null != m_myObjBase )
		{
			m_myObjBase.SetRevive( m_skillPower, m_skillNo );
		}
		else
		{
			if( null != objBase && network == false )
			{
				objBase.SetRevive( m_skillPower, m_skillNo );
			}
		}
	}

	public override bool		IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		if( myObj.HP <= 0 )
			return true;

		return false;
	}

	public override void		SetParameter( int[] pow )
	{
		// POW1 = 50 gives 0.5, which SetRevive receives along with the skill number.
		m_skillPower		= (float)pow[0] / 100.0f;
		
		base.SetParameter( pow );
	}
}
