/*
 * Drives one summoner's battle status panel: name, level, speed, HP label and digit sprites, cost
 * pips, an HP-based aura and a character icon with hit, heal, dying and defeat effects.
 * SetSummonerData must run first, because Update and SetAura read the stored user data. Callers
 * change that data's current HP and then call PlayDamaged, PlayHeal or PlaySkillDamage. Update
 * then moves the shown HP from the last settled value to the new one and shows the effect for the
 * hit type. When the animation ends, it hides the effects and stores the new HP as the starting
 * point for the next hit.
 */
using UnityEngine;
using System.Collections;

public class BattleUIStatus : MonoBehaviour {
	public GameObject m_prfIcon;
	/// <summary>
	/// Instance of m_prfIcon parented under this object; its parts replace the inspector-assigned
	/// icon fields.
	/// </summary>
	private GameObject m_iconObj;
	public BattleSummoner m_summoner;
	public GameObject m_iconChara;
	public GameObject m_iconCharaDamage;
	public GameObject m_iconCharaDying;
	public GameObject m_iconCharaDefeat;
	public GameObject m_iconCharaCritical;
	public GameObject m_iconCharLpDown;
	public GameObject m_iconCharaLpUp;
	public GameObject m_iconCharaEtherRecover;
	public UILabel m_LpDownLabel;
	public UILabel m_LpUpLabel;
	/// <summary>
	/// Amount shown on the LP up/down label for the current heal or skill hit.
	/// </summary>
	private int m_LpCount = 0;
	/// <summary>
	/// Set while the ether recover coroutine runs, so that a second call within that second does
	/// not start another.
	/// </summary>
	private bool m_DispEtherRecover = false;
	public GameObject m_HealSkillEffect;
	public GameObject m_DamageSkillEffect;

	public UISlider m_barHP;
	public UILabel m_labName;
	public UILabel m_labHP;
	public UILabel m_labLv;
	public UILabel m_labSpeed;
    public bool m_dbgDamage = false;

	protected bool m_isDamaged;                 // ダメージを受けたか

    private HitEffectType m_HitEffect = HitEffectType.eNormalDamage;

	public UISprite[] m_hpNumberSprite;
	/// <summary>
	/// Indexed by eHpAuraKind; SetAura keeps exactly one of these active once the aura kind
	/// changes.
	/// </summary>
	public GameObject[] m_auraObject = new GameObject[(int)eHpAuraKind.eMax];
	public enum eHpAuraKind { e100, e60, e30, eMax}
	public eHpAuraKind m_hpAuraKind = eHpAuraKind.e100;
	/// <summary>
	/// HP percent thresholds indexed by eHpAuraKind; the e100 entry is never read by SetAura.
	/// </summary>
	public static readonly int[] m_auraSetHpPercent = new int[] { 100, 60, 30 };

	public UITweener m_damageTween;

	public UISprite[] m_costObjectArray;
	public UITweener m_defeatTween;
	public Animation m_defeatAnim;


	public enum HitEffectType {
		eNormalDamage,
		eCritical,                 // クリティカル
		eHeal,
        eSkillDamage,
		eMax
    }


	protected Battle.UserData m_data;			// ユーザーデータ
	/// <summary>
	/// HP value shown when the last animation settled; it is the start point of the next
	/// interpolation.
	/// </summary>
	protected int m_curHP;						// 現在のHP

	/// <summary>
	/// Seconds since the current hit started, clamped to 1 for damage and 2 for heal.
	/// </summary>
	protected float m_damagedTime;				// ダメージ時の演出用タイム

	protected UITweenReset m_iconCharaTwReset;	// アイコンキャラのアニメリセット用
	
	public Vector3 sc_vecPlayerIconPos = new Vector3(442f, 100f, 0f);

	public bool IsDmaged { get { return m_isDamaged; } }

