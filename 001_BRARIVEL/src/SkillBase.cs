/*
 * Base class for battle skills. InitData turns one SkillPack row into state: it passes the POW
 * numbers to SetParameter, which subclasses override to fill m_skillPower or m_buffData, and it
 * parses the row's text fields into enums. Most subclasses override SkillEffect to apply their
 * effect and then call this version, which only broadcasts the skill to other clients over Photon
 * in co-op or PvP. SetMyObj records the owning object, which several subclasses read to pick a
 * side.
 */
using UnityEngine;

public class SkillBase
{
	public	enum	eTarget
	{
		eMine = 0,
		eEnemy,
		eParty,
	};
	
	public enum	eTrigger
	{
		ePassive = 0,
		eSummon,
		eAction,
		eAttack,
		eDamage,
		eCC,
		eDefeat,
		eDead,
	};
	
	public enum	eArea
	{
		eNone = 0,
		eNearCross,
		eNearRound,
		eAll,
	};

	public enum	eEffType
	{
		eNone		= 0,
		eBig,
		eSmall,
	};

	public	BattleObjBase	m_myObjBase		= null;

	public	eTarget			m_target;
	public 	eTrigger		m_trigger		= eTrigger.ePassive;
	public	Attack			m_attackdata	= null;
	public	eArea			m_skillArea;
	public  float			m_skillPower 	= 0f;
	public 	int				m_skillStrength = 0;
	
	public	BuffData		m_buffData	= new BuffData();
	
	public	int				m_skillNo	= 0;
	public	int				m_lv		= 1;
	public  eEffType		m_EffType;


	public SkillBase ()
	{
	}
	
	/// <summary>
	/// eMine gives "M", eEnemy gives "P", and any other target, which here means eParty, gives "A".
	/// </summary>
	public string TargetTypeName
	{
		get
		{
			if ( m_target == eTarget.eMine ) 
			{
				return "M";
			}
			else if ( m_target == eTarget.eEnemy )
			{
				return "P";
			}
			else
			{
				return "A";
			}
		}
	}
	




	/// <summary>
	/// SetParameter runs before the enums are parsed, so an override cannot read m_EffType there.
	/// Subclass InitData overrides call this first, and only then copy m_EffType into m_buffData.
	/// </summary>
	public virtual void	InitData(SkillPack skillPack)
	{
		m_skillNo 	= skillPack.num;
		
		SetParameter( skillPack.power );
		SetTrigger( skillPack.trigger );
		SetTarget( skillPack.target );
		SetSkillArea( skillPack.area );
		SetEfftype( skillPack.efftype );
	}
	
	
	public virtual void			SkillEffect( BattleObjBase objBase, bool network = true )
	{
		if( network == true )
		{
			if( GameStateManager.IsCoopPlay == true || GameStateManager.IsPvP == true )
			{
				// The broadcast is sent only on the player's turn, or for a self-targeted skill.
				// With no target object, -1 is sent for the index and for both coordinates.
				if( BattleMain.GetInst().IsPlayerTurn() == true || m_target == eTarget.eMine )
				{
					int playerIdx = -1;
					int x = -1;
					int y = -1;
					
					if( null != objBase )
					{
						playerIdx = objBase.PlayerIndex;

						if( GameStateManager.IsPvP == true )
						{
							// PvP mirrors the column between the two clients: with N columns,
							// column 0 becomes N-1 and column N-1 becomes 0.
							x = Battle.cGridColumnNum - 1 -  objBase.NodePos.column;
						}
						else
						{
							x = objBase.NodePos.column;
						}

                        y = objBase.NodePos.row;
 					}
					
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendSkillEffect", PhotonTargets.Others,
					                                               m_skillNo, playerIdx, x, y );
				}
			}
		}
	}
	
	public virtual bool			IsActivate( BattleObjBase myObj, BattleObjBase targetObj)
	{
		bool result = false;
		
		// A null target with a non-null owner counts as activated without any check of the target
		// kind.
		if( null != myObj && null == targetObj )
			return true;

		if( targetObj.IsDefeated() == true )
			return false;
			
		switch( m_target )
		{
			case eTarget.eMine:
			{
				if( myObj == targetObj )
				{
					result = true;
				}
				break;
			}
			case eTarget.eEnemy:
			{
				if( BattleMain.GetInst().IsTargetSummonerType(myObj.Summoner, targetObj.Summoner ) == true )
				{
					result = true;
				}
				break;
			}
			case eTarget.eParty:
			{
				if( BattleMain.GetInst().IsTargetSummonerType(myObj.Summoner,targetObj.Summoner ) == false )
				{
					result = true;
				}
				break;
			}
		}
		return result;
	}
	
	public	virtual 	void		SetTrigger( string trigger )
	{
		// Enum.Parse is case-sensitive here and throws on a name that is not a member, so the data
		// must use exact names such as "eAction".
		m_trigger = (eTrigger)System.Enum.Parse( typeof(eTrigger), trigger );
	}
	
	public	virtual		void		SetTarget( string target )
	{
		m_target = (eTarget)System.Enum.Parse( typeof(eTarget), target );
	}
	
	public	virtual		void		SetSkillArea( string area )
	{
		m_skillArea = (eArea)System.Enum.Parse( typeof(eArea), area );
		
		// eAll and eNone both leave m_attackdata null. Only the two near areas load an attack
		// pattern.
		switch( m_skillArea )
		{
			case eArea.eAll:
			{
				m_attackdata = null;
				break;
			}
			case eArea.eNearCross:
			{
				m_attackdata = Attack.GetAttackData( EAttackID.eAttack_NearCross );
				break;
			}
			case eArea.eNearRound:
			{
				m_attackdata = Attack.GetAttackData( EAttackID.eAttack_NearRound );
				
				break;
			}
			default:
			{
				m_attackdata = null;
				break;
			}
		}
	}
	
	public	virtual		void		SetParameter( int[] pow )
	{
	}
	
	/// <summary>
	/// m_myObjBase stays null until this is called. Skill_PlayerDamage and others read its Summoner
	/// to choose a side.
	/// </summary>
	public	virtual		void		SetMyObj( BattleObjBase objBase )
	{
		m_myObjBase = objBase;
	}

	public virtual void SetEfftype(string Efftype)
	{
		m_EffType = (eEffType)System.Enum.Parse(typeof(eEffType), Efftype);
	}
}
