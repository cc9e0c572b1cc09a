/*
 * Holds the running battle's shared state as one part of the partial BattleMain: tuning values,
 * scene references set in the inspector, step counters, and the per-battle lists and flags that
 * the other parts read and write. Awake registers the object as the static instance returned by
 * GetInst and clears IsPause. Start then loads parameters, event, chat and talk data, and applies
 * the rule and enemy setup. It next copies both sides' names, ranks and full HP into the two
 * UserData records and prepares the UI. The static tutorial helpers act on that instance, so they
 * only work between Awake and OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Classes.Quest;

/// <summary>
/// 戦闘メイン：状態、参照、生成と破棄
/// </summary>
public partial class BattleMain : MonoBehaviour
{
	/// <summary>
	/// Set by each Awake, so the most recently awakened battle wins; OnDestroy clears it only while
	/// it still points at that object, so destroying an older battle never unregisters a newer one.
	/// </summary>
	private static BattleMain s_inst;

	/// <summary>
	/// Static, so it outlives a battle; Awake resets it to false so a pause left over from an
	/// earlier battle does not carry into the next.
	/// </summary>
	public static bool IsPause;								// チュートリアル等による停止

	public static readonly int cMaxRoundNum = 30;			// 最大ラウンド数
	public static readonly float sc_timeoutCount = 30.0f;	// 協力プレイ終了通信の待ち時間（秒）
	public static readonly float sc_moveWaitTime = 0.1f;	// 自動移動でマスに着いてからの待ち時間
	private static readonly float sc_coopLimitTime = 60.0f;	// 協力・対戦の操作制限時間
	private static readonly float sc_pvpEnemySummonWaitTime = 3.0f;
	private static readonly float sc_chatNavi_WaitSec_Max = 5.0f;
	private static readonly int sc_penaltyDamage = 5;		// 全滅時のペナルティダメージ
	private static readonly int sc_coopPinchHp = 30;		// 協力者のピンチ表示（最大HPの％）
	private static readonly string sc_strNoBrWinConditionText = "勝利条件：";
	/// <summary>
	/// Start joins this heading, the win text, the lose heading and the lose text into the pause
	/// message; the lose heading opens with a newline so it begins on its own line.
	/// </summary>
	private static readonly string sc_strTempWinConditionText = "【勝利条件】\n";
	private static readonly string sc_strTempLoseConditionText = "\n【敗北条件】\n";
	private static readonly float cPercentNum = 100.0f;

	#region バトルパラメータ
	public int cDefaultHitProb;
	public int cDefaultCCProb;
	public int cElementPowerTH01, cElementPowerTH02, cElementPowerTH03, cElementPowerTH04, cElementPowerTH05;
	public float cAdvantElementBonus01, cAdvantElementBonus02, cAdvantElementBonus03, cAdvantElementBonus04, cAdvantElementBonus05;
	public float cHandicapElementBonus01, cHandicapElementBonus02, cHandicapElementBonus03, cHandicapElementBonus04, cHandicapElementBonus05;
	public float cAutocannonDamageBonus, cSandbagDefenseBonus, cDugoutDefenseBonus, cPillBoxDefenseBonus, cBarricadeDefenseBonus;
	public float cCampDefenseBonus, cCampAimBonus, cMoonEnemyDemonBonus, cMoonDropRateBonus;
	public int cMedicaltentHealParcent, cArmorContParam, cSummonerDamageParam;
	#endregion

	#region シーン上の参照
	public BattleUIManager		m_uiMng;
	public BattleGridMng		m_gridMng;
	public InputManager			m_inputMng;
	public Battle3DMain			m_objCutIn3D;
	public BattleController		m_playerCtrl;
	public BattleController		m_enemyCtrl;
	/// <summary>
	/// Starts as an empty array rather than null, so it can be looped over when there are no
	/// friends.
	/// </summary>
	public BattleController[]	m_friendCtrls = new BattleController[0];
	public BattleSummoner		m_playerSummoner;
	public BattleSummoner		m_enemySummoner;
	public BattleUIHostPlate	m_hostPlate;
	public GameObject			m_majinPrefab, m_weaponsPrefab, m_efcSummonPrefab, m_efcArrowPrefab, m_efcTrajectoryPrefab, m_efcAttackLinePrefab;
	public GameObject[]			m_efcChasePrefab;
	public GameObject			m_prStartUpObj, m_prTurnOnObj, m_prTurnOffObj, m_prRengekiObj;
	public GameObject			m_prfCatchEffect, m_prfReleaseEffect, m_prfPursuitEffect, m_prfPursuitEffectPlayer, m_prfTeamSkillEffect;
	public GameObject			m_cloneKomaObject, m_fastPlayerEffObj, m_fastEnemyEffObj, m_playerPenaltyObj, m_enemyPenaltyObj;
	public GameObject			m_coopPlayLimitTimeSet, m_enemyLimitTimeSet, m_chatNaviWindow;
	public UILabel				m_coopPlayLimitTime, m_enemyLimitTime, m_coopFriendNumLabel;
	public UILabel[]			m_chatNaviLabel, m_coopFriendNumLabelList;
	public GameObject[]			m_coopFriendNumObjList, m_coopFriendPinchObj, m_playerUnitInfoPos;
	public Collider				m_chatOpenCol;
	public UITweener			m_chatCloseTween;
	public bool					m_TutorialTicker;
	public float				m_timePickUpMajin = 0.2f;		// 長押しで魔人を掴むまでの時間
	public float				m_timePlayerSummonEfc = 0.5f;	// 召喚エフェクトの完了までの時間
	public float				m_DelayEfcChase = 0.2f;			// 追撃エフェクトの間隔
	public float				m_timeMoveNode = 0.2f;			// 自動移動の1マスの時間
	public float				m_coopTimeMoveNode = 0.1f;		// 協力プレイの味方の1マスの時間
	public float				cIsDelayParam = 0.05f;			// 範囲表示の距離ごとの遅れ
	#endregion

	#region ステップ
	public Battle.EMainStep		m_mainStep;
	/// <summary>
	/// Holds the value of whichever step enum belongs to the current main step: IsRush compares it
	/// with EBattleStep values and SummonStepEnd writes an ESummonStep value into it.
	/// </summary>
	private int					m_subStep;
	private int					m_resultStep;
	private EBattleOrder		m_battleOrder;
	private EBattleOrder		m_playerOrder;
	private Battle.EDispMajinInfo	m_dispMajinInfo;
	private EDispMajinInfoType	m_dispMajinInfoType;
	private EWinConditionsType	m_WinConditionsType = EWinConditionsType.eDefeatedOrAnnihilation;
	private int					m_roundNum;
	private int					m_localRoundNum;
	private int					m_PurposeRound;
	#endregion

	#region 戦闘の状態
	/// <summary>
	/// Created with the object so Start can fill in name, rank and HP directly.
	/// </summary>
	private Battle.UserData		m_playerData = new Battle.UserData();
	private Battle.UserData		m_enemyData = new Battle.UserData();
	private BattleController	m_curCtrl;
	private BattleEventManager	m_eventManager = new BattleEventManager();
	private LinkedList<BattleMajin>	m_playerMajins = new LinkedList<BattleMajin>();
	private LinkedList<BattleMajin>	m_enemyMajins = new LinkedList<BattleMajin>();
	private LinkedList<BattleMajin>	m_friendMajins = new LinkedList<BattleMajin>();
	private LinkedList<BattleMajin>	m_pfMajins = new LinkedList<BattleMajin>();
	private LinkedList<BattleMajin>	m_p1Majins = new LinkedList<BattleMajin>(), m_p2Majins = new LinkedList<BattleMajin>(), m_p3Majins = new LinkedList<BattleMajin>(), m_p4Majins = new LinkedList<BattleMajin>();
	private LinkedList<BattleMajin>	m_chaseMajinList = new LinkedList<BattleMajin>();
	private LinkedList<SChaseTargetData>	m_chaseList = new LinkedList<SChaseTargetData>();
	private LinkedListNode<BattleMajin>	m_actListNode, m_chaseListNode;
	private List<BattleWeapons>	m_weapons = new List<BattleWeapons>();
	private List<BattleWeapons>	m_activatedWeapon = new List<BattleWeapons>();
	private List<BattleWeapons>	m_listActWeaponts = new List<BattleWeapons>();
	private BattleWeapons		m_actWeapons;
	private int					m_actWeaponsIdx;
	private List<BattleObjBase>	m_damageMajin = new List<BattleObjBase>();
	private List<BattleObjBase>	m_targetObjList = new List<BattleObjBase>();
	private BattleObjBase		m_targetObj, m_checkObj, m_summonDispObjBase;
	private BattleMajin			m_actMajin, m_tmpMajin, m_PreTouchMajin, m_summonedMajin, m_rushCounterMajin;
	private Battle.MajinData	m_selectMajinSummoned;
	private BattleGridNode		m_startNode, m_selectNode, m_selectNodeSummoned, m_prevTouchNode;
	private LinkedList<BattleGridNode>	m_nodeLinkedList = new LinkedList<BattleGridNode>();
	private LinkedList<BattleGridNode>	m_playerMoveNodeLinkedList = new LinkedList<BattleGridNode>();
	private LinkedList<BattleGridNode>	m_listMoveNodes = new LinkedList<BattleGridNode>();
	private LinkedList<BattleGridNode>	currentMovableGrids = new LinkedList<BattleGridNode>();
	private LinkedListNode<BattleGridNode>	m_srcNode;
	private List<BattleGridNode>	m_nodesForecast = new List<BattleGridNode>();
	private List<GameObject>	m_listArrows = new List<GameObject>(), m_listAttacks = new List<GameObject>(), m_listPursuitEffObj = new List<GameObject>();
	private GameObject			m_objArrow, m_objAttack, m_catchEffectObj, m_rengekiObj, m_turnObj, m_startUpObj;
	private Animation			m_rengekiAnimation, m_startUpAnimation, m_animation;
	private BattleEfcSummon		m_summonEfc;
	private Battle.EDirection	m_prevDir, m_startDirection;
	private List<SupportDemon>	m_SupprotDemonList = new List<SupportDemon>();
	private List<DropItem>		m_dropList = new List<DropItem>();
	private bool[]				m_isTutorialPlay = { true, true, true, true, true };
	private bool[]				m_PlayerList = new bool[BattleGridNode.sc_iFriendMaxNum];
	/// <summary>
	/// One counter per Battle.EGetItemType value, with cNum used as the number of types.
	/// </summary>
	private int[]				m_getItemNumList = new int[(int)Battle.EGetItemType.cNum];
	private int[]				m_playerContScore = new int[GameDefine.cCoopContInBattle];
	private List<string>		m_chatNaviLabel_Log = new List<string>();
	private List<Color>			m_chatNaviColor_Log = new List<Color>();
	private float				m_chatNavi_WaitSec_Now;
	private bool				m_chatWindowOpen;
	private string				m_winConditionText, m_loseConditionText, m_enemySummonerName;
	private int					m_enemyRank, m_enemyMaxHp, m_enemyCharaTexNum, m_enemyCount;
	private int					m_prevRank, m_prevExp, m_supplyHeal, m_gunAming, m_gunAttack, m_gunElement;
	private float				m_coopPlayTime, m_fTimer, m_fTOTimer, m_sonarWait, m_waitMove, m_moveTime, m_moveWaitTime;
	private bool				m_isEnemy, m_battleConf, m_battleCancel, m_coopConf, m_coopTimeStart, m_isCoopRengeki, m_isTurnSkip;
	private bool				m_isFriendMoveEnd, m_isMoveFriend, m_bEnemyOrder, m_isPenalty, m_isConfuseMove, m_isDirectAttacked;
	private bool				m_isWeaponsAttacked, m_isStaging, m_isDispChaseEfc, m_isEnableDatk, m_enableDAtkEnemy, m_playerDAtkEnemy;
	private bool				m_isMove, m_isNodeMove, m_isTouchEvent, m_AppPause, m_isDispHolo, m_isDispSummonSkill, m_sonarInited;
	private bool				m_isSummoned, m_isBattleStartScore, m_bNotStartUpAnimation, m_bWeaponEffected, m_isTalkData;
	private bool				m_NetBattleFinished, m_isGameOver, m_isTimeOver, m_eventEnd, m_isUseSpecialContinue, m_isReqPvPEnd;
	private bool				m_isCoopDataRequest, isCreateWeapon, m_PlayerSkillEtherRecover, m_EnemySkillEtherRecover;
	private List<Weapon>		m_ItemUseWeaponList = new List<Weapon>(), m_BrokenUseWeaponList = new List<Weapon>();
	private List<Demon>			m_ItemUseDemonList = new List<Demon>();
	private List<int>			m_DropDemonList = new List<int>(), m_DropWeaponList = new List<int>();
	private List<int>			m_KilledEnemyDemonList = new List<int>(), m_KilledEnemyWeaponList = new List<int>();
	#endregion

	//! 実行中のバトル
	public static BattleMain GetInst()
	{
		// Returns null before any battle's Awake has run and after the registered battle is
		// destroyed.
		return s_inst;
	}

	public int Round { get { return m_roundNum; } }

	public bool IsCoopRengeki { get { return m_isCoopRengeki; } }

	//! 連撃のステップ中か
	public bool IsRush
	{
		// Inclusive range check on the integer step values, so every EBattleStep declared from
		// eRushStart through eRushEnd counts as rush; outside the eBattle main step it is false
		// even if m_subStep happens to fall in that range.
		get { return m_mainStep == Battle.EMainStep.eBattle && m_subStep >= (int)EBattleStep.eRushStart && m_subStep <= (int)EBattleStep.eRushEnd; }
	}

	public bool NotInput { get; set; }

	void Awake()
	{
		s_inst = this;
		IsPause = false;
	}

	void Start()
	{
		LoadBattleParameter();
		m_eventManager.LoadEventData();
		InitChatMessage();
		m_isTalkData = m_uiMng.LoadTalkData();
		SetBattleRule();
		m_enemyCtrl.m_isReSummon = SetReSummon();
		SetEnemyData();

		m_playerData.m_name = BRARIVELApp.UserData.Name;
		m_playerData.m_rank = BRARIVELApp.UserData.Rank;
		// The chained assignment starts the player at full life: max and current HP both take
		// MaxLife, e.g. 120 and 120.
		m_playerData.m_maxHP = m_playerData.m_curHP = BRARIVELApp.UserData.MaxLife;
		// m_enemySummonerName, m_enemyRank and m_enemyMaxHp are copied only after the setup calls
		// above, so they hold whatever those calls left there.
		m_enemyData.m_name = m_enemySummonerName;
		m_enemyData.m_rank = m_enemyRank;
		m_enemyData.m_maxHP = m_enemyData.m_curHP = m_enemyMaxHp;

		OnInitParam();
		m_gridMng.SetSummonerObj( m_playerSummoner );
		m_gridMng.SetSummonerObj( m_enemySummoner );
		// Fills the remaining-demon labels from both controllers' alive counts; the tutorial's
		// PlayerMajinAdd calls it again after adding a demon.
		SetMajinNum();

		m_uiMng.AddSummonListItem( m_playerCtrl );
		// The handler is identified by this object plus the text of the enum member name, not by a
		// delegate, so that name itself carries the binding to the tap handler.
		m_uiMng.AddClickEventBtnOk( this, EBtnTapDelegate.OnTapBattleConfBtn.ToString() );
		m_uiMng.SetEnemyTexture( m_enemyCharaTexNum );
		m_uiMng.SetPlayerTexture();
		m_uiMng.SetPauseMessage( sc_strTempWinConditionText + m_winConditionText + sc_strTempLoseConditionText + m_loseConditionText );
		if( GameStateManager.isOldType )
		{
			m_uiMng.m_uiOperate.ChangeOldType();
		}
	}

	void OnDestroy()
	{
		if( s_inst == this )
		{
			s_inst = null;
		}
	}

	//! ラウンド数の設定（協力プレイでは自分のコントローラにも持たせる）
	private void SetRoundNum( int num )
	{
		m_roundNum = num;
		m_uiMng.m_uiOperate.m_labRoundNum.text = num.ToString();
		// The round is stored and shown on the round label in every case; in coop it is also
		// copied to this client's own BattleController, and the null checks skip that copy when
		// the Photon data or the controller is not there yet.
		if( GameStateManager.IsCoopPlay && PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetMyBattleController() != null )
		{
			PhotonDataBase.GetInst().GetMyBattleController().m_roundNum = num;
		}
	}

	//! 残り魔人数の表示
	private void SetMajinNum()
	{
		m_uiMng.m_uiOperate.m_labMyNokori.text = m_playerCtrl.GetAliveMajinNum().ToString();
		m_uiMng.m_uiOperate.m_labNokori.text = m_enemyCtrl.GetAliveMajinNum().ToString();
	}

	public BattleMajin[] GetPlayerMajins()
	{
		// ToArray returns a new array, so callers can change it without touching the battle's own
		// linked list; the same holds for GetFriendMajins.
		return m_playerMajins.ToArray();
	}

	public BattleMajin[] GetFriendMajins()
	{
		return m_friendMajins.ToArray();
	}

	#region チュートリアル用
	//! 指定の御神器を自軍に配置する
	public static void PlayerWeaponSummon( int cn, SNodePos pos )
	{
		// The tutorial helpers are static and act through GetInst, so they need a live battle;
		// with no instance registered, the member access on the null result throws
		// NullReferenceException.
		PlayerWeapons weapons = PlayerWeapons.GetPlayerWeaponsByWeaponData( new WeaponData( cn ) );
		// The position is stored on the weapon data as well as passed to AddWeaponObj.
		weapons.Position = pos;
		GetInst().AddWeaponObj( weapons, pos, Battle.ESummonerType.ePlayer );
	}

	//! プレイヤーの召喚を終える
	public static void SummonStepEnd()
	{
		// Writes an ESummonStep value into the shared sub-step, which only reads as the end of
		// summoning while the main step treats m_subStep as a summon step.
		GetInst().m_subStep = (int)ESummonStep.eEndSummoned;
	}

	//! 召喚リストに魔人を追加する
	public static void PlayerMajinAdd( int cn, int level )
	{
		BattleMain main = GetInst();
		Battle.MajinData majinData = new Battle.MajinData();
		majinData.BaseData = Majin.GetMajinDataByDemonData( new DemonData( cn, level ) );
		majinData.InitParam();
		// The demon goes into the controller's data first; the summon list and the remaining-count
		// labels are then refreshed from that controller.
		main.m_playerCtrl.AddMajinData( majinData );
		main.m_uiMng.AddSummonListItem( main.m_playerCtrl );
		main.SetMajinNum();
	}

	//! 指定の魔人を自軍に配置する
	public static void PlayerMajinSummon( int tmpId, SNodePos pos )
	{
		Battle.MajinData majinData = new Battle.MajinData();
		majinData.BaseData = Majin.GetMajinDataByTmp( tmpId );
		majinData.InitParam();
		BattleMajin majin = GetInst().AddMajinObj( majinData, pos, Battle.ESummonerType.ePlayer );
		// AddMajinObj can return null, in which case nothing is marked; otherwise the placed
		// demon's summon is marked finished at once through IsEndSummon.
		if( majin != null )
		{
			majin.IsEndSummon = true;
		}
	}
	#endregion
}
