/*
 * A three-button popup that shows an optional message and runs the caller's yes, no or close
 * action before destroying itself. Yes and no play the tap sound, and the back button plays the
 * cancel sound.
 */
using UnityEngine;
using System;

/// <summary>
/// マルチプレイ救援依頼ポップアップ
/// </summary>
public class PopupMultiplayRelief : UIBase
{
	private System.Action m_didTapYes;				//!< OKボタン押下時のアクション
	private System.Action m_didTapNo;				//!< Noボタン押下時のアクション
	private System.Action m_didTapClose;			//!< Close押下時のアクション

	public void Init(string msg, System.Action didTapYes, System.Action didTapNo, System.Action didTapClose)
	{
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		m_didTapClose = didTapClose;

		// A null message leaves the label's prefab text in place.
		if(msg != null)
		{
			this.GetScript<UILabel>("Label_01").text = msg;
		}

		EventDelegate.Add( this.GetScript<UIButton>("Btn_01").onClick, DidTapYes );
		EventDelegate.Add( this.GetScript<UIButton>("Btn_02").onClick, DidTapNo );
		EventDelegate.Add( this.GetScript<UIButton>("Btn_back").onClick, DidTapClose );
	}

	private void PopupClose()
	{
		Destroy( gameObject );
	}

	private void DidTapYes()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP );
		
		// Any of the three callbacks may be null, and the popup closes either way.
		if( m_didTapYes != null ) 
		{ 
			m_didTapYes(); 
		}
		PopupClose();
	}

	private void DidTapNo()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP );
		
		if( m_didTapNo != null ) 
		{ 
			m_didTapNo(); 
		}
		PopupClose();
	}
	
	/// <summary>
	/// Closeボタンが押された
	/// </summary>
	private void DidTapClose()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL  );
		
		if( m_didTapClose != null ) 
		{ 
			m_didTapClose(); 
		}
		PopupClose();
	}
}
