/*
 * A shared icon widget for demons, demon parts, weapons, items, junk, materials, shop sell entries
 * and rewards. CreateIcon instantiates a cached prefab under a parent, turns on the Custody and
 * New flags, and hands any data to Init, which stores it and picks an UpdateDisp overload by exact
 * runtime type. A bitmask in m_flag switches whole root objects on and off through UpdateDispFlag.
 * Icon textures load asynchronously from asset bundles. LateUpdate re-applies the custody mark and
 * darkening every frame from the stored data.
 */
using UnityEngine;
using BRARIVEL;

public class CommonIcon : UIBase
{
	//=========================================================================
	// Public

	public enum DispFlag
	{
		/// <summary>
		/// Each value is a single bit so flags combine with OR; for example, Name | Level = 0x05
		/// shows the name and level roots.
		/// </summary>
		Name		= 0x01,
		Cost		= 0x02,
		Level		= 0x04,
		DeckJoin	= 0x08,
		JunkEquip	= 0x10,
		New			= 0x20,
		Custody		= 0x40,
		Break		= 0x80,
		Black		= 0x100,
		FirstBonus	= 0x200,
	};

	public static CommonIcon CreateIcon(Transform parent, object data = null)
	{
		// The prefab is loaded once and kept in the static m_cacheIcon for all later icons.
		if (m_cacheIcon == null) m_cacheIcon = Resources.Load("Icon/CommonIcon");

		var gobj = Instantiate(m_cacheIcon) as GameObject;
		// The local transform is captured first because assigning transform.parent keeps the world
		// pose and changes local values; restoring it keeps the prefab's local layout under the
		// new parent.
		var pos = gobj.transform.localPosition;
		var rot = gobj.transform.localRotation;
		var scl = gobj.transform.localScale;

		gobj.transform.parent = parent;
		gobj.transform.localPosition = pos;
		gobj.transform.localRotation = rot;
		gobj.transform.localScale = scl;

		var icon = gobj.GetComponent<CommonIcon>();
		// New icons start with m_flag = 0x60 (Custody | New) until a caller replaces the mask.
		icon.DispFlagON(DispFlag.Custody);
		icon.DispFlagON(DispFlag.New);
		// Without data the icon keeps the prefab's look until Init is called.
		if (data != null) icon.Init(data);
		return icon;
	}

	public void Init(object data)
	{
		m_data = data;
		UpdateDisp();
	}

	/// <summary>
	/// Replaces the whole mask rather than merging; each root is active exactly when its bit is
	/// set.
	/// </summary>
	public void UpdateDispFlag(int flag)
	{
		m_flag = flag;
		GetScript<UnityEngine.Transform>("PGM_root_name").gameObject.SetActive(IsDispFlag(DispFlag.Name));
		GetScript<UnityEngine.Transform>("PGM_root_cost").gameObject.SetActive(IsDispFlag(DispFlag.Cost));
		GetScript<UnityEngine.Transform>("PGM_root_level").gameObject.SetActive(IsDispFlag(DispFlag.Level));
		GetScript<UnityEngine.Transform>("PGM_root_deck_join").gameObject.SetActive(IsDispFlag(DispFlag.DeckJoin));
		GetScript<UnityEngine.Transform>("PGM_root_junk_equip").gameObject.SetActive(IsDispFlag(DispFlag.JunkEquip));
		GetScript<UnityEngine.Transform>("PGM_root_new").gameObject.SetActive(IsDispFlag(DispFlag.New));
		GetScript<UnityEngine.Transform>("PGM_root_custody").gameObject.SetActive(IsDispFlag(DispFlag.Custody));
		GetScript<UnityEngine.Transform>("PGM_root_break").gameObject.SetActive(IsDispFlag(DispFlag.Break));
		GetScript<UnityEngine.Transform>("PGM_root_black").gameObject.SetActive(IsDispFlag(DispFlag.Black));
		GetScript<UnityEngine.Transform>("PGM_first_bonus").gameObject.SetActive(IsDispFlag(DispFlag.FirstBonus));
	}

	public void DispFlagON(DispFlag flag)
	{
		// OR sets one bit: 0x60 with Name becomes 0x61.
		m_flag |= (int)flag;
		UpdateDispFlag(m_flag);
	}

	public void DispFlagOFF(DispFlag flag)
	{
		// AND with the complement clears one bit: 0x61 without New becomes 0x41.
		m_flag &= ~(int)flag;
		UpdateDispFlag(m_flag);
	}

	/// <summary>
	/// Moves four sub-elements by the same offset; repeated calls accumulate.
	/// </summary>
	public void OffsetPosition(Vector3 offset)
	{
		GetScript<UnityEngine.Transform>("PGM_demon_type").localPosition += offset;
		GetScript<UnityEngine.Transform>("PGM_junk_equip").localPosition += offset;
		GetScript<UnityEngine.Transform>("PGM_level").localPosition += offset;
		GetScript<UnityEngine.Transform>("PGM_weapon_rank").localPosition += offset;
	}

