/*
 * A text-entry popup that rolls back disallowed characters while the user types. It checks the
 * finished text against three word filters before passing it to the caller. m_bName holds the last
 * accepted input so DidChange can undo an edit. The yes button checks and returns the label text,
 * not the input field. Either button runs its callback and then closes the popup, but a failed
 * check leaves it open.
 */
using System;
using BRARIVEL;
using BRARIVEL.Net.Master;
using UnityEngine;

public class PopupInput : UIBase
{
	/// <summary>
	/// Starts equal to the default text and changes only on an accepted edit or an emptied submit.
	/// </summary>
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
		// The checks run in order: half-width, built-in NG words, then the master-data NG word
		// cache. The first match shows an error popup and returns with this popup still open.
		if(BRARIVEL.NgWord.IsHankaku(this.GetScript<UILabel>("PGM_label").text))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("SYS_ERR_NGWORD_HANKAKU"), delegate() {} );
			return;
		}

		if(BRARIVEL.NgWord.IsNgWord(this.GetScript<UILabel>("PGM_label").text))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("SYS_ERR_NGWORD_NAME"), delegate() {} );
			return;
		}
		
		if(MasterDataManager.SharedInstance.Cache.NGWORD.IsNgword(this.GetScript<UILabel>("PGM_label").text))
		{
			PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("SYS_ERR_NGWORD_NAME"), delegate() {} );
			return;
		}
		
		if(m_didTapYes != null)
			m_didTapYes(this.GetScript<UILabel>("PGM_label").text);
		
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
		// An empty submission restores the default text in both the rollback value and the label.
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
			// Writing back the previous accepted value undoes the rejected keystroke.
			this.GetScript<UIInput>("PGM_input").value = m_bName;
			return;
		}
		m_bName = this.GetScript<UIInput>("PGM_input").value;
	}
}
