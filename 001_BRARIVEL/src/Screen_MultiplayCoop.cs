/*
 * Runs the co-op multiplayer screen. It swaps in child views (co-op top, join list, create,
 * difficulty select, support select, indicator) and keeps a single back action in m_didTapBack. It
 * also owns the PhotonLobby component, which those views reach through the static PhotonLobby
 * property. Creating a room is a coroutine: a server request registers the room, an optional
 * request sends invites, then ConnectLobby opens the Photon connection and the coroutine waits for
 * the first room-list update before creating the Photon room. Joining ends in OnJointedCallback,
 * which sets co-op state and changes scene; a disconnect shows an error popup and returns to the
 * co-op top view.
 */
#define _CS_ENABLE_CONSOLE_LOG_

using UnityEngine;
using System.Collections;
using BradeRel.Unity;
using System;
using ExitGames.Client.Photon;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System.Collections.Generic;

public class Screen_MultiplayCoop : UIBase
{
    //---------------------------------------
    // public パラメータ
    //---------------------------------------
    public static Screen_MultiplayCoop SharedInstance;
    /// <summary>
    /// Returns null while no SharedInstance exists; callers such as the join list call GetRoomList
    /// on it, so ConnectLobby must have run first.
    /// </summary>
    public static PhotonLobby PhotonLobby
    {
        get { return SharedInstance == null ? null : SharedInstance.m_photonLobby; }
    }

    //---------------------------------------
    // private パラメータ
    //---------------------------------------
    System.Action<bool> lobbyConnectedCallback;
    /// <summary>
    /// Null until ConnectLobby finds or adds the component on this object; DisconnectLobby does
    /// nothing while it is null.
    /// </summary>
    PhotonLobby m_photonLobby;
    /// <summary>
    /// Back action currently bound to the retreat button; every BackButtonEvent call replaces it.
    /// </summary>
    System.Action m_didTapBack;
    /// <summary>
    /// Anchor_R button set: CreateIndicator hides it while waiting, and BackButtonEvent and the
    /// join-failure handler show it again.
    /// </summary>
    GameObject m_rootBtnSet;

#region MonoBehaviour メソッド

    /// <summary>
    /// Keeps one SharedInstance; a second instance destroys its own game object.
    /// </summary>
    void Awake()
    {
        if(SharedInstance != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            SharedInstance = this;
        }
    }

    //初期化処理
    void Start()
    {
        UIButton btnBack = GetScript<UIButton>( "btn_retreat");
        EventDelegate.Add( btnBack.onClick , DidTapBack );
        UIButton btnGoHome = GetScript<UIButton>("Btn_exit");
        EventDelegate.Add(btnGoHome.onClick, DidTapGoToHome);
        m_rootBtnSet = GetScript<Transform>("Anchor_R").gameObject;
        
        // A first back action is set here, and UpdateView_MultiplayCoopTop then registers its own
        // back action in its place.
        BackButtonEvent(
            UpdateView_MultiplayTop
            );

        UpdateView_MultiplayCoopTop();
    }
#endregion

#region Privates

    private void DidTapBack()
    {
        // Runs whichever back action was registered last, so the target of the back button depends
        // on which view was opened most recently.
        if (m_didTapBack != null) m_didTapBack();

        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0.0f);
    }
    
    private void DidTapGoToHome()
    {
        // Disconnecting here removes OnDisconnectedCallback before the server disconnect, so
        // leaving for home does not raise the connection-failure popup.
        this.DisconnectLobby();
        Scenes.Change(ESceneID.eHOME, null, false);
        
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0.0f);
    }

    private void BackButtonEvent(System.Action didTapBack)
    {
        m_rootBtnSet.SetActive(true);
        m_didTapBack = didTapBack;
    }
#endregion

