using UnityEngine;
using System;
using System.Collections;
using BRARIVEL.Net;
using static BRARIVEL.Net.ResFriend;

/// <summary>
/// Main friend screen. It switches between four tabs, builds the rows from BRARIVELApp.FriendData,
/// and runs the confirm-then-request popups for each action.
/// </summary>
public class Friend_Screen_Top : UIBase {

	//--------------------------------------------------------------------
	private Friend_View_Apply m_viewApply = null;
	private Friend_View_Detailed m_viewDetailed = null;
	private SortData m_sortData;
	private FilterData m_filterData;
	private bool m_bUpdate = false;

	//--------------------------------------------------------------------

	public void Init ()
	{
		// The default order is RANK ascending, and PopupSort replaces it later.
		m_sortData = new SortData( "FriendItemList", "RANK", "昇順" );
		m_filterData = new FilterData( "FriendItemList" );

		UpdateList ();

		// All four tabs share UpdateList, which reads the active toggle to see which tab was
		// picked.
		EventDelegate.Add( GetScript<UIButton>("PGM_tab_00").onClick, UpdateList ); //タブ
		EventDelegate.Add( GetScript<UIButton>("PGM_tab_01").onClick, UpdateList ); //タブ
		EventDelegate.Add( GetScript<UIButton>("PGM_tab_02").onClick, UpdateList );	//タブ
		EventDelegate.Add( GetScript<UIButton>("PGM_tab_03").onClick, UpdateList );	//タブ
		EventDelegate.Add( GetScript<UIButton>("PGM_sort").onClick, DidTapSort );	//検索・絞込みボタン
		EventDelegate.Add( GetScript<UIButton>("PGM_back").onClick, DidTapBack );	//戻るボタン

		TutorialController.TutorialPlay( BRARIVEL.TutorialDefine.FirstFriend );
	}

	/// <summary>
	/// Only the first entry of FriendData.CANDIDATE is passed to didEnd. If CANDIDATE is empty,
	/// didEnd is never called and no feedback appears.
	/// </summary>
	public void OnFriendSearchCode( string code, System.Action<Friend> didEnd = null )
	{
		ReqFriendSearchCode req = new ReqFriendSearchCode();
		req.CODE =  code;
		
		// 通信後の処理
		req.OnFinishEvent += ( bool bError ) => {
			if( bError == true ){ return; }

			if( didEnd != null ){
				foreach( var candidate in BRARIVELApp.FriendData.CANDIDATE ){
					didEnd( candidate );
					break;
				}
			}
		};
		
		NetworkManager.ConnectBy( req );
	}

	/// <summary>
	/// The detail view is created only after the history request succeeds. On error nothing opens.
	/// </summary>
	public void OpenFriendDetailed( Friend info )
	{
		BRARIVEL.Net.Classes.Friend.User user = new BRARIVEL.Net.Classes.Friend.User();
		user.USER_ID = info.ID;
		
		ReqFriendShowHistory req = new ReqFriendShowHistory();
		req.LIST = new BRARIVEL.Net.Classes.Friend.User[]{ user };
		req.OnFinishEvent += ( bool bError ) => {
			if( bError == true ){ return; }
			
			GameObject prefab = InstantiatePrefab( gameObject, "Friend_View_Detailed" );
			m_viewDetailed = prefab.GetComponent<Friend_View_Detailed>();
			m_viewDetailed.Init( info );
			// CORRELATION picks which actions the detail view offers. 1 gives message and end
			// friendship, 2 gives cancel through refuse, 3 gives accept or refuse, and anything
			// else gives send a request.
			if( info.CORRELATION == 1 ){
				m_viewDetailed.OnSendMessageEvent += OnSendMessage;
				m_viewDetailed.OnFriendReleaseEvent += OnFriendRelease;
			} else if( info.CORRELATION == 2 ){
				m_viewDetailed.OnFriendRefuseEvent += OnFriendRefuse;
			} else if( info.CORRELATION == 3 ){
				m_viewDetailed.OnFriendRefuseEvent += OnFriendRefuse;
				m_viewDetailed.OnFriendApplyEvent += OnFriendApply;
			} else {
				m_viewDetailed.OnFriendRequestEvent += OnFriendRequest;
			}
		};
		
		NetworkManager.ConnectBy( req );
	}

