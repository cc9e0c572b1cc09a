/*
 * Two monitor panels used while choosing demons. Majin_View_MainMonitor shows one base demon in
 * full: stats, ether cost icons, attack area grid, element diagram, element tiers and skills. It
 * can overlay a preview demon as stat differences, a second diagram and a virtual exp bar.
 * SetBaseMajin must run before SetDifference or ClearDifferenceWithoutParam, since both read
 * m_majin. Majin_View_PartsMonitor shows one part of a demon, chosen by EMajinPart, covered by
 * noise overlays while empty. It raises a caller-supplied evolution callback from its evolve
 * button.
 */
using UnityEngine;

public class Majin_View_MainMonitor : UIBase
{
	//--------------------------
	//
	//	パブリック変数
	//
	//--------------------------
	public GameObject AttackAreaRoot;
	public GameObject NoteChooseMajinRoot;
	
	//--------------------------
	//
	//	プライベート変数
	//
	//--------------------------
	private	BRARIVEL.DemonData			m_majin;
	private GameObject				scrollSet;
	private GameObject				dataLeft01;

	//--------------------------
	//
	//	プロパティ
	//
	//--------------------------
	public bool IsDetails
	{
		// The assigned value is ignored: any assignment, even false, shows the details button.
		set { GetScript<UIButton>("Btn_syousai").gameObject.SetActive(true); }
	}

	public string LabelName
	{
		set { GetScript<UILabel>("moniter_05/Lab_cost").text = value; }
	}

	public string LabelTips 
	{
		set{ GetScript<UILabel>("PGM_tips").text = value; }
	}

	public string LabelTipsLimitbreak 
	{
		set{ GetScript<UILabel>("PGM_tips_limitbreak").text = value; }
	}

	public bool IsPriceDisp
	{
		set { GetScript<Transform>("Status").gameObject.SetActive(value); }
	}


