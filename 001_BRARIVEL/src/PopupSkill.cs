/*
 * Shows a demon skill's name and detail. On the close button it runs the caller's callback and
 * then destroys the popup.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class PopupSkill : UIBase
{
	private Action m_didTapOk;

	public void Init(DemonSkillData data, Action didTapOk)
	{
		this.m_didTapOk = didTapOk;
		base.GetScript<UILabel>("PGM_skill_name").text = data.Name;
		base.GetScript<UILabel>("PGM_skill_detail").text = data.Detail;
		EventDelegate.Add(base.GetScript<UIButton>("PGM_close").onClick, new EventDelegate.Callback(this.DidTapOk));
	}

	private void PopupClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DidTapOk()
	{
		if (this.m_didTapOk != null)
		{
			this.m_didTapOk();
		}
		this.PopupClose();
	}
}
