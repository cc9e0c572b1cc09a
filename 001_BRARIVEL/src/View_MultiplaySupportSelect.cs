/*
 * Lets the room creator pick up to GameDefine.cInviteSelectMax supporters from six slots before
 * creating a co-op room. On the All tab up to three random friends are placed hidden, then a
 * candidate request fills the remaining slots, after which the friends are shown and a hint popup
 * opens; the Friend tab fills up to six slots with random friends. Update recounts selections
 * every frame and locks items at the limit. The decide button gathers the chosen user ids and
 * starts CreateRoom with the secret flag and room id from Init.
 */
using UnityEngine;
using BRARIVEL;



public class View_MultiplaySupportSelect : UIBase
{
	private	const int	SupportPlayerMax		= 6;	// 招待できる最大フレンド数
	private	const int	SupportAllSearchFriendMax = 3;	// 全体のやつで、なるべくフレンドを探す限界数
	private	const int	InviteSelectMax			= 3;	// マイページ.MaxFriendRequestを超えた数

	private enum ESelectTab
	{
		EAll,
		EFrindOnly,
	}
	
	// OBJ Input
	public	GameObject[]	m_ListitemPlace		= new GameObject[SupportPlayerMax];
			/// <summary>
			/// Six slots: m_ListitemPlace holds their parents and m_SupportPlayerList the items
			/// placed in them.
			/// </summary>
			GameObject[]	m_SupportPlayerList	= new GameObject[SupportPlayerMax];
	public	GameObject		m_SupportPlayerListParent;
	/// <summary>
	/// Recomputed in Update each frame from the items' selected state.
	/// </summary>
	public	int				m_SelectedSupportCount;

	// InsideMember
	private int				m_FriendCount;
	bool					m_isSecret;
	ESelectTab				m_SelectTab;
	int						roomId;


	//----------------------------------------------------------------------
	#region	MonoBehaviour

	void Awake()
	{
		InstantiatePrefab( gameObject, "View_MultiplayAp" );
	}

	public void Init( bool isSecret, int _roomId )
	{
		m_SelectTab = ESelectTab.EAll;

		m_isSecret = isSecret;
		roomId = _roomId;

		GameObject go;

		go = GetScript<Transform>("btn_reload_room").gameObject;	// リロード
		EventDelegate.Add( go.GetComponent<UIButton>().onClick, DIdTapReloadBtn );

		go = GetScript<Transform>("btn_in_room").gameObject;		// 決定
		EventDelegate.Add( go.GetComponent<UIButton>().onClick, DIdTapDecideBtn );

		go = GetScript<Transform>("btn_call_01").gameObject;		// 全体タブ
		EventDelegate.Add( go.GetComponent<UIButton>().onClick, DIdTapAllTab );

		go = GetScript<Transform>("btn_call_02").gameObject;		// フレンドタブ
		EventDelegate.Add( go.GetComponent<UIButton>().onClick, DIdTapFriendTab );

		// フレンド、全体のソート処理を行う
		DispAllUserinfo();

		// チュートリアル
		TutorialController.UpdatePoint( "COOP_CREATE_ROOM_VIEW_SUPPORT_SELECT" );
	}

	void Update()
	{
		int SelectedCount = 0;

		for( int i = 0; i < SupportPlayerMax; i++ )
		{
			if( m_SupportPlayerList[i] == null )
			{
				continue;
			}
			else if( m_SupportPlayerList[i].GetComponent<ListItem_MultiplaySupportSelect>().GetSelectedUserInfo() == true )
			{
				SelectedCount++;
			}
		}

		//現在招待数設定
		m_SelectedSupportCount = SelectedCount;

		// 選択可能性設定(上記で設定した m_SelectedSupportCount を元に、選択不可にするオブジェクトを設定)
		for( int i = 0; i < SupportPlayerMax; i++ )
		{
			if( m_SupportPlayerList[i] == null )
			{
				continue;
			}
			// Every item is made selectable while the count differs from
			// GameDefine.cInviteSelectMax and unselectable when it equals it.
			bool enable = ( m_SelectedSupportCount != GameDefine.cInviteSelectMax ) ? true : false;
			m_SupportPlayerList[i].GetComponent<ListItem_MultiplaySupportSelect>().SetSelectAble( enable );
		}
	}

