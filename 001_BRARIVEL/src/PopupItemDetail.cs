/*
 * Fills an item detail popup from an ItemData: a name label sized to its text, the description, a
 * category text, the rarity frame and an icon texture, then wires the back button. The int
 * overload wraps a CN into an ItemData with count 1 and forwards to the main Init. The back button
 * only works after Init, since Init stores the callback and sets the click handler.
 */
using System;
using UnityEngine;
using BradeRel.Unity;
using BRARIVEL;

public class PopupItemDetail : UIBase
{
	Action<PopupItemDetail> m_didTap;

	public void Init(int cn, Action<PopupItemDetail> didTap = null, bool systemSentence = false)
	{
		Init(new ItemData(cn, 1), didTap, systemSentence);
	}

	public void Init(ItemData i, Action<PopupItemDetail> didTap = null, bool systemSentence = false)
	{
		GetScript<UILabel>("Lab_name").text = string.Empty;
		GetScript<UILabel>("Lab_name2").text = string.Empty;

        GetScript<Transform>("Lab_01_item_name").gameObject.SetActive (true);

        var item_lab = GetScript<CommonTalkLab>("Lab_01_item_name");
        item_lab.Init();
        item_lab.SetTalkText(i.NameWithRubi, true);

        // Width is font size times character count, and the label is shifted left by half of (font
        // size - 2) times count; e.g. size 20 and 5 characters give width 100 and x = -(18 * 5 /
        // 2.0) = -45.
        var textCount = item_lab.GetTalkTextCount();
        var talkFontSize = item_lab.m_labMainTalk.fontSize;
        var dim_x = talkFontSize * textCount;
        var dim_y = item_lab.m_labMainTalk.height;
        item_lab.m_labMainTalk.SetDimensions(dim_x, dim_y);

        var pos = item_lab.m_labMainTalk.transform.localPosition;
        pos.x = -((talkFontSize - 2) * textCount / 2.0f);
        item_lab.m_labMainTalk.transform.localPosition = pos;
		
		GetScript<UILabel>("Lab_date_02").text = i.Detail;

		string str = string.Empty;
		switch (i.CN)
		{
			// These CNs take their category name from cItemCategoryNames at index CN - 30001 (the
			// first of them), so that array must be longer than the largest CN listed less 30001.
			case 30001:
			case 30003:
			case 30004:
			case 30005:
				str = GameDefine.cItemCategoryNames[i.CN - GameDefine.ItemCN.Sephirah];
				break;
			default:
				str = GameDefine.cItemTypeNames[i.Kind];
				break;
		}
		GetScript<UILabel>("Lab_category").text = str;

		GetScript<UISprite>("item_rarity").spriteName = i.AssetFrameName;

		// Adds a UITexture on "item_set" with the icon sprite's size and depth, lets TextureGetter
		// load the image into it, then blanks the sprite so that only the texture shows.
		UITexture script_t = GetScript<Transform>("item_set").gameObject.AddComponent<UITexture>();
		script_t.height = (int)GetScript<UISprite>("item_icon").localSize.y;
		script_t.width = (int)GetScript<UISprite>("item_icon").localSize.x;
		script_t.depth = GetScript<UISprite>("item_icon").depth; 
		TextureGetter.GetItemTexture(i, script_t);
		GetScript<UISprite>("item_icon").spriteName = string.Empty;

		GetScript<Transform>("Lab_system").gameObject.SetActive(systemSentence);
		
		m_didTap = didTap;
		EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, DidTapClose);
	}

	void DidTapClose()
	{
		// The callback runs before Destroy, and Unity defers Destroy to the end of the frame, so
		// the callback can still read this popup.
		if (m_didTap != null)
			m_didTap(this);
		Destroy(gameObject);
		Sound_Manager.SE.PlaySE (ESEKind.eCANCEL, false, 0.0f);
	}
}
