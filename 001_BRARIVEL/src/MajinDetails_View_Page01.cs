/*
 * Fills one detail page for a single DemonData and wires its buttons. Init writes stats, element
 * levels, attack-range cells, part and skill list items, the equipped junk icon and button
 * handlers into child widgets, which it looks up by path through GetScript. The 3D model loads
 * asynchronously. Its completion callback positions the model and raises m_bRender, and the next
 * LateUpdate turns that flag into one IsRender request on the BookCamera component. Only the first
 * instance becomes SharedInstance. Tapping a part or the info button hands control to
 * MajinDetails_Screen.SharedInstance, and the lock buttons send a custody request.
 */
using System;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;

public class MajinDetails_View_Page01 : UIBase
{
	public GameObject RootAttackArea;
	public GameObject[] PartsRoot;
	public GameObject[] SkillRoot;

	/// <summary>
	/// Assigned by the first Awake to run; any later instance destroys its own GameObject, so this
	/// stays the first page.
	/// </summary>
	public static MajinDetails_View_Page01 SharedInstance;

	/// <summary>
	/// Raised by the model-load callback and cleared in LateUpdate, so the capture camera is asked
	/// to render once per finished load, after the model has been placed.
	/// </summary>
	private bool m_bRender;
	private DemonData m_majin;
	/// <summary>
	/// When set, its GameObject is destroyed together with this page in OnDestroy.
	/// </summary>
	private MajinDetails_ModelView m_modelView;

	void Awake()
	{
		if (SharedInstance != null)
		{
			//２個目のインスタンスは破棄する
			Destroy(this.gameObject);
			return;
		}

		//唯一のインスタンス
		SharedInstance = this;

		// Passing 0 hides all three level sprites of each element row, so the rows start blank
		// until Init supplies real values.
		SetElementsParam("Lab_01_Moku", 0);
		SetElementsParam("Lab_02_Ka", 0);
		SetElementsParam("Lab_03_Do", 0);
		SetElementsParam("Lab_04_Kin", 0);
		SetElementsParam("Lab_05_Sui", 0);
	}

	protected override void OnDestroy()
	{
		if(m_modelView != null)
		{
			Destroy(m_modelView.gameObject);
		}
		base.OnDestroy();
	}

