/*
 * A timed battle icon effect that destroys its own GameObject after sc_EffectLife seconds of
 * accumulated frame time. Callers choose one entry by index from the skill, CC or arrow arrays;
 * the chosen entry is enabled and every other non-null entry is disabled. SetSkillIcon also takes
 * the percent label from under the chosen skill icon and hides it. SetLabel then shows that label
 * with a value, so it needs SetSkillIcon to be called first.
 */
using UnityEngine;

/// <summary>
/// バトル中のスキルアイコン演出処理
/// </summary>
public class BattleSkillIcon : MonoBehaviour
{
    // 持続時間
    public static readonly float sc_EffectLife = 1f;

    [SerializeField]
    public GameObject[]	m_skillIconList;		//スキルアイコン.
    [SerializeField]
    public GameObject[]	m_ccIconList;			//CCアイコン.
	[SerializeField]
	public GameObject	m_ccMissIcon;
	[SerializeField]
	public UILabel		m_skillEffectLabel;		// スキルエフェクト数値.
    [SerializeField]
    public GameObject m_skillSize;           //補充サイズアイコン.
    [SerializeField]
    public GameObject[] m_SkilSizeList;      //SKILARROW
    
    private float		m_time;					//持続時間.
    void Update()
	{
		// The current frame's delta is added before the comparison, so the object is destroyed on
		// the frame that would reach 1 second, not one frame later.
		if( m_time + Time.deltaTime >= sc_EffectLife ){
			//持続時間を経過したのでエフェクト削除.
			GameObject.Destroy(gameObject);
			return;
			
		}
		
		//エフェクトを持続させます.
		m_time += Time.deltaTime;
	}
	
	/// <summary>
	/// スキルアイコンを表示する.
	/// </summary>
	/// <param name="no">スキル番号.</param>
	public void SetSkillIcon(int no)
	{
		for( int i  = 0; i < m_skillIconList.Length; i++ ){
			if( m_skillIconList[i] == null ){
				continue;
			}
			
			if( i == no ){
				m_skillIconList[i].SetActive( true );

				// Replaces the inspector-assigned label with the "Lab_percent_score" child of the
				// selected icon, so every skill icon needs that child.
				m_skillEffectLabel = m_skillIconList[i].transform.Find("Lab_percent_score").gameObject.transform.GetComponent<UILabel>();

				if( m_skillEffectLabel != null ){
				m_skillEffectLabel.gameObject.SetActive( false );
				}

				continue;
			}
			
			m_skillIconList[i].SetActive( false );
		}
	}
	
	/// <summary>
	/// CCのアイコン表示.
	/// </summary>
	public void SetCCIcon( int no )
	{
		for( int i  = 0; i < m_ccIconList.Length; i++ ){
			if( m_ccIconList[i] == null ){
				continue;
			}
			
			if( i == no ){
				m_ccIconList[i].SetActive( true );
				continue;
			}
			
			m_ccIconList[i].SetActive( false );
		}
	}

    /// <summary>
    /// ラベル数値表示.
    /// </summary>
    /// <param name="par"></param>
    public void SetLabel( int par )
    {
		if( m_skillEffectLabel != null ){
			m_skillEffectLabel.gameObject.SetActive( true );
			// "D2" pads to at least two digits: 5 shows as "05", 120 as "120" and -3 as "-03".
			m_skillEffectLabel.text = par.ToString("D2");
		}
    }
	
	/// <summary>
	/// CCスキルが行動抑制されたのアイコンを明示.
	/// </summary>
	public void SetMissIcon(){
		m_ccMissIcon.SetActive(true);
	}
    /// <summary>
    /// アロアイコン表示
    /// </summary>
    /// <param name="EffType"></param>
	public void SetArrorwIcon(BuffData.eBuffKind BuffKind, int EffType)
	{
        // Any kind other than buff or debuff returns with the arrow icons left as they are.
        if( BuffKind != BuffData.eBuffKind.eBuff
            && BuffKind != BuffData.eBuffKind.eDebuff )
        {
            return;
        }

        bool isDebuff = ( BuffKind == BuffData.eBuffKind.eDebuff ) ? true : false;
        // Debuff arrows sit two slots after the buff arrows. EffType 1 selects index 1 as a buff
        // and index 3 as a debuff.
        int AddIdx = isDebuff ? 2 : 0;
		int icon = (int)EffType + AddIdx;

		for( int i  = 0; i < m_SkilSizeList.Length; i++ ){
			if( m_SkilSizeList[i] == null ){
				continue;
			}
			
			if( i == icon ){
				m_SkilSizeList[i].SetActive( true );
				continue;
			}
			
			m_SkilSizeList[i].SetActive( false );
		}
	}

    /// <summary>
    /// This overload uses EffType as the index directly, with no buff/debuff offset. An index
    /// outside the array hides every non-null arrow.
    /// </summary>
    public void SetArrorwIcon( int EffType )
    {
        int icon = EffType;

        for (int i = 0; i < m_SkilSizeList.Length; i++)
        {
            if (m_SkilSizeList[i] == null)
            {
                continue;
            }

            if (i == icon)
            {
                m_SkilSizeList[i].SetActive(true);
                continue;
            }

            m_SkilSizeList[i].SetActive(false);
        }
    }
}
