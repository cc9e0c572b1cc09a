using System;
using UnityEngine;
using BRARIVEL;

/// <summary>
/// Message popup with one close button. With lockFlag it keeps taking input while the screen is
/// locked, until it is destroyed.
/// </summary>
public class PopupOK : UIBase
{
	private Action m_didTapOk;
	private bool m_lockFlag;

	/// <summary>
	/// A null message keeps the text of the prefab.
	/// </summary>
	public void Init(string msg, Action didTapOk = null, bool lockFlag = true)
	{
		m_didTapOk = didTapOk;
		m_lockFlag = lockFlag;
		if (lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockBegin();
		}
		if (msg != null)
		{
			GetScript<UILabel>("Lab_popup").text = msg;
		}
		EventDelegate.Add(GetScript<UIButton>("btn_close").onClick, DidTapOk);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockEnd();
		}
	}

	private void DidTapOk()
	{
		TutorialController.UpdatePoint("POPUP_TAP");
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE);
		if (m_didTapOk != null)
		{
			m_didTapOk();
		}
		Destroy(gameObject);
	}
}
