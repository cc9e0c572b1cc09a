/*
 * PvP waiting room view. Init fills the labels and buttons; the Start coroutine then waits until
 * Photon is in a room and drives a step loop. In that loop, InRoom waits for an opponent, Ready
 * waits for the match start, a leave or a kick, and Start and Pause only idle. The master client
 * owns the timer: it keeps an absolute deadline in the room's PvPLimitTime and publishes the
 * remaining seconds as PvPLeftTime, which the other client reads. Cancel, kick and error exits end
 * by running the didEnd callback given to Init, if one was given. IsStarted on
 * Screen_MultiplayPvP.SharedInstance blocks cancel and start once the match has begun.
 */
using System.Collections;
using UnityEngine;

public class View_MultiplayPvPRoomTop : UIBase
{
	/// <summary>
	/// Seconds of Ready time guaranteed when an opponent arrives: a deadline nearer than this is
	/// pushed out to now plus 30.
	/// </summary>
	public readonly static float sc_limitTimeMax = 30f;

	/// <summary>
	/// When this client is master on entering the room, the deadline becomes Time.time plus this
	/// many seconds (one hour).
	/// </summary>
	public readonly static float sc_StaylimitTimeMax = 3600f;

	/// <summary>プレイヤー描画情報</summary>
	public UILabel[] m_myProfileLabelList;
	/// <summary>相手描画情報</summary>
	public UILabel[] m_rivalProfileLabelList;

	/// <summary>自分か相手の判別</summary>
	public enum EPlayerType
	{
		eLocal = 0,
		eOther,
	}

	/// <summary>プレイヤーリスト格納配列</summary>
	PhotonPlayer[] m_playerList = new PhotonPlayer[2]; 

	/// <summary>
	/// プレイヤー描画情報割り当て用
	/// </summary>
	public enum ePlayerProfile
	{
		eName = 0,
		eRank,
		eDeckName,
		eDeckType,
		eDeckCost,
		ePvPRecord,
	}

	private enum Step
	{
		InRoom,
		Ready,
		Start,
		Pause
	}
	/// <summary>
	/// Step the Start loop runs next; the step coroutines and ErrorExiting change it to move the
	/// loop on.
	/// </summary>
	private Step m_step;

	/// <summary>
	/// Set by ErrorExiting. The running step checks it each frame and stops, and the Start loop
	/// clears it before starting InRoom or Ready.
	/// </summary>
	private bool bError;
	private bool bReady;
    /// <summary>
    /// Callback given to Init. It runs when the view is left by cancel, after the kick notice or
    /// after the error notice.
    /// </summary>
    private System.Action m_didEnd;

	public UILabel m_timeLabel;

	/// <summary>
	/// Index 0 is the normal name colour (white). Index 1 is the red that SetProfile uses when the
	/// last-PvP escape check is true.
	/// </summary>
	public Color[] m_NameColor = 
	{
		new Color(1f, 1f, 1f, 1f),
		new Color(1f, 0f, 0f, 1f)
	};

	#region プロパティ

	/// <summary>
	/// Write-only: true shows the opponent's profile panel, and false shows the searching panel
	/// instead.
	/// </summary>
	private bool IsInRoom
	{
		set 
		{
			GetScript<Transform>("PGM_profile_other").gameObject.SetActive (value);
			GetScript<Transform>("PGM_search_other").gameObject.SetActive (!value);
		}
	}

	private bool IsReady
	{
		get { return bReady; }
		set
		{
			bReady = value;
            GetScript<UISprite>("PGM_ready_on").gameObject.SetActive(bReady);
            GetScript<UISprite>("PGM_ready_off").gameObject.SetActive(!bReady);
		}
	}
	
	/// <summary>
	/// Absolute deadline on the master's Time.time clock, kept as a room custom property. It reads
	/// 0 when there's no room or the value isn't set.
	/// </summary>
	private float LimitTime
	{
		get
		{
			object a = GetRoomProperty(GameDefine.PhotonCustomPropertiesKey.PvPLimitTime);
			if (a == null) 
			{
				return 0f;
			}
			// The stored value must be a boxed float, as the setter writes; any other type makes
			// this cast throw.
			return (float)a;
		}
		set
		{
			SetRoomProperty(GameDefine.PhotonCustomPropertiesKey.PvPLimitTime, value);
		}
	}

