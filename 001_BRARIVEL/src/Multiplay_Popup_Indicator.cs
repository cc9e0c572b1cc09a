using UnityEngine;
using System;

/// <summary>
/// Connecting indicator of the multiplay screens: a message, and a cancel button only when asked
/// for. The OK button shows only when it has an action.
/// </summary>
public class Multiplay_Popup_Indicator : UIBase
{
	private Action m_didTapCancel;
	private Action m_didTapOK;

	public void Init(string message, Action didTapCancel, Action didTapOK, bool isCancel)
	{
		m_didTapCancel = didTapCancel;
		m_didTapOK = didTapOK;
		GetScript<UILabel>("Lab_message").text = message;
		GetScript<UIButton>("btn_cancel").gameObject.SetActive(isCancel);
		GetScript<UIButton>("btn_ok").gameObject.SetActive(didTapOK != null);
		EventDelegate.Set(GetScript<UIButton>("btn_cancel").onClick, DidTapCancel);
		EventDelegate.Set(GetScript<UIButton>("btn_ok").onClick, DidTapOK);
	}

	private void DidTapCancel()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		if (m_didTapCancel != null)
		{
			m_didTapCancel();
		}
	}

	private void DidTapOK()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		if (m_didTapOK != null)
		{
			m_didTapOK();
		}
	}
}
