/*
 * A dictionary list cell that fills its number, name, icon, frame and element sprites from either
 * a family or a book ID. The Family overload looks for the first demon of that family in the
 * player's library and loads its icon from an asset bundle. It also wires a tap that hands the
 * family back to the caller. The int overload reads majin info parameters and builds every sprite
 * name from formatted numbers. In both overloads an unowned entry shows only its number, a hidden
 * element and the base frame, and gets no tap handler.
 */
using UnityEngine;
using System;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;

public class MajinDictionaly_ListItem_Majin : UIBase 
{
	private BRARIVEL.Net.tm_majin_info_list m_majinInfo;

	private Action<Family> m_didTapItem;
	private Family m_family;

	public void Init(Family family, Action<Family> didTapItem = null)
	{
		m_family = family;
		m_didTapItem = didTapItem;
		
		GetScript<UILabel>("Lab_number").text = string.Format("No.{0}", m_family.CN);
		
		BRARIVEL.DemonData demon = null;
		// Walks the family's demons in master-data order and stops at the first one found in the
		// library; the level-1 DemonData built from it is only used to get asset names.
		foreach(var em in MasterDataManager.SharedInstance.Cache.DEMON.GetDemonListFromFamily(m_family.CN))
		{
			var inventoryDemonData = BRARIVELApp.LibraryData.GetDemonDataFromCN(em.CN);
			if(inventoryDemonData != null){
				demon = new BRARIVEL.DemonData(em.CN, 1);
				break;
			}
		}
		
		//--魔人が持っていない
		if(demon == null)
		{
			// No demon of this family is owned, so the name and icon are left unset and no click
			// handler is added.
			GetScript<UISprite>("element").gameObject.SetActive(false);
			GetScript<UISprite>("frame").spriteName = "icon_rarity_00";
            return;
		}
		GetScript<UILabel>("Lab_name").text = m_family.NAME;
		AssetBundleManager.GetAsset(demon.AssetIconPath+demon.AssetIconName, (UnityEngine.Object asset, bool isError) => 
		{
			// The asset arrives asynchronously, possibly after this item was destroyed by a page
			// change; Unity's overloaded == makes a destroyed component compare equal to null.
			if( this == null )
			{
				return;
			}
			
			if( isError )
			{
				return;
			}
			UITexture texture = (asset as GameObject).GetComponent<UITexture>();
			GetScript<UITexture>("icon").mainTexture = texture.mainTexture;
		}, true );
		
		GetScript<UISprite>("frame").spriteName = "icon_rarity_00";
		GetScript<UISprite>("element").spriteName = demon.AssetElementName;
		
        // The button is looked up by this GameObject's own name, so the prefab root is the
        // tappable element.
        EventDelegate.Add(GetScript<UIButton>(name).onClick, new EventDelegate.Callback(DidTapItem));
	}
	
	public void Init(int bookID)
	{
		// "d3" zero-pads to three digits, so book 7 shows "No.007".
		GetScript<UILabel>("Lab_number").text = string.Format("No.{0}", bookID.ToString("d3"));
		
		m_majinInfo = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_majin_info>().GetDataFromBookID(bookID);
		if (m_majinInfo == null)
		{
			//魔人を所有していない場合
            GetScript<UISprite>("element").gameObject.SetActive(false);
            GetScript<UISprite>("frame").spriteName = "icon_rarity_00";
            return;
		}
		//魔人を所有している場合
		GetScript<UILabel>("Lab_name").text = m_majinInfo.name;
		GetScript<UISprite>("icon").spriteName = string.Format("icon_majin_{0}", m_majinInfo.book_id.ToString("d3"));
		GetScript<UISprite>("frame").spriteName = string.Format("icon_rarity_{0}", m_majinInfo.rarity.ToString("d2"));
		// defend_attr counts from 1 while sprite names count from 0: defend_attr 3 gives
		// "icon_element_02".
		int ele = m_majinInfo.defend_attr-1;
		GetScript<UISprite>("element").spriteName = string.Format("icon_element_{0}", ele.ToString("d2"));
		GetScript<UISprite>("element").gameObject.SetActive(true);
        EventDelegate.Add(GetScript<UIButton>(name).onClick, new EventDelegate.Callback(DidTapItem));
	}

	void DidTapItem()
	{
		// Hands back the family stored by the Family overload of Init.
		if(m_didTapItem != null) m_didTapItem(m_family);
	}
}
