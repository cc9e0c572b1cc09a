/*
 * Lists open co-op rooms from the Screen_MultiplayCoop Photon lobby and lets the player pick and
 * join one. Three modes share the same slots: all rooms at the current co-op difficulty in random
 * order, a search by room ID (the only mode that can show secret rooms), and non-secret rooms
 * hosted by friends. Selecting an item shows its mission info, enables the join button and
 * disables create, and each rebuild clears the selection again. Joining first checks AP, then
 * stores the room's data in GameStateManager, asks the lobby to join and shows an indicator.
 */
#define _CS_ENABLE_CONSOLE_LOG_

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using BradeRel.Unity;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using ExitGames.Client.Photon;

public class View_MultiplayCoopJoinRoom : UIBase
{
#region Inspector

    /// <summary>
    /// Parent under which the selected room's mission info panel is created.
    /// </summary>
    public GameObject m_rootMissionInfo;
    /// <summary>
    /// Each child becomes one list slot; the number of children caps how many rooms are shown.
    /// </summary>
    public GameObject m_rootCoopJoinRoom;
    
    UILabel m_labelMessageBottom;

#endregion

#region Private

    /// <summary>
    /// True only after a non-empty ID is entered; it admits secret rooms and requires an exact
    /// RoomId match.
    /// </summary>
    bool m_isSearchRoomID = false;
    /// <summary>
    /// Compared as a string against the room's six-digit RoomId property.
    /// </summary>
    string m_searchRoomID;
    ListItem_MultiplayCoopJoinRoom m_selectJoinRoom = null;
    /// <summary>
    /// Blocks repeated join taps; it is cleared only when the AP check fails.
    /// </summary>
    bool m_isTapJoining = false;
    GameObject m_selectRoomMissionInfo;
    List<GameObject> m_anchorCoopJoinRoomArray = new List<GameObject>();
    UIButton m_btnInRoom;
    /// <summary>
    /// Decides whether reload rebuilds the friend list or the general list.
    /// </summary>
    bool m_isFriendRoom = false;

#endregion

#region MonoBehaviour
    
    void Awake()
    {
        // Adds the AP display prefab under this view as soon as it is created.
        InstantiatePrefab( this.gameObject , "View_MultiplayAp");
    }
#endregion

    public void Init()
    {
        m_labelMessageBottom = GetScript<UILabel>("Lab_announce");
        EventDelegate.Add(GetScript<UIButton>("btn_reload_room").onClick , DidTapReload);
        EventDelegate.Add(GetScript<UIButton>("btn_search_01").onClick , DidTapSearchAll);
        EventDelegate.Add(GetScript<UIButton>("Btn_search_03").onClick , DidTapSearchRoomID );
        EventDelegate.Add(GetScript<UIButton>("Btn_create").onClick , DidTapCreate );
        EventDelegate.Add(GetScript<UIButton>("btn_search_02").onClick, DidTapSearchFriend);
        m_btnInRoom = GetScript<UIButton>("btn_in_room");
        EventDelegate.Add(m_btnInRoom.onClick , DidTapJoining );
                
        // Slots are gathered in child order and list items fill them from the first one.
        foreach(Transform t in m_rootCoopJoinRoom.transform)
        {
            m_anchorCoopJoinRoomArray.Add( t.gameObject );
        }
        
        UpdateList();
    }
    