	private float _leftTime;
	/// <summary>
	/// Remaining seconds. The master keeps the value locally in _leftTime. Other clients read the
	/// room's PvPLeftTime and cache it in _leftTime, which OnMasterClientSwitched uses if this
	/// client becomes master. Setting it on a non-master does nothing.
	/// </summary>
	private float LeftTime
	{
		get 
		{
			if (PhotonNetwork.isMasterClient == true)
			{
				return _leftTime;
			}
			
			object a = GetRoomProperty(GameDefine.PhotonCustomPropertiesKey.PvPLeftTime);
			if (a == null) 
			{
				return 0f;
			}
			_leftTime = (float)a;

			return _leftTime;
		}
		set
		{
			if (PhotonNetwork.isMasterClient == true)
			{
				_leftTime = value;

				object a = GetRoomProperty(GameDefine.PhotonCustomPropertiesKey.PvPLeftTime);
				// Publishes only when the whole-second part changes, so the property is sent about
				// once a second rather than every frame. For example, stored 12.9 and new 12.4
				// both truncate to 12, so nothing is sent; new 11.9 truncates to 11, a difference
				// of 1, so it is sent.
				if (a == null || Mathf.Abs((int)(float)a - (int)_leftTime) >= 1)
				{
					SetRoomProperty(GameDefine.PhotonCustomPropertiesKey.PvPLeftTime, _leftTime);
				}
			}
		}
	}

	#endregion

    private void Awake()
    {
        // Adds the View_MultiplayAp prefab as a child of this view when the view is created.
        InstantiatePrefab(gameObject, "View_MultiplayAp");
    }

	// 初期化
	public void Init(string strRoomID, System.Action didEnd = null)
	{
        // Everything in Init is local UI. The room ID shown is the one passed in, and Start
        // replaces it with the Photon room name once the client is in the room. The host markers
        // and the start button stay hidden until the Start loop sets them from master status.
        m_didEnd = didEnd;
		IsReady = false;
		IsInRoom = false;
		GetScript<UILabel>("PGM_room_ID").text = strRoomID;

		// The local player fills slot 0 and its profile is drawn at once; the opponent slot waits
		// for StepInRoom.
		m_playerList[0] = PhotonNetwork.player;
		// 描画情報書き換え
		SetProfile (m_myProfileLabelList, EPlayerType.eLocal);

		//ホスト表示を無効に
		GetScript<Transform>("PGM_host").gameObject.SetActive(false);
		GetScript<Transform>("PGM_host_other").gameObject.SetActive(false);

		GetScript<UIButton>("PGM_start").gameObject.SetActive(false);
		GetScript<Transform>("PGM_ready").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_condition_wait").gameObject.SetActive(false);
		GetScript<UISprite>("PGM_condition_wait_other").gameObject.SetActive(false);

		// 戻る
		EventDelegate.Add(GetScript<UIButton>("PGM_cancel").onClick, OnClickCancel);
		// 開始
		EventDelegate.Add(GetScript<UIButton>("PGM_start").onClick, OnClickStart);
		// キック
		EventDelegate.Add(GetScript<UIButton>("btn_kick").onClick, OnClickKick);
		{
			var label = GetScript<UILabel>("Lab_mission_ID");
			if (label != null)
			{
				label.text = "模擬戦コード";
			}
		}
		{
			var label = GetScript<UILabel>("Label_caution");
			if (label != null)
			{
				label.text = Localization.Get("PVP_ROOM_CAUTION");
			}
		}
		{
			var label = GetScript<UILabel>("Label_time");
			if (label != null)
			{
				label.text = Localization.Get("PVP_ROOM_TIME");
			}
		}
	}