	//--------------------------
	//
	//	メソッド
	//
	//--------------------------
	private void Awake()
	{
		// Cached once because every mode switch and SetBaseMajin toggles them; they stay hidden
		// until a base demon is set.
		scrollSet	= GetScript<Transform>("scroll_set").gameObject;
		dataLeft01	= GetScript<Transform>("Data_left_01").gameObject;
		scrollSet .SetActive(false);
		dataLeft01.SetActive(false);
		// The monitor starts in base-selection mode, with the first note shown.
		SelectBaseMajinMode();
	}
	private void Start()
	{
		SetLabelMoney(BRARIVELApp.InventoryData.Yen);
		SetLabelPrice(0);
		// The minus labels are hidden for good; decreases are shown through the plus labels by
		// LabelSetDifferenceParam.
		GetScript<UILabel>("PGM_hp-").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_immunity-").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_defense-").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_mobility-").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_attack-").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_speed-").gameObject.SetActive(false);

		EventDelegate.Add(GetScript<UIButton>("Btn_syousai").onClick, new EventDelegate.Callback(DidTapDetails));
	}
	public void SelectBaseMajinMode()
	{
		// Base-selection mode shows note 00; SelectMaterialMajinMode shows note 01 instead; both
		// hide the demon data.
		GetScript<Transform>("PGM_note_root_00").gameObject.SetActive(true);
		GetScript<Transform>("PGM_note_root_01").gameObject.SetActive(false);
		scrollSet .SetActive(false);
		dataLeft01.SetActive(false);
	}
	public void SelectMaterialMajinMode()
	{
		GetScript<Transform>("PGM_note_root_00").gameObject.SetActive(false);
		GetScript<Transform>("PGM_note_root_01").gameObject.SetActive(true);
		scrollSet .SetActive(false);
		dataLeft01.SetActive(false);
	}
	public void SetBaseMajin(BRARIVEL.DemonData majin, bool bNowLevelUp=false)
	{
		m_majin = majin;
		
		scrollSet .SetActive(true);
		dataLeft01.SetActive(true);
	
		GetScript<UILabel>("PGM_name").text = m_majin.Name;
		GetScript<UILabel>("PGM_cost").text = m_majin.Cost.ToString();
		Color color = Color.white;
		// Yellow marks a level that has just risen.
		if (bNowLevelUp)
		{
			color = Color.yellow;
		}
		SetLabelLevel(m_majin.Level, color);
		GetScript<UILabel>("PGM_hp").text = m_majin.HP.ToString();
		// Clearing the plus labels drops any difference left from an earlier preview.
		GetScript<UILabel>("PGM_hp+").text = string.Empty;
		GetScript<UILabel>("PGM_immunity").text = m_majin.Immunity.ToString();
		GetScript<UILabel>("PGM_immunity+").text = string.Empty;
		GetScript<UILabel>("PGM_defense").text = m_majin.Armor.ToString();
		GetScript<UILabel>("PGM_defense+").text = string.Empty;
		GetScript<UILabel>("PGM_mobility").text = m_majin.MoveRange.ToString();
		GetScript<UILabel>("PGM_mobility+").text = string.Empty;
		GetScript<UILabel>("PGM_attack").text = m_majin.Power.ToString();
		GetScript<UILabel>("PGM_attack+").text = string.Empty;
		GetScript<UILabel>("PGM_speed").text = m_majin.Speed.ToString();
		GetScript<UILabel>("PGM_speed+").text = string.Empty;

		//---魔人エーテル
		UIBase.ClearChildren( GetScript<UIGrid>("PGM_grid_ether").gameObject );
		// One ether icon per cost point, 12 units apart: cost 3 places icons at x 0, 12 and 24.
		for(int i = 0; i < m_majin.Cost; ++i)
		{
			GameObject obj = InstantiatePrefab( GetScript<UIGrid>("PGM_grid_ether").gameObject, "Common_ListItem_Ether");
			obj.transform.localPosition = new Vector3(i * 12, 0, 0);
		}
		//---魔人レアリティ
		GetScript<UISprite>("Rarity").spriteName = m_majin.AssetRarityName;
		//---魔人カウンター
		GetScript<UILabel>("Lab_counter/score").text = m_majin.Counter.ToString() + "%";
		//---魔人範囲
		GetScript<UILabel>("Lab_range/score").text = m_majin.Aim.ToString();
		
		//--魔人攻撃範囲
		UIBase[] items = AttackAreaRoot.GetComponentsInChildren<UIBase>(true);
		// Collects inactive children too; each new cell gets a UIBase added below, so the next
		// call finds and destroys it.
		foreach (UIBase item in items) 
		{
			Destroy(item.gameObject);
		}
		foreach (SNodePos node in m_majin.AttackRange)
		{
			GameObject obj = InstantiatePrefab(AttackAreaRoot, "MajinData_ListItem_AttackArea");
			obj.AddComponent<UIBase>();
			// A 24-unit grid with rows going down: column 2, row 1 lands at (48, -24).
			obj.transform.localPosition = new Vector3(node.column * 24, -node.row * 24, 0);
		}
		
		//--経験値・レベル上限
		SetExpRate(m_majin.ExpRate);
		GetScript<UILabel>("PGM_Lv").text = m_majin.ExpNext.ToString();
		GetScript<UILabel>("label_01").text = string.Format("{0}", m_majin.LvLimit.ToString());
		GetScript<UILabel>("label_02").gameObject.SetActive(false);
		GetScript<UILabel>("label_03").gameObject.SetActive(false);
		
		//--ダイアグラム
		GetScript<DiagramGenerater>("Diagram00").ClearParam();
		GetScript<DiagramGenerater>("Diagram00").SetParam(m_majin.DiagramParam);
		GetScript<Transform>("00_none").gameObject.SetActive(m_majin.Elements == 6);
		
		//--属性表示
		SetElementsParam("Lab_01_Moku", m_majin.ElementsList[1]);
		SetElementsParam("Lab_02_Ka", m_majin.ElementsList[2]);
		SetElementsParam("Lab_03_Do", m_majin.ElementsList[3]);
		SetElementsParam("Lab_04_Kin", m_majin.ElementsList[4]);
		SetElementsParam("Lab_05_Sui", m_majin.ElementsList[5]);
		
		//--エイム形状
		GetScript<UILabel>("PGM_aim_text").text = m_majin.AimText;
		
		// Both notes are hidden once a demon is shown.
		GetScript<Transform>("PGM_note_root_00").gameObject.SetActive(false);
		GetScript<Transform>("PGM_note_root_01").gameObject.SetActive(false);

		//--スキル一覧
		RemoveItems<Majin_ListItem_SkillName>();
		foreach (BRARIVEL.DemonSkillData skil in m_majin.DemonSkillList)
		{
			GameObject obj = InstantiatePrefab(GetScript<UIGrid>("PGM_grid_skill_name").gameObject, "Majin_ListItem_SkillName");
			Majin_ListItem_SkillName listItem = obj.GetComponent<Majin_ListItem_SkillName>();
			// Tapping a skill name opens the skill popup with an empty close callback.
			listItem.Init(skil, (item) => 
			{
				PopupManager.Create<PopupSkill>("Popupskill").Init(item.DemonSkillData, delegate 
				{
				});
			});
		}
		// Asks the grid to lay out the newly added skill items.
		GetScript<UIGrid>("PGM_grid_skill_name").repositionNow = true;		
		
	}
	/// <summary>
	/// Shows the value and lights at most one tier sprite: above 200 gives 03, 101 to 200 gives 02,
	/// 1 to 100 gives 01, and 0 or below lights none.
	/// </summary>
	private void SetElementsParam(string label, int param)
	{
		GetScript<UILabel>(label).text = param.ToString();
		GetScript<UISprite>(label+"_set/01").gameObject.SetActive(false);
		GetScript<UISprite>(label+"_set/02").gameObject.SetActive(false);
		GetScript<UISprite>(label+"_set/03").gameObject.SetActive(false);
		if (param > 200)
		{
			GetScript<UISprite>(label+"_set/03").gameObject.SetActive(true);
		}else{
			if (param > 100)
			{
				GetScript<UISprite>(label+"_set/02").gameObject.SetActive(true);
			}else{
				if (param > 0)
				{
					GetScript<UISprite>(label+"_set/01").gameObject.SetActive(true);
				}
			}
		}
	}
	public void SetDifference(BRARIVEL.DemonData dummy)
	{
		//--ダイアグラム
		GetScript<DiagramGenerater>("Diagram01").ClearParam();
		GetScript<DiagramGenerater>("Diagram01").SetParam(dummy.DiagramParam);
		//--レベル
		Color c = Color.white;
		// Green marks a preview level above the base level.
		if (dummy.Level > m_majin.Level)
		{
			c = Color.green;
		} 
		SetLabelLevel(dummy.Level, c);
		//--経験値
		SetDifferenceExpRate(dummy.ExpRate);
		GetScript<UILabel>("PGM_Lv").text = dummy.ExpNext.ToString();
		LabelSetDifferenceParam("PGM_hp+", dummy.HP, m_majin.HP);
		LabelSetDifferenceParam("PGM_immunity+", dummy.Immunity, m_majin.Immunity);
		LabelSetDifferenceParam("PGM_defense+", dummy.Armor, m_majin.Armor);
		LabelSetDifferenceParam("PGM_mobility+", dummy.MoveRange, m_majin.MoveRange);
		LabelSetDifferenceParam("PGM_attack+", dummy.Power, m_majin.Power);
		LabelSetDifferenceParam("PGM_speed+", dummy.Speed, m_majin.Speed);
		//--レベルアップ時のみメータは0になる
		if (dummy.Level > m_majin.Level)
		{
			SetExpRate(0);
		} else {
			SetExpRate(m_majin.ExpRate);
		}
	}
	private void LabelSetDifferenceParam(string name, int param0, int param1)
	{
		// Preview minus base: 120 against 100 shows "( +20)" in green, 95 against 100 shows "(
		// -5)" in red; "+0;-0" forces the sign and {0, 4} right-aligns to four characters.
		int result = param0 - param1;
		if (result == 0)
		{
			// A zero difference blanks the text but leaves the last color set.
			GetScript<UILabel>(name).text = string.Empty;
		}else{
			if (result > 0)
			{
				GetScript<UILabel>(name).text = string.Format("({0, 4})", result.ToString("+0;-0"));
				GetScript<UILabel>(name).color = new Color(0, 255f / 255f, 0, 255f / 255f);
			}else if (result < 0)
			{
				GetScript<UILabel>(name).text = string.Format("({0, 4})", result.ToString("+0;-0"));
				GetScript<UILabel>(name).color = new Color(255f / 255f, 0, 0, 255f / 255f);
			}
		}
	}
	
	/// <summary>
	/// Resets level, virtual exp bar, exp-to-next and the plus labels to the base demon, but leaves
	/// Diagram01 as it is.
	/// </summary>
	public void ClearDifferenceWithoutParam()
	{
		//--レベル
		SetLabelLevel(m_majin.Level, Color.white);
		//--経験値
		SetDifferenceExpRate(0);
		GetScript<UILabel>("PGM_Lv").text = m_majin.ExpNext.ToString();
		GetScript<UILabel>("PGM_hp+").text = string.Empty;
		GetScript<UILabel>("PGM_immunity+").text = string.Empty;
		GetScript<UILabel>("PGM_defense+").text = string.Empty;
		GetScript<UILabel>("PGM_mobility+").text = string.Empty;
		GetScript<UILabel>("PGM_attack+").text = string.Empty;
		GetScript<UILabel>("PGM_speed+").text = string.Empty;
	}
	public void ClearDifference()
	{
		//--ダイアグラム
		GetScript<DiagramGenerater>("Diagram01").ClearParam();
		ClearDifferenceWithoutParam();
	}

	public void SetLabelMoney(int money)
	{
		GetScript<UILabel>("PGM_money").text = money.ToString();
	}
	public void SetLabelPrice(int price)
	{
		GetScript<UILabel>("PGM_price").text = price.ToString();
		// The price turns red only when it is above the yen held; an equal amount stays white.
		if (price > BRARIVELApp.InventoryData.Yen)
		{
			//--赤表示
			GetScript<UILabel>("PGM_price").color     = new Color(255f / 255f, 0, 0, 255f / 255f);
		}else{
			GetScript<UILabel>("PGM_price").color     = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
		}
	}
	
	public void SetLabelLevel(int level, Color lColor)
	{
		GetScript<UILabel>("Lab_Lv").text = string.Format("Lv.{0}", level.ToString());
		GetScript<UILabel>("Lab_Lv").color = lColor;
	}
	public void SetExpRate(float rate)
	{
		GetScript<UISprite>("sprite_exp").fillAmount = rate;
	}
	public void SetExpNext(int exp)
	{
		GetScript<UILabel>("PGM_Lv").text = exp.ToString();
	}
	public void SetDifferenceExpRate(float rate)
	{
		GetScript<UISprite>("sprite_virtual").fillAmount = rate;
	}
	public void SetDifferenceLimit(int limit)
	{
		// Both limit labels are shown together; ClearDifferenceLimit hides them again.
		GetScript<UILabel>("label_02").gameObject.SetActive(true);
		GetScript<UILabel>("label_03").gameObject.SetActive(true);
		GetScript<UILabel>("label_03").text = string.Format("{0}", limit.ToString());
	}
	public void ClearDifferenceLimit()
	{
		GetScript<UILabel>("label_02").gameObject.SetActive(false);
		GetScript<UILabel>("label_03").gameObject.SetActive(false);
	}

	public void AnimePlayLevelup()
	{
		GetScript<Animation>("anime_Lvup").Play("parts_Lvup");
	}
	void DidTapDetails()
	{
		// Nothing opens before a base demon has been set.
		if(m_majin == null) return;
		
		MajinDetails_Screen.Open( m_majin, null );
	}
}

