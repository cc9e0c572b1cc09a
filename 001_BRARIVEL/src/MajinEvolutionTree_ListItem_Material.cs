/*
 * A material slot in the evolution tree. Init shows the part's icon and short name and passes taps
 * on the select button to the callback. IsNoting and UpdateDisp switch between the info body and
 * the empty-slot panel, and IsSelect is only a stored flag that freezes those panels.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;

public class MajinEvolutionTree_ListItem_Material : UIBase {

	bool bNoting = false;
	bool bSelect = false;
	
	public BRARIVEL.Net.tm_item_info_list ItemInfo {
		get { return null; }
	}
	
	public bool IsSelect {
		get { return bSelect; } 
		set {
			bSelect = value;
		}
	}
	
	public bool IsNoting {
		get { return bNoting; } 
		set {
			bNoting = value;
			GetScript<Transform>("PGM_root_info_noting").gameObject.SetActive(value);
		}
	}
	
	public bool IsTapItem {
		set {
			GetScript<UIButton>("PGM_select_button").isEnabled = value;
		}
	}
	
	Majin m_majin;
	public Majin MaterialMajin {
		get { return m_majin; }
		set {
			m_majin = value;
		}
	}
	
	System.Action<MajinEvolutionTree_ListItem_Material> m_didTapItem;
	DemonPartsData m_data;
	public void Init(DemonPartsData data, System.Action<MajinEvolutionTree_ListItem_Material> didTapItem = null) {
		m_data = data;
		m_didTapItem = didTapItem;
	
		// Called before CreateIcon so that an icon from an earlier Init is cleared first.
		RemoveItems<CommonIcon>();
		CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), m_data);
		GetScript<UILabel>("PGM_item_name").text = m_data.ShortName;
		
		EventDelegate.Add(GetScript<UIButton>("PGM_select_button").onClick, DidTapItem);
		
		IsSelect = false;
	}
	

	public void UpdateDisp() {
		// While selected, the panels stay as they were, although the IsNoting setter still applies
		// its own change.
		if(IsSelect == true) {
			return;
		}
	
		if(IsNoting == true) {
			GetScript<Transform>("PGM_root_info_body").gameObject.SetActive(false);
			GetScript<Transform>("PGM_root_info_noting").gameObject.SetActive(true);
		} else {
			GetScript<Transform>("PGM_root_info_body").gameObject.SetActive(true);
			GetScript<Transform>("PGM_root_info_noting").gameObject.SetActive(false);			
		}
	}
	
	void DidTapItem() {
		if(m_didTapItem != null) {
			m_didTapItem(this);
		}
	}
}
