/*
 * Cancels crowd control on the owner. It activates only while the owner holds a CC buff, and it
 * ignores the target.
 */
using UnityEngine;

public class Skill_CCCancel : SkillBase {

	public Skill_CCCancel()
	{
		
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
		if( null != m_myObjBase )
		{
			m_myObjBase.SetCCCancel(0 , m_skillNo );
			
			base.SkillEffect(m_myObjBase, network);
		}
		else
		{
			// Without an owner, the effect runs only on a non-broadcast call and sends nothing.
			if( null != objBase && network == false )
			{
				objBase.SetCCCancel( 0, m_skillNo );
			}
		}
	}

	public override bool		IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		// 自分にCCがかかっていなければfalseを返す
		
		foreach( BuffData buff in myObj.GetBuffDataList() )
		{
			if( buff.m_buffKind == BuffData.eBuffKind.eCC )
			{
				return true;
			}
		}
		
		// Pending buffs count too, so a queued CC also lets the cancel activate.
		foreach( BuffData buff in myObj.GetNextAddBuffDataList() )
		{
			if( buff.m_buffKind == BuffData.eBuffKind.eCC )
			{
				return true;
			}
		}
		
		return false;
	}
}
