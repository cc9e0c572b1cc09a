/*
 * The top lobby view. The planning button creates a room limited to two players, and the join
 * button switches the screen to the room list.
 */
using UnityEngine;
using System.Collections;

public class View_PvPLobbyTop : UIBase {

	public View_PvPLobbyTop(){
	}

    public void Init(){
        EventDelegate.Add (GetScript<UIButton>("Btn_planning").onClick, new EventDelegate.Callback (DidTapCreateRoom));
        EventDelegate.Add (GetScript<UIButton>("Btn_join").onClick, new EventDelegate.Callback(DidTapJoinRoom));
    }

    /// <summary>
    /// Builds the same room properties as the station view's mission rows, except that the player
    /// limit is 2 instead of 4. Host name and rank are exposed so the join view's rows can show
    /// them.
    /// </summary>
    void DidTapCreateRoom(){
        ExitGames.Client.Photon.Hashtable roomProp = new ExitGames.Client.Photon.Hashtable ();

        roomProp [GameDefine.PhotonCustomPropertiesKey.HostName] = Screen_PvPLobby.PhotonLobby.PlayerName;
		roomProp [GameDefine.PhotonCustomPropertiesKey.HostRank] = "3";
		roomProp [GameDefine.PhotonCustomPropertiesKey.HostId] = "" + BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;

        // Example: player name Player42 gives room name RoomNamePlayer42.
        string roomName = "RoomName" + Screen_PvPLobby.PhotonLobby.PlayerName;
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.isVisible = true;
		roomOptions.isOpen = true;
		roomOptions.maxPlayers = (byte)2;//2人限定
        roomOptions.customRoomProperties = roomProp;

		roomOptions.customRoomPropertiesForLobby = new string[]{
			GameDefine.PhotonCustomPropertiesKey.HostName,
			GameDefine.PhotonCustomPropertiesKey.HostRank,
		};

        PhotonNetwork.CreateRoom(roomName, roomOptions, null);
    }

    void DidTapJoinRoom(){
        Screen_PvPLobby.SharedInstance.UpdateView_PvPLobbyJoinRoom ();
    }
}
