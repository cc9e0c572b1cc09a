/*
 * A lobby test screen built on a PhotonLobby component on the same GameObject. Start connects,
 * assigns a random player name and registers the join callback. OnGUI always shows the name and
 * room fields, but shows the room buttons and the create button only while connected and not
 * joining. Update clears the joining flag once PhotonLobby reports an error, which brings the list
 * back. After a join, the callback pauses Photon's message queue, sets PvP mode and changes to the
 * battle scene.
 */
using UnityEngine;
using System;

using BRARIVEL;

public class TestPhotonView : MonoBehaviour {

    //---------------------------------------
    //メンバ変数

    private PhotonLobby m_photonLobby;
    private bool m_isJoiningRoom;
    private string m_roomName = "myRoom";

    //---------------------------------------
    //Uniryイベント

    void Start()
    {
        // The PhotonLobby must be on this same GameObject, or the calls below have no component to
        // use.
        m_photonLobby = this.gameObject.GetComponent<PhotonLobby>();
        m_photonLobby.StartConnectServer();

        // Integer Random.Range excludes the maximum, so names run from Player1 to Player9998.
        m_photonLobby.PlayerName = "Player" + UnityEngine.Random.Range(1, 9999);

        m_photonLobby.AddOnJointRoomCallback(OnJointedCallback);
    }

    void Update()
    {
        //ルーム参加時にPhoton通信エラーが発生したらm_isJoiningRoomをfalseにする。
        //(Photonがエラーをどのタイミングで捌いているか不明なので無理やり対処)

        if (m_isJoiningRoom && m_photonLobby.PhotonErr != PhotonLobby.EPhotonErr.eNone)
        {
            m_isJoiningRoom = false;
        }
    }

    void OnGUI()
    {
        int y = 25;

        GUI.Label(new Rect(10, y, 80, 25), "プレイヤー名:");
        m_photonLobby.PlayerName = GUI.TextField(new Rect(90, y, 200, 25), m_photonLobby.PlayerName);
        y += 25;

        GUI.Label(new Rect(10, y, 80, 25), "ルーム名:");
        m_roomName = GUI.TextField(new Rect(90, y, 200, 25), m_roomName);


        // The name and room fields stay editable, but everything below is hidden until connected
        // and while a join or create is pending.
        if (!m_photonLobby.IsConnected || m_isJoiningRoom) return;

        y += 50;
        GUI.Label(new Rect(10, y, 500, 25), "ルームリスト　(押したルームに参加します)");

        RoomInfo[] roomList = m_photonLobby.GetRoomList();
        foreach (RoomInfo list in roomList)
        {
            y += 30;
            // Each button shows the room's name and occupancy, for example "myRoom  2/4".
            if (GUI.Button(new Rect(10, y, 120, 25), list.name + "  " + list.playerCount + "/" + list.maxPlayers))
            {
                m_photonLobby.JoinRoom(list.name);
                m_isJoiningRoom = true;
            }
        }

        if (GUI.Button(new Rect(10, 400, 100, 25), "ルーム作成"))
        {
            // Rooms created here allow 4 players.
            m_photonLobby.CreateRoom(m_roomName, 4);
            m_isJoiningRoom = true;
        }

        //Photon通信でエラーが出たらエラーコードを表示
        if (m_photonLobby.PhotonErr != PhotonLobby.EPhotonErr.eNone)
        {
            // The error enum's integer value indexes the message array, so the enum order must
            // match cErrMsgList.
            GUI.Label(new Rect(10, 440, 500, 25), PhotonLobby.cErrMsgList[(int)m_photonLobby.PhotonErr]);
        }
    }

    public void OnJointedCallback()
    {
        // Setting this to false pauses the dispatch of incoming Photon messages while the scene
        // changes.
        PhotonNetwork.isMessageQueueRunning = false;

        GameStateManager.IsPvP = true;
        Scenes.Change(ESceneID.eBATTLE);
    }
}
