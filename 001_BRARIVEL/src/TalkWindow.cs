/*
 * Displays a speaker name and message in the window that matches the chosen text-window type. It
 * also tracks whether the window is waiting for a tap to continue.
 */
using UnityEngine;
using System;
using BRARIVEL;


public class TalkWindow : UIBase
{
	const string csCODE_NEWLINE 	= @"<br>";//改ページコード

	public CommonTalkLab m_labName = null;
	public CommonTalkLab[] m_labTalk = null;
	
	public Adv2.AdvTextWindow[] m_textWindowArray = null;

	bool m_bMessageWait = false;
	System.Action m_didTap = null;
	string[] m_rubi = null;
	string m_name_rubi = null;
	string m_text = null;
	string m_name = null;
	int m_nameType = -1;
	
	public bool IsMessageWait
	{
		get{return m_bMessageWait;}
		set{
			m_bMessageWait = value;
			// Waiting enables the tap area and shows the advance sprite, and clearing the flag
			// hides and disables both.
			GetScript<UIButton>("Anchors_left").isEnabled = m_bMessageWait;
			GetScript<UISprite>("sprite_okuri").gameObject.SetActive(m_bMessageWait);
		}
	}

	void Awake()
	{
		IsMessageWait = false;
	}

	void Start()
	{
		EventDelegate.Add(GetScript<UIButton>("Anchors_left").onClick, DidTap );
	}

	public void UpdateMessage(string name, string text, Adv2.ETextWindowType type = Adv2.ETextWindowType.eTalk)
	{
		for(int i=0;i<m_textWindowArray.Length;++i)
		{
			m_textWindowArray[i].gameObject.SetActive(i == (int)type);
		}

		var window = m_textWindowArray[(int)type];
		// The talk text is cleared every time, but the name is set again only when it or the window changes.
		window.ClearTalk();

		// name must not be null. Comparing against the last name and window type means the name
		// label is not set again for consecutive lines from the same speaker.
		if( !name.Equals(m_name) || m_nameType != (int)type )
		{
			m_name = name;
			m_nameType = (int)type;
			window.SetName(m_name,string.Empty);
		}

		string[] lines = TalkTextMake(text);
		int typeCount = 0;

		// Lines go round-robin to the three talk labels, and empty lines past the third are
		// skipped. For A, B, C, an empty line and D: A, B and C fill labels 0 to 2, the empty
		// fourth line is dropped, and D goes back to label 0.
		for(int i=0;i<lines.Length;++i)
		{
			if( lines[i] == string.Empty && i > 2 ) continue;

			window.m_labTalk2[typeCount].SetTalkText(lines[i],true);

			typeCount++;
			if( typeCount >= 3 ) typeCount = 0;
		}
		
	}


	string[] TalkTextMake(string scr )
	{
		return scr.Split('\n');
	}

	void DidTap()
	{
		// A tap counts only while the window is waiting, and it then just clears the flag.
		if(IsMessageWait == false)
		{
			return;
		}
		IsMessageWait = false;
	}
	
}