#region Publics

    //各ビュー更新処理
    public void UpdateView_MultiplayCoopTop()
    {
        // Opening the top view always drops any lobby connection, so each entry to the join or
        // create flow starts from a fresh ConnectLobby.
        DisconnectLobby();

        GameObject nowView = UpdateView("View_MultiplayCoopTop" , UIBase.AnimeType.NONE);
        View_MultiplayCoopTop viewScript = nowView.GetComponent<View_MultiplayCoopTop>();
        viewScript.Init();
        BackButtonEvent(delegate()
                        {
                            UpdateView_MultiplayTop();
                        });

    }

    public void UpdateView_MultiplayCoopJoinRoom()
    {
        // Time is synced with the server first; on error the callback does nothing and the current
        // view stays.
        APManager.SyncTime((bool error) => {
            if (!error)
            {
                GameObject nowView = UpdateView("View_MultiplayCoopJoinRoom" , UIBase.AnimeType.NONE);
                View_MultiplayCoopJoinRoom viewScript = nowView.GetComponent<View_MultiplayCoopJoinRoom>();
                viewScript.Init();
                BackButtonEvent(
                    delegate()
                        {
                            UpdateView_MultiplayCoopTop();
                        });

                // On a failed join the buttons come back and the join view is opened again, which
                // repeats the time sync.
                m_photonLobby.SetOnPhotonJoinRoomFailedCallback(delegate() 
                                                                {
                                                                    m_rootBtnSet.SetActive(true);
                                                                    UpdateView_MultiplayCoopJoinRoom();
                                                                });
            }
        });
    }
    
    /// <summary>
    /// ルーム作成画面へ
    /// </summary>
    public void UpdateView_MultiplayCoopCreateRoom()
    {
        // Same sync-then-show pattern as the join view, without a join-failure handler.
        APManager.SyncTime((bool error)=>
        {
            if(!error)
            {
                GameObject nowView = UpdateView("View_MultiplayCoopCreateRoom", UIBase.AnimeType.NONE);
                View_MultiplayCoopCreateRoom viewScript = nowView.GetComponent<View_MultiplayCoopCreateRoom>();
                viewScript.Init();
                BackButtonEvent( delegate() {
                    UpdateView_MultiplayCoopTop();
                });
            }
        });
    }

    /// <summary>
    /// 難易度選択画面へ
    /// </summary>
    /// <param name="jointype">Jointype.</param>
    public void UpdateView_MutiplayCoopDifSelect(GameDefine.ECoopMissionJoinType jointype)
    {
        // No back action is registered here, so the back button keeps the one set by the previous
        // view.
        GameObject nowView = UpdateView("View_MutiplayCoopDifSelect", UIBase.AnimeType.NONE);
        View_MutiplayCoopDifSelect viewScript = nowView.GetComponent<View_MutiplayCoopDifSelect>();
        viewScript.Init( jointype );
    }

    /// <summary>
    /// 編成画面へ
    /// </summary>
    /// <param name="isSecret">If set to <c>true</c> is secret.</param>
    /// <param name="roomId">Room identifier.</param>
    public void UpdateView_MultiplaySupportSelect( bool isSecret = false, int roomId = 0 )
    {
        // roomId 0 is the default; CreateRoom treats 0 as "generate a new ID".
        GameObject nowView = UpdateView("View_MultiplaySupportSelect", UIBase.AnimeType.NONE);
        View_MultiplaySupportSelect viewScript = nowView.GetComponent<View_MultiplaySupportSelect>();
        viewScript.Init( isSecret, roomId );
    }

    public void UpdateView_MultiplayJoinLobby()
    {
        // The same cancel action serves the indicator's cancel and the back button, both returning
        // to the multiplay top screen.
        System.Action cancelAct = delegate {
            UpdateView_MultiplayTop();
        };
        GameObject nowView = UpdateView("Multiplay_Popup_Indicator" , UIBase.AnimeType.NONE);
        Multiplay_Popup_Indicator viewScript = nowView.GetComponent<Multiplay_Popup_Indicator>();
        viewScript.Init("共同作戦ロビーに接続しています" , cancelAct, null, true );
        BackButtonEvent(cancelAct);
    }

    /// <summary>
    /// マルチプレイTop画面表示
    /// </summary>
    void UpdateView_MultiplayTop()
    {
        // Disconnect before leaving so the lobby's disconnect popup is not shown.
        DisconnectLobby();
        Scene_Multiplay.UpdateScreen_MultiplayTop();
    }

    /// <summary>
    /// インジケータを作成
    /// </summary>
    public void CreateIndicator(string message, System.Action didTapCancel = null)
    {
        // Hides the back buttons while the indicator is up, so a cancel is available only when
        // didTapCancel is given.
        m_rootBtnSet.SetActive(false);

        GameObject nowView = UpdateView("Multiplay_Popup_Indicator" , UIBase.AnimeType.NONE);
            Multiplay_Popup_Indicator viewScript = nowView.GetComponent<Multiplay_Popup_Indicator>();
        viewScript.Init( message, delegate() {
            // Cancel removes the disconnect callback before disconnecting, so the user's own
            // cancel does not end in the failure popup.
            m_photonLobby.RemoveOnDisconnectedCallback(OnDisconnectedCallback);
            m_photonLobby.DisconnectServer();

            if (didTapCancel != null) didTapCancel();
        }, null, didTapCancel != null);
    }

    /// <summary>
    /// ルーム作成
    /// </summary>
    /// <returns>The room.</returns>
    /// <param name="InviteUserID">Invite user i.</param>
    public IEnumerator CreateRoom(int[] InviteUserID = null, bool isSecret = false, int roomId = 0)
    {
        // A roomId of 0 means none was supplied, so a random one is drawn.
        if(roomId == 0)
        {
            roomId = GenerateRoomId();
        }
        // Zero-padded to six digits: roomId 42 becomes "000042", the string later used in the room
        // name and the RoomId property.
        GameStateManager.CoopRoomID = roomId.ToString("D6");

        // ルームIDを生成してロビーへ入室
        NetworkManager.DisplayConnectingIcon = true;
        {
            // bError is set by the request's finish event; the loop below polls
            // NetworkManager.IsExec once per frame until the request is done.
            var bError = false;
            // 共同戦を開始
            {
                var req = new ReqTacticsCreateRoom();
                req.ROOM_ID = roomId;
                req.QUEST_CN = CoopPlayManager.QuestCN;
                req.OnFinishEvent += ( error ) => bError = error;
                NetworkManager.ConnectBy( req );
            }
            while ( NetworkManager.IsExec ) yield return null;
            // Either a request error or a multiplay cancel ends the coroutine here, hiding the
            // connecting icon first.
            if ( bError || NetworkManager.IsMultiplayCancel)
            {
                NetworkManager.DisplayConnectingIcon = false;
                yield break;
            }
        }

        // 共同作戦IDを設定
        if(NetworkManager.ResponseCache.TACTICS != null)
        {
            // TacticsId changes only when the response carries TACTICS; otherwise the previous
            // value is kept and used for the invites.
            GameStateManager.TacticsId = NetworkManager.ResponseCache.TACTICS.ID;
        }

        // 選択したサポーター達を共同作戦へ
        if ( InviteUserID != null && InviteUserID.Length > 0 )
        {
            var bError = false;
            // 共同作戦へ参加招待
            {
                var req = new ReqTacticsRecruitSend();
                req.TACTICS_ID = GameStateManager.TacticsId;
                // One Recruit entry per invited user ID, in the same order as InviteUserID.
                req.RECRUIT = new BRARIVEL.Net.Classes.Tactics.Recruit[InviteUserID.Length];
                for(int i = 0; i!=InviteUserID.Length; ++i)
                {
                    req.RECRUIT[i] = new BRARIVEL.Net.Classes.Tactics.Recruit();
                    req.RECRUIT[i].ID = InviteUserID[i];
                }
                req.OnFinishEvent += (error) => bError = error;
                NetworkManager.ConnectBy(req);
                while (NetworkManager.IsExec) yield return null;
                if (bError || NetworkManager.IsMultiplayCancel)
                {
                    NetworkManager.DisplayConnectingIcon = false;
                    yield break;
                }

                // 招待送信SNS計測
                BRARIVELApp.BillingTrackingManager.SendInviteSNS( "Push" );
            }
        }
        // The connecting icon is hidden before the lobby step, which shows its own indicator
        // instead.
        NetworkManager.DisplayConnectingIcon = false;

        // マルチロビーに参加
        CreateIndicator(Localization.Get("ROOM_ANNOUNCE_MAKE"));
        bool bSuccess = false;
        bool bFinished = false;
        // The callback fires with true on the first room-list update or false on disconnect;
        // bFinished lets the loop below wait for either.
        ConnectLobby( ( success ) => {
            bFinished = true;
            bSuccess = success;
        });
        while( !bFinished ) yield return null;
        if (!bSuccess)
        {
            // On false the disconnect callback has already reset the network and shown the failure
            // popup, so the coroutine only stops.
            yield break;
        }

        // 操作プレイヤーの情報を送信
        var tbl = new ExitGames.Client.Photon.Hashtable();
        // Host and quest data stored on the room; the join list reads Type, Secret, RoomId,
        // QuestCN, HostId and TacticsId from these.
        tbl[GameDefine.PhotonCustomPropertiesKey.HostName] = PhotonLobby.PlayerName;
        tbl[GameDefine.PhotonCustomPropertiesKey.HostRank] = BRARIVELApp.UserData.Rank.ToString();
        tbl[GameDefine.PhotonCustomPropertiesKey.HostId] = BRARIVELNetwork.UserAccount.UserID;
        tbl[GameDefine.PhotonCustomPropertiesKey.RoomId] = GameStateManager.CoopRoomID;
        tbl[GameDefine.PhotonCustomPropertiesKey.QuestCN] = GameStateManager.CoopQuestCN.ToString();
        tbl[GameDefine.PhotonCustomPropertiesKey.Type] = "Coop";
        tbl[GameDefine.PhotonCustomPropertiesKey.TacticsId] = GameStateManager.TacticsId.ToString();
        // "Secret" rooms are hidden from the join list unless searched for by room ID.
        tbl[GameDefine.PhotonCustomPropertiesKey.Secret] = isSecret ? "Secret" : "Normal";
        tbl[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP] = BRARIVELApp.UserData.EscapeLastPvP;
        // For CoopRoomID "000042" the room name is "CoopRoom_000042"; joiners pass this name to
        // JoinRoom.
        string RoomName = "CoopRoom_" + GameStateManager.CoopRoomID + string.Empty;

        RoomOptions option = new RoomOptions();
        option.isVisible = true;
        option.isOpen = true;
        // Four players at most; the join list drops rooms whose playerCount has reached
        // maxPlayers.
        option.maxPlayers = 4;
        option.customRoomProperties = tbl;
        // Only keys listed here are published to lobby clients, and the join list filters on them,
        // so a property missing here cannot be searched on.
        option.customRoomPropertiesForLobby = new string[]
        {
            GameDefine.PhotonCustomPropertiesKey.HostName
            , GameDefine.PhotonCustomPropertiesKey.HostRank
            , GameDefine.PhotonCustomPropertiesKey.HostId
            , GameDefine.PhotonCustomPropertiesKey.RoomId
            , GameDefine.PhotonCustomPropertiesKey.QuestCN
            , GameDefine.PhotonCustomPropertiesKey.Type
            , GameDefine.PhotonCustomPropertiesKey.TacticsId
            , GameDefine.PhotonCustomPropertiesKey.Secret
            , GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP
        };
        // The result is not checked here; the flow continues in the callbacks registered by
        // ConnectLobby.
        PhotonNetwork.CreateRoom(RoomName,option,null);
    }

    public void ConnectLobby(System.Action<bool> callback)
    {
        // A new call replaces any pending callback from an earlier call.
        lobbyConnectedCallback = callback;

        m_photonLobby = base.gameObject.GetComponentIfNeedAdd<PhotonLobby>();
        m_photonLobby.StartConnectServer();
        m_photonLobby.PlayerName = BRARIVELApp.UserData.Name;
        
        // Removing before adding keeps each handler registered once when ConnectLobby runs more
        // than once on the same component.
        m_photonLobby.RemoveOnJointRoomCallback(OnJointedCallback);
        m_photonLobby.RemoveOnJointLobbyCallback(OnJoinLobbyCallback);
        m_photonLobby.RemoveOnDisconnectedCallback(OnDisconnectedCallback);
        
        m_photonLobby.AddOnJointRoomCallback(OnJointedCallback);
        m_photonLobby.AddOnJointLobbyCallback(OnJoinLobbyCallback);
        m_photonLobby.AddOnDisconnectedCallback(OnDisconnectedCallback);
        // Set rather than added; OnReceiveRoomListUpdate clears it again after the first update.
        m_photonLobby.SetOnReceiveRoomListUpdateCallback(OnReceiveRoomListUpdate);
    }

    public void DisconnectLobby()
    {
        if (m_photonLobby != null)
        {
            // 共同作戦から退出した際はマルチTopに戻る仕様のため
            // 削除した時の処理は必要ない。
            m_photonLobby.RemoveOnDisconnectedCallback(OnDisconnectedCallback);
			m_photonLobby.DisconnectServer();
        }
    }
