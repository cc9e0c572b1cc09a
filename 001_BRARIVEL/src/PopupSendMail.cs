/*
 * Lets the player write a letter to a friend and send it to the server. Init fills in the
 * addressee and the starting texts, then wires the buttons and the input-change handlers. The
 * change handlers roll back any edit that NgWord rejects. DidTapSend checks that both fields are
 * filled before sending. The popup closes only after a successful send or when the close button is
 * tapped.
 */
using BRARIVEL;
using BRARIVEL.Net;
using static BRARIVEL.Net.ResFriend;
using System;
using UnityEngine;

public class PopupSendMail : UIBase
{
	/// <summary>
	/// Last accepted title, starting as Init's title; it is written back into the input when an
	/// edit is rejected.
	/// </summary>
	private string m_bTitle;

	private string m_bText;

	/// <summary>
	/// Friend the letter is addressed to; its NAME is shown and its ID becomes the request's
	/// USER_ID.
	/// </summary>
	private BRARIVEL.Net.ResFriend.Friend m_info;

	private Action<BRARIVEL.Net.ResFriend.Friend> m_didTapSend;

	private Action m_didTapClose;

	public void Init(BRARIVEL.Net.ResFriend.Friend info, string title, string text, Action<BRARIVEL.Net.ResFriend.Friend> didTapSend = null, Action didTapClose = null)
	{
		this.m_info = info;
		this.m_didTapSend = didTapSend;
		this.m_didTapClose = didTapClose;
		this.m_bTitle = title;
		this.m_bText = text;
		base.GetScript<UILabel>("PGM_addressee").text = this.m_info.NAME;
		base.GetScript<UILabel>("PGM_title").text = title;
		base.GetScript<UILabel>("PGM_text").text = text;
		EventDelegate.Add(base.GetScript<UIButton>("PGM_send").onClick, new EventDelegate.Callback(this.DidTapSend));
		EventDelegate.Add(base.GetScript<UIButton>("PGM_close").onClick, new EventDelegate.Callback(this.DidTapClose));
		EventDelegate.Add(base.GetScript<UIInput>("PGM_input_title").onChange, new EventDelegate.Callback(this.DidChangeTitle));
		EventDelegate.Add(base.GetScript<UIInput>("PGM_input_text").onChange, new EventDelegate.Callback(this.DidChangeText));
	}

	private void PopupClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DidTapSend()
	{
		// An empty title or body shows a localized error in an OK popup and leaves this popup open
		// without sending anything.
		if (string.IsNullOrEmpty(base.GetScript<UIInput>("PGM_input_title").value))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_SEND_MAIL_TITLE_NULL"), delegate
			{
			}, true);
			return;
		}
		if (string.IsNullOrEmpty(base.GetScript<UIInput>("PGM_input_text").value))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_SEND_MAIL_TEXT_NULL"), delegate
			{
			}, true);
			return;
		}
		ReqLetterSend reqLetterSend = new ReqLetterSend();
		reqLetterSend.USER_ID = this.m_info.ID;
		reqLetterSend.TITLE = base.GetScript<UIInput>("PGM_input_title").value;
		reqLetterSend.TEXT = base.GetScript<UIInput>("PGM_input_text").value;
		// On error the handler returns early, so the popup stays open for another try. On success
		// the send callback receives the friend and the popup closes.
		reqLetterSend.OnFinishEvent += delegate(bool bError)
		{
			if (bError)
			{
				return;
			}
			if (this.m_didTapSend != null)
			{
				this.m_didTapSend(this.m_info);
			}
			this.PopupClose();
		};
		NetworkManager.ConnectBy(reqLetterSend);
	}

	private void DidTapClose()
	{
		if (this.m_didTapClose != null)
		{
			this.m_didTapClose();
		}
		this.PopupClose();
	}

	private void DidChangeTitle()
	{
		// When NgWord.IsNgChar flags the new value, the input is reset to the last accepted title;
		// otherwise the new value becomes the accepted one.
		if (NgWord.IsNgChar(base.GetScript<UIInput>("PGM_input_title").value))
		{
			base.GetScript<UIInput>("PGM_input_title").value = this.m_bTitle;
			return;
		}
		this.m_bTitle = base.GetScript<UIInput>("PGM_input_title").value;
	}

	private void DidChangeText()
	{
		if (NgWord.IsNgChar(base.GetScript<UIInput>("PGM_input_text").value))
		{
			base.GetScript<UIInput>("PGM_input_text").value = this.m_bText;
			return;
		}
		this.m_bText = base.GetScript<UIInput>("PGM_input_text").value;
	}
}
