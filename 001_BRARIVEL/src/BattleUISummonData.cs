/*
 * Fills a majin detail panel from a Battle.MajinData and drives its summon button. SetData writes
 * the base stats into labels and picks which rage, ether and portrait objects to show. It then
 * stores the controller and calls SetEnableSommonBtn, which chooses one of three button states
 * from the summoned flag and the controller's cost. Start looks up the scene's BattleMain, and
 * OnClickSommonBtn uses it to hand the majin over for summoning. A click does nothing before
 * SetData, before Start has found BattleMain, or once the majin is summoned.
 */
using UnityEngine;
using System;

public class BattleUISummonData : MonoBehaviour {
	public UILabel		m_labName;
	public UILabel		m_labHP;
	public UILabel		m_labMaxHP;
	public UILabel		m_labCurHP;
	public UILabel		m_labLv;
	public UILabel		m_labType;
	public UILabel		m_labElements;
	public UILabel		m_labKind;
	public UILabel		m_labEther;
	public UILabel		m_labArmor;
	public UILabel		m_labNeuro;
	public UILabel		m_labSpeed;
	public UILabel		m_labAim;
	public UILabel		m_labPower;
	public UILabel		m_labWeapon;
	public UILabel		m_labWeight;
	public UILabel		m_labMobility;
	public UILabel		m_labSkillData;
	public UILabel		m_labHit;
	public UILabel		m_labExp;
	public UILabel		m_labImmunity;
	public UILabel		m_labExercise;
	public UILabel		m_labSkill;
	public UILabel		m_labRangeLimit;
	public UILabel		m_labMove;

	public UITexture	m_imageMajin;
	public UISprite		m_sprTypeIcon;
	public UISprite		m_sprElementsIcon;
	public UISprite		m_sprKindIcon;
	public UISprite		m_sprRangeIcon;
	
	public GameObject[]	m_objEthers;
	public GameObject[]	m_objRages;
	public UIButton		m_btnSummon;
	public GameObject		m_sprCostOver;

	public Texture2D[]	m_texMajinIconListItem;

	protected Battle.MajinData			m_majinData;
	protected BattleController			m_playerController;
	protected BattleMain				m_battleMain;

	public void SetData( Battle.MajinData majinData, BattleController ctrl )
	{
		m_majinData			= majinData;
		Majin		m_majin	= m_majinData.BaseData;
		
		m_labName.text		= m_majin.Name;
		// All three HP labels are filled from MaxHP, so a majin with 120 MaxHP reads 120/120.
		m_labHP.text		= m_majin.MaxHP.ToString() + "/" + m_majin.MaxHP.ToString();
		m_labMaxHP.text     = m_majin.MaxHP.ToString();
		m_labCurHP.text		= m_majin.MaxHP.ToString();
		m_labLv.text		= m_majin.Lv.ToString();
		m_labType.text		= GameDefine.cMajinTypeName[(int)m_majin.Type];
		m_labElements.text	= GameDefine.cFiveElementsName[(int)m_majin.Elements];
		m_labKind.text		= GameDefine.cMajinRaceName[(int)m_majin.Race];
		
		m_labEther.text		= m_majin.Cost.ToString();
		m_labArmor.text		= m_majin.Armor.ToString();
		m_labNeuro.text		= m_majin.Neurotransmission.ToString();
		m_labSpeed.text		= m_majin.Speed.ToString();
		m_labAim.text		= m_majin.Sighting.ToString();
		
		m_labWeapon.text	= m_majin.EquipWeapons;
		m_labSkill.text		= m_majin.Skill;
		m_labSkillData.text	= m_majin.SkillDetail;
		m_labExp.text		= m_majin.MajinDetail;

		// Power and range come from the attack record looked up by the majin's AttackID, not from
		// the majin itself.
		Attack attack		= Attack.GetAttackData( m_majin.AttackID );
		m_labPower.text		= attack.Power.ToString();
		m_labRangeLimit.text= attack.MaxRange.ToString();

		m_labWeight.text	= m_majin.Weight.ToString();
		m_labMobility.text	= "10";
		m_labHit.text		= "100";
		m_labImmunity.text	= "0";
		m_labExercise.text	= m_majin.MoveRange.ToString();

		m_labMove.text		= m_majin.MoveRange.ToString();

		// Only the rage object whose index equals the MajinID value is shown, so an ID at or past
		// the array length leaves every one hidden.
		int pattern			= (int)m_majin.MajinID;
		for(int i = 0; i < m_objRages.Length; ++i)
		{
			m_objRages[i].SetActive( i == pattern );
		}

		// The same ID taken modulo 3 picks the portrait texture, so ID 4 uses entry 1; the array
		// needs an entry for each remainder that occurs.
		pattern			%= 3;

		m_imageMajin.mainTexture = m_texMajinIconListItem[pattern];
		m_sprTypeIcon.spriteName = Battle.GetMajinIconName( m_majin.Type, Battle.ESummonerType.ePlayer);
		m_sprElementsIcon.spriteName = Battle.GetElementsIconName( m_majin.Elements );
		// Only the ether object at index Cost - 1 is shown: a cost of 3 lights index 2, and a cost
		// of 0 or one above the array length lights none.
		for(int i = 0; i < m_objEthers.Length; ++i)
		{
			if( i != (m_majin.Cost - 1) )
			{
				m_objEthers[i].SetActive(false);
			}
			else
			{
				m_objEthers[i].SetActive(true);
			}
		}

		// The controller is stored before SetEnableSommonBtn runs because that method reads its
		// m_myCost for the cost check.
		m_playerController	= ctrl;

		SetEnableSommonBtn();
	}

	void Start()
	{
		m_battleMain	= FindObjectOfType(typeof(BattleMain)) as BattleMain;
	}

	public void OnClickSommonBtn()
	{
		// m_battleMain is assigned in Start, so a click that arrives before then is ignored.
		if( m_battleMain == null )
		{
			return;
		}

		if( m_majinData == null )
		{
			return;
		}

		if( m_majinData.Summoned )
		{
			return;
		}
		m_battleMain.SetSelectMajinToSummoned( m_majinData );
	}

	/// <summary>
	/// With no data the button is only disabled, not hidden. A summoned majin hides both the button
	/// and the cost-over mark. A cost above the controller's m_myCost, such as 4 against 3, hides
	/// the button and shows the mark. Anything else shows the button, and without a controller the
	/// cost check is skipped.
	/// </summary>
	public void SetEnableSommonBtn() 
	{
		if( m_majinData == null )
		{
			m_btnSummon.isEnabled = false;
			return;
		}
		if( m_majinData.Summoned )
		{
			m_btnSummon.gameObject.SetActive(false);
			m_sprCostOver.SetActive(false);
		}
		else 
		if( m_playerController != null && m_majinData.BaseData.Cost > m_playerController.m_myCost)
		{
			m_btnSummon.gameObject.SetActive(false);
			m_sprCostOver.SetActive(true);
		}
		else
		{
			m_btnSummon.gameObject.SetActive(true);
			m_sprCostOver.SetActive(false);
		}
	}
}
