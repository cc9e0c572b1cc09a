/*
 * A name notice popup with two layouts. The mail layout hides the coop label and shows the name.
 * The coop layout hides the mail label and appends a troop suffix to the name. Closing plays a
 * sound, runs the callback and destroys the popup.
 */
using System;
using UnityEngine;

public class PopupOKName : UIBase 
{
	private Action m_didTapOk;
	
	public void SetMailPopup(string name, Action didTapOk = null)
	{
		m_didTapOk = didTapOk;
		
		this.GetScript<Transform>("Lab_01_kyoudou").gameObject.SetActive( false );
		
		// ユーザー名 or 救援依頼者名
		this.GetScript<UILabel>("Lab_02_name ").text = name;
		
		this.GetScript<UILabel>("Lab_01_mail").text = Localization.Get("SETUP_MAIL");
		
		EventDelegate.Add(this.GetScript<UIButton>("btn_close").onClick, DidTapOk );
	}
	
	public void SetCoopPopup(string name, Action didTapOk = null)
	{
		m_didTapOk = didTapOk;
		
		this.GetScript<Transform>("Lab_01_mail").gameObject.SetActive( false );

		// 救援依頼者名+部隊
		this.GetScript<UILabel>("Lab_02_name ").text = name + Localization.Get("SETUP_TROOP");

		this.GetScript<UILabel>("Lab_01_kyoudou").text = Localization.Get("SETUP_YOU");

		EventDelegate.Add(this.GetScript<UIButton>("btn_close").onClick, DidTapOk );
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void PopupClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE);
		Destroy( gameObject );
	}

	private void DidTapOk()
	{
		if (m_didTapOk != null) 
			m_didTapOk ();

		PopupClose();

		// Unity defers Destroy to the end of the frame, so this tutorial update still runs after
		// PopupClose.
		TutorialController.UpdatePoint( "POPUP_TAP_OK_NAME" );
	}
}
