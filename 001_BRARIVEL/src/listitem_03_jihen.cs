using UnityEngine;
using BRARIVEL.UI.Utility;
using System;
using BRARIVEL;

/// <summary>
/// Event mission row. Only one instance is kept: a newer one destroys its own object.
/// </summary>
public class listitem_03_jihen : UIBase
{
	public static listitem_03_jihen SharedInstance;

	public MissionInfo missionInfo;
	private Action<listitem_03_jihen> m_didTap;

	void Awake()
	{
		// When an instance already exists, this newer object is destroyed and the older one stays
		// registered.
		if(SharedInstance != null)
		{
			Destroy(gameObject);
			return ;
		}

		SharedInstance = this;
	}

	public void Init(MissionInfo info, Action<listitem_03_jihen> didTap)
	{
		missionInfo = info;
		GetScript<UILabel>("Lab_01_number/score_01").text = info.ChapterString;
		GetScript<UILabel>("Lab_01_number/score_02").text = info.SectionString;
		GetScript<UILabel>("Lab_02_tittle").text = info.MissionName;

		GetScript<UILabel>("Lab_03_stars").text = info.LevelText;
		GetScript<UISprite>("Lab_03_stars/star").fillAmount = info.LevelStar;
		if(info.DemonAppearance != null)
		{
			// Shows up to three enemies; slot names are "01" to "03".
			for(var i = 0; i < 3 && i < info.DemonAppearance.Count; i++)
			{
				GetScript<UILabel>("Lab_06_majin_0" + (i+1)).text = info.DemonAppearance[i].Name;
				GetScript<UISprite>("Lab_06_majin_0" + (i+1) + "/rarity").spriteName = info.DemonAppearance[i].AssetRarityName;
			}
		}

		GetScript<UILabel>("AP_01").text = info.AP.ToString();
		GetScript<UILabel>("battle_05").text = info.BattleTimes.ToString();
		EventDelegate.Set(GetScript<UIButton>(this.name).onClick, DidTapJihen);
		m_didTap = didTap;
	}

	private void DidTapJihen()
	{
		if(m_didTap != null)
		{
			m_didTap(this);
		}
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}


}
