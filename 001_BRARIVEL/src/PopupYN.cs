using System;
using UnityEngine;
using BRARIVEL;

/// <summary>
/// Yes/no popup. Either button runs its callback and closes the popup. With lockFlag it keeps
/// taking input while the screen is locked, until it is destroyed.
/// </summary>
public class PopupYN : UIBase
{
	private Action m_didTapYes;
	private Action m_didTapNo;
	private bool m_lockFlag;

	/// <summary>
	/// Setting any text also shows the warning label.
	/// </summary>
	public string WarningLabel
	{
		set
		{
			GetScript<UILabel>("warning").gameObject.SetActive(true);
			GetScript<UILabel>("warning").text = value;
		}
	}

	/// <summary>
	/// A null message keeps the text of the prefab.
	/// </summary>
	public void Init(string msg, Action didTapYes, Action didTapNo = null, bool lockFlag = true)
	{
		m_didTapYes = didTapYes;
		m_didTapNo = didTapNo;
		m_lockFlag = lockFlag;
		if (lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockBegin();
		}
		if (msg != null)
		{
			GetScript<UILabel>("Lab_popup").text = msg;
		}
		EventDelegate.Add(GetScript<UIButton>("btn_yes").onClick, DidTapYes);
		EventDelegate.Add(GetScript<UIButton>("btn_no").onClick, DidTapNo);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (m_lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockEnd();
		}
	}

	private void DidTapYes()
	{
		Close(m_didTapYes, ESEKind.eENTER);
	}

	private void DidTapNo()
	{
		Close(m_didTapNo, ESEKind.eCANCEL);
	}

	private void Close(Action didTap, ESEKind se)
	{
		TutorialController.UpdatePoint("POPUP_TAP");
		Sound_Manager.SE.PlaySE(se);
		if (didTap != null)
		{
			didTap();
		}
		Destroy(gameObject);
	}
}
