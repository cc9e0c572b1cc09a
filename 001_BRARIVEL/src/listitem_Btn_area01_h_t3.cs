/*
 * A line list item that remembers a location number and a tap callback, shows the name through
 * CommonTalkLab and shows a quest-count badge that is hidden at zero.
 */
using UnityEngine;
using System;

public class listitem_Btn_area01_h_t3 : UIBase {

	private int m_locationCN;
	public int LocationCN { get { return m_locationCN; } }

	private Action<listitem_Btn_area01_h_t3> m_didTap;

	public void Init(int spotId, int rosenType, string name, Action<listitem_Btn_area01_h_t3> didTap, bool isTeito, bool toggleOn = false)
	{
		m_locationCN = spotId;
		m_didTap = didTap;

		var labStageName = GetScript<CommonTalkLab>("Lab_stagename");
		labStageName.Init();

		labStageName.SetTalkText(name, true);

		int talkCnt = labStageName.GetTalkTextCount();
		int fonmSize = labStageName.m_labMainTalk.fontSize;
		int fontAllSize = fonmSize * talkCnt;

		// Init re-enables the button and replaces its click handlers with DidTap.
		GetComponent<UIButton>().isEnabled = true;
		EventDelegate.Set(GetComponent<UIButton>().onClick, DidTap);
		{
			int questCount = MissionInfo.GetQuestCount(m_locationCN);
			
			if(questCount == 0)
			{
				GetScript<UILabel>("new_icon/Lab_num").gameObject.SetActive(false);
			}
			else
			{
				GetScript<UILabel>("new_icon/Lab_num").gameObject.SetActive(true);
				GetScript<UILabel>("new_icon/Lab_num").text = questCount.ToString();
			}
		}
	}

	// 選択情報をセットする
	private void DidTap()
	{
		// A tap on an item whose toggle is already on is ignored, so reselecting does not fire the
		// callback.
		if(GetScript<UIToggle>(name).value)
		{ return ; }

		if(m_didTap != null) { m_didTap(this); }
	}
}
