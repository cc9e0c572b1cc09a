/*
 * Drives the co-op station screen: a list of locations, a mission list for the chosen location, a
 * map preview and the buttons that start planning a room. Tapping a station loads that location's
 * background asset and then fills the mission list; tapping a mission opens a map view and reveals
 * the planning buttons. Each planning path stores the quest in GameStateManager and ends in
 * ShowPopupRelief, which checks AP and offers supporter selection, direct room creation or cancel.
 * m_isAssetLoading blocks station changes during a load, and m_isTapPlanning blocks repeat
 * planning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;



public class View_MultiplayCoopStation : UIBase {

	public GameObject ListItem_MultiplayCoopStationPrefab;
	public GameObject ListItem_MultiplayCoopMissionPrefab;
	public GameObject m_View_MutiplayCoopMapPrefab;
	public UIGrid GridStation;
	public UIGrid GridMission;
	public GameObject goBgRoot;

	// inside
	private int currentRoomId;
	private GameObject goBg;
	private PopupMultiplayRelief popupRelief;
	private GameObject m_viewCoopMap;
	/// <summary>
	/// Set by any planning button and cleared only on cancel, AP refusal or a missing share URL, so
	/// repeated taps can't open several popups.
	/// </summary>
	private bool m_isTapPlanning;
	/// <summary>
	/// True from the start of MakeLocationBg until its asset callback runs; station taps and
	/// UpdateMissionList do nothing meanwhile.
	/// </summary>
	private bool m_isAssetLoading;
	private ListItem_MultiplayCoopMission m_itemCoopMission;
	private GameObject m_objMapImage;
	/// <summary>
	/// Compared by reference so tapping the already selected station is ignored.
	/// </summary>
	private ListItem_MultiplayCoopStation m_selectStation;
	private GameObject goPlanningSetOn;



	// ------------------------------------------------------
	#region MonoBehaviour

	private void Awake()
	{
		InstantiatePrefab(gameObject, "View_MultiplayAp");
	}
	

	private void Start()
	{
		MakeLocationList();

		// 企画する
		UIButton btn = GetScript<UIButton>("btn_planning_02");
		if( btn != null ){
			EventDelegate.Add( btn.onClick, OnTapPlanning );
			btn.isEnabled = true;
		}

		// 秘密で企画する
		btn = GetScript<UIButton>("btn_planning_01");
		if( btn != null ){
			EventDelegate.Add( btn.onClick, OnTapSecretPlanning );
			btn.isEnabled = true;
		}

		// Twitterで企画
		btn = GetScript<UIButton>("btn_planning_04");
		if( btn != null ){
			EventDelegate.Add( btn.onClick, OnTapPlanningTwitter );
			btn.isEnabled = true;
		}

		// Facebookで企画
		btn = GetScript<UIButton>( "btn_planning_03" );
		if( btn != null ){
			EventDelegate.Add( btn.onClick, OnTapPlanningFacebook );
			btn.isEnabled = true;
		}

		// 企画するのon
		Transform tr = GetScript<Transform>( "planning_set_on" );
		if( tr != null ){
			goPlanningSetOn = tr.gameObject;
			goPlanningSetOn.SetActive( false );
		}

		m_objMapImage = GetScript<Transform>( "image_map" ).gameObject;
		m_objMapImage.SetActive( false );

		// Generated once per view; both SNS buttons post this same id.
		currentRoomId = Screen_MultiplayCoop.GenerateRoomId();

		Transform trNotFriend = GetScript<Transform>("PGM_not_display");
		if (trNotFriend != null) {
			trNotFriend.gameObject.SetActive(false);
		}

		// チュートリアル
		TutorialController.UpdatePoint("COOP_STATION_TOP");
	}
	

	protected override void OnDestroy()
	{
		// Removes a relief popup that is still open when the view goes away.
		base.OnDestroy();

		// ポップアップ削除
		if( popupRelief != null )
		{
			Destroy( popupRelief.gameObject );
			popupRelief = null;
		}
	}

	#endregion

	
	// ------------------------------------------------------
	// 地域リストの作成
	private void MakeLocationList()
	{
		// 現在のリストを削除
		RemoveItems<ListItem_MultiplayCoopStation>();

		// アイテムを取得
		foreach (MstLocation.List data in MasterDataManager.Master.LOCATION.LIST)
		{
			if (data.TYPE != 201)
				continue;
			
			GameObject obj =  UIBase.InstantiatePrefab(GridStation.gameObject, ListItem_MultiplayCoopStationPrefab);
			obj.GetComponent<ListItem_MultiplayCoopStation>().Init(data, (ListItem_MultiplayCoopStation item)=>{
				// アセット読み込み中は操作不可
				if( m_isAssetLoading ){
					return;
				}
				
				// 同じアイテムは非処理
				if( m_selectStation == item ){
					return;
				}
				// SE
				Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

				// アイテムを保存
				m_selectStation = item;

				// リストを更新
				UpdateMissionList();
			} );
		}
		
		GridStation.repositionNow = true;
	}


	// ------------------------------------------------------
	// ミッションリストの作成
	private void UpdateMissionList()
	{
		// The planning buttons stay hidden until a mission of the new station is tapped.
		if( goPlanningSetOn != null ){
			goPlanningSetOn.SetActive( false );
		}

		// アセット読み込み中は操作不可
		if( m_isAssetLoading ){
			return;
		}

		// 現在のリストを削除
		RemoveItems<ListItem_MultiplayCoopMission>();

		// アイテムを削除
		m_itemCoopMission = null;

		// Clearing the mission and map here means planning taps return early until a new mission
		// is picked.
		ReleaseViewCoopMap();

		// Bgロード
		MakeLocationBg( goBgRoot, m_selectStation.Location.CN, (success)=>{
			// 通信エラーが起きた場合は即処理抜け
			if (success == false) {
				return;
			}

			m_objMapImage.SetActive( true );

			// wave_forget テキスト設定
			{
				Transform tr = GetScript<Transform>("PGM_not_display");
				if( tr != null ){
					// waveが０だったら表示
					tr.gameObject.SetActive( m_selectStation.Quests.Length == 0 );
				}
			}

			// クエスト
			if( m_selectStation.Quests.Length > 0 ){
			
				// アイテムを取得
				foreach( MstQuest.List data in m_selectStation.Quests ){
					var cn = data.CN;
					var go = UIBase.InstantiatePrefab( GridMission.gameObject, ListItem_MultiplayCoopMissionPrefab );
					var missionItem = go.GetComponent<ListItem_MultiplayCoopMission>();
					missionItem.Init( cn, (item)=>{
						// 同じアイテムは非処理
						if( m_itemCoopMission == item ){
							return;
						}
						// SE
						Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

						// アイテムを保存
						m_itemCoopMission = item;

						if( goPlanningSetOn != null ){
							goPlanningSetOn.SetActive( true );
						}

						// Map開放
						ReleaseViewCoopMap();

						// ビュー更新
						m_viewCoopMap = InstantiatePrefab( gameObject, m_View_MutiplayCoopMapPrefab );
						View_MutiplayCoopMap script = m_viewCoopMap.GetComponent<View_MutiplayCoopMap>();
						script.Init( item.QuestCN );
					} );
				}
				
				GridMission.repositionNow = true;
				
				// Scrollbars and position are reset after filling so the list isn't left scrolled
				// where the previous station's list was.
				GetScript<UIScrollView>("Scroll View__listitem_11_mission").UpdateScrollbars( true );
				GetScript<UIScrollView>("Scroll View__listitem_11_mission").ResetPosition( );
			}

		} );
	}

	// ------------------------------------------------------
	// View_CoopMapのリリース
	void ReleaseViewCoopMap(){
		if( m_viewCoopMap != null ){
			Destroy( m_viewCoopMap );
			m_viewCoopMap = null;
		}
	}

	// ------------------------------------------------------
	// 企画する
	private void OnTapPlanning()
	{
		// Needs a selected mission; the secret variant below differs only in passing true to
		// ShowPopupRelief.
		if( m_isTapPlanning || m_itemCoopMission == null )
		{
			return;
		}
		
		m_isTapPlanning = true;

		// SEの再生
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

		// 参加タイプを"企画"に設定
		GameStateManager.CoopQuestCN = m_itemCoopMission.QuestCN;

		// 救援タイプを設定
		ShowPopupRelief( false );
	}

	// ------------------------------------------------------
	// 秘密で企画する
	private void OnTapSecretPlanning()
	{
		if( m_isTapPlanning || m_itemCoopMission == null )
		{
			return;
		}
		
		m_isTapPlanning = true;

		// SEの再生
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

		// 参加タイプを"企画"に設定
		GameStateManager.CoopQuestCN = m_itemCoopMission.QuestCN;

		// 救援タイプを設定
		ShowPopupRelief( true );
	}

	// ------------------------------------------------------
	// Twitterで企画の受付
	private void OnTapPlanningTwitter()
	{
		if( m_isTapPlanning || m_itemCoopMission == null )
		{
			return;
		}
		m_isTapPlanning = true;

		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

		// The room id goes into the tweet text as six digits and into the URL; it is recorded in
		// MadeCoopRoomId only when a URL exists.
		int roomIdSns = currentRoomId;
		string uri = GetUrl( roomIdSns );
		if( string.IsNullOrEmpty( uri ) == true ){
			m_isTapPlanning = false;
			return;
		}
		// 投稿したroomIdをセーブする
		GameStateManager.MadeCoopRoomId.Add( roomIdSns );

		// ツイートURLの作成
		Twitter.Tweet( string.Format( Localization.Get("ROOM_POST_TWITTER"), BRARIVELApp.UserData.Name, roomIdSns.ToString("d6"), uri ) );

		BRARIVELApp.BillingTrackingManager.SendInviteSNS("Twitter");

		//アプリ起動から戻ってきたときの処理も変更する
		StartCoroutine(Planning_SNSWait(roomIdSns));
	}

	// ------------------------------------------------------
	// Facebookで企画の受付
	private void OnTapPlanningFacebook()
	{
		if( m_isTapPlanning || m_itemCoopMission == null )
		{
			return;
		}
		m_isTapPlanning = true;
		
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

		int roomIdSns = currentRoomId;
		string uri = GetUrl( roomIdSns );
		if( string.IsNullOrEmpty( uri ) == true ){
			m_isTapPlanning = false;
			return;
		}

		// 投稿したroomIdをセーブする
		GameStateManager.MadeCoopRoomId.Add( roomIdSns );

		// facebook投稿
		BRARIVEL.Facebook.Feed( uri, (success)=>{
			// 参加タイプを"企画"に設定
			GameStateManager.CoopQuestCN = m_itemCoopMission.QuestCN;

			BRARIVELApp.BillingTrackingManager.SendInviteSNS("Facebook");

			// 救援タイプを設定
			ShowPopupRelief( false, roomIdSns );
		} );
	}

	/// <summary>
	/// Yields two frames, then sets the quest and shows the relief popup for the shared room id.
	/// </summary>
	IEnumerator Planning_SNSWait(int roomId){

		yield return null;

		yield return null;

		// 参加タイプを"企画"に設定
		GameStateManager.CoopQuestCN = m_itemCoopMission.QuestCN;
		
		// 救援タイプを設定
		ShowPopupRelief( false, roomId );
	}

	// ------------------------------------------------------
	// uri取得
	private string GetUrl( int roomId )
	{
		// Returns empty when there is no URL cache or no TACTICS_RECRUIT_FB entry; otherwise
		// appends the room as six digits, so room 42 gives base?room=000042.
		string uri = string.Empty;
		if( NetworkManager.ResponseCache.URL != null ){
			uri = NetworkManager.ResponseCache.URL.GetURL( "TACTICS_RECRUIT_FB" );
		}
		if( string.IsNullOrEmpty( uri ) == true ){
			return string.Empty;
		}
		uri = uri + "?room=" + roomId.ToString("d6");

		return uri;
	}

	// ------------------------------------------------------
	// 救援希望をポップアップで表示する
	private void ShowPopupRelief( bool bSecret, int roomId = 0 )
	{
		var cnvS = Screen_MultiplayCoop.SharedInstance;
		if( cnvS == null )
		{
			return;
		}

		// apチェック追加
		if(APManager.SharedInstance != null)
		{
			// The AP checked is the quest's AP once the CoopCreate tutorial is cleared, and 0
			// before that.
			int apValue = TutorialController.IsClear(TutorialDefine.CoopCreate) ? m_itemCoopMission.Quest.AP : 0;
			APManager.SharedInstance.CheckApMultiPlay(apValue,
				(bOk)=>{
					if (bOk)
					{
						// ポップアップの作成
						popupRelief = PopupManager.Create<PopupMultiplayRelief>( "PopupMultiplayRelief" );
						popupRelief.Init( Localization.Get("ROOM_ANNOUNCE_RELIEF"),
										()=>{
												// 援軍選択View
												cnvS.UpdateView_MultiplaySupportSelect( bSecret, roomId );
												popupRelief = null;
											},
										()=>{
												// 企画する
												cnvS.StartCoroutine( cnvS.CreateRoom( null, bSecret, roomId ) );
												popupRelief = null;
											},
										()=>{
												// キャンセル
												m_isTapPlanning = false;
												popupRelief = null;
											} );
					}
			else
			{
				m_isTapPlanning = false;
			}
					
		});

		}
		
	}



	// ------------------------------------------------------
	// bgを作成
	private void MakeLocationBg( GameObject parent, int locationCN, System.Action<bool> callback )
	{
		// Set before the request and cleared first in the callback, whether or not loading
		// succeeded.
		m_isAssetLoading = true;
		
		// 開催地背景を取得
		AssetBundleManager.GetAssetSync( "Coop/BG/"+locationCN, (asset, bError)=>
				{
					m_isAssetLoading = false;
					if( asset == null || bError == true ){
						if(callback != null) callback( false );
						return;
					}

					GameObject goAsset = asset as GameObject;
					if( goAsset == null ){
						if( callback != null ){
							callback( false );
						}
						return;
					}

					// インスタンス
					GameObject go = UIBase.InstantiatePrefab( parent, goAsset );

					// fxuiのdepthを子供に合わせる
					{
						foreach( UIWidget widget in go.GetComponentsInChildren<UIWidget>(true) ){
							// Raising child widget depths by 10 draws the new background above the
							// old one, which ReleaseBg lowers by 5 before removing it.
							widget.depth += 10;
						}
					}

					// 古いBGを削除
					if( goBg != null ){
						// The old background is kept for half a second under the new one instead
						// of being destroyed at once, so the swap shows no gap.
						StartCoroutine( ReleaseBg(goBg) );
					}
					goBg = go;
				
					if(callback != null) callback( true );
				}, false );
	}

	// bgを深く設定して削除する
	private IEnumerator ReleaseBg( GameObject go )
	{
		// depthを-5で深く設定
		foreach( UIWidget widget in go.GetComponentsInChildren<UIWidget>(true) ){
			widget.depth -= 5;
		}

		// Half a second after lowering, the old background is destroyed if it still exists.
		yield return new WaitForSeconds(0.5f);

		if( go ){
			Destroy( go );
		}
	}
}
