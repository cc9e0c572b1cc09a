/*
 * Hosts the player information page and, on demand, one item view for the inventory or medal list,
 * hiding the page while that view is active. The page's close handler only swaps back to the page.
 * The item view's close handler and Btn_back_eject both run Close, which destroys the page and the
 * item view, runs the caller's action and finally destroys this object. Tutorials are triggered
 * when Init runs and when the medal list opens.
 */
using UnityEngine;
using System;

//=============================================
//自キャラ確認
//=============================================
public class PlayerInfo_Screen : UIBase {
	public static PlayerInfo_Screen SharedInstance;

	//--- 各状態での初期化 ---
	public void Init(Action act = null)
	{
		m_playerInfo = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "PlayerInfo_View_Page01");		//アクティブするページを記入
		// The page receives the item, medal and page-typed close handlers; the DidTapItemClose
		// overload is chosen by parameter type.
		m_playerInfo.GetComponent<PlayerInfo_View_Page01>().Init(DidTapItem, DidTapMedal, null, DidTapItemClose);	//アクティブしたページデータを記入

		EventDelegate.Set(GetScript<UIButton>("Btn_back_eject").onClick, Close);

		m_act = act;

		TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstPlayerInfo);
	}
	
	//--- キャラ詳細 ---
	public void OpenSetupKairoku(bool seFlag = true)
	{
		// Needs Init to have run, because m_playerInfo is set there.
		PlayerInfo_View_Page01 page = m_playerInfo.GetComponent<PlayerInfo_View_Page01>();
		if(page != null)
		{
			page.DidTapSetup(seFlag);
		}
	}

	private void DidTapItem(PlayerInfo_View_Page01 page)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		// One item view is created on first use and reused for both the inventory and the medal
		// list.
		if(m_itemView == null)
			m_itemView = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "PlayerInfo_Item_View");
		m_playerInfo.GetComponent<PlayerInfo_View_Page01>().SetPlayerInfoActive(false);
		m_itemView.SetActive(true);
		m_itemView.GetComponent<PlayerInfo_Item_View>().SetItemList(DidTapItemClose);
	}

	private void DidTapMedal(PlayerInfo_View_Page01 page)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		if(m_itemView == null)
			m_itemView = InstantiatePrefab(gameObject.transform.Find("UIRoot").gameObject, "PlayerInfo_Item_View");
		m_playerInfo.GetComponent<PlayerInfo_View_Page01>().SetPlayerInfoActive(false);
		m_itemView.SetActive(true);
		m_itemView.GetComponent<PlayerInfo_Item_View>().SetMedalList(DidTapItemClose);

		TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstPlayerMedal);
	}

	private void DidTapItemClose(PlayerInfo_View_Page01 item)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
		m_playerInfo.GetComponent<PlayerInfo_View_Page01>().SetPlayerInfoActive(true);
		if(m_itemView != null)
			m_itemView.SetActive(false);
	}

	/// <summary>
	/// The item view's back button ends up here, which closes the whole screen instead of returning
	/// to the page.
	/// </summary>
	private void DidTapItemClose(PlayerInfo_Item_View item)
	{
		Close();
	}

	private void Close()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		if(m_playerInfo != null)
			Destroy(m_playerInfo);
		if(m_itemView != null)
			Destroy(m_itemView);
		if(m_act != null)
			m_act();
		Destroy(gameObject);
	}

	private Action m_act;
	private GameObject m_itemView;
	private GameObject m_playerInfo;

	private void Awake()
	{
		// A second instance destroys itself, so SharedInstance keeps the first one.
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		SharedInstance = this;
	}
}