	/// <summary>
	/// Expects a non-null majin whose ElementsList has at least six entries, because indices 1 to 5
	/// are read.
	/// </summary>
	public void Init(DemonData majin)
	{
		m_majin = majin;

		GetScript<UILabel>("Lab_Name").text = m_majin.Name;
		GetScript<UILabel>("anime_Lvup/Lab_Lv").text = m_majin.LevelText;
		GetScript<UISprite>("sprite_exp").fillAmount = m_majin.ExpRate;

		GetScript<UILabel>("Label_set/label_00").text = string.Format("限界Lv.{0}",m_majin.LvLimit.ToString());
		GetScript<UILabel>("Lab_Cost/Lab_score").text = m_majin.Cost.ToString();
		GetScript<UILabel>("Lab_Kind/Lab_score").text = m_majin.RaceText;

		// Rarity is zero-padded to two digits, so rarity 3 selects icon_rarity_txt_03.
		GetScript<UISprite>("rarity").spriteName = string.Format("icon_rarity_txt_{0}", m_majin.Rarity.ToString("d2"));
		GetScript<UILabel>("Lab_HP/Lab_score_01").text = m_majin.HP.ToString();
		GetScript<UILabel>("Lab_Armor/Lab_score").text = m_majin.Armor.ToString();
		GetScript<UILabel>("Lab_MoveRange/Lab_score").text = m_majin.MoveRange.ToString();
		GetScript<UILabel>("Lab_Speed/Lab_score").text = m_majin.Speed.ToString();

		GetScript<UILabel>("Lab_immune/Lab_score").text = m_majin.Immunity.ToString();
		GetScript<UILabel>("PGM_counter").text = m_majin.Counter.ToString();
		GetScript<UILabel>("Lab_Attack/Lab_score").text = m_majin.Power.ToString();

		GetScript<UISprite>("PGM_icon_tribe").spriteName = m_majin.AssetRaceName;
		GetScript<UISprite>("PGM_dev_majin").spriteName = m_majin.AssetModelName;
		GetScript<UILabel>("PGM_aim_text").text = m_majin.AimText;
		GetScript<UISprite>("Typeicon").spriteName = m_majin.AssetFormName;
		GetScript<UILabel>("PGM_form_text").text = m_majin.FormText;

		// The loop starts at 1, so it adds Cost - 1 copies of the Ether sprite to the grid: none
		// for cost 1, three for cost 4.
		for (int i = 1; i < m_majin.Cost; i++)
		{
			InstantiatePrefab(GetScript<UIGrid>("Lab_Ether/Grid").gameObject, GetScript<UISprite>("Ether").gameObject);
		}
		// Asks the grid to lay out the copies that were just added.
		GetScript<UIGrid>("Lab_Ether/Grid").repositionNow = true;

		UpdateListPartsStatus();
		UpdateListSkill();

		//攻撃範囲
		foreach (var pos in m_majin.AttackRange)
		{
			// Each cell sits on a 24-unit grid, and the row is negated so rows run downward:
			// column 2, row 1 lands at (48, -24).
			GameObject obj = InstantiatePrefab(RootAttackArea, "MajinDetails_ListItem_AttackArea");
			obj.transform.localPosition = new Vector3(pos.column * 24, -pos.row * 24, 0);
		}
		GetScript<UILabel>("PGM_max_range").text = m_majin.AttackMaxRange.ToString();
		GetScript<UILabel>("Lab_shoujun/Lab_score").text = m_majin.Aim.ToString();

		//ダイアグラム
		GetScript<DiagramGenerater>("DiagramParam").SetParam(m_majin.DiagramParam);

		// An Elements value of 6 shows the "none" marker. ElementsList index 0 is never read here.
		GetScript<Transform>("00_none").gameObject.SetActive(m_majin.Elements == 6);	//無
		SetElementsParam("Lab_01_Moku", m_majin.ElementsList[1]);						//木
		SetElementsParam("Lab_02_Ka", m_majin.ElementsList[2]);							//火
		SetElementsParam("Lab_03_Do", m_majin.ElementsList[3]);							//土
		SetElementsParam("Lab_04_Kin", m_majin.ElementsList[4]);						//金
		SetElementsParam("Lab_05_Sui", m_majin.ElementsList[5]);						//水

		//モデル表示
		GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(m_majin, "BOOKCAPTURE", false, false, () =>
		{
			// Runs when the model has loaded; the render itself waits for LateUpdate.
			m_bRender = true;

			//パーティクルを消しておく
			ParticleSystem[] ps = GetScript<MajinModelCtrl>("PartsCtrl").gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var item in ps)
			{
				item.gameObject.SetActive(false);
			}

			//キャプチャ位置へ移動
			GetScript<Transform>("MajinModel").transform.localPosition = Vector3.zero;
			GetScript<Transform>("MajinModel").transform.localScale = Vector3.one;

			MajinSettingData setting = MajinSettingManager.GetSettingDataFromFamilyCN(m_majin.MstFamily.CN);
			if (setting != null)
			{
				GetScript<Transform>("MajinModel").transform.localPosition = setting.CapturePosition;
				GetScript<Transform>("MajinModel").transform.localScale = setting.CaptureScale;
			}
		});

		EventDelegate.Add(GetScript<UIButton>("Btn_majin_more").onClick, new EventDelegate.Callback(DidTapMajinInfo));
		EventDelegate.Add(GetScript<UIButton>("Btn_rock").onClick, new EventDelegate.Callback(DidTapCustodyON));
		EventDelegate.Add(GetScript<UIButton>("Btn_rock_off").onClick, new EventDelegate.Callback(DidTapCustodyOFF));

