/*
 * A station and mission picker. Start adds one station row per name in GameDefine.cAreaName, and
 * tapping a station rebuilds the mission grid with eight rows. Tapping a mission creates a
 * visible, open Photon room for up to four players. The room is named from the player name and
 * carries the host's name, rank and id as custom properties.
 */
using UnityEngine;
using System.Collections;

public class View_PvPLobbyStation : UIBase {

    public GameObject ListItem_PvPLobbyStationPrefab;
    public GameObject ListItem_PvPLobbyMissionPrefab;
    public UIGrid GridStation;
    public UIGrid GridMission;

	void Start () {
        foreach (var stationName in GameDefine.cAreaName) {
            var go = InstantiatePrefab (GridStation.gameObject, ListItem_PvPLobbyStationPrefab);
            // The callback ignores which station was tapped, so each station rebuilds the same
            // mission list.
            go.GetComponent<ListItem_PvPLobbyStation>().Init(stationName, (ListItem_PvPLobbyStation item)=>{
                UpdateMissionList ();
            });
        }

        GridStation.repositionNow = true;
    }

    void UpdateMissionList(){
        RemoveItems<ListItem_PvPLobbyMission>();

        for(int i=0; i<8; i++){
            var go = InstantiatePrefab (GridMission.gameObject, ListItem_PvPLobbyMissionPrefab);
            go.GetComponent<ListItem_PvPLobbyMission>().Init((ListItem_PvPLobbyMission item)=>{
                ExitGames.Client.Photon.Hashtable roomProp = new ExitGames.Client.Photon.Hashtable ();

                roomProp [GameDefine.PhotonCustomPropertiesKey.HostName] = Screen_PvPLobby.PhotonLobby.PlayerName;
                roomProp [GameDefine.PhotonCustomPropertiesKey.HostRank] = "3";
                // Host rank is always the string "3". Concatenating with an empty string turns the
                // user id into a string.
                roomProp [GameDefine.PhotonCustomPropertiesKey.HostId] = "" + BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;

                // For example, player name Player42 gives room name RoomNamePlayer42.
                string roomName = "RoomName" + Screen_PvPLobby.PhotonLobby.PlayerName;
                RoomOptions roomOptions = new RoomOptions();
                roomOptions.isVisible = true;
                roomOptions.isOpen = true;
                roomOptions.maxPlayers = (byte)4;
                roomOptions.customRoomProperties = roomProp;

                // Only host name and rank are exposed to the lobby's room list, which is what the
                // join view's rows read. HostId is visible only inside the room.
                roomOptions.customRoomPropertiesForLobby = new string[]{
                    GameDefine.PhotonCustomPropertiesKey.HostName,
                    GameDefine.PhotonCustomPropertiesKey.HostRank,
                };

                PhotonNetwork.CreateRoom(roomName, roomOptions, null);
            });
        }

        GridMission.repositionNow = true;
        // The scrollbars are refreshed and the scroll view reset so the rebuilt list starts from
        // its beginning.
        GetScript<UIScrollView> ("Scroll View__listitem_11_mission").UpdateScrollbars (true);
        GetScript<UIScrollView> ("Scroll View__listitem_11_mission").ResetPosition ();
    }
}
