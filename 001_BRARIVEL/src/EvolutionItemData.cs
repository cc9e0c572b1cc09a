/*
 * Wraps one evolution material of unknown type and answers questions about it by exact
 * runtime-type checks. The Is… properties compare GetType() with DemonData, DemonPartsData, Majin
 * or ItemData, so a subclass never matches, and the typed getters cast with as, giving null on a
 * mismatch. IsCanUsed decides whether the material fits a required part, and MajinData resolves a
 * Majin either directly or through an item. The material popup rewrites IsSelect on each refresh.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;

public class EvolutionItemData {

	public bool IsSelect = false;

	object m_data;
	public EvolutionItemData(object data) {
		m_data = data;
	}
	
	public object EvolutionMaterial {
		get {
			return m_data;
		}
	}
	
	public bool IsDemonData {
		get {
			return (m_data.GetType() == typeof(DemonData));
		}
	}
	
	public DemonData DemonData {
		get {
			return m_data as DemonData;
		}	
	}
	
	public bool IsDemonPartsData {
		get {
			return (m_data.GetType() == typeof(DemonPartsData));
		}
	}
	
	public DemonPartsData DemonPartsData {
		get {
			return m_data as DemonPartsData;
		}	
	}
	
	public bool IsMajin {
		get {
			return (EvolutionMaterial.GetType() == typeof(Majin));
		}
	}
	
	public bool IsParts {
		get {
			return (EvolutionMaterial.GetType() == typeof(ItemData));
		}
	}
	
	public bool IsCanUsed(int cn) {
		// The arguments 1 and 40 are fixed; this object is only read for the required family,
		// rarity and category of cn.
		DemonPartsData partsData = new DemonPartsData(cn, 1, 40);
		int family			= partsData.Family;
		int rarity			= partsData.Rarity;
		int category		= partsData.Category;
	
		if(EvolutionMaterial.GetType() == typeof(DemonPartsData)) {
			DemonPartsData itemData = EvolutionMaterial as DemonPartsData;
			if(itemData.Family != family || itemData.Rarity != rarity || itemData.Category != category) {
				return false;
			}
			return true;
		} else if(EvolutionMaterial.GetType() == typeof(DemonData)) {
			DemonData demonData = EvolutionMaterial as DemonData;
			
			// A demon qualifies if any one of its non-null parts matches all three values, while a
			// lone part must match them itself.
			foreach(DemonPartsData itemData in demonData.DemonPartsList) {
				if(itemData == null) {
					continue;
				}
				if(itemData.Family != family || itemData.Rarity != rarity || itemData.Category != category) {
					continue;
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	public Majin MajinData {
		get {
			if(this.IsMajin == true) {
				return EvolutionMaterial as Majin;
			}	else if(this.IsParts == true) {
			    ItemData item = EvolutionMaterial as ItemData;
			    return Majin.GetMajinDataByTmp(item.ItemInfo.item_value0);
			}
			return null;
		}
	}
}
