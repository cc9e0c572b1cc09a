/*
 * A tab button for a gacha entry. Init caches the toggle and binds the button to DidTap, which
 * plays a tap sound and passes this tab to the optional callback. SetRank shows exactly one
 * RankRoot entry and makes its sprite the toggle's active sprite.
 */
using UnityEngine;
using System;

public class Gacha_ListItem_TopButton : UIBase
{
	
	public GameObject[] RankRoot;
	
	int m_index;
	Action<Gacha_ListItem_TopButton> m_didTap;
	UIToggle m_toggle;
	
	public string TypeName
	{
		get { return GetScript<UILabel>("Label").text; }
		set { GetScript<UILabel>("Label").text = value; }
	}

	public void Init(int index, Action<Gacha_ListItem_TopButton> didTap = null)
	{
		m_didTap = didTap;

		m_toggle = GetScript<UIToggle>(name);

		EventDelegate.Add(GetScript<UIButton>(name).onClick, DidTap);
	}
	
	public void SetRank(int rank)
	{
		for(int i = 0; i < RankRoot.Length; i++)
		{
			RankRoot[i].SetActive(i == rank);
		}
		// rank must be a valid index into RankRoot, and Init must run first so that m_toggle is
		// set.
		m_toggle.activeSprite = RankRoot[rank].GetComponent<UISprite>();
	}
	
	public void SetToggle(bool state)
	{
		m_toggle.value = state;
	}

	public void DidTap()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		if(m_didTap != null) m_didTap(this);
	}
}