	public UITexture	m_coopPlayerTexture;
	public Texture[]	m_coopPlayerTextureList;
	public GameObject[] m_coopPlayerEffectList;
	public GameObject[] m_coopPlayerDeathEffectList;

	void Awake()
	{
		// With a prefab set, the icon parts come from the new instance; otherwise the inspector
		// references are used as they are. Either way m_iconChara must be assigned before the
		// lookup below.
		if (m_prfIcon != null) {
			m_iconObj = GameObject.Instantiate(m_prfIcon) as GameObject;
			m_iconObj.transform.parent = this.gameObject.transform;
			m_iconObj.transform.localPosition = sc_vecPlayerIconPos;
			m_iconObj.transform.localScale = Vector3.one;
			BattleCharaIcon charaIcon = m_iconObj.GetComponent<BattleCharaIcon>();
			m_iconChara = charaIcon.m_iconChara;
			m_iconCharaDamage = charaIcon.m_iconCharaDamage;
			m_iconCharaDying = charaIcon.m_iconCharaDying;
			m_iconCharaDefeat = charaIcon.m_iconCharaDefeat;
			m_defeatAnim = charaIcon.m_defeatAnim;
			m_coopPlayerTexture = charaIcon.m_charaTexture;
			m_coopPlayerEffectList = charaIcon.m_charaNormalEffect;
			m_coopPlayerDeathEffectList = charaIcon.m_charaDeathEffect;	
			m_summoner.m_damageSwing = m_iconObj.GetComponent<BattleSwingObj>();
		}


		m_iconCharaTwReset = m_iconChara.GetComponentInChildren<UITweenReset>();
		m_iconChara.SetActive(false);


	}
	// Use this for initialization
	void Start()
	{
		if (GameStateManager.IsCoopPlay)
		{
			// The list index selects this player's texture and effects. Index 0 is switched off
			// first, so for index 0 the second call turns it back on.
			int myIndex = PhotonDataBase.GetInst().GetMyListIndex();
			if (m_coopPlayerTexture != null && myIndex > -1)
			{
				m_coopPlayerTexture.mainTexture = m_coopPlayerTextureList[myIndex];

				m_coopPlayerEffectList[0].SetActive(false);
				m_coopPlayerEffectList[myIndex].SetActive(true);

				m_coopPlayerDeathEffectList[0].SetActive(false);
				m_coopPlayerDeathEffectList[myIndex].SetActive(true);
			}
		}
	}

	// Update is called once per frame
	void Update () {

        // While this debug flag is set, the icon is destroyed and rebuilt every frame.
        if (m_dbgDamage) {
            NewIconActivate();
        }

		if (m_isDamaged) {
			m_damagedTime += Time.deltaTime;

			if (m_HitEffect != HitEffectType.eHeal) {
				if (m_damagedTime > 1) {
					m_damagedTime = 1;
					m_isDamaged = false;
				}
			}
			else {
				if (m_damagedTime > 2) {
					m_damagedTime = 2;
					m_isDamaged = false;
				}
			}
			float hp;
			if (m_HitEffect != HitEffectType.eHeal)
				hp = m_data.m_curHP * m_damagedTime + m_curHP * (1 - m_damagedTime);
			
			else
				hp = Mathf.SmoothStep(m_curHP, m_data.m_curHP, m_damagedTime / 2f);

			float pal = hp / (float)m_data.m_maxHP;

			m_iconCharaDying.SetActive(pal <= Battle.cDyingHpPal);

			int iHp = (int)hp;

			m_labHP.text = iHp.ToString();

            SetHpNumber(iHp);

            DispEffect();

			//再生前のTweenをリセットしてから再生する
			if(m_damageTween != null)
			{
				m_damageTween.ResetToBeginning();
				m_damageTween.PlayForward();
			}

			// The final frame: timing was clamped, so hp equals the target and becomes the new
			// baseline.
			if (!m_isDamaged) {
				if (m_summoner != null) {
					m_summoner.HideHealEffObj();
				}
				m_curHP = m_data.m_curHP;

				m_iconCharaCritical.gameObject.SetActive (false);
				m_iconCharaDamage.gameObject.SetActive (false);
				m_HealSkillEffect.SetActive (false);
				m_DamageSkillEffect.SetActive (false);
				m_iconCharLpDown.SetActive (false);
				m_iconCharaLpUp.SetActive (false);

				// Defeat is switched off and on so that its object is enabled again even if it was
				// already active.
				if (hp == 0) {
					m_iconChara.SetActive(false);
					m_iconCharaDying.SetActive(false);
					m_iconCharaDefeat.SetActive(false);
					m_iconCharaDefeat.SetActive(true);
				}
			}
        }
    }