	IEnumerator Start()
	{
		//PvP初期化
        if (Screen_MultiplayPvP.SharedInstance != null)
        {
            // Resets the PvP screen's disconnect flag, which OnPhotonPlayerDisconnected sets,
            // before the room loop begins.
            Screen_MultiplayPvP.SharedInstance.IsPlayerDisconnected = false;
        }
        if (APManager.SharedInstance != null)
        {
            APManager.SharedInstance.IsEnableRecovery = false;
        }

		// Polls each frame until Photon reports that this client is in a room; nothing below runs
		// before that.
		while(!PhotonNetwork.inRoom)
		{
			yield return null;
		}

		// Only the master sets the deadline. For example, entering at Time.time 100 gives
		// LimitTime 3700.
		if (PhotonNetwork.isMasterClient == true)
		{
			// ルーム有効時間をセットする
			LimitTime = Time.time + sc_StaylimitTimeMax;
		}
		else
		{
			// Non-masters wait until the master has published the remaining time, otherwise LeftTime
			// would read 0 and expire at once.
			while(GetRoomProperty(GameDefine.PhotonCustomPropertiesKey.PvPLeftTime) == null)
			{
				yield return null;
			}
		}

		GetScript<UILabel>("PGM_room_ID").text = PhotonNetwork.room.name;

		m_step = Step.InRoom;
		
		// Runs for the life of the view. Each pass refreshes the host-dependent widgets, since the
		// master can change, and disables the start button, which only StepReady enables again for
		// the master. It then runs the step in m_step to completion; step coroutines set m_step
		// before ending, so the next pass dispatches the next step, while Start and Pause just
		// yield.
		while(true)
		{
			GetScript<UIButton>("PGM_start").isEnabled = false;
			GetScript<UIButton>("PGM_start").gameObject.SetActive(PhotonNetwork.isMasterClient);
			GetScript<Transform>("PGM_host").gameObject.SetActive(PhotonNetwork.isMasterClient);
			GetScript<Transform>("PGM_host_other").gameObject.SetActive(!PhotonNetwork.isMasterClient);
			switch(m_step)
			{
			case Step.InRoom:
				bError = false;
				yield return StartCoroutine(StepInRoom());
				break;
			case Step.Ready:
				bError = false;
				yield return StartCoroutine(StepReady());
				break;
			default:
				yield return null;
				break;
			}
		}
	}

	IEnumerator StepInRoom()
	{
		// Entering InRoom resets the ready and panel state, which also covers coming back here
		// after the opponent leaves Ready.
		IsReady = false;
		IsInRoom = false;

		GetScript<UIButton>("PGM_start").isEnabled = false;
		GetScript<UIButton>("PGM_cancel").isEnabled = true;
		GetScript<Transform>("PGM_time").gameObject.SetActive(true);

		SetVsAnm(false);

		// 時間オーバー
		while (PhotonNetwork.isMasterClient ? LimitTime > Time.time : LeftTime > 0f)
		{
			// The master compares its deadline with its own clock; other clients wait for the
			// shared remaining time to reach 0. The loop ends early on an error, or when the room
			// reaches two players, which moves to Ready.
			if (bError)
			{
				yield break;
			}

			// 2人プレイになったか
			if (PhotonNetwork.room != null &&
			    PhotonNetwork.room.playerCount >= 2)
			{
				// otherPlayers[0] is taken as the opponent, since the room was just checked for at
				// least two players.
				m_playerList[1] = PhotonNetwork.otherPlayers[0];

				//　描画情報書き換え
				SetProfile(m_rivalProfileLabelList, EPlayerType.eOther);

				m_step = Step.Ready;
				yield break;
			}

			// On non-masters the setter ignores this assignment, so the label shows the value the
			// master published.
			LeftTime = LimitTime - Time.time;
			GetScript<UILabel>("PGM_time_count").text = GameDefine.GetTimeString(LeftTime);
			yield return null;
		}

        // Reached only when the waiting time runs out: it leaves through the cancel path.
        OnClickCancel();
	}

