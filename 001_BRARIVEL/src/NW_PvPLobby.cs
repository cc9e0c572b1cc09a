/*
 * A Photon-networked lobby component that syncs a ready flag and passes PvP start, finish and kick
 * calls on to the shared multiplayer PvP screen. The writer sends m_ready on each serialization
 * pass, and receiving copies overwrite theirs from the stream. StartPvP and FinishPvPRequest act
 * only while in a room, but SetReady and SetKick do not check this.
 */
using UnityEngine;

public class NW_PvPLobby : Photon.MonoBehaviour
{
    private bool m_ready = false;

    public static bool IsKick { get; private set; }

    public string RoomName { get; set; }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream == null)
            return;

        if (stream.isWriting)
        {
            //i am ready? 
            stream.SendNext(m_ready);
        }
        else
        {
            //other ready?
            m_ready = (bool)stream.ReceiveNext();
        }
    }

    public bool IsPlayerReady()
    {
        return m_ready;
    }

    public void PlayerReady(bool isReady)
    {
        m_ready = isReady;
    }

    [PunRPC]
    public void SetReady(PhotonMessageInfo info)
    {
        // Toggles this copy's flag, then starts the match only if the local lobby's flag is set.
        PlayerReady(!m_ready);
        if (Screen_MultiplayPvP.SharedInstance.MyPvPLobby.IsPlayerReady() == true)
        {
            Screen_MultiplayPvP.SharedInstance.StartPvP();
        }
    }

    [PunRPC]
    public void StartPvP(PhotonMessageInfo info)
    {
        if (PhotonNetwork.inRoom)
        {
            Screen_MultiplayPvP.SharedInstance.StartPvP();
        }
    }

    [PunRPC]
    public void FinishPvPRequest(bool success, string popupString)
    {
        if (PhotonNetwork.inRoom)
        {
            Screen_MultiplayPvP.SharedInstance.FinishPvPRequest(success, popupString);
        }
    }

    [PunRPC]
    public void SetKick(bool flag)
    {
        IsKick = flag;
    }
}