		// The lock button sits at y 279 while the majin is in custody and at y 500 otherwise.
		if (m_majin.Custody)
		{
			GetScript<UIButton>("Btn_rock").transform.localPosition = new Vector3(-233, 279, 0);
		}
		else
		{
			GetScript<UIButton>("Btn_rock").transform.localPosition = new Vector3(-233, 500, 0);
		}
		// A junk ID of 0 means nothing is equipped, so the icon is hidden.
		if (m_majin.EquipJunkID == 0)
		{
			GetScript<UITexture>("PGM_junk_icon").gameObject.SetActive(false);
		}
		else
		{
			JunkData junk = BRARIVELApp.InventoryData.GetJunkDataFromID(m_majin.EquipJunkID);
			if (junk != null)
			{
				AssetBundleManager.GetAsset(junk.AssetIconPath + junk.AssetIconName, (UnityEngine.Object asset, bool isError) =>
				{
					// Unity's overloaded null check catches a page destroyed before the asset
					// arrives; in that case the result is ignored, and a load error also leaves
					// the texture unchanged.
					if (this == null)
					{
						return;
					}

					if (isError)
					{
						return;
					}

					UITexture texture = (asset as GameObject).GetComponent<UITexture>();
					GetScript<UITexture>("PGM_junk_icon").mainTexture = texture.mainTexture;
				}, true);
				// The text is cleared right away and does not wait for the icon to load.
				GetScript<UILabel>("PGM_junk_text").text = string.Empty;
			}
		}

		GetScript<UILabel>("PGM_chg_limit").text = string.Format(Localization.Get("SYS_CHG_LIMIT"), m_majin.ChgLimit.ToString());

		//配布中
		GetScript<UIButton>("PGM_event").gameObject.SetActive(BRARIVEL.Net.NetworkManager.ResponseCache.ACTV.IsOpenDropBonus(m_majin.CN));
		EventDelegate.Add(GetScript<UIButton>("PGM_event").onClick, new EventDelegate.Callback(DidTapEvent));

