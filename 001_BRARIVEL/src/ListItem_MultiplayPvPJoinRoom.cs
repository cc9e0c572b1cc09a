/*
 * Fills one row of the PvP join-room list from a Photon RoomInfo: its number, the room name, and
 * the host name and rank when those custom properties exist. Init stores the index, room and tap
 * callback and wires the row's own button, so a tap hands the row back to the list owner, which
 * can then read Index and Info.
 */
using UnityEngine;
using System;
using BRARIVEL;
using BRARIVEL.Net;
using ExitGames.Client.Photon;


public class ListItem_MultiplayPvPJoinRoom : UIBase
{
	private int			m_index;
	private RoomInfo	m_info;
	
	private System.Action<ListItem_MultiplayPvPJoinRoom>	m_didTap;
	
	// --------------------------------------------
	public void Init( int index, RoomInfo info, System.Action<ListItem_MultiplayPvPJoinRoom> didTap )
	{
		m_index = index;
		m_info = info;
		m_didTap = didTap;
		
		Hashtable customProperties = m_info.customProperties;

		// Index is padded to three digits, so index 7 shows as No.007 and 1234 as No.1234.
		GetScript<UILabel>("Lab_01_number").text = string.Format( "No.{0}", Index.ToString("d3") );
		GetScript<UILabel>("Lab_02_title").text = m_info.name;
		if( customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostName) == true ){
			GetScript<UILabel>("Lab_host_name").text = customProperties[GameDefine.PhotonCustomPropertiesKey.HostName].ToString();
		}
		if( customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostRank) == true ){
			GetScript<UILabel>("Lab_host_rank").text = customProperties[GameDefine.PhotonCustomPropertiesKey.HostRank].ToString();
		}

		EventDelegate.Add( GetScript<UIButton>(name).onClick, DidTapListItem );
	}

	private void DidTapListItem()
	{
		if( m_didTap != null )
		{
			m_didTap( this );
		}
	}
	
	#region Getter
	public int Index
	{ get { return m_index; } }

	public RoomInfo Info
	{ get { return m_info; } }
	#endregion
}
