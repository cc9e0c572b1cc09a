/*
 * Sets up one inventory row: frame sprite, name, and an item texture that takes the place of the
 * BG sprite. A tap passes this row to the caller's callback. SetCategoryColor copies a colour from
 * the owning view's sample sprites, chosen by data type and Kind.
 */
using System;
using UnityEngine;

public class PlayerInfo_Item_Listitem : UIBase
{
	public BRARIVEL.ItemData item = null;
	public BRARIVEL.ItemData ItemData { get { return item; } }

	private Action<PlayerInfo_Item_Listitem> m_didTap;
	public void Init(BRARIVEL.ItemData i, Action<PlayerInfo_Item_Listitem> didTap = null)
	{
		item = i;
		GetScript<UISprite>("Background").spriteName = i.AssetFrameName;
		GetScript<UILabel>("Label").text = i.Name;

		// アイテムの画像を張る
		UITexture texture = GetScript<UISprite>("BG").gameObject.AddComponent<UITexture>();
		texture.height = (int)GetScript<UISprite>("BG").localSize.y;
		texture.width = (int)GetScript<UISprite>("BG").localSize.x;
		texture.depth = GetScript<UISprite>("BG").depth;
		TextureGetter.GetItemTexture(i, texture);
		GetScript<UISprite>("BG").spriteName = String.Empty;
		GetScript<UISprite>("BG").enabled = false;

		m_didTap = didTap;

		// ボタンイベント登録
		EventDelegate.Set(GetScript<UIButton>(name).onClick, DidTap);
	}

	public void SetCategoryColor(PlayerInfo_Item_View piv)
	{
		var itemData = item;
		var material = item as BRARIVEL.MaterialData;
		var junk = item as BRARIVEL.JunkData;
		// Checks run in order: MaterialData always gets color_02 whatever its Kind, JunkData gets
		// color_01 only with Kind 1, any type with Kind 2 or 3 gets color_03 or color_04, and
		// anything else keeps its colour; JunkData with Kind 2 therefore gets color_03.
		if(material != null)
		{
			GetScript<UISprite>("name_base").color = piv.GetScript<UISprite>("color_02").color;
		}
		else if(junk != null && itemData.Kind == 1)
		{
			GetScript<UISprite>("name_base").color = piv.GetScript<UISprite>("color_01").color;
		}
		else if(itemData != null && itemData.Kind == 2)
		{
			GetScript<UISprite>("name_base").color = piv.GetScript<UISprite>("color_03").color;
		}
		else if(itemData != null && itemData.Kind == 3)
		{
			GetScript<UISprite>("name_base").color = piv.GetScript<UISprite>("color_04").color;
		}
	}

	private void DidTap()
	{
		if(m_didTap != null)
		{
			m_didTap(this);
		}
	}
}
