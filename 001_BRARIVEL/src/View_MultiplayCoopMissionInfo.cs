/*
 * Fills a co-op mission panel from a Photon room listing, taking the quest number, host id, host
 * name and host rank from the room's custom properties. Init(RoomInfo) calls SetPlayerData once
 * per maximum player slot. Only slot 0 shows the host's real name and rank and is checked against
 * the friend list; other slots are masked.
 */
using System;
using UnityEngine;
using System.Collections;

public class View_MultiplayCoopMissionInfo : CoopMissionInfo
{
	/// <summary>
	/// Index 0 is the normal name colour and index 1 the red one chosen in Init.
	/// </summary>
	public Color[] m_NameColor = new Color[]{ new Color(0f, 0f, 0f, 1f), new Color(1f, 0f, 0f, 1f) };
	
	protected override void Awake()
	{
		popupRootObj = Screen_MultiplayCoop.SharedInstance.gameObject;
	}
	
	public void Init(RoomInfo roomInfo)
	{
		ExitGames.Client.Photon.Hashtable customProperties = roomInfo.customProperties;
		Init(System.Int32.Parse(customProperties[GameDefine.PhotonCustomPropertiesKey.QuestCN].ToString()));
		
		int iHostUserId = System.Int32.Parse(customProperties[GameDefine.PhotonCustomPropertiesKey.HostId].ToString());
		
		// With maxPlayers 4 and playerCount 2, slots 0 and 1 are active and slots 2 and 3 are
		// shown empty.
		for( int i = 0; i < roomInfo.maxPlayers; ++i ) {
			int iUserNameColorIndex = 0;
			// Only the host slot can turn red, and only when the room carries this key and
			// IsNameRed accepts its value.
			if( i == 0 && customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP) ) {
				if( GameDefine.IsNameRed(customProperties[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP].ToString()) ) {
					iUserNameColorIndex = 1;
				}
			}
			
			SetPlayerData( i,
				           (i < roomInfo.playerCount),
				           customProperties[GameDefine.PhotonCustomPropertiesKey.HostName].ToString(),
				           customProperties[GameDefine.PhotonCustomPropertiesKey.HostRank].ToString(),
				           iHostUserId,
				           iUserNameColorIndex );
		}
	}

	private void SetPlayerData(int index,
	                    	   bool active,
	                    	   string hostName,
	                    	   string rank,
	                    	   int userId,
	                    	   int userNameColorIndex )
	{
		string objName = "player_" + index.ToString();
		Item_MultiplayCoopMissionPlayerInfo player = this.GetScript<Item_MultiplayCoopMissionPlayerInfo>(objName);
		if( index != 0 ) {
			hostName = "？？？";
			rank = "??";
		}
		player.SetPlayerData(index, active, hostName, rank, m_NameColor[userNameColorIndex] );

		bool bFriend = false;
		if( index == 0 ) {
			// Array.Find returns null when no friend has this id, so the host is shown as support.
			if( Array.Find(BRARIVELApp.FriendData.LIST, (BRARIVEL.Net.ResFriend.Friend d) => {
				return d.ID == userId;
			}) != null ) {
				bFriend = true;
			}
		}


		if( bFriend ) {
			player.SetPlayerTypeFriend();
		} else {
			player.SetPlayerTypeSupport();
		}

		player.SetStateIconBase( 0 == index );
	}
}