	#endregion

	//----------------------------------------------------------------------
	#region	InsideFunction
	
	// --------------------------------------
	// フレンドから取得
	private void ExtractionFriend( int ExtractionNum = SupportPlayerMax, bool ObjDisp = true )
	{
		// フレンド数
		int FriendUserCount		= BRARIVELApp.FriendData.LIST.Length;

		// ソート用Index生成
		System.Collections.Generic.List<int> ExtractionIndex = new System.Collections.Generic.List<int>( FriendUserCount );

		// ランダマイザ生成
		System.Random RandResult = new System.Random();

		// フレンド数初期化
		m_FriendCount = 0;

		// Indexにコピー
		for( int i = 0; i < FriendUserCount; i++ )
		{
			ExtractionIndex.Add( i );
		}

		// Indexをユニークにしてランダムソート
		for( int i = 0; i < ExtractionNum; i++ )
		{

			if( FriendUserCount == 0 )
			{
				// フレンド数が０だった
				break;
			}

			m_SupportPlayerList[i] = this.InstantiatePrefab( m_ListitemPlace[i], "ListItem_MultiplaySupportSelect" );
			
			// フレンド数でランダマイズしたあと、ソートされたIndexをもとにListに挿入
			int GetIndex = RandResult.Next( FriendUserCount - i );
			int ShuffleIndex = ExtractionIndex[GetIndex];
			ExtractionIndex.RemoveAt( GetIndex );

			// 指定フレンドのデータを割り当て
			m_SupportPlayerList[i].GetComponent<ListItem_MultiplaySupportSelect>().SetSupportUserInfo( BRARIVELApp.FriendData.LIST[ShuffleIndex], true );
			
			// オブジェクトを展開する場合はここに表示する
			m_SupportPlayerList[i].SetActive( ObjDisp );
			
			// フレンド一人加えたのでカウントしておく
			m_FriendCount++;

			// カウントをフレンド数までに制限する（ここまで処理が来ているのでフレンドは存在する）
			if( m_FriendCount >= FriendUserCount )
			{
				break;
			}
		}
	}
	
	// --------------------------------------
	// user_candidate.phpを使用して全員から取得
	private	void ExtractionAllUser( int ExtractedionCount = 0 )
	{
		BRARIVEL.Net.ReqFriendCandidate req = new BRARIVEL.Net.ReqFriendCandidate();
		// Asks only for the slots friends left empty: 2 friends already placed gives LIMIT 4.
		req.LIMIT = 6 - ExtractedionCount;

		// コールバック登録
		req.OnFinishEvent += ( bool bError ) =>
			{
				// On error or cancelled multiplayer nothing is placed, so the hidden friend items
				// stay hidden.
				if( bError == true ||
				   BRARIVEL.Net.NetworkManager.IsMultiplayCancel == true )
				{
					return;
				}

				for( int i = 0; i < BRARIVELApp.FriendData.CANDIDATE.Length; i++ )
				{
					// Candidates go after the friends, so with 2 friends the first candidate lands
					// in slot 2.
					int index = (i + ExtractedionCount);
					m_SupportPlayerList[index] = this.InstantiatePrefab( m_ListitemPlace[index], "ListItem_MultiplaySupportSelect" );
					m_SupportPlayerList[index].GetComponent<ListItem_MultiplaySupportSelect>().SetSupportUserInfo( BRARIVELApp.FriendData.CANDIDATE[i], false );
				}
				
				// フレンド分を表示する
				for( int i = 0; i < m_FriendCount; i++ )
				{
					m_SupportPlayerList[i].SetActive( true );
				}

				ConfinePopup();
			};

		// 通信開始
		BRARIVEL.Net.NetworkManager.ConnectBy( req );
	}
	