	//=========================================================================
	// Private

	private object m_data;
	private int m_flag;
	private bool m_bUpdateDisp;
	/// <summary>
	/// Set only by the DemonData overload and read every frame by LateUpdate.
	/// </summary>
	private bool m_bDeckJoin;

	public bool IsDispFlag(DispFlag flag)
	{
		return ((m_flag & (int)flag) != 0);
	}

	static Object m_cacheIcon;

	/// <summary>
	/// Types are compared exactly, so a subclass of these types matches no branch and the icon is
	/// left unchanged, as it is for null data.
	/// </summary>
	public void UpdateDisp()
	{
		if (m_data == null) return;
		else if (m_data.GetType() == typeof(DemonData)) UpdateDisp(m_data as DemonData);
		else if (m_data.GetType() == typeof(DemonPartsData)) UpdateDisp(m_data as DemonPartsData);
		else if (m_data.GetType() == typeof(WeaponData)) UpdateDisp(m_data as WeaponData);
		else if (m_data.GetType() == typeof(ItemData)) UpdateDisp(m_data as ItemData);
		else if (m_data.GetType() == typeof(JunkData)) UpdateDisp(m_data as JunkData);
		else if (m_data.GetType() == typeof(MaterialData)) UpdateDisp(m_data as MaterialData);
		else if (m_data.GetType() == typeof(ShopItemDataSell)) UpdateDisp(m_data as ShopItemDataSell);
		else if (m_data.GetType() == typeof(RewardData)) UpdateDisp(m_data as RewardData);
	}