    void UpdateList( bool dispNoneMessage = true )
    {
        // Every rebuild drops the items, the selection and the mission panel, and disables join
        // until a room is picked again.
        RemoveItems<ListItem_MultiplayCoopJoinRoom>();

        m_selectJoinRoom = null;
        ResetMissionInfo();
        m_btnInRoom.isEnabled = false;
        
        // Keeps a room only if it is a co-op room, open, not full, visible in this mode, and at
        // the current co-op difficulty.
        RoomInfo[] infos = System.Array.FindAll(Screen_MultiplayCoop.PhotonLobby.GetRoomList(), (RoomInfo info) => 
        {
            ExitGames.Client.Photon.Hashtable ht = info.customProperties;
            if( !ht.ContainsKey( GameDefine.PhotonCustomPropertiesKey.Type ) || ht[GameDefine.PhotonCustomPropertiesKey.Type].ToString() != "Coop" )
            {
                return false;
            }
            // A room with maxPlayers 4 and playerCount 4 is dropped as full.
            if(!info.open || info.maxPlayers <= info.playerCount)
            {
                return false;
            }

            // 秘密区画ならID検索かヘルプ依頼で呼ばれたときだけ探せるようにする
            if (!ht.ContainsKey(GameDefine.PhotonCustomPropertiesKey.Secret) || 
                (ht[GameDefine.PhotonCustomPropertiesKey.Secret].ToString() == "Secret" && !m_isSearchRoomID))
            {
                // Rooms without a Secret key are dropped in every mode; secret rooms pass only
                // during an ID search.
                return false;
            }

            // ID検索
            if(m_isSearchRoomID)
            {
                if(!ht.ContainsKey(GameDefine.PhotonCustomPropertiesKey.RoomId))
                {
                    return false;
                }
                // The match is exact text, so typing "42" does not find the room whose RoomId is
                // "000042".
                if(ht[GameDefine.PhotonCustomPropertiesKey.RoomId].ToString() != m_searchRoomID) 
                {
                    return false;
                }
            }

            // QuestCN must parse as an integer; its quest difficulty must equal
            // GameStateManager.CoopDifficulty.
            int questCN = int.Parse(ht[GameDefine.PhotonCustomPropertiesKey.QuestCN].ToString());
            if(MasterDataManager.Master.QUEST.GetQuestDetailedInfo( questCN ).DIFFICULTY != (int)GameStateManager.CoopDifficulty)
            {
                return false;
            }

            return true;
        });

        // Sorting on a fresh Guid per room shuffles the order, so when there are more rooms than
        // slots, each reload can show a different subset.
        infos = Enumerable.OrderBy<RoomInfo , Guid>(infos, (RoomInfo i) => Guid.NewGuid() ).ToArray();
        int disp = 0;
        foreach( RoomInfo info in infos )
        {
            // Stops once every slot holds an item; the remaining matches are not shown.
            if( m_anchorCoopJoinRoomArray.Count <= disp )
            {
                break;
            }
            
            GameObject nowItem = InstantiatePrefab( m_anchorCoopJoinRoomArray[disp] , "ListItem_MultiplayCoopJoinRoom" );
            ListItem_MultiplayCoopJoinRoom script = nowItem.GetComponent<ListItem_MultiplayCoopJoinRoom>();
            // Selecting the same item again does nothing; otherwise the previous item is released,
            // the mission panel is rebuilt for the new room, join is enabled and create is
            // disabled.
            script.Init(0 , info , delegate(ListItem_MultiplayCoopJoinRoom item) {
            
                // すでに選択されているものなら何もしない
                if(m_selectJoinRoom == item)
                {
                    return;
                }
                
                // 以前選択されていたものがあれば解除
                if(m_selectJoinRoom != null)
                {
                    m_selectJoinRoom.ReleaseSelect();
                }
                
                m_selectJoinRoom = item;
                Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0.0f);
                
                // ミッション詳細の更新
                ResetMissionInfo();
                m_selectRoomMissionInfo = InstantiatePrefab( m_rootMissionInfo , "View_MultiplayCoopMissionInfo");
                m_selectRoomMissionInfo.transform.localPosition = Vector3.zero;
                View_MultiplayCoopMissionInfo view = m_selectRoomMissionInfo.GetComponent<View_MultiplayCoopMissionInfo>();
                view.Init( item.Info );
                m_btnInRoom.isEnabled = true;

                var createBtn = GetScript<UIButton>("Btn_create");
                createBtn.isEnabled = false;
            }
            );

            ++disp;
        }

        var grid = GetScript<UIGrid>("Grid");
        // Asks the grid to lay the new items out again.
        grid.repositionNow = true;