	/// <summary>
	/// Keeps the HP the panel already shows as the start point; m_data.m_curHP must already hold
	/// the new value.
	/// </summary>
	public void PlayDamaged(bool isCritical = false) {
		m_damagedTime = 0;
		m_isDamaged = true;
		m_HitEffect = isCritical ? HitEffectType.eCritical : HitEffectType.eNormalDamage;
	}

	public void PlayHeal(int Heal) {
		m_LpCount = Heal;
		m_damagedTime = 0;
		m_isDamaged = true;
		m_HitEffect = HitEffectType.eHeal;
	}

    public void PlaySkillDamage(int Damage) {
		m_LpCount = Damage;
		m_damagedTime = 0;
		m_isDamaged = true;
		m_HitEffect = HitEffectType.eSkillDamage;
	}

    /// <summary>
    /// Keeps a reference to the data, not a copy, so later HP changes made on it are what Update
    /// animates toward.
    /// </summary>
    public void SetSummonerData(Battle.UserData data) {
		m_data = data;

		m_labName.text = data.m_name;
		m_labHP.text = data.m_maxHP.ToString();
		m_labLv.text = data.m_rank.ToString();
		m_curHP = data.m_maxHP;
		SetHpNumber(m_curHP);
	}
	public void SetSummonSpeed(int speed) {
		m_labSpeed.text = speed.ToString();
	}
	//残りコストと最大コストを指定する
	public void SetSummonCost(int cost, int maxCost, bool isSkill = false)
	{
		// E.g. cost 2, maxCost 3 with five pips: 0-1 full, 2 empty, 3-4 hidden.
		for (int i = 0; i < m_costObjectArray.Length; i++)
		{
			//マックスに満たないものは表示する
			if (i < maxCost)
			{
				m_costObjectArray[i].gameObject.SetActive(true);

				if (i < cost)
				{
					m_costObjectArray[i].spriteName = "battle_ether_full";
				}
				else
				{
					m_costObjectArray[i].spriteName = "battle_ether_empty";
				}
			}
			else//マックスの場合は非表示
			{
				m_costObjectArray[i].gameObject.SetActive(false);
			}
		}

		if (isSkill == true && m_DispEtherRecover == false)
		{
			StartCoroutine(SetEtherEffect());
		}
	}

	public void SetHpNumber(int hp) {
		// Pads to five digits, e.g. 42 becomes "00042", and each character picks a sprite such as
		// battle_font_life_04 for the digit 4.
		string strHp = string.Format("{0:D5}", hp);
		char[] ch = strHp.ToCharArray();
		for (int i = 0; i < 5; i++) {
			m_hpNumberSprite[i].spriteName = "battle_font_life_0" + ch[i];
		}
	}

