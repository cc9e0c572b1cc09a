/*
 * Drives one party-member row on the co-op mission screen: name, team (host) name and colour,
 * rank, an on/off member marker, a player-type marker and a host/normal icon base. Awake caches
 * the child objects, and the owning screen then fills the row through SetPlayerData or
 * SetPlayerInfo, SetTeamInfo and the SetPlayerType… methods. Those setters also store the index,
 * user ID and rank that the detail tap reads later. Tapping the detail button runs the ReqDeck
 * coroutine. For another player, it takes the deck number and tactics rank from that player's
 * Photon custom properties, fetches the deck from the server and opens a
 * View_MultiplayCoopPlayerInfo panel under goRoot. For the local player it opens the panel with no
 * deck.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net;


public class Item_MultiplayCoopMissionPlayerInfo : UIBase
{
	#region 定数

	/// <summary> テキストラベル </summary>
	private enum ELabelType
	{
		/// <summary> 名前 </summary>
		eName = 0,
		/// <summary> 軍勢 </summary>
		eTeam,
		/// <summary> ランク </summary>
		eRank,
		/// <summary> ラベル数 </summary>
		cNum,
	};

	/// <summary> メンバーの状態 </summary>
	private enum EMemberState
	{
		/// <summary> オン </summary>
		eOn = 0,
		/// <summary> オフ </summary>
		eOff,
		/// <summary> 状態数 </summary>
		cNum,
	};

	/// <summary> プレイヤー種别 </summary>
	private enum EPlayerType
	{
		/// <summary> あなた </summary>
		eMine = 0,
		/// <summary> フレンド </summary>
		eFriend,
		/// <summary> サポート </summary>
		eSupport,
		/// <summary> 種別数 </summary>
		cNum,
	};

	#endregion

	#region プロパティ

	#endregion

	#region Unity案件

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
        // SetPlayerData turns this collider off, so the detail tap does not fire for a row filled
        // that way.
        m_shousai = GetScript<BoxCollider>( "Btn_shousai" );
        EventDelegate.Set(m_shousai.GetComponent<UIButton>().onClick, DidTap_ShousaiButton);
        m_labList[(int)ELabelType.eName] = GetScript<UILabel>("Lab_name");
		m_labList[(int)ELabelType.eTeam] = GetScript<UILabel>("Lab_team");
		m_labList[(int)ELabelType.eRank] = GetScript<UILabel>("Lab_rank");
		
		// Clears the three labels so a row shows nothing until data arrives; it relies on all
		// three slots having been filled just above.
		foreach (var lab in m_labList)
		{
			lab.text = string.Empty;
		}

		m_memberState[(int)EMemberState.eOn] = GetScript<Transform>("member_on_off/on").gameObject;
		m_memberState[(int)EMemberState.eOff] = GetScript<Transform>("member_on_off/off").gameObject;

		// Children named friend_01 to friend_03 go to slots 0 to 2, in EPlayerType order; other
		// names are ignored, and SetPlayerType and SetPlayerData expect all three slots to be
		// filled.
		GameObject parentObj = GetScript<Transform>("friend_set").gameObject;
		foreach (Transform child in parentObj.transform)
		{
			var index = -1;
			switch (child.gameObject.name)
			{
				case "friend_01":
					index = 0;
					break;
				case "friend_02":
					index = 1;
					break;
				case "friend_03":
					index = 2;
					break;
				default:
					break;
			}
			if (index >= 0)
			{
				m_playerTypeList[index] = child.gameObject;
			}
		}

        m_host = GetScript<Transform>("host").gameObject;
        m_rootIn = GetScript<Transform>("in").gameObject;
        m_rootEmpty = GetScript<Transform>("empty").gameObject;

        // Slot 0 is the host icon and slot 1 the normal icon; both stay hidden until
        // SetStateIconBase picks one.
        m_hostIconBase[0] = GetScript<Transform>("host_on").gameObject;
        m_hostIconBase[1] = GetScript<Transform>("host_off").gameObject;
        foreach (GameObject obj in m_hostIconBase)
        {
            obj.SetActive(false);
        }
    }

    #endregion

    #region 公開メソッド

    /// <summary>
    /// 自分の情報をセット
    /// </summary>
    public void SetPlayerData(int index, bool active, string hostName, string rank, Color nameColor)
    {
        // The off marker shows only when the row is active, the on marker is always hidden, and
        // the detail collider is disabled.
        m_shousai.enabled 								= false;
        m_labList[(int)ELabelType.eName].gameObject.SetActive( active );
        m_labList[(int)ELabelType.eTeam].gameObject.SetActive( active );
        m_labList[(int)ELabelType.eRank].gameObject.SetActive( active );

        m_memberState[(int)EMemberState.eOn].SetActive(false);
        m_memberState[(int)EMemberState.eOff].SetActive(active);

		if (active)
		{
			// Concatenating with string.Empty turns a null rank into an empty string.
			m_labList[(int)ELabelType.eRank].text			= string.Empty + rank;
		}
        
        // All three type markers are hidden here, whatever active is.
        m_playerTypeList[0].gameObject.SetActive(false);
        m_playerTypeList[1].gameObject.SetActive(false);
        m_playerTypeList[2].gameObject.SetActive(false);

        // Only index 0 gets the host icon (SetStateIconBase(true) shows it for any player type);
        // other indexes leave the icon bases unchanged.
        if( index == 0 )
        {
            SetStateIconBase(true);
        }
        
        m_host.SetActive(active);

        // SetTeamInfo also stores the index that ReqDeck passes to the detail panel.
        SetTeamInfo(index, hostName, nameColor);
    }

    public void SetActiveInfo( bool active )
    {
        m_rootIn.SetActive( active );
    }

    public void SetActiveRecruitInfo( bool active )
    {
        m_rootEmpty.SetActive( active );
    }

    /// <summary>
    /// プレイヤーの情報をセット
    /// </summary>
    public void SetPlayerInfo(string name, int _rank, int _userId)
    {
        // userId is matched against Photon properties and sent in the deck request; rank is shown
        // and also passed to the panel.
        rank = _rank;
        userId = _userId;

        m_labList[(int)ELabelType.eName].text			= name;
		// D2 pads to at least two digits: 5 becomes "05", 123 stays "123".
		m_labList[(int)ELabelType.eRank].text			= rank.ToString( "D2" );
	}

	/// <summary>
	/// パーティ情報をセット
	/// </summary>
	public void SetTeamInfo( int _index, string hostName, Color color )
	{
		index = _index;
		// The empty-string concatenations make a null hostName show as an empty label.
		m_labList[(int)ELabelType.eTeam].text			= string.Empty + hostName + string.Empty;
        m_labList[(int)ELabelType.eTeam].color = color;
	}

	/// <summary>
	/// 自分（ホスト）のプレイヤーとして設定
	/// </summary>
	public void SetPlayerTypeMine()
	{
		SetPlayerType( EPlayerType.eMine );
	}

	/// <summary>
	/// フレンドのプレイヤーとして設定
	/// </summary>
	public void SetPlayerTypeFriend()
	{
		SetPlayerType( EPlayerType.eFriend );
	}

	/// <summary>
	/// サポートのプレイヤーとして設定
	/// </summary>
	public void SetPlayerTypeSupport()
	{
		SetPlayerType( EPlayerType.eSupport );
	}

	/// <summary>
	/// メンバーの状態セット
	/// </summary>
	/// <param name="active"> アクティブ状態 </param>
	public void SetMemberState( bool active )
	{
		m_memberState[(int)EMemberState.eOn].SetActive(		active );
		m_memberState[(int)EMemberState.eOff].SetActive(	!active );
	}

	/// <summary>
	/// メンバーの状態情報を非表示にする
	/// </summary>
	public void HideMemberState()
	{
		m_memberState[(int)EMemberState.eOn].SetActive(		false);
		m_memberState[(int)EMemberState.eOff].SetActive(	false);
	}

	public string PlayerName
	{
		get
		{
			// Returns whatever the name label holds, so it is empty until SetPlayerInfo runs.
			return m_labList[(int)ELabelType.eName].text;
		}
	}
    #endregion

    #region 非公開メソッド

    /// <summary>
    /// プレイヤー種別セット
    /// </summary>
    /// <param name="type"> 種別 </param>
    private void SetPlayerType(EPlayerType type)
	{
		// eMine lights marker 0 and eFriend marker 1; eSupport maps to -1, so every marker is
		// hidden, including the friend_03 slot.
		m_playerType = type;
		var activeIndex = -1;
		if (m_playerType != EPlayerType.eSupport)
		{
			activeIndex = (int)m_playerType;
		}
		for (int i=0; i< m_playerTypeList.Length; ++i)
		{
			m_playerTypeList[i].SetActive(i == activeIndex);
		}
	}

    /// <summary>
    /// isHost true shows the host icon for any type; isHost false shows the normal icon unless the
    /// type is eSupport, in which case both icons are hidden.
    /// </summary>
    public void SetStateIconBase(bool isHost)
    {
        bool activeHostIcon = false;
        bool activeNomalIcon = false;

        if ((m_playerType != EPlayerType.eSupport) || isHost)
        {
            activeHostIcon = isHost;
            activeNomalIcon = !isHost;
        }

        m_hostIconBase[0].SetActive(activeHostIcon);
        m_hostIconBase[1].SetActive(activeNomalIcon);
    }

    #endregion

    #region プライベート変数

    /// <summary> テキストラベル配列 </summary>
    private UILabel[] m_labList = new UILabel[(int)ELabelType.cNum];

	/// <summary> メンバーの状態オブジェクト配列 </summary>
	private GameObject[] m_memberState = new GameObject[(int)EMemberState.cNum];

	/// <summary> プレイヤー種別オブジェクト配列 </summary>
	private GameObject[] m_playerTypeList = new GameObject[(int)EPlayerType.cNum];

    private GameObject[] m_hostIconBase = new GameObject[2];


    BoxCollider m_shousai;
    GameObject m_host;
    GameObject m_rootIn;
    GameObject m_rootEmpty;

    EPlayerType m_playerType;

    int index;

    int userId = 0;
    int rank = 0;

    public GameObject goRoot;

    static Dictionary<string, int> bnp;
    #endregion

    #region プライベートメソッド

    /// <summary>
    /// Each tap starts a new coroutine.
    /// </summary>
    public void DidTap_ShousaiButton()
    {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        StartCoroutine(ReqDeck());
    }

    IEnumerator ReqDeck()
    {
        // These start as the local user's deck number and co-op exploits; they are used as they
        // are for eMine, or if no Photon player matches.
        var deckNo = GameStateManager.UserData.m_deckNumber;
        var tacticsRank = BRARIVELApp.UserData.CoopMilitaryExploits;

        if (m_playerType != EPlayerType.eMine)
        {
            // Entries that are null or have PlayerNum 99 are skipped; the UserId and DeckID
            // properties are read with int.Parse, so they must hold numeric text.
            for (int i = 0; i < PhotonDataBase.GetInst().GetPhotonPlayerList().Count; i++)
            {
                PhotonUserData data = PhotonDataBase.GetInst().GetPhotonPlayer(i);

                if (null == data) continue;
                var serial = data.gameObject.GetComponent<PhotonSerializeView>();
                int num = (int)serial.PlayerNum;

                if (num == 99) continue;

                var tPlayer = serial.photonView.owner;
                int tempUserId = int.Parse(tPlayer.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
                if (userId != tempUserId) continue;
                
                deckNo = int.Parse(tPlayer.customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID].ToString());

                // A matched player with no TacticsRank key gets 0 rather than the local user's
                // value.
                tacticsRank = 0;
                if (tPlayer.customProperties.ContainsKey(GameDefine.PhotonCustomPropertiesKey.TacticsRank))
                {
                    tacticsRank = int.Parse(tPlayer.customProperties[GameDefine.PhotonCustomPropertiesKey.TacticsRank].ToString());
                }
            }


            bool bError = false;

            // The request asks for one deck (deckNo) of one user (userId); the callback only
            // records the error flag.
            var req = new BRARIVEL.Net.ReqFriendShowDeck();
            req.LIST = new ReqFriendShowDeck_SendParent[1];
            req.LIST[0] = new ReqFriendShowDeck_SendParent();
            req.LIST[0].USER_ID = userId;
            req.LIST[0].DECK = new ReqFriendShowDeck_SendChild[1];
            req.LIST[0].DECK[0] = new ReqFriendShowDeck_SendChild();
            req.LIST[0].DECK[0].NO = deckNo;
            req.OnFinishEvent += (error) =>
            {
                bError = error;
            };
            NetworkManager.ConnectBy(req);

            // Polls once per frame until NetworkManager reports the call has finished.
            while (NetworkManager.IsExec)
            {
                yield return null;
            }

            // On an error, a multiplay cancel or an empty cache, the coroutine ends without
            // opening the panel.
            if (bError)
            {
                yield break;
            }
            if (NetworkManager.IsMultiplayCancel)
            {
                yield break;
            }

            if (NetworkManager.ResponseCache.FRIEND_DECK == null)
            {
                yield break;
            }
            // Picks this user's entry from the cached response, then the deck with the requested
            // number.
            var list = Array.Find(NetworkManager.ResponseCache.FRIEND_DECK.LIST,
                (p) =>
                {
                    return p.USER_ID == userId;
                });
            if (list == null)
            {
                yield break;
            }
            var deck = Array.Find(list.DECK,
                (p) =>
                {
                    return p.NO == deckNo;
                });
            if (deck == null) yield break;

            // goRoot must be assigned, since the panel is instantiated under it.
            GameObject go = InstantiatePrefab(goRoot, "View_MultiplayCoopPlayerInfo");
            if (go == null)
            {
                yield break;
            }

            var result = go.GetComponent<View_MultiplayCoopPlayerInfo>();
            if (result == null)
            {
                yield break;
            }

            // m_labList[1] is the eTeam label, so the team (host) name text is what the panel
            // receives.
            result.Init(index, userId, m_labList[1].text, rank, tacticsRank, deck);
        }
        else if (m_playerType == EPlayerType.eMine)
		{
            // The local player's panel opens at once with a null deck and no network request.
            GameObject go = InstantiatePrefab(goRoot, "View_MultiplayCoopPlayerInfo");
            View_MultiplayCoopPlayerInfo result = go.GetComponent<View_MultiplayCoopPlayerInfo>();

            result.Init(index, userId, m_labList[1].text, rank, tacticsRank, null);
		}
	}

	#endregion
}
