/*
 * Shows one joinable co-op room in a list. Init reads the Photon room's custom properties for the
 * host name, the name colour, the host rank and the quest CN. It lights one user icon per player
 * in the room and fills the title, star fill, location, recommended rank and AP from quest master
 * data. Tapping marks the row as selected and passes it to the callback; ReleaseSelect clears the
 * mark again.
 */
using System;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using UnityEngine;


public class ListItem_MultiplayCoopJoinRoom : UIBase
{
    #region パブリック変数

    public GameObject[] m_PlayerIconList;
    /// <summary>
    /// Index 0 (brown) is the normal name colour; index 1 (red) is used when GameDefine.IsNameRed
    /// accepts the room's EscapeLastPvP value.
    /// </summary>
    public Color[] m_NameColor = new Color[]
    {
        new Color(68/255f, 30/255f, 0, 1f),
        new Color(1f,  0,  0, 1f)
    };

	#endregion

	#region プライベート変数

	/// <summary> 番号 </summary>
	private int m_index;

	/// <summary> 通信レスポンス情報 </summary>
	private RoomInfo m_info;

	/// <summary> タップ時のコールバック </summary>
	private Action<ListItem_MultiplayCoopJoinRoom> m_didTap;

	/// <summary> 選択中かどうか </summary>
	private bool m_isSelect;

	/// <summary> チェック状態オブジェクト </summary>
	private GameObject m_objCheck;

	#endregion

	#region プロパティ

	/// <summary>
	/// 番号取得
	/// </summary>
	public int Index
	{
		get
		{
			return m_index;
		}
	}

	/// <summary>
	/// 情報取得
	/// </summary>
	public RoomInfo Info
	{
		get
		{
			return m_info;
		}
	}

	/// <summary>
	/// 選択中かどうか取得
	/// </summary>
	public bool IsSelect
	{
		get
		{
			return m_isSelect;
		}
	}

	#endregion

	#region Unity案件

	/// <summary>
	/// 描画前処理
	/// </summary>
	public void Init( int index, RoomInfo info, Action<ListItem_MultiplayCoopJoinRoom> didTap )
	{
		m_index = index;
		m_info = info;
		m_didTap = didTap;
		
		// Host name and host rank are shown only when their keys are present; QuestCN is read
		// below without a key check.
		ExitGames.Client.Photon.Hashtable item = m_info.customProperties;

        if (item.ContainsKey(GameDefine.PhotonCustomPropertiesKey.HostName))
		{
			var label = GetScript<UILabel>("Lab_host_name/Lab_score");
			if (label != null)
			{
				label.text = item[GameDefine.PhotonCustomPropertiesKey.HostName].ToString();

                if (item.ContainsKey(GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP) && GameDefine.IsNameRed(item[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP].ToString()))
                {
                    label.color = m_NameColor[1];
                }
                else
                {
                    label.color = m_NameColor[0];
                }
            }
        }

		if ( item.ContainsKey( GameDefine.PhotonCustomPropertiesKey.HostRank ) )
		{
			GetScript<UILabel>("Lab_rank/Lab_score").text = item[GameDefine.PhotonCustomPropertiesKey.HostRank].ToString();
		}

		// Slot i shows its user icon when i < playerCount: with 2 players, slots 0 and 1 are lit.
		// The friend icon is always hidden.
		for ( int i = 0; i < m_PlayerIconList.Length; ++i )
		{
			foreach ( Transform child in m_PlayerIconList[ i ].transform )
			{
				switch ( child.gameObject.name )
				{
					case "user_friend":
						child.gameObject.SetActive( false );
						break;
					case "user":
						child.gameObject.SetActive( i < m_info.playerCount );
						break;
					default:
						break;
				}
			}
		}

		// QuestCN must be present and numeric; a quest missing from master data leaves the quest
		// labels unchanged.
		var questCN = int.Parse( info.customProperties[ GameDefine.PhotonCustomPropertiesKey.QuestCN ].ToString() );
		var questData = MasterDataManager.Master.QUEST.GetQuestDetailedInfo( questCN );
        if ( questData != null )
		{
			GetScript<UILabel>("Lab_title/Lab_score").text = questData.NAME;
			// LEVEL 7 fills 0.7 of the star sprite; LEVEL 10 fills it completely.
			var rank = questData.LEVEL / 10f;
			GetScript<UISprite>("Lab_rank/star").fillAmount = rank;

			if (MasterDataManager.Master.LOCATION != null && MasterDataManager.Master.LOCATION.LIST != null)
			{
				var location = Array.Find(MasterDataManager.Master.LOCATION.LIST, (p) => { return p.CN == questData.LOCATION_CN; });
				if (location != null)
				{
					GetScript<UILabel>("Lab_place/Lab_score").text = location.NAME;
				}
			}
            
            // The Lab_play_Lv parent is shown only after its score label is found and filled.
            var boostLabel = GetScript<UILabel>("Lab_play_Lv/Lab_score");
            if( boostLabel != null )
            {
                boostLabel.text = questData.RECOM_RANK.ToString();
                
                boostLabel = GetScript<UILabel>("Lab_play_Lv");
                if( boostLabel != null )
                {
                    boostLabel.gameObject.SetActive(true);
                }
            }

            var apLabel = GetScript<UILabel>("Lab_AP/Lab_score");
            if( apLabel != null )
            {
                apLabel.text = questData.AP.ToString();
            }
		}

        // The button is looked up by this GameObject's own name, so the row's root carries the
        // UIButton.
        EventDelegate.Add( GetScript<UIButton>( name ).onClick, DidTapListItem );

		m_objCheck = GetScript<UISprite>("check").gameObject;
	}

    /// <summary>
    /// Clears the selection mark without calling the tap callback.
    /// </summary>
    public void ReleaseSelect()
    {
		m_isSelect = false;
		m_objCheck.SetActive(false);
	}
    #endregion

    #region プライベートメソッド

    /// <summary>
    /// タップ時のコールバック
    /// </summary>
    private void DidTapListItem()
	{
		// The row is marked selected before the callback runs, so the callback sees IsSelect as
		// true.
		m_isSelect = true;
		m_objCheck.SetActive(true);

		if (m_didTap != null)
		{
			m_didTap(this);
		}
	}

	#endregion
}
