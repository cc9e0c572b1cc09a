/*
 * One row of the gacha result list. Init removes any previous icon, builds a new one for the given
 * DemonData, shows its short name and binds the row's button. A tap plays a sound and hands this
 * row to the optional callback.
 */
using UnityEngine;
using System;
using BRARIVEL;

public class Gacha_ListItem_ResultList : UIBase
{
	
	Majin m_majin;
	Action<Gacha_ListItem_ResultList> m_didTap;
	
	
	public bool IsNew
	{
		set { GetScript<UISprite>("new").gameObject.SetActive(value); }
	}

	public void Init(DemonData data, Action<Gacha_ListItem_ResultList> didTap = null)
	{
		m_didTap = didTap;

		RemoveItems<CommonIcon>();
		CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), data);

	 	GetScript<UILabel>("Lab_name").text		= data.ShortName;
	
		EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTap);
	}

	void DidTap()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false,0f);
		if(m_didTap != null) m_didTap(this);
	}

}
