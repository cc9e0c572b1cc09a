/*
 * Room search view for PvP. It lists joinable rooms from the Photon lobby in fixed row slots,
 * which Init takes from the children of m_rootJoinRoom. There are three search modes: all rooms,
 * rooms matching an entered room ID, and rooms hosted by friends; reload repeats the current mode.
 * Tapping a row stores it as the selection and enables the join button. Join syncs AP, then opens
 * a player info panel, and that panel's decide action hands the selected room's info to
 * Screen_MultiplayPvP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class View_MultiplayPvPSearchRoom : UIBase
{
	/// <summary>部屋全体ルート</summary>
	public GameObject m_rootMissionInfo;
	/// <summary>部屋リストルート</summary>
	public GameObject m_rootJoinRoom;

	/// <summary>部屋IDで検索中</summary>
	bool m_isSearchRoomID;
	/// <summary>検索中の部屋ID</summary>
	string m_searchRoomID;
	/// <summary>遷移する部屋情報</summary>
	ListItem_MultiplayPvPSearchRoom m_selectJoinRoom;
	/// <summary>入室タップ中</summary>
	bool m_isTapJoining;
	/// <summary>部屋ミッション情報</summary>
	GameObject m_selectRoomMissionInfo;
	/// <summary>入室ボタン</summary>
	UIButton m_btnInRoom;
	/// <summary>フレンド検索中</summary>
	bool m_isSearchFriend;
	/// <summary>入室リストアンカー</summary>
	List<GameObject> m_anchorJoinRoomList = new List<GameObject>();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// 再読み込み
		EventDelegate.Add(GetScript<UIButton>("btn_reload_room").onClick, DidTapReload);
		// 全検索
		EventDelegate.Add(GetScript<UIButton>("btn_search_01").onClick, DidTapSearchAll);
		// フレンド検索
		EventDelegate.Add(GetScript<UIButton>("btn_search_02").onClick, DidTapSearchFriend);
		// IDで検索
		EventDelegate.Add(GetScript<UIButton>("Btn_search_03").onClick, DidTapSearchRoomID);
		// 部屋作成
		EventDelegate.Add(GetScript<UIButton>("Btn_create").onClick, DidTapCreate);
		// The join button is kept so list rebuilds and row taps can disable or enable it.
		m_btnInRoom = GetScript<UIButton>("btn_in_room");
		// 入室する
		EventDelegate.Add(m_btnInRoom.onClick, DidTapJoining);
		// Each child of m_rootJoinRoom is one row slot; their count caps how many rooms a list
		// shows.
		foreach (Transform child in m_rootJoinRoom.transform)
		{
			m_anchorJoinRoomList.Add(child.gameObject);
		}

		// Init ends by listing all rooms, with the result popup.
		UpdateList();
	}

	/// <summary>
	/// リスト更新
	/// </summary>
	void UpdateList(bool dispNoneMessage = true)
	{
		// リスト内容を初期化
		RemoveItems<ListItem_MultiplayPvPSearchRoom>();
		// 選択情報を初期化
		m_selectJoinRoom = null;
		// A rebuild drops the selection and disables join until a row is tapped again.
		ResetMissionInfo();
		m_btnInRoom.isEnabled = false;

		// n counts the rooms placed and is also the next slot index. For example, with 3 slots and
		// 5 matching rooms, only the first 3 in lobby order are shown.
		int n = 0;
		var list = Screen_MultiplayPvP.PhotonLobby.GetRoomList();
		foreach (var room in list)
		{
			// 表示部屋数が限度数に達した場合は処理を終了する
			if (m_anchorJoinRoomList.Count <= n)
			{
				break;
			}
			// 入室可能ではない部屋は除外する
			var dic = room.customProperties;
			// Skips closed rooms, rooms whose Type isn't "PvP", and full rooms; for example,
			// maxPlayers 2 with playerCount 2 is skipped.
			if (!room.open || !dic.ContainsKey(GameDefine.PhotonCustomPropertiesKey.Type) || dic[GameDefine.PhotonCustomPropertiesKey.Type].ToString() != "PvP" || room.maxPlayers <= room.playerCount)
			{
				continue;
			}
			// 部屋IDで検索中だった場合で、検索部屋IDと異なる場合は除外する
			if (m_isSearchRoomID && (!dic.ContainsKey(GameDefine.PhotonCustomPropertiesKey.RoomId) || dic[GameDefine.PhotonCustomPropertiesKey.RoomId].ToString() != m_searchRoomID))
			{
				continue;
			}

			var listItem = InstantiatePrefab(m_anchorJoinRoomList[n], "ListItem_MultiplayPvPSearchRoom");
			// Row tap callback: tapping the selected row again does nothing. Otherwise the
			// previous row is released, the new row is stored and join is enabled.
			listItem.GetComponent<ListItem_MultiplayPvPSearchRoom>().Init(0, room, item => 
			{
				// 自分自身が途中で押されたら処理を終了する
				if (m_selectJoinRoom == item)
				{
					return;
				}

				// 前回選択分は選択解除処理を行う
				if (m_selectJoinRoom != null)
				{
					m_selectJoinRoom.ReleaseSelect();
				}

				// 新しく選択する
				m_selectJoinRoom = item;
				// 決定ボタンの選択を可能にする
				Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
				m_btnInRoom.isEnabled = true;
			});
			n++;
		}
		// 位置を指定する
		GetScript<UIGrid>("Grid").repositionNow = true;

		// メッセージを通知する
		if (dispNoneMessage)
		{
			// An ID search shows a popup only when nothing matched; the full list shows one either
			// way.
			bool isExsit = (n > 0);
			if (m_isSearchRoomID)
			{
				if (!isExsit)
				{
					var popup_ok = PopupManager.Create<PopupOK>("PopupOK");
					popup_ok.Init(Localization.Get("PVP_ROOM_ANNOUNCE_NOTFOUND"));
				}
			}
			else
			{
				var popup = PopupManager.Create<PopupOK>("PopupOK");
				popup.Init(Localization.Get(isExsit ? "PVP_ROOM_ANNOUNCE_PICKUP_ALL" : "PVP_ROOM_ANNOUNCE_NOUSR"));
			}
		}
	}

	/// <summary>
	/// フレンドリスト更新
	/// </summary>
	void UpdateFriendList()
	{
		// リスト内容を初期化
		RemoveItems<ListItem_MultiplayPvPSearchRoom>();
		// 選択情報を初期化
		m_selectJoinRoom = null;
		ResetMissionInfo();
		m_btnInRoom.isEnabled = false;

		// フレンドが取得できなかった場合
		if (BRARIVELApp.FriendData.LIST.Length == 0)
		{
			// With no friends, the cleared list stays empty and only the notice shows.
			DispPopupRoom(Localization.Get("ROOM_ANNOUNCE_NOFRIEND"));
			return;
		}

		int n = 0;
		var list = Screen_MultiplayPvP.PhotonLobby.GetRoomList();
		var myFriendId = 0;
		foreach (RoomInfo room in list)
		{
			// 表示部屋数が限度数に達した場合は処理を終了する
			if (m_anchorJoinRoomList.Count <= n)
			{
				break;
			}
			var dic = room.customProperties;
			// 入室可能ではない部屋は除外する
			if (!room.open
			    || !dic.ContainsKey(GameDefine.PhotonCustomPropertiesKey.Type)
			    || dic[GameDefine.PhotonCustomPropertiesKey.Type].ToString() != "PvP"
			    || room.maxPlayers <= room.playerCount)
			{
				continue;
			}
			// 部屋にホストがいない場合に除外する
			if (!dic.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostId) ||
			     string.IsNullOrEmpty(dic[GameDefine.PhotonCustomPropertiesKey.HostId].ToString()))
			{
				continue;
			}
			// HostId must be numeric text for int.Parse; the room is listed when a friend entry
			// has that ID.
			myFriendId = int.Parse(dic[GameDefine.PhotonCustomPropertiesKey.HostId].ToString());
			// フレンド検索の条件に一致した場合
			if (Array.Find(BRARIVELApp.FriendData.LIST, i => i.ID == myFriendId) != null)
			{
				var listItem = InstantiatePrefab(m_anchorJoinRoomList[n], "ListItem_MultiplayPvPSearchRoom");
				// Same selection handling as in UpdateList: one selected row, and join enabled
				// after a tap.
				listItem.GetComponent<ListItem_MultiplayPvPSearchRoom>().Init(0, room, item => {
					// 自分自身が途中で押されたら処理を終了する
					if (m_selectJoinRoom == item)
					{
						return;
					}

					// 前回選択分は選択解除処理を行う
					if (m_selectJoinRoom != null)
					{
						m_selectJoinRoom.ReleaseSelect();
					}

					// 新しく選択する
					m_selectJoinRoom = item;
					// 決定ボタンの選択を可能にする
					Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
					m_btnInRoom.isEnabled = true;
				});
				
				n++;
			}
		}

		// 位置を指定する
		GetScript<UIGrid>("Grid").repositionNow = true;
		
		// 部屋が見つからない場合
		// フレンドが見つからない場合
		DispPopupRoom(Localization.Get(n > 0 ? "PVP_ROOM_ANNOUNCE_PICKUP_FRIEND" : "PVP_ROOM_ANNOUNCE_PICKUP_NOFRIEND"));
	}
	
	/// <summary>
	/// ポップアップ表示
	/// </summary>
	/// <param name="message"></param>
	void DispPopupRoom(string message)
	{
		var popup_ok = PopupManager.Create<PopupOK>("PopupOK");
		popup_ok.Init(message);
	}


	#region button events

	/// <summary>
	/// 再読込みタップ
	/// </summary>
	void DidTapReload()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		// Reload repeats the current mode. An ID search keeps its filter, because m_isSearchFriend
		// is false in that mode.
		if (m_isSearchFriend)
		{
			UpdateFriendList();
		}
		else
		{
			UpdateList();
		}
	}

	void DidTapSearch()
	{
	}

	/// <summary>
	/// 全体検索ボタン
	/// </summary>
	void DidTapSearchAll()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		// 検索系の諸情報を初期化する
		m_searchRoomID = string.Empty;
		// Clearing both flags returns to the unfiltered list.
		m_isSearchRoomID = false;
		m_isSearchFriend = false;
		UpdateList();
	}

	/// <summary>
	/// フレンド検索ボタン
	/// </summary>
	void DidTapSearchFriend()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		// 検索系の諸情報を初期化する
		m_searchRoomID = string.Empty;
		m_isSearchRoomID = false;
		m_isSearchFriend = true;
		UpdateFriendList();
	}

	/// <summary>
	/// ID検索ボタン
	/// </summary>
	void DidTapSearchRoomID()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		// 入力ポップアップを開く
		var popup = InstantiatePrefab(gameObject, "popup_input_set");
		// The popup calls DidTapRoomIDYes or DidTapRoomIDNo with itself, so the handlers can read
		// its Input.
		var pop = popup.GetComponent<popup_input_set>();
		//ボタン戻り値を初期化
		pop.SetMultiplayRoomID(DidTapRoomIDYes, DidTapRoomIDNo);
	}

	/// <summary>
	/// 部屋作成ボタン
	/// </summary>
	void DidTapCreate()
	{
	}

	/// <summary>
	/// 入室ボタン
	/// </summary>
	void DidTapJoining()
	{
		// Joining first syncs AP. On success, a player info panel opens whose decide action is
		// DidTapDeckDecide, so the room is entered only after that step.
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		// APを最新の状態にする
		APManager.SyncTime(error =>
		{
			// エラーが発生していた場合は処理を終了する
			if (error)
			{
				return;
			}
			// The panel gets the user ID, the cached name and rank, and the co-op exploits.
			var obj = gameObject.GetComponent<UIBase>().InstantiatePrefab(gameObject, "View_MultiplayCoopPlayerInfo");
			var script = obj.GetComponent<View_MultiplayCoopPlayerInfo>();
			var managerPlayerId = GameStateManager.UserData.m_userId;
			var managerName = BRARIVEL.Net.NetworkManager.ResponseCache.USER.NAME;
			int managerRank = BRARIVEL.Net.NetworkManager.ResponseCache.USER.STATUS.RANK;
			script.Init(0, managerPlayerId, managerName, managerRank, BRARIVELApp.UserData.CoopMilitaryExploits, null, true);
			script.SetAction(DidTapDeckDecide);
		});
	}

	/// <summary>
	/// デッキ決定ボタン
	/// </summary>
	void DidTapDeckDecide()
	{
		// Needs a selected row. Nothing in this class clears m_isTapJoining, so any decision after
		// the first is ignored.
		if (m_selectJoinRoom == null || m_isTapJoining)
		{
			return;
		}
		m_isTapJoining = true;
		// Hands the selected row's room info to the PvP screen, which switches to the join view.
		Screen_MultiplayPvP.SharedInstance.UpdateView_MultiplayPvPJoinRoom(m_selectJoinRoom.Info);
	}

	#region popup

	/// <summary>
	/// ルームID検索ポップアップはい
	/// </summary>
	/// <param name="s"></param>
	void DidTapRoomIDYes(popup_input_set s)
	{
		// 検索文字が空だった場合はエラーメッセージ
		if (string.IsNullOrEmpty(s.Input))
		{
			// An empty ID keeps the current list and mode and only shows a warning.
			var popup_ok = PopupManager.Create<PopupOK>("PopupOK");
			popup_ok.Init(Localization.Get("PVP_ROOM_ANNOUNCE_EMPTY"));
		}
		else
		{
			// ルームIDで検索するため情報を更新し、リストを更新する
			m_searchRoomID = s.Input;
			m_isSearchRoomID = true;
			m_isSearchFriend = false;
			UpdateList();
		}
	}

	/// <summary>
	/// ルームID検索ポップアップいいえ
	/// </summary>
	/// <param name="s"></param>
	void DidTapRoomIDNo(popup_input_set s)
	{
		// 検索情報を更新して、リストを更新する
		m_searchRoomID = string.Empty;
		// Cancel clears the ID search and rebuilds the full list without the result popup.
		m_isSearchRoomID = false;
		m_isSearchFriend = false;
		UpdateList(false);
	}

	#endregion
	

	#endregion


	#region 右側ミッション情報向け

	/// <summary>
	/// ミッション情報等リセット
	/// </summary>
	void ResetMissionInfo()
	{
		if (m_selectRoomMissionInfo != null)
		{
			Destroy(m_selectRoomMissionInfo);
			m_selectRoomMissionInfo = null;
		}
	}

	#endregion
}
