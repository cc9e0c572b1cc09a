/*
 * Crowd-control skill. SetParameter reads the CC kind, time, two arguments and a strength from
 * POW1 to POW5. IsActivate adds a hit check against that strength.
 */
using UnityEngine;

public class Skill_CC : SkillBase {

	public Skill_CC()
	{
		
	}
	
	public override void	InitData(SkillPack skillPack)
	{
		base.InitData(skillPack);
	}
	
	public override void	SkillEffect( BattleObjBase objBase, bool network = true)
	{
		// A new BuffData is filled for each application, so the target never receives m_buffData
		// itself.
		BuffData	buffCCdata		= new BuffData();
		
		buffCCdata.SetTime(m_buffData.GetTime());
		
		buffCCdata.m_id				= m_buffData.m_id;
		buffCCdata.m_buffKind		= m_buffData.m_buffKind;
		buffCCdata.m_endKind		= m_buffData.m_endKind;
		buffCCdata.m_ccKind			= m_buffData.m_ccKind;
		buffCCdata.m_name			= m_buffData.m_name;
		buffCCdata.m_Argument1		= m_buffData.m_Argument1;
		buffCCdata.m_Argument2		= m_buffData.m_Argument2;
		
		// A broadcast call queues the buff. A non-broadcast call adds it at once.
		if( network == true )
		{
			objBase.AddNextBuffData(buffCCdata);
		}
		else
		{
			objBase.AddBuffData(buffCCdata);
		}
		
		base.SkillEffect(objBase, network);
	}

	public override void		SetParameter( int[] pow )
	{
		m_buffData.m_id			= 10;
		m_buffData.m_buffKind 	= BuffData.eBuffKind.eCC;
		m_buffData.m_endKind	= BuffData.eBuffEndKind.eTime;
		// POW1 is both the CC kind and an index into sCCNameList, so it must lie within that list.
		m_buffData.m_ccKind		= (BuffData.eCCKind)pow[0];
		m_buffData.SetTime((float)pow[1]);
		m_buffData.m_name		= BuffData.sCCNameList[pow[0]];
		m_buffData.m_Argument1	= pow[2];
		m_buffData.m_Argument2	= pow[3];
		
		m_skillStrength			= pow[4];
		m_skillPower			= pow[3];
	}
	
	public override bool		IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		bool result = base.IsActivate(myObj, targetObj);
		
		if( true == result )
		{
			// A failed hit shows the miss icon on the target and cancels activation.
			if( targetObj.IsHitCC(m_skillStrength) == false )
			{
				targetObj.SetSkillMissIcon();
				result = false;
			}
		}
		return result;
	}
}