	//--------------------------------------------------------------------
	// list
	//--------------------------------------------------------------------
	public void UpdateList ()
	{
		// The detail view is closed on every refresh so that it never shows data from before the
		// refresh.
		if( m_viewDetailed != null ){ Destroy( m_viewDetailed.gameObject ); }

		// 20 is the toggle group shared by the four tab buttons. If none is active, the refresh
		// stops before the counters are updated.
		UIToggle child = UIToggle.GetActiveToggle( 20 );
		if( child == null ){ return; }
		if( child.name == "PGM_tab_00" ){ UpdateListFriend(); }
		if( child.name == "PGM_tab_01" ){ UpdateListSearch(); }
		if( child.name == "PGM_tab_02" ){ UpdateListRecieve(); }
		if( child.name == "PGM_tab_03" ){ UpdateListRequest(); }

		// The counters are refreshed whichever tab is shown, so the incoming badge stays current.
		GetScript<UILabel>("PGM_friend_count").text =  ( BRARIVELApp.FriendData.LIST.Length ).ToString ();
		GetScript<UILabel>("PGM_friend_limit").text =  ( BRARIVELApp.FriendData.LIMIT ).ToString ();
		GetScript<UILabel>("PGM_recieve_count_label").text =  ( BRARIVELApp.FriendData.RECIEVE.COUNT ).ToString ();
		// 申請カウンターの表示切替
		GetScript<UISprite>("PGM_recieve_count").gameObject.SetActive( BRARIVELApp.FriendData.RECIEVE.COUNT > 0 );
	}

	/// <summary>
	/// Each row is renamed to a sort key, and the grid orders rows by those names. The next
	/// FixedUpdate then reassigns panel depths.
	/// </summary>
	public void RepositionList()
	{
		// 並び替えを実行
		foreach( var script in gameObject.GetComponentsInChildren<Friend_ListItem_Base>( true ) ){
			// The name becomes the key that SortByNumericNameDesc compares, so renaming must
			// happen before the grid repositions.
			script.name = m_sortData.SortScoreName( script.FriendInfo );
		}
		
		GetScript<UIGrid> ("PGM_friend_list").sorting = UIGrid.Sorting.Custom;
		GetScript<UIGrid> ("PGM_friend_list").onCustomSort = m_sortData.SortByNumericNameDesc;
		// repositionNow is applied in a later frame, which is why the depth fix is deferred to
		// FixedUpdate through m_bUpdate.
		GetScript<UIGrid> ("PGM_friend_list").repositionNow = true;
		// スクロール位置の更新
		GetScript<UIScrollView> ( "PGM_scroll_view" ).ResetPosition();
		// 表示
		GetScript<UILabel> ("PGM_sort_type").text = m_sortData.SortType;
		GetScript<UILabel> ("PGM_sort_order").text = m_sortData.OrderType;
		// 再配置をさせるためのフラグ切り替え
		m_bUpdate = true;
	}
	
	public void UpdateListFriend ()
	{
		// フレンド申請の画面が空いていたら閉じる
		if( m_viewApply != null ){ Destroy( m_viewApply.gameObject ); }

		GetScript<Transform>("PGM_friend_list_root").gameObject.SetActive(true); // リスト表示
		// An empty list shows the message and disables the sort button further down.
		GetScript<Transform>("PGM_not_display").gameObject.SetActive( BRARIVELApp.FriendData.LIST.Length <= 0); // リストが無いメッセージ表示
		GetScript<UILabel>("PGM_label_list_nothing").text = Localization.Get("FRIEND_LIST_NOTHING_FRIEND");
		// Old rows are removed before new ones are made, or the grid would hold duplicates.
		RemoveItems<Friend_ListItem_Base>(); // 削除


		// フレンドリストを生成
		foreach( Friend info in BRARIVELApp.FriendData.LIST){
			GameObject prefab = InstantiatePrefab( GetScript<UIGrid>("PGM_friend_list").gameObject, "Friend_ListItem_Friend" );
			Friend_ListItem_Friend script = prefab.AddComponent<Friend_ListItem_Friend>();
			script.Init( info );
			script.OnListItemEvent += OpenFriendDetailed;
			script.OnSendMessageEvent += OnSendMessage;
 			script.OnFriendReleaseEvent += OnFriendRelease;
		}
		// 並び替えを実行
		RepositionList();
		// Gridの再配置
		GetScript<UIGrid> ("PGM_friend_list").repositionNow = true;
		// スクロール位置の更新
		GetScript<UIScrollView> ( "PGM_scroll_view" ).ResetPosition();
		// ソートボタンのオン/オフ
		GetScript<UIButton>("PGM_sort").isEnabled = BRARIVELApp.FriendData.LIST.Length > 0;  // ソートボタン
	}

