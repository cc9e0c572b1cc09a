/*
 * Shows the name and family of the demon part obtained. The close button stays disabled until the
 * opening tween, started one second after Init, finishes. The first tap runs the callback and
 * plays the closing tween, which destroys the popup.
 */
using System;
using UnityEngine;

public class PopupOKMajinEvol : UIBase
{
	private bool bFinish = false;
	private Action m_didTapOk;
	private UITweenController m_tween;

	public void Init(BRARIVEL.DemonPartsData parts, string msg, Action didTapOk)
	{
		this.GetScript<Transform>("03").gameObject.SetActive(true);
		m_didTapOk = didTapOk;
		this.GetScript<UILabel>("Lab_popup").text = msg;

		this.GetScript<UILabel>("Lab_03").text = parts.PartsName;
		this.GetScript<UILabel>("Lab_05").text = parts.FamilyName;
		
		// 閉じる
		GetScript<UIButton>("btn_close").isEnabled = false;
		EventDelegate.Add(this.GetScript<UIButton>("btn_close").onClick, DidTapOk );

		m_tween = gameObject.AddComponent<UITweenController>();
		Invoke("OnStartEvent", 1f);
	}

	private void OnStartEvent()
	{
		m_tween.Play(0, delegate {
			GetScript<UIButton>("btn_close").isEnabled = true;
		});
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void PopupClose()
	{
		m_tween.Play(1, delegate{ Destroy(gameObject); } );
	}
	
	/// <summary>
	/// 閉じるボタンクリック
	/// </summary>
	private void DidTapOk()
	{
		// bFinish makes every tap after the first do nothing.
		if (bFinish) {
			return;
		}
		bFinish = true;
		TutorialController.UpdatePoint( "POPUP_MAJIN_TAP" );
		if(m_didTapOk != null) {
			m_didTapOk();
		}
		PopupClose();
	}
}
