/*
 * Connects to Photon and polls every frame, with no time limit, until the client joins the lobby,
 * then runs the callback given to Init if one was set.
 */
using System;
using System.Collections;
using BRARIVEL.Net;
using UnityEngine;

public class Multiplay_Screen_Connecting : UIBase
{
	private Action			m_didEnd;
		
	public void Init (Action didEnd)
	{
		m_didEnd	= didEnd;
		
	}

	private IEnumerator Start ()
	{
		PhotonNetwork.ConnectUsingSettings("1.11");
		while (true) {
			if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby) {
				break;
			}
			yield return null;
		}
		
		// 継続.
		if (null != m_didEnd) {
			m_didEnd ();
		}
	}
}
