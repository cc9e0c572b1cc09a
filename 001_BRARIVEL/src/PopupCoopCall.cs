/*
 * Lists joinable co-op rooms whose room id is in a given list and joins the one the player taps.
 * Init can start an input lock, connects a PhotonLobby and registers callbacks. Update then scans
 * the room list each frame until it has created a list item or a 30-second countdown runs out. A
 * tap first requests the friend list, then copies the room's properties into GameStateManager and
 * joins. OnJointedCallback switches to the co-op lobby scene, while a disconnect or a failed join
 * resets the network and shows a message.
 */
using UnityEngine;
using System;
using System.Collections;
using BRARIVEL.Net;
using System.Collections.Generic;
using System.Linq;

public class PopupCoopCall : UIBase 
{
	const int CreateObjMax = 4;
    public GameObject m_RequestList;
	private List<int> roomIds;
	private PhotonLobby m_photonLobby;
	ListItem_MultiplayCoopJoinRoom m_selectJoinRoom;
	bool isCreateRoomobj;
	/// <summary>
	/// Seconds left to find a matching room; counts down only until the first list item is created.
	/// </summary>
	private float m_ElapsedTime = 30.0f;        // 残り時間
	bool m_lockFlag = true;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_roomIds"></param>
	/// <param name="lockFlag">ロックかけるかどうか trueの時 UnlockBlockBegin時は表示しない</param>
    public void Init( List<int> _roomIds, bool lockFlag = true )
    {
		if (lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockBegin();
		}
        roomIds = _roomIds;
		m_lockFlag = lockFlag;

        //閉じるボタン
        EventDelegate.Add( GetScript<UIButton>( "Btn_close" ).onClick, PopupClose );

        //リクエストテキスト
        UILabel textLabel = GetScript<UILabel>("Lab_txt");
        if( textLabel != null )
        {
            textLabel.text = Localization.Get( "HOME_ROOM_TITLE_REQUEST" );
        }

		//ルーム待機サーバに接続
		m_photonLobby = this.gameObject.AddComponent<PhotonLobby>();
		m_photonLobby.StartConnectServer();
		m_photonLobby.PlayerName = BRARIVELApp.UserData.Name;

        //コールバック
		m_photonLobby.AddOnJointRoomCallback (OnJointedCallback);
		m_photonLobby.AddOnJointLobbyCallback (OnJoinLobbyCallback);
		m_photonLobby.AddOnDisconnectedCallback (OnDisconnectedCallback);
		m_photonLobby.SetOnPhotonJoinRoomFailedCallback (OnPhotonJoinRoomFailedCallback);
    }

