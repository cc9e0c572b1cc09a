/*
 * Fills one medal row from achievement data: name, detail, a complete icon with medal textures or
 * a placeholder, the reward, and the progress numbers and bar. It keeps the CN that the item view
 * uses to sort rows and to decide the new mark.
 */
using System;
using UnityEngine;

public class PlayerInfo_Listitem_kunsho : UIBase
{
	private int cn = 0;
	public int CN { get { return cn; } }

	public void Init(BRARIVEL.AchieveData item, int i)
	{
		// CN comes from the i argument, not from the achievement data.
		cn = i;
		GetScript<UILabel>("Medal_set/label_01").text = item.Name;
		GetScript<UILabel>("Medal_set/label_03").text = item.Detail;

		if (item.IsComplete)
		{
			GetScript<UILabel>("icon_set2/icon_complete").gameObject.SetActive(true);
			TextureGetter.GetTexture(item, GetScript<UITexture>("medal_base"), GetScript<UITexture>("medal_chara"));
		}
		else
		{
			GetScript<Transform>("icon_set/medal_kilt").gameObject.SetActive(false);
			GetScript<UILabel>("icon_set2/icon_complete").gameObject.SetActive(false);
			GetScript<Transform>("medal_base_none").gameObject.SetActive(true);
		}

		RewardData reward = item.GetReward();
		GetScript<UILabel>("Reward_set/label_01_name").text = reward.Name;
		GetScript<UISprite>("icon_rarity").spriteName = reward.AssetFrameName;
		TextureGetter.GetTexture (reward, GetScript<UITexture>("sprite_icon/icon"));
		GetScript<UILabel>("Reward_set/label_02_Number").text = reward.Count.ToString ();

		GetScript<UILabel>("Lab_01_genzai").text = item.Current.ToString();
		GetScript<UILabel>("Lab_02_mokuhyo").text = item.Target.ToString();
		// Rate is written straight into the slider value.
		GetScript<UISlider>("Progress Bar_rank").value = item.Rate;
	}

	public void SetNewMarkActive(bool flag)
	{
		GetScript<UISprite>("icon_set2/icon_new").gameObject.SetActive(flag);
	}
}
