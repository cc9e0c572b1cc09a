/*
 * Keeps shared Photon multiplayer state for coop and PvP play on a single persistent instance. It
 * spawns the local networked user object, collects the PhotonUserData components that register
 * with it, and answers per-player queries by slot or owner ID. In coop the master client rebuilds
 * a four-slot table of Photon player IDs each frame and sends changes by RPC; any master client
 * also decides battle-area leaders and battle permission. The master counts down the quest time
 * limit and broadcasts it, and some shared values are kept in room custom properties while others
 * stay in local dictionaries. Leaving the room or losing the connection goes through popups and a
 * coroutine that destroys this object and returns to the multiplay scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhotonDataBase : Photon.MonoBehaviour
{

	/// <summary>
	/// Values 0–3 are player slots and MAX is their count; NONE (99) is what this class checks for
	/// as "no slot assigned".
	/// </summary>
	public enum ePlayerNum
	{
		PLAYER0,
		PLAYER1,
		PLAYER2,
		PLAYER3,
		MAX,
		NONE = 99
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so GetInst returns null before Awake and after the
	/// object is destroyed.
	/// </summary>
	private static PhotonDataBase g_scrInst = null;
	public static readonly int sc_iMaxSpotNum = 30;
	public bool leftRoom;

	/// <summary>
	/// Static slot table: the index is the player slot and the value is a Photon player ID, or -1
	/// for an empty slot. The master overwrites it in UpdateMasterPlayerIdArr and sends the new
	/// array to other clients under the RPC name SetPlayerIds.
	/// </summary>
	private static int[] m_masterPlayerIdArr = new int[4] { -1, -1, -1, -1 };
	private const string CONNECT_SETTING = "1.3";
	private GameObject m_photonUserObj;
	private PhotonView m_photonView;
	private PhotonSerializeView m_photonSerializeView;
	private List<PhotonUserData> m_photonUserList = new List<PhotonUserData>();
	private bool m_bStart;
	/// <summary>
	/// Battle situation per spot number, sized sc_iMaxSpotNum (30); Awake sets every entry to 0.5.
	/// </summary>
	private float[] m_battleSituationList = new float[sc_iMaxSpotNum];
	/// <summary>
	/// Remaining seconds. It starts at 1, takes the quest LIMIT_TIME in coop Awake, is counted down
	/// by the master in CheckRoomStat, and is overwritten on other clients by SetGameTime.
	/// </summary>
	private float m_gameTime = 1.0f;
	/// <summary>
	/// Last value broadcast by the master; it is compared in whole seconds so sends happen about
	/// once per second.
	/// </summary>
	private float m_lastSendGameTime = 0.0f;
	private int m_firstConquerSpot = -1;
	/// <summary>
	/// Room member count the master saw on the previous update; a change forces the slot table to
	/// be sent again.
	/// </summary>
	private int m_masterPlayerNum = 0;
	private bool bEnableChat = true;
	private System.DateTime lastChatTime = System.DateTime.Now;

	public bool IsGameStart() { return m_bStart; }
	public GameObject PhotonUserObj { get { return m_photonUserObj; } }
	public PhotonView PhotonView { get { return m_photonView; } }
	public bool IsAppearBoss { get; set; }
	public bool IsGameClear { get; set; }
	public bool IsFinishRequested { get; set; }
	public bool EnableHideBossBlock { get; set; }
	public bool IsReleaseRoom { get; set; }
	public bool IsEnableReturnMultyplayRobby { get; set; }

	public int FirstConquerSpot
	{
		get { return m_firstConquerSpot; }
		set { m_firstConquerSpot = value; }
	}
	public bool IsPlayedEnemyHomeAnm { get; set; }

	// 無期限戦闘か
	public bool IsNoLimitTime { get; private set; }

	/// <summary>
	/// Chat throttle. Setting false records the time, and the getter turns chat back on once at
	/// least one second has passed. Example: set false at t=0, a read at t=0.4 returns false and a
	/// read at t=1.2 returns true.
	/// </summary>
	public bool IsEnableChat
	{
		get
		{
			if (!bEnableChat)
			{
				if ((System.DateTime.Now - lastChatTime).TotalSeconds >= 1) bEnableChat = true;
			}
			return bEnableChat;
		}

		set
		{
			bEnableChat = value;
			if (!bEnableChat) lastChatTime = System.DateTime.Now;
		}
	}

	public class EntryPlayerInfo
	{
		public string name;
		public string team;
	}
	private List<EntryPlayerInfo> m_entryPlayerList = new List<EntryPlayerInfo>();

	/// <summary>
	/// Takes a snapshot of each registered user's player name and code name. GetCoopResultArray
	/// adds snapshot entries whose team is missing from the current players, so players who have
	/// left still get a row. Entries are appended without clearing, but the result builder skips
	/// any team already listed.
	/// </summary>
	public void SetEntryPlayerInfo()
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (userData == null || userData.gameObject == null) continue;
			if (userData.gameObject.GetComponent<PhotonView>() == null) continue;

			NW_BattleController battle = userData.gameObject.GetComponent<NW_BattleController>();
			EntryPlayerInfo info = new EntryPlayerInfo();
			info.name = battle.m_playerName;
			info.team = battle.m_codeName;
			m_entryPlayerList.Add(info);
		}
	}

	/// <summary>
	/// Sets the singleton, keeps the object across scene loads, resets spot situations and flags,
	/// and resumes Photon's message queue.
	/// </summary>
	void Awake()
	{
		g_scrInst = this;
		DontDestroyOnLoad(this.gameObject);

		for (int i = 0; i < m_battleSituationList.Length; ++i) m_battleSituationList[i] = 0.5f;

		IsAppearBoss = false;
		EnableHideBossBlock = false;
		IsPlayedEnemyHomeAnm = false;
		IsGameClear = false;
		IsFinishRequested = false;
		IsEnableReturnMultyplayRobby = true;

		PhotonNetwork.isMessageQueueRunning = true;

		if (GameStateManager.IsCoopPlay)
		{
			// Questのデータ参照して戦闘時間決める
			BRARIVEL.Net.Master.MstQuest.List data = BRARIVEL.Net.Master.MasterDataManager.Master.QUEST.GetQuestDetailedInfo(GameStateManager.CoopQuestCN);
			// Returning here also skips InitCoopParam and the auto-sleep setting below.
			if (data == null) return;

			// A positive LIMIT_TIME gives a timed battle; zero or less marks the battle as having
			// no time limit, and m_gameTime keeps its starting value.
			if (data.LIMIT_TIME > 0)
			{
				// クエストのデータから時間取得して代入
				m_gameTime = data.LIMIT_TIME;

				IsNoLimitTime = false;
			}
			else
			{
				IsNoLimitTime = true;
			}

			InitCoopParam();
		}

		// スリープを無効にする
		SceneChanger.SetIgnoreAutoSleep(true);
	}

	/// <summary>
	/// Registration runs as a coroutine because it has to wait for the master to place this client
	/// in the slot table.
	/// </summary>
	void Start()
	{
		StartCoroutine(InitPlayerData());
	}

	public static PhotonDataBase GetInst()
	{
		return g_scrInst;
	}

	void OnDestroy()
	{
		g_scrInst = null;

		// スリープを有効に戻す
		SceneChanger.SetIgnoreAutoSleep(false);
	}

	/// <summary>
	/// Per-frame order: slot table refresh (coop master only), battle permission (master only),
	/// then room status and timer. Finally the master flag is copied into this client's own
	/// serialize view.
	/// </summary>
	void Update()
	{
		UpdateMasterPlayerIdArr();
		UpdateAllowBattle();

		CheckRoomStat();

		// アイテムボックスの長押し対策
		PhotonSerializeView sv = GetMyPhotonSerializeView();
		if (sv != null) sv.IsMasterClient = PhotonNetwork.isMasterClient;
	}

	/// <summary>
	/// Returns at once until this client's serialize view exists and has a slot. In PvP
	/// AddPhotonPlayer1 never assigns m_photonSerializeView, so in PvP this method does nothing.
	/// </summary>
	private void CheckRoomStat()
	{
		if (m_photonSerializeView == null || m_photonSerializeView.PlayerNum == ePlayerNum.NONE)
		{
			return;
		}
		// leftRoom is a one-shot request and is cleared before disconnecting, so it fires once.
		if (leftRoom)
		{
			leftRoom = false;
			PhotonNetwork.Disconnect();
		}
		if (PhotonNetwork.isMasterClient && IsGameStart() && IsNoLimitTime == false)
		{
			m_gameTime -= Time.deltaTime;
			if (m_gameTime < 0) m_gameTime = 0;

			// The casts truncate. With 59.9 last sent (59) and 58.98 now (58) the difference is 1
			// and a send happens; between 59.9 and 59.0 nothing is sent. The second clause sends
			// the final zero once, because lastSend then becomes 0. At start lastSend is 0, so the
			// first timed frame always sends.
			if (Mathf.Abs((int)m_lastSendGameTime - (int)m_gameTime) >= 1.0f || (m_gameTime <= 0 && m_lastSendGameTime > 0))
			{
				m_lastSendGameTime = m_gameTime;
				m_photonView.RPC("SetGameTime", PhotonTargets.Others, m_gameTime);
			}
		}
	}

	[PunRPC]
	public void SetGameTime(float time)
	{
		m_gameTime = time;
	}

	/// <summary>
	/// Spawns the networked user object first. It then waits frame by frame until Photon is
	/// connected and the local player's ID appears in the slot table, and only then runs the second
	/// registration step.
	/// </summary>
	IEnumerator InitPlayerData()
	{
		AddPhotonPlayer1(PhotonNetwork.player);
		while (PhotonNetwork.connectedAndReady == false || IsReadyEntryPlayerIdArr(PhotonNetwork.player) == false)
		{
			yield return null;
		}
		AddPhotonPlayer2(PhotonNetwork.player);
	}

	/// <summary>
	/// PhotonNetwork.Instantiate creates the mode-specific prefab on all clients. Outside PvP it
	/// keeps the serialize view and does a first CoopPlayManager registration with the flag false.
	/// </summary>
	void AddPhotonPlayer1(PhotonPlayer player)
	{
		if (GameStateManager.IsCoopPlay)
		{
			m_photonUserObj = PhotonNetwork.Instantiate("CoopPlay/PhotonUser", Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f), 0);
		}
		else
		{
			m_photonUserObj = PhotonNetwork.Instantiate("CoopPlay/PhotonPvPUser", Vector3.zero, Quaternion.Euler(0.0f, 0.0f, 0.0f), 0);
		}
		m_photonView = m_photonUserObj.GetComponent<PhotonView>();

		if (GameStateManager.IsPvP == false)
		{
			m_photonSerializeView = m_photonUserObj.GetComponent<PhotonSerializeView>();

			if (null != CoopPlayManager.GetInst())
			{
				m_photonSerializeView.PlayerNum = CoopPlayManager.GetInst().AddPlayer(PhotonNetwork.player, false);
			}
		}
	}

	/// <summary>
	/// Second registration step, skipped in PvP. It registers again with the flag true and, with a
	/// valid slot, tells everyone to draw arrows. When others are present it notifies them and
	/// restores lobby data. If Photon isn't ready, it disconnects.
	/// </summary>
	void AddPhotonPlayer2(PhotonPlayer player)
	{
		if (GameStateManager.IsPvP) return;

		if (null != CoopPlayManager.GetInst())
		{
			if (PhotonNetwork.connectedAndReady)
			{
				m_photonSerializeView.PlayerNum = CoopPlayManager.GetInst().AddPlayer(PhotonNetwork.player, true);
				// NONE means no slot was assigned, so nothing is announced.
				if (m_photonSerializeView.PlayerNum == ePlayerNum.NONE) return;

				m_photonView.RPC("DrawArrows", PhotonTargets.All, (int)m_photonSerializeView.PlayerNum);

				if (PhotonNetwork.playerList.Length > 1)
				{
					//　既存プレイヤーのnaviListに新規プレイヤー情報追加
					m_photonView.RPC("ShowNavi", PhotonTargets.Others, player.name);

					CoopPlayManager.GetInst().RestoreData(CoopPlayManager.eRestoreMode.LOBBY);
				}

				if (GameStateManager.IsCoopPlay)
				{
					CoopPlayManager.GetInst().UpdateNameBanner_Req();
				}
			}
			else
			{
				PhotonNetwork.Disconnect();
			}
		}
	}

	/// <summary>
	/// Photon callback after leaving the room: it clears the mode flags and the chat log, then
	/// starts the return coroutine.
	/// </summary>
	void OnLeftRoom()
	{
		GameStateManager.IsCoopPlay = false;
		GameStateManager.IsPvP = false;

		GameStateManager.InitChatLog();

		StartCoroutine(ReturnMultyplayRobby());
	}

	/// <summary>
	/// Waits while IsEnableReturnMultyplayRobby is false; OnConnectionFail clears it and its
	/// popup's OK sets it back. If no leave popup has been shown yet, CoopPlayManager's KickOut
	/// runs first. Destroy takes effect at the end of the frame, so the scene change below still
	/// runs in this same step.
	/// </summary>
	IEnumerator ReturnMultyplayRobby()
	{
		while (!IsEnableReturnMultyplayRobby)
		{
			yield return true;
		}

		if (needLeavePopup)
		{
			needLeavePopup = false;
			if (CoopPlayManager.GetInst() != null)
			{
				yield return StartCoroutine(CoopPlayManager.GetInst().KickOut());
			}
		}
		Destroy(this.gameObject);
		if (SceneManager.GetActiveScene().name != "multiplay")
		{
			if (LockInputManager.SharedInstance.IsLock)
			{
				LockInputManager.SharedInstance.ForceUnlockInput();
			}
			Scenes.Change(ESceneID.eMULTIPLAY, null, false);
		}
	}

	/// <summary>
	/// Entries are never removed in this class, so destroyed users stay as Unity-null references;
	/// this is why most loops below skip null objects.
	/// </summary>
	public void AddPhotonUserData(PhotonUserData userData)
	{
		m_photonUserList.Add(userData);
	}

	public List<PhotonUserData> GetPhotonPlayerList()
	{
		return m_photonUserList;
	}

	/// <summary>
	/// The index is registration order, not the player slot; an out-of-range index throws.
	/// </summary>
	public PhotonUserData GetPhotonPlayer(int id)
	{
		return m_photonUserList[id];
	}

	/// <summary>
	/// If this client's object isn't found, it clears popups and shows an error popup whose OK goes
	/// home, but it still returns null, so callers must check for null.
	/// </summary>
	public PhotonUserData GetMyUserData()
	{
		GameObject obj = GetMyPhotonChildObj();
		if (null != obj)
		{
			return obj.GetComponent<PhotonUserData>();
		}
		else
		{
			RemovePopup();
			PopupManager.Create<PopupOK>("PopupOK").Init("通信エラーが発生しました。\nホームに戻ります。", OnErrorCallback_ForPopup);
		}

		return null;
	}
	public void OnErrorCallback_ForPopup() { Scenes.Change(ESceneID.eHOME, null, false); }

	/// <summary>
	/// Returns the first registered user whose PhotonView isMine, or null if there is none.
	/// </summary>
	public GameObject GetMyPhotonChildObj()
	{
		GameObject retObj = null;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			if (!photonView.isMine) continue;

			retObj = userData.gameObject;
			break;
		}
		return retObj;
	}

	public PhotonView GetMyPhotonView()
	{
		GameObject obj = GetMyPhotonChildObj();
		if (null != obj)
		{
			return obj.GetComponent<PhotonView>();
		}
		return null;
	}

	public PhotonSerializeView GetMyPhotonSerializeView()
	{
		GameObject obj = GetMyPhotonChildObj();
		if (null != obj)
		{
			return obj.GetComponent<PhotonSerializeView>();
		}
		return null;
	}

	public NW_BattleController GetMyBattleController()
	{
		GameObject obj = GetMyPhotonChildObj();
		if (null != obj)
		{
			return obj.GetComponent<NW_BattleController>();
		}
		return null;
	}

	/// <summary>
	/// Returns the first user, in registration order, that is in this client's battle area and is
	/// flagged as area leader. It calls GetMyBattleController on every pass, so this client's own
	/// object must exist.
	/// </summary>
	public NW_BattleController GetLeaderBattleController()
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			NW_BattleController battle = photonView.GetComponent<NW_BattleController>();
			if (battle.m_battleAreaNo != GetMyBattleController().m_battleAreaNo) continue;
			if (battle.m_isBattleAreaLeader)
			{
				return battle;
			}
		}

		return null;
	}

	public PhotonView GetLeaderPhotonView()
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView view = userData.gameObject.GetComponent<PhotonView>();
			if (null == view) continue;

			NW_BattleController battle = view.GetComponent<NW_BattleController>();
			if (battle.m_battleAreaNo != GetMyBattleController().m_battleAreaNo) continue;
			if (battle.m_isBattleAreaLeader)
			{
				return view;
			}
		}

		return null;
	}

	// プレイヤー状態をリセットする 状態遷移　-->idle
	public void ResetAllPlayerState()
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			NW_BattleController battle = photonView.GetComponent<NW_BattleController>();
			if (null == battle) continue;

			battle.BattleEnd();
		}
	}

	/// <summary>
	/// Returns false if any player in this client's area that is initialized (or any player when
	/// isInitWait is true) has a Ready value equal to neither step nor sc_nextReadyStep[step].
	/// Players in other areas are ignored, and an empty list gives true.
	/// </summary>
	public bool IsAllPlayerReady(int step, bool isInitWait = false)
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			NW_BattleController battle = photonView.GetComponent<NW_BattleController>();
			if (battle.m_isBattleInitialize ||isInitWait)
			{
				if (battle.m_battleAreaNo == GetMyBattleController().m_battleAreaNo)
				{
					if (userData.Ready != step && userData.Ready != (int)PhotonUserData.sc_nextReadyStep[step])
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Result is indexed by slot, found through the owner ID; an entry is true when that player
	/// shares this client's area, this client included. Users whose owner ID has no slot are left
	/// out.
	/// </summary>
	public bool[] GetInAreaPlayerBoolList()
	{
		bool[] list = new bool[4];

		for (int i = 0; i < list.Length; ++i) list[i] = false;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			bool bInArea = false;
			if (photonView.GetComponent<NW_BattleController>().m_battleAreaNo == GetMyBattleController().m_battleAreaNo)
			{
				bInArea = true;
			}

			int idx = GetListIndexByOwnerId(photonView.ownerId);
			if (idx >= 0) list[idx] = bInArea;
		}

		return list;
	}

	/// <summary>
	/// Names by slot; slots with no matching user stay as the empty string.
	/// </summary>
	public string[] GetPlayerNameList()
	{
		string[] list = new string[4];

		for (int i = 0; i < list.Length; ++i) list[i] = string.Empty;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			int idx = GetListIndexByOwnerId(photonView.ownerId);
			if (idx >= 0) list[idx] = userData.GetComponent<NW_BattleController>().m_playerName;
		}

		return list;
	}

	/// <summary>
	/// HP by slot; slots with no matching user stay 0.
	/// </summary>
	public int[] GetPlayerHpList()
	{
		int[] list = new int[4];

		for (int i = 0; i < list.Length; ++i) list[i] = 0;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			int idx = GetListIndexByOwnerId(photonView.ownerId);
			if (idx >= 0) list[idx] = photonView.GetComponent<NW_BattleController>().m_playerHp;
		}

		return list;
	}

	/// <summary>
	/// Counts registered users in this client's battle area, this client included.
	/// </summary>
	public int GetInAreaPlayerNum()
	{
		int nRet = 0;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
			if (null == photonView) continue;

			if (photonView.GetComponent<NW_BattleController>().m_battleAreaNo != GetMyBattleController().m_battleAreaNo) continue;

			nRet++;
		}
		return nRet;
	}

	/// <summary>
	/// Resets every registered user's ready step to eInit.
	/// </summary>
	public void AllPlayerReadyReset()
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			userData.Ready = (int)PhotonUserData.eReadyStep.eInit;
		}
	}


	public void OnPhotonPlayerConnected(PhotonPlayer player)
	{
	}

	/// <summary>
	/// Only the master in coop removes the departed player, so the removal is done once.
	/// </summary>
	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		//誰かが抜けたらプレイヤー削除
		if (PhotonNetwork.isMasterClient && GameStateManager.IsCoopPlay)
		{
			CoopPlayManager.DeletePlayer(player);
		}
	}

	/// <summary>
	/// In PvP before the result step, a missing room or fewer than two members pauses the battle.
	/// If still connected, BattleMain's disconnect finish runs with PopupExitOnPvP as its callback;
	/// otherwise the popup is shown directly.
	/// </summary>
	public void CheckPlayerNumOnPvP()
	{
		if (GameStateManager.IsPvP && BattleMain.GetInst() != null && (int)BattleMain.GetInst().m_mainStep < (int)Battle.EMainStep.eResult)
		{
			if (PhotonNetwork.room == null || PhotonNetwork.room.playerCount < 2)
			{
				BattleMain.IsPause = true;

				if (PhotonNetwork.connectedAndReady)
				{
					StartCoroutine(BattleMain.GetInst().BattleFinishDisconnectedOnPvP(PopupExitOnPvP));
				}
				else
				{
					this.PopupExitOnPvP();
				}
			}
		}
	}

	/// <summary>
	/// The popup's OK clears the mode flags. If still in a room it only disconnects; otherwise it
	/// clears the chat log and starts the return coroutine itself.
	/// </summary>
	private void PopupExitOnPvP()
	{
		RemovePopup();

		PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SERVER_UNCONNECT"), () =>
		{
			GameStateManager.IsCoopPlay = false;
			GameStateManager.IsPvP = false;

			if (PhotonNetwork.room != null)
			{
				PhotonNetwork.Disconnect();
			}
			else
			{
				GameStateManager.InitChatLog();
				StartCoroutine(ReturnMultyplayRobby());
			}
		});
	}

	// Master切り替わり通知
	public void OnMasterClientSwitched()
	{
		// クーポップランでなかったら処理を省く
		if (GameStateManager.IsCoopPlay == false) return;

		// 入場者にPlayer名が残っているか 残ってなかったら退出処理する
		bool isExist = false;
		// Checks against the last slot table received before the switch; a client that is not in
		// it disconnects.
		foreach (int playerId in m_masterPlayerIdArr)
		{
			if (playerId == PhotonNetwork.player.ID)
			{
				isExist = true;
				break;
			}
		}

		// 入場者にPlayer名が残っていなかった場合は削除処理を行う
		if (!isExist)
		{
			// 部屋から退出する
			PhotonNetwork.Disconnect();
			return;
		}

		if (CoopPlayManager.GetInst() != null)
		{
			CoopPlayManager.GetInst().SetMasterUIButton(PhotonNetwork.isMasterClient);
			CoopPlayManager.GetInst().UpdateNameBanner_Req();
		}

		// Masterの移るタイミングの各プレイヤーのデータがバラバラなので、MasterClientのデータで統一する指標になるので、MasterClientのデータをRoomのProperty書き込む
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;
		roomCurrentHash[GameDefine.PhotonCustomPropertiesKey.HostName] = PhotonNetwork.playerName;
		roomCurrentHash[GameDefine.PhotonCustomPropertiesKey.HostRank] = BRARIVELApp.UserData.Rank;
		roomCurrentHash[GameDefine.PhotonCustomPropertiesKey.HostId] = BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;
		PhotonNetwork.room.SetCustomProperties(roomCurrentHash);
	}

	/// <summary>
	/// One-shot flag that makes the connection-loss popup show once. ReturnMultyplayRobby also uses
	/// it up, running KickOut when no popup has been shown.
	/// </summary>
	private bool needLeavePopup = true;
	/// <summary>
	/// Blocks the return to the lobby, then shows a popup whose message key depends on PvP; its OK
	/// button lets the return go ahead.
	/// </summary>
	public void OnConnectionFail(DisconnectCause cause)
	{
		this.IsEnableReturnMultyplayRobby = false;

		if (needLeavePopup)
		{
			BRARIVEL.Net.NetworkManager.HideConnectingIcon();

			needLeavePopup = false;
			RemovePopup();
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get((GameStateManager.IsPvP) ? "PVP_ANNOUNCE_CONNECTIONFAIL" : "ROOM_ANNOUNCE_KICKOUT"), () =>
			{
				this.IsEnableReturnMultyplayRobby = true;
			});
		}
	}


	#region// Player Id array.

	/// <summary>
	/// Stores the given array reference as the slot table without copying it.
	/// </summary>
	public static void SetPlayerIds(int[] ids)
	{
		m_masterPlayerIdArr = ids;
	}

	/// <summary>
	/// With no room, sets every slot to -1 in place. It returns the live array, so a caller that
	/// changes it changes the table.
	/// </summary>
	public static int[] GetPlayerIdArr()
	{
		if (PhotonNetwork.room == null)
		{
			for (int i = 0; i < m_masterPlayerIdArr.Length; ++i) m_masterPlayerIdArr[i] = -1;
		}
		return m_masterPlayerIdArr;
	}

	/// <summary>
	/// Photon IDs of the current room members, in playerList order.
	/// </summary>
	int[] GetEntryPlayerIdArr()
	{
		PhotonPlayer[] playerArr = PhotonNetwork.playerList;
		int[] idArr = new int[playerArr.Length];
		for (int j = 0; j < playerArr.Length; ++j)
		{
			idArr[j] = playerArr[j].ID;
		}
		return idArr;
	}

	/// <summary>
	/// True once the master has placed this player's ID in any slot.
	/// </summary>
	public bool IsReadyEntryPlayerIdArr(PhotonPlayer player)
	{
		int[] playerIdArr = GetPlayerIdArr();

		bool bRet = false;
		for (int i = 0; i < playerIdArr.Length; ++i)
		{
			if (playerIdArr[i] == player.ID)
			{
				bRet = true;
				break;
			}
		}
		return bRet;
	}

	/// <summary>
	/// Slot of the local player, or NONE if it is not in the table.
	/// </summary>
	public ePlayerNum GetLocalPlayerNum()
	{
		int[] playerIdArr = GetPlayerIdArr();
		ePlayerNum ret = ePlayerNum.NONE;
		for (int i = 0; i < playerIdArr.Length; ++i)
		{
			if (playerIdArr[i] == PhotonNetwork.player.ID)
			{
				ret = (ePlayerNum)i;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Coop master only. Current members keep their old slots and new members fill the lowest free
	/// slots. Example: table [5,-1,8,-1] with members 8 and 9 gives 8 staying in slot 2 and 9 going
	/// to slot 0, so the result is [9,-1,8,-1]; ID 5, which left, drops out. A member beyond the
	/// four slots is not placed.
	/// </summary>
	void UpdateMasterPlayerIdArr()
	{
		if (!GameStateManager.IsCoopPlay) return;
		if (!PhotonNetwork.isMasterClient) return;

		int[] newArr = new int[4] { -1, -1, -1, -1 };
		// A change in member count forces a send even when no new slot was filled, so departures
		// reach the other clients.
		bool bNeedSend = (m_masterPlayerNum != PhotonNetwork.playerList.Length) ? true : false;
		m_masterPlayerNum = PhotonNetwork.playerList.Length;

		int[] entryPlayerIdArr = GetEntryPlayerIdArr();
		if (entryPlayerIdArr != null)
		{
			// 入場者を登録済みフラグ初期化
			bool[] IsRegistedArr = new bool[entryPlayerIdArr.Length];
			for (int i = 0; i < entryPlayerIdArr.Length; ++i)
			{
				IsRegistedArr[i] = false;
			}

			// 更新前の状況維持する為に、更新前の情報で入場者が存在してたら、元の場所に再登録
			for (int i = 0; i < m_masterPlayerIdArr.Length; ++i)
			{
				if (m_masterPlayerIdArr[i] == -1)
				{
					continue;
				}

				for (int j = 0; j < entryPlayerIdArr.Length; ++j)
				{
					if (IsRegistedArr[j])
					{
						continue;
					}

					if (entryPlayerIdArr[j] == -1)
					{
						continue;
					}

					if (m_masterPlayerIdArr[i] == entryPlayerIdArr[j])
					{
						newArr[i] = entryPlayerIdArr[j];
						IsRegistedArr[j] = true;
						break;
					}
				}
			}

			// 新規入場者を書き込む
			for (int i = 0; i < entryPlayerIdArr.Length; ++i)
			{
				if (IsRegistedArr[i])
				{
					continue;
				}

				if (entryPlayerIdArr[i] == -1)
				{
					continue;
				}

				// 同じPlayerが複数なってる場合回避
				bool IsMatchId = false;
				// Only earlier entries are compared, so the first occurrence of a repeated ID is
				// the one placed.
				for (int k = 0; k < i; ++k)
				{
					if (entryPlayerIdArr[i] == entryPlayerIdArr[k])
					{
						IsMatchId = true;
						break;
					}
				}

				if (IsMatchId)
				{
					continue;
				}

				for (int j = 0; j < newArr.Length; ++j)
				{
					if (newArr[j] >= 0)
					{
						continue;
					}

					newArr[j] = entryPlayerIdArr[i];
					bNeedSend = true;
					break;
				}

			}

			m_masterPlayerIdArr = newArr;
		}
		// The local table is updated either way. If this client's own view doesn't exist yet, a
		// later send happens only when the count changes or a new player is placed.
		if (bNeedSend)
		{
			if (GetMyPhotonView() != null)
			{
				GetMyPhotonView().RPC("SetPlayerIds", PhotonTargets.Others, newArr);
			}
		}
	}

	#endregion

	#region// 攻撃/学習するか
	/// <summary>
	/// Returns null when not in a room, and all false when the property table is empty or lacks the
	/// key; otherwise it returns the stored array.
	/// </summary>
	public bool[] GetIsAttackArr()
	{
		bool[] ret = new bool[4] { false, false, false, false };

		if (PhotonNetwork.room == null) return null;

		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		if (roomCurrentHash != null && roomCurrentHash.Count > 0)
		{
			ret = (bool[])roomCurrentHash["isAttackArr"];

			// 空の場合new
			if (ret == null)
			{
				ret = new bool[4] { false, false, false, false };
			}
		}

		return ret;
	}

	/// <summary>
	/// Writes into the room's current property table and pushes the whole table with
	/// SetCustomProperties; a room is required.
	/// </summary>
	public void SetIsAttackArr(bool[] isAttackArr)
	{
		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		roomCurrentHash["isAttackArr"] = isAttackArr;

		PhotonNetwork.room.SetCustomProperties(roomCurrentHash);
	}
	#endregion

	#region// 出撃済みSpotID
	/// <summary>
	/// Same pattern as the attack flags, with -1 in all four entries as the default; a room is
	/// required.
	/// </summary>
	public int[] GetTouchedSpotIdArr()
	{
		int[] ret = new int[4] { -1, -1, -1, -1 };

		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		if (roomCurrentHash != null && roomCurrentHash.Count > 0)
		{
			ret = (int[])roomCurrentHash["touchedSpotIdArr"];

			// 空の場合new
			if (ret == null)
			{
				ret = new int[4] { -1, -1, -1, -1 };
			}
		}
		else
		{
			for (int i = 0; i < ret.Length; ++i)
			{
				ret[i] = -1;
			}
		}

		return ret;
	}

	public void SetTouchedSpotIdArr(int[] touchedSpotIdArr)
	{
		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		roomCurrentHash["touchedSpotIdArr"] = touchedSpotIdArr;

		PhotonNetwork.room.SetCustomProperties(roomCurrentHash);
	}
	#endregion

	#region// Spot上に表示するアイコンのタイプ
	/// <summary>
	/// Local only, with no syncing here; an unknown spot returns NONE.
	/// </summary>
	private Dictionary<int, Spot.eIconType> spotIconTypes = new Dictionary<int, Spot.eIconType>();
	public Spot.eIconType GetSpotIconType(int spotId)
	{
		if (!spotIconTypes.ContainsKey(spotId))
		{
			return Spot.eIconType.NONE;
		}
		return spotIconTypes[spotId];
	}

	public void SetSpotIconType(int spotId, int iconType)
	{
		spotIconTypes[spotId] = (Spot.eIconType)iconType;
	}
	#endregion

	#region// Spot名表示上の番号
	/// <summary>
	/// The default is four zeros when the property table is empty or lacks the key.
	/// </summary>
	public int[] GetSpotNumArr()
	{
		int[] ret = new int[4];

		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		if (roomCurrentHash != null && roomCurrentHash.Count > 0)
		{
			ret = (int[])roomCurrentHash["spotNumArr"];

			// 空の場合new
			if (ret == null)
			{
				ret = new int[4];
			}
		}

		return ret;
	}

	public void SetSpotNumArr(int[] spotNumArr)
	{
		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		roomCurrentHash["spotNumArr"] = spotNumArr;

		PhotonNetwork.room.SetCustomProperties(roomCurrentHash);
	}
	#endregion

	#region// 占拠済みSpotID群
	/// <summary>
	/// Local list of occupied spot IDs; SetOccupied keeps duplicates out.
	/// </summary>
	List<int> occupiedSpots = new List<int>();

	/// <summary>
	/// Marks the spot and sets its icon to OCCUPY. When the coop manager exists and the ID is
	/// positive, it refreshes SpotPoints[spotId - 1], so spot IDs here are 1-based, and redraws the
	/// map roads.
	/// </summary>
	public void SetOccupied(int spotId)
	{
		if (!occupiedSpots.Contains(spotId)) occupiedSpots.Add(spotId);
		spotIconTypes[spotId] = Spot.eIconType.OCCUPY;
		if (CoopPlayManager.GetInst() != null && spotId > 0)
		{
			Spot spot = CoopPlayManager.GetInst().SpotPoints[spotId - 1];
			spot.LoadSpotIconType(0, false);
			if (CoopPlayManager.GetInst().ViewCoopMap != null)
			{
				CoopPlayManager.GetInst().ViewCoopMap.ChangeRoad();
			}
		}
	}

	public bool GetIsSpotOccupied(int spotId)
	{
		return occupiedSpots.Contains(spotId);
	}
	#endregion

	#region// リザルトで使用するバトルログ
	/// <summary>
	/// If the room has properties but no battleLogArr, three null entries are written back so the
	/// key exists. With an empty property table, a local array of three nulls is returned without
	/// being written.
	/// </summary>
	public string[] GetBattleLogArr()
	{
		string[] ret = new string[3];

		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		if (roomCurrentHash != null && roomCurrentHash.Count > 0)
		{
			ret = (string[])roomCurrentHash["battleLogArr"];

			// 空の場合new
			if (ret == null)
			{
				ret = new string[3];

				SetBattleLogArr(ret);
			}
		}

		return ret;
	}

	public void SetBattleLogArr(string[] battleLogArr)
	{
		// 部屋情報を取得
		ExitGames.Client.Photon.Hashtable roomCurrentHash = PhotonNetwork.room.customProperties;

		roomCurrentHash["battleLogArr"] = battleLogArr;

		PhotonNetwork.room.SetCustomProperties(roomCurrentHash);
	}
	#endregion

	#region// Spot上でのバトル戦況の値（占拠時間計算用）
	/// <summary>
	/// spotNum indexes the 30-entry array; a value outside 0–29 throws.
	/// </summary>
	public void SetBattleSituation(int spotNum, float situationValue)
	{
		m_battleSituationList[spotNum] = situationValue;
	}

	public float GetBattleSituation(int spotNum)
	{
		return m_battleSituationList[spotNum];
	}
	#endregion

	#region// プレイヤーIDから目的プレイヤーに情報を伝搬する（戦闘中なのか、プレイヤーが居るSpotIDは何なのかなど..)
	/// <summary>
	/// Only changes this client's own serialize view; does nothing before it is spawned.
	/// </summary>
	public void SetIsBattle(bool isBattle)
	{
		PhotonSerializeView photonSerializeView = GetMyPhotonSerializeView();
		if (photonSerializeView == null) return;
		photonSerializeView.SetIsBattle(isBattle);
	}

	/// <summary>
	/// Looks up the user whose serialize view has this slot; false if there is none.
	/// </summary>
	public bool IsBattle(ePlayerNum playerNum)
	{
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			if (userData.gameObject.GetComponent<PhotonSerializeView>() == null) continue;

			PhotonSerializeView photonSerializeView = userData.gameObject.GetComponent<PhotonSerializeView>();
			if (photonSerializeView.PlayerNum == playerNum) return photonSerializeView.IsBattle;
		}
		return false;
	}

	/// <summary>
	/// The RPC goes to all clients, this one included, through this client's own view.
	/// </summary>
	public void SetSpotNum(int spotNum)
	{
		PhotonView photonView = GetMyPhotonView();
		if (photonView == null) return;
		
		photonView.RPC("SetSpotNum", PhotonTargets.All, spotNum);
	}

	/// <summary>
	/// If several users match, the last one wins; 0 if none match.
	/// </summary>
	public int GetSpotNum(ePlayerNum playerNum)
	{
		int spotNum = 0;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			if (userData.gameObject.GetComponent<PhotonSerializeView>() == null) continue;

			PhotonSerializeView photonSerializeView = userData.gameObject.GetComponent<PhotonSerializeView>();
			if (photonSerializeView.PlayerNum == playerNum)
			{
				spotNum = photonSerializeView.SpotNum;
			}
		}
		return spotNum;
	}

	/// <summary>
	/// Returns the position of the last matching slot, or the zero vector if none matches.
	/// </summary>
	public Vector3 GetPosition(ePlayerNum playerNum)
	{
		Vector3 retVec = Vector3.zero;

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData) continue;

			PhotonSerializeView photonSerializeView = userData.gameObject.GetComponent<PhotonSerializeView>();

			if (photonSerializeView.PlayerNum == playerNum)
			{
				retVec = photonSerializeView.Position;
			}
		}
		return retVec;
	}

	/// <summary>
	/// Requires this client's own PhotonView to exist.
	/// </summary>
	public void SetSpotId(ePlayerNum playerNum, int spotId)
	{
		GetMyPhotonView().RPC("SetSpotId", PhotonTargets.All, (int)playerNum, spotId);
	}

	/// <summary>
	/// The default spot is the slot plus one, so PLAYER2 gets 3. If the matching player's SpotId is
	/// still 0, the default is broadcast so all clients adopt it. This call returns the default
	/// either way, because the RPC lands later.
	/// </summary>
	public int GetSpotId(ePlayerNum playerNum)
	{
		int spotId = (int)playerNum + 1; // 各プレイヤーの初期位置は1地点とする。

		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			PhotonSerializeView serial = userData.gameObject.GetComponent<PhotonSerializeView>();
			if (serial == null) continue;

			if (serial.PlayerNum == playerNum)
			{
				if (serial.SpotId == 0)
				{
					SetSpotId(playerNum, spotId);
				}
				else
				{
					spotId = serial.SpotId;
				}
			}
		}
		return spotId;
	}
	#endregion

    #region// クーポップのクリア後、リザルト表示に必要な情報
	/// <summary>
	/// Builds four parallel arrays sorted by score, highest first, using insertion before the first
	/// lower score. Ties go after equal scores: scores 50, 80, 50 give [50], then [80,50], then
	/// [80,50,50]. Snapshot entries whose team is absent are then appended with score and user ID
	/// -1.
	/// </summary>
	public void GetCoopResultArray(out string[] nameArray, out string[] userNameArray, out int[] scoreArray, out int[] userIDArray)
	{
		List<string> cNameArray = new List<string>();
		List<string> uNameArray = new List<string>();
		List<int> scoArray = new List<int>();
		List<int> uidArray = new List<int>();

		// スコア順に格納
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			if (userData.gameObject.GetComponent<PhotonView>() == null) continue;

			NW_BattleController battle = userData.gameObject.GetComponent<NW_BattleController>();
			if (scoArray.Count <= 0)
			{
				scoArray.Add(battle.m_playerScore);
				uNameArray.Add(battle.m_playerName);
				cNameArray.Add(battle.m_codeName);
				uidArray.Add(GetUserIDFromCP(battle.photonView.owner.customProperties));
			}
			else
			{
				int Count = scoArray.Count;
				for (int i = 0; i < Count; ++i)
				{
					if (battle.m_playerScore > scoArray[i])
					{
						scoArray.Insert(i, battle.m_playerScore);
						uNameArray.Insert(i, battle.m_playerName);
						cNameArray.Insert(i, battle.m_codeName);
						uidArray.Insert(i, GetUserIDFromCP(battle.photonView.owner.customProperties));
						break;
					}
					else
					{
						if (i + 1 >= scoArray.Count)
						{
							scoArray.Add(battle.m_playerScore);
							uNameArray.Add(battle.m_playerName);
							cNameArray.Add(battle.m_codeName);
							uidArray.Add(GetUserIDFromCP(battle.photonView.owner.customProperties));
							break;
						}
						else continue;
					}
				}
			}
		}
		foreach (EntryPlayerInfo entryplayerinfo in m_entryPlayerList)
		{
			if (cNameArray.IndexOf(entryplayerinfo.team) == -1)
			{
				scoArray.Add(-1);
				uNameArray.Add(entryplayerinfo.name);
				cNameArray.Add(entryplayerinfo.team);
				uidArray.Add(-1);
			}
		}
		nameArray = cNameArray.ToArray();
		userNameArray = uNameArray.ToArray();
		scoreArray = scoArray.ToArray();
		userIDArray = uidArray.ToArray();
	}

	/// <summary>
	/// Returns -1 when the user-ID property is missing; int.Parse throws on a non-numeric value.
	/// </summary>
	private int GetUserIDFromCP(ExitGames.Client.Photon.Hashtable customProps)
	{
		if (customProps.ContainsKey(GameDefine.PhotonCustomPropertiesKey.UserId))
		{
			return int.Parse(customProps[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
		}
		return -1;
	}
	#endregion
	
	/// <summary>
	/// m_bStart gates the master's countdown in CheckRoomStat.
	/// </summary>
	public void GameStart()
	{
		m_bStart = true;
	}

	public void GameEnd()
	{
		m_bStart = false;
	}

	// 制限時間取得
	public float GetGameLimitTime()
	{
		return m_gameTime;
	}

    // ゲーム制限時間表示文字
	public string GetLimitTimeString()
	{
		// Example: 125.7 seconds gives 2 minutes and 5 seconds, shown as "02:05". Minutes above 99
		// print with more digits.
		if (IsNoLimitTime)
		{
			return "--:--";
		}

		int nMin, nSec;
		float LimitTime = GetGameLimitTime();

		nMin = (int)(LimitTime / 60);
		nSec = (int)(LimitTime % 60);

		return nMin.ToString("D2") + ":" + nSec.ToString("D2");
	}

	// 戦闘エリアリーダー切り替えに使用
	public void SwitchBattleAreaLeader()
	{
		// 現在のエリアリーダーでなければスルー
		if (!GetMyBattleController().m_isBattleAreaLeader) return;

		// 次のリーダー取得
		NW_BattleController nextBC = null;
		// Owner ID of the chosen successor, used to find its slot. The first pass picks the alive,
		// initialized and summoned player in the same area with the most HP, and ties keep the
		// earlier one. The fallback pass takes the first alive player in the area regardless of
		// readiness.
		int ownerId = 0;
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			if (userData.gameObject.GetComponent<PhotonView>() == null) continue;
			PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();

			// 自分はスルー(PhotonUserData更新する上で必要)
			if (photonView.isMine) continue;

			// バトル前orバトルに順次登録してないプレイヤーはスルー
			NW_BattleController battle = photonView.GetComponent<NW_BattleController>();
			if (!battle.m_isBattleInitialize) continue;

			// 集合前はスルー
			if (!battle.m_isBattleSummoned) continue;

			// 戦闘不能プレイヤーはスルー
			if (battle.m_playerHp <= 0) continue;

			// バトルエリア同じかつ、nextBCが空or現在のBCよりHPが多い場合に更新
			if (battle.m_battleAreaNo == GetMyBattleController().m_battleAreaNo)
			{
				if (nextBC != null)
				{
					if (battle.m_playerHp > nextBC.m_playerHp)
					{
						nextBC = battle;
						ownerId = photonView.ownerId;
					}
				}
				else 
				{
					nextBC = battle;
					ownerId = photonView.ownerId;
				}
			}
		}

		// 戦闘不能＆戦闘前除いて次のリーダーが決まらなかった場合、リーダーぬき出す
		if (nextBC == null)
		{
			foreach (PhotonUserData userData in m_photonUserList)
			{
				if (null == userData || null == userData.gameObject) continue;

				if (userData.gameObject.GetComponent<PhotonView>() == null) continue;
				PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();

				// 自分はスルー(PhotonUserData更新する上で必要)
				if (photonView.isMine) continue;

				NW_BattleController battle = photonView.GetComponent<NW_BattleController>();

				// 戦闘不能プレイヤーはスルー
				if (battle.m_playerHp <= 0) continue;

				// バトルエリア同じなら次のBCに設定
				if (battle.m_battleAreaNo == GetMyBattleController().m_battleAreaNo)
				{
					nextBC = battle;
					ownerId = photonView.ownerId;
					break;
				}
			}
		}

		// The own leader flag is cleared even when no successor is found; in that case no RPC is
		// sent.
		GetMyBattleController().m_isBattleAreaLeader = false;
		int playerListId = -1;
		if (null != nextBC)
		{
			playerListId = GetListIndexByOwnerId(ownerId);
		}
		if (playerListId >= 0)
		{
			GetMyPhotonView().RPC("SetAreaLeader", PhotonTargets.Others, playerListId);
		}
	}

	// バトルエリアリーダーかどうかチェック
	// １：自分バトルエリアにいない or 既に自分がリーダー false
	// ２：自分よりownerIdが小さいPlayerがバトルエリア内にいる？ false
	// ３：true
	public void CheckBattleAreaLeader(int battleArea, NW_BattleController destBC)
	{
		// This client becomes leader unless another player in the area is already leader (then it
		// returns without change) or a lower-owner-ID player is initialized and summoned. destBC
		// is forced to non-leader and skipped, and dead players don't count. Example: own ID 3
		// with ID 2 summoned gives false.
		NW_BattleController battle = GetMyBattleController();

		// battleArea = -1 バトルエリア抜けたら指示なしで-1にしてくる
		if (battleArea == -1 || battle == null || battleArea != battle.m_battleAreaNo) return;

		// バトル準備していなければスルー（失敗プレイヤー復帰の為）
		if (!battle.m_isBattleInitialize || !battle.m_isBattleSummoned) return;

		// バトルエリアリーダーかどうかチェック
		bool isLeader = true;
		foreach (PhotonUserData userData in m_photonUserList)
		{
			if (null == userData || null == userData.gameObject) continue;

			NW_BattleController battleArea_battle = userData.gameObject.GetComponent<NW_BattleController>();
			if (battleArea_battle == null) continue;

			// 自分(ComponentがNW_BattleController)はスルー
			if (battleArea_battle == battle) continue;

			// バトルエリアが自分とバトルエリアと同じじゃなければスルー
			if (battleArea_battle.m_battleAreaNo != battleArea) continue;

			if (destBC == battleArea_battle)
			{
				destBC.m_isBattleAreaLeader = false;
				continue;
			}

			// 既にリーダーならもう処理しなくていい
			if (battleArea_battle.m_isBattleAreaLeader == true) return;

			// 戦闘不能プレイヤーはスルー
			if (battleArea_battle.m_playerHp <= 0) continue;

			if (battle.photonView.ownerId > battleArea_battle.photonView.ownerId)
			{
				// 既に戦闘入場しているプレイヤーがいるかをチェック
				if (battleArea_battle.m_isBattleInitialize && battleArea_battle.m_isBattleSummoned) {
					isLeader = false;
					break;
				}
			}
		}
		GetMyBattleController().m_isBattleAreaLeader = isLeader;
	}

	/// <summary>
	/// Requires this client's own PhotonView to exist.
	/// </summary>
	public int GetMyListIndex()
	{
		return GetListIndexByOwnerId(GetMyPhotonView().ownerId);
	}

	/// <summary>
	/// Maps a Photon owner ID to its slot, or -1 if it has none.
	/// </summary>
	public static int GetListIndexByOwnerId(int ownerId)
	{
		int[] playerIdArr = GetPlayerIdArr();
		int listIdx = -1;
		for (int i = 0; i < playerIdArr.Length; ++i)
		{
			// アイテム取った為、ownerIdの値をもらい、該当プレイヤーにリザルト通知できるようにする
			if (playerIdArr[i] == ownerId)
			{
				listIdx = i;
				break;
			}
		}
		return listIdx;
	}


	/// <summary>
	/// Clears popups held by the coop manager and by BattleMain when they exist, resets the network
	/// manager, then removes all popups.
	/// </summary>
	private void RemovePopup()
	{
		if (null != CoopPlayManager.GetInst())
		{
			CoopPlayManager.GetInst().RemovePopup();
		}

		if ((bool)BattleMain.GetInst())
		{
			BattleMain.GetInst().RemovePopup();
		}

		BRARIVEL.Net.NetworkManager.Reset();
		PopupManager.RemoveAllPopup();
	}

	/// <summary>
	/// On pause, runs the connection-failure handling (popup, blocked return) and then disconnects.
	/// leftRoom is cleared so CheckRoomStat doesn't disconnect a second time.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			//明示的な退室処理を行う
			OnConnectionFail(default(DisconnectCause));
			leftRoom = false;
			PhotonNetwork.Disconnect();
		}
	}

	/// <summary>
	/// Returns the owner of the first registered user whose user-ID property parses to userId;
	/// values that don't parse are skipped.
	/// </summary>
	public PhotonPlayer GetPlayerFromUserId(int userId)
	{
		foreach (PhotonUserData userData in this.GetPhotonPlayerList())
		{
			if (userData == null) continue;
			if (userData.photonView == null) continue;

			PhotonPlayer player = userData.photonView.owner;
			if (player == null) continue;

			ExitGames.Client.Photon.Hashtable prop = player.customProperties;
			if (prop == null) continue;

			if (!prop.ContainsKey(GameDefine.PhotonCustomPropertiesKey.UserId)) continue;

			int outValue = 0;
			if (int.TryParse(prop[GameDefine.PhotonCustomPropertiesKey.UserId].ToString(), out outValue))
			{
				if (outValue == userId)
				{
					return player;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// True if any registered user's serialize view has this slot.
	/// </summary>
	public bool IsExistPlayer(ePlayerNum playerNum)
	{
		foreach (PhotonUserData userData in this.GetPhotonPlayerList())
		{
			if (userData == null) continue;
			PhotonSerializeView serial = userData.GetComponent<PhotonSerializeView>();

			if (serial.PlayerNum == playerNum)
			{
				return true;
			}
		}

		return false;
	}

	// --------------------------------------------------
	// Spotにてバトルをするか
	// key : 地図の番号
	private Dictionary<int, int> m_isSpotHaveBattle = new Dictionary<int, int>();
	/// <summary>
	/// A missing spot or a stored value of 0 gives false; any other value gives true.
	/// </summary>
	public bool GetIsSpotHaveBattle(int spotID)
	{
		if (!m_isSpotHaveBattle.ContainsKey(spotID)) return false;
		return (m_isSpotHaveBattle[spotID] == 0) ? false : true;
	}

	public void SetIsSpotHaveBattle(int spotID, int val)
	{
		m_isSpotHaveBattle[spotID] = val;
	}

	/// <summary>
	/// Casts the stored int straight to ESpotState; a missing spot gives eIdle.
	/// </summary>
	public ESpotState GetSpotHaveBattle(int spotID)
	{
		if (!m_isSpotHaveBattle.ContainsKey(spotID)) return ESpotState.eIdle;
		return (ESpotState)m_isSpotHaveBattle[spotID];
	}
	// ---------------------------------------

   #region// R4乱数
	// 乱数開始Index
	int m_coopRandomIndex = 0;

	/// <summary>
	/// Pre-drawn values shared by clients that use the same seed; each GetCoopRandom call takes the
	/// next one.
	/// </summary>
	private Queue m_CoopRandomQueue = new Queue();
	private int m_coopRandomSeed = 0;

	// 乱数statの最大数
	public static readonly int cCreateRandomQueueNum = 3000;

	/// <summary>
	/// Does nothing if values are already queued. It seeds Unity's global Random, queues 3000
	/// values in 0–100 inclusive, then drops the first index values so a client can resume at the
	/// same position. Example: index 10 leaves 2990 values, starting with the 11th drawn.
	/// </summary>
	public void CreateCoopRandomQueue(int seed, int index = 0)
	{
		if (m_CoopRandomQueue.Count > 0) return;

		m_coopRandomSeed = seed;
		UnityEngine.Random.seed = seed;
		m_coopRandomIndex = index;

		for (int i = 0; i < cCreateRandomQueueNum; i++)
		{
			int num = UnityEngine.Random.Range(0, 101);
			m_CoopRandomQueue.Enqueue(num);
		}

		for (int i = 0; i < index; i++)
		{
			m_CoopRandomQueue.Dequeue();
		}
	}

	public int GetRandomQueueNum()
	{
		return m_CoopRandomQueue.Count;
	}

	/// <summary>
	/// The counter moves before the dequeue; dequeuing from an empty queue throws.
	/// </summary>
	public int GetCoopRandom()
	{
		m_coopRandomIndex++;

		int value = (int)m_CoopRandomQueue.Dequeue();
		return value;
	}

	public int GetCoopRandomSeed()
	{
		return m_coopRandomSeed;
	}

	/// <summary>
	/// Picks a seed in 1–99,999,999 only when none is set; ClearRandomQueue resets the seed to 0.
	/// </summary>
	public void CreateRandomSeed()
	{
		if (m_coopRandomSeed > 0) return;

		m_coopRandomSeed = UnityEngine.Random.Range(1, 100000000);
	}

	/// <summary>
	/// Clearing the queue lets CreateCoopRandomQueue run again.
	/// </summary>
	public void ClearRandomQueue()
	{
		m_CoopRandomQueue.Clear();
		m_coopRandomSeed = 0;
		m_coopRandomIndex = 0;
	}

	public int GetCoopRandomIndex()
	{
		return m_coopRandomIndex;
	}
	#endregion

	#region // CoopParam関連

	CoopParam m_coopParam;
	public CoopParam CoopParam
	{
		get { return m_coopParam; }
	}

	/// <summary>
	/// Creates the object on first use, then loads it on every call.
	/// </summary>
	void InitCoopParam()
	{
		if (m_coopParam == null)
		{
			m_coopParam = new CoopParam();
		}
		m_coopParam.LoadCoopParam();
	}
	#endregion

    #region// 戦闘前
	// 出撃をPlayerごとに許可する
	// 以降のバトル挙動（出撃のみのPlayer,学習のみのプレイヤー）をわけるのに使用(フレンドリーファイア防止にも使用）
	private bool[] bSendedAllowBattle = {false,false,false,false};

	// 出撃可能時には以下の条件
	// １：BattleArea存在
	// ２：PlayerId値が一番小さいPlayer(=リーダー)
	private bool[] bLeader = { false, false, false, false };

	/// <summary>
	/// Master only. Slotted players are grouped by battle area; a negative area resets that slot's
	/// flags. In each area, if no slot is already leader, the lowest slot becomes leader, so slots
	/// 2 and 1 give leader 1. Each waiting player gets one AllowBattle broadcast carrying its slot
	/// and leader flag.
	/// </summary>
	void UpdateAllowBattle()
	{
		if (!PhotonNetwork.isMasterClient) return;

		Dictionary<int, List<int>> PlayerIdByBattleAreaDic = new Dictionary<int, List<int>>(); // BattleArea => PlayerId
		NW_BattleController[] nw_BattleControllerArr = new NW_BattleController[4];

		foreach (PhotonUserData userData in GetPhotonPlayerList())
		{
			if (null == userData || null == userData.gameObject) continue;

			if (userData.gameObject.GetComponent<PhotonSerializeView>() == null) continue;
			PhotonSerializeView serial = userData.gameObject.GetComponent<PhotonSerializeView>();
			if (null == serial) continue;

			if (serial.PlayerNum == ePlayerNum.NONE) continue;
			// The value is the slot index, used as the key for both flag arrays.
			int playerId = (int)serial.PlayerNum; // = playerNum
			NW_BattleController battle = userData.gameObject.GetComponent<NW_BattleController>();

			// Playerが住むバトルエリアがいなかったら（フィールド上だったら）許可リセットして次のPlayerへ
			if (battle.m_battleAreaNo < 0)
			{
				bSendedAllowBattle[playerId] = false;
				bLeader[playerId] = false;
				continue;
			}

			// 格納する
			if (!PlayerIdByBattleAreaDic.ContainsKey(battle.m_battleAreaNo))
				PlayerIdByBattleAreaDic[battle.m_battleAreaNo] = new List<int>();

			PlayerIdByBattleAreaDic[battle.m_battleAreaNo].Add(playerId);

			nw_BattleControllerArr[playerId] = battle;
		}

		// BattleAreaごとのリーダーは、PlayerId値が一番小さいPlayerが可能
		foreach (KeyValuePair<int, List<int>> kvp in PlayerIdByBattleAreaDic)
		{
			int BattleArea = kvp.Key;
			List<int> playerIdList = kvp.Value;

			if (playerIdList.Count <= 0) continue;
			// Sorting puts the lowest slot first, which is the one made leader below.
			playerIdList.Sort();

			bool bInit_leader = false;
			foreach (int playerId in playerIdList)
			{
				if (bLeader[playerId] == false) continue;
				else
				{
					bInit_leader = true;
					break;
				}
			}

			if (bInit_leader == false)
			{
				bLeader[playerIdList[0]] = true;
			}

			foreach (int playerId in playerIdList)
			{
				NW_BattleController battle = nw_BattleControllerArr[playerId];
				if (null == battle) continue;

				// 出撃許可待ちでなければ次のプレイヤーへ
				if (battle.IsWaitBattleAllow == false) continue;

				// 出撃を許可済みなら許可のRPCを送らない
				if (bSendedAllowBattle[playerId] == true) continue;

				GetMyPhotonView().RPC("AllowBattle", PhotonTargets.All,
				// 出撃するplayerId,出撃がリーダーかどうか
				playerId, bLeader[playerId]);
				bSendedAllowBattle[playerId] = true;
			}
		}
	}
    #endregion
}