	IEnumerator StepReady()
	{
		IsInRoom = true;

		// Only the master can start; the Start loop disabled the button before this step.
		GetScript<UIButton>("PGM_start").isEnabled = PhotonNetwork.isMasterClient;

		UIButton button = GetScript<UIButton>("PGM_profile_other/btn_kick");
		if(button != null)
		{
			button.gameObject.SetActive(PhotonNetwork.isMasterClient);
		}
		Screen_MultiplayPvP.SharedInstance.MyPvPLobby.SetKick(false);

        // Guarantees at least sc_limitTimeMax seconds of Ready time. With 10 s left, LimitTime
        // becomes Time.time + 30; with 600 s left, it is unchanged.
        if (PhotonNetwork.isMasterClient == true
		    && (LimitTime - Time.time) < sc_limitTimeMax)
		{
			LimitTime = Time.time + sc_limitTimeMax;
		}

		// Only the master compares the deadline with its own clock; others follow the shared remaining time.
		while (PhotonNetwork.isMasterClient ? LimitTime > Time.time : LeftTime > 0f)
		{
			if (bError)
			{
				yield break;
			}

			// Checks run in priority order. If the match has started, the VS display shows and the
			// step ends with m_step still Ready, so the loop re-runs this step, which ends again
			// at once. If the opponent has left, the step returns to InRoom. If this non-master
			// was kicked, it leaves and shows a notice. Otherwise the timer updates.
			if (Screen_MultiplayPvP.SharedInstance.IsStarted == true)
			{
				SetVsAnm(true);

				yield break;
			}
			else if (PhotonNetwork.room != null &&
			         PhotonNetwork.room.playerCount < 2)
			{
				//対戦相手退出
				m_step = Step.InRoom;
				yield break;
			}
			else if (PhotonNetwork.isMasterClient == false &&
			         NW_PvPLobby.IsKick == true)
			{
				PhotonNetwork.LeaveRoom();
				// Pause stops the loop from dispatching further steps; the popup's OK button runs
				// didEnd.
				m_step = Step.Pause;
				
				PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
				popup.Init(Localization.Get("PVP_ROOM_ANNOUNCE_KICKED"), () =>
				{
                    if (m_didEnd != null)
                        m_didEnd();
				});
				
				yield break;
			}
			else
			{
                // Only the master recomputes and publishes the remaining time.
                if (PhotonNetwork.isMasterClient)
                {
                    LeftTime = LimitTime - Time.time;
                }

				GetScript<UILabel>("PGM_time_count").text = GameDefine.GetTimeString(LeftTime);
			}
			yield return null;
		}

		// Shows zero at expiry, whatever value was drawn last.
		GetScript<UILabel>("PGM_time_count").text = "00:00";

		// 親が時間を押しきった場合は、ゲームスタートボタンを押したことにする
		if (PhotonNetwork.isMasterClient)
		{
			// The master starts the match at expiry; OnClickStart does nothing if the match has
			// already started.
			OnClickStart();
		}

		// In the Start step the loop idles; OnPhotonPlayerDisconnected reacts only in this step.
		m_step = Step.Start;

		yield break;
	}

	void OnClickStart()
	{
        // Ignored once the match has started, so a late tap and the timeout can't both start it.
        if (Screen_MultiplayPvP.SharedInstance.IsStarted == true)
        {
            return;
        }
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		Screen_MultiplayPvP.SharedInstance.ReadyBtnEvent();
	}

	void OnClickCancel()
	{
        // Refused after the match starts; otherwise it leaves the Photon room and runs didEnd.
        if (Screen_MultiplayPvP.SharedInstance.IsStarted == true)
        {
            return;
        }
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);

