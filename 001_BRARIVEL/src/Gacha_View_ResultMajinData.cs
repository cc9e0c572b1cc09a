/*
 * Shows one demon's data in a scroll view, with buttons to close, go to the demon top scene or
 * open the demon's details. Before closing or changing scene, if the cached GET response reports
 * IsPresent, a stock-limit popup is shown first and the action runs on its OK.
 */
using UnityEngine;
using System;

using BRARIVEL;

using Random = UnityEngine.Random;

// ガチャ魔神表示

public class Gacha_View_ResultMajinData : UIBase
{
	public GameObject MajinDataRoot;

	/// <summary>魔神</summary>
	DemonData m_demon;
	
	/// <summary>終了時の動作</summary>
	Action m_didEnd;
	
	/// <summary>初期化</summary>
	public void Init(DemonData demon, Action didEnd)
	{
		m_demon = demon;
		m_didEnd = didEnd;

		// 戻る
		EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, DidTapEnd);
		EventDelegate.Add(GetScript<UIButton>("Btn_go_majin").onClick, DidTapGoToMajin);			
		// 魔神詳細
		EventDelegate.Add(GetScript<UIButton>("Btn_detail").onClick, DidTapDetail);
		
		// チュートリアルクリア前はマジントップへ行けない
		if(!TutorialController.IsClear(TutorialDefine.Gacha))
		{
			// Before the gacha tutorial is cleared, going to the demon top is disabled.
			GetScript<UIButton>("Btn_go_majin").isEnabled = false;
		}
		
		// 魔神データ表示
		InstantiatePrefab(MajinDataRoot, "MajinData_ScrollView").GetComponent<MajinData_ScrollView>().Init(demon);
	}
	
	// 終了
	void DidTapEnd()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		// Relies on the GET response that the draw left in the cache.
		if(BRARIVEL.Net.NetworkManager.ResponseCache.GET.IsPresent())
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_STOCK_LIMIT_TO_PRESENT"), delegate()
			{
				if(m_didEnd != null)
				{
					m_didEnd();
				}
			}, true);
		}
		else
		{
			if(m_didEnd != null)
			{
				m_didEnd();
			}
		}
	}

	// マジントップ
	void DidTapGoToMajin()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		
		if(BRARIVEL.Net.NetworkManager.ResponseCache.GET.IsPresent())
		{
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_STOCK_LIMIT_TO_PRESENT"), delegate()
			{
				Scenes.Change(ESceneID.eMAJIN_TOP);
			}, true);
		}
		else
		{
			Scenes.Change(ESceneID.eMAJIN_TOP);
		}
	}

	// 魔神詳細
	void DidTapDetail()
	{
		// Without a demon, the tap does nothing, not even play a sound.
		if(m_demon == null)
		{
			return;
		}
		
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		MajinDetails_Screen.Open(m_demon, null);
	}
}
