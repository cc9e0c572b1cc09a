/*
 * Material-picker popup for an evolution. Init must come first: it creates the owned-item list,
 * hooks close, select and details, and disables the select button. AddListOwn then wraps owned
 * demons and parts, and each AddListUse adds one slot scroll view that is handed that list.
 * Tapping an entry shows its details panel and recomputes everything in UpdateDisp: selection
 * flags, scroll views, the exchange grid and the select button. Select opens a confirmation popup
 * whose Yes returns the chosen items and closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;

public class MajinEvolutionTree_Popup_MaterialSelect : UIBase {

	CommonIcon m_icon;
	
	List<EvolutionItemData> m_evolutionItemList;
	System.Action<EvolutionItemData[]> m_didTapSelect;
	
	public bool IsEvolutionButton {
		set {
			GetScript<UIButton>("PGM_select_button").isEnabled = value;
		}
	}
	
	public void Init(System.Action<EvolutionItemData[]> didTapSelect = null) {
		m_didTapSelect = didTapSelect;
		
		m_evolutionItemList = new List<EvolutionItemData>();
		
		
		// UpdateInfo later fetches these two roots as UIBase and looks up labels beneath them, so
		// the component has to be added here.
		GetScript<Transform>("lab_set_parts").gameObject.AddComponent<UIBase>();
		GetScript<Transform>("lab_set_zentai").gameObject.AddComponent<UIBase>();

		EventDelegate.Add(GetScript<UIButton>("PGM_close_button").onClick, DidTapClose);
		EventDelegate.Add(GetScript<UIButton>("PGM_select_button").onClick, DidTapSelect);
		EventDelegate.Add(GetScript<UIButton>("PGM_details_button").onClick, DidTapDetails);
		
		// Stays disabled until every slot has a selection.
		IsEvolutionButton = false;
	}
	

	public void AddListUse(int cn) {
		MajinEvolutionTree_ScrollView_MaterialSelect selectScrollView = InstantiatePrefab(GetScript<UIGrid>("haiti__scrollview_selectsozai_set").gameObject, "MajinEvolutionTree_ScrollView_MaterialSelect").GetComponent<MajinEvolutionTree_ScrollView_MaterialSelect>();
		// cn names the part this slot needs, and taps inside the slot come back to DidTapListItem.
		selectScrollView.Init(cn, m_evolutionItemList, DidTapListItem);
		
		GetScript<UIGrid>("haiti__scrollview_selectsozai_set").repositionNow = true;
	}
	
	public void AddListOwn(object data) {
		m_evolutionItemList.Add(new EvolutionItemData(data));
	}

	public void UpdateList() {

	}

	void DidTapListItem(MajinEvolutionTree_ListItem_MaterialSelect item) {
		UpdateInfo(item.EvolutionItemData);
		UpdateDisp();
	}

	void UpdateDisp() {
		foreach(EvolutionItemData item in m_evolutionItemList) {
			// Matched by reference against each slot's SelectItem.
			item.IsSelect = IsSelectEvolutionItem(item);
		}
		
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect item in transform.GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
			item.UpdateDisp();
		}
		
		UpdateScrollViewExchange();

		// Until the evolution tutorial is cleared, the button keeps whatever state it already has
		// and does not follow the selections.
		if(TutorialController.IsClear(BRARIVEL.TutorialDefine.MajinEvolution) == false) {
			return;
		}
		
		// With no slot views at all, IsSelectAll returns true and the button is enabled.
		IsEvolutionButton = IsSelectAll();
	}
	
	EvolutionItemData m_pickupItem;
	void UpdateInfo(EvolutionItemData item) {

		GetScript<Transform>("PGM_tips").gameObject.SetActive(false);
		GetScript<Transform>("PGM_data_root").gameObject.SetActive(true);
		
		m_pickupItem = item;
		
		UIBase parts = GetScript<UIBase>("lab_set_parts");
		UIBase zentai = GetScript<UIBase>("lab_set_zentai");
		
		// One shared icon is created on the first pick and redrawn for every later pick.
		if(m_icon == null) {
			m_icon = CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"));
		}
		
		if(item.IsDemonPartsData == true) {
			parts.gameObject.SetActive(true);
			zentai.gameObject.SetActive(false);
			parts.GetScript<UILabel>("PGM_name").text = item.DemonPartsData.Name;
			parts.GetScript<UILabel>("PGM_rarity").text = item.DemonPartsData.RarityText;
			parts.GetScript<UILabel>("PGM_parts").text = item.DemonPartsData.PartsTypeName;
			
			m_icon.UpdateDisp(item.DemonPartsData);
			
		} else if(item.IsDemonData == true) {
			parts.gameObject.SetActive(false);
			zentai.gameObject.SetActive(true);
			zentai.GetScript<UILabel>("PGM_name").text = item.DemonData.Name;
			zentai.GetScript<UILabel>("PGM_level").text = item.DemonData.LevelText;
			zentai.GetScript<UILabel>("PGM_rarity").text = item.DemonData.RarityText;
			
			m_icon.UpdateDisp(item.DemonData);
		}
	}
	
	void UpdateScrollViewExchange() {
		// Drops the previous exchange rows before rebuilding them, since this runs after every
		// tap.
		RemoveItems<CommonItemNum_ListItem>();

		InventoryCountList exchangeItemList = new InventoryCountList();
		InventoryCountList exchangeMaterialList = new InventoryCountList();
		
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect item in transform.GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
			if(item.SelectItem == null) {
				continue;
			}
			
			// Reads only the family, rarity and category of the part this slot requires; the
			// arguments 1 and 40 are fixed.
			DemonPartsData partsData = new DemonPartsData(item.DemonPartsCN, 1, 40);
			int family = partsData.Family;
			int rarity = partsData.Rarity;
			int category = partsData.Category;
		
			EvolutionItemData evolutionItemData = item.SelectItem;
			// Only whole demons contribute, so a selected lone part adds nothing to the grid.
			if(evolutionItemData.IsDemonData == true) {
				DemonData demonData = evolutionItemData.DemonData;
					
				foreach(DemonPartsData itemData in demonData.DemonPartsList) {
					if(itemData == null) {
						continue;
					}
					// The part that meets the requirement is skipped, and every other non-null
					// part of the demon contributes its VEND entries. A demon with three parts,
					// one of them matching, adds the items and materials of the other two.
					if(itemData.Family == family && itemData.Rarity == rarity && itemData.Category == category) {
						continue;
					}

					var evolveData = MasterDataManager.SharedInstance.Cache.VEND.GetListDataFromCN(itemData.EvolveCN);
					
					if(evolveData == null) {
						continue;
					}
					
					if(evolveData.ITEM != null) {
						foreach(MstVend.Item vendItem in evolveData.ITEM) {
							exchangeItemList.AddItem(vendItem.CN, vendItem.COUNT);
						}
					}
					
					if(evolveData.MATERIAL != null) {
						foreach(MstVend.Material vendItem in evolveData.MATERIAL) {
							exchangeMaterialList.AddItem(vendItem.CN, vendItem.COUNT);
						}
					}
				}
			
			}
		}

		foreach(InventoryCountData item in exchangeItemList.List) {
			CommonItemNum_ListItem listItem = InstantiatePrefab(GetScript<UIGrid>("PGM_exchange_grid").gameObject, "CommonItemNum_ListItem2").GetComponent<CommonItemNum_ListItem>();
			// The ItemData gets 1, and the list's count is passed separately for display.
			listItem.Init(new ItemData(item.CN, 1), item.Count);
		}
		
		foreach(InventoryCountData item in exchangeMaterialList.List) {
			CommonItemNum_ListItem listItem = InstantiatePrefab(GetScript<UIGrid>("PGM_exchange_grid").gameObject, "CommonItemNum_ListItem2").GetComponent<CommonItemNum_ListItem>();
			listItem.Init(new MaterialData(item.CN), item.Count);
		}

		GetScript<UIGrid>("PGM_exchange_grid").repositionNow = true;
	}
	
	bool IsSelectEvolutionItem(EvolutionItemData item) {
		// Only the same EvolutionItemData instance counts as selected.
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect selectScrollView in GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
			if(selectScrollView.SelectItem == item) {
				return true;
			}
		}
		return false;
	}
	
	void DidTapClose() {
		Destroy(this.gameObject);
	}
	
	void DidTapSelect() {
		MajinEvolutionTree_Popup_Confirmation popup = InstantiatePrefab(this.gameObject, "MajinEvolutionTree_Popup_Confirmation").GetComponent<MajinEvolutionTree_Popup_Confirmation>();
		// The Yes callback reads the selections when it fires, not now. No does nothing here, and
		// the confirmation popup destroys itself either way.
		popup.Init(MajinEvolutionTree_View.SharedInstance.BaseDemonPartsData, MajinEvolutionTree_View.SharedInstance.EvolutionDemonPartsData, BRARIVELApp.InventoryData.Yen, MajinEvolutionTree_View.SharedInstance.EvolutionDemonPartsData.EvolvePriceYen, () => {
			if(m_didTapSelect != null) {
				m_didTapSelect(GetEvolutionItemList());
			}
			Destroy(this.gameObject);
		}, () => {});
		
		// Each filled slot's item goes to the popup so that it can build its warnings.
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect selectScrollView in GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
			if(selectScrollView.SelectItem == null) {
				continue;
			}
			popup.AddList(selectScrollView.SelectItem);
		}
		TutorialController.UpdatePoint("MAJIN_EVOLUTION_TAP");
	}
	
	void DidTapDetails() {
		if(m_pickupItem == null) {
			return;
		}
		
		if(m_pickupItem.IsDemonData == true) {
			MajinDetails_Screen.Open(m_pickupItem.DemonData, () => {
				// Only a demon that is in custody once the details screen closes is removed from
				// every slot holding it, followed by a full refresh.
				if(m_pickupItem.DemonData.Custody == false) {
					return;
				}
				foreach(MajinEvolutionTree_ScrollView_MaterialSelect selectScrollView in GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
					if(selectScrollView.SelectItem == m_pickupItem) {
						selectScrollView.SelectItem = null;
					}
				}	
				UpdateDisp();
			});
		} else if(m_pickupItem.IsDemonPartsData == true) {
			// Parts get no close callback, so nothing is refreshed.
			MajinDetails_Screen.Open(m_pickupItem.DemonPartsData, null);
		}
	}
	
	EvolutionItemData[] GetEvolutionItemList() {
		List<EvolutionItemData> evolutionItemDataList = new List<EvolutionItemData>();
		
		// The order follows GetComponentsInChildren, and empty slots are skipped, so the array can
		// be shorter than the number of slots.
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect selectScrollView in GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
			if(selectScrollView.SelectItem == null) {
				continue;
			}
			evolutionItemDataList.Add(selectScrollView.SelectItem);
		}

		return evolutionItemDataList.ToArray();
	}
	
	bool IsSelectAll() {
		foreach(MajinEvolutionTree_ScrollView_MaterialSelect selectScrollView in GetComponentsInChildren<MajinEvolutionTree_ScrollView_MaterialSelect>()) {
			// A single empty slot is enough to return false.
			if(selectScrollView.SelectItem == null) {
				return false;
			}
		}
		
		return true;
	}
}
