/*
 * Wraps Photon matchmaking for one Unity component: connecting with an app id and version taken
 * from the cached URL table when one is present, creating, listing and joining rooms, and
 * disconnecting. Photon reports outcomes later through the On... methods. These record a failure
 * kind, show popups and forward events to handlers that other code registers through the Add,
 * Remove and Set methods.
 */
using UnityEngine;
using System;
using BRARIVEL;

// マッチング
public class PhotonLobby : MonoBehaviour
{
	/// <summary>
	/// Entries line up with EPhotonErr in declaration order, so (int)err picks the matching text
	/// and eNone maps to the empty string. A new enum value needs a message at the same position.
	/// </summary>
	public readonly static string[] cErrMsgList = new string[]
	{
		string.Empty,
		"Photonサーバーへの接続に失敗しました",
		"ルームの作成に失敗しました",
		"ルームへの接続に失敗しました",
		"ランダム接続の失敗しました",
	};

	public enum EPhotonErr
	{
		eNone,
		eConnectFailed,
		eCreateRoomFailed,
		eJoinRoomFailed,
		eRandomJoinFailed,
	}

	public void Awake()
	{
		ResetAllCallbacks();
	}

	/// <summary>
	/// Clears all six handlers, including the single-slot join-failed and room-list handlers, so
	/// anything wanted afterwards must be registered again.
	/// </summary>
	public void ResetAllCallbacks()
	{
		m_onJointRoomCallback = null;
		m_onDisconnectedCallback = null;
		m_onJointLobbyCallback = null;
		m_onPhotonPlayerDisconnectedCallback = null;
		m_onPhotonJoinRoomFailedCallback = null;
		m_onReceivedRoomListUpdateCallback = null;
	}

	#region プロパティ

	public string PlayerName
	{
		get { return PhotonNetwork.playerName; }
		// Setting "A" stores "A隊", and setting null stores just "隊" because string.Empty + null is
		// empty. The getter returns the suffixed name.
		set { PhotonNetwork.playerName = string.Empty + value + "隊"; }
	}

	public EPhotonErr PhotonErr
	{
		get { return m_photonErrType; }
	}

	public bool IsConnected 
	{
		get { return PhotonNetwork.connected; }
	}
	#endregion

	#region コールバックの設定

	public delegate void Callback();
	/// <summary>
	/// Handlers are combined with +=, so adding the same method twice makes it run twice per event
	/// and needs two removals.
	/// </summary>
	public void AddOnJointRoomCallback( Callback onJointRoomCallback )
	{
		m_onJointRoomCallback += onJointRoomCallback;
	}

	public void RemoveOnJointRoomCallback( Callback onJointRoomCallback )
	{
		if( m_onJointRoomCallback != null )
		{
			m_onJointRoomCallback -= onJointRoomCallback;
		}
	}

	public void AddOnJointLobbyCallback( Callback onJointLobbyCallback )
	{
		m_onJointLobbyCallback += onJointLobbyCallback;
	}

	public void RemoveOnJointLobbyCallback( Callback onJointLobbyCallback )
	{
		if( m_onJointLobbyCallback != null )
		{
			m_onJointLobbyCallback -= onJointLobbyCallback;
		}
	}

	public void AddOnDisconnectedCallback( Callback onDisconnectedCallback )
	{
		m_onDisconnectedCallback += onDisconnectedCallback;
	}

	public void RemoveOnDisconnectedCallback( Callback onDisconnectedCallback )
	{
		if( m_onDisconnectedCallback != null )
		{
			m_onDisconnectedCallback -= onDisconnectedCallback;
		}
	}

	public void AddOnPhotonPlayerDisconnectedCallback( Callback onDisconnectedCallback )
	{
		m_onPhotonPlayerDisconnectedCallback += onDisconnectedCallback;
	}

	public void RemoveOnPhotonPlayerDisconnectedCallback( Callback onDisconnectedCallback )
	{
		m_onPhotonPlayerDisconnectedCallback -= onDisconnectedCallback;
	}

	/// <summary>
	/// Unlike the Add methods, this replaces any earlier handler; passing null clears it.
	/// </summary>
	public void SetOnPhotonJoinRoomFailedCallback(System.Action callback)
	{
		m_onPhotonJoinRoomFailedCallback = callback;
	}

	public void SetOnReceiveRoomListUpdateCallback(System.Action callback)
	{
		m_onReceivedRoomListUpdateCallback = callback;
	}
	#endregion

	#region 開始処理
	private const string CONNECT_SETTING = "1.11";
	private const string PHOTON_ID = "YOUR_PHOTON_APP_ID";
	public bool StartConnectServer()
	{
		// Only a peer still in the PeerCreated state connects; any later state returns false
		// without touching the settings.
		if (PhotonNetwork.connectionStateDetailed != PeerState.PeerCreated)
		{
			return false;
		}

		string id = PHOTON_ID;
		// A non-empty PHOTON_ID entry from the response cache overrides the built-in id. It must
		// be written to the settings before ConnectUsingSettings reads them.
		if (!string.IsNullOrEmpty(BRARIVEL.Net.NetworkManager.ResponseCache.URL.GetURL("PHOTON_ID"))) { id = BRARIVEL.Net.NetworkManager.ResponseCache.URL.GetURL("PHOTON_ID"); }
		PhotonNetwork.PhotonServerSettings.AppID = id;

		string version = CONNECT_SETTING;
		if (!string.IsNullOrEmpty(BRARIVEL.Net.NetworkManager.ResponseCache.URL.GetURL("PHOTON_VER"))) { version = BRARIVEL.Net.NetworkManager.ResponseCache.URL.GetURL("PHOTON_VER"); }
		return PhotonNetwork.ConnectUsingSettings(version);
	}
	#endregion