	/// <summary>
	/// Thresholds are checked lowest first, so a value of 30% or below picks e30 before e60. Above
	/// 60% the method switches back to e100.
	/// </summary>
	public void SetAura() {
		// E.g. 45 of 100 HP gives 45: not at or below 30 but at or below 60, so e60.
		float hpPel = (float)m_data.m_curHP / (float)m_data.m_maxHP * 100.0f;
		bool isChange = false;
		if (m_auraSetHpPercent[(int)eHpAuraKind.e30] >= hpPel) {
			if (m_hpAuraKind != eHpAuraKind.e30) {
				m_hpAuraKind = eHpAuraKind.e30;
				isChange = true;
			}
		}
		else if (m_auraSetHpPercent[(int)eHpAuraKind.e60] >= hpPel) {
			if (m_hpAuraKind != eHpAuraKind.e60) {
				m_hpAuraKind = eHpAuraKind.e60;
				isChange = true;
			}

		}
		else if (m_hpAuraKind != eHpAuraKind.e100) {
			m_hpAuraKind = eHpAuraKind.e100;
			isChange = true;
		}
		if (isChange) {
			for (int i = 0; i < m_auraObject.Length; i++) {
				if (i == (int)m_hpAuraKind) {
					m_auraObject[i].SetActive(true);
				}
				else {
					m_auraObject[i].SetActive(false);
				}
			}
		}
	}

	public void PlayInAnimChara() {
		// Turning the object off and on again restarts whatever runs when it is enabled.
		m_iconChara.SetActive(false);
		m_iconChara.SetActive(true);
	}
	public bool IsInAnimChara() {
		bool isSet = false;
		// The in-animation counts as running while any tween under the reset component is active
		// and enabled.
		foreach(var tw in m_iconCharaTwReset.m_tween) {
			if (tw.isActiveAndEnabled) {
				isSet = true;
				break;
			}
		}
		return isSet;
	}

	public bool IsOutAnimChara() {
		return m_defeatAnim.isPlaying;
	}
	public void PlayDefeatAnimChara()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eBODY_DEAD);
		m_defeatAnim.Play();
	}

	/// <summary>
	/// Rebuilds the icon the way Awake does, but without rebinding the co-op texture and effect
	/// lists.
	/// </summary>
	public void NewIconActivate() {

		if (m_prfIcon != null) {
			Destroy(m_iconObj);
		
			m_iconObj = GameObject.Instantiate(m_prfIcon) as GameObject;
			m_iconObj.transform.parent = this.gameObject.transform;
			m_iconObj.transform.localPosition = sc_vecPlayerIconPos;
			m_iconObj.transform.localScale = Vector3.one;
			BattleCharaIcon charaIcon = m_iconObj.GetComponent<BattleCharaIcon>();
			m_iconChara = charaIcon.m_iconChara;
			m_iconCharaDamage = charaIcon.m_iconCharaDamage;
			m_iconCharaDying = charaIcon.m_iconCharaDying;
			m_iconCharaDefeat = charaIcon.m_iconCharaDefeat;
			m_defeatAnim = charaIcon.m_defeatAnim;
			m_summoner.m_damageSwing = m_iconObj.GetComponent<BattleSwingObj>();
		}


	} 


	private void DispEffect() {
		// eMax has no case and shows nothing.
		switch (m_HitEffect) {
				case HitEffectType.eNormalDamage:
				m_iconCharaDamage.gameObject.SetActive(true);
				break;
			case HitEffectType.eCritical:
				m_iconCharaCritical.gameObject.SetActive(true);
				break;
			case HitEffectType.eHeal:
				m_HealSkillEffect.SetActive(true);
				m_iconCharaLpUp.SetActive(true); 
				m_LpUpLabel.text = m_LpCount.ToString();
				break;
			case HitEffectType.eSkillDamage:
				m_DamageSkillEffect.SetActive(true);
				m_iconCharLpDown.SetActive(true);
				m_LpDownLabel.text = m_LpCount.ToString();
				break;
		}
	}

	private IEnumerator SetEtherEffect()
	{
		//エフェクトを表示
		m_iconCharaEtherRecover.SetActive(true);
		m_DispEtherRecover = true;

		yield return new WaitForSeconds(1f);

		//終わったら非表示
		m_iconCharaEtherRecover.SetActive(false);
		m_DispEtherRecover = false;

		yield return null;
	}
}