		TutorialController.UpdatePoint("MAJINDETAILS_VIEW_PAGE01");
	}

	void DidTapEvent()
	{
		PopupEventAbilityDetails popup = PopupManager.Create<PopupEventAbilityDetails>("PopupEventAbilityDetails");
		popup.Init(m_majin, () =>
		{
		});
	}

	void LateUpdate()
	{
		if (!m_bRender)
		{
			return;
		}
		m_bRender = false;

		GetScript<MajinDetails_ModelView_RenderCameraPause>("BookCamera").IsRender = true;
	}

	/// <summary>
	/// Shows at most one level sprite by threshold: 50 shows 01, 150 shows 02 and 250 shows 03.
	/// Exactly 100 still shows 01, exactly 200 shows 02, and 0 or less shows none.
	/// </summary>
	void SetElementsParam(string label, int param)
	{
		GetScript<UILabel>(label).text = param.ToString();

		GetScript<UISprite>(label + "_set/01").gameObject.SetActive(false);
		GetScript<UISprite>(label + "_set/02").gameObject.SetActive(false);
		GetScript<UISprite>(label + "_set/03").gameObject.SetActive(false);

		if (param > 200)
		{
			GetScript<UISprite>(label + "_set/03").gameObject.SetActive(true);
		}
		else if (param > 100)
		{
			GetScript<UISprite>(label + "_set/02").gameObject.SetActive(true);
		}
		else if (param > 0)
		{
			GetScript<UISprite>(label + "_set/01").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Maps body parts to PartsRoot slots by type. Biped skips slot 3, four-legged uses slots 0 to
	/// 2, and winged fills 0 to 4. Any other type creates no monitors.
	/// </summary>
	void UpdateListPartsStatus()
	{
		RemoveItems<MajinDetails_ListItem_Status>();

		switch (m_majin.Type)
		{
			case GameDefine.EMajinType.eBiped:
			CreatePartsMoniter(0, GameDefine.EMajinPart.eLeftArm);
			CreatePartsMoniter(1, GameDefine.EMajinPart.eRightArm);
			CreatePartsMoniter(2, GameDefine.EMajinPart.eBody);
			CreatePartsMoniter(4, GameDefine.EMajinPart.eLeg);
			break;

			case GameDefine.EMajinType.e4Legged:
			CreatePartsMoniter(0, GameDefine.EMajinPart.eFrontFoot);
			CreatePartsMoniter(1, GameDefine.EMajinPart.eHindFoot);
			CreatePartsMoniter(2, GameDefine.EMajinPart.eBody);
			break;

			case GameDefine.EMajinType.eWinged:
			CreatePartsMoniter(0, GameDefine.EMajinPart.eLeftArm);
			CreatePartsMoniter(1, GameDefine.EMajinPart.eRightArm);
			CreatePartsMoniter(2, GameDefine.EMajinPart.eBody);
			CreatePartsMoniter(3, GameDefine.EMajinPart.eWing);
			CreatePartsMoniter(4, GameDefine.EMajinPart.eLeg);
			break;
		}
	}

	void CreatePartsMoniter(int index, GameDefine.EMajinPart partsType)
	{
		// DemonPartsList is indexed by the part enum value plus one. A null part leaves that slot
		// empty.
		DemonPartsData parts = m_majin.DemonPartsList[(int)partsType + 1];
		if (parts == null)
		{
			return;
		}

		GameObject obj = InstantiatePrefab(PartsRoot[index], "MajinDetails_ListItem_Status");
		MajinDetails_ListItem_Status item = obj.GetComponent<MajinDetails_ListItem_Status>();
		// A tap plays the page sound, then asks the screen to turn the page and, once it has
		// turned, show this part's page.
		item.Init(parts, () =>
		{
			Sound_Manager.SE.PlaySE("307_page");
			MajinDetails_Screen.SharedInstance.UpdateView_NextPage(() =>
			{
				MajinDetails_Screen.SharedInstance.UpdateView_PageParts(parts);
			});
		});
	}

	/// <summary>
	/// Fills SkillRoot slots 0 to 2 with the first three parts that have a skill, in list order.
	/// index advances only when an item is created, so null parts and parts without a skill do not
	/// use up a slot.
	/// </summary>
	void UpdateListSkill()
	{
		int index = 0;
		foreach (var item in m_majin.DemonPartsList)
		{
			if (item == null)
			{
				continue;
			}
			if (item.DemonSkillData == null)
			{
				//スキルがない
				continue;
			}

			if (index >= 3)
			{
				break;
			}

			GameObject obj = InstantiatePrefab(SkillRoot[index], "MajinDetails_ListItem_Skill");
			MajinDetails_ListItem_Skill skill = obj.GetComponent<MajinDetails_ListItem_Skill>();
			skill.Init(item, (MajinDetails_ListItem_Skill skillItem) =>
			{
				// Each item opens a popup for the skill data of the item that was tapped.
				PopupSkill popup = PopupManager.Create<PopupSkill>("Popupskill");
				popup.Init(skillItem.DemonSkillData, () =>
				{
				});
			});
			index++;
		}
	}

	void DidTapMajinInfo()
	{
		MajinDetails_Screen.SharedInstance.UpdateView_PageMajin();
	}

	void DidTapCustodyON()
	{
		ReqCustody(true);
	}

	void DidTapCustodyOFF()
	{
		ReqCustody(false);
	}

	/// <summary>
	/// The local custody flag is updated to the negation of the argument before the request is
	/// built. CUSTODY is then read back from m_majin.Custody, so the request carries whatever state
	/// UpdateCustody leaves.
	/// </summary>
	void ReqCustody(bool isCustody)
	{
		m_majin.UpdateCustody(!isCustody);

		BRARIVEL.Net.ReqInventoryCustodyDemon request = new BRARIVEL.Net.ReqInventoryCustodyDemon();
		BRARIVEL.Net.Classes.Custody custody = new BRARIVEL.Net.Classes.Custody();
		custody.ID = m_majin.ID;
		custody.CUSTODY = (m_majin.Custody)? 1: 0;
		request.DEMON = new BRARIVEL.Net.Classes.Custody[]{custody};
		request.OnFinishEvent += (bool bError) =>
		{
			if (bError)
			{
				//エラー
				return;
			}

			//更新成功
		};
		BRARIVEL.Net.NetworkManager.ConnectBy(request);
	}
}