/// <summary>
/// Panel for one part of a demon, showing the part name, an icon and a diagram. Its evolve button
/// calls back with this monitor once SetEvolution has been called.
/// </summary>
public class Majin_View_PartsMonitor : UIBase
{
	//--------------------------
	//
	//	パブリック変数
	//
	//--------------------------
	public GameObject NoizeRoot;
	public GameObject NotPartsNoizeRoot;
	
	private bool bDisp;
	
	private BRARIVEL.DemonData 			m_majin;
	private GameDefine.EMajinPart 	m_parts;
	private System.Action<Majin_View_PartsMonitor>	m_didTapEvolution;
	
	//--------------------------
	//
	//	プロパティ
	//
	//--------------------------
	public bool IsDisp
	{
		set { bDisp = value; }
		get { return bDisp;  }
	}
	
	public BRARIVEL.DemonData MajinData
	{
		get{ return m_majin;}
	}
	
	public BRARIVEL.DemonPartsData MajinPartsData
	{
		// DemonPartsList is indexed by the part value plus one, so part 0 reads element 1.
		get { return m_majin.DemonPartsList[(int)m_parts + 1]; }
	}
	
	public GameDefine.EMajinPart EMajinPart
	{
		get{ return m_parts;}
	}
	

	//--------------------------
	//
	//	メソッド
	//
	//--------------------------
	private void Awake()
	{
		// Init leaves the no-parts noise on, then Awake swaps it to the general noise; a later
		// plain Init call brings back the no-parts noise.
		Init();
		NoizeRoot.SetActive(true);
		NotPartsNoizeRoot.SetActive(false);
	}
	