	#region 部屋作成

	public void CreateRoom(string roomName, byte maxPlayerNum)
	{
		m_photonErrType = EPhotonErr.eNone;
		// The outcome arrives later through a callback, so PhotonErr read right after this call is
		// still eNone.
		PhotonNetwork.CreateRoom(roomName, new RoomOptions() { maxPlayers = maxPlayerNum }, null);
	}
	#endregion

	#region 部屋検索

	public RoomInfo[] GetRoomList()
	{
		return PhotonNetwork.GetRoomList();
	}
	#endregion

	#region 部屋への参加

	public void JoinRoom(string roomName)
	{
		m_photonErrType = EPhotonErr.eNone;
		PhotonNetwork.JoinRoom(roomName);
	}
	#endregion

	#region 終了処理

	//サーバーから退出処理
	public void DisconnectServer()
	{
		if (PhotonNetwork.connectionState == ConnectionState.Disconnected ||
			PhotonNetwork.connectionState == ConnectionState.Disconnecting)
		{
			return;
		}

		PhotonNetwork.Disconnect();
	}
	#endregion

	#region callback

	public void OnJoinedRoom()
	{
		if( m_onJointRoomCallback != null )
		{
			m_onJointRoomCallback();
		}
	}


	//部屋の作成に失敗したかどうか
	private void OnPhotonCreateRoomFailed()
	{
		// Photon calls these handlers by method name, so they run even though they are private and
		// stop running if renamed. A create failure only records the error and shows a popup with
		// no follow-up action.
		m_photonErrType = EPhotonErr.eCreateRoomFailed;

		var ok = PopupManager.Create<PopupOK>("PopupOK");
		ok.Init(Localization.Get("ON_PHOTON_CREATE_ROOM_FAILED"), null, true);
	}

	//部屋への参加に失敗したかどうか
	private void OnPhotonJoinRoomFailed()
	{
		m_photonErrType = EPhotonErr.eJoinRoomFailed;

		var ok = PopupManager.Create<PopupOK>("PopupOK");
		// The message key depends on GameStateManager.IsPvP. The handler from
		// SetOnPhotonJoinRoomFailedCallback is passed to the popup rather than called here.
		ok.Init(Localization.Get(GameStateManager.IsPvP ? "PVP_ANNOUNCE_ROOM_JOIN_FAILED" : "ON_PHOTON_JOIN_ROOM_FAILED"), m_onPhotonJoinRoomFailedCallback, true);
	}

	//ランダムに参加した時に失敗したかどうか
	private void OnPhotonRandomJoinFailed()
	{
		m_photonErrType = EPhotonErr.eRandomJoinFailed;

		var ok = PopupManager.Create<PopupOK>("PopupOK");
		ok.Init(Localization.Get("ON_PHOTON_RANDOM_JOIN_FAILED"), null, true);
	}

	//マスタークライアントが離れたかどうか
	private void OnMasterClientSwitched()
	{
		// In PvP, each client that receives the switch writes its own suffixed name, its rank as a
		// string and its user id into the host keys, then pushes the whole property table back.
		if (GameStateManager.IsPvP)
		{
			if (PhotonNetwork.room != null)
			{
				var room = PhotonNetwork.room.customProperties;
				room[GameDefine.PhotonCustomPropertiesKey.HostName] = PlayerName;
				room[GameDefine.PhotonCustomPropertiesKey.HostRank] = BRARIVELApp.UserData.Rank.ToString();

				room[GameDefine.PhotonCustomPropertiesKey.HostId] = BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;

				PhotonNetwork.room.SetCustomProperties(room, null, false);
			}
		}
	}

	//部屋の作成に成功したかどうか
	private void OnCreatedRoom()
	{
	}

	//ロビーに入ったかどうか
	private void OnJoinedLobby()
	{
		if ( m_onJointLobbyCallback != null )
		{
			m_onJointLobbyCallback();
		}
	}

	//部屋を出たかどうか
	private void OnLeftRoom()
	{
	}

	//ロビーを出たかどうか
	private void OnLeftLobby()
	{
	}

	//Photonから切断された時
	private void OnDisconnectedFromPhoton()
	{
		if ( m_onDisconnectedCallback != null )
		{
			m_onDisconnectedCallback();
		}
	}

	//Photonへの接続に失敗した時
	private void OnFailedToConnectToPhoton(object parameters)
	{
		// Records the error only; no popup or handler runs, so the failure is visible only through
		// PhotonErr.
		m_photonErrType = EPhotonErr.eConnectFailed;
	}

	//プレイヤーが落けたかどうか。
	public void OnPhotonPlayerDisconnected( PhotonPlayer player )
	{
		if( m_onPhotonPlayerDisconnectedCallback != null )
		{
			m_onPhotonPlayerDisconnectedCallback();
		}
	}

	//ルーム一覧の受け取りに成功したかどうか
	private void OnReceivedRoomListUpdate()
	{
		if( m_onReceivedRoomListUpdateCallback != null )
		{
			m_onReceivedRoomListUpdateCallback();
		}
	}
	#endregion

	/// <summary>
	/// Starts at eNone and is reset only by CreateRoom and JoinRoom; StartConnectServer leaves any
	/// earlier value in place.
	/// </summary>
	private EPhotonErr m_photonErrType = EPhotonErr.eNone;

	Callback m_onJointRoomCallback;
	Callback m_onJointLobbyCallback;
	Callback m_onDisconnectedCallback;
	Callback m_onPhotonPlayerDisconnectedCallback;
	Action m_onPhotonJoinRoomFailedCallback = null;
	Action m_onReceivedRoomListUpdateCallback = null;
}
