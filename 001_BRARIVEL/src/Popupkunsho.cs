/*
 * Shows an achievement popup. It calls the base PopupOK Init with a fixed heading, fills in the
 * medal's name, detail and textures, then the reward's frame, icon, name and count, and plays the
 * popup sound. When signed in to the game service and the data has a service ID, it also unlocks
 * the achievement there and ignores the result.
 */
using System;
using UnityEngine;
using BRARIVEL;

public class Popupkunsho : PopupOK
{
	public void Init(AchieveData data, Action didTapOk)
	{
		Init(
			"勲章を入手しました",
			didTapOk,
			false
			);

		GetScript<UILabel>("Medal_set/label_01").text = data.Name;
		GetScript<UILabel>("Medal_set/label_03").text = data.Detail;
		
		TextureGetter.GetTexture( data, GetScript<UITexture>("medal_base"), GetScript<UITexture>("medal_chara"));
		
		RewardData d = data.GetReward();

		GetScript<UISprite>("icon_rarity").spriteName = d.AssetFrameName;
		TextureGetter.GetTexture( d, GetScript<UITexture>("sprite_icon/icon"));
		
		GetScript<UILabel>("Reward_set/label_01_name").text = d.Name;
		GetScript<UILabel>("Reward_set/label_02_Number").text = d.Count.ToString();

		Sound_Manager.SE.PlaySE( ESEKind.eSYSTEM_POPUP);

		if (GameService.IsAuthenticated && !string.IsNullOrEmpty(data.GameServiceId)) {
			GameService.UnlockAchieve( data.GameServiceId, bSuccess => {});
		}
	}
}