	public void UpdateListRecieve ()
	{
		// フレンド申請の画面が空いていたら閉じる
		if( m_viewApply != null ){ Destroy( m_viewApply.gameObject ); }

		GetScript<Transform>("PGM_friend_list_root").gameObject.SetActive(true);							// リスト表示
		GetScript<Transform>("PGM_not_display").gameObject.SetActive( BRARIVELApp.FriendData.RECIEVE.COUNT <= 0); // リストが無いメッセージ表示
		GetScript<UILabel>("PGM_label_list_nothing").text = Localization.Get("FRIEND_LIST_NOTHING_RECIEVE");
		RemoveItems<Friend_ListItem_Base>(); // 削除

		// リストを生成
		for( int i = 0; i < BRARIVELApp.FriendData.RECIEVE.COUNT; i++ ){
			GameObject prefab = InstantiatePrefab( GetScript<UIGrid>("PGM_friend_list").gameObject, "Friend_ListItem_Recieve" );
			Friend_ListItem_Recieve script = prefab.AddComponent<Friend_ListItem_Recieve>();
			script.Init( BRARIVELApp.FriendData.RECIEVE.LIST[i] );
			script.OnListItemEvent += OpenFriendDetailed;
			script.OnFriendApplyEvent += OnFriendApply;
			script.OnFriendRefuseEvent += OnFriendRefuse;
		}

		// 並び替えを実行
		RepositionList();
		// Gridの再配置
		GetScript<UIGrid> ("PGM_friend_list").repositionNow = true;
		// スクロール位置の更新
		GetScript<UIScrollView> ("PGM_scroll_view").ResetPosition();
		// ソートボタンのオン/オフ
		GetScript<UIButton> ("PGM_sort").isEnabled = BRARIVELApp.FriendData.RECIEVE.COUNT > 0;
	}

	public void UpdateListRequest ()
	{
		// フレンド申請の画面が空いていたら閉じる
		if( m_viewApply != null ){ Destroy( m_viewApply.gameObject ); }

		GetScript<Transform>("PGM_friend_list_root").gameObject.SetActive( true ); // リスト表示
		GetScript<Transform>( "PGM_not_display" ).gameObject.SetActive( BRARIVELApp.FriendData.REQUEST.COUNT <= 0 ); // リストが無いメッセージ表示
		GetScript<UILabel>( "PGM_label_list_nothing" ).text = Localization.Get( "FRIEND_LIST_NOTHING_REQUEST" );
		RemoveItems<Friend_ListItem_Base>( ); // 削除

		// リストを生成
		for( int i = 0; i < BRARIVELApp.FriendData.REQUEST.COUNT; i++ ){
			GameObject prefab = InstantiatePrefab( GetScript<UIGrid>( "PGM_friend_list" ).gameObject, "Friend_ListItem_Request" );
			Friend_ListItem_Request script = prefab.AddComponent<Friend_ListItem_Request>();
			// Null callback: retract is handled only by OnFriendCancel subscribed below.
			script.Init( BRARIVELApp.FriendData.REQUEST.LIST[ i ], null );
			script.OnFriendRetractEvent += OnFriendCancel;
		}

		// 並び替えを実行
		RepositionList();
		// Gridの再配置
		GetScript<UIGrid>( "PGM_friend_list" ).repositionNow = true;
		// スクロール位置の更新
		GetScript<UIScrollView>( "PGM_scroll_view" ).ResetPosition();
		// ソートボタンのオン/オフ
		GetScript<UIButton>( "PGM_sort" ).isEnabled = BRARIVELApp.FriendData.REQUEST.COUNT > 0;
	}