	public void Init()
	{
		IsDisp = false;
		
		NoizeRoot.SetActive(false);
		NotPartsNoizeRoot.SetActive(true);
		
		GetScript<UILabel>("Lab_parts").gameObject.SetActive(false);
		
		GetScript<UIButton>("Btn_evolve").gameObject.SetActive(false);
		
		GetScript<UIPanel>("diagram").gameObject.SetActive(false);
		GetScript<DiagramGenerater>("Diagram00").ClearParam();
		
		m_didTapEvolution = null;
	}
	
	/*引数つきのinit*/
	public void Init(BRARIVEL.DemonData majin, GameDefine.EMajinPart parts)
	{
		m_majin		= majin;
		m_parts		= parts;
	    
        // When the demon has no data for this part, the demon and part are still stored but the
        // display keeps its empty state and IsDisp stays false.
        BRARIVEL.DemonPartsData part = m_majin.DemonPartsList[(int)m_parts + 1];
        if (part == null)
        {
            return;
        }
		NotPartsNoizeRoot.SetActive(false);
		
		GetScript<UILabel>("Lab_parts").gameObject.SetActive(true);
		GetScript<UILabel>("Lab_parts").text = part.PartsTypeName;
		
		// The type is offset by one but the part is not: type 0 and part 2 give "icon_01_02".
		int m = (int)m_majin.Type+1;
		int p = (int)m_parts;
		GetScript<UISprite>("icon").spriteName = string.Format("icon_{0}_{1}", m.ToString("d2"), p.ToString("d2"));
		
		GetScript<UIPanel>("diagram").gameObject.SetActive(true);
		
		GetScript<DiagramGenerater>("Diagram00").ClearParam();
		GetScript<DiagramGenerater>("Diagram00").SetParam(part.DiagramParam);
		EventDelegate.Add(GetScript<UIButton>("Btn_evolve").onClick, new EventDelegate.Callback(DidTapEvolution));
		EventDelegate.Add(GetScript<UIButton>("Btn_syousai").onClick, new EventDelegate.Callback(DidTapDetails));
		NoizeRoot.SetActive(false);
		// IsDisp turns true only after a part has been drawn.
		IsDisp = true;
	}

	public void SetExpRate(float rate)
	{
		GetScript<UISprite>("sprite_exp").fillAmount = rate;
	}
	public void SetDifference(BRARIVEL.DemonData majin)
	{
        // The same part of the preview demon goes into Diagram01; a missing part leaves Diagram01
        // unchanged.
        BRARIVEL.DemonPartsData part = majin.DemonPartsList[(int)m_parts + 1];
        if (part == null)
        {
            return;
        }
        GetScript<DiagramGenerater>("Diagram01").ClearParam();
        GetScript<DiagramGenerater>("Diagram01").SetParam(part.DiagramParam);
	}
	public void ClearDifference()
	{
		GetScript<DiagramGenerater>("Diagram01").ClearParam();
	}

	public void SetEvolution(System.Action<Majin_View_PartsMonitor> didTapEvolution)
	{
		m_didTapEvolution = didTapEvolution;
		// The evolve button is shown only after a callback is given; Init hides it again and drops
		// the callback.
		GetScript<UIButton>("Btn_evolve").gameObject.SetActive(true);
	}

	void DidTapEvolution()
	{
		if(m_didTapEvolution != null) 
		{
			m_didTapEvolution(this);
		}
	}
	
	void DidTapDetails()
	{
	}
	
}
