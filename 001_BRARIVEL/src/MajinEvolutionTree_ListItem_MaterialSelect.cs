/*
 * A selectable entry in the material picker that wraps one EvolutionItemData. Init fills in the
 * name, level and icon according to whether the item is a part or a whole demon, clears the
 * selected and used flags, and sends taps to the callback and then to the tutorial. Selection is
 * not kept in a field: IsSelect reads and writes the Checkmark sprite's active flag, and Update
 * clears it every frame for a demon in custody.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;

public class MajinEvolutionTree_ListItem_MaterialSelect : UIBase {

	public bool IsUsed;
	
	EvolutionItemData m_itemData;
	public EvolutionItemData EvolutionItemData { get { return m_itemData; } }
	
	CommonIcon m_icon;

	public bool IsSelect {
		get { return GetScript<UISprite>("Checkmark").gameObject.activeSelf;} 
		set {
			GetScript<UISprite>("Checkmark").gameObject.SetActive( value);
		}
	}
	
	public bool IsPickup {
		set {
			GetScript<UISprite>("Tapmark").gameObject.SetActive(value);
		}
	}
	
	public bool IsCustody {
		get {
			if(m_itemData.IsDemonData == true) {
				return m_itemData.DemonData.Custody;
			}
			return false;
		}
	}
	

	bool bDeckJoin;
	public bool IsDeckJoin {
		get { return bDeckJoin;}
		set {
			bDeckJoin = value;
			GetScript<UISprite>("acted").gameObject.SetActive(bDeckJoin);
		}
	}
	
	public bool IsTouch {
		set {
			// Targets the button found under this object's own name, the same one that Init hooks
			// for taps.
			GetScript<UIButton>(this.name).isEnabled = value;
		}
	}
	

	System.Action<MajinEvolutionTree_ListItem_MaterialSelect> m_didTapItem;
	public void Init(EvolutionItemData itemData, System.Action<MajinEvolutionTree_ListItem_MaterialSelect> didTapItem = null) {
		m_itemData = itemData;
		m_didTapItem = didTapItem;

		if(m_itemData.IsDemonPartsData == true) {
			DemonPartsData item = m_itemData.DemonPartsData;
			
			GetScript<UISprite>("PGM_custody").gameObject.SetActive(false);
			GetScript<UILabel>("Lab_name").text = item.ShortName;
			GetScript<UILabel>("Lab_Lv").gameObject.SetActive(false);
			
			// The icon is created once and reused, so later Init calls only refresh it through
			// UpdateDisp.
			if(m_icon == null) {
				m_icon = CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), item);
			}
			m_icon.UpdateDisp(item);
			
		} else if(m_itemData.IsDemonData == true) {
		
			DemonData item = m_itemData.DemonData;
			
			GetScript<UILabel>("Lab_name").text = item.ShortName;
			GetScript<UILabel>("Lab_Lv").text = item.LevelText;
			
			if(m_icon == null) {
				m_icon = CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), item);			
			}
			m_icon.UpdateDisp(item);
		}
		
		IsUsed = false;
		IsSelect = false;
		
		EventDelegate.Add(GetScript<UIButton>(this.name).onClick, DidTapItem);
	}
	
	void DidTapItem() {
		if(m_didTapItem != null) {
			m_didTapItem(this);
		}
		TutorialController.UpdatePoint("MAJIN_LIST_ITEM_TAP");
	}

	// Update
	// ----------------------------------------------
	void Update() {
		// Init must run first because m_itemData is read every frame; parts never pass this check.
		if(m_itemData.IsDemonData == true && m_itemData.DemonData.Custody == true) {
			IsSelect = false;
		}
	}
}
