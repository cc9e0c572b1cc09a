/*
 * Holds five stat multipliers for a buff. The constructor sets them to zero, while BaseInit sets
 * each to 1.0.
 */
using UnityEngine;

public class BuffStatus
{
	public float	m_fAttackBonus;		//攻撃力ボーナス
	public float	m_fDefendBonus;		//防御力ボーナス
	public float	m_fImmunityBonus;	//耐性ボーナス
	public float	m_fAimBonus;		//命中力ボーナス
	public float	m_fSpeedBonus;		//移動力ボーナス

    public void BaseInit()
    {
		m_fAttackBonus		= 1.0f;			//攻撃力ボーナス
		m_fDefendBonus		= 1.0f;			//防御力ボーナス
		m_fImmunityBonus	= 1.0f;			//耐性ボーナス
		m_fAimBonus			= 1.0f;			//命中力ボーナス
		m_fSpeedBonus		= 1.0f;			//移動力ボーナス
    }

	//コンストラクタ
	public BuffStatus ()
	{
		m_fAttackBonus		= 0.0f;			//攻撃力ボーナス
		m_fDefendBonus		= 0.0f;			//防御力ボーナス
		m_fImmunityBonus	= 0.0f;			//耐性ボーナス
		m_fAimBonus			= 0.0f;			//命中力ボーナス
		m_fSpeedBonus		= 0.0f;			//移動力ボーナス
    }

	// 演算子オーバーロード
	public static BuffStatus operator +(BuffStatus a, BuffStatus b)
	{
		// Attack, aim and speed add directly, but defend and immunity compound on a. For example,
		// a defend of 1.0 combined with b's 0.2 gives 1.0 + 1.0*0.2 = 1.2.
		return new BuffStatus(){
									m_fAttackBonus		= a.m_fAttackBonus		+ b.m_fAttackBonus,
									m_fDefendBonus		= a.m_fDefendBonus		+ a.m_fDefendBonus*b.m_fDefendBonus,
									m_fImmunityBonus	= a.m_fImmunityBonus	+ a.m_fImmunityBonus*b.m_fImmunityBonus,
									m_fAimBonus			= a.m_fAimBonus			+ b.m_fAimBonus,
									m_fSpeedBonus		= a.m_fSpeedBonus		+ b.m_fSpeedBonus,
								};
	}
}
