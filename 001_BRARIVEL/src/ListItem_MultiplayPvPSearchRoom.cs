/*
 * Fills one row of the PvP room-search list from a Photon RoomInfo and tracks whether that row is
 * selected. Init writes host name, rank and record from the room's custom properties, tints the
 * host name, shows one person icon per current player and wires the row's button. A tap marks the
 * row selected, shows its check mark and passes the row to the callback, and the list owner can
 * call ReleaseSelect on the other rows to keep a single choice.
 */
using UnityEngine;
using System;
using BRARIVEL;
using BRARIVEL.Net;
using ExitGames.Client.Photon;

public class ListItem_MultiplayPvPSearchRoom : UIBase
{
	public UnityEngine.GameObject[]	m_PlayerIconList;

	private int			m_index;
	private RoomInfo	m_info;
	private System.Action<ListItem_MultiplayPvPSearchRoom>	m_didTap;
	private bool		m_isSelect;
	private GameObject	m_objCheck;


	/// <summary>
	/// Index 0 is the normal name color and index 1 the red used when GameDefine.IsNameRed accepts
	/// the host's EscapeLastPvP value.
	/// </summary>
	public Color[] m_NameColor = {
		// 名前の通常色 441e00
		new Color(68/255.0f, 30/255.0f, 0/255.0f, 1f),

		// 赤名前の色 ff0000
		new Color(1.0f, 0.0f, 0.0f, 1f),
	};
	
	// --------------------------------------------
	public void Init( int index, RoomInfo info, System.Action<ListItem_MultiplayPvPSearchRoom> didTap )
	{
		m_index = index;
		m_info = info;
		m_didTap = didTap;
		
		Hashtable customProperties = m_info.customProperties;
		
		if( customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostName) == true ){
			UILabel label = GetScript<UILabel>( "Lab_host_name/Lab_score" );
			if( label != null ){
				label.text = customProperties[GameDefine.PhotonCustomPropertiesKey.HostName].ToString();
				if( customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP) == true &&
				GameDefine.IsNameRed( customProperties[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP].ToString() ) == true ){
					label.color = m_NameColor[1];
				}
				else{
					label.color = m_NameColor[0];
				}
				
			}
		}
		
		if( customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostRank) == true ){
			GetScript<UILabel>("Lab_rank/Lab_score").text = customProperties[GameDefine.PhotonCustomPropertiesKey.HostRank].ToString();
		}
		if( customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.PvPRecorde) == true ){
			GetScript<UILabel>("Lab_fight/Lab_score").text = customProperties[GameDefine.PhotonCustomPropertiesKey.PvPRecorde].ToString();
		}
		
		// 招待枠を除いて募集中の人数を設定
		for(var i = 0; i < m_PlayerIconList.Length; i++)
		{
			// Each icon slot i hides its friend marker and shows its plain user marker only when i
			// is below playerCount, so a room with 2 players lights slots 0 and 1.
			foreach(Transform child in m_PlayerIconList[i].transform) 
			{
				if( child.gameObject.name == "user_friend" )
				{
					child.gameObject.SetActive(false);
				}
				else if( child.gameObject.name == "user" )
				{
					child.gameObject.SetActive(i < m_info.playerCount);
				}
			}
		}
		
		EventDelegate.Add( GetScript<UIButton>(name).onClick, DidTapListItem );
		// ReleaseSelect and DidTapListItem both use m_objCheck, so they need Init to have run
		// first.
		m_objCheck = GetScript<UISprite>("check").gameObject;
	}
	
	// 選択状態を解除
	public void ReleaseSelect()
	{
		m_isSelect = false;
		m_objCheck.SetActive(false);
	}
	
	private void DidTapListItem()
	{
		m_isSelect = true;
		m_objCheck.SetActive(true);
		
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
	
	public bool IsSelect
	{ get { return m_isSelect; } }
	#endregion
}