	// --------------------------------------
	// 	全体リストを展開
	private void DispAllUserinfo()
	{
		// フレンドか確認
		if( BRARIVELApp.FriendData.LIST.Length != 0 )
		{
			// 画像を設置だけ
			ExtractionFriend(SupportAllSearchFriendMax, false);
		}

		// 候補者が６名いない場合は、余りを等確率に登録
		ExtractionAllUser( m_FriendCount );
	}
	
	// ------------------------------
	// リロードボタン
	private	void DIdTapReloadBtn()
	{
		// サウンド
		Sound_Manager.SE.PlaySE( ESEKind.eENTER, false, 0.0f );
		
		Reload();
	}

	private	void Reload()
	{
		for( int i = 0; i < SupportPlayerMax; i++ )
		{
			// Destroys every item under each slot; the old references in m_SupportPlayerList then
			// compare equal to null once destroyed, so Update and the decide button skip them
			// until new items replace them.
			foreach( Transform child in m_ListitemPlace[i].transform )
			{
				Destroy( child.gameObject );
			}
		}

		switch( m_SelectTab )
		{
		case ESelectTab.EAll:
			DispAllUserinfo();
			break;

		case ESelectTab.EFrindOnly:
			// With no friends the Friend tab stays empty and no hint popup opens; DIdTapFriendTab
			// shows the no-friend popup instead.
			if( BRARIVELApp.FriendData.LIST.Length != 0 )
			{
				ExtractionFriend( SupportPlayerMax );
				ConfinePopup();
			}
			break;
		}
	}
	
	// ---------------
	// 決定ボタン機能
	private	void DIdTapDecideBtn()
	{
		// サウンド
		Sound_Manager.SE.PlaySE( ESEKind.eENTER, false, 0.0f );
		
		// 選択した奴をリストに追加する
		System.Collections.Generic.List<int> itemIdList = new System.Collections.Generic.List<int>();
		// Only slots with a live item whose selection is on contribute an id, in slot order.
		for( int i = 0; i < SupportPlayerMax; i++ )
		{
			if( m_SupportPlayerList[i] == null )
			{
				continue;
			}
			else if( m_SupportPlayerList[i].GetComponent<ListItem_MultiplaySupportSelect>().GetSelectedUserInfo() == true )
			{
				itemIdList.Add(m_SupportPlayerList[i].GetComponent<ListItem_MultiplaySupportSelect>().GetInviteUserID());
			}
		}

		Screen_MultiplayCoop cnv = Screen_MultiplayCoop.SharedInstance;
		if( cnv == null )
		{
			return;
		}
		
		// CreateRoom runs as a coroutine on the screen singleton, so it isn't tied to this view's
		// lifetime.
		cnv.StartCoroutine( cnv.CreateRoom( itemIdList.ToArray(), m_isSecret, roomId ) );
	}
	
	// ---------------
	// 全フレンドボタン機能
	private	void DIdTapAllTab()
	{
		// サウンド
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );
		
		m_SelectTab = ESelectTab.EAll;

		Reload();
	}
	
	// ---------------
	// フレンドボタン機能
	private	void DIdTapFriendTab()
	{
		// サウンド
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );
		
		m_SelectTab = ESelectTab.EFrindOnly;

		Reload();

		// フレンドがいなかったらポップアップ表示
		if( BRARIVELApp.FriendData.LIST.Length == 0 )
		{
			PopupOK popup = PopupManager.Create<PopupOK>( "PopupOK" );
			popup.Init( Localization.Get( "ROOM_ANNOUNCE_NOFRIEND" ), null, true );
		}
	}
	
	// 援軍選択ポップアップ
	private	void ConfinePopup()
	{
		PopupOK popup = PopupManager.Create<PopupOK>( "PopupOK" );
		popup.Init( Localization.Get( "ROOM_ANNOUNCE_RELIEF_SELECT" ), null, true );
	}
	
	#endregion
	
}
