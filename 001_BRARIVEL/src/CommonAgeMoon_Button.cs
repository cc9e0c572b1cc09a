/*
 * Shows moon sprites for yesterday, today and tomorrow by server time, and opens the age-moon
 * popup on tap, pausing the scroll banner until the popup's close callback resumes it.
 */
using UnityEngine;

public class CommonAgeMoon_Button : UIBase
{
	public void Start()
	{
		// One-day offsets come from TimeSpan(1, 0, 0, 0) subtracted from or added to server time.
		GetScript<UISprite>("PGM_sprite_moon_00").spriteName = PopupAgeMoon.GetSpriteNameFromDate(BRARIVEL.Net.NetworkManager.ServerTime.DateTime - new System.TimeSpan(1, 0, 0, 0));
		GetScript<UISprite>("PGM_sprite_moon_01").spriteName = PopupAgeMoon.GetSpriteNameFromDate(BRARIVEL.Net.NetworkManager.ServerTime.DateTime);
		GetScript<UISprite>("PGM_sprite_moon_02").spriteName = PopupAgeMoon.GetSpriteNameFromDate(BRARIVEL.Net.NetworkManager.ServerTime.DateTime + new System.TimeSpan(1, 0, 0, 0));

		EventDelegate.Add(GetScript<UIButton>("PGM_age_moon").onClick, DidTapAgeMoon);
	}

	private void DidTapAgeMoon()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		ScrollBanner.Stop();
		PopupManager.Create<PopupAgeMoon>("PopupAgeMoon").Init(() =>
		{
			ScrollBanner.Resume();
		});
	}
}
