/*
 * Runs the PvP lobby and matchmaking screen over Photon, from connecting to the lobby, through
 * creating or joining a room, to the hand-off into the battle scene. Start adds a PhotonLobby
 * component and registers join, lobby and disconnect handlers. Each UpdateView_ method swaps the
 * shown view and stores the back action that DidTapBack later runs. When both players are ready,
 * StartPvP runs a coroutine chain: a deck request, AP consumption, then the host calls the
 * battle-start API and reports the result by RPC while the guest polls for it.
 * IsPlayerDisconnected and the static IsSceneChangedBattle are shared by the disconnect handler
 * and that chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes.PvP;

/// <summary>
/// Multiplayer PvP 通信
/// </summary>
public class Screen_MultiplayPvP : UIBase {

	//--------------------------------
	// 通信
	//--------------------------------
	private static readonly int sc_iPvPPlayerNum = 2;

	/// <summary>
	/// Holds the single live instance, set in Awake and cleared in OnDestroy; views such as
	/// View_MultiplayPvPPlanning reach the screen through it.
	/// </summary>
	public static Screen_MultiplayPvP SharedInstance;

	public UnityEngine.GameObject m_btnMask;
	public UnityEngine.GameObject m_objRoomID;
	public UILabel m_labRoomID;
	public UnityEngine.GameObject m_prfChat;

	/// <summary>
	/// Set just before the switch to the battle scene; while it is true, OnDisconnectedCallback
	/// ignores disconnects, so leaving Photon at that point shows no error popup.
	/// </summary>
	public static bool IsSceneChangedBattle	{ get; set; }
	/// <summary>
	/// Set by OnDisconnectedCallback; the start coroutines check it between steps and stop early
	/// once it is true.
	/// </summary>
	public bool IsPlayerDisconnected		{ get; set; }

	public NW_PvPLobby MyPvPLobby			{ get; private set; }

	public bool IsStarted { get; private set; }

	/// <summary>
	/// Networked object created when a room is joined; its PhotonView carries every RPC this class
	/// sends, and ReadyBtnEvent and SetKick skip the send while it is null.
	/// </summary>
	private GameObject m_photonUserObj;
	private GameObject m_rootBtnSet;
	private GameObject m_rootBackBtnSet;


	/// <summary>
	/// These three fields hold the host's battle-start result for the guest: FinishPvPRequest fills
	/// them and WaitStartPvPBattle reads them.
	/// </summary>
	private bool IsStartRequestFinished;
	private bool IsStartRequestSucceed;
	/// <summary>
	/// Nothing in this class clears this flag, so the disconnect popup coroutine is started at most
	/// once per instance.
	/// </summary>
	private bool IsAlreadyExecDisconnectedProc;
	private string StartRequestPopupString;

	private PhotonLobby m_photonLobby = null;

	/// <summary>
	/// Back-button action, replaced through BackButtonEvent each time the view changes.
	/// </summary>
	private System.Action m_didTapBack;

	public static PhotonLobby PhotonLobby
	{
		// Returns null when no screen instance exists, so callers must check the result before
		// use.
		get { return (SharedInstance == null) ? null : SharedInstance.m_photonLobby; }
	}

	private void Awake()
	{
		// A second instance destroys itself and leaves the first one as SharedInstance.
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}

		SharedInstance = this;
		IsSceneChangedBattle = false;
	}

	protected override void OnDestroy()
	{
		// Only the registered instance clears the reference, so a destroyed duplicate does not
		// wipe it.
		if (SharedInstance == this)
			SharedInstance = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// The lobby component is created and starts connecting before the callbacks are added;
		// every handler below relies on m_photonLobby being set.
		m_photonLobby = this.gameObject.AddComponent<PhotonLobby>();
		m_photonLobby.StartConnectServer();

		// ニックネームを決定
		m_photonLobby.PlayerName = BRARIVELApp.UserData.Name;
		// Room join, lobby join and disconnect each go to a handler below; the lobby handler
		// removes itself after its first call.
		m_photonLobby.AddOnJointRoomCallback(OnJointedCallback);
		m_photonLobby.AddOnJointLobbyCallback(OnJoinLobbyCallback);
		m_photonLobby.AddOnDisconnectedCallback(OnDisconnectedCallback);

		UIButton btn_back = this.GetScript<UIButton>("btn_back");
		EventDelegate.Add(btn_back.onClick, this.DidTapBack);

		m_btnMask.SetActive(true);
		this.UpdateView_MultiplayJoinLobby();
		// Looked up after the first view is shown; the room views hide this back-button group and
		// restore it later.
		m_rootBackBtnSet = this.GetScript<Transform>("Buttn_set/Anchor_R").gameObject;
	}

	void OnApplicationPause(bool bPause)
	{
		// Going to the background drops the Photon connection.
		if (bPause && m_photonLobby != null)
			m_photonLobby.DisconnectServer();
	}

	void DidTapBack()
	{
		// Null until a view sets a back action; in that case only the sound plays.
		if (this.m_didTapBack != null)
			m_didTapBack();

		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	private void DidTapGoToHome()
	{
		// 切断コールバックの削除
		m_photonLobby.RemoveOnDisconnectedCallback(OnDisconnectedCallback);
		m_photonLobby.DisconnectServer();

		GameStateManager.IsPvP = false;
		Scenes.Change(ESceneID.eHOME);
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	// ロビー接続中の表示
	public void UpdateView_MultiplayJoinLobby()
	{
		m_btnMask.SetActive(true);

		// The same action goes to the indicator and becomes the back action, so both lead to
		// UpdateScreen_MultiplayTop, which disconnects.
		Action action = () =>
		{
			UpdateScreen_MultiplayTop();
		};

		GameObject indicator = this.UpdateView("Multiplay_Popup_Indicator", UIBase.AnimeType.NONE);
		indicator.GetComponent<Multiplay_Popup_Indicator>().Init("模擬戦ロビーに接続しています", action, null, true);

		this.BackButtonEvent(action);
	}

	/// <summary>
	/// PvP、任意番組のトップ画面; 
	/// </summary>
	public void UpdateView_MultiplayPvPTop()
	{
		// Called again on every return to the top view, not only from Start.
		m_photonLobby.StartConnectServer();
		GameObject view = this.UpdateView("View_MultiplayPvPTop", UIBase.AnimeType.NONE);
		view.GetComponent<View_MultiplayPvPTop>().Init();

		// Coming back to this view from a room leaves that room.
		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom();
		}

		m_btnMask.SetActive(true);

		this.BackButtonEvent(() =>
		{
			UpdateScreen_MultiplayTop();
		});
	}

	/// <summary>
	/// PvPのルームに入ったときの画面。
	/// </summary>
	public void UpdateView_MultiplayPvPJoinRoom(RoomInfo roomInfo)
	{
		GameStateManager.IsPvP = true;
		GameStateManager.IsKairoku = false;

		// Only properties listed in customRoomPropertiesForLobby at room creation appear on a
		// lobby RoomInfo; RoomId is one of them and is passed to the room view.
		ExitGames.Client.Photon.Hashtable prop = roomInfo.customProperties;
		m_photonLobby.JoinRoom(roomInfo.name);

		m_rootBackBtnSet.SetActive(false);

		// Unregisters itself, brings back the back buttons, clears the PvP flag and returns to the
		// room list; the same closure goes to both the view and the lobby.
		System.Action OnPhotonJoinRoomFailed = () =>
		{
			m_photonLobby.SetOnPhotonJoinRoomFailedCallback(null);
			m_rootBackBtnSet.SetActive(true);
			GameStateManager.IsPvP = false;
			this.UpdateView_MultiplayPvPSearchRoom();
		};

		GameObject view = this.UpdateView("View_MultiplayPvPRoomTop", UIBase.AnimeType.NONE);
		view.GetComponent<View_MultiplayPvPRoomTop>().Init(prop[GameDefine.PhotonCustomPropertiesKey.RoomId] + "", OnPhotonJoinRoomFailed);
		m_photonLobby.SetOnPhotonJoinRoomFailedCallback(OnPhotonJoinRoomFailed);
	}

	/// <summary>
	/// 味方募集一覧画面
	/// </summary>
	public void UpdateView_MultiplayPvPSearchRoom()
	{
		GameObject view = this.UpdateView("View_MultiplayPvPSearchRoom", UIBase.AnimeType.NONE);
		view.GetComponent<View_MultiplayPvPSearchRoom>().Init();

		if (PhotonNetwork.room != null)
		{
			PhotonNetwork.LeaveRoom();
		}

		this.BackButtonEvent(() =>
		{
			this.UpdateView_MultiplayPvPTop();
		});
	}

	/// <summary>
	/// PvPへの募集部屋。
	/// </summary>
	public void UpdateView_MultiplayPvPRoom(string strRoomID)
	{
		// The view is built only after the time sync succeeds; on error, the current view and back
		// action stay as they are.
		APManager.SyncTime((error) =>
		{
			if (error) return;

			GameObject view = this.UpdateView("View_MultiplayPvPRoomTop", UIBase.AnimeType.NONE);
			// This closure brings back the back buttons, clears the PvP flag and returns to the
			// top view.
			view.GetComponent<View_MultiplayPvPRoomTop>().Init(strRoomID, () => 
			{
				m_rootBackBtnSet.SetActive(true);
				GameStateManager.IsPvP = false;
				this.UpdateView_MultiplayPvPTop();
			});

			m_btnMask.SetActive(false);
			m_rootBackBtnSet.SetActive(false);
			GameStateManager.IsPvP = true;
			GameStateManager.IsKairoku = false;
		});
	}

	/// <summary>
	/// 模擬戦立案所からの部屋立案画面。
	/// </summary>
	public void UpdateView_MultiplayPvPPlanning()
	{
		GameObject view = this.UpdateView("View_MultiplayPvPPlanning", UIBase.AnimeType.NONE);
		view.GetComponent<View_MultiplayPvPPlanning>().Init();

		if (PhotonNetwork.room != null)
			PhotonNetwork.LeaveRoom();

		this.BackButtonEvent(() =>
		{
			this.UpdateView_MultiplayPvPTop();
		});
	}

	/// <summary>
	/// PvP用のルーム作成。
	/// </summary>
	public void UpdateView_CreatePvPRoom()
	{
		// Random.Range with int bounds excludes the maximum, so number runs from 1 to 999998; D6
		// pads it to six digits, so 42 becomes "000042".
		int number = UnityEngine.Random.Range(1, 999999);
		string format = "" + number.ToString("D6");

		// カスタムプロパティ作成
		ExitGames.Client.Photon.Hashtable p = new ExitGames.Client.Photon.Hashtable();
		p[GameDefine.PhotonCustomPropertiesKey.HostName] = m_photonLobby.PlayerName;
		p[GameDefine.PhotonCustomPropertiesKey.HostRank] = BRARIVELApp.UserData.Rank.ToString();
		p[GameDefine.PhotonCustomPropertiesKey.HostId] = BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;
		p[GameDefine.PhotonCustomPropertiesKey.RoomId] = format;
		p[GameDefine.PhotonCustomPropertiesKey.Type] = "PvP";
		p[GameDefine.PhotonCustomPropertiesKey.PvPRecorde] = GameStateManager.UserData.GetPvPRecorde();
		p[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP] = BRARIVELApp.UserData.EscapeLastPvP;
		// The room name is the same six-digit string as RoomId, so the Photon room name and the
		// displayed room code match.
		string roomName = "" + number.ToString("D6");
		RoomOptions options = new RoomOptions();
		options.isVisible = true;
		options.isOpen = true;
		// sc_iPvPPlayerNum caps the room at two players.
		options.maxPlayers = (byte)sc_iPvPPlayerNum;
		options.customRoomProperties = p;
		// The keys listed here are the properties visible to players browsing the lobby, and
		// UpdateView_MultiplayPvPJoinRoom reads them from RoomInfo.
		options.customRoomPropertiesForLobby = new string[] {
			GameDefine.PhotonCustomPropertiesKey.HostName
			, GameDefine.PhotonCustomPropertiesKey.HostRank
			, GameDefine.PhotonCustomPropertiesKey.RoomId
			, GameDefine.PhotonCustomPropertiesKey.Type
			, GameDefine.PhotonCustomPropertiesKey.HostId
			, GameDefine.PhotonCustomPropertiesKey.PvPRecorde
			, GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP
		};
		
		//ルーム作成
		PhotonNetwork.CreateRoom(roomName, options, null);

		//ルーム
		UpdateView_MultiplayPvPRoom(format);
	}

	// ロビーに戻る＝Photon切断
	private void UpdateScreen_MultiplayTop()
	{
		// Reset so that the next session starts with disconnect handling active.
		IsSceneChangedBattle = false;

		// 切断コールバックの削除
		m_photonLobby.RemoveOnDisconnectedCallback(OnDisconnectedCallback);
		m_photonLobby.DisconnectServer();

		Scene_Multiplay.UpdateScreen_MultiplayTop();
	}

	// 戻るボタンの挙動
	private void BackButtonEvent(System.Action didTapBack)
	{
		this.m_didTapBack = didTapBack;
	}

	/// <summary>
	///　ルーム参加動作。
	/// </summary>
	private void UpdateJoinRoom()
	{
	}

	#region Callback

	// フォトンサーバーへ参加の通知を受けた（まだコンタクトが無い段階）
	private void OnJointedCallback()
	{
		// Instantiated over the network so that both clients have the object whose PhotonView
		// carries the RPCs.
		m_photonUserObj = PhotonNetwork.Instantiate("CoopPlay/PhotonPvPLobby", Vector3.zero, Quaternion.Euler(0, 0, 0), 0);
		MyPvPLobby		= m_photonUserObj.GetComponent<NW_PvPLobby>();
	}

	/// <summary>
	///ロビー参加
	/// </summary>
	private void OnJoinLobbyCallback()
	{
		//ランクなどの情報をカスタムプロパティにセット
		ExitGames.Client.Photon.Hashtable p = new ExitGames.Client.Photon.Hashtable();
		// These player properties are read back by ConnectReq_ShowDeck, NetStartPvPBattle and
		// _StartPvP; UserId and DeckID are stored as strings and parsed with int.Parse there.
		p[GameDefine.PhotonCustomPropertiesKey.Rank] = BRARIVELApp.UserData.Rank.ToString();
		p[GameDefine.PhotonCustomPropertiesKey.HP] = BRARIVELApp.UserData.MaxLife.ToString();
		p[GameDefine.PhotonCustomPropertiesKey.UserId] = BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID.ToString();
		p[GameDefine.PhotonCustomPropertiesKey.DeckID] = GameStateManager.UserData.m_deckNumber.ToString();

		int no = GameStateManager.UserData.m_deckNumber;
		p[GameDefine.PhotonCustomPropertiesKey.PvPDeckName] = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(no).NAME;
		p[GameDefine.PhotonCustomPropertiesKey.PvPRecorde] = GameStateManager.UserData.GetPvPRecorde();
		p[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP] = BRARIVELApp.UserData.EscapeLastPvP;

		PhotonNetwork.player.SetCustomProperties(p, null, false);
		//ロビー参加
		m_photonLobby.RemoveOnJointLobbyCallback(OnJoinLobbyCallback);
		this.UpdateView_MultiplayPvPTop();
	}

	/// <summary>
	///切断時
	/// </summary>
	private void OnDisconnectedCallback()
	{
		// Disconnects after the hand-off to the battle scene are ignored here.
		if (IsSceneChangedBattle)
			return;

		this.IsPlayerDisconnected = true;

		if (!IsAlreadyExecDisconnectedProc)
		{
			IsAlreadyExecDisconnectedProc = true;
			StartCoroutine(_OnDisconnectedCallback());
		}
	}

	private IEnumerator _OnDisconnectedCallback()
	{
		// 通信完了するまで待つ
		while (NetworkManager.IsExec)
			yield return null;

		// 通信回りは解放しておく
		NetworkManager.Reset();
		PopupManager.RemoveAllPopup();
		// Releases the input lock that _StartPvP may have set during the AP animation.
		if(LockInputManager.SharedInstance.IsLock == true) LockInputManager.SharedInstance.IsLock = false;

		PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
		// If no popup can be created, the screen goes straight back to the multiplay top.
		if(popup == null)
		{
			UpdateScreen_MultiplayTop();
			yield break;
		}

		popup.Init("模擬戦サーバーへの接続に失敗しました。", () => 
		{
			UpdateScreen_MultiplayTop();
		}, true);

		yield break;
	}

	#endregion

	#region Start PvP

	public void StartPvP()
	{
		// Guard against the StartPvP RPC arriving twice; ReadyBtnEvent or a failed attempt clears it.
		if (this.IsStarted) return;
		this.IsStarted = true;
		// Clears the guest's result fields so that a stale outcome from an earlier attempt is not
		// read.
		this.IsStartRequestFinished = false;
		this.IsStartRequestSucceed = false;
		this.StartRequestPopupString = string.Empty;

		StartCoroutine(_StartPvP());
	}

	public void ReadyBtnEvent()
	{
		// Clears IsStarted so that the RPC sent below can start a new attempt on this client too.
		this.IsStarted = false;
		this.IsStartRequestFinished = false;
		this.IsStartRequestSucceed = false;
		this.StartRequestPopupString = string.Empty;

		if (m_photonUserObj != null)
		{
			PhotonView view = m_photonUserObj.GetComponent<PhotonView>();
			// PhotonTargets.All includes the sender, so every player in the room, this client
			// included, receives the StartPvP call.
			view.RPC("StartPvP", PhotonTargets.All);
		}
	}

	public void SendChatMessage(string message)
	{
		// Sends the sender's name and the text to all players in the room.
		m_photonUserObj.GetComponent<PhotonView>().RPC("SendChatMessage", PhotonTargets.All, new object[] {
			m_photonLobby.PlayerName, message, -1
		});
	}

	public void SetKick()
	{
		if (m_photonUserObj != null)
		{
			PhotonView view = m_photonUserObj.GetComponent<PhotonView>();
			// Sent only to the other players, with true as its single argument.
			view.RPC("SetKick", PhotonTargets.Others, new object[] { true });
		}
	}

	private IEnumerator _StartPvP()
	{
		// 相手の装備品を取得
		{
			// co.Current holds the last value the nested coroutine yielded; each helper yields a
			// bool as its final value, which is read here as success or failure.
			IEnumerator co = this.ConnectReq_ShowDeck();
			yield return StartCoroutine(co);
			if (!(bool)co.Current)
			{
				this.IsStarted = false;
				yield break;
			}
		}

		// Each disconnect check ends the chain before the next network or scene step.
		if (this.IsPlayerDisconnected)
			yield break;

		// APを消費
		LockInputManager.SharedInstance.IsLock = true;
		if (APManager.SharedInstance != null)
		{
			yield return StartCoroutine(APManager.SharedInstance.PlayAnime(GameStateManager.UseApPvP));
		}
		if (LockInputManager.SharedInstance.IsLock == true) LockInputManager.SharedInstance.IsLock = false;

		if (this.IsPlayerDisconnected)
			yield break;

		// 戦闘ステージ開始
		IEnumerator coStart;
		// The master client calls the battle-start API; the other player waits for its RPC result.
		if (PhotonNetwork.isMasterClient)
		{
			// ホスト
			coStart = NetStartPvPBattle();
		}
		else
		{
			coStart = WaitStartPvPBattle();
		}

		// 対人戦の開始
		{
			IEnumerator co = coStart;
			yield return StartCoroutine(co);
			if (!(bool)co.Current)
			{
				this.IsStarted = false;
				yield break;
			}
		}

		if (this.IsPlayerDisconnected)
			yield break;

		IsSceneChangedBattle = true;

		BRARIVEL.Net.NetworkManager.ResponseCache.BATTLE = null;

		// ユーザーIDを取得
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			if (i >= GameStateManager.PvPUserIds.Length)
				break;
				
			PhotonPlayer player = PhotonNetwork.playerList[i];
			if (player == null)
				continue;
			int userId = int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId] + "");
			// 0は常に自分の情報を入れる。
            if (userId ==  BRARIVELNetwork.UserAccount.UserID)
			{
				GameStateManager.PvPUserIds[0] = userId;
			}
			else
			{
				GameStateManager.PvPUserIds[1] = userId;
			}
		}

		Scenes.Change(ESceneID.eBATTLE);
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	private IEnumerator ConnectReq_ShowDeck()
	{
		if (this.IsPlayerDisconnected)
		{
			yield return false;
			yield break;
		}

		ReqFriendShowDeck api = new ReqFriendShowDeck();
		// Holds one entry per player, indexed in playerList order; each entry carries that
		// player's user ID and the one deck number they published.
		api.LIST = new ReqFriendShowDeck_SendParent[sc_iPvPPlayerNum];

		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			PhotonPlayer player = PhotonNetwork.playerList[i];
			if (player == null)
				continue;

			ReqFriendShowDeck_SendParent sendData = new ReqFriendShowDeck_SendParent();
			sendData.USER_ID = int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId] + "");
			sendData.DECK = new ReqFriendShowDeck_SendChild[1];
			sendData.DECK[0] = new ReqFriendShowDeck_SendChild();
			sendData.DECK[0].NO = int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID] + "");

			api.LIST[i] = sendData;
		}

		IEnumerator co = this.Connect(api);
		yield return StartCoroutine(co);
		if (!(bool)co.Current)
		{
			yield return false;
			yield break;
		}

		// The start time is saved only after the deck request succeeds.
		BRARIVELApp.LocalQuestData.SaveStartTime();
		yield return true;
	}

	private IEnumerator NetStartPvPBattle()
	{
		bool isError = false;

		// 実行APIクラスオブジェクト取得 -----------------------------------
		ReqPvpBattleStart api = new ReqPvpBattleStart();

		// リクエストパラメータ設定 -----------------------------------
		// ユーザーパターン
		api.USER = new User[sc_iPvPPlayerNum];

		// api.USER is indexed in playerList order, the same as in ConnectReq_ShowDeck.
		for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
		{
			PhotonPlayer player = PhotonNetwork.playerList[i];
			if (player == null)
				continue;

			api.USER[i] = new User();
			api.USER[i].ID = int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId] + "");
		}
		//------------------------------------------------------------------

		#region callback
		api.OnFinishEvent += (isErr) => {isError = isErr;};
		#endregion
		// 実行 ------------------------------------------------------------
		BRARIVEL.Net.NetworkManager.ConnectBy(api);
		while (NetworkManager.IsExec)
			yield return null;

		// A disconnect during the request counts as a failure, so the guest is told the start
		// failed.
		if (this.IsPlayerDisconnected)
		{
			isError = true;
		}

		if (m_photonUserObj != null)
		{
			PhotonView view = m_photonUserObj.GetComponent<PhotonView>();
			// Sends the success flag and the response's popup JSON to the other player; the
			// guest's WaitStartPvPBattle waits on the fields that FinishPvPRequest sets.
			view.RPC("FinishPvPRequest", PhotonTargets.Others, new object[] { !isError, api.GetPopupJson() });
		}

		yield return !isError;
	}

	public void FinishPvPRequest(bool success, string popup)
	{
		// Sets the fields that WaitStartPvPBattle polls; NetStartPvPBattle sends an RPC with this
		// name and these two values.
		this.IsStartRequestFinished = true;
		this.IsStartRequestSucceed = success;
		this.StartRequestPopupString = popup;
	}

	private IEnumerator WaitStartPvPBattle()
	{
		// APIが実行されたのでインジケータを表示
		NetworkManager.DisplayConnectingIcon = true;
		// The guest gives up after 60 seconds of frame time, about 3600 frames at 60 fps, and
		// treats the start as failed.
		const float kForceFinishTime = 60f;
		float t = kForceFinishTime;

		while (!this.IsStartRequestFinished)
		{
			t -= Time.deltaTime;
			if (t <= 0f)
				break;

			yield return null;
		}

		// APIが実行されたのでインジケータを非表示
		NetworkManager.DisplayConnectingIcon = false;
		if (this.IsStartRequestSucceed)
		{
			// 対人戦開始成功
			yield return true;
			yield break;
		}

		// 通信エラー時のポップアップが含まれていれば、エラーポップアップを表示
		BRARIVEL.Net.ResPopup.Info popupInfo = null;
		// The popup string is parsed like a server response, and only the first POPUP entry is
		// used.
		if (!string.IsNullOrEmpty(this.StartRequestPopupString))
		{
			NetworkResponse response = null;

			NetworkResponseParser parser = NetworkResponseParser.Create();
			parser.OnFinishEvent += (d) => {response = d;};
			parser.Parse(System.Text.Encoding.UTF8.GetBytes(this.StartRequestPopupString));
			while (parser.IsExec)
				yield return null;
			parser.Dispose();

			if (response != null)
			{
				BRARIVEL.Net.ResPopup popup = response.GetData("POPUP") as BRARIVEL.Net.ResPopup;
				if (popup != null && popup.LIST != null && popup.LIST.Length > 0)
				{
					popupInfo = popup.LIST[0];
				}
			}
		}

		// When there is no popup to show, the guest disconnects from the server instead.
		if (popupInfo != null)
		{
			BRARIVEL.Net.NetworkManager.EnqueuePopup(popupInfo);
		}
		else if (m_photonLobby != null)
		{
			// ポップアップが無い場合は、強制的に切断してロビー取りにいく
			m_photonLobby.DisconnectServer();
		}

		yield return false;
	}

	/// <summary>
	/// Runs one request and yields true on success as its final value, for callers that read
	/// co.Current.
	/// </summary>
	IEnumerator Connect(BRARIVEL.Net.ReqBase api)
	{
		bool bError = false;
		api.OnFinishEvent += (bool error) => { bError = error; };
		BRARIVEL.Net.NetworkManager.ConnectBy(api);

		while (NetworkManager.IsExec)
			yield return null;

		yield return !bError;
	}
	#endregion
}
