/*
 * Describes one buff, debuff or status ailment on a unit: its stat bonuses, a turn counter, an end
 * rule and two integer arguments whose meaning depends on the method reading them. EndCheck
 * decides on each call whether the effect ends, and IsAble2Action maps an ailment to the actions
 * it blocks. GetEstablish and GetOverWrite are called on the ailment already present with the
 * incoming one, to decide whether the new ailment takes hold and whether it replaces the old.
 */
using UnityEngine;

public class BuffData {
	
	public enum eBuffKind
	{
		eBuff = 0,
		eDebuff,
		eCC,
		ePref,
		eMax
	}

	//状態異常の種類
	public enum eCCKind
	{
		eNone = 0,	//なし
		eFear,		//恐怖
		eCharm,		//魅了
		eConfuse,	//混乱
		ePoison,	//毒
		eSeal,		//封印
		eSleep,		//睡眠
		eParalyze,	//麻痺
		ePetrified,	//石化
	}

	//行動不能チェック用
	public enum eCCCheckActionList
	{
		eNone = 0,
		eSelect,
		eMove,
		eAttack,
		eCounter,
		eChase,
		eAvoid,
		eSkill,
	}

	/*╋━━━ 状態異常 ━━━*/
	public static string[] sCCNameList = new string[]
	{
		"なし","恐怖","魅了","混乱","毒","封印","睡眠","麻痺","石化"
	};

	public enum eBuffEndKind
	{
		eTime = 0,	//継続時間
		eUnLimit,	//基本的に解除しない、解除は行動によって
	}
	public int		m_id;
	public string	m_name;
	public BuffStatus	m_buffStatus = new BuffStatus();
	private int		m_time;					//効果時間
	private int		m_timeMax;
	public eBuffEndKind	m_endKind;
	public eBuffKind	m_buffKind		= eBuffKind.eDebuff;
	public eCCKind		m_ccKind;			//状態異常種類
	
	public SkillBase.eEffType	m_effType;

	public int		m_Argument1;
	public int		m_Argument2;

	/// <summary>
	/// For eTime, ailments other than paralysis and sleep spend one turn per call through
	/// IsTimeZero, so SetTime(3) ends on the third call. Paralysis and sleep instead end with an
	/// m_Argument2 percent chance per call, since Range(0,100) yields 0 to 99: 30 ends when the
	/// roll is below 30, 0 never ends and 100 always does. eUnLimit never ends here.
	/// </summary>
	public virtual bool EndCheck()
	{
		bool IsEnd = false;
		switch(m_endKind)
		{
		case eBuffEndKind.eTime:
			if( TimeRecoveryBuff() )
			{
				IsEnd = IsTimeZero();
			}
			else
			{
				//抽選、バフ、デバフは回復しないから抽選しとく
				int lot = UnityEngine.Random.Range(0,100);
				if( lot < m_Argument2 )
				{
					IsEnd = true;
				}
			}
			break;

		default:
			break;
		}

		return IsEnd;
	}

	//外からの呼び出し用は、減らすだけにしておく
	//値のみ判定用
	public bool IsTimeZero()
	{
		// The decrement comes before the test, so every call uses up a turn, and a counter already
		// at or below zero keeps returning true.
		m_time--;
		if(m_time  <= 0 )
		{
			return true;
		}

		return false;
	}

	public virtual void Update(){}

	public virtual void EndUpdate(){}

	//ステータスのセットと最大値の保持
	public void SetTime( int time )
	{
		m_time		= time;
		m_timeMax	= time;
	}
	/// <summary>
	/// Fractions are truncated toward zero, so 2.9 becomes 2.
	/// </summary>
	public void SetTime( float time ) { SetTime( (int)time ); }

	//ターン計算とかで必要
	public int GetTime()
	{
		return m_time;
	}

	public bool TimeRecoveryBuff()
	{
		// Returns false only for paralysis and sleep, which EndCheck ends by a random roll instead
		// of by the counter.
		if(m_ccKind != eCCKind.eParalyze && m_ccKind != eCCKind.eSleep )
		{
			return true;
		}
		return false;
	}

	//世代、行動内容
	public static bool IsAble2Action(eCCKind kind, eCCCheckActionList action)
	{
		// Every action starts out allowed, so eNone, poison, eAvoid and any unlisted action pass.
		// Sleep, paralysis and petrification each block select, move, attack, counter and chase
		// alike.
		bool ret = true;
		switch(kind)
		{
		case eCCKind.eNone:
			break;
		case eCCKind.eFear:
			if(action == eCCCheckActionList.eMove)ret = false;
			break;
		case eCCKind.eCharm:
			if(action == eCCCheckActionList.eAttack)ret = false;
			if(action == eCCCheckActionList.eCounter)ret = false;
			if(action == eCCCheckActionList.eChase)ret = false;
			break;
		case eCCKind.eConfuse:
			if(action == eCCCheckActionList.eAttack)ret = false;
			if(action == eCCCheckActionList.eCounter)ret = false;
			if(action == eCCCheckActionList.eChase)ret = false;
			break;
		case eCCKind.ePoison:
			break;
		case eCCKind.eSeal:
			if(action == eCCCheckActionList.eSkill)ret = false;
			break;
		case eCCKind.eSleep:
			if(action == eCCCheckActionList.eSelect)ret = false;
			if(action == eCCCheckActionList.eMove)ret = false;
			if(action == eCCCheckActionList.eAttack)ret = false;
			if(action == eCCCheckActionList.eCounter)ret = false;
			if(action == eCCCheckActionList.eChase)ret = false;
			break;
		case eCCKind.eParalyze:
			if(action == eCCCheckActionList.eSelect)ret = false;
			if(action == eCCCheckActionList.eMove)ret = false;
			if(action == eCCCheckActionList.eAttack)ret = false;
			if(action == eCCCheckActionList.eCounter)ret = false;
			if(action == eCCCheckActionList.eChase)ret = false;
			break;
		case eCCKind.ePetrified:
			if(action == eCCCheckActionList.eSelect)ret = false;
			if(action == eCCCheckActionList.eMove)ret = false;
			if(action == eCCCheckActionList.eAttack)ret = false;
			if(action == eCCCheckActionList.eCounter)ret = false;
			if(action == eCCCheckActionList.eChase)ret = false;
			break;
		default:
			break;
		}

		return ret;
	}

