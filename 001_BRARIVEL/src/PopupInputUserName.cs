/*
 * A user name popup that checks the entered name locally, sends it to the server, and closes only
 * when the request reports success. Editing works as in the generic input popup: DidChange rolls
 * back any edit with a disallowed character to m_bName, and an empty submit restores the default
 * text. Input is locked while the request runs, so no other taps reach the UI.
 */
using System;
using System.Collections;
using BRARIVEL;
using BRARIVEL.Net.Master;
using UnityEngine;

public class PopupInputUserName : UIBase
{
	private string		m_bName;		//!< 最終入力文字
	private string		m_inputText;	//!< 入力文字
	private Action<string> m_didTapYes;
	private Action		m_didTapNo;
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="defaultText">初期入力文字</param>
	/// <param name="didTapYes">決定ボタン押下時のアクション</param>
	/// <param name="didTapNo">いいえボタン押下時のアクション</param>
	public void Init(string defaultText, Action<string> didTapYes, Action didTapNo)
	{
		m_inputText = defaultText;
		m_didTapYes = didTapYes;
		m_didTapNo  = didTapNo;
		
		m_bName = m_inputText;
		GetScript<UILabel>("PGM_label").text = m_inputText;
		
		EventDelegate.Add(GetScript<UIInput>("PGM_input").onSubmit, DidSubmit );
		EventDelegate.Add(GetScript<UIInput>("PGM_input").onChange, DidChange );

		EventDelegate.Add(GetScript<UIButton>("PGM_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("PGM_no").onClick, DidTapNo);
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	private void PopupClose()
	{
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// はいボタン押下時アクション
	/// </summary>
	private void DidTapYes()
	{
		var alais = this.GetScript<UILabel>("PGM_label").text;

		if (String.IsNullOrEmpty(alais))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("HOME_PLAYER_NOT_INPUT_ALIAS"), delegate() {} );
			return ;
		}
		// The name passes only when no character lies in the 0x20–0x7F range. A single such
		// character, for example "A", shows the HOME_PLAYER_INPUT_ZENKAKU message and keeps the
		// popup open.
		var isHankaku = true;
		foreach ( var buff in alais )
		{
			// Each character is tested alone: it is appended to an empty string and the whole
			// one-character string is matched.
			if ( System.Text.RegularExpressions.Regex.IsMatch( buff + "", @"^[\x20-\x7F]+$" ) )
			{
				isHankaku = false;
				break;
			}
		}

		if ( !isHankaku )
		{
			PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("HOME_PLAYER_INPUT_ZENKAKU"), delegate() {} );
			return ;
		}
		StartCoroutine(UpdateName(alais));
	}
	/// <summary>
	/// ユーザーネーム変更
	/// </summary>
	private IEnumerator UpdateName(string name) 
	{
		LockInputManager.SharedInstance.IsLock = true;
		
		var coroutine = APIHelper.ReqUserNameUpdate(name);
		yield return StartCoroutine(coroutine);
		
		// Input is unlocked before the result check, so a failed request does not leave it locked.
		LockInputManager.SharedInstance.IsLock = false;
		
		// The request coroutine's last yielded value is read as a bool. False leaves the popup
		// open without calling the callback.
		if (!(bool)coroutine.Current)
		{
			yield break;
		}

		if (m_didTapYes != null)
			m_didTapYes(name);
		
		PopupClose();
	}
	
	/// <summary>
	/// いいえボタン押下時アクション
	/// </summary>
	private void DidTapNo()
	{
		if (m_didTapNo != null)
			m_didTapNo();
		
		PopupClose();
	}
	
	/// <summary>
	/// 入力確定時
	/// </summary>
	private void DidSubmit()
	{
		if (String.IsNullOrEmpty(this.GetScript<UIInput>("PGM_input").value))
		{
			m_bName = m_inputText;
			this.GetScript<UILabel>("PGM_label").text = m_inputText;
		}
	}
	
	/// <summary>
	/// 入力時
	/// </summary>
	private void DidChange()
	{
		if(BRARIVEL.NgWord.IsNgChar(this.GetScript<UIInput>("PGM_input").value))
		{
			this.GetScript<UIInput>("PGM_input").value = m_bName;
			return;
		}
		m_bName = this.GetScript<UIInput>("PGM_input").value;
	}
}
