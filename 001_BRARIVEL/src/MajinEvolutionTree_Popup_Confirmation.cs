/*
 * Confirmation popup for an evolution. Init shows the two part icons, the target's name and the
 * money figures, and hooks Yes and No. AddList is called once per chosen material: it adds an
 * entry to the grid and, for whole demons, ORs warning bits into bWarning. Update rebuilds the
 * warning text from those bits every frame. Either button runs its callback and then destroys the
 * popup.
 */
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;

public class MajinEvolutionTree_Popup_Confirmation : UIBase {

    private System.Action m_didTapYes;
	private System.Action m_didTapNo;
	
	public void Init(DemonPartsData data0, DemonPartsData data1, int money0, int money1, System.Action didTapYes, System.Action didTapNo) {
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		
		AssetBundleManager.GetAsset(data0.AssetIconPath + data0.AssetModelName, (Object asset, bool isError) => {
			if(this == null) return;
			if(isError) return;
			UITexture tex = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("PGM_parts_icon00").mainTexture = tex.mainTexture;
		}, true);
		
		AssetBundleManager.GetAsset(data1.AssetIconPath + data1.AssetModelName, (Object asset, bool isError) => {
			if(this == null) return;
			if(isError) return;
			UITexture tex = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("PGM_parts_icon01").mainTexture = tex.mainTexture;
		}, true);
		
		GetScript<UILabel>("PGM_parts_name01").text = data1.PartsName;
		
		GetScript<UILabel>("PGM_00_count").text = money1.ToString();
		GetScript<UILabel>("PGM_01_count00").text = money0.ToString();
		// Money left after paying: with 5000 owned and a cost of 1200 it shows 3800, and nothing
		// stops the figure from going negative.
		GetScript<UILabel>("PGM_01_count01").text = (money0 - money1).ToString();

		EventDelegate.Add(GetScript<UIButton>("PGM_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("PGM_no").onClick, DidTapNo);
	}
	
	/// <summary>
	/// Bit flags: 0 is rarity of at least 300, 1 is evolved, 2 is limit broken, 3 is level above 1,
	/// and 12 is set for any demon. Bits are only ever added and never cleared.
	/// </summary>
	int bWarning = 0;
	void Update () {
		if(bWarning != 0) {
			string text = string.Empty;
			
			// Lines are written in the order 12, 0, 3, 2, 1 rather than bit order. A level-5 demon
			// of rarity 200 sets 0x1008 and shows the material line, then the level line.
			if((bWarning &  (1 << 12)) != 0) {
				text += Localization.Get("MAJIN_WARNING_MATERIAL") + "\n";
			}
			
			if((bWarning &  (1 << 0)) != 0) {
				text += Localization.Get("MAJIN_WARNING_RARITY_R") + "\n";
			}
			
			if((bWarning &  (1 << 3)) != 0) {
				text += Localization.Get("MAJIN_WARNING_LEVEL") + "\n";
			}
			
			if((bWarning &  (1 << 2)) != 0) {
				text += Localization.Get("MAJIN_WARNING_LIMITBREAK") + "\n";
			}
			
			if((bWarning &  (1 << 1)) != 0) {
				text += Localization.Get("MAJIN_WARNING_EVOLUTION") + "\n";
			}

			GetScript<UILabel>("PGM_warning").gameObject.SetActive(true);
			GetScript<UILabel>("PGM_warning").text = text;
			
		} else {
			GetScript<UILabel>("PGM_warning").gameObject.SetActive(false);
		}
	}
	
	public void AddList(EvolutionItemData item) {
		MajinEvolutionTree_ListItem_MaterialSelect listItem = InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "MajinEvolutionTree_ListItem_MaterialSelect").GetComponent<MajinEvolutionTree_ListItem_MaterialSelect>();
		listItem.Init(item);		
		GetScript<UIGrid>("Grid").repositionNow = true;
		
		// Parts add an entry but set no warning bits.
		if(item.IsDemonData == true) {
			DemonData data = item.DemonData;
			
			if(data.Rarity >= 300) {
				bWarning |= (1 << 0);
			}
			
			if(data.IsEvolution == true) {
				bWarning |= (1 << 1);
			}

			if(data.IsLimitBreak == true) {
				bWarning |= (1 << 2);
			}
			

			if(data.Level > 1) {
				bWarning |= (1 << 3);
			}
			
			bWarning |= (1 << 12);
		}
	}
	
	void DidTapYes() {
		TutorialController.UpdatePoint("POPUP_TAP");
	
		if(m_didTapYes != null) {
			m_didTapYes();
		}
		Destroy(this.gameObject);
	}
	
	void DidTapNo() {
		if(m_didTapNo != null) {
			m_didTapNo();
		}
		Destroy(this.gameObject);
	}
}
