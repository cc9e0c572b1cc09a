/*
 * Cycles through a pool of damage labels, filling the next one with the damage number or Miss and
 * restarting its fade and move tweens after a delay taken from a table. m_count works as a ring
 * index over the pool, and the last label started is the one IsPlayDamageAnim checks.
 */
using UnityEngine;

public class BattleDamageSet : MonoBehaviour
{
    public GameObject[] m_objDamageLabelList;
    private int         m_count  = 0;
    private TweenAlpha  m_alpha  = null;
    private TweenPosition m_pos  = null;

    private float[]     m_damageDelay = new float[]
    {
        0.4f,
        0.8f,
        1.0f,
        1.2f,
        1.4f,
        1.6f,
        1.8f,
        2.0f,
        2.1f,
        2.2f,
        2.3f,
        2.4f,
        2.5f,
        2.6f,
        2.7f,
        3.0f,
        3.1f,
        3.2f,
        3.3f,
        3.4f,
        3.5f,
        3.6f,
        3.7f,
        3.8f,
        3.9f,
        4.0f,
        4.1f,
        4.2f,
        4.3f,
        4.4f,
    };

    public void SetDamageLabel( int damage, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit, int damageCount = -1 )
    {
        int SelIdx = m_count;
        // An in-range damageCount picks the delay; otherwise the pool position does, e.g.
        // damageCount -1 with m_count 2 uses 1.0 seconds.
        if( 0 <= damageCount && damageCount < m_damageDelay.Length )
        {
            SelIdx = damageCount;
        }

        GameObject damageObj = m_objDamageLabelList[ m_count ];
        UILabel damageText = damageObj.GetComponent<UILabel>();
        damageText.text = damage.ToString();
        if( hitState == GameDefine.EHitState.eMiss )
            damageText.text = "Miss";
        m_alpha = damageObj.GetComponent<TweenAlpha>();
        m_alpha.enabled = true;
        m_alpha.delay = m_damageDelay[ SelIdx ];
        m_alpha.ResetToBeginning();
        m_pos = damageObj.GetComponent<TweenPosition>();
        m_pos.enabled = true;
        m_pos.delay = m_damageDelay[ SelIdx ];
        m_pos.ResetToBeginning();
        // Wraps to zero after the last label, so the next hit reuses the oldest label.
        ++m_count;
        if( m_count >= m_objDamageLabelList.Length )
        {
            m_count = 0;
        }
    }

    /// <summary>
    /// damage의 갯수를 리셋해줌
    /// </summary>
    public void ResetCount()
    {
        m_count = 0;
    }

    /// <summary>
    /// 데미지 애니메이션이 플레이 중인지
    /// </summary>
    public bool IsPlayDamageAnim()
    {
        // Returns false until a label has been started, because the tween fields are only set
        // there.
        if( m_alpha != null && m_pos != null )
        {
            return m_alpha.enabled || m_pos.enabled;
        }
        return false;
    }
}
