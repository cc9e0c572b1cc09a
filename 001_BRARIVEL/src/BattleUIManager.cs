/*
 * Routes battle logic's UI requests to the scene's operate UI, summon list, popups, cut-in, talk
 * window, holography and result screen. Start binds button callbacks by method name, creates the
 * two unit info panels and sets up the coop and PvP elements, so most other methods assume Start
 * has already run. Short notices such as round, action, reinforcement, enemy supply and field gun
 * are created per call, and callers poll the matching Is… method to learn when each has ended. The
 * popups share two flags: opening a popup clears m_isClosePopup, the button handlers set it and
 * record the answer, and callers poll IsClosePopup before reading IsTapYesBtn. Chase items pile up
 * across a round until ReleaseChaseItemList destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleUIManager : UIBase {

    // UIオブジェクト
    public BattleUIOperate	m_uiOperate;		// 半透明操作UI
    public BattleUISummon	m_uiSummon;			// 召喚リスト
    /// <summary>
    /// DispDir uses the EDir value cast to int as the index, so the entries must follow the order
    /// eWIN, eLOSE, eGAMEOVER.
    /// </summary>
    public BattleUIDirAnim[]  m_dirAnim;		// 演出判定アニメーション

    //// プレハブ
    public GameObject m_summonListItemPrefab;
    public GameObject m_uiUnitInfoPrefab;
    public GameObject m_chaseItemPrefab;

	//// 親オブジェクト
	public GameObject m_rootOperate;	// 操作UI
	public GameObject m_rootCutscene;	// カットシーン
	public GameObject m_rootEffect;		// エフェクト

    public GameObject m_sprBlackSummonPhase;
    public BattlePopup m_objPopup;
	public BattleYesNoPopup m_objYesNoPopup;
	public BattleYesNoPopup m_continueYNPopup;

	public BattleUIPause m_uiPause;

	/// <summary>
	/// SetEnemyTexture gives every entry the same loaded icon texture.
	/// </summary>
	public UITexture[] m_uiEnemyTex;	// 敵テクスチャ

	public BattleMajinHolography m_holographyCtrl;

	public BattleResultUIManager m_uiResult;	// リザルトUI

	public BattleTutorialPopup m_objTutorialPopup;

	public BattleCutIn m_objCutIn;

	public BattleTalkWindow m_TalkWindow;

	public UILabel m_labPauseMes;           // ポーズメニューにて表示するメッセージ

	public GameObject m_coopPlusObj;	// 協力プレイUI
	public UIButton m_needHelpBtn;		// 「増援が欲しい！」ボタン
	public UIButton m_coopLayerBtn;		// レイヤー選択ボタン

	/// <summary>
	/// Start deactivates each entry in PvP without a null check, so every slot must be filled.
	/// </summary>
	public GameObject[] m_pvpUndispObjList;	// PvP時に非表示にするオブジェクト

	/// <summary>
	/// EnableUIInfo uses the eUIInfo value as the index, so entry i belongs to the eUIInfo value i.
	/// </summary>
	public GameObject[] m_infoWaitObj;			// 情報待ち表示オブジェクト

    /// <summary>
    /// Values are used directly as indices into m_dirAnim.
    /// </summary>
    public enum EDir {
        eWIN,
        eLOSE,
        eGAMEOVER
    }

	/// <summary>
	/// Values are used directly as indices into m_infoWaitObj.
	/// </summary>
	public enum eUIInfo {
		eWait,		// 「真祖の人形の行動待ち」
		eStartWait,	// 「戦闘開始の指示待ち」
		eLayer,		// 「レイヤー選択を待っています」
	}

    // フラグ
	bool m_tapYesBtn;								// 「はい」が押されたかどうかの判定用フラグ
    /// <summary>
    /// Starts true, so callers see no pending popup until one is opened.
    /// </summary>
    bool m_isClosePopup = true;
  
	// 情報取得変数
	BattleUIRound m_uiRound;						// 現在ラウンド表示
	Battle2DAnimCommon m_uiActNotice;				// アクション通知
	BattleUINoticeSummon m_uiNoticeSummon;			// 召喚フェイズ通知
	GameObject m_objPlayerUnitInfoPanel;			// ユニット情報パネル
	GameObject m_objEnemyUnitInfoPanel;				// 敵ユニット情報パネル
	GameObject m_objUnitInfoPanel;					// ユニット情報パネル
	UIGrid m_gridChaseList;							// 追跡される味方リスト
	BattleAnimeReinforce m_uiReinforce;				// 増援演出
	Battle2DAnimeBase m_uiEnemySupply;				// 敵陣営の陣地チャージ演出
	Battle2DAnimeBase m_uiEnemyFieldGun;			// 敵砲台の出現演出
	
    /// <summary>
    /// SetChaseItemList adds to it, PlayChaseItemIn walks it and ReleaseChaseItemList destroys and
    /// clears it.
    /// </summary>
    List<GameObject> m_chaseItemList = new List<GameObject>();		// このラウンドで生成したオブジェクトのリスト

	/// <summary>
	/// Cached from m_continueYNPopup in Start; SetContinueInfo relies on it being present.
	/// </summary>
	BattleContinuePopup m_continueInfo;		// 「ここから進めますが」用情報

	public bool IsClosePopup {
		get {
			return m_isClosePopup;
		}
	}

	public bool IsTapYesBtn {
		get {
			return m_tapYesBtn;
		}
	}

	/// <summary>
	/// False until CreateUnitInfoPanel has chosen a panel, then true only while that panel is
	/// active.
	/// </summary>
	public bool IsDispUnitInfoPanel {
		get {
			return m_objUnitInfoPanel != null && m_objUnitInfoPanel.activeSelf;
		}
	}

	void Start() {
		if(m_uiSummon){
            // EventDelegate finds the handler by its name string, so each string here must match a
            // method of this class.
            m_uiSummon.m_btnClose.onClick.Add(new EventDelegate(this,"CloseSummonList"));// CloseSummonListを設定
		}
		if (m_rootCutscene) {
			m_gridChaseList = m_rootCutscene.GetComponent<UIGrid>();
		}
		if (m_objPopup) {
            m_objPopup.m_btnOK.onClick.Add(new EventDelegate(this, "SetFlagPopupClose"));// SetFlagPopupCloseを設定
		}
		if ( m_objTutorialPopup ) {
            m_objTutorialPopup.m_btnOK.onClick.Add(new EventDelegate(this, "SetFlagTutorialPopupClose"));// SetFlagTutorialPopupCloseを設定
		}
		if (m_objYesNoPopup) {
            // Both yes/no popups report to the same two handlers, so the flags hold the answer but
            // not which popup gave it.
            m_objYesNoPopup.m_btnYes.onClick.Add(new EventDelegate(this, "DelegeteTapYesBtn"));// DelegeteTapYesBtnを設定
			m_objYesNoPopup.m_btnNo.onClick.Add( new EventDelegate( this, "DelegeteTapNoBtn" ) );
		}
		if (m_continueYNPopup) {
            m_continueYNPopup.m_btnYes.onClick.Add(new EventDelegate(this, "DelegeteTapYesBtn"));// DelegeteTapYesBtnを設定
			m_continueYNPopup.m_btnNo.onClick.Add( new EventDelegate( this, "DelegeteTapNoBtn" ) );

			// コンポーネント保持
			m_continueInfo = m_continueYNPopup.GetComponent<BattleContinuePopup>();
		}
		m_sprBlackSummonPhase.SetActive(false);
		
		// ユニット情報
		m_objPlayerUnitInfoPanel = InstantiatePrefab( m_rootOperate, "Battle_Panel_MajinInfoPlayer" );
		m_objEnemyUnitInfoPanel = InstantiatePrefab( m_rootOperate, "Battle_Panel_MajinInfoEnemy" );
		BattleUiUnitInfo tmp = m_objPlayerUnitInfoPanel.GetComponent<BattleUiUnitInfo>();
		tmp.SetUiSummon( m_uiSummon );
		tmp = m_objEnemyUnitInfoPanel.GetComponent<BattleUiUnitInfo>();
		tmp.SetUiSummon( m_uiSummon );

		// 協力プレイUI関連
		if ( GameStateManager.IsCoopPlay || GameStateManager.IsPvP ) {

			if ( m_coopPlusObj != null )
				m_coopPlusObj.SetActive( true );
			if ( m_needHelpBtn != null )
				m_needHelpBtn.onClick.Add( new EventDelegate( this, "PushNeedHelpBtn" ) );
			if ( m_coopLayerBtn != null )
				m_coopLayerBtn.onClick.Add( new EventDelegate( this, "PushCoopLayerBtn" ) );

			// PvP時は一部オブジェクトを非表示にする
			if ( GameStateManager.IsPvP ) {
				foreach ( GameObject obj in m_pvpUndispObjList ) {
					obj.SetActive( false );
				}
			}

		} else {
			if ( m_coopPlusObj != null )
				m_coopPlusObj.SetActive( false );
		}

		// ポーズメニュー初期化
		m_uiPause.Init( GameStateManager.Mission.Type != 101 );

		// Stays hidden until DispFiveElementsIcon shows it.
		m_uiOperate.m_fiveElementsObj.SetActive( false );
	}

    // 出撃ボタンイベント設定
    public void AddClickEventBtnOk(MonoBehaviour target, string methodName) {
		m_uiOperate.m_btnOK.onClick.Add( new EventDelegate( target, methodName ) );
	}

	// 出撃ボタンの設定
	public void SetEnableBtnOk( bool enable ) {
		// While the tutorial tap limit is set the button is disabled whatever the caller asks for.
		if ( TutorialController.IsTapLimit ) {
			enable = false;
		}

		// 出撃ボタンと影を表示する
		m_uiOperate.m_lightBtnOk.SetActive( enable );
		m_uiOperate.m_btnOK.isEnabled = enable;
	}

	public void SetPlayerStatus(Battle.UserData data){
		if (!GameStateManager.IsMultiplay) {
			// Outside multiplay the name field is replaced with the localized single-battle name
			// before display.
			data.m_name = Localization.Get("SINGLE_BATTLE_NAME");
		}
		m_uiOperate.m_playerStatus.SetSummonerData(data);
	}
	
	public void SetEnemyStatus(Battle.UserData data) {
		m_uiOperate.m_enemyStatus.SetSummonerData(data);
	}

    // 召喚リスト情報更新
    public void AddSummonListItem(BattleController ctrl) {
        m_uiSummon.SetMajinList(ctrl);
    }

    // 召喚リスト展開
    public void OpenSummonList(BattleController PlayerCtrl = null, BattleWeapons[] battleWeapon = null) {
		m_uiSummon.UpdateMajinList(PlayerCtrl);
		m_uiSummon.UpdateWeaponList(battleWeapon);
		m_uiSummon.OpenWindow();
	}

	// 召喚リスト解除
	public void CloseSummonList() {
		m_uiSummon.CloseWindow();
	}

	public void ForceCloseWindow() {
		m_uiSummon.ForceCloseWindow();
	}

	public void ForceCloseWindow2() {
		m_uiSummon.ForceCloseWindow2();
	}

	public void SetDeactiveListItem() {
		m_uiSummon.SetDeactiveListItem();
	}

	// 召喚リストの詳細を閉じる
	public void CloseDetail() {
		m_uiSummon.CloseDetail();
	}

	// 召喚リスト展開中判定
	public bool IsOpenSummonList() {
		return m_uiSummon.IsOpen;
	}

	// 召喚リスト閉判定
	public bool IsCloseSummonList() {
		return m_uiSummon.IsClose();
	}
	
	// [内部専用]召喚リスト展開or閉固定アニメ再生中かどうか
	public bool DuringSummon() {
		return m_uiSummon.DuringSummon;
	}

	// 現在ラウンド数の表示
	public void OpenRoundDisp(int num) {
		// Any earlier round display is destroyed, so only the newest one exists.
		if (m_uiRound != null) {
			GameObject.Destroy(m_uiRound.gameObject);
		}
		m_uiRound = InstantiatePrefab( m_rootOperate, "Battle_Notice_Round" ).GetComponent<BattleUIRound>();
		m_uiRound.PlayInAnim( num );
	}

	// 現在ラウンド数のアニメーション終了判定
	public bool IsOpenRoundDisp() {
		// m_uiRound is only set by OpenRoundDisp, so call this after it.
		return m_uiRound.IsPlaying();
	}

	// ティッカー変更
	public void SetTickerType( ETickerNotice notice ) {
		m_uiOperate.SetTickerType( notice );
	}

	// 勝利条件テキスト入力
	public void SetWinTermsTickerText( string text ,bool TutorialFlag) {
		m_uiOperate.SetTickerSetting( text ,TutorialFlag);
	}

	// ティッカーリセット
	public void ResetTicker() {
		m_uiOperate.ResetTicker();
	}

	// アクション通知の表示
	public void OpenNotice( EBattleNotice notice ) {
		if ( m_uiActNotice != null ) {
			GameObject.Destroy( m_uiActNotice.gameObject );
		}
		// Player and enemy turns each have their own prefab, the four defeat and annihilation
		// outcomes share the knock-down prefab, and every other notice uses the common one; the
		// same notice value then drives the animation.
		switch ( notice ) {
			case EBattleNotice.ePlayerTurn:	// ターン変更
				m_uiActNotice = InstantiatePrefab( m_rootOperate, "Battle_Notice_TurnPlayer" ).GetComponent<Battle2DAnimCommon>();
				break;
			case EBattleNotice.eEnemyTurn:	// ターン変更
				m_uiActNotice = InstantiatePrefab( m_rootOperate, "Battle_Notice_TurnEnemy" ).GetComponent<Battle2DAnimCommon>();
				break;
			case EBattleNotice.eWinDefeated:		// 撃破後
			case EBattleNotice.eWinAnnihilation:	// 全滅後
			case EBattleNotice.eLoseDefeated:		// 撃破後
			case EBattleNotice.eLoseAnnihilation:	// 全滅後
				m_uiActNotice = InstantiatePrefab( m_rootOperate, "Battle_Notice_KnockDown" ).GetComponent<Battle2DAnimCommon>();
				break;
			default:
				m_uiActNotice = InstantiatePrefab( m_rootOperate, "Battle_Notice_Common" ).GetComponent<Battle2DAnimCommon>();
				break;
		}
		m_uiActNotice.PlayAnimation( notice );
	}

	// アクション通知の表示終了判定
	public bool IsEndNotice() {
		// Reports ended when no notice has been created.
		if (m_uiActNotice == null) {
			return true;
		}
		return m_uiActNotice.IsAnimationEnd();
	}

	// 増援情報の表示開始
	public void InformReinforce( bool[] playerList, string[] playerNameList ) {
		// Each call creates a fresh object and overwrites the field.
		m_uiReinforce = InstantiatePrefab( m_rootOperate, "BattleAnimeReinforce" ).GetComponent<BattleAnimeReinforce>();
		m_uiReinforce.Init(playerList, playerNameList);
	}

	// 増援情報の表示終了判定
	public bool IsEndInformReinforce() {
		// Unity's overloaded == treats a destroyed object as null, so this turns true once the
		// created object is destroyed; it is also true before the first call.
		return m_uiReinforce == null;
	}

	// 敵陣営の陣地チャージ演出の表示開始
	public void InformEnemySupply() {
		m_uiEnemySupply = InstantiatePrefab( m_rootOperate, "BattleAnimeEnemySupply" ).GetComponent<Battle2DAnimeBase>();
	}

	// 敵陣営の陣地チャージ演出の表示終了判定
	public bool IsEndInformEnemySupply() {
		return m_uiEnemySupply == null;
	}

	// 敵砲台の出現演出の表示開始
	public void InformEnemyFieldGun() {
		m_uiEnemyFieldGun = InstantiatePrefab( m_rootOperate, "BattleAnimeFieldGun" ).GetComponent<Battle2DAnimeBase>();
	}

	// 敵砲台の出現演出の表示終了判定
	public bool IsEndInformEnemyFieldGun() {
		return m_uiEnemyFieldGun == null;
	}

	public void OpenNoticeSummon() {
		if ( m_uiActNotice != null ) {
			GameObject.Destroy( m_uiActNotice.gameObject );
		}
		// Shares m_uiActNotice with OpenNotice, so either call replaces the other's notice, and
		// IsEndNotice and IsEndNoticeSummon read the same object.
		m_uiActNotice = InstantiatePrefab( m_rootOperate, "Battle_Notice_Summon" ).GetComponent<Battle2DAnimCommon>();
		m_uiActNotice.PlayAnimation( EBattleNotice.eSummonPhase );
		// Kept for OpenNoticePlayerSummon; when the prefab lacks this component that method does
		// nothing.
		m_uiNoticeSummon = m_uiActNotice.gameObject.GetComponent<BattleUINoticeSummon>();
	}
	
	public void OpenNoticePlayerSummon() {
		if ( m_uiNoticeSummon == null ) return;
		m_uiNoticeSummon.ChangePlayerTurn();
	}
	
	public bool IsEndNoticeSummon() {
		if (m_uiActNotice == null) {
			return true;
		}
		return m_uiActNotice.IsAnimationEnd();
	}

	// 敵味方のアイテム取得数表示の更新
	public void SetGetItemNum( Battle.EGetItemType type, int num ) {
		// The item type is cast to the label index; "D2" pads to two digits, so 7 shows "07" and
		// 123 stays "123".
		m_uiOperate.m_labGetItemNum[(int)type].text = num.ToString( "D2" );
	}

	// UIユニット情報の表示
	public void CreateUnitInfoPanel( BattleObjBase unitInfo ) {
		if ( TutorialController.IsTapLimit ) {
			return;
		}
		// Both panels are hidden first so only the chosen one shows; enemy units use the enemy
		// panel and any other summoner type the player panel.
		m_objPlayerUnitInfoPanel.SetActive( false );
		m_objEnemyUnitInfoPanel.SetActive( false );
		m_objUnitInfoPanel = unitInfo.Summoner == Battle.ESummonerType.eEnemy ? m_objEnemyUnitInfoPanel : m_objPlayerUnitInfoPanel;
		m_objUnitInfoPanel.SetActive( true );
		BattleUiUnitInfo tmp = m_objUnitInfoPanel.GetComponent<BattleUiUnitInfo>();
		
		tmp.SetUnitInfo( unitInfo, unitInfo.gameObject.transform );
	}
	
	// 3Dホログラフィー演出を呼び出す
	public void CreateHolographyPanel(BattleObjBase unitInfo)
	{
		if(TutorialController.IsTapLimit)
		{
			return;
		}
		
		// The enemy flag decides both the hologram side and which character icon is hidden.
		m_holographyCtrl.SetHolographyPosition(unitInfo.NodePos,unitInfo.Summoner == Battle.ESummonerType.eEnemy);
		m_holographyCtrl.ViewHolography(true);
		m_uiOperate.HideCharaIcon( unitInfo.Summoner == Battle.ESummonerType.eEnemy );
	}

	// UIユニット情報の解除
	public void CloseUnitInfoPanel() {
		// Does nothing if no panel was ever chosen; otherwise it also hides the hologram and
		// restores the character icons.
		if ( m_objUnitInfoPanel != null ) {
			m_objUnitInfoPanel.SetActive( false );
			m_holographyCtrl.ViewHolography(false);
			m_uiOperate.ActiveCharaIcon();
		}
	}
	
    // 操作UIの展開
    public void SetActiveOperateRoot( bool isActive ) {
		// The summon list and effect root follow the operate root's active state.
		m_rootOperate.SetActive( isActive );
        m_uiSummon.gameObject.SetActive( isActive );
		m_rootEffect.SetActive( isActive );
	}

	// 追跡されている防衛側召喚獣リスト
	public void SetChaseItemList( LinkedList<BattleMajin> chaseList, bool isEnemy ) {
		// An empty list creates nothing and starts no animation.
		if ( chaseList.Count <= 0 )
			return;

		GameObject item = null;	
		LinkedListNode<BattleMajin> itr = chaseList.First;
		BattleChaseItem chaseItem = null;
		// One chase item per call holds an icon for every majin in the list, in list order.
		item = (GameObject)Instantiate( m_chaseItemPrefab );
		item.transform.parent = m_gridChaseList.gameObject.transform;
		item.transform.localScale = Vector3.one;
        m_chaseItemList.Add( item );
		chaseItem = item.GetComponent<BattleChaseItem>();
		chaseItem.Init( isEnemy );
		for ( ; itr != null; itr = itr.Next ) {
			Majin majin = itr.Value.BtlData.BaseData;
			chaseItem.AddMajinIcon( majin.TempDemonData.AssetIconPath, majin.TempDemonData.AssetIconName );
		}

		// The grid is laid out after the item is added, then the in-animations are played.
		m_gridChaseList.Reposition();
		StartCoroutine( PlayChaseItemIn() );
	}

	// このラウンドで作成したオブジェクトを削除
	public void ReleaseChaseItemList() {
		for ( int i = 0; i < m_chaseItemList.Count; ++i ) {
			Destroy( m_chaseItemList[i] );
		}
		m_chaseItemList.Clear();
	}

	/// <summary>
	/// Plays the in-animation of every item created this round, including ones from earlier calls,
	/// 0.3 s apart; three items start at 0, 0.3 and 0.6 s. Destroyed or component-less entries are
	/// skipped without waiting.
	/// </summary>
	public IEnumerator PlayChaseItemIn() {
		foreach ( GameObject obj in m_chaseItemList ) {
			if ( obj == null || obj.GetComponent<BattleChaseItem>() == null ) {
				continue;
			}
			BattleChaseItem item = obj.GetComponent<BattleChaseItem>();
			item.m_animCtrl.PlayInAnimation();
			yield return new WaitForSeconds( 0.3f );
		}
	}

	// リザルト画面の表示
	public void DispResult(int addExp, int prevRank ) {
		m_uiResult = InstantiatePrefab( m_rootOperate, "Battle_View_Result" ).GetComponent<BattleResultUIManager>();

		// Coop takes priority over PvP, then normal; item rewards are set for all modes except
		// coop.
		if ( GameStateManager.IsCoopPlay ){
			m_uiResult.ChangeCoopResult();
		}else if ( GameStateManager.IsPvP ){
			m_uiResult.ChangePvPResult();
		}else{
			m_uiResult.ChangeNormalResult();
		}
		
		m_uiResult.SetResultExp( addExp, prevRank );
		if ( !GameStateManager.IsCoopPlay ) {
			m_uiResult.SetResultGetItem();
		}
		
		m_uiResult.SetKoukendo();
	}

	// リザルト画面にて増分を加算
	public void SetExpGauge( int now, int max ) {
		// Uses whichever result screen m_uiResult holds, normally the one created by DispResult.
		m_uiResult.SetExpGauge( now, max );
	}

	// 勝敗演出
	public void DispDir( EDir dir ) {
		int idx = (int)dir;
		m_dirAnim[idx].Disp();
	}

    //ポップアップを開く
    public void OpenPopup(string message) {
        m_objPopup.Open(message);
        m_objPopup.gameObject.SetActive(true);
        m_isClosePopup = false;
        // A plain OK popup sets the tap flag to true, so polling it afterwards reads as a yes.
        m_tapYesBtn = true;
    }

    //ポップアップを閉じる
    public void SetFlagPopupClose() {
        m_objPopup.gameObject.SetActive(false);
        m_isClosePopup = true;
    }

	// チュートリアルポップアップを開く
	public void OpenTutorialPopup(BattleTutorialPopup.eTutorialKind kind) {
		m_objTutorialPopup.SetTutorialKind( kind );
		m_objTutorialPopup.gameObject.SetActive( true );
		m_isClosePopup = false;
	}

	//チュートリアルポップアップを閉じる
	public void SetFlagTutorialPopupClose() {
		m_objTutorialPopup.gameObject.SetActive( false );
		m_isClosePopup = true;
	}

	// YesNoポップアップを開く
	public void OpenYesNoPopup(string text, bool isContinue = false) {
		// The flag is cleared before opening so an earlier yes is not read as this popup's answer;
		// isContinue picks the continue popup.
		m_tapYesBtn = false;
		if(isContinue)
			m_continueYNPopup.Open(text);
		else
			m_objYesNoPopup.Open(text);

		m_isClosePopup = false;
	}

	// 残り数テキストを変更
	public void SetContinueInfo(int curSephira, int nextSephira) {
		// A negative next count means a shortfall: (5, -1) shows "5" with the lack label and hides
		// the next count, while (5, 3) shows "5" and "3".
		bool isLack = nextSephira < 0;
		m_continueInfo.m_curSephira.text = curSephira.ToString();
		m_continueInfo.m_nextSephira.gameObject.SetActive( !isLack );
		m_continueInfo.m_lackSephira.gameObject.SetActive( isLack );
		if ( !isLack ) {
			m_continueInfo.m_nextSephira.text = nextSephira.ToString();
		}
	}

	//YesNoポップアップを閉じる
	public void CloseYesNoPopuup() {
		m_objYesNoPopup.gameObject.SetActive(false);
		// Only the closed flag is set; the stored answer is left as it was.
		m_isClosePopup = true;
	}

	// YesButtonのデリゲート
	public void DelegeteTapYesBtn() {
		// Handlers record the result only; the popup object itself is not deactivated here.
		m_isClosePopup = true;
		m_tapYesBtn = true;
	}

	// NoButtonのデリゲート
	public void DelegeteTapNoBtn() {
		m_isClosePopup = true;
		m_tapYesBtn = false;
	}

	// カットイン再生(イン演出)
	public void PlayInAnimCutIn( bool isEnemy ) {
		m_objCutIn.PlayIn( isEnemy );
	}

	// カットイン再生(アウト演出)
	public void PlayOutAnimCutIn() {
		m_objCutIn.PlayOut();
	}

	// カットイン演出中かどうか
	public bool IsPlayCutIn() {
		// Stays true until the cut-in's out animation has finished.
		return !m_objCutIn.IsOutAnimEnd();
	}

	// トークウィンドウ関連
	public void DispTalkWindow( BattleTalkWindow.ETalkType talkType, int turn ) {
		m_TalkWindow.DispWindow( talkType, turn );
	}

	public void UpdateTalkMessage( string name, string talk, bool isEnemy = false ) {
		m_TalkWindow.UpdateTalkMessage( name, talk, isEnemy );
	}

	public bool IsDispTalkWindow() {
		// The window counts as displayed while its parent object is active.
		return m_TalkWindow.m_windowParent.activeSelf;
	}

	public bool LoadTalkData() {
		return m_TalkWindow.LoadScript();
	}

	public bool IsBattleEndMsg() {
		return m_TalkWindow.IsBattleEndMsg;
	}

	public int NextTurn() {
		return m_TalkWindow.NextTurn;
	}
	
	/// <summary>
	/// 各ランプの表示状態を切り替える
	/// </summary>
	public void SetLamp(ELampKind kind)
	{
		m_uiOperate.SetLamp(kind);
	}

	//アイコンテクスチャを設定する(敵）
	public void SetEnemyTexture(int setup) {
        // The id is padded to four digits, so 12 loads "Icon/Chara/icon_chara_01_0012"; on a load
        // error the textures are left unchanged.
        AssetBundleManager.GetAsset("Icon/Chara/icon_chara_01_" + setup.ToString("D4"), (Object asset, bool isError) => {
            if (isError) {
                return;
            }
            UITexture tex = (asset as GameObject).GetComponent<UITexture>();
			foreach ( UITexture enemyTex in m_uiEnemyTex ) {
				enemyTex.mainTexture = tex.mainTexture;
			}
        }, true);
    }

	//アイコンテクスチャを設定する(味方）
	public void SetPlayerTexture(int index = 0) {
		AssetBundleManager.GetAsset( "Icon/Chara/icon_chara_02_" + index.ToString( "D4" ), ( Object asset, bool isError ) => {
			if ( isError ) {
				return;
			}

			UITexture objTex = ( asset as GameObject ).GetComponent<UITexture>();
			Texture tex = objTex.mainTexture;
			// The same texture goes to the normal, damage, dying and defeat icons.
			m_uiOperate.m_playerStatus.m_iconChara.GetComponentInChildren<UITexture>().mainTexture = tex;
			m_uiOperate.m_playerStatus.m_iconCharaDamage.GetComponentInChildren<UITexture>().mainTexture = tex;
			m_uiOperate.m_playerStatus.m_iconCharaDying.GetComponentInChildren<UITexture>().mainTexture = tex;
			m_uiOperate.m_playerStatus.m_iconCharaDefeat.GetComponentInChildren<UITexture>().mainTexture = tex;
		}, true );
    }

    // ポーズメニューにて表示するメッセージを更新する
    public void SetPauseMessage( string message ) {
        m_labPauseMes.text = message;
    }

	// 増援を呼び出すボタン押下時挙動
	public void PushNeedHelpBtn() {
		int no = PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo;//これからいるエリア番号（防衛or侵略）
		// Sends the local controller's area number to all clients, the sender included, through
		// the Photon RPC "CallRescue".
		PhotonDataBase.GetInst().GetMyPhotonView().RPC( "CallRescue", PhotonTargets.All, no );
	}

	// 防衛側がエリア間を移動するボタン押下時挙動
	public void PushCoopLayerBtn() {
	}

	// 情報待ち表示
	public void EnableUIInfo( eUIInfo infoNum, string msg ) {
		// Only the entry whose index equals infoNum is shown, with msg on its label; every other
		// entry is hidden.
		for ( int i = 0; i < m_infoWaitObj.Length; ++i ) {
			if ( i == (int)infoNum ) {
				m_infoWaitObj[i].SetActive( true );
				UILabel label = m_infoWaitObj[i].GetComponentInChildren<UILabel>();
				label.text = msg;
			} else {
				m_infoWaitObj[i].SetActive( false );
			}
		}
	}

	// 情報待ち表示を非表示に
	public void DeleteUIInfo() {
		for ( int i = 0; i < m_infoWaitObj.Length; ++i ) {
			m_infoWaitObj[i].SetActive( false );
		}
	}

	public void PlayInAnimChara() {
		m_uiOperate.m_playerStatus.PlayInAnimChara();
		m_uiOperate.m_enemyStatus.PlayInAnimChara();
	}

	public bool IsInAnimChara() {
		// True while either side's character in-animation is still running.
		bool result = m_uiOperate.m_playerStatus.IsInAnimChara() || m_uiOperate.m_enemyStatus.IsInAnimChara();
		return result;
	}

	// 地形管理演出時のアイコンを表示
	public void DispFiveElementsIcon( SNodePos pos ) {
		// Hides the player character icon and shows the five-elements object on the "UISystem"
		// layer instead.
		m_uiOperate.HideCharaIcon( false);	// 元のアイコンは非表示に
		m_uiOperate.m_fiveElementsObj.SetActive( true );
		m_uiOperate.m_fiveElementsObj.layer = LayerMask.NameToLayer( "UISystem" );

		m_holographyCtrl.DispPlayerEffObj( pos );
	}

	// 地形管理演出時のアイコンを非表示に
	public void HideFiveElementsIcon() {
		// Restores the icon by reactivating the parent of the player character icon.
		m_uiOperate.m_playerStatus.m_iconChara.transform.parent.gameObject.SetActive( true );	// 元のアイコンは表示に戻す
		m_uiOperate.m_fiveElementsObj.SetActive( false );

		m_holographyCtrl.HidePlayerEffObj();
	}

}

/*
------------------------------------------
 召喚フェイズ「味方」通知
------------------------------------------
*/

public class BattleUINoticeSummon : MonoBehaviour {
	/// <summary>
	/// Turned on by ChangePlayerTurn, which OpenNoticePlayerSummon calls; nothing here turns it
	/// off.
	/// </summary>
	public GameObject m_playerTurnObject;

	public void ChangePlayerTurn() {
		m_playerTurnObject.SetActive( true );
	}	
}
