/*
 * Helpers the tutorial coroutines call to start missions, wait on game state and walk the player
 * through battle steps. Most waits go through PointWait with a named point and then poll shared
 * static state such as GameStateManager.Mission and the network response cache. Battle steps pair
 * NodeLimitCreate/NodeLimitAdd with arrow or swipe guides, wait for the player's action, then call
 * NodeLimitRemove and remove the guides. IsNodeLimit and IsMoveWait are static entry points that
 * read the node limit state through SharedInstance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルコントローラー.
/// </summary>
public partial class TutorialController : UIBase
{
	private GameObject FindAreaMapIcon( int itemID )
	{
		// Returns the GameObject of the first AreaMapIcon that FindObjectsOfType yields, or null
		// when the scene has none.
		foreach ( AreaMapIcon icon in FindObjectsOfType( typeof( AreaMapIcon ) ) )
		{
			return icon.gameObject;
		}
		return null;
	}

	private UIRoot CurrentUIRoot
	{
		get {
			var root = FindObjectFromName<UIRoot>( "UI Root" );
			if ( root == null )
			{
				// 無いよ
			}
			return root;
		}
	}

	/// <summary>
	/// ミッション開始.
	/// </summary>
	/// <param name="mission">Mission.</param>
	private void MissionStart( string mission )
	{
		// Clears the kairoku and co-op flags, replaces the mission with a new one that only has a
		// script file name, and locks input.
		GameStateManager.IsKairoku = false;
		GameStateManager.IsCoopPlay = false;
		GameStateManager.Mission = new MissionInfo();
		GameStateManager.Mission.FileName = mission;
		GameStateManager.Mission.State = MissionInfo.EState.eLoadScript;
		LockInputManager.SharedInstance.IsLock = true;
	}

	/// <summary>
	/// ミッション開始.
	/// </summary>
	/// <param name="cn">Mission.</param>
	private void MissionStart( int cn )
	{
		// Returns without doing anything while a mission is already in progress, so it never
		// replaces a running one.
		if ( GameStateManager.Mission.State != MissionInfo.EState.eNone )
		{
			return;
		}

		MissionInfo mission = new MissionInfo();
		BRARIVEL.Net.ResQuest.Suspend suspend = BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.SUSPEND;
		if ( suspend == null )
		{
			mission.SetFrom( cn );
		}
		else
		{
			// Resumes from the suspend data only when it belongs to the same quest CN; any other
			// CN, or no suspend data, starts fresh.
			if ( suspend.QUEST_CN != cn )
			{
				mission.SetFrom( cn );
			}
			else
			{
				mission.SetFromSuspend( suspend );
			}
		}

		GameStateManager.IsKairoku = false;
		GameStateManager.IsCoopPlay = false;
		GameStateManager.Mission = mission;
		GameStateManager.Mission.State = MissionInfo.EState.eLoadScript;
	}

	/// <summary>
	/// ミッション開始待機.
	/// </summary>
	/// <param name="cn">CN.</param>
	/// <returns>The start wait.</returns>
	private IEnumerator MissionStartWait( int cn )
	{
		while ( true )
		{
			// Each pass waits for the MISSION_START point again, then accepts it only once the
			// current mission exists, has the requested CN and has left eNone; otherwise it waits
			// one frame and loops.
			yield return StartCoroutine( PointWait( "MISSION_START" ) );

			if ( GameStateManager.Mission == null )
			{
				yield return null;
				continue;
			}
			if ( GameStateManager.Mission.CN != cn )
			{
				yield return null;
				continue;
			}
			if ( GameStateManager.Mission.State == MissionInfo.EState.eNone )
			{
				yield return null;
				continue;
			}

			break;
		}
	}

	/// <summary>
	/// バトルグリッド座標取得.
	/// </summary>
	/// <returns>The battle grid potion.</returns>
	/// <param name="c">C.</param>
	/// <param name="l">L.</param>
	private Vector3 GetBattleGridPotion( int c, int l )
	{
		// Cells are 96 units apart, with column 0 at x = -336 and row 0 at y = 144 and rows going
		// down. For example c=3, l=2 gives (3*96-336, 144-2*96) = (-48, -48, 0).
		return new Vector3( c * 96 - 336, 144 + l * -96, 0 );
	}

	/// <summary>
	/// ここに魔神の本IDを.
	/// </summary>
	/// <returns>The majin from book I.</returns>
	/// <param name="BookID">Book I.</param>
	private Majin GetMajinFromBookID( int BookID )
	{
		// Returns the first majin in the deck builder list whose BookId matches, or the default
		// value when none does.
		var majin = GameStateManager.UserData.m_deckBuilder.majinList.Find( i => i.BookId == BookID );
		return majin;
	}

	/// <summary>
	/// 何も装備してない武器を一個付与
	/// </summary>
	private void AddWeapon()
	{
		Weapons weapon = Weapons.GetWeaponsData(EWeaponsID.eWeapons_A);
		GameStateManager.UserData.m_deckBuilder.AddWeapons(weapon);
	}

	/// <summary>
	/// ミッション情報設定.
	/// </summary>
	/// <param name="mission">Mission.</param>
	private void MissionInfoSet( string mission )
	{
		var param = BRARIVELApp.ParamManager.GetParam<BRARIVEL.Net.tm_mission_info>().GetDataFromMissionScript( mission );
		if ( param != null )
		{
			var i = FindObjectFromName<UIButton>( "listitem_03_jihen" ).gameObject.AddComponent<UIBase>();
			i.GetScript<UILabel>( "Lab_02_tittle" ).text = param.name;
			i.GetScript<UILabel>( "Lab_05_money" ).text = "100";
		}
	}

	IEnumerator SlideImage( string[] files, bool bWhiteFade = false )
	{
		// Fades out and polls IsFade every frame until it ends, so the slide object is only
		// created behind a finished fade.
		MonoSingleton<FadeManager>.instance.FadeOut( EFadeType.eFADE_NONE );
		while ( true )
		{
			yield return true;
			if ( MonoSingleton<FadeManager>.instance.IsFade() == false )
			{
				break;
			}
		}

		var man = InstantiatePrefab( null, "TutorialSlideImage" ).GetComponent<TutorialSlideImage>();
		MonoSingleton<FadeManager>.instance.FadeIn( EFadeType.eFADE_NONE );

		foreach ( var i in files )
		{
			man.UpdateImage( i );
			// Waits one frame before polling the click. GetMouseButtonDown stays true for the
			// whole frame of the click that ended the previous slide, so without this one click
			// would skip several slides.
			yield return null;
			while ( !Input.GetMouseButtonDown( 0 ) )
			{
				yield return null;
			}
		}
		if( bWhiteFade )
		{
			// With bWhiteFade set the closing fade goes to white over one second instead of the
			// default fade.
			MonoSingleton<FadeManager>.instance.FadeOutTpye( 1.0f, Color.white,  EFadeType.eFADE_NONE );
		}
		else
		{
			MonoSingleton<FadeManager>.instance.FadeOut( EFadeType.eFADE_NONE );
		}
		while ( true )
		{
			yield return true;
			if ( MonoSingleton<FadeManager>.instance.IsFade() == false )
			{
				break;
			}
		}

		// The slide object is destroyed only after the closing fade ends, so it never vanishes
		// while still visible.
		Destroy( man.gameObject );
	}

	/// <summary>
	/// スワイプアイコン作成.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="root">Root.</param>
	/// <param name="pos">Position.</param>
	/// <param name="layer">Layer.</param>
	private void SwipeIconCreate( string name, GameObject root, Vector3 pos, int layer = 10 )
	{
		var i = InstantiatePrefab( root, "TutorialSwipeIcon" );
		// Keeps the component in m_swipeIcon so that SwipeIconRemove can destroy the same instance
		// later.
		m_swipeIcon = i.AddComponent<TutorialSwipeIcon>();
		m_swipeIcon.Init( name );
		m_swipeIcon.transform.localPosition = pos;
	}

	/// <summary>
	/// スワイプアイコン削除.
	/// </summary>
	private void SwipeIconRemove()
	{
		if ( m_swipeIcon == null )
		{
			return;
		}
		Destroy( m_swipeIcon.gameObject );
	}

	/// <summary>
	/// レイヤー変更.
	/// </summary>
	/// <param name="root">Root.</param>
	/// <param name="layer">Layer.</param>
	private void ChangeLayer( GameObject root, int layer )
	{
		// Passing true includes inactive children, and the result also includes root itself.
		foreach ( var i in root.GetComponentsInChildren<Transform>( true ) )
		{
			i.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// アンロック.
	/// </summary>
	/// <returns>The popup.</returns>
	/// <param name="text">Text.</param>
	private IEnumerator UnlockPopup( string text )
	{
		// IsPlaying stays true only while the popup is open. The OK callback clears bWait, and the
		// loop checks it once per frame.
		TutorialController.IsPlaying = true;
		var bWait = true;
		PopupManager.Create<PopupOK>( "PopupOK" ).Init( text, ( () =>
		{
			bWait = false;
		} ), true );
		while ( bWait ) {
			yield return null;
		}
		TutorialController.IsPlaying = false;
	}

	/// <summary>
	/// セクション取得.
	/// </summary>
	/// <returns>The section.</returns>
	private int GetSection()
	{
		// Returns 0 when there is no quest cache at all, 1 when there is no suspend data, and
		// otherwise the suspended section number.
		if ( BRARIVEL.Net.NetworkManager.ResponseCache.QUEST == null )
		{
			return 0;
		}
		var suspend = BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.SUSPEND;
		if ( suspend == null )
		{
			return 1;
		}
		return suspend.SECTION_NO;
	}

	/// <summary>
	/// 指定したセクションになるまで待機.
	/// </summary>
	/// <returns>The update list wait.</returns>
	private IEnumerator SectionWait( int  section )
	{
		// Polls once per frame, so it returns on the first frame where GetSection matches, and
		// right away if it already does.
		while ( GetSection() != section )
		{
			yield return null;
		}
	}

	/// <summary>
	/// デッキ編成.
	/// </summary>
	/// <returns>The deck edit.</returns>
	/// <param name="demonList">Demon list.</param>
	private IEnumerator ReqDeckEdit( int[] demonList )
	{
		bool isError = false;
		// Always rebuilds deck number 1 and keeps its current name.
		var deckData = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo( 1 );

		BRARIVEL.Net.Classes.Deck deck = new BRARIVEL.Net.Classes.Deck();
		deck.NO = 1;
		deck.NAME = deckData.NAME;
		deck.DEMON = new BRARIVEL.Net.Classes.Demon[demonList.Length];
		for ( int i = 0 ; i < demonList.Length ; ++i )
		{
			var dat = new BRARIVEL.Net.Classes.Demon();
			var demon = BRARIVELApp.InventoryData.GetDemonDataFromCN( demonList[i] );
			dat.ID = demon.ID;
			// DISP is the 1-based order in demonList. For example, {cnA, cnB} gives cnA the value
			// 1 and cnB the value 2.
			dat.DISP = 1 + i;
			deck.DEMON[i] = dat;
		}
		// The request sends empty weapon and equip lists.
		deck.WEAPON = new BRARIVEL.Net.Classes.Weapon[0];

		var api = new BRARIVEL.Net.ReqDeckFormation();
		api.LIST = new BRARIVEL.Net.Classes.Deck[1] { deck };
		api.EQUIP_DEMON = new BRARIVEL.Net.Classes.EquipDemon[0];
		api.OnFinishEvent += ( ( bool bError ) => {
			isError = bError;
		} );

		BRARIVEL.Net.NetworkManager.ConnectBy( api );
		while ( BRARIVEL.Net.NetworkManager.IsExec )
		{
			yield return null;
		}
		// The final yielded value is true on success. A caller that drives this iterator can read
		// it from Current after the loop.
		yield return !isError;
	}

	/// <summary>
	/// チュートリアルバトル停止
	/// </summary>
	public void BattleTutorialStop()
	{
		// StopCoroutine with a string only stops coroutines that were started with the string
		// overload, as BattleTutorialStart does.
		this.StopCoroutine( "BattleStartWait" );
		this.StopCoroutine( "Tutorial_Mission02" );
		this.StopCoroutine( "Tutorial_Mission02_01" );
		this.StopCoroutine( "Tutorial_Mission02_Battle01" );
		this.StopCoroutine( "Tutorial_Mission02_Battle02" );
		this.StopCoroutine( "Tutorial_Mission05" );
		this.StopCoroutine( "Tutorial_BattleElements" );
		this.StopCoroutine( "Tutorial_Mission98" );
		this.StopCoroutine( "Tutorial_BattleWeapon00" );
		this.StopCoroutine( "Tutorial_BattleWeapon01" );
		this.StopCoroutine( "Tutorial_BattleWeapon02" );
	}

	/// <summary>
	/// バトルチュートリアルスタート.
	/// </summary>
	/// <returns>The tutorial start.</returns>
	private IEnumerator BattleTutorialStart( string name )
	{
		// Starts the coroutine by name so that StopCoroutine(name) can end it once the battle
		// scene point arrives, and then clears m_bLimit.
		this.StartCoroutine( name );
		yield return StartCoroutine( PointWait( "SCENE_FREE_battle_2D" ) ); // バトルシーン開始を待つ
		this.StopCoroutine( name );
		m_bLimit = false;
	}

	/// <summary>
	/// バトル召喚
	/// </summary>
	/// <returns>The summon.</returns>
	/// <param name="c">C.</param>
	/// <param name="l">The red component.</param>
	/// <param name="cn">Cn.</param>
	/// <param name="mask1">Mask1.</param>
	/// <param name="mask2">Mask2.</param>
	private IEnumerator BattleSummon( int c, int l, int cn, string mask1 = null, string mask2 = null )
	{
		// 召喚状態になるまで待つ( SUMMON )
		yield return StartCoroutine( PointWait( "BATTLE_STEP_SUB_eTouchSummon" ) );

		if ( mask1 != null )
		{
			// RECALL_SELECT画像を表示
			ShowMaskImage( mask1 );
		}
		// Limits taps to the single summon cell until the BATTLE_SUMMON_NODE point.
		NodeLimitCreate();
		NodeLimitAdd( c, l );
		
		// 指定座標に矢印表示
		ArrowCreate( "operate_root", GetBattleGridPotion( c, l ), Vector3.zero, "タップ" );
		ArrowLayer( 31 );
		// 召喚位置待ち
		yield return StartCoroutine( PointWait( "BATTLE_SUMMON_NODE" ) );
		NodeLimitRemove();
		HideMaskImage();

		// 矢印削除
		ArrowRemove();

		// 召喚開始待ち
		yield return StartCoroutine( PointWait( "BATTLE_SUMMON_START" ) );

		// Repeats until the list item for cn is visible. Each pass disables all UI buttons and
		// enables only the one the player should tap.
		while ( true )
		{
			SetUIButtonEnable( false );
			var item = FindListItemBattleSummon( cn );
			if ( item != null )
			{
				var buton = FindObjectFromName<UIButton>( item, "btn_recall" ); // 召喚リストの召喚ボタン

				// The button is seen by the layer 9 camera and the arrow by the layer 31 camera,
				// so the position is converted through viewport coordinates to place the arrow
				// over the button.
				Camera cam3D = NGUITools.FindCameraForLayer( 9 );
				Camera cam2D = NGUITools.FindCameraForLayer( 31 );

				// NGUIによってアイコンを変位
				Vector3 vp = cam3D.WorldToViewportPoint( buton.transform.position );
				Vector3 wp = cam2D.ViewportToWorldPoint( vp );
				
				ArrowCreate( gameObject, new Vector3( -20, 20, 0.0f ), new Vector3(0.0f, 0.0f, 40.0f), "タップ" );

				// 親の2D空間に合わせる
				Vector3 lp = m_arrow.transform.InverseTransformPoint( wp );
				m_arrow.transform.localPosition = new Vector3( lp.x, lp.y, 0.0f );
				ArrowLayer( 31 );

				SetUIButtonEnable( buton.gameObject, true );
				break;
			}
			// もし見つからなかったら矢印を表示する
			ShowMaskImage("tutorial_black_122");
			// When the item is not in the list, the arrow points at arrow_R instead. After the tap
			// and the list update, the loop searches again.
			var arrowR = FindObjectFromName<UIButton>( "arrow_R" );

			Camera cam3DArrow = NGUITools.FindCameraForLayer( 9 );
			Camera cam2DArrow = NGUITools.FindCameraForLayer( 31 );

			// NGUIによってアイコンを変位
			Vector3 vpArrow = cam3DArrow.WorldToViewportPoint( arrowR.transform.position );
			Vector3 wpArrow = cam2DArrow.ViewportToWorldPoint( vpArrow );		

			ArrowCreate( gameObject, new Vector3( -20, 20, 0.0f ), new Vector3(0.0f, 0.0f, 40.0f), "タップ" );

			// 親の2D空間に合わせる
			Vector3 lpArrow = m_arrow.transform.InverseTransformPoint( wpArrow );
			m_arrow.transform.localPosition = new Vector3( lpArrow.x, lpArrow.y, 0.0f );
			ArrowLayer( 31 );

			SetUIButtonEnable( true, "arrow_R" );	// 召喚ソケット管理クラスではArrowRのタップ許可の方式をとっているため
 
			// 矢印を表示して右スワイプ待ち
			yield return StartCoroutine( PointWait( "BATTLE_SUMMON_TAP_ARROW" ) );
			// リストの更新を待つ
			yield return StartCoroutine( PointWait( "BATTLE_SUMMON_UPDATE_LIST" ) );
		}
		// 召喚アイテムタップ
		if ( mask2 != null )
		{
			// RECALL_TAP画像を表示
			ShowMaskImage( mask2 );
		}
		// After the summon button is tapped, all buttons are enabled again, including those under
		// Book UI Root when it exists.
		yield return StartCoroutine( PointWait( "BATTLE_SUMMON_TAP" ) );

		ArrowRemove();
		SetUIButtonEnable( true );
		var root = FindObjectFromName<Transform>( "Book UI Root" );
		if ( root != null )
		{
			SetUIButtonEnable( root.gameObject, true );
		}
		HideMaskImage();

		// 召喚者選択( PANEL -> PANEL_END )
		yield return StartCoroutine( PointWait( "BATTLE_SUMMON_END" ) );
	}

	/// <summary>
	/// バトル移動
	/// </summary>
	/// <returns>The move.</returns>
	/// <param name="c0">C0.</param>
	/// <param name="l0">L0.</param>
	/// <param name="c1">C1.</param>
	/// <param name="l1">L1.</param>
	/// <param name="mask">Mask.</param>
	/// <param name="icon">Icon.</param>
	private IEnumerator BattleMove( int c0, int l0, int c1, int l1, string mask = null, string icon = null )
	{
		if ( mask != null )
		{
			// MOVE画像を表示
			ShowMaskImage( mask );
		}
		if ( icon != null )
		{
			var root = FindObjectFromName<Transform>( "operate_root" );
			SwipeIconCreate( icon, root.gameObject, GetBattleGridPotion( c1, l1 ), 10 );
		}

		NodeLimitCreate();
		// Both the start and end cells are allowed, so the touch down and the release both pass
		// IsNodeLimit.
		NodeLimitAdd( c0, l0 );
		NodeLimitAdd( c1, l1 ); 

		// The same cell for start and end means a long press, shown as one arrow. Different cells
		// show a swipe guide from the start cell to the end cell.
		if ( c0 == c1 && l0 == l1 )
		{
			// 長押し
			ArrowCreate( "operate_root", GetBattleGridPotion( c0, l0 ), new Vector3( 0, 0, 0 ), "長押し" );
		}
		else
		{
			// スワイプ
			SwipeCreate( "operate_root", "スワイプ" );
			SwipeAddPoint( GetBattleGridPotion( c0, l0 ) );
			SwipeAddPoint( GetBattleGridPotion( c1, l1 ) );
		}

		ArrowLayer( 31 );
		// The guides and the node limit are removed only after the destination is chosen, and the
		// step ends at BATTLE_MOVE_END.
		yield return StartCoroutine( PointWait( "BATTLE_MOVE_SELECT" ) ); // アイテム移動先セルタップ
		HideMaskImage();

		// 矢印表示削除
		NodeLimitRemove();
		ArrowRemove(); 
		SwipeIconRemove();

		yield return StartCoroutine( PointWait( "BATTLE_MOVE_END" ) ); // アイテム移動終了
	}

	/// <summary>
	/// ノード制限の処理全般
	/// </summary>
	public static bool IsNodeLimit( SNodePos node )
	{
		// チュートリアルが見つからなかったら許可
		if ( SharedInstance == null )
		{
			// A true result means the tap is blocked. When no tutorial instance exists, every node
			// is allowed.
			return false;
		}
		return SharedInstance.IsNodeLimitCore( node );
	}

	/// <summary>
	/// ノード制限の処理全般
	/// </summary>
	public bool IsNodeLimitCore( SNodePos node )
	{
		// 何も指定していない場合は許可する
		if ( m_bNodeLimit == false )
		{
			// With the limit on and an empty list, every node is blocked and the callback fires.
			return false;
		}
		// 指定位置にタップしたら許可
		foreach ( var pos in m_sNodeLimit )
		{
			// Compares only Num, so any listed position that matches allows the tap.
			if ( pos.Num == node.Num )
			{
				return false;
			}
		}
		// 制限外なのでコールバックを呼ぶ
		if ( m_didNodeLimit != null )
		{
			m_didNodeLimit();
		}
		return true;
	}

	/// <summary>
	/// チュートリアル移動待ち.
	/// 指定位置に移動し、移動完了で有効.
	/// </summary>
	public static bool IsMoveWait()
	{
		// Without a tutorial instance, moving is always allowed.
		if ( SharedInstance == null )
		{
			return true;
		}
		return SharedInstance.IsMoveWaitCore();
	}

	/// <summary>
	/// チュートリアル移動待ち.
	/// 指定位置に移動し、移動完了で有効.
	/// </summary>
	public bool IsMoveWaitCore()
	{
		// 移動制限がない時は、いつでも召喚を行うことが可能
		if ( m_bNodeLimit == false )
		{
			// Returns true only when every listed position has the same Num as the first, as with
			// one summon cell or a long press where c0 equals c1. A swipe between two different
			// cells gives false. An empty or single-entry list gives true.
			return true;
		}
		// どれか一つの座標が違っていたらダメ
		for ( int i = 1; i < m_sNodeLimit.Count; i++ )
		{
			if ( m_sNodeLimit[i].Num != m_sNodeLimit[0].Num )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// ノード制限を開始する.
	/// </summary>
	/// <param name="didNodeLimit">Did node limit.</param>
	public void NodeLimitCreate( System.Action didNodeLimit = null )
	{
		m_didNodeLimit = didNodeLimit;
		m_bNodeLimit = true;
		// Replaces the list each time, so NodeLimitAdd must come after NodeLimitCreate, and
		// positions never carry over from an earlier step.
		m_sNodeLimit = new List<SNodePos>();
	}

	/// <summary>
	/// ノード制限選択肢の追加
	/// </summary>
	/// <param name="column">Column.</param>
	/// <param name="row">Row.</param>
	public void NodeLimitAdd( int column, int row )
	{
		m_sNodeLimit.Add( new SNodePos( column, row ) );
	}

	/// <summary>
	/// ノード制限を終了する.
	/// </summary>
	public void NodeLimitRemove()
	{
		// Only clears the flag, and the old list stays until the next NodeLimitCreate.
		m_bNodeLimit = false;
	}

	/// <summary>
	/// バトルチュートリアルのポップアップ終了時の待ち.
	/// </summary>
	private IEnumerator BattlePopupWait()
	{
		var managerUI = FindObjectFromName<BattleUIManager>( "BattleUIManager" );
		// Polls IsClosePopup once per frame.
		while ( !managerUI.IsClosePopup ) {
			yield return null;
		}
	}
}