	/// <summary>
	/// For demons, shows element and model sprites, shows the junk-equip mark when EquipJunkID is
	/// non-zero, and shows the event mark when a drop bonus is open for its CN.
	/// </summary>
	public void UpdateDisp(DemonData data)
	{
		GetScript<UILabel>("PGM_name").text = data.ShortName;
		GetScript<UILabel>("PGM_cost").text = data.Cost.ToString();
		GetScript<UILabel>("PGM_level").text = data.LevelText;
		LoadIcon(data.AssetIconPath, data.AssetIconName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(true);
		GetScript<UISprite>("PGM_element").spriteName = data.AssetElementName;
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(true);
		GetScript<UISprite>("PGM_demon_type").spriteName = data.AssetModelName;
		GetScript<UISprite>("PGM_junk_equip").gameObject.SetActive(data.EquipJunkID != 0);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(data.IsNew);

		// Deck membership is read from the response cache once here; LateUpdate uses this stored
		// value and does not query again.
		m_bDeckJoin = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(data);
		GetScript<UnityEngine.Transform>("PGM_root_event").gameObject.SetActive(true);
		GetScript<UnityEngine.Transform>("PGM_event").gameObject.SetActive(BRARIVEL.Net.NetworkManager.ResponseCache.ACTV.IsOpenDropBonus(data.CN));

	}
	/// <summary>
	/// Demon parts have no cost or level, so those labels are blanked and the parts sprite replaces
	/// element and type.
	/// </summary>
	public void UpdateDisp(DemonPartsData data)
	{
		GetScript<UILabel>("PGM_name").text = data.ShortName;
		GetScript<UILabel>("PGM_cost").text = string.Empty;
		GetScript<UILabel>("PGM_level").text = string.Empty;
		LoadIcon(data.AssetIconPath, data.AssetIconName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(true);
		GetScript<UISprite>("PGM_demon_parts").spriteName = data.AssetPartsName;
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(data.IsNew);
	}
	public void UpdateDisp(WeaponData data)
	{
		GetScript<UILabel>("PGM_name").text = data.Name;
		GetScript<UILabel>("PGM_cost").text = data.Cost.ToString();
		GetScript<UILabel>("PGM_level").text = data.LevelText;
		LoadIcon(data.AssetIconPath, data.AssetIconName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(true);
		GetScript<UISprite>("PGM_element").spriteName = data.AssetElementName;
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(false);
		// A level of 0 hides the rank sprite; any other level shows AssetLevelName.
		if (data.Lv == 0) GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		else
		{
			GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(true);
			GetScript<UISprite>("PGM_weapon_rank").spriteName = data.AssetLevelName;
		}
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(data.IsNew);
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		// The break mark follows IsRepairing.
		GetScript<UISprite>("PGM_break").gameObject.SetActive(data.IsRepairing);
	 }

	public void UpdateDisp(JunkData data)
	{
		GetScript<UILabel>("PGM_name").text = data.Name;
		GetScript<UILabel>("PGM_cost").text = string.Empty;
		GetScript<UILabel>("PGM_level").text = string.Empty;
		LoadIcon(data.AssetIconPath, data.AssetIconName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(data.IsNew);
	}
	public void UpdateDisp(MaterialData data)
	{
		GetScript<UILabel>("PGM_name").text = data.Name;
		GetScript<UILabel>("PGM_cost").text = string.Empty;
		GetScript<UILabel>("PGM_level").text = string.Empty;
		LoadIcon(data.AssetIconPath, data.AssetIconName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(true);
		GetScript<UISprite>("PGM_element").spriteName = data.AssetElementName;
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(data.IsNew);
	}
	public void UpdateDisp(ItemData data)
	{
		GetScript<UILabel>("PGM_name").text = data.Name;
		GetScript<UILabel>("PGM_cost").text = string.Empty;
		GetScript<UILabel>("PGM_level").text = string.Empty;
		LoadIcon(data.AssetIconPath, data.AssetIconName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		// Items never show the new mark, whatever the data holds.
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(false);
	}

	public void UpdateDisp(ShopItemDataSell data)
	{
		GetScript<UILabel>("PGM_name").text = data.Name;
		GetScript<UILabel>("PGM_cost").text = string.Empty;
		GetScript<UILabel>("PGM_level").text = string.Empty;
		LoadIcon(data.IconAssetPath, data.IconSpriteName);
		GetScript<UISprite>("PGM_frame").spriteName = data.AssetFrameName;
		GetScript<UISprite>("PGM_element").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		// The sell count is shown only when at least one is selected, and it has no "×" prefix,
		// unlike SetNumber.
		GetScript<UILabel>("PGM_itemsell_number").gameObject.SetActive(data.SelectedCount > 0);
		GetScript<UILabel>("PGM_itemsell_number").text = data.SelectedCount.ToString();
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(false);
	}

	public void UpdateDisp(RewardData rd)
	{
		GetScript<UILabel>("PGM_name").text = string.Empty;
		GetScript<UILabel>("PGM_cost").text = string.Empty;
		GetScript<UILabel>("PGM_level").text = string.Empty;
		// Bonus rewards take their icon from the fixed "Icon/Login/" path with an empty frame
		// sprite instead of the reward's own path and frame.
		if (!rd.NeedBonusIcon)
		{
			LoadIcon(rd.AssetIconPath, rd.AssetIconName);
			GetScript<UISprite>("PGM_frame").spriteName = rd.AssetFrameName;
		}
		else
		{
			LoadIcon("Icon/Login/", rd.AssetIconName);
			GetScript<UISprite>("PGM_frame").spriteName = string.Empty;
		} //hard coding
		GetScript<UISprite>("PGM_element").gameObject.SetActive(false);
		
		// Rewards reuse the demon-parts sprite slot for AssetPartsName.
		GetScript<UISprite>("PGM_demon_parts").gameObject.SetActive(true);
		GetScript<UISprite>("PGM_demon_parts").spriteName = rd.AssetPartsName;
		
		GetScript<UISprite>("PGM_demon_type").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_weapon_rank").gameObject.SetActive(false);
		GetScript<UILabel>("PGM_itemsell_number").gameObject.SetActive(false);
		GetScript<UnityEngine.Transform>("PGM_new").gameObject.SetActive(false);
	}
	/// <summary>
	/// Always shows the number label with a "×" prefix, so 3 becomes "×3", overwriting any count
	/// written by the ShopItemDataSell overload.
	/// </summary>
	public void SetNumber(int num)
	{
		GetScript<UILabel>("PGM_itemsell_number").gameObject.SetActive(true);
		GetScript<UILabel>("PGM_itemsell_number").text  = "×" + num.ToString();
	}

	/// <summary>
	/// Path and name are joined with no separator added, so the path carries its own trailing
	/// slash, as "Icon/Login/" does.
	/// </summary>
	private void LoadIcon(string path, string name)
	{
		AssetBundleManager.GetAsset(path + name, (Object asset, bool isError) =>
		{
			if (isError) return;

			//シーン遷移していないかどうかチェック
			if (this == null) return;

			// Only the texture of the loaded prefab's UITexture is copied into PGM_icon.
			var image = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("PGM_icon").mainTexture = image.mainTexture;
		}, true);
	}
	
	/// <summary>
	/// Runs every frame. A demon is darkened when it is in a deck or in custody, a weapon shows the
	/// custody mark when Custody is non-zero, and every other type hides that mark.
	/// </summary>
	private void LateUpdate()
	{
		if (m_data == null) return;
		if (m_data.GetType() == typeof(DemonData))
		{
			DemonData dataTmp = (DemonData)m_data;
			GetScript<UISprite>("PGM_custody").gameObject.SetActive(dataTmp.Custody);
			if (m_bDeckJoin) GetScript<UnityEngine.Transform>("PGM_black").gameObject.SetActive(true);
			else if (dataTmp.Custody) GetScript<UnityEngine.Transform>("PGM_black").gameObject.SetActive(true);
			else GetScript<UnityEngine.Transform>("PGM_black").gameObject.SetActive(false);
		}
		else if (m_data.GetType() == typeof(WeaponData))
		{
			WeaponData dataTmp = (WeaponData)m_data;
			GetScript<UISprite>("PGM_custody").gameObject.SetActive(dataTmp.Custody != 0);
		}
		else
		{
			GetScript<UISprite>("PGM_custody").gameObject.SetActive(false);
		}
	}
}