	public int GetPoisonDamege(int Hp)
	{
		if(m_ccKind != eCCKind.ePoison)return 0;

		// Integer division, so 250 HP with an m_Argument2 of 8 gives 31. For a poison buff
		// m_Argument2 must be nonzero, or the division throws.
		return (Hp / m_Argument2);
	}

	public float GetDamegeCorrect()
	{
		// m_Argument1 is read as a percentage, so 150 gives 1.5.
		return (m_Argument1/100.0f);
	}

	//状態異常にかかるかどうか
	public bool GetEstablish( BuffData NewBuff)
	{
		// this is the ailment already present and NewBuff the incoming one, and true means the new
		// one takes hold. Petrification is always refused here. As an example, an existing sleep
		// refuses incoming paralysis, fear, charm, confuse and sleep, but lets poison and seal
		// through.
		bool ret=true;
		switch(NewBuff.m_ccKind)
		{
		case eCCKind.eNone:
			break;
		case eCCKind.eConfuse:					//混乱
			if(m_ccKind == eCCKind.eCharm
			|| m_ccKind == eCCKind.eConfuse
			|| m_ccKind == eCCKind.eFear
			|| m_ccKind == eCCKind.ePetrified
			|| m_ccKind == eCCKind.eSleep)
				ret = false;
			break;
		case eCCKind.ePoison:
			if(m_ccKind == eCCKind.ePetrified
			|| m_ccKind == eCCKind.ePoison)
				ret = false;
			break;
		case eCCKind.eSeal:
			if(m_ccKind == eCCKind.ePetrified
			|| m_ccKind == eCCKind.eSeal)
				ret = false;
			break;
		case eCCKind.eFear:
		case eCCKind.eCharm:
		case eCCKind.eSleep:
			if(m_ccKind == eCCKind.eCharm
			|| m_ccKind == eCCKind.eConfuse
			|| m_ccKind == eCCKind.eFear
			|| m_ccKind == eCCKind.ePetrified
			|| m_ccKind == eCCKind.eSleep)
				ret = false;
			break;
		case eCCKind.eParalyze:
			if(m_ccKind == eCCKind.eParalyze
			|| m_ccKind == eCCKind.ePetrified
			|| m_ccKind == eCCKind.eSleep)
				ret = false;
			break;
		case eCCKind.ePetrified:
			ret = false;
			break;
		default:
			break;
		}

		return ret;
	}

	//状態異常上書きするかどうか
	public bool GetOverWrite( BuffData NewBuff)
	{
		// The roles match GetEstablish, but true means the incoming ailment replaces this one.
		// Incoming petrification replaces every ailment except eNone, and an existing fear, charm
		// or sleep is replaced by any incoming fear, charm, confuse, sleep or petrification.
		bool ret=false;
		switch(m_ccKind)
		{
		case eCCKind.eNone:
			break;
		case eCCKind.eConfuse:
			if(NewBuff.m_ccKind == eCCKind.eCharm
			|| NewBuff.m_ccKind == eCCKind.eConfuse
			|| NewBuff.m_ccKind == eCCKind.eFear
			|| NewBuff.m_ccKind == eCCKind.ePetrified)
				ret = true;
			break;
		case eCCKind.ePoison:
			if(NewBuff.m_ccKind == eCCKind.ePetrified
			|| NewBuff.m_ccKind == eCCKind.ePoison)
				ret = true;
			break;
		case eCCKind.eSeal:
			if(NewBuff.m_ccKind == eCCKind.ePetrified
			|| NewBuff.m_ccKind == eCCKind.eSeal)
				ret = true;
			break;
		case eCCKind.eFear:
		case eCCKind.eCharm:
		case eCCKind.eSleep:
			if(NewBuff.m_ccKind == eCCKind.eCharm
			|| NewBuff.m_ccKind == eCCKind.eConfuse
			|| NewBuff.m_ccKind == eCCKind.eFear
			|| NewBuff.m_ccKind == eCCKind.ePetrified
			|| NewBuff.m_ccKind == eCCKind.eSleep)
				ret = true;
			break;
		case eCCKind.eParalyze:
			if(NewBuff.m_ccKind == eCCKind.eParalyze
			|| NewBuff.m_ccKind == eCCKind.ePetrified
			|| NewBuff.m_ccKind == eCCKind.eSleep)
				ret = true;
			break;
		case eCCKind.ePetrified:
			if(NewBuff.m_ccKind == eCCKind.ePetrified)
				ret = true;
			break;
		default:
			break;
		}

		return ret;
	}
}
