/*
 * Shows an uranai button with the player's current benediction text and opens PopupUranai when
 * tapped. One instance is kept in SharedInstance, which PopupUranai uses to refresh the text.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class PopupUranai_Button : UIBase
{
	public static PopupUranai_Button SharedInstance;

	private void Awake()
	{
		if (PopupUranai_Button.SharedInstance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		PopupUranai_Button.SharedInstance = this;
	}

	public void Init()
	{
		EventDelegate.Set(base.GetScript<UIButton>("Btn_uranai").onClick, new EventDelegate.Callback(this.DidTapButton));
		this.SetUranaiMessage();
	}

	public void SetUranaiMessage()
	{
		// With no benediction text, the sprite is hidden and the label keeps its old text.
		if (!string.IsNullOrEmpty(BRARIVELApp.UserData.BenedictionDetail))
		{
			base.GetScript<Transform>("sprite_uranai").gameObject.SetActive(true);
			base.GetScript<UILabel>("PGM_kouka").text = BRARIVELApp.UserData.BenedictionDetail;
		}
		else
		{
			base.GetScript<Transform>("sprite_uranai").gameObject.SetActive(false);
		}
	}

	private void DidTapButton()
	{
		// The opened popup receives a close callback that does nothing.
		PopupManager.Create<PopupUranai>("PopupUranai").Init(delegate
		{
		});
	}
}
