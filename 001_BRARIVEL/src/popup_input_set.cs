/*
 * Drives one input popup whose panels cover name, one-word message, room ID and chat. Each Set
 * method switches the panels, stores the yes and no callbacks and binds both buttons. The text
 * panels also register an onChange check that reverts a rejected edit to the last accepted value.
 * On yes, the active panel's text goes to Input, the yes callback runs, and the popup is destroyed
 * only for non-empty input with the delete flag set; no always destroys it.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class popup_input_set : UIBase
{
	/// <summary>
	/// Defaults to true; SetMultiplayRoomID leaves it unchanged, so a room ID popup keeps whatever
	/// value was last set.
	/// </summary>
	private bool m_deleteFlag = true;
	private string m_messageString;
	private string m_oneWordString;
	private string m_nameString;
	private string m_input;
	private Action<popup_input_set> m_didTapYes;
	private Action<popup_input_set> m_didTapNo;

	/// <summary>
	/// The yes callback runs before the destroy check, so setting this to false inside the callback
	/// keeps the popup open.
	/// </summary>
	public bool DeleteFlag
	{
		set
		{
			this.m_deleteFlag = value;
		}
	}
    
	public string Input
	{
		get
		{
			return this.m_input;
		}
	}

	public void SetOneWord(Action<popup_input_set> didTapYes = null, Action<popup_input_set> didTapNo = null, bool deleteFlag = true)
	{
		this.GetScript<Transform>("name_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("hitokoto_in_set").gameObject.SetActive(true);
		this.GetScript<Transform>("ID_set").gameObject.SetActive(false);
		this.GetScript<Transform>("chat_in_set").gameObject.SetActive(false);
		
		this.GetScript<UIInput>("Lab_hitokotoin_set").value = BRARIVELApp.UserData.OneWord;
		
		this.m_didTapYes = didTapYes;
		this.m_didTapNo = didTapNo;
		this.m_deleteFlag = deleteFlag;
		
		EventDelegate.Set(this.GetScript<UIButton>("btn_no").onClick, new EventDelegate.Callback(this.DidTapNo));
		EventDelegate.Set(this.GetScript<UIButton>("btn_yes").onClick, new EventDelegate.Callback(this.DidTapYes));
		EventDelegate.Add(this.GetScript<UIInput>("Lab_hitokotoin_set").onChange, new EventDelegate.Callback(this.OnChangeForOneWord));

		// Snapshot of the starting text, the value that a rejected edit is reverted to.
		this.m_oneWordString = this.GetScript<UIInput>("Lab_hitokotoin_set").value;
	}

	public static int CountChar(string s, char c){
		// Counts c by how much the string shrinks when every c is removed: "a\nb\nc" has length 5,
		// or 3 without newlines, giving 2.
		return s.Length - s.Replace (c.ToString (), "").Length;
	}

	private void OnChangeForOneWord()
	{
		string text = this.GetScript<UIInput>("Lab_hitokotoin_set").value;
		// 改行が２つ以上はダメ
		if (CountChar (text, '\n') > 1) {
			this.GetScript<UIInput> ("Lab_hitokotoin_set").value = this.m_oneWordString;
			return;
		}
		
		this.m_oneWordString = text;
	}

	public void SetAlias(Action<popup_input_set> didTapYes = null, Action<popup_input_set> didTapNo = null, bool deleteFlag = true)
	{
		this.GetScript<Transform>("Lab_namein_set_in").gameObject.SetActive(true);
		this.GetScript<Transform>("Lab_namein_set").gameObject.SetActive(false);
		this.GetScript<Transform>("hitokoto_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("ID_set").gameObject.SetActive(false);
		this.GetScript<Transform>("chat_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("name_in_set/Lab_namein_set_in").Find("Label").GetComponent<UILabel>().text = BRARIVELApp.UserData.Name;
		
		this.m_didTapYes = didTapYes;
		this.m_didTapNo = didTapNo;
		this.m_deleteFlag = deleteFlag;
        
		EventDelegate.Set(this.GetScript<UIButton>("btn_no").onClick, new EventDelegate.Callback(this.DidTapNo));
		EventDelegate.Set(this.GetScript<UIButton>("btn_yes").onClick, new EventDelegate.Callback(this.DidTapYes));
		EventDelegate.Add(this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").onChange, new EventDelegate.Callback(this.OnChanged));
		
		// The input's value after setup becomes the fallback for an edit that NgWord.IsNgWord
		// rejects.
		this.m_nameString = this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").value;
	}

	private void OnChanged()
	{
		// A rejected value is replaced by the last accepted name; otherwise it becomes the new
		// fallback.
		if (NgWord.IsNgWord(this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").value, false))
		{
			this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").value = this.m_nameString;
		}
		else
		{
			this.m_nameString = this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").value;
		}
	}

	public void SetMultiplayRoomID(Action<popup_input_set> didTapYes = null, Action<popup_input_set> didTapNo = null, bool bPvP = false)
	{
		this.GetScript<Transform>("name_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("hitokoto_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("ID_set").gameObject.SetActive(true);
		this.GetScript<Transform>("chat_in_set").gameObject.SetActive(false);
		
		this.m_didTapYes = didTapYes;
		this.m_didTapNo = didTapNo;
		
		EventDelegate.Set(this.GetScript<UIButton>("btn_no").onClick, new EventDelegate.Callback(this.DidTapNo));
		EventDelegate.Set(this.GetScript<UIButton>("btn_yes").onClick, new EventDelegate.Callback(this.DidTapYes));

		Transform transform = this.GetScript<Transform>("ID_set/Lab_set");

		if (transform != null)
		{
			transform = transform.FindChild("Lab_01");
			if (transform != null)
			{
				UILabel component = transform.GetComponent<UILabel>();
				if (component != null)
				{
					// Looks up PVP_ROOM_INPUT_ID when bPvP is set and ROOM_INPUT_ID otherwise; a
					// missing Lab_set or Lab_01 leaves the label as it is.
					component.text = Localization.Get(((!bPvP) ? string.Empty : "PVP_") + "ROOM_INPUT_ID");
				}
			}
		}
	}

	public void SetMultiplayChat(string prevText, Action<popup_input_set> didTapYes = null, Action<popup_input_set> didTapNo = null, bool deleteFlag = true)
	{
		this.GetScript<Transform>("name_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("hitokoto_in_set").gameObject.SetActive(false);
		this.GetScript<Transform>("ID_set").gameObject.SetActive(false);
		this.GetScript<Transform>("chat_in_set").gameObject.SetActive(true);
		
		this.GetScript<UIInput>("Lab_namein_set").value = prevText;
		
		this.m_didTapYes = didTapYes;
		this.m_didTapNo = didTapNo;
		this.m_deleteFlag = deleteFlag;
		
		EventDelegate.Set(this.GetScript<UIButton>("btn_no").onClick, new EventDelegate.Callback(this.DidTapNo));
		EventDelegate.Set(this.GetScript<UIButton>("btn_yes").onClick, new EventDelegate.Callback(this.DidTapYes));
		EventDelegate.Add(this.GetScript<UIInput>("Lab_namein_set").onChange, new EventDelegate.Callback(this.OnChangedMessage));

		this.m_messageString = this.GetScript<UIInput>("Lab_namein_set").value;
	}

	private void OnChangedMessage()
	{
		// Rejects text that IsNgChar flags or that is longer than 14 characters, and restores the
		// last accepted message.
		if (NgWord.IsNgChar(this.GetScript<UIInput>("Lab_namein_set").value) || this.GetScript<UIInput>("Lab_namein_set").value.Length > 14)
		{
			this.GetScript<UIInput>("Lab_namein_set").value = this.m_messageString;
		}
		else
		{
			this.m_messageString = this.GetScript<UIInput>("Lab_namein_set").value;
		}
	}

	private void DidTapYes()
	{
		bool flag = false;

		// Panels are tested in the order name, ID, chat, with the one-word field as the fallback,
		// so the first active panel supplies Input.
		if (this.GetScript<Transform>("name_in_set").gameObject.GetActive())
		{
			this.m_input = this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").value;
			flag = !string.IsNullOrEmpty(this.GetScript<UIInput>("name_in_set/Lab_namein_set_in").value);
		}
		
		else if (this.GetScript<Transform>("ID_set").gameObject.GetActive())
		{
			this.m_input = this.GetScript<UIInput>("UIInput_ID").value;
			flag = !string.IsNullOrEmpty(this.GetScript<UIInput>("UIInput_ID").value);
		}
		
		else if (this.GetScript<Transform>("chat_in_set").gameObject.GetActive())
		{
			this.m_input = this.GetScript<UIInput>("Lab_namein_set").value;
			flag = !string.IsNullOrEmpty(this.GetScript<UIInput>("Lab_namein_set").value);
		}
		
		else
		{
			this.m_input = this.GetScript<UIInput>("Lab_hitokotoin_set").value;
			flag = !string.IsNullOrEmpty(this.GetScript<UIInput>("Lab_hitokotoin_set").value);
		}
		// Input is set before the callback runs, so the handler can read it through Input.
		if (this.m_didTapYes != null)
		{
			this.m_didTapYes(this);
		}
		// Empty input keeps the popup open regardless of the delete flag.
		if (flag && this.m_deleteFlag)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void DidTapNo()
	{
		if (this.m_didTapNo != null)
		{
			this.m_didTapNo(this);
		}
		// Unlike yes, no closes the popup even when the delete flag is false.
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
