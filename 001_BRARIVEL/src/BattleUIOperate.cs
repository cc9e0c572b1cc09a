/*
 * Drives the battle HUD: a sliding ticker of battle notices, the player and enemy turn icons,
 * background colour and alpha, lamps, character icons and three item stock counters. The ticker
 * runs as a loop. Start registers NextDispTicker on the TweenPosition's finish event and shows the
 * first notice. Each finish shows the notice stored in m_TickerNum and, outside a tutorial, picks
 * a random next one, while Update restarts the tween whenever the label stops moving. Item counts
 * live in m_iItemStock and reach the screen only when ItemLabelUpdate is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルUI操作スクリプト
/// </summary>
public class BattleUIOperate : MonoBehaviour {
	
	/// <summary>
	/// バトルUIのステータス
	/// </summary>
	public BattleUIStatus m_playerStatus;
	public BattleUIStatus m_enemyStatus;
	
	/// <summary>
	/// 属性アイコン
	/// </summary>
	public GameObject m_fiveElementsObj;
	
	/// <summary>
	/// ラウンド数
	/// </summary>
	public UILabel m_labRoundNum;
	
	/// <summary>
	/// テロップ
	/// </summary>
	public UILabel m_labTicker;
	
	/// <summary>
	/// OKボタン
	/// </summary>
	public UIButton m_btnOK;
	
	/// <summary>
	/// メニューボタン
	/// </summary>
	public UIButton m_btnMenu;
	
	/// <summary>
	/// OKボタンの光のエフェクト
	/// </summary>
	public GameObject m_lightBtnOk;
	
	/// <summary>
	/// キャンセルボタンの光のエフェクト
	/// </summary>
	public GameObject m_lightBtnCancel;
	
	public bool m_dbgTicker;
	
	/// <summary>
	/// Tickerの初期座標
	/// </summary>
	protected Vector3 m_baseTickerPos;
	/// <summary>
	/// Tickerの座標変更用Tween
	/// </summary>
	protected TweenPosition m_twTicker;
	
	public UILabel m_labPlayerCost;
	public UILabel m_labEnemyCost;
	public UILabel m_labMyNokori;
	public UILabel m_labNokori;
	
	/// <summary>
	/// ランプ
	/// </summary>
	public GameObject[] m_lampObjectArray;
	
	/// <summary>
	/// アイテムのラベル
	/// </summary>
	public UILabel[] m_labGetItemNum = new UILabel[3];
	
	public UILabel[] m_labItem;
	
	/// <summary>
	/// 次に表示するTickerの種類
	/// </summary>
	private ETickerNotice m_TickerNum;
	
	/// <summary>
	/// チュートリアル中か
	/// </summary>
	private bool m_isTutorial;
	
	/// <summary>
	/// Tickerの前回の座標
	/// </summary>
	private Vector3 m_TickerPos;
	
	/// <summary>
	/// チュートリアル用のTickerテキスト
	/// </summary>
	private string m_TickerText = string.Empty;
	
	/// <summary>
	/// 点滅ステータス
	/// </summary>
	private ELampKind m_lampKind = ELampKind.eMax;
	
	/// <summary>
	/// アイテムのストック数
	/// </summary>
	private int[] m_iItemStock = new int[3];
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start() {
		m_baseTickerPos = m_labTicker.transform.localPosition;
		
		m_twTicker = m_labTicker.gameObject.GetComponent<TweenPosition>();
		// World position snapshot that Update compares against each frame to detect that the label
		// has stopped moving.
		m_TickerPos = m_labTicker.gameObject.transform.position;
		
		// With the Once style the tween ends after one pass and fires onFinished, which chains
		// into NextDispTicker for the next notice.
		m_twTicker.style = UITweener.Style.Once;
		EventDelegate.Add(m_twTicker.onFinished, NextDispTicker);
		
		SetTickerNotice(ETickerNotice.eSummon);
		
		// Captures the sprite's authored colour before anything changes it; SetBgBrightness(false)
		// restores this value.
		m_colBg01 = m_sprBG01.color;
		
		for (int i = 0; i < 3; ++i) {
			m_iItemStock[i] = 0;
		}
		ItemLabelUpdate();
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update() {
		// Inspector debug switch: replays the summon notice once, then clears itself.
		if (m_dbgTicker) {
			SetTickerNotice(ETickerNotice.eSummon);
			m_dbgTicker = false;
		}
		
		//ここに入ったら、Tick座標位置に変化が無い＝ラベルがデフォルト位置にいる＝TweenVector3の再生が終わっている
		if (m_TickerPos == m_labTicker.gameObject.transform.position) {
			ResetTicker();
		}
		else {
			//表示中は、現在地を記録更新させる
			m_TickerPos = m_labTicker.gameObject.transform.position;
		}
	}
	
	/// <summary>
	/// バトルのお知らせを設定する
	/// </summary>
	public void SetTickerNotice(ETickerNotice notice) {
		
		m_labTicker.gameObject.SetActive(true);
		
		// Rewinding before playing makes every call restart the slide from its start, even in the
		// middle of a pass.
		m_twTicker.ResetToBeginning();
		m_twTicker.PlayForward();
		
		// The list from BATTLE_TICKER is indexed by the enum's integer value and that entry is
		// passed to Localization.Get, so the enum order must match the list order and notice must
		// be below the list length.
		List<string> objList = Localization.GetAll( "BATTLE_TICKER" );
		m_labTicker.text = Localization.Get( objList[ (int)notice ] );
	}
	
	/// <summary>
	/// バトルのお知らせを設定する
	/// </summary>
	public void SetTickerNotice(string text) {
		
		m_labTicker.gameObject.SetActive(true);
		
		m_twTicker.ResetToBeginning();
		m_twTicker.PlayForward();
		
		m_labTicker.text = text;
	}
	
	public void SetTickerType(ETickerNotice notice) {
		m_TickerNum = notice;
	}
	
	/// <summary>
	/// Only a true flag shows the text at once and keeps it for eWinTerms replays; a false flag
	/// just leaves tutorial mode without touching the label.
	/// </summary>
	public void SetTickerSetting(string text, bool TutorialFlag) {
		
		if(TutorialFlag == true){
			m_labTicker.gameObject.SetActive(true);
			
			m_twTicker.ResetToBeginning();
			m_twTicker.PlayForward();
			
			m_TickerText = text;
			m_labTicker.text = m_TickerText;
		}
		
		m_isTutorial = TutorialFlag;
	}
	
	/// <summary>
	/// Ticker表示終了後にコールバックで呼ばれる。
	/// </summary>
	public void NextDispTicker(){
		//	次の表示するテキストを決める
		switch(m_TickerNum) {
		case ETickerNotice.eSummon:
		case ETickerNotice.eBattle:
		case ETickerNotice.eTurnMajin:
		case ETickerNotice.eBATTLE_TICKER_03:
		case ETickerNotice.eBATTLE_TICKER_04:
		case ETickerNotice.eBATTLE_TICKER_05:
		case ETickerNotice.eBATTLE_TICKER_06:
		case ETickerNotice.eBATTLE_TICKER_07:
		case ETickerNotice.eBATTLE_TICKER_08:
		case ETickerNotice.eBATTLE_TICKER_09:
		
			SetTickerNotice(m_TickerNum);
			//チュートリアルでない場合の次の表示をランダムで行う
			if(m_isTutorial == false){
				// The float is truncated toward zero, so for example 4.7 becomes notice 4; only
				// notices whose integer value lies from 0 to 9 can be picked.
				m_TickerNum = (ETickerNotice)((int)UnityEngine.Random.Range(0f, 9f));
			}
		break;
		
		case ETickerNotice.eWinTerms:
			// Outside a tutorial the flag is false, so nothing is shown here; Update later sees
			// the stopped label and restarts it, and m_TickerNum moves to eSummon for the
			// following pass.
			SetTickerSetting(m_TickerText, m_isTutorial);
			if(m_isTutorial == false && m_TickerNum == ETickerNotice.eWinTerms){
				m_TickerNum = ETickerNotice.eSummon;
			}
		break;
		}
	}
	
	/// <summary>
	/// バトル中のお知らせの位置をリセット
	/// </summary>
	public void ResetTicker() {
		// Fetches the tween and hooks the finish callback if Start has not run yet, so an early
		// call still chains into NextDispTicker.
		if(m_twTicker == null) {
			
			m_twTicker = m_labTicker.gameObject.GetComponent<TweenPosition>();
			EventDelegate.Add(m_twTicker.onFinished, NextDispTicker);
			
		}
		
		m_labTicker.gameObject.SetActive(true);
		
		// Enabled explicitly so that a tween left disabled after its last pass plays again.
		m_twTicker.enabled = true;
		m_twTicker.ResetToBeginning();
		m_twTicker.PlayForward();
		
	}
	
	/// <summary>
	/// アクティブアイコン
	/// </summary>
	public BattleUIActiveDisp[] m_activeDisp;
	
	/// <summary>
	/// アクティブアイコンの状態を設定する
	/// </summary>
	public void SetActiveState(EActiveState state) {
		// Index 0 is the player's icon and index 1 the enemy's, so the array needs at least two
		// entries; ePLAYER or eENEMY make one active, eNONE makes both passive.
		switch (state) {
		case EActiveState.eNONE:
			this.m_activeDisp[0].SetActiveIconState(BattleUIActiveDisp.EActiveIcon.ePASSIVE);
			this.m_activeDisp[1].SetActiveIconState(BattleUIActiveDisp.EActiveIcon.ePASSIVE);
			break;
		case EActiveState.ePLAYER:
			this.m_activeDisp[0].SetActiveIconState(BattleUIActiveDisp.EActiveIcon.eACTIVE);
			this.m_activeDisp[1].SetActiveIconState(BattleUIActiveDisp.EActiveIcon.ePASSIVE);
			break;
		case EActiveState.eENEMY:
			this.m_activeDisp[0].SetActiveIconState(BattleUIActiveDisp.EActiveIcon.ePASSIVE);
			this.m_activeDisp[1].SetActiveIconState(BattleUIActiveDisp.EActiveIcon.eACTIVE);
			break;
		}
	}
	
	public enum EActiveState {
		eNONE = 0,
		ePLAYER,
		eENEMY,
	}
	
	/// <summary>
	/// 背景スプライト
	/// </summary>
	public UISprite m_sprBG01;
	
	protected Color m_colBg01;
	
	/// <summary>
	/// 背景の明るさを設定
	/// </summary>
	public void SetBgBrightness(bool sw) {
		// true forces plain white; false restores the colour captured in Start.
		m_sprBG01.color = sw ? Color.white : m_colBg01;
	}
	
	/// <summary>
	/// 背景の透明度を変更する
	/// </summary>
	public void SetBgAlpha(float alpha) {
		// Only alpha changes; RGB stays whatever SetBgBrightness last set.
		Color currentColor = m_sprBG01.color;
		currentColor.a = alpha;

		m_sprBG01.color = currentColor;
	}
	
	/// <summary>
	/// ランプ点灯
	/// </summary>
	public void SetLamp(ELampKind kind) {
		// Returns early when kind equals the stored m_lampKind, which starts at eMax.
		if (m_lampKind == kind) {
			return;
		}
		for (int i = 0; i < m_lampObjectArray.Length; ++i) {
			// Only the lamp whose index equals kind's integer value is lit and all others are
			// turned off; a kind at or beyond the array length turns every lamp off.
			if (i == (int)kind) {
				m_lampObjectArray[i].SetActive(true);
			}
			else {
				m_lampObjectArray[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 指定したプレイヤーのアイコンを隠す
	/// </summary>
	public void HideCharaIcon(bool isEnemy) {
		BattleUIStatus statuses = isEnemy ? m_enemyStatus : m_playerStatus;
		// Deactivates the icon's parent, so the whole icon group hides; ActiveCharaIcon shows both
		// sides again.
		statuses.m_iconChara.transform.parent.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// キャラアイコンを表示する
	/// </summary>
	public void ActiveCharaIcon() {
		m_playerStatus.m_iconChara.transform.parent.gameObject.SetActive(true);
		m_enemyStatus.m_iconChara.transform.parent.gameObject.SetActive(true);
	}
	
	public UITexture	m_bgTexture;
	public UITexture	m_bgFrameTexture;
	public Texture	m_oldBGTexture;
	public Texture	m_oldBGFrameTexture;
	
	public void ChangeOldType() {
		m_bgTexture.mainTexture 	= m_oldBGTexture;
		m_bgFrameTexture.mainTexture= m_oldBGFrameTexture;
	}
	
	public void ItemLabelUpdate() {
		for (int label = 0; label < 3; ++label) {
			// D2 pads to two digits, so a stock of 5 shows as 05; m_labItem needs at least three
			// labels.
			m_labItem[label].text =m_iItemStock[label].ToString("D2");
		}
	}
	
	public void AddItemStock(GameDefine.EBoxType kind, int num=1) {
		// Only the stored count changes, so call ItemLabelUpdate afterwards to show it. kind's
		// integer value must be 0 to 2. For example, two calls with num 1 on a stock of 3 give 5,
		// shown as 05.
		m_iItemStock[(int)kind] =m_iItemStock[(int)kind] +num;
	}
	
}
