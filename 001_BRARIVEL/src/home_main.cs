/*
 * Builds the home screen's two route maps and its line list, and keeps the train selection in sync
 * across them. Init instantiates Teito and Manshu route scroll views whose spot taps funnel
 * through DidTapSpot to the caller's callback, adds one list item per unlocked Manshu location,
 * and sets the toggles from the static s_selectTeitoFlag. The train buttons flip that flag and
 * call Forcus to resync toggles, highlights and the map tween, while GoSpot from a list item is
 * sent to whichever map the flag selects. m_teito and m_manshu are created in Init and must exist
 * before Forcus, ToggleOff or GoSpot run.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL.UI.Utility;
using BRARIVEL.Net.Master;
using System.Linq;
using System;
using BRARIVEL;

public class home_main : UIBase {

	public HomeAnimeController HomeAnimeController;

	private Action<int> m_didTapSpot;
	/// <summary>
	/// Static, so the chosen train survives when this screen is rebuilt; Init reads it rather than
	/// resetting it.
	/// </summary>
	public static bool s_selectTeitoFlag = true;

	private GameObject m_teito;
	private GameObject m_manshu;

	public void Init(Action<int> didTapSpot)
	{
		m_teito = InstantiatePrefab(GetScript<Transform>("anime_set_01__Teito").gameObject, "home_route_Scroll View_Teito");
		m_teito.GetComponent<home_route_ScrollView>().Init(DidTapSpot, true);
		m_manshu = InstantiatePrefab(GetScript<Transform>("anime_set_02__Manshu").gameObject, "home_route_Scroll View_Manshu");
		m_manshu.GetComponent<home_route_ScrollView>().Init(DidTapSpot, false);

		MstUnlock unlock = MasterDataManager.SharedInstance.Cache.UNLOCK;
		MstQuest quest = MasterDataManager.SharedInstance.Cache.QUEST;
		MstLocation location = MasterDataManager.SharedInstance.Cache.LOCATION;

		// ユーザーが解放可能なスポットを決定
		if(unlock != null && quest != null && quest.LIST != null
			&& location != null && location.LIST != null
			)
		{
			foreach(var loc in location.LIST)
			{
				MstLocation.List temp = loc;
				// Array.Find takes the first quest at this location, or null when none matches.
				var qu = Array.Find(quest.LIST, q => q.LOCATION_CN == temp.CN);
				if(qu != null && qu.LOCATION_CN != 0 && unlock.Satisfy(qu.UNLOCK_CN))
				{
					// 特務の場合はリストに含めない
					if(loc.TYPE == TokumTypeResource.TypeResource.Teito)
					{
						continue;
					}
					// 満州の場合
					else if (loc.TYPE == TokumTypeResource.TypeResource.Manshu)
					{
						// Each item reports taps to GoSpot; rosen type 1 and isTeito false are
						// passed as fixed values.
						var teito = InstantiatePrefab(GetScript<Transform>("Scroll View_02/rosen").gameObject, "listitem_Btn_area01_h_t3")
							.GetComponent<listitem_Btn_area01_h_t3>();

						// 電車の名前は決め打ちで作成します
						teito.Init(temp.CN, 1, temp.NAME, GoSpot, false);
					}
				}
			}
		}

		// Asks the grid to lay out the items just added.
		GetScript<UIGrid>("Scroll View_02/rosen").repositionNow = true;

		// Add appends, so each Init call adds another handler to these buttons.
		EventDelegate.Add(GetScript<UIButton>("btn_Toggle1_train_01").onClick, DidTapTrain1);
		EventDelegate.Add(GetScript<UIButton>("btn_Toggle1_train_02").onClick, DidTapTrain2);

		// The second train button is shown only when the line list has any child.
		GetScript<UIButton>("btn_Toggle1_train_02").gameObject.SetActive(GetScript<Transform>("Scroll View_02/rosen").childCount > 0);


		GetScript<UIToggle>("btn_Toggle1_train_01").value = s_selectTeitoFlag;
		GetScript<UIToggle>("btn_Toggle1_train_02").value = !s_selectTeitoFlag;
		GetScript<Transform>("add_light_train_01").gameObject.SetActive(s_selectTeitoFlag);
		GetScript<Transform>("add_light_train_02").gameObject.SetActive(!s_selectTeitoFlag);

		m_didTapSpot = didTapSpot;
		InitQuestNum();

		HomeAnimeController = GetScript<HomeAnimeController>("panel");
		GetScript<ScrollBanner>("btn_07").Init();
	}

	public void UpdateDisplayItems()
	{
		// Each count is capped at 200 before summing, so 250 presents and 10 letters show 210, and
		// the badge never exceeds 400.
		int presenceCount = Mathf.Min(200, BRARIVELApp.UserData.PresentCount);
		int mailCount = Mathf.Min(200, BRARIVELApp.UserData.NotReadLetterCount);
		// While mail is locked the badge is left as it was.
		if (TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Mail))
		{
			GetScript<Transform>("btn_04_mail/info_score").gameObject.SetActive(presenceCount + mailCount > 0);
			GetScript<UILabel>("info_score/Lab_score").text = (presenceCount + mailCount).ToString();
		}
	}

	public void Forcus()
	{
		GetScript<UIToggle>("btn_Toggle1_train_01").value = s_selectTeitoFlag;
		GetScript<UIToggle>("btn_Toggle1_train_02").value = !s_selectTeitoFlag;
		GetScript<Transform>("add_light_train_01").gameObject.SetActive(s_selectTeitoFlag);
		GetScript<Transform>("add_light_train_02").gameObject.SetActive(!s_selectTeitoFlag);

		m_teito.GetComponent<home_route_ScrollView>().ResetSelectEffect();
		m_manshu.GetComponent<home_route_ScrollView>().ResetSelectEffect();

		if (s_selectTeitoFlag)
		{
			// Only the selected map's tween plays forward.
			GetScript<Transform>("anime_set_01__Teito").gameObject.GetComponent<TweenPosition>().PlayForward();
		}
		else
		{
			GetScript<Transform>("anime_set_02__Manshu").gameObject.GetComponent<TweenPosition>().PlayForward();
		}
	}

	public void ToggleOff()
	{
		foreach(Transform tra in GetScript<Transform>("Scroll View_02/rosen"))
		{
			if(tra.GetComponent<UIToggle>() != null)
			{
				// optionCanBeNone lets a grouped toggle be turned off so that no line stays
				// selected.
				tra.GetComponent<UIToggle>().optionCanBeNone = true;
				tra.GetComponent<UIToggle>().value = false;
			}
		}

		m_teito.GetComponent<home_route_ScrollView>().ResetSelectEffect();
		m_manshu.GetComponent<home_route_ScrollView>().ResetSelectEffect();
	}

	private void DidTapTrain1()
	{
		// Tapping the already selected train does nothing.
		if(!s_selectTeitoFlag)
		{
			s_selectTeitoFlag = true;
			Forcus();
			Home_Screen.SharedInstance.DidTapBackInTokumu();
		}
	}

	private void DidTapTrain2()
	{
		if(s_selectTeitoFlag)
		{
			s_selectTeitoFlag = false;
			Forcus();
			Home_Screen.SharedInstance.DidTapBackInTokumu();
		}
	}

	private void DidTapChangeQuest()
	{
		// Flips the selection without calling DidTapBackInTokumu, unlike the train buttons.
		s_selectTeitoFlag = !s_selectTeitoFlag;
		Forcus();
	}

	private void DidTapSpot(int a)
	{
		if(m_didTapSpot != null)
		{
			m_didTapSpot(a);
		}
	}

	private void InitQuestNum()
	{
		UILabel NUM_Tokumu_jihen = GetScript<UILabel>("Lab_num_bottun_jihen");
		UILabel NUM_Tokumu = GetScript<UILabel>("Lab_num_bg_tokumu");
		UILabel NUM_Teito = GetScript<UILabel>("Lab_num_train01");
		UILabel NUM_Manshu = GetScript<UILabel>("Lab_num_train02");

		int teitoNum = 0;
		int manshuNum = 0;

		var location = MasterDataManager.SharedInstance.Cache.LOCATION;

		// 数を数えます
		if(location != null && location.LIST != null)
		{
			foreach(var loc in location.LIST)
			{
				if(loc.TYPE == TokumTypeResource.TypeResource.Teito)
				{
					// Counts are summed per location type; the overall label gets their total.
					teitoNum += MissionInfo.GetQuestCount(loc.CN);
				}
				else if(loc.TYPE == TokumTypeResource.TypeResource.Manshu)
				{
					manshuNum += MissionInfo.GetQuestCount(loc.CN);
				}
			}
		}

		// ライターにセット
		NUM_Teito.text = teitoNum.ToString();
		NUM_Manshu.text = manshuNum.ToString();
		NUM_Tokumu.text = (teitoNum + manshuNum).ToString();

		// The jihen label gets no text here, so its visibility follows whatever text it already
		// had.
		DispQuestNum(NUM_Tokumu_jihen);
		DispQuestNum(NUM_Tokumu);
		DispQuestNum(NUM_Teito);
		DispQuestNum(NUM_Manshu);
	}

	private void DispQuestNum(UILabel obj)
	{
		// Empty or zero counts hide the label.
		if(obj.text == string.Empty
			|| obj.text == "0"
			)
		{
			obj.gameObject.SetActive(false);
		}
		else
		{
			obj.gameObject.SetActive(true);
		}
	}

	public void GoSpot(listitem_Btn_area01_h_t3 spot)
	{
		m_teito.GetComponent<home_route_ScrollView>().ResetSelectEffect();
		m_manshu.GetComponent<home_route_ScrollView>().ResetSelectEffect();

		if(s_selectTeitoFlag)
		{
			m_teito.GetComponent<home_route_ScrollView>().GoSpot(spot.LocationCN);
		}
		else
		{
			m_manshu.GetComponent<home_route_ScrollView>().GoSpot(spot.LocationCN);
		}
	}
}