		PhotonNetwork.LeaveRoom ();
        if (m_didEnd != null)
            m_didEnd();
	}

	/// <summary>
	/// KICKボタン
	/// </summary>
	void OnClickKick()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);

		// Slot 1 was filled when the opponent arrived in StepInRoom; the kick button is shown only
		// to the master in Ready.
		PhotonPlayer player = m_playerList[(int)EPlayerType.eOther];
		string playerName = player.name;

		PopupYN popupYN = PopupManager.Create<PopupYN>("PopupYN");
		// Acts only on a yes answer: it calls SetKick on the PvP screen, then shows a notice
		// naming the kicked player.
		popupYN.Init(string.Format(Localization.Get("ROOM_VERIFICATION_KICK"), playerName), () =>
		{
			Screen_MultiplayPvP.SharedInstance.SetKick();
			PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
			popup.Init(string.Format(Localization.Get("ROOM_ANNOUNCE_KICK"), playerName));
		}, null, false);
	}

	/// <summary>
	/// プロフィール情報設定
	/// </summary>
	/// <param name="playerLabelList">情報格納ラベル</param>
	/// <param name="type">自分か相手か</param>
	public void SetProfile(UILabel[] playerLabelList,EPlayerType type)
	{
		// Reads the player's Photon custom properties. Rank, deck name and record are read
		// straight from the table, so those keys must be set. playerLabelList needs at least six
		// labels, indexed by ePlayerProfile.
		ExitGames.Client.Photon.Hashtable hasTable = m_playerList[(int)type].customProperties;

		// プレイヤーの名前
		playerLabelList[(int)ePlayerProfile.eName].text = m_playerList[(int)type].name;

		// 名前の色
		if (hasTable.ContainsKey(GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP) 
           && GameDefine.IsNameRed(hasTable[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP].ToString()))
		{
			playerLabelList[(int)ePlayerProfile.eName].color = m_NameColor[1];
		}
		else
		{
			playerLabelList[(int)ePlayerProfile.eName].color = m_NameColor[0];
		}
		
		//ランク
		playerLabelList[(int)ePlayerProfile.eRank].text = hasTable[GameDefine.PhotonCustomPropertiesKey.Rank].ToString();

		// デッキ名
		playerLabelList[(int)ePlayerProfile.eDeckName].text = hasTable[GameDefine.PhotonCustomPropertiesKey.PvPDeckName].ToString();

		// デッキタイプ
		playerLabelList[(int)ePlayerProfile.eDeckType].text = "バランスタイプ";

		// デッキコスト
		playerLabelList[(int)ePlayerProfile.eDeckCost].text = GameStateManager.UserData.m_DeckArray[0].GetAllCost().ToString();

		// 戦績
		playerLabelList[(int)ePlayerProfile.ePvPRecord].text = hasTable[GameDefine.PhotonCustomPropertiesKey.PvPRecorde].ToString();
	}

	/// <summary>
	/// プレイヤー退室時
	/// </summary>
	/// <param name="player"></param>
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
        // Reacts only after the match has started and before the scene changes to battle. A leave
        // during InRoom or Ready is handled by the player-count checks instead.
        if (m_step != Step.Start)
        {
            return;
        }
        if (Screen_MultiplayPvP.IsSceneChangedBattle)
        {
            return;
        }

		//通信エラー
        if (Screen_MultiplayPvP.SharedInstance != null)
        {
            Screen_MultiplayPvP.SharedInstance.IsPlayerDisconnected = true;
        }
        // The bError check keeps a second disconnect from starting a second ErrorExiting.
        if (bError == false)
        {
            StartCoroutine(ErrorExiting("接続エラーが発生しました。"));
        }
	}

	void OnMasterClientSwitched()
	{
		// A client that becomes master rebuilds the deadline from its own clock plus the last
		// remaining time it read. For example, 12 s left at Time.time 500 gives LimitTime 512.
		LimitTime = Time.time + LeftTime; //ゲーム終了まで
	}

	IEnumerator ErrorExiting(string text)
	{
		// Setting bError ends the running step, and Pause keeps the loop from starting new steps.
		bError = true;
		m_step = Step.Pause;
	
		// Waits for any running server request to finish before leaving the room and resetting the
		// network error state.
		while (BRARIVEL.Net.NetworkManager.IsExec)
		{
			yield return null;
		}

		if (LockInputManager.SharedInstance.IsLock == true)
		{
			LockInputManager.SharedInstance.IsLock = false;
		}

		PhotonNetwork.LeaveRoom();

		// ネットワークのエラー状態をリセットする
		BRARIVEL.Net.NetworkManager.Reset();

		PopupManager.RemoveAllPopup();

		// The callback checks IsDestroyed because the view may be gone before OK is tapped.
		PopupManager.Create<PopupOK>("PopupOK").Init(text, () => 
	    {
            if (!IsDestroyed)
            {
                if (m_didEnd != null)
                    m_didEnd();
            }
		});
		yield break;
	}


	void SetVsAnm(bool flag)
	{
		Transform target = GetScript<Transform>("VS");
		if (target != null)
		{
			target.gameObject.SetActive(flag);
		}
	}

	/// <summary>
	/// ルームプロパティをセットする
	/// </summary>
	/// <param name="key"></param>
	/// <param name="val"></param>
	void SetRoomProperty(string key, object val)
	{
		if (PhotonNetwork.room == null)
			return;

		// Writes into the room's current custom property table and sends the whole table; it does
		// nothing when not in a room.
		var r = PhotonNetwork.room.customProperties;

		if (r == null)
			return;
		
		r[key] = val;
		PhotonNetwork.room.SetCustomProperties(r);
	}

	/// <summary>
	/// ルームプロパティの取得
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	object GetRoomProperty(string key)
	{
		if (PhotonNetwork.room == null)
			return null;

		var r = PhotonNetwork.room.customProperties;

		if (r == null)
			return null;

		// Returns null when there's no room or no table; callers treat null as not yet set.
		return r[key];
	}
}
