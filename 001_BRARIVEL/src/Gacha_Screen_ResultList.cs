/*
 * Lists every demon from the cached pull in a grid and shows the tapped one in a freshly created
 * detail view and the PartsCtrl model. Its buttons return through didEnd or go to the demon top
 * scene, first showing a stock-limit popup when the cache reports presents.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using static BRARIVEL.Net.ResGacha;
using UnityEngine;

public class Gacha_Screen_ResultList : UIBase
{
	public GameObject MajinDataRoot;

	private System.Action				m_didEnd;
	private MajinData_ScrollView		m_majinData;

	public void Init(System.Action didEnd)
	{
		m_didEnd = didEnd;

		// Each item's tap handler captures its own majin copy, so tapping an item selects that
		// entry's demon.
		BRARIVEL.Net.ResGet.GetCatalogItem[] catalogData = NetworkManager.ResponseCache.GET.GetDemonList();
		foreach(BRARIVEL.Net.ResGet.GetCatalogItem catalog in catalogData)
		{
			BRARIVEL.DemonData const_demon = new BRARIVEL.DemonData(catalog.CN, 1);

			var obj = InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Gacha_ListItem_ResultList");
			Gacha_ListItem_ResultList item = obj.AddComponent<Gacha_ListItem_ResultList>();
			BRARIVEL.DemonData majin = const_demon;
			item.Init(majin,(self)=>
			{
				UpdateSelectMajin(majin);
			});
			item.IsNew = catalog.NEW != 0;
		}
		GetScript<UIGrid>("Grid").repositionNow = true;	// 強制実行しておく

		EventDelegate.Add(GetScript<UIButton>("Btn_back"			).onClick, DidTapBack);
		EventDelegate.Add(GetScript<UIButton>("Btn_go_majin"		).onClick, DidTapGoToMajin);
		EventDelegate.Add(GetScript<UIButton>("Btn_detail"			).onClick, DidTapDetail);

		// This first detail view is created without Init, so DidTapDetail returns early until an
		// item has been tapped.
		m_majinData = InstantiatePrefab(MajinDataRoot, "MajinData_ScrollView").GetComponent<MajinData_ScrollView>();

		// フェード解除
		MonoSingleton<FadeManager>.instance.FadeIn(EFadeType.eFADE_NONE);
	}
	void UpdateSelectMajin(BRARIVEL.DemonData majin)
	{
		// Each selection destroys the old detail view and creates a new one instead of reusing it.
		if(m_majinData != null)Destroy(m_majinData.gameObject);
		m_majinData = InstantiatePrefab(MajinDataRoot, "MajinData_ScrollView").GetComponent<MajinData_ScrollView>();
		m_majinData.Init(majin);
		GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(majin, "2DUI", true, true);
	}

	void DidTapBack()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		// When IsPresent is true, the stock-limit message must be acknowledged before didEnd runs.
		if(!NetworkManager.ResponseCache.GET.IsPresent())
		{
			if(m_didEnd != null)
			{
				m_didEnd.Invoke();
			}
		}
		else
		{
			var popup = PopupManager.Create<PopupOK>("PopupOK");
			popup.Init(Localization.Get("SYS_ERR_STOCK_LIMIT_TO_PRESENT"),
			delegate()
			{
				if(m_didEnd != null)
				{
					m_didEnd.Invoke();
				}
			},
			true);
		}
	}

	void DidTapGoToMajin()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		if(!NetworkManager.ResponseCache.GET.IsPresent())
		{
			Scenes.Change(ESceneID.eMAJIN_TOP);
		}
		else
		{
			var popup = PopupManager.Create<PopupOK>("PopupOK");
			popup.Init(Localization.Get("SYS_ERR_STOCK_LIMIT_TO_PRESENT"),
			delegate()
			{
				Scenes.Change(ESceneID.eMAJIN_TOP);
			},
			true);
		}
	}

	void DidTapDetail()
	{
		if (null == m_majinData)
		{
			return;
		}
		if (null == m_majinData.DemonData)
		{
			return;
		}
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		MajinDetails_Screen.Open(m_majinData.DemonData);
	}
}