#endregion

#region Callback

    /// <summary>
    /// Publishes this player's rank, user ID, deck and co-op rank once on entering the lobby, then
    /// unregisters itself until the next ConnectLobby.
    /// </summary>
    private void OnJoinLobbyCallback()
    {
        // 自身のプレイヤー情報をロビーに渡す
        var customProperties = new ExitGames.Client.Photon.Hashtable();
        customProperties[GameDefine.PhotonCustomPropertiesKey.Rank] = BRARIVELApp.UserData.Rank.ToString();
        customProperties[GameDefine.PhotonCustomPropertiesKey.UserId] = BRARIVELNetwork.UserAccount.UserID;
        customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID] = GameStateManager.UserData.m_deckNumber;
        customProperties[GameDefine.PhotonCustomPropertiesKey.TacticsRank] = BRARIVELApp.UserData.CoopMilitaryExploits.ToString();
        customProperties[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP] = BRARIVELApp.UserData.EscapeLastPvP;
        PhotonNetwork.player.SetCustomProperties(customProperties, null, false);

        m_photonLobby.RemoveOnJointLobbyCallback(OnJoinLobbyCallback);
    }

    private void OnJointedCallback()
    {
        // A join succeeded, so the join-failure handler from the join view no longer applies.
        m_photonLobby.SetOnPhotonJoinRoomFailedCallback(null);

        //ローディング
        PhotonNetwork.isMessageQueueRunning = false;

        // Marks the session as co-op and clears chat and navigation state before the scene change.
        GameStateManager.IsCoopPlay = true;
        GameStateManager.IsKairoku = false;
        GameStateManager.ClearChatLog();
        GameStateManager.m_isNavigationPlayerArmy = false; // ナビゲーションの編成を呼び出すかの初期化

        //共同ロビーへ
        Scenes.Change(ESceneID.eCOOP_LOBBY, null, false);
    }

    /// <summary>
    /// Reports failure to a pending ConnectLobby, resets the network manager, clears popups and
    /// shows an error whose OK returns to the co-op top view.
    /// </summary>
    private void OnDisconnectedCallback()
    {
        if(lobbyConnectedCallback != null )lobbyConnectedCallback(false);
        BRARIVEL.Net.NetworkManager.Reset();
        PopupManager.RemoveAllPopup();
        PopupManager.Create<PopupOK>( "PopupOK" ).Init("共同作戦サーバーへの接続に失敗しました。", UpdateView_MultiplayCoopTop, true);
    }

    /// <summary>
    /// The first room-list update counts as a completed connection: the handler unregisters itself,
    /// reports true once, and clears the callback so a later disconnect does not report again.
    /// </summary>
    private void OnReceiveRoomListUpdate()
    {
        m_photonLobby.SetOnReceiveRoomListUpdateCallback(null);

        if( lobbyConnectedCallback != null ) {
            lobbyConnectedCallback(true);
        }
        lobbyConnectedCallback = null;
    }

    
    public static int GenerateRoomId()
    {
        // Unity's integer Random.Range excludes the maximum, so IDs run from 1 to 999998 and
        // always fit the six-digit format.
        return UnityEngine.Random.Range(1, 999999);
    }

#endregion
}