        // DidTapRoomIDNo passes false, which skips every message below.
        if ( dispNoneMessage )
        {
            // In all-rooms mode a message always appears (rooms found or none); in ID search only
            // a "not found" message appears.
            bool isDispMessage = !m_isSearchRoomID; 
            bool is_display = disp > 0;
            m_labelMessageBottom.transform.parent.gameObject.SetActive( isDispMessage );
            if ( isDispMessage )
            {
                m_labelMessageBottom.text = Localization.Get( is_display ? "ROOM_ANNOUNCE_PICKUP_ALL" : "ROOM_ANNOUNCE_NOUSR" );
                m_labelMessageBottom.transform.parent.gameObject.SetActive(false);
                // The message is shown in an OK popup while the label's parent stays hidden.
                PopupManager.Create<PopupOK>( "PopupOK" ).Init( "" + m_labelMessageBottom.text , null, true );
            }
            else if ( !is_display )
            {
                m_labelMessageBottom.text = Localization.Get("ROOM_ANNOUNCE_NOTFOUND");
                m_labelMessageBottom.transform.parent.gameObject.SetActive(false);
                PopupManager.Create<PopupOK>( "PopupOK" ).Init( "" + m_labelMessageBottom.text , null, true );
            }
        }
    }

    // フレンド情報を取得しているかを確認してフレンド部屋だけを表示
    void UpdateFriendRoomList()
    {
        // Friend mode neither shuffles nor filters by difficulty, and always excludes secret
        // rooms.
        RemoveItems<ListItem_MultiplayCoopJoinRoom>();

        m_selectJoinRoom = null;
        ResetMissionInfo();
        m_btnInRoom.isEnabled = false;
        
        // フレンドがいない
        if (BRARIVELApp.FriendData.LIST.Length == 0)
        {
            // With an empty friend list nothing is searched and the list stays empty.
            DispPopupRoom(Localization.Get("ROOM_ANNOUNCE_NOFRIEND"));
            return;
        }
        
        int disp = 0;
        int hostID = 0;
        // Rooms are taken in lobby order; the slot limit is checked before the filters, so the
        // loop stops as soon as the slots are full.
        foreach (RoomInfo info in Screen_MultiplayCoop.PhotonLobby.GetRoomList()) 
        {
            if (m_anchorCoopJoinRoomArray.Count <= disp)
            {
                break;
            }
            
            ExitGames.Client.Photon.Hashtable ht = info.customProperties;
            if( !ht.ContainsKey( GameDefine.PhotonCustomPropertiesKey.Type ) || ht[GameDefine.PhotonCustomPropertiesKey.Type].ToString() != "Coop" )
            {
                continue;
            }
            if(!info.open || info.maxPlayers <= info.playerCount)
            {
                continue;
            }
            
            // 秘密区画ならID検索かヘルプ依頼で呼ばれたときだけ探せるようにする
            if (!ht.ContainsKey(GameDefine.PhotonCustomPropertiesKey.Secret) || 
                (ht[GameDefine.PhotonCustomPropertiesKey.Secret].ToString() == "Secret"))
            {
                continue;
            }
            
            // Rooms whose HostId is missing or empty are skipped before parsing.
            if (!ht.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostId) 
                || string.IsNullOrEmpty(ht[GameDefine.PhotonCustomPropertiesKey.HostId].ToString()))
            {
                continue;
            }

            
            // The host ID must parse as an integer and match the ID of an entry in the friend
            // list.
            hostID = int.Parse(ht[GameDefine.PhotonCustomPropertiesKey.HostId].ToString());
            if (Array.Find( BRARIVELApp.FriendData.LIST, (BRARIVEL.Net.ResFriend.Friend i) => i.ID == hostID) == null)
            {
                continue;
            }
            
            GameObject nowItem = InstantiatePrefab( m_anchorCoopJoinRoomArray[disp] , "ListItem_MultiplayCoopJoinRoom" );
            ListItem_MultiplayCoopJoinRoom script = nowItem.GetComponent<ListItem_MultiplayCoopJoinRoom>();
            script.Init(0 , info , delegate(ListItem_MultiplayCoopJoinRoom item) {
                
                // すでに選択されているものなら何もしない
                if(m_selectJoinRoom == item)
                {
                    return;
                }
                
                // 以前選択されていたものがあれば解除
                if(m_selectJoinRoom != null)
                {
                    m_selectJoinRoom.ReleaseSelect();
                }
                
                m_selectJoinRoom = item;
                Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0.0f);
                
                // ミッション詳細の更新
                ResetMissionInfo();
                m_selectRoomMissionInfo = InstantiatePrefab( m_rootMissionInfo , "View_MultiplayCoopMissionInfo");
                m_selectRoomMissionInfo.transform.localPosition = Vector3.zero;
                View_MultiplayCoopMissionInfo view = m_selectRoomMissionInfo.GetComponent<View_MultiplayCoopMissionInfo>();
                view.Init( item.Info );
                m_btnInRoom.isEnabled = true;

                var createBtn = GetScript<UIButton>("Btn_create");
                createBtn.isEnabled = false;
            }
            );
            
            ++disp;
        }
        
        var grid = GetScript<UIGrid>("Grid");
        grid.repositionNow = true;
        
        // 1件もヒットしなかったとき
        if (disp <= 0)
        {
            DispPopupRoom(Localization.Get("ROOM_ANNOUNCE_PICKUP_NOFRIEND"));
            return;
        }

        DispPopupRoom(Localization.Get("ROOM_ANNOUNCE_PICKUP_FRIEND"));
    }

    /// <summary>
    /// 文面を表示する
    /// </summary>
    private void DispPopupRoom(string message)
    {
        // Sets the label text and hides its parent again, then shows the same text in an OK popup.
        m_labelMessageBottom.transform.parent.gameObject.SetActive(true);
        m_labelMessageBottom.text = message;
        m_labelMessageBottom.transform.parent.gameObject.SetActive(false);
        PopupManager.Create<PopupOK>("PopupOK").Init("" + m_labelMessageBottom.text, null, true);
    }
    
    void DidTapReload()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0.0f);

        // Reload rebuilds the current mode; an ID search keeps m_searchRoomID, so the same ID is
        // searched again.
        if (m_isFriendRoom)
        {
            UpdateFriendRoomList();
        }
        else
        {
            UpdateList();
        }
    }
    
    void DidTapSearch()
    {
    }
    
    void DidTapSearchAll()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0.0f);

        // Clears the ID search and friend mode so the general list shows every matching room.
        m_searchRoomID = string.Empty;
        m_isSearchRoomID = false;
        m_isFriendRoom = false;
        UpdateList();
    }

    void DidTapSearchFriend()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0.0f);

        // Switching to friend mode also drops any ID search.
        m_searchRoomID = string.Empty;
        m_isSearchRoomID = false;
        m_isFriendRoom = true;
        UpdateFriendRoomList();
    }
    
    
    void DidTapSearchRoomID()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0.0f);

        // Opens the room-ID input popup; its Yes and No handlers choose the next list.
        GameObject view = InstantiatePrefab(this.gameObject, "popup_input_set");
        popup_input_set popup = view.GetComponent<popup_input_set>();
        popup.SetMultiplayRoomID(DidTapRoomIDYes, DidTapRoomIDNo , false);
    }
    
    void DidTapCreate()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0.0f);

        if (Screen_MultiplayCoop.SharedInstance != null)
        {
            // Leaves the lobby before switching to the create view.
            Screen_MultiplayCoop.SharedInstance.DisconnectLobby();
        }

        Screen_MultiplayCoop.SharedInstance.UpdateView_MultiplayCoopCreateRoom();
    }

    /// <summary>
    /// ルームにジョインする
    /// </summary>
    /// <remarks>
    /// 選択したルームに参加しようとするプレイヤーのAP所持チェックを行います。
    /// </remarks>
    void DidTapJoining()
    {
        // Ignored with no selection or while a join is already running.
        if ( m_selectJoinRoom == null || m_isTapJoining ) return;
        m_isTapJoining = true;
        
        Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0.0f);

        // スクリプト所望の情報を取得
        ExitGames.Client.Photon.Hashtable cp = m_selectJoinRoom.Info.customProperties;
        // The room's quest decides the AP cost checked below.
        int questCN = int.Parse(cp[GameDefine.PhotonCustomPropertiesKey.QuestCN].ToString());
        MstQuest.List questData = MasterDataManager.Master.QUEST.GetQuestDetailedInfo( questCN );
        CSDebug.Assert( questData != null );
        
        if (APManager.SharedInstance != null)
        {
            // エラー回避
            APManager.SharedInstance.CheckApMultiPlay(questData != null ? questData.AP : 0, (bool ok) =>
            {
                if (ok)
                {
                    // Room ID, quest and tactics ID are copied from the room properties before
                    // joining, for later use in the co-op flow.
                    GameStateManager.CoopRoomID = cp[GameDefine.PhotonCustomPropertiesKey.RoomId].ToString();
                    GameStateManager.CoopQuestCN = questCN;
                    GameStateManager.TacticsId = int.Parse(cp[GameDefine.PhotonCustomPropertiesKey.TacticsId].ToString());
                    // Joins by room name, e.g. "CoopRoom_000042" for RoomId "000042".
                    Screen_MultiplayCoop.PhotonLobby.JoinRoom(m_selectJoinRoom.Info.name);
                    // No cancel action is passed, so the indicator is shown without one.
                    Screen_MultiplayCoop.SharedInstance.CreateIndicator("共同作戦に参加しようとしています。");
                }
                else
                {
                    m_isTapJoining = false;
                }
            });
        }
    }
    
    void DidTapRoomIDYes( popup_input_set s )
    {
        // Empty input only shows a popup; the current mode and list stay as they were.
        if( string.IsNullOrEmpty( s.Input ) )
        {
            PopupManager.Create<PopupOK>( "PopupOK" ).Init( Localization.Get( "ROOM_ANNOUNCE_EMPTY" ), null, true );
        }
        else
        {
            m_searchRoomID = s.Input;
            m_isSearchRoomID = true;
            m_isFriendRoom = false;
            UpdateList();
        }
    }
    
    void DidTapRoomIDNo( popup_input_set s )
    {
        m_searchRoomID = string.Empty;
        m_isSearchRoomID = false;
        m_isFriendRoom = false;
        // Cancelling the input returns to all-rooms mode without any message popup.
        UpdateList( false );
    }

    private void ResetMissionInfo()
    {
        // Destroys the current mission panel, if any, so only one exists at a time.
        if (m_selectRoomMissionInfo != null)
        {
            Destroy(m_selectRoomMissionInfo);
            m_selectRoomMissionInfo = null;
        }


        // チュートリアルが未クリアなら
        // ルーム作成させない
        UIButton createBtn = GetScript<UIButton>("Btn_create");
        // The create button is enabled only after the co-op create tutorial is cleared.
        if (!TutorialController.IsClear( BRARIVEL.TutorialDefine.CoopCreate ) )
        {
            createBtn.isEnabled = false;
        }
        else
        {
            createBtn.isEnabled = true;
        }
    }
}
