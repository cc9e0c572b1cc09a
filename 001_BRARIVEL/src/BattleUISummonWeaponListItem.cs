/*
 * List entry that shows one player weapon in the summon list. Assigning WeaponData fills the name,
 * level, rarity, picture, element, aim and a three-value diagram, sets the broken mark, and
 * rebuilds the attack-range cells. Most of this needs BRARIVELWeaponData and is skipped or left
 * blank without it. Tapping the entry opens the weapon detail through UISummon unless the tutorial
 * is limiting taps.
 */
using UnityEngine;
using System;

public class BattleUISummonWeaponListItem : UIBase 
{
	public UIButton			m_btnSyousai;
	public UILabel			m_labName;
	public UILabel			m_labLv;
	public UILabel			m_labFocus;
	public UILabel			m_labNo;

	public UITexture 			m_texPicture;
	public UISprite				m_sprElements;
	public UISprite				m_sprRarity;

	public GameObject			m_BreakIcon;

	public StatusDiagramTriangle	m_diagram;
	
	protected PlayerWeapons			m_weaponData;
	protected BattleMain			m_battleMain;
	public PlayerWeapons WeaponData
	{
		get{ return m_weaponData; }
		set{ 
			m_weaponData = value;

			m_labName.text = m_weaponData.Name;
		
			m_labLv.text = string.Empty;
		
			// Level and rarity are only set when BRARIVELWeaponData exists, and later lines that read it
			// check the same way.
			if( m_weaponData.BRARIVELWeaponData != null )
			{
				m_labLv.text = m_weaponData.BRARIVELWeaponData.LevelText;
				// Without BRARIVELWeaponData the rarity sprite is not reset, so it keeps the name
				// from the previous weapon.
				m_sprRarity.spriteName = m_weaponData.BRARIVELWeaponData.AssetRarityName;
			}
		
			if( m_weaponData.BRARIVELWeaponData != null )
			{
				TextureGetter.GetWeaponsTextureKari( m_weaponData.BRARIVELWeaponData, m_texPicture );
			}
		
			m_sprElements.spriteName = Battle.GetElementsIconName( m_weaponData.Elements );
		
			m_labFocus.text = string.Empty;
			if( m_weaponData.BRARIVELWeaponData != null )
			{
				m_labFocus.text = m_weaponData.BRARIVELWeaponData.Aim.ToString();

				Attack attack = Attack.GetAttackData( m_weaponData.BRARIVELWeaponData );

				// The diagram gets MaxHP, Armor and attack Power, in that order.
				int[]				diagramParam	= new int[]{ m_weaponData.MaxHP, m_weaponData.Armor, attack.Power };
				m_diagram.SetParam( diagramParam );
			}

			// A weapon counts as broken when it is repairing or at 0 HP or below; with a null
			// BRARIVELWeaponData only the HP test applies.
			bool broken = ((m_weaponData.BRARIVELWeaponData != null && m_weaponData.BRARIVELWeaponData.IsRepairing) || (m_weaponData.CurrentHP <= 0));
			if ( GameStateManager.IsCoopPlay && !broken ) {
				broken = m_weaponData.CoopBroken;	//自分から予約した武器があるならそれを壊れた扱いとする。
			}

			m_BreakIcon.SetActive( broken );

		CreateAttackRangeData();
		}
	}

	protected BattleUISummon m_uiSummon;
	public BattleUISummon UISummon
	{
		set{ m_uiSummon = value; }
	}

	void Start()
	{
		m_battleMain	= FindObjectOfType(typeof(BattleMain)) as BattleMain;
	}

	public void OnTapDetail()
	{
		// Taps are ignored while the tutorial limits input.
		if (TutorialController.IsTapLimit) {
			return;
		}

		m_uiSummon.DispDetailWeapon(m_weaponData);
	}

	public GameObject				m_parentTable;
	public UIBase					m_rootRangeData;
	public float					m_addPos		= 24.0f;
	public Vector3					m_defaultPos	= new Vector3(12,12,0);
	public void CreateAttackRangeData()
	{
		// Unlike the majin list entry, old cells are cleared before the null check, so a weapon
		// without BRARIVELWeaponData shows no range.
		if( m_parentTable.transform.childCount > 0 ){
			m_parentTable.DestroyAllChild( false );
		}
		if( m_weaponData.BRARIVELWeaponData == null ){
			return;
		}
		Attack attack		= Attack.GetAttackData(m_weaponData.BRARIVELWeaponData);
		// The cell prefab is chosen by skill type as "collar_" plus SkillTypeName, so each skill
		// type needs a matching prefab under m_rootRangeData.
		UnityEngine.Object prfObj	= m_rootRangeData.GetPrefab( "collar_"+m_weaponData.BRARIVELWeaponData.SkillTypeName );
		foreach( SNodePos node in attack.Range )
		{
			GameObject obj      = Instantiate( prfObj ) as GameObject;
			
			obj.SetActive(true);
			obj.transform.parent = m_parentTable.transform;
			obj.transform.localScale = Vector3.one;
			// The layout matches the majin entry, so column 1, row 2 gives (24, -48, 0).
			obj.transform.localPosition	= new Vector3( node.column*m_addPos, -node.row*m_addPos, 0.0f );
			
		}
	}

	public void SetIndex( int index )
	{
		m_labNo.text = index.ToString();
	}
}
