/*
 * A single node of the evolution tree. Init stores the part and its grid cell, places the node at
 * that cell, fills in the name, loads the icon asynchronously and wires the select button to the
 * tap callback. The other setters switch child markers on the prefab (current, unknown, bad
 * select, pickup).
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL;


public class MajinEvolutionTree_ListItem : UIBase {

	// UI
	// -----------------------------------
	public bool IsCurrent {
		set {
			GetScript<UISprite>("PGM_current").gameObject.SetActive(value);
		}
	}
	bool isUnknown = false;
	public bool IsUnknown {
		get { return isUnknown; }
		set {
			isUnknown = value;
			// The icon and the unknown placeholder exclude each other, so exactly one of them is
			// active.
			GetScript<Transform>("PGM_icon").gameObject.SetActive(!value);
			GetScript<Transform>("PGM_unknown").gameObject.SetActive(value);
		}
	}
	
	bool isBadSelect = false;
	public bool IsBadSelect {
		get { return isBadSelect; }
		set {
			isBadSelect = value;
			GetScript<Transform>("PGM_bad_select").gameObject.SetActive(value);
		}
	}
	
	public bool IsPickup {
		set {
			GetScript<Transform>("PGM_pickup").gameObject.SetActive(value);
		}
	}
	

	// Data
	// -----------------------------------
	DemonPartsData m_data;
	public DemonPartsData DemonPartsData { get { return m_data; } }
	public int GridX { get; private set; }
	public int GridY { get; private set; }
	

	// 初期化
	// -----------------------------------
	public void Init(DemonPartsData data, int _gridX, int _gridY, System.Action<MajinEvolutionTree_ListItem> didTap) {
		m_data = data;
		m_didTap = didTap;
		GridX = _gridX;
		GridY = _gridY;
		// Grid values become the local position directly, with no scaling.
		transform.localPosition = new Vector3(GridX, GridY, 0.0f);
		
		// Names longer than 7 characters are cut to the first 6 plus an ellipsis, still 7
		// characters: a 10-character name shows its first 6 and "…".
		GetScript<UILabel>("PGM_name").text = (data.PartsName.Length > 7) ? data.PartsName.Remove(6) + "…" : data.PartsName;
		
		AssetBundleManager.GetAsset(m_data.AssetIconPath + m_data.AssetModelName, (Object asset, bool isError) => {
			// Unity's overloaded null check is true once this component is destroyed, so an asset
			// that arrives late is ignored.
			if(this == null) return;
			if(isError) return;
			UITexture tex = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("PGM_icon").mainTexture = tex.mainTexture;
		}, true);
		
		EventDelegate.Add(GetScript<UIButton>("PGM_select_button").onClick, DidTapItem);
	}
	
	System.Action<MajinEvolutionTree_ListItem> m_didTap = null;
	void DidTapItem() {
		if (m_didTap != null) {
			m_didTap(this);
		}
	}
}