	void Update()
	{
		if (!isCreateRoomobj) 
		{
			m_ElapsedTime -= Time.deltaTime;
			if (m_ElapsedTime < 0.0f)
			{
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("HOME_ROOM_ANNOUNCE_NO_JOINROOM"), null );
				PopupClose();
				Home_Screen.SharedInstance.HideCoopCallBtn();
				return;
			}
			
			int createObjCount = 0; 
			int roomID = 0;
			//指定されたIDのやつのみ表示
			//photonServerがGameManagerServerからRoomRequestServerに変わったので、変更
			foreach (RoomInfo roomInfo in m_photonLobby.GetRoomList()) 
			{
				// Because this check is greater-than, up to five items are created before the loop
				// stops.
				if(createObjCount > CreateObjMax)
					break;
					
				ExitGames.Client.Photon.Hashtable props = roomInfo.customProperties;
				// A room is listed only if its Type property is Coop, it is open, it has a free
				// slot and its RoomId is in roomIds.
				if( props.ContainsKey( GameDefine.PhotonCustomPropertiesKey.Type ) == false )
					continue;
					
				if( props[ GameDefine.PhotonCustomPropertiesKey.Type ].ToString() != "Coop")
					continue;
				
				// 参加できない
				if (!roomInfo.open) continue;

				// 満員
				if (roomInfo.maxPlayers <= roomInfo.playerCount) continue;

				// RoomId must hold an integer string, or int.Parse throws.
				roomID = int.Parse( props[ GameDefine.PhotonCustomPropertiesKey.RoomId ].ToString() );
				
				//指定されたIDなのかチェック
				if (!roomIds.Any (p => p == roomID))
					continue;

				GameObject listItem = InstantiatePrefab(m_RequestList, "ListItem_MultiplayCoopJoinRoom");
				listItem.GetComponent<ListItem_MultiplayCoopJoinRoom>().Init(createObjCount, roomInfo, DidTapJoining);

				createObjCount++;
			}
			
			// Once any item exists, the countdown and the scanning stop. With no matches the scan
			// repeats next frame and creates nothing.
			if (createObjCount > 0)
			{
				isCreateRoomobj = true;
			}
		}
	}
	
	void LateUpdate()
	{
		// PopupInit中に並び替えが効かない問題対処
		m_RequestList.GetComponent<UIGrid>().enabled = true;
	}

	/// <summary>
	/// ポップアップ消す
	/// </summary>
    private void PopupClose()
    {
		// The disconnect callback is removed first, so the popup's own disconnect does not raise
		// the connection-failed message.
		m_photonLobby.RemoveOnDisconnectedCallback(OnDisconnectedCallback);
		m_photonLobby.DisconnectServer();
		if (m_lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockEnd();
		}
		Destroy(this.gameObject);

		// タグの残りかすを破棄しといた方がよさそうなので一応
		GameStateManager.CoopRoomIdFromURLScheme = 0;
    }

	void DidTapJoining( ListItem_MultiplayCoopJoinRoom item )
	{
		m_selectJoinRoom = item;

		if (m_selectJoinRoom == null)
		{
			return;
		}
		
		// フレンドリスト取得
		ReqFriendList p = new ReqFriendList();
		p.FILTER = new int[] { 1, 2, 3 };
		p.OFFSET = 0;
		p.LIMIT = 0;
		// On a request error nothing is joined. On success the room's RoomId, QuestCN and
		// TacticsId properties are copied into GameStateManager before JoinRoom, so later scenes
		// can read them.
		p.OnFinishEvent += ( bool error ) => 
		{
			if(error)
				return;

			ExitGames.Client.Photon.Hashtable props = m_selectJoinRoom.Info.customProperties;
			GameStateManager.CoopRoomID			= props[ GameDefine.PhotonCustomPropertiesKey.RoomId  ].ToString();
			GameStateManager.CoopQuestCN		= int.Parse( props[ GameDefine.PhotonCustomPropertiesKey.QuestCN  ].ToString() );
			GameStateManager.TacticsId			= int.Parse( props[ GameDefine.PhotonCustomPropertiesKey.TacticsId].ToString() );

			//ルーム参加
			m_photonLobby.JoinRoom( m_selectJoinRoom.Info.name );
			// Input lock is released here once; the flag is cleared so OnJointedCallback and
			// PopupClose do not release it again.
			if (m_lockFlag)
			{
				LockInputManager.SharedInstance.UnlockBlockEnd();
				m_lockFlag = false;
			}

			// 処理したのでクリアしとく
			GameStateManager.CoopRoomIdFromURLScheme = 0;
		};
		NetworkManager.ConnectBy( p );
	}
	
	void OnJointedCallback ()
	{
		// The failure callback is cleared because the join has succeeded and this popup is about
		// to be destroyed.
		m_photonLobby.SetOnPhotonJoinRoomFailedCallback( null );

		// Incoming Photon messages are held back while the scene changes.
		PhotonNetwork.isMessageQueueRunning = false;

		GameStateManager.IsCoopPlay = true;
		GameStateManager.IsKairoku = false;
		GameStateManager.ClearChatLog();

		GameStateManager.m_isNavigationPlayerArmy = false;

		// When the join started from DidTapJoining, m_lockFlag was already cleared there.
		if (m_lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockEnd();
		}
		Destroy(this.gameObject);

		Scenes.Change( ESceneID.eCOOP_LOBBY, null );
	}

	void OnJoinLobbyCallback()
	{
		//自身の情報をカスタムプロパティに設定
		ExitGames.Client.Photon.Hashtable myCustomProp = new ExitGames.Client.Photon.Hashtable();
		// Rank, user id, deck number and tactics rank are published as player properties. The
		// callback then removes itself, so this runs only for the first lobby join.
		myCustomProp[GameDefine.PhotonCustomPropertiesKey.Rank] = BRARIVELApp.UserData.Rank.ToString();
		myCustomProp[GameDefine.PhotonCustomPropertiesKey.UserId] = BRARIVELNetwork.UserAccount.UserID;
		myCustomProp[GameDefine.PhotonCustomPropertiesKey.DeckID] = GameStateManager.UserData.m_deckNumber;

		// 作戦ランクをPhotonに登録
		myCustomProp[GameDefine.PhotonCustomPropertiesKey.TacticsRank] = BRARIVELApp.UserData.CoopMilitaryExploits.ToString();
		
		//プロパティの設定
		PhotonNetwork.player.SetCustomProperties( myCustomProp );
		m_photonLobby.RemoveOnJointLobbyCallback (OnJoinLobbyCallback);
	}

    /// <summary>
    /// 接続に失敗した際に
    /// </summary>
	void OnDisconnectedCallback()
	{
        //ルーム待機サーバから切断された場合にリセットする
        NetworkManager.Reset();

        //ポップアップすべて消す
        PopupManager.RemoveAllPopup();

        //接続に失敗したポップアップ
        PopupOK popup = PopupManager.Create<PopupOK>( "PopupOK" );
        popup.Init( Localization.Get( "HOME_ROOM_ANNOUNCE_CONNECT_FAILED" ), null );
	}

	/// <summary>
	/// Clears the selection on the tapped item, then, like the disconnect handler, resets the
	/// network, removes all popups and shows a cannot-join message.
	/// </summary>
	void OnPhotonJoinRoomFailedCallback()
	{
		if( m_selectJoinRoom != null )
		{
			m_selectJoinRoom.ReleaseSelect();
		}

		//ルーム待機サーバから切断された場合にリセットする
		NetworkManager.Reset();
		
		//ポップアップすべて消す
		PopupManager.RemoveAllPopup();
		
		//接続に失敗したポップアップ
		PopupOK popup = PopupManager.Create<PopupOK>( "PopupOK" );
		popup.Init( Localization.Get( "HOME_ROOM_ANNOUNCE_CANNOTJOIN" ), null );
	}
}