	/// <summary>
	/// The search tab hides the shared list and opens Friend_View_Apply, which lists sent requests
	/// in its own grid.
	/// </summary>
	public void UpdateListSearch ()
	{
		// フレンド申請の画面が空いていたら閉じる
		if( m_viewApply != null ){ Destroy( m_viewApply.gameObject ); }
		
		GetScript<Transform>("PGM_friend_list_root").gameObject.SetActive(false); // リスト非表示
		GetScript<Transform>("PGM_not_display").gameObject.SetActive( false ); // リストが無いメッセージ非表示

		m_viewApply = InstantiatePrefab( gameObject, "Friend_View_Apply" ).GetComponent<Friend_View_Apply>(); // フレンド申請の画面を開く
		m_viewApply.Init ();
		m_viewApply.OnFriendSearchEvent += ( string code ) => {
			OnFriendSearchCode( code, ( Friend info ) => {
				// The search result is checked against CORRELATION. Values 1 to 3 show an error
				// popup, and anything else opens the detail view, where a request can be sent.
				if( info.CORRELATION == 1 ){
					PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_SEARCH_ERROR_01") );
				} else if( info.CORRELATION == 2 ){
					PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_SEARCH_ERROR_02") );
				} else if( info.CORRELATION == 3 ){
					PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_SEARCH_ERROR_03") );
				} else {
					OpenFriendDetailed( info );
				}
			});
		};

		// Rows in the shared grid are cleared as well, because the next rows go under m_viewApply.
		RemoveItems<Friend_ListItem_Base>( ); // 削除

		// 申請リストを生成
		for (int i = 0; i < BRARIVELApp.FriendData.REQUEST.COUNT; i++) {
			GameObject prefab = InstantiatePrefab( m_viewApply.ApplyListGrid.gameObject, "Friend_ListItem_Request" );
			Friend_ListItem_Request script = prefab.AddComponent<Friend_ListItem_Request>();
			// Retract here is handled by the lambda and no handler is subscribed, so it behaves
			// the same way as OnFriendCancel.
			script.Init( BRARIVELApp.FriendData.REQUEST.LIST[ i ], 
			            ( Friend info ) => {
							PopupManager.Create<PopupYN>("PopupYN").Init ( Localization.Get( "FRIEND_CANCEL_CHECK" ), () => { // YES
								ReqFriendRefuse req = new ReqFriendRefuse();
								req.TARGET = new int[]{ info.ID };
								req.OnFinishEvent += ( bool bError ) => {
									if( bError == true ){ return; }
									PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_CANCEL_RESULT"), () => {
										UpdateList();
									});
								};
								NetworkManager.ConnectBy( req );
							},()=>{ // NO
							});
						}
			);
		}

		m_viewApply.ApplyListGrid.repositionNow = true;
	}

	private void DidTapBack ()
	{
		Hashtable hash = new Hashtable();
		// The flag tells the home scene that it was entered from the friend screen.
		hash["friend"] = true;
		Scenes.Change( "home", hash );

		//ＳＥ再生
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
	}

	//--------------------------------------------------------------------
	// callback
	//--------------------------------------------------------------------
	private void OnFriendApply( Friend info )
	{
		// Every action below follows the same pattern: confirm, send, show the result, then
		// UpdateList. On error the lists are not refreshed.
		PopupManager.Create<PopupYN>("PopupYN").Init ( Localization.Get( "FRIEND_APPLY_CHECK" ), () => { // YES
			ReqFriendHandShake req = new ReqFriendHandShake();
			req.TARGET = new int[]{ info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if ( bError == true ){ return; }
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_APPLY_RESULT"), () => {
					UpdateList();
				});
			};
			NetworkManager.ConnectBy( req );
		},()=>{ // NO
		});
	}
	private void OnFriendRefuse( Friend info )
	{
		PopupManager.Create<PopupYN>("PopupYN").Init ( Localization.Get( "FRIEND_REFUSE_CHECK" ), () => { // YES
			ReqFriendRefuse req = new ReqFriendRefuse();
			req.TARGET = new int[]{ info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if ( bError == true ){ return; }
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_REFUSE_RESULT"), () => {
					UpdateList();
				});
			};
			NetworkManager.ConnectBy( req );
		},()=>{ // NO
		});
	}
	private void OnFriendRequest( Friend info )
	{
		PopupManager.Create<PopupYN>("PopupYN").Init ( Localization.Get( "FRIEND_REQUEST_CHECK" ), () => { // YES
			ReqFriendRequest req = new ReqFriendRequest();
			// DIVISION 1 is the only value this screen sends.
			req.DIVISION = 1;
			req.TARGET = new int[]{ info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if ( bError == true ){ return; }
				// There is no result popup here, unlike the other actions. The list refreshes
				// straight away.
				UpdateList();
			};
			NetworkManager.ConnectBy( req );
		}, () => { // NO
		});
	}
	private void OnFriendRelease( Friend info )
	{
		PopupManager.Create<PopupYN>("PopupYN").Init ( Localization.Get( "FRIEND_RELEASE_CHECK" ), () => { // YES
			// Ending a friendship uses the same refuse request as refusing or cancelling. Only the
			// popup text differs.
			ReqFriendRefuse req = new ReqFriendRefuse();
			req.TARGET = new int[]{ info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if ( bError == true ){ return; }
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_RELEASE_RESULT"), () => {
					UpdateList();
				});
			};
			NetworkManager.ConnectBy( req );
		},()=>{ // NO
		});
	}
	private void OnFriendCancel( Friend info )
	{
		PopupManager.Create<PopupYN>("PopupYN").Init ( Localization.Get( "FRIEND_CANCEL_CHECK" ), () => { // YES
			ReqFriendRefuse req = new ReqFriendRefuse();
			req.TARGET = new int[]{ info.ID };
			req.OnFinishEvent += ( bool bError ) => {
				if ( bError == true ){ return; }
				PopupManager.Create<PopupOK>("PopupOK").Init( Localization.Get("FRIEND_CANCEL_RESULT"), () => {
					UpdateList();
				});
			};
			NetworkManager.ConnectBy( req );
		},()=>{ // NO
		});
	}
	private void OnSendMessage( Friend info )
	{
		PopupManager.Create<PopupSendMail>("PopupSendMail").Init( info, Localization.Get( "FRIEND_MAIL_TITLE"), Localization.Get( "FRIEND_MAIL_BODY"), DidTapSend);
	}
	 
	private void DidTapSend( Friend friend )
	{
		PopupManager.Create<PopupOKName>("PopupOKName").SetMailPopup ( friend.NAME );
	}

	private void DidTapSort()
	{
		PopupSort popSort = PopupManager.Create<PopupSort>("PopupSort");
		// "04_friend_set" is the settings key passed to the sort popup. Confirming replaces both
		// sort and filter, then re-sorts the rows already built without building them again.
		popSort.Init( "04_friend_set", m_sortData, m_filterData, (SortData sort, FilterData filter) => { 
			m_sortData = sort;
			m_filterData = filter;
			RepositionList(); 
		} );
	}

	//--------------------------------------------------------------------
	// frame
	//--------------------------------------------------------------------
	private void FixedUpdate()
	{
		// 再配置をしていないときは何もしない
		if( m_bUpdate == false ){ return; }
		
		GameObject obj = null;
		// Rows get panel depths from 5 upward in grid order, so later rows draw above earlier
		// ones. The counter moves on even for children without a panel.
		int depth = 5;
		// 子のDepthに合わせて再配置する
		foreach( Transform child in GetScript<UIGrid>("PGM_friend_list").GetChildList() ){
			UIPanel panel = child.GetComponent<UIPanel>();
			if( panel != null ){
				// パネルのDepthを再配置
				panel.depth = depth;
				obj = panel.gameObject;
			}
			depth++;
		}

		// フレームで実行するフラグ
		m_bUpdate = false;
	}

	//--------------------------------------------------------------------
}
