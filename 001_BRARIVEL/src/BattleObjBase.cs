/*
 * Keeps one battle unit's HP, buffs, combo and chase damage, drops, charge turns and on-screen
 * feedback, shared by the concrete unit types. Most hit paths end in OnSetDamage, which lowers HP,
 * routes a damage label and resets the display timer; Update then blends the HP bars from m_preHp
 * to m_curHp and drains queued rush or chase totals. When every label animation and tally has
 * finished, Update commits the HP, hides effectiveness effects, runs a pending item effect and
 * checks for defeat. Buffs are queued with AddNextBuffData and merged in UpdateNextBuffData, and
 * UpdateBuffData advances them each turn and applies poison. Subclasses fill in the virtual hooks
 * such as CalcDamage, PlayDefeatAnim, GetItemSkillCN, ItemUse and UpdateChargeUI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Start and Update are defined here; concrete units supply the virtual hooks and must set
/// m_objType, m_summoner (through SetSummoner) and the HP values (through SetMaxHP) before taking
/// damage.
/// </summary>
public abstract class BattleObjBase : MonoBehaviour {
	/// <summary>
	/// ダメージラベル
	/// </summary>
	[SerializeField]
	public GameObject	m_damageLabel	= null;

	/// <summary>
	/// ダメージ用スイングオブジェクト
	/// </summary>
	[SerializeField]
	public BattleSwingObj	m_damageSwing	= null;

	/// <summary>
	/// アイコン表示用テクスチャ
	/// </summary>
	[SerializeField]
	public UITexture m_icon	= null;

	[SerializeField]
	public UISprite		m_element		= null;

	/// <summary>
	/// HPバー用スプライト
	/// </summary>
	public UIProgressBar	m_barPlayerHP	= null;

	/// <summary>
	/// In co-op, SetSummoner makes this the live bar for enemy units and always hides its
	/// "Background" child.
	/// </summary>
	public UIProgressBar	m_barEnemyHP	= null;

	/// <summary>
	/// コピーHp
	/// </summary>
	public UIProgressBar	m_barCloneHP	= null;

	/// <summary>
	/// 階層表示用矢印
	/// </summary>
	public BattleArrowDir	m_arrowDirPlayer	= null;
	/// <summary>
	/// SetSummoner copies either this or m_arrowDirPlayer into m_arrowDir, depending on whether the
	/// summoner is an enemy.
	/// </summary>
	public BattleArrowDir	m_arrowDirEnemy		= null;

	/// <summary>
	/// 選択可能な効果のスケーリング
	/// </summary>
	public TweenScale		m_tweenEfcScale		= null;

	/// <summary>
	/// ターゲット表示用マーカー
	/// </summary>
	public GameObject m_prfTarget			= null;
	/// <summary>
	/// SetActiveTarget uses this marker for any summoner other than player or friend; m_prfTarget
	/// is used for those two.
	/// </summary>
	public GameObject m_prfPlayerTarget		= null;//プレイヤーが攻撃できない陣営を指定するターゲット
	/// <summary>
	/// Used only by SetActiveAttackEnable, which shows whether the unit can be attacked instead of
	/// showing a lock-on.
	/// </summary>
	public GameObject m_prfTargetEnable		= null;

	/// <summary>
	/// OnSetDamage and SetRushDamage instantiate the damage prefabs under m_objTargetRoot, scaled
	/// by sc_fDamageEffectScale.
	/// </summary>
	public GameObject m_prtDamageEffect		= null;//ダメージエフェクトのプレハブ
	public GameObject m_prtCriticalDamageEffect = null;//クリティカルダメージエフェクトのプレハブ
	public GameObject m_prtHealEffect		= null;//回復エフェクトのプレハブ

	/// <summary>
	/// ターゲットの親ゲームオブジェクト
	/// </summary>
	public GameObject m_objTargetRoot		= null;

	/// <summary>
	/// ポップアップ表示のアンカー
	/// </summary>
	public Transform m_ancInfoTop			= null;
	public Transform m_ancInfoBottom		= null;

	/// <summary>
	/// ダメージ設定
	/// </summary>
	public BattleDamageSet m_DamageSet		= null;
	/// <summary>
	/// Indexed by the attacker's PlayerIndex in co-op, so it needs an entry for every index that
	/// can attack. IsPlayDamageAnim and AllDamageSetResetCount loop over it, so it must not be
	/// null.
	/// </summary>
	public BattleDamageSet[] m_coopDamageSet = null;

	/// <summary>
	/// OnSetDamage writes to this without a null check whenever the attacker is an enemy, so it
	/// must be assigned on any unit an enemy can hit.
	/// </summary>
	public BattleDamageSet m_enemyDamageSet	= null;

	/// <summary>
	/// Tint applied by SetIconActive(false); m_baseColor is used when active.
	/// </summary>
	public Color m_colorInactiveIcon;

	/// <summary>
	/// Set true by SetActiveTarget(true). Cleared when targets are removed and by
	/// SetActiveAttackEnable(true).
	/// </summary>
	public bool			m_isLockOnMode		= false;

	/// <summary>
	/// ダメージ更新間隔
	/// </summary>
	private static readonly float sc_DamageUpdateTime = 0.2f;   

	/// <summary>
	/// 連撃最大秒数
	/// </summary>
	public static readonly float sc_fRushMaxTime = 5f;         

	/// <summary>
	/// 連撃ダメージ、切り替え演出（秒数）
	/// </summary>
	public static readonly float sc_fRushReleaseDelayTime = 1f;

	/// <summary>
	/// ダメージエフェクトのスケール
	/// </summary>
	public static readonly float sc_fDamageEffectScale = (160 * 2);

	/// <summary>
	/// 浸食率を反映させたダメージの更新間隔
	/// </summary>
	public float m_timeDamaged  = 0.5f;

	/// <summary>
	/// Subclasses set this. Update compares it with eMajin to show effectiveness objects and with
	/// eSummoner to decide whether HP bars hide on defeat.
	/// </summary>
	protected Battle.EObjectType m_objType;

	#region ドロップ情報

	/// <summary>
	/// ドロップテーブル
	/// </summary>
	protected DropTable m_dropTable			= new DropTable();

	/// <summary>
	/// ドロップアイテム
	/// </summary>
	protected DropItem	m_dropItem			= null;

	#endregion

	/// <summary>
	/// 属性補正をつける時のパラメータ
	/// </summary>
	protected int		m_effType			= 1;

	/// <summary>
	/// チャージ攻撃のパラメータ
	/// </summary>
	// 攻撃したらチャージをリセットするか
	protected bool		m_isUseChargeAttack = false;
	// 現在チャージしているターン数
	protected int		m_chargeTurn		= 0;
	// 最大チャージ数（デフォルトは10）
	[SerializeField] protected int m_chargeMaxTurn = 10;
	// チャージ攻撃の威力計算で利用する値
	[SerializeField] protected float	m_chargeAttackRate = 100.0f;
	
	// チャージUI
	public UISprite m_chargeGaugeSprite = null;
	/// <summary>
	/// SetSummoner picks one entry by player index (slot 0 outside co-op) into m_chargeGaugeSprite.
	/// </summary>
	[SerializeField] public UISprite[] m_chargeGaugeSpriteList = null;
	/// <summary>
	/// Despite the name, this is a single sprite; SetSummoner uses it as the charge gauge for enemy
	/// units.
	/// </summary>
	[SerializeField] public UISprite m_enemyChargeGaugeSpriteList = null;
	/// <summary>
	/// m_chargeMaxAnimation is not touched here; UpdateChargeUI overrides may use it.
	/// </summary>
	public TweenAlpha m_chargeMaxAnimation = null;

	// 最大チャージ時のエフェクト
	[SerializeField] public GameObject	m_prfChargeEffect = null;

	// クリティカルアニメーション用のオブジェクト
	[SerializeField]
	public GameObject m_criticalDamageAnimObj = null;

	// CHARGE x/y ラベル
	public GameObject m_chargeTextObj = null;
	/// <summary>
	/// AddChargeTurn turns this off and on to replay its animation when the maximum is reached;
	/// m_chargeTextObj is replayed the same way on other turns.
	/// </summary>
	public GameObject m_chargeMaxTextObj = null;
	//=========================================================================
	// 連撃用の変数
	//=========================================================================

	/// <summary>
	/// プレイヤーのインデックス
	/// ダメージを配下につけたときにこのダメージは誰のキルなのかを判定
	/// </summary>
	[SerializeField]
	private int							m_playerIndex;

	/// <summary>
	/// Running total shown by both the rush and the chase tally. EndRush and EndChase reset it to
	/// zero.
	/// </summary>
	private int							m_totalDamage			= 0;		//トータルダメージ
	/// <summary>
	/// Collects deltaTime; each time it reaches sc_DamageUpdateTime (0.2 s), one queued hit is
	/// added to the total and the timer restarts.
	/// </summary>
	private float						m_damageUpdateTime		= 0;		//ダメージ更新タイム
	/// <summary>
	/// Active buffs, debuffs and status ailments. BuffStatus, GetBadState and IsAction read this
	/// list.
	/// </summary>
	protected List<BuffData> m_buffDataList = new List<BuffData>();
	/// <summary>
	/// Buffs waiting to be merged by UpdateNextBuffData, which also spawns their effect icons.
	/// </summary>
	protected List<BuffData> m_nextAddBuffDataList = new List<BuffData>();
	/// <summary>
	/// Counts down from sc_fRushMaxTime. While it is above zero, SetRushDamage continues the
	/// current combo instead of starting a new one.
	/// </summary>
	protected float						m_fRushTime				= 0f;		//連撃の最大秒数
	public GameObject					m_rushGaugeObject		= null;		//連撃ゲージ
	public UILabel						m_rushComboCountLabel	= null;		//連撃回数用ラベル
	public UISlider						m_rushComboTimerSlider	= null;		//連撃タイマー用スライダー
	public UILabel						m_rushComboTimeLabel	= null;		//連撃タイムラベル
	public GameObject					m_rushTotalDamageObject = null;		//連撃トータルダメージオブジェクト
	public UILabel						m_rushTotalDamageLabel	= null;		//連撃トータルダメージ用ラベル
	/// <summary>
	/// Shown on the combo label before being increased, so the first hit of a window shows 1.
	/// </summary>
	private int							m_comboCount			= 0;		//小技の攻撃回数
	/// <summary>
	/// While true, Update does not count the rush gauge down; ComboCountStop and ComboCountStart
	/// toggle it.
	/// </summary>
	private bool						m_isCountStop			= false;	//連撃用：Btl_Operateの物理攻撃演出が終わってから連撃部分を開始する
	/// <summary>
	/// Set by RushDown. In co-op, Update then keeps the display phase alive through
	/// TotalDamageUpdate until m_rushDamageList is empty.
	/// </summary>
	private bool						m_isRushDamageStart		= false;	//連撃開始フラグ
	/// <summary>
	/// Collects the damage of each attributed rush hit in the current window; RushDown and EndRush
	/// clear it.
	/// </summary>
	protected List<int>					m_rushDamageTempList	= new List<int>();//すべての攻撃のダメージを記憶しておく
	/// <summary>
	/// Rush damages in hit order. RushDown applies them and TotalDamageUpdate later consumes them
	/// from the front, so RushDown must run first.
	/// </summary>
	protected List<int>					m_rushDamageList		= new List<int>();//連撃ダメージリスト
	/// <summary>
	/// Parallel to m_rushDamageList, same index: the attacker of each hit, or null when none was
	/// given.
	/// </summary>
	protected List<BattleObjBase>		m_rushDamageMajin		= new List<BattleObjBase>();   
	/// <summary>
	/// Attackers within the current rush window. It is reset when a new window opens, and
	/// GetRushMajinList exposes it only while the window is open.
	/// </summary>
	protected List<BattleMajin>			m_rushMajinList			= new List<BattleMajin>();   
	/// <summary>
	/// Attackers across the whole rush, used for the kill log. Only EndRush clears it.
	/// </summary>
	protected List<BattleMajin>			m_rushAttackedMajinList	= new List<BattleMajin>();   

	//=========================================================================
	// ここまで連撃用の変数
	//=========================================================================

	//=========================================================================
	// アイテム用変数
	//=========================================================================
	//ドロップアイテムのプレハブ
	[SerializeField]
	public GameObject					m_dropItemPrefabs		= null;
	//ドロップアイテムのインスタンス
	protected GameObject				m_dropItemObj			= null;
	//ドロップアイテムのエフェクト機能
	[SerializeField]
	protected BattleItemDropFxMng		m_ItemDropFxMng			= null;

	/// <summary>
	/// Once true, the item-skill checks in SetDamage, UpdateNextBuffData and CheckDamageSkillEffect
	/// are skipped, so an item skill fires at most once until reset.
	/// </summary>
	private bool						m_isItemUsed			= false;		//アイテム使用フラグ

	//ダメージ終了時にアイテム効果を発動するか
	private bool						m_isDispItemEff			= true;

	//=========================================================================
	// ここまでアイテム用変数
	//=========================================================================

	//=========================================================================
	// 追撃用変数
	//=========================================================================
	public GameObject					m_prfChaseTarget		= null;		//追撃ターゲットプレハブ
	/// <summary>
	/// Current chase marker instance. ChaseTargetEnable rebuilds it, and SetActiveTarget and
	/// SetActiveAttackEnable destroy it.
	/// </summary>
	public GameObject					m_objChaseTarget		= null;		//追撃ターゲット
	/// <summary>
	/// ChaseTargetEnable reads indices 0 to 2 of the player and enemy lists, so each needs three
	/// entries.
	/// </summary>
	public GameObject[]					m_prfPlayerChaseTargetList	= null;		//追撃ターゲットプレハブ
	public GameObject[]					m_prfEnemyChaseTargetList	= null;		//追撃ターゲットプレハブ
	/// <summary>
	/// Set when an item skill fired on a status-ailment trigger. Update waits until the skill icon
	/// is gone, runs DamagedHadItemEffect once, then clears this flag.
	/// </summary>
	public bool							m_isCC;
	/// <summary>
	/// Parallel to m_chaseDamageList: the attacker of each chase hit, or null.
	/// </summary>
	protected List<BattleObjBase>		m_chaseDamageMajin		= new List<BattleObjBase>();	//追撃したオブジェクト
	protected List<int>					m_chaseDamageList		= new List<int>();				//追撃ダメージリスト
	//=========================================================================
	// ここまで追撃変数
	//=========================================================================

	/// <summary>
	/// 召喚者
	/// </summary>
	protected Battle.ESummonerType	m_summoner;

	public bool	m_dbgDamage			= false;
	public bool	m_dbgHeal			= false;
	public bool	m_dbgActive			= false;
	public bool	m_dbgTarget			= false;
	public bool	m_dbgCharge			= false;

	/// <summary>
	/// 選択可能かどうか
	/// </summary>
	protected bool						m_isEnableEfc		= false;

	//バフエフェクト
	public GameObject	m_prfDebuffEffect	= null;
	/// <summary>
	/// m_effectObj holds the newest buff effect. IsEndBuffEffect reports completion once that
	/// object is destroyed and compares equal to null.
	/// </summary>
	public GameObject	m_prfBuffEffect		= null;
	private GameObject m_effectObj		= null;
	public UITweenReset m_buffTextTween		= null;


	//サマナースキルエフェクト
	public GameObject					m_prfSkillIcon		= null;
	public GameObject					m_prfItemSkillIcon	= null;
	/// <summary>
	/// Last icon spawned by any icon helper. IsPlaySkillAnim stays true while it exists.
	/// </summary>
	private GameObject					m_skillIconObj		= null;

	//追撃トータルダメージのプレハブ
	public GameObject			m_prfChaseTotalDamage	= null;
	/// <summary>
	/// Created by ChaseDown under m_rootTotalDamage and destroyed by EndChase.
	/// TotalChaseDamageUpdate ends the chase immediately when this is null.
	/// </summary>
	protected GameObject		m_chaseTotalDamage		= null;
	protected UILabel			m_chaseTotalDamageLabel	= null;
	public GameObject			m_rootTotalDamage		= null;

	/// <summary>
	/// 攻撃のパラメータ
	/// </summary>
	protected Attack	m_attackData		= null;
	/// <summary>
	/// Read by the GetPower variants, so a subclass must set m_attackData before power is computed.
	/// </summary>
	public Attack AttackData
	{ get{return m_attackData;} }

	/// <summary>
	/// 方向
	/// </summary>
	protected Battle.EDirection	m_objDir;
	/// <summary>
	/// Setting the direction also points the attack arrow, when one was chosen by SetSummoner.
	/// </summary>
	public Battle.EDirection Direction
	{ get{return m_objDir;} set{ m_objDir = value;
			if( m_arrowDir != null )
			{
				m_arrowDir.SetCurDirection( m_objDir );
			}
		} }

	/// <summary>
	/// Icon element. SetDamageElements shows the attacker's value on strong hits and this unit's
	/// own value on weak ones.
	/// </summary>
	public GameDefine.EFiveElements DefendElement { get; set; }

	/// <summary>
	/// Passed to GameDefine.GetElementBonus as attacker or defender. Start fills in a 7-slot array
	/// when none was set.
	/// </summary>
	public int[] ElementsList { get; set; }

	/// <summary>
	/// Authoritative hit points, clamped to 0..m_maxHP by OnSetDamage and OnSetHeal. m_curHp copies
	/// it as the target value for the bar animation.
	/// </summary>
	public int HP { get; set; }

	public int GetCloneHP( )
	{
		return m_cloneHp;
	}

	public bool IsItemDrop
	{ get{return (m_dropItem != null);} }

	/// <summary>
	/// マスのポジション
	/// </summary>
	protected SNodePos m_nodePos;
	/// <summary>
	/// Grid cell. SkillEffectInRange offsets skill ranges from it, and RushDown sends it with each
	/// damage RPC.
	/// </summary>
	public SNodePos NodePos
	{ get {return m_nodePos;} set{ m_nodePos = value; } }

	/// <summary>
	/// ダメージアニメーション
	/// </summary>
	protected TweenAlpha	m_damageTween		= null;
	/// <summary>
	/// Display progress from 0 to 1. Each new hit or heal resets it to 0 so the bar animates again
	/// from m_preHp.
	/// </summary>
	protected float			m_damageDispTime	= 0.0f;

	/// <summary>
	/// 攻撃方向矢印
	/// </summary>
	protected BattleArrowDir	m_arrowDir		= null;

	protected bool						m_enableElements	= false;

	/// <summary>
	/// ターゲットオブジェクト
	/// </summary>
	protected BattlePartTarget	m_objTarget			= null;
	/// <summary>
	/// Remembered by SetIconActive so that Start can reapply the tint.
	/// </summary>
	protected bool				m_isActiveIcon = true;

	/// <summary>
	/// アイコンの初期カラー
	/// </summary>
	protected Color				m_baseColor			= Color.white;

	/// <summary>
	/// 現在HPバー
	/// </summary>
	protected UIProgressBar		m_barExecHP			= null;
	/// <summary>
	/// True while a damage or heal display is running. Update clears it only when no label
	/// animation, rush tally or chase tally remains.
	/// </summary>
	protected bool				m_isDamaged			= false;

	//行動終了時、表記開始時のHPをゲット
	protected int	m_preHp				= 0;
	/// <summary>
	/// Clone-bar value at the start of the display. It is committed from m_cloneHp when a co-op
	/// display ends.
	/// </summary>
	protected int	m_preCloneHp		= 0;

	/// <summary>
	/// 守護獣の現在HP
	/// </summary>
	protected int	m_curHp;

	/// <summary>
	/// 守護獣の最大HP
	/// </summary>
	protected int	m_maxHP;

	/// <summary>
	/// コピーWPのHP
	/// </summary>
	protected int	m_cloneHp;

	//スキル
	public		List<SkillBase> m_skillList			= new List<SkillBase> ();

	//武器効果
	protected	List <WeaponEffectData> m_weaponEffectList = new List<WeaponEffectData> ();

	//非表示にするフラグ
	protected bool	m_bHide				= false;

	/// <summary>
	/// 守護獣のアクションロックフラグ
	/// </summary>
	protected bool	m_isActionLock		= false;

	//アイコンの初期サイズ
	protected Vector3 m_iconDefaultSize;

	//有効度
	public GameObject[]					m_EffectiveObj			= null;
	/// <summary>
	/// Index into m_EffectiveObj. SetDamageElements chooses it from the element bonus, and OnPoison
	/// forces eNone.
	/// </summary>
	private GameDefine.EEffectiveType	m_EffectiveType;

	//有効度のスクリプト
	public GameObject					m_AdvanceScript			= null;

	//有効度のエフェクト
	public GameObject					m_RedAdvanceEff			= null;
	/// <summary>
	/// Start replaces both advance effects with their enemy variants on enemy units, so later code
	/// uses m_RedAdvanceEff and m_BuleAdvanceEff without checking the side.
	/// </summary>
	public GameObject					m_BuleAdvanceEff		= null;
	public GameObject					m_EnemyRedAdvanceEff	= null;
	public GameObject					m_EnemyBuleAdvanceEff	= null;

	//有効度表示用の属性
	public UISprite						m_ElementEff			= null;
	public UISprite						m_DamageElement			= null;
	public UISprite						m_chaseCriticalTweenObj	= null;


#region ダメージエレメント

	//有効度表示用の属性
	public GameObject					m_PrfElement			= null;
	//有効度表示用の属性の親
	public GameObject					m_DamageElementObjParrent	= null;
	//有効度表示用の属性の実体
	private GameObject					m_DamageElementObj		= null;

#endregion

	/// <summary>
	/// Set by OnSetDamage on a miss, so Update does not light any effectiveness object for that
	/// display.
	/// </summary>
	private	bool				m_isAvoid				= false;
	/// <summary>
	/// True from ChaseDown until EndChase. It makes Update drain the chase tally and makes a second
	/// ChaseDown do nothing.
	/// </summary>
	private	bool				m_isChaseDamageStart	= false;
	/// <summary>
	/// True while the ExecDropAnim coroutine is still spawning boxes.
	/// </summary>
	protected bool				m_isPlayItemDropAnim	= false;
	/// <summary>演出系や行動待機のフラグ</summary>
	protected	bool			m_isChaseCritical			= false;

	public	int	EffType { get{return m_effType;} }

#region アイテム用プロパティ

	/// <summary>
	/// アイテム使用フラグ
	/// </summary>
	public bool IsItemUsed
	{ get{return m_isItemUsed;} set{ m_isItemUsed = value; } }
	/// <summary>
	/// eRevive or eCCCancel wait here until DamagedHadItemEffect consumes them and sets the value
	/// back to eNone.
	/// </summary>
	public GameDefine.EItemEffectType ItemEffect { get; set; }
	/// <summary>
	/// For a revive, this holds the absolute HP to restore, already scaled by SetRevive.
	/// </summary>
	public float ItemEffectValue { get; set; }
	public int ItemEffectNum{ get; set; }

#endregion


	/// <summary>
	/// HPの異なるユーザーの区別しているインデックス
	/// </summary>
	public int PlayerIndex
	{
		// In co-op this selects the m_coopDamageSet entry, the charge gauge sprite and the
		// kill-credit owner of hits from this unit.
		set
		{
			m_playerIndex = value;
		}
		get
		{
			return m_playerIndex;
		}
	}

	public Battle.EObjectType ObjectType {get{return m_objType;}}

	public Battle.ESummonerType Summoner
	{ get {return m_summoner;} }

	public bool IsEnableEfc
	{ get {return m_isEnableEfc;} }

	/// <summary>
	/// 行動ロック
	/// </summary>
	public bool IsActionLock
	{ get{return m_isActionLock;} set{ m_isActionLock = value; } }


	//--------------------------------------------------------
	// 有効度の属性補正用
	//--------------------------------------------------------
	public GameDefine.EEffectiveType EffectiveType
	{ get{ return m_EffectiveType; } set{ m_EffectiveType = value; } }

	/// <summary>
	/// 開始関数
	/// </summary>
	void Start () 
	{
		// m_icon must be assigned. SetSelectEnable(false) restores this scale after the selection
		// tween.
		m_iconDefaultSize = m_icon.transform.localScale;

		SetIconActive( m_isActiveIcon );
		// Only fills in a default when nothing was assigned before Start, so values set earlier
		// are kept.
		if (ElementsList == null)
		{
			ElementsList = new int[7];
		}

		//属性初期化
		m_EffectiveType = GameDefine.EEffectiveType.eNormal;



		//有効度の枚数によってエフェクトを分ける
		if(m_summoner == Battle.ESummonerType.eEnemy){
			// Done once at start, so m_summoner must already be set by then for the enemy variants
			// to apply.
			m_BuleAdvanceEff = m_EnemyBuleAdvanceEff;
			m_RedAdvanceEff = m_EnemyRedAdvanceEff;
		}
	}
	/// <summary>
	/// 更新関数
	/// </summary>
	protected virtual void Update()
	{
		//ダメージ更新
		if( m_isDamaged )
		{
			// Progress advances at 1/m_timeDamaged per second. With 0.5 s and a 1/60 s frame, it
			// gains about 0.033 per frame and reaches 1 after 0.5 s.
			m_damageDispTime += Time.deltaTime / m_timeDamaged;

			// Only majin that were actually hit show effectiveness. The object at the current type
			// index is shown and all others are hidden.
			if(m_isAvoid == false && m_objType == Battle.EObjectType.eMajin){
				if(m_EffectiveObj.Length> (int)m_EffectiveType && m_EffectiveObj[(int)m_EffectiveType] != null){
					for (int b = 0; b < m_EffectiveObj.Length;b++ ) {
						if (m_EffectiveObj [b] == null) {
							continue;
						}
						if (b != (int)m_EffectiveType) {
							m_EffectiveObj[b].SetActive( false);
						} else {
							m_EffectiveObj[(int)m_EffectiveType].SetActive( true);
						}
					}
				}else{
					// When the current type has no slot or a null entry, every object in
					// m_EffectiveObj is hidden.
					foreach (var effTarget in m_EffectiveObj) {
						effTarget.SetActive (false);
					}
				}
			}

			// Once progress passes 1, it is clamped there, and the phase stays open only while
			// some damage label is still animating.
			if(m_damageDispTime > 1.0f)
			{
				m_damageDispTime = 1.0f;
				m_isDamaged = IsPlayDamageAnim();
			}

			if( m_barExecHP )
			{
				// Linear blend from the old value to the new one. For example, preHp 100, curHp 60
				// and progress 0.25 give 90, and the bar shows 90/m_maxHP.
				float curHp = (m_curHp * m_damageDispTime) + (m_preHp * (1 - m_damageDispTime));
				m_barExecHP.value = curHp / m_maxHP;

				if(GameStateManager.IsCoopPlay)
				{
				
					// The clone bar never shows more than the real HP.
					if(m_cloneHp > m_curHp){
						m_cloneHp = m_curHp;
					}
				
					float cloneHp = (m_cloneHp * m_damageDispTime) + (m_preCloneHp * (1 - m_damageDispTime));
					if(m_barCloneHP != null)
					{
						m_barCloneHP.value = cloneHp / m_maxHP;
					}
				}
			}

			// Because of the short-circuit ||, TotalDamageUpdate only runs on frames where the
			// labels have already finished. The rush tally therefore starts after the hit labels,
			// and its result keeps the phase open.
			if(GameStateManager.IsCoopPlay)
			{
				//連撃の物理ダメージを表示
				if(m_isRushDamageStart){
					//行動が終わってなければそのまま進める
					m_isDamaged = m_isDamaged || TotalDamageUpdate();
				}
			}

			//追撃のダメージ設定
			if(m_isChaseDamageStart){
				// Same ordering as the rush tally. A running chase also suppresses the
				// end-of-damage item effect for this phase.
				m_isDamaged = m_isDamaged || TotalChaseDamageUpdate();
				m_isDispItemEff = false;
			}

			//ダメージアニメーション終了
			if( !m_isDamaged )
			{
				// The display has finished, so the blended value becomes the new starting point
				// for the next hit.
				m_preHp = m_curHp;

				//有効度にかかわるエフェクトを削除 各ゲームオブジェクトではなくマジンだけ
				if(m_objType == Battle.EObjectType.eMajin){
					if(m_EffectiveObj.Length> (int)m_EffectiveType && m_EffectiveObj[(int)m_EffectiveType] != null){
						{
							m_EffectiveObj[(int)m_EffectiveType].SetActive(false);
						}

					}
					m_RedAdvanceEff.SetActive(false);
					m_BuleAdvanceEff.SetActive(false);
					m_AdvanceScript.SetActive(false);
					m_DamageElement.gameObject.SetActive(false);
					Destroy (m_DamageElementObj);
				}


				if(GameStateManager.IsCoopPlay){
					m_preCloneHp = m_cloneHp;
				}


				if(GameStateManager.IsPvP)
				{
					// In PvP the chase attacker that SetDamage used for element display is cleared
					// once the display ends.
					BattleMain.GetInst().m_enemyCtrl.ChaseMajin = null;
				}

				//ダメージスイング終了
				m_damageSwing.Stop();

				// Destroy on a null reference does nothing in Unity, so this also runs when no
				// tween was created.
				Destroy( m_damageTween );
				m_damageTween = null;

				//ダメージラベルリセット
				AllDamageSetResetCount();

				// Skipped for a phase that ran a chase tally; the flag is then set back so the
				// next phase runs it.
				if (m_isDispItemEff) {
					//ダメージ時に発動するアイテム効果
					DamagedHadItemEffect ();
				}
				m_isDispItemEff = true;

				//死亡チェックは全ダメージ処理後にする
				if( IsDefeated() && !m_isActionLock)
				{
					//異常状態ビビり変更用
					PlayDefeatAnim();

					// Summoner units keep their HP bar visible after defeat.
					if( m_barExecHP && m_objType != Battle.EObjectType.eSummoner )
					{
						m_barExecHP.gameObject.SetActive(false);
						if(m_barCloneHP != null)
							m_barCloneHP.gameObject.SetActive(false);

					}
				}
			}
		}

		// The rush gauge counts down even outside a damage display. When it reaches 0 the gauge
		// hides, and the next rush hit opens a new combo.
		if ((m_rushGaugeObject != null) && !m_isCountStop)
		{
			//	連撃ゲージ
			m_fRushTime -= Time.deltaTime;
			if (m_fRushTime <= 0)								//連撃終了
			{
				m_rushGaugeObject.SetActive(false);
			}
			else												//連撃ゲージパーセント表示
			{
				// For example, 3.2 s left gives a slider of 3.2/5 = 0.64 and a label of 4, because
				// the label rounds up.
				m_rushComboTimerSlider.value = m_fRushTime / sc_fRushMaxTime;
				m_rushComboTimeLabel.text = string.Empty + Mathf.CeilToInt( m_fRushTime );
			}
		}

		// Runs the item effect that a status-ailment trigger queued, but only after the skill icon
		// from UpdateNextBuffData has been destroyed.
		if(m_isCC && IsPlaySkillAnim() == false){
			DamagedHadItemEffect ();
			m_isCC = false;
		}
	}
	/// <summary>
	/// 攻撃がヒットした時の相手のコールバック
	/// </summary>
	/// <param name="damage"></param>
	public virtual void SetDamage( int damage, BattleObjBase atkObjBase = null, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit )
	{
		//ダメージを受けていたかを判別
		bool isAlreadyDamaged = HP > 0;

		if( atkObjBase != null)
		{
			// Attacked path: the damage is scaled by the element bonus, and on a critical also by
			// the attacker's charge rate. For example, 100 with a 1.5 bonus gives 150, and the int
			// cast in the call truncates any fraction.
			float buffaredDamage = damage;

			buffaredDamage *= GameDefine.GetElementBonus( atkObjBase.ElementsList, this.ElementsList );
			if( hitState == GameDefine.EHitState.eCriticalHit )
			{
				buffaredDamage *= atkObjBase.GetChargeRate();
			}

			// Kill credit and label routing come from the attacker. damageIndex -1 means a single
			// hit rather than a numbered rush or chase hit.
			OnSetDamage( (int)buffaredDamage, atkObjBase.PlayerIndex, (atkObjBase.Summoner == Battle.ESummonerType.eEnemy), -1, atkObjBase.EffType, atkObjBase.ObjectType, hitState);

			//ダメージをだけでのチェック
			if( isAlreadyDamaged )
			{
				if (this.HP <= 0)
				{
					isAlreadyDamaged = true;
				}
				else
				{
					isAlreadyDamaged = false;
				}
			}

			//攻撃がヒットした場合
			if (hitState != GameDefine.EHitState.eMiss) {
				if (!GameStateManager.IsPvP) {
					SetDamageElements (atkObjBase);
				} else {

					// In PvP, a chase attacker stored on the enemy controller takes the place of
					// the direct attacker for the element display.
					if (BattleMain.GetInst ().m_enemyCtrl.ChaseMajin == null) {
						SetDamageElements (atkObjBase);
					} else {
						SetDamageElements (BattleMain.GetInst ().m_enemyCtrl.ChaseMajin);
					}
				}
				//ダメージ時
				SkillEffect( SkillBase.eTrigger.eDamage, atkObjBase );
				if( isAlreadyDamaged )
				{
					//スキル死亡時	発動する
					SkillEffect( SkillBase.eTrigger.eDead, atkObjBase );
				}
				//死んでなければアイテムを使用しているか確認
				if(!IsItemUsed && GetItemSkillCN() > 0)
				{
					// The item skill fires only on eDead or eDamage triggers and only when
					// IsActivate accepts this attacker. IsItemUsed is set first because the
					// skill's own effect reads it.
					SkillBase itemSkill = BRARIVELApp.SKillManager.GetNumToItemSkill( GetItemSkillCN() );
					//攻撃者のスキルを取得して発動条件を満たしていればisItemUsedをtrueにしてスキル発動
					if( itemSkill != null ){
						if(itemSkill.m_trigger == SkillBase.eTrigger.eDead || itemSkill.m_trigger == SkillBase.eTrigger.eDamage){
							if( itemSkill.IsActivate(this, atkObjBase ) )
							{
								//スキル攻撃で使うのでisItemUsedをtrueにしておく必要がある
								IsItemUsed = true;
								itemSkill.m_myObjBase = this;
								itemSkill.SkillEffect( atkObjBase, true );

								ItemUse ();
							}
						}
					}
				}
			}
		}
		else
		{
			// Without an attacker, the damage is applied unscaled, with no player index and the
			// default effect type.
			float buffaredDamage = damage;
			OnSetDamage((int)buffaredDamage, -1, false, -1, 1, Battle.EObjectType.eSummoner, GameDefine.EHitState.eNormalHit);

			//ダメージをだけでのチェック
			if( isAlreadyDamaged )
			{
				if( this.HP <= 0 )
				{
					isAlreadyDamaged = true;
				}
				else
				{
					isAlreadyDamaged = false;
				}
			}

			// Without an attacker, skills and items are triggered only for the co-op enemy support
			// hit state.
			if(hitState == GameDefine.EHitState.eCoopEnemySupport){
				//ダメージ時
				SkillEffect( SkillBase.eTrigger.eDamage, atkObjBase );
				if( isAlreadyDamaged )
				{
					//スキル死亡時	発動する
					SkillEffect( SkillBase.eTrigger.eDead, atkObjBase );
				}

				//死んでなければアイテムを使用しているか確認
				if(!IsItemUsed && GetItemSkillCN() > 0)
				{
					SkillBase itemSkill = BRARIVELApp.SKillManager.GetNumToItemSkill( GetItemSkillCN() );
					//攻撃者のスキルを取得して発動条件を満たしていればisItemUsedをtrueにしてスキル発動
					if( itemSkill != null && itemSkill.IsActivate(this, atkObjBase ) ){
						//スキル攻撃で使うのでisItemUsedをtrueにしておく必要がある
						IsItemUsed = true;
						itemSkill.m_myObjBase = this;
						itemSkill.SkillEffect( atkObjBase, true );

						ItemUse ();
					}
				}
			}
		}
	}

	/// <summary>
	/// 固定ダメージを受けました
	/// </summary>
	/// <param name="damage">Damage.</param>
	public virtual void SetTrueDamage( int damage, BattleObjBase atkObjBase = null )
	{
		// Fixed damage: no element bonus, no critical multiplier, and no skill or item triggers.
		// It is still labelled by the attacker's side and index.
		if( atkObjBase != null )
		{
			OnSetDamage(damage, atkObjBase.PlayerIndex, (atkObjBase.Summoner == Battle.ESummonerType.eEnemy), -1, atkObjBase.EffType, atkObjBase.ObjectType, GameDefine.EHitState.eNormalHit);
		}
		else
		{
			OnSetDamage(damage, -1, false, -1, 1, Battle.EObjectType.eSummoner, GameDefine.EHitState.eNormalHit);
		}
	}

	/// <summary>
	/// 回復を受けました
	/// </summary>
	/// <param name="heal"></param>
	public virtual void SetHeal( int heal )
	{
		OnSetHeal( heal );
	}
	public virtual void SetHeal( float per )
	{
		// Fraction of maximum HP, truncated. For example, 0.3 of 1000 heals 300.
		int iHeal = (int)(m_maxHP * per);
		OnSetHeal( iHeal );
	}

	/// <summary>
	/// アイテムのよる回復
	/// </summary>
	/// <param name="heal"></param>
	public virtual void SetItemHeal( int heal, int ItemNum = 0 )
	{
		OnSetItemHeal( heal, ItemNum );
	}
		
	/// <summary>
	/// 守護獣破壊
	/// </summary>
	public virtual void DestroyBattleObject()
	{
		// Drops HP to 0 without a damage label, then opens a display phase so that Update runs the
		// defeat check.
		HP = 0;
		m_curHp = HP;
		if( this.m_damageSwing != null )
		{
			this.m_damageSwing.Play(0.05f);
		}
		m_isDamaged = true;
		m_damageDispTime = 0.0f;
	}

	/// <summary>
	/// ダメージ処理
	/// </summary>
	/// <param name="damage"></param>
	/// <param name="playerIndex"></param>
	/// <returns></returns>
	public void OnSetDamage(int damage
		, int playerIndex = -1
		, bool isEnemy = false
		, int damageIndex = -1
		, int efftype = 1
		, Battle.EObjectType atkObjType = Battle.EObjectType.eSummoner
		, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit
	)
	{
		//ダメージを受けていたかを判別
		bool isAlreadyDamaged = HP > 0;

		// HP is subtracted before the hit state is looked at. A miss differs only in swing, sleep
		// removal and effects, and GetPower returns 0 for eMiss.
		HP -= damage;
		if( HP < 0 )
		{
			HP = 0;
		}
		m_curHp = HP;

		//回避するとダメージが入らないので、シェイクで回避！みたいにする

		if(hitState != GameDefine.EHitState.eMiss){
			if(this.m_damageSwing != null)
			{
				this.m_damageSwing.Play(0.05f);
			}
			//CC解除は攻撃されたときに解除
			RemoveBadState(BuffData.eCCKind.eSleep);
			m_isAvoid = false;
		}else{
			m_isAvoid = true;

		}

		//特殊マップの場合、死亡したオブジェクトを記憶しておく
		if( isAlreadyDamaged && HP <= 0 )
		{
			if( GameStateManager.IsSpecialMission == true )
			{
				BattleMain.GetInst().SetKilledObject(this);
			}
		}

		//ダメージを受け始め
		m_isDamaged = true;

		// Labels go to the enemy set for enemy attackers, to the attacker's own co-op set when
		// there is a player index, and otherwise to the default set.
		if (isEnemy) {
			m_enemyDamageSet.SetDamageLabel (damage, hitState,damageIndex);
		} else {
			if ( GameStateManager.IsCoopPlay && playerIndex >= 0) {
				m_coopDamageSet [playerIndex].SetDamageLabel (damage, hitState,damageIndex);
			}else{
				m_DamageSet.SetDamageLabel (damage, hitState,damageIndex);
			}
		}
		m_damageDispTime = 0.0f;

		//ダメージエフェクトの表示
		if (hitState != GameDefine.EHitState.eMiss) {
			GameObject effectObj = (GameObject)Instantiate (m_prtDamageEffect);
			effectObj.transform.parent = m_objTargetRoot.transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localScale = Vector3.one * sc_fDamageEffectScale;

			if (hitState == GameDefine.EHitState.eCriticalHit) {
				GameObject effectObj2 = (GameObject)Instantiate (m_prtCriticalDamageEffect);
				effectObj2.transform.parent = m_objTargetRoot.transform;
				effectObj2.transform.localPosition = Vector3.zero;
				effectObj2.transform.localScale = Vector3.one * sc_fDamageEffectScale;

				//クリティカルアニメーション
				if (m_criticalDamageAnimObj != null) {
					m_criticalDamageAnimObj.SetActive (true);

					TweenAlpha tweenAlpha = m_criticalDamageAnimObj.GetComponent<TweenAlpha> ();
					if (tweenAlpha != null) {
						// PlayForward and then ResetToBeginning restarts the tween from its first
						// frame even if it is still playing from an earlier critical.
						tweenAlpha.PlayForward ();
						tweenAlpha.ResetToBeginning ();
					}

					// スケーリングアニメーション
					TweenScale tweenScale = m_criticalDamageAnimObj.GetComponent<TweenScale> ();
					if (tweenScale != null) {
						tweenScale.PlayForward ();
						tweenScale.ResetToBeginning ();
					}
				}
			}
			
			var hiteff = effectObj.GetComponent<Battle2DHitEff> ();
			if (hiteff != null) {
				// The hit effect is told whether the attacker was a weapon object.
				hiteff.SetEffType (efftype, (Battle.EObjectType.eWeapon == atkObjType));
			}

		}

	}

	/// <summary>
	/// 効果によって即倒されます
	/// </summary>
	public void ForceDefeat( )
	{
		// Defeats the unit without a damage label. It also removes the unit from the grid and
		// hides its target root at once, instead of waiting for the defeat animation.
		HP = 0;
		m_curHp = HP;
		m_isDamaged = true;
		m_damageDispTime = 0.0f;

		BattleMain.GetInst().m_gridMng.RemoveObject(this);
		m_objTargetRoot.SetActive(false);
	}

	/// <summary>
	/// 回復処理
	/// </summary>
	/// <param name="heal"></param>
	public void OnSetHeal(int heal ,int efftype=0)
	{
		// Heals are capped at m_maxHP. The clone HP is set to the healed value too, so both bars
		// animate up together.
		HP += heal;
		if( HP > m_maxHP )
		{
			HP = m_maxHP;
		}
		m_cloneHp = m_curHp = HP;

		//ダメージを受け始め
		m_isDamaged = true;
		m_damageDispTime = 0.0f;

		if (m_prfSkillIcon!=null) {
			m_skillIconObj = (GameObject)Instantiate( m_prfSkillIcon );
			m_skillIconObj.transform.parent = gameObject.transform;
			m_skillIconObj.transform.localPosition = Vector3.zero;
			m_skillIconObj.transform.localScale = Vector3.one;
			// Shows a fixed skill icon id with the heal amount. An efftype of 0 means no arrow
			// icon is added.
			m_skillIconObj.GetComponent<BattleSkillIcon>().SetSkillIcon ((int)11);
			m_skillIconObj.GetComponent<BattleSkillIcon>().SetLabel (heal);
			if (efftype != 0)
				m_skillIconObj.GetComponent<BattleSkillIcon>().SetArrorwIcon (efftype);
		}
	}

	/// <summary>
	/// アイテムの処理
	/// </summary>
	/// <param name="heal"></param>
	public virtual void OnSetItemHeal( int heal, int SkillNum )
	{
		HP += heal;
		if( HP > m_maxHP )
		{
			HP = m_maxHP;
		}
		// Same clamping as OnSetHeal, but the icon comes from the item prefab and shows the item
		// number.
		m_cloneHp = m_curHp = HP;

		//ダメージを受け始め
		m_isDamaged = true;
		m_damageDispTime = 0.0f;

		if (m_prfItemSkillIcon!=null) {
			m_skillIconObj = (GameObject)Instantiate( m_prfItemSkillIcon );
			m_skillIconObj.transform.parent = gameObject.transform;
			m_skillIconObj.transform.localPosition = Vector3.zero;
			m_skillIconObj.transform.localScale = Vector3.one;
			m_skillIconObj.GetComponent<BattleItemSkillIcon>().SetItemSkillIcon ( SkillNum);
			m_skillIconObj.GetComponent<BattleItemSkillIcon>().SetLabel (heal);
		}
	}

	/// <summary>
	/// スキルアイコンの生成
	/// </summary>
	/// <param name="SkillID"></param>
	/// <param name="Count"></param>
	public void SetSkillIconObj(int SkillID ,int Count=0)
	{

		if (m_prfSkillIcon!=null) {
			m_skillIconObj = (GameObject)Instantiate( m_prfSkillIcon );
			m_skillIconObj.transform.parent = gameObject.transform;
			m_skillIconObj.transform.localPosition = Vector3.zero;
			m_skillIconObj.transform.localScale = Vector3.one;
			m_skillIconObj.GetComponent<BattleSkillIcon>().SetSkillIcon ( SkillID);
			// A count of 0 leaves the label unset, so only the icon appears.
			if(Count != 0)
				m_skillIconObj.GetComponent<BattleSkillIcon>().SetLabel (Count);
		}
	}

	/// <summary>
	/// 倒されているか
	/// </summary>
	/// <returns></returns>
	public bool IsDefeated()
	{
		//回復時は倒されているフラグを解除する
		if (HP <= 0 && !(ItemEffect == GameDefine.EItemEffectType.eRevive)) {
			// A pending revive keeps the unit counted as alive at 0 HP. SetRevive relies on this
			// until DamagedHadItemEffect applies the heal.
			return true;
		}
		return false;
	}

	/// <summary>
	/// 攻撃時の音声再生
	/// 継承先でオーバーライドされます
	/// </summary>
	/// <param name="delay"></param>
	public virtual void PlayAttackSE( float delay = 0 )
	{
	}

	/// <summary>
	/// ダメージアニメーション中か
	/// </summary>
	/// <returns></returns>
	public bool IsDamaged()
	{
		return m_isDamaged;
	}

	public bool isChaseEnd(){
		// Counts as finished when no chase is running or its total display was already destroyed.
		if(m_isChaseDamageStart == false || m_chaseTotalDamage == null){
			return true;
		}
		return false;
	}

	/// <summary>
	/// 選択可能を可能にする
	/// </summary>
	public virtual void SetSelectEnable( bool moveEnable )
	{
		// Turning selection off also resets the icon scale, because the tween may have stopped at
		// any point.
		m_isEnableEfc = moveEnable;

		if( m_tweenEfcScale != null )
		{
			m_tweenEfcScale.enabled = moveEnable;
		}
		if( !moveEnable && m_icon != null )
		{
			m_icon.gameObject.transform.localScale = m_iconDefaultSize;
		}
	}

	/// <summary>
	/// 撃破演出を再生する
	/// </summary>
	public virtual void PlayDefeatAnim()
	{
	}
	/// <summary>
	/// 撃破演出中か確認
	/// </summary>
	public virtual bool IsPlayDefeatAnim()
	{
		return false;
	}

	/// <summary>
	/// スキルアイコンがあるか
	/// </summary>
	public virtual bool IsPlaySkillAnim(){

		// True for as long as the last spawned skill or item icon still exists.
		if(m_skillIconObj != null){
			return true;
		}
		return false;
	}

	/// <summary>
	/// ドロップ演出を再生する
	/// </summary>
	public virtual void PlayDropAnim()
	{
	}

	/// <summary>
	/// ドロップ演出が終了したか
	/// </summary>
	public virtual bool IsPlayDropAnim()
	{
		return false;
	}
		
	/// <summary>
	/// 召喚者情報設定
	/// </summary>
	/// <param name="summoner">召喚者</param>
	public void SetSummoner( Battle.ESummonerType summoner )
	{
		// Must be called before the unit is damaged, because it chooses m_barExecHP, which Update
		// and UpdateHpBar write to.
		this.m_summoner = summoner;

		//coopなら各自のHPバーを有効化
		if(GameStateManager.IsCoopPlay)
		{
			// In co-op, players use the player bar and enemies the enemy bar. Outside co-op,
			// enemies use the clone bar as their main bar.
			m_barExecHP = (summoner != Battle.ESummonerType.eEnemy) ? m_barPlayerHP : m_barEnemyHP;

			//敵HPバーの枠組みは非表示
			m_barEnemyHP.transform.FindChild( "Background" ).gameObject.SetActive(false);
		}
		else
		{
			m_barExecHP = (summoner != Battle.ESummonerType.eEnemy) ? m_barPlayerHP : m_barCloneHP;
		}

		//HPバー初期化
		if( m_barExecHP )
		{
			m_barExecHP.gameObject.SetActive(true);
			m_barExecHP.value = 1.0f;
			// Co-op enemies also show the clone bar, which SetRushDamage lowers ahead of the real
			// HP.
			if(GameStateManager.IsCoopPlay && m_barCloneHP && summoner == Battle.ESummonerType.eEnemy)
			{
				m_barCloneHP.gameObject.SetActive(true);
				m_barCloneHP.value = 1.0f;
			}
		}

		//攻撃方向矢印設定
		m_arrowDir = (summoner != Battle.ESummonerType.eEnemy) ? m_arrowDirPlayer : m_arrowDirEnemy;

		//召喚者ごとの固有設定
		switch( summoner )
		{
		case Battle.ESummonerType.ePlayer:
			//プレイヤーの場合

			//coopならインデックスでアイコン変更
			if(GameStateManager.IsCoopPlay)
			{
				int index = PhotonDataBase.GetInst().GetMyListIndex();

				if (m_arrowDir != null && index > -1)
				{
					for (int i = 0; i < m_arrowDir.gameObject.transform.childCount; ++i)
					{
						// Each arrow child gets the sprite base name with the index as two digits,
						// so index 3 gives suffix "03".
						m_arrowDir.gameObject.transform.GetChild(i).GetComponent<UISprite>().spriteName = "icon_base_top_" + index.ToString( "D2" );
						if(m_chargeGaugeSpriteList.Length > 0)
						{
							// The charge gauge is selected inside the child loop, so it is only
							// set when the arrow has at least one child. The index must be within
							// the sprite list.
							m_chargeGaugeSprite = m_chargeGaugeSpriteList[index];
						}
					}
				}
			}
			else
			{
				//coopでない場合
				if(m_chargeGaugeSpriteList.Length > 0)
				{
					// Outside co-op, players always use the first gauge sprite.
					m_chargeGaugeSprite = m_chargeGaugeSpriteList[0];
				}
			}
			break;
		case Battle.ESummonerType.eEnemy:
			//エネミーの場合
			if(m_enemyChargeGaugeSpriteList != null)
			{
				m_chargeGaugeSprite = m_enemyChargeGaugeSpriteList;
			}
			break;

		case Battle.ESummonerType.eFriend:
			if (m_arrowDir != null) {
				for (int i = 0; i < m_arrowDir.gameObject.transform.childCount; ++i) {
					// Friends use their PlayerIndex for both the arrow sprite and the gauge slot.
					m_arrowDir.gameObject.transform.GetChild (i).GetComponent<UISprite> ().spriteName = "icon_base_top_" + PlayerIndex.ToString ("D2");
					if(m_chargeGaugeSpriteList.Length > 0)
					{
						m_chargeGaugeSprite = m_chargeGaugeSpriteList[PlayerIndex];
					}
				}
			}
			break;
		default:
			break;
		}

		// The chosen arrow and gauge are activated only after all per-summoner choices are made.
		if(m_arrowDir)
		{
			m_arrowDir.gameObject.SetActive(true);
		}

		if(m_chargeGaugeSprite != null)
		{
			m_chargeGaugeSprite.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 最大Hp設定する
	/// </summary>
	/// <param name="maxHp"></param>
	public void SetMaxHP(int maxHp)
	{
		//-HPを保険で設定しておきます
		HP = maxHp;

		//-WPのHPを設定する
		m_cloneHp = m_maxHP = m_curHp = m_preCloneHp = m_preHp = maxHp;
	}

	/// <summary>
	/// バー更新
	/// </summary>
	public void UpdateHpBar()
	{
		// Sets the bars at once with no blending. The float cast avoids integer division, for
		// example 45/60 giving 0.
		m_barExecHP.value =  HP / (float)m_maxHP;

		//各人HPの更新
		if (m_barCloneHP != null) {
			m_barCloneHP.value = HP / (float)m_maxHP;
		}
	}

	/// <summary>
	/// オブジェクトのアイコンが表示
	/// </summary>
	public void SetIconActive(bool isActive)
	{
		m_isActiveIcon = isActive;
		if( m_icon != null )
		{
			// Tints the icon with m_baseColor when active and with m_colorInactiveIcon when
			// inactive.
			m_icon.color = isActive ? m_baseColor : m_colorInactiveIcon;
		}
	}

	/// <summary>
	/// ターゲット設定
	/// </summary>
	public void SetActiveTarget( bool isActive )
	{
		// Hiding removes both the lock-on marker and any chase marker, and leaves lock-on mode.
		if( isActive == false )
		{
			//ターゲットオブジェクトがあるなら削除
			if( m_objTarget != null )
			{
				Destroy( m_objTarget.gameObject );
				m_objTarget = null;
			}
			m_isLockOnMode = false;

			//追撃のターゲットがあるなら削除
			if( m_objChaseTarget != null )
			{
				Destroy( m_objChaseTarget.gameObject );
				m_objChaseTarget = null;
			}
		}
		else
		{
			//ターゲットがなければ生成する
			if( m_objTarget == null )
			{
				GameObject prfTarget = null;
				// Player and friend units get m_prfTarget; any other summoner gets
				// m_prfPlayerTarget.
				if (Summoner == Battle.ESummonerType.ePlayer || Summoner == Battle.ESummonerType.eFriend)
				{
					prfTarget = m_prfTarget;
				}
				else
				{
					prfTarget = m_prfPlayerTarget;
				}
				GameObject objInst = (GameObject)Instantiate( prfTarget );
				objInst.transform.parent = m_objTargetRoot.transform;
				objInst.transform.localPosition = Vector3.zero;
				objInst.transform.localScale = Vector3.one;

				// The marker is reused on later calls; only PlayViewTarget runs again.
				m_objTarget = objInst.GetComponent<BattlePartTarget>();
			}
			m_isLockOnMode = true;
			m_objTarget.PlayViewTarget( isActive );
		}
	}
	/// <summary>
	/// 攻撃可否ターゲット設定
	/// </summary>
	public void SetActiveAttackEnable( bool isActive )
	{
		if( isActive == false )
		{
			if( m_objTarget != null )
			{
				Destroy( m_objTarget.gameObject );
				m_objTarget = null;
				// Lock-on mode is cleared here only when a marker existed.
				m_isLockOnMode = false;
			}

			//追撃のターゲットがあるなら削除
			if( m_objChaseTarget != null )
			{
				Destroy( m_objChaseTarget.gameObject );
				m_objChaseTarget = null;
			}
		}
		else
		{
			//ターゲットがなければ生成する
			if( m_objTarget == null )
			{
				GameObject prfTarget = m_prfTargetEnable;
				GameObject objInst = (GameObject)Instantiate( prfTarget );
				objInst.transform.parent = m_objTargetRoot.transform;
				objInst.transform.localPosition = Vector3.zero;
				objInst.transform.localScale = Vector3.one;

				m_objTarget = objInst.GetComponent<BattlePartTarget>();
			}
			// The attack-enable marker never counts as lock-on, even if it replaced a lock-on
			// call's marker.
			m_isLockOnMode = false;
			m_objTarget.PlayViewAttackEnable( isActive );
		}
	}

	/// <summary>
	/// ターゲット決定演出
	/// </summary>
	public void PlayDecisionTarget()
	{
		if( m_objTarget != null )
		{
			m_objTarget.PlayDecisonAnim();
		}
	}
	/// <summary>
	/// ターゲット決定演出が終了したか
	/// </summary>
	public bool IsEndDecisionAnim()
	{
		//ターゲット決定演出
		bool isEndTargetDecision = true;
		// Reports finished when there is no marker to animate.
		if( m_objTarget != null )
		{
			isEndTargetDecision = m_objTarget.IsEndDecisionAnim();
		}

		return isEndTargetDecision;
	}

	/// <summary>
	/// Builds the combined buff status on each read. For each stat the strongest buff wins by
	/// maximum, and each debuff applies the lowest value, so several buffs of the same
	/// kind do not add up. Both results are then added to the base status.
	/// </summary>
	public BuffStatus BuffStatus
	{
		get
		{
			//バフ、デバフの取得
			BuffStatus buffStatus = new BuffStatus();
			BuffStatus debuffStatus = new BuffStatus();
			BuffStatus totalStatus = new BuffStatus();
			// Only totalStatus gets BaseInit. The buff and debuff accumulators start from the
			// constructor's values, which act as the floor for Max and the ceiling for Min.
			totalStatus.BaseInit();
			//バフのステータスを作成
			for( int i = 0; i < m_buffDataList.Count; i++ )
			{
				if( m_buffDataList[i].m_buffKind == BuffData.eBuffKind.eBuff )
				{
					buffStatus.m_fAttackBonus = Mathf.Max(buffStatus.m_fAttackBonus ,m_buffDataList[i].m_buffStatus.m_fAttackBonus) ;
					buffStatus.m_fDefendBonus = Mathf.Max(buffStatus.m_fDefendBonus ,m_buffDataList[i].m_buffStatus.m_fDefendBonus);
					buffStatus.m_fSpeedBonus = Mathf.Max(buffStatus.m_fSpeedBonus ,m_buffDataList[i].m_buffStatus.m_fSpeedBonus);
					buffStatus.m_fImmunityBonus= Mathf.Max(buffStatus.m_fImmunityBonus ,m_buffDataList[i].m_buffStatus.m_fImmunityBonus);
					buffStatus.m_fAimBonus = Mathf.Max(buffStatus.m_fAimBonus ,m_buffDataList[i].m_buffStatus.m_fAimBonus);

				}
				else
				{
					debuffStatus.m_fAttackBonus = Mathf.Min(debuffStatus.m_fAttackBonus ,m_buffDataList[i].m_buffStatus.m_fAttackBonus) ;
					debuffStatus.m_fDefendBonus = Mathf.Min(debuffStatus.m_fDefendBonus  ,m_buffDataList[i].m_buffStatus.m_fDefendBonus);
					debuffStatus.m_fSpeedBonus = Mathf.Min(debuffStatus.m_fSpeedBonus ,m_buffDataList[i].m_buffStatus.m_fSpeedBonus);
					debuffStatus.m_fImmunityBonus= Mathf.Min(debuffStatus.m_fImmunityBonus ,m_buffDataList[i].m_buffStatus.m_fImmunityBonus);
					debuffStatus.m_fAimBonus = Mathf.Min(debuffStatus.m_fAimBonus ,m_buffDataList[i].m_buffStatus.m_fAimBonus);
				}
			}
			//バフ、デバフのステータスを反映
			totalStatus += buffStatus;
			totalStatus += debuffStatus;
			return totalStatus;

		}
	}
	/// <summary>
	/// バフのデータを入れます
	/// </summary>
	/// <param name="data"></param>
	public void AddNextBuffData(BuffData data)
	{
		// Queued buffs only take effect, and only show their icons, when UpdateNextBuffData runs.
		m_nextAddBuffDataList.Add (data);
	}
	/// <summary>
	/// バフのデータを入れます
	/// </summary>
	/// <param name="data"></param>
	public void AddBuffData(BuffData data)
	{
		// Adds the buff directly, with no effect or overwrite check, unlike the queued path.
		m_buffDataList.Add( data );
	}
	/// <summary>
	/// バフのデータを取得する
	/// </summary>
	/// <returns></returns>
	public List<BuffData> GetBuffDataList()
	{
		// Returns the live list, so callers such as DamagedHadItemEffect change the buff state
		// directly.
		return m_buffDataList;
	}
	public List<BuffData> GetNextAddBuffDataList()
	{
		return m_nextAddBuffDataList;
	}
	/// <summary>
	/// バフの更新（予約）
	/// </summary>
	public void UpdateNextBuffData()
	{
		//次に足されるバフがなければ終了
		if( m_nextAddBuffDataList.Count <= 0 )
		{
			return;
		}

		// Without the debuff prefab, the queue is kept as is and nothing is merged.
		if( m_prfDebuffEffect == null )
		{
			return;
		}

		// Working copy, so entries can be dropped from the merge while the original queue is
		// enumerated.
		List<BuffData> Buffdata = new List<BuffData>();
		Buffdata.AddRange( m_nextAddBuffDataList);
		List<int> removeBuffindex = new List<int>();

		//recheton用変数
		int index = 0;
		bool b_recheReckPer = true;
		bool b_floCrimePer = false;

		foreach( BuffData buff in m_nextAddBuffDataList )
		{
			GameObject prfEffect = (buff.m_buffKind == BuffData.eBuffKind.eBuff) ? m_prfBuffEffect : m_prfDebuffEffect;

			//エフェクトの作成
			m_effectObj = (GameObject)Instantiate( prfEffect );
			m_effectObj.transform.parent = m_objTargetRoot.transform;
			m_effectObj.transform.localPosition = Vector3.zero;
			// The effect is scaled up by sc_fDamageEffectScale (320), and the icon is scaled by
			// 1/320, so the icon ends up at its own size on screen.
			m_effectObj.transform.localScale = Vector3.one * sc_fDamageEffectScale;

			//アイコンからテクスチャを取得してテクスチャ表示
			m_skillIconObj = (GameObject)Instantiate( m_prfSkillIcon );
			m_skillIconObj.transform.parent = m_effectObj.transform;
			m_skillIconObj.transform.localPosition = Vector3.zero;
			m_skillIconObj.transform.localScale = Vector3.one / sc_fDamageEffectScale;


			//リチェイトペルセクエリアだった場合状態異常の中でチェック
			if(buff.m_id == 10){
				index = 0;
				b_floCrimePer = true;
				//デバフを検査
				foreach(BuffData BuffCheck in m_buffDataList)
				{
					//状態異常なら飛ばす
					if(BuffCheck.m_id != 10){
						// Positions are counted for skipped entries too, so removeBuffindex holds
						// real indices into m_buffDataList.
						index ++;
						continue;
					}
					else{
						//入れようとしている状態異常が発動条件を満たしていない場合active状態に関係なく上書きしない（レヴィと殉国中はぽぽんってないので実際発動しない）
						if(!BuffCheck.GetEstablish(buff)){
							// b_recheReckPer is not reset per queued buff. A false here carries on
							// until a later overwrite check sets it true again.
							b_recheReckPer = false;
						}

						//先に重複している状態異常が発動条件を満たしているかを確認してからactiveが上書き条件を満たしているか確認
						if(BuffCheck.GetOverWrite(buff))
						{
							//上書き可能なので上書き
							b_recheReckPer = true;

							//もし状態異常の種類が同じだったら時間を直して
							if(buff.m_ccKind == BuffCheck.m_ccKind){

								//時間制回復状態異常ならば、残りターンにプラス扱いにする
								if( buff.TimeRecoveryBuff() == true )
								{
									// Time-recovering ailments add the new duration to the
									// existing one. For example, 2 turns left plus 3 new gives 5,
									// and the new entry is dropped from the merge.
									int _time = BuffCheck.GetTime() + buff.GetTime();
									BuffCheck.SetTime(_time);
								}

								//buffを消す
								Buffdata.Remove(buff);
							}
							//状態異常の中で上書き可能なものが複数あるなら消さないといけないので、データ配列対象を保存
							else if(!removeBuffindex.Contains(index))
							{
								// A different ailment kind that may overwrite the existing one:
								// the old entry is marked for removal, and the new one is added
								// below.
								removeBuffindex.Add(index);
							}
						}
						index++;
					}
				}

				if(b_recheReckPer){
					//状態異常の画像作成
					m_skillIconObj.GetComponent<BattleSkillIcon>().SetCCIcon(( int )buff.m_ccKind);
				}
			}else{
				m_skillIconObj.GetComponent<BattleSkillIcon>().SetSkillIcon ((int)buff.m_id);
				m_skillIconObj.GetComponent<BattleSkillIcon>().SetArrorwIcon(buff.m_buffKind,( int )buff.m_effType);
			}
		}
		//実際行動時リストから消すかどうか判断して消す
		removeBuffindex.Sort((a, b) => b - a);
		foreach(int i in removeBuffindex)
		{
			m_buffDataList.RemoveAt(i);
		}

		//ここで次に入れる分を加算
		m_buffDataList.AddRange( Buffdata );

		// The queue is emptied only after merging. Buffs added from here on wait for the next
		// call.
		m_nextAddBuffDataList.Clear();
		if( b_floCrimePer ){

			// After an id-10 merge, status-ailment skills fire. A matching item skill is also
			// used, and m_isCC makes Update run the item effect later.
			SkillEffect(SkillBase.eTrigger.eCC);

			if(!IsItemUsed && GetItemSkillCN() > 0)
			{
				SkillBase itemSkill = BRARIVELApp.SKillManager.GetNumToItemSkill( GetItemSkillCN() );
				if( itemSkill != null ){

					if(itemSkill.m_trigger == SkillBase.eTrigger.eCC)
					{
						//スキルの発動条件を満たしていればisItemUsedをtrueにしてスキル発動
						if( itemSkill.IsActivate(this, null ) ){
							IsItemUsed = true;
							itemSkill.m_myObjBase = this;

							itemSkill.SkillEffect( this, true );

							ItemUse ();

							m_isCC = true;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// バフのエフェクトを開始する
	/// </summary>
	public void SetBuffEffect(bool isBuff , int id)
	{

		GameObject prfEffect = (isBuff == true) ? m_prfBuffEffect : m_prfDebuffEffect;
		//エフェクトの作成
		m_effectObj = (GameObject)Instantiate( prfEffect );
		m_effectObj.transform.parent = m_objTargetRoot.transform;
		m_effectObj.transform.localPosition = Vector3.zero;
		m_effectObj.transform.localScale = Vector3.one * sc_fDamageEffectScale;

		//アイコンからテクスチャを取得してテクスチャ表示
		m_skillIconObj = (GameObject)Instantiate( m_prfSkillIcon );
		m_skillIconObj.transform.parent = m_effectObj.transform;
		m_skillIconObj.transform.localPosition = Vector3.zero;
		m_skillIconObj.transform.localScale = Vector3.one / sc_fDamageEffectScale;
		// The icon id is offset by one from the given id.
		m_skillIconObj.GetComponent<BattleSkillIcon>().SetSkillIcon( id + 1 );
	}
	/// <summary>
	/// バフのエフェクトが終了したか検査
	/// </summary>
	/// <returns></returns>
	public bool IsEndBuffEffect()
	{
		bool isComp = true;
		if( m_effectObj != null )
		{
			isComp = false;
		}
		return isComp;

	}
	/// <summary>
	/// バフのデータをクリアします
	/// </summary>
	public void ClearBuffData(  )
	{
		m_buffDataList.Clear();
	}
	public void ClearBuffData( BuffData.eBuffKind kind )
	{
		// The index only moves forward when an entry is kept, because RemoveAt shifts the next
		// entry into the current slot.
		for( int i = 0; i < m_buffDataList.Count; )
		{
			if( m_buffDataList[i].m_buffKind == kind )
			{
				m_buffDataList.RemoveAt( i );
			}
			else
			{
				i++;
			}
		}
	}
	public BuffData GetRandBuffData( BuffData.eBuffKind kind )
	{
		List<BuffData> TempList = new List<BuffData> ();

		for (int i = 0; i < m_buffDataList.Count; i++){
			if (m_buffDataList [i].m_buffKind == kind) {
				TempList.Add (m_buffDataList [i]);
			}
		}

		// Random.Range with ints excludes the upper bound. When no entry of that kind exists,
		// TempList is empty and indexing it throws, so callers must check first.
		int num = UnityEngine.Random.Range (0, TempList.Count);

		return TempList [num];
	}

	/// <summary>
	/// バフのデータ存在確認
	/// </summary>
	/// <returns></returns>
	public bool IsBuffEnable( int id )
	{
		for( int i = 0; i < m_buffDataList.Count; i++ )
		{
			if( m_buffDataList[i].m_id == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 状態異常の有無
	/// </summary>
	/// <param name="CCKind">その種類のstatureの有無</param>
	/// <returns></returns>
	public bool GetBadState( BuffData.eCCKind CCKind )
	{
		foreach( BuffData buffData in m_buffDataList ){
			// Only entries of kind eCC count as status ailments. Ordinary buffs that share a
			// m_ccKind value are ignored.
			if (buffData.m_buffKind != BuffData.eBuffKind.eCC) {
				continue;
			}
			if( buffData.m_ccKind == CCKind )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 妨害状態異常による攻撃力補正。
	/// </summary>
	/// <returns>The bad state damage up.</returns>
	/// <param name="power">Power.</param>
	public int GetBadStateDamageUp( int power )
	{
		int iPower = power;
		float fUpedPower = 0;

		if(GetBadState( BuffData.eCCKind.eSleep ))
		{
			// Bonuses compound in order. Power 100 with a sleep correction of 0.5 becomes 150, and
			// a paralyze correction of 0.2 then adds 30, giving 180.
			fUpedPower = iPower * GetDamegeCorrect( BuffData.eCCKind.eSleep );
			iPower += (int)fUpedPower;
		}
		if( GetBadState( BuffData.eCCKind.eParalyze ) )
		{
			fUpedPower = iPower * GetDamegeCorrect( BuffData.eCCKind.eParalyze );
			iPower += (int)fUpedPower;
		}

		return iPower;
	}

	//妨害状態異常による攻撃力補正。
	public float GetDamegeCorrect( BuffData.eCCKind CCKind )
	{
		foreach( BuffData buffData in m_buffDataList ){
			if (buffData.m_buffKind != BuffData.eBuffKind.eCC) {
				continue;
			}
			if( buffData.m_ccKind == CCKind )
			{
				// Uses the first matching ailment. Returning 0 when none is found leaves the power
				// unchanged.
				return buffData.GetDamegeCorrect();
			}
		}
		return 0;
	}

	/// <summary>
	/// 特定の状態異常の消去
	/// </summary>
	/// <param name="id">この状態異常idを持つものを消去</param>
	public void RemoveBadState( BuffData.eCCKind id )
	{
		for( int i = 0; i < m_buffDataList.Count; i++ )
		{
			// Removes only the first entry with that ailment kind, whatever its buff kind.
			if( m_buffDataList[i].m_ccKind == id )
			{
				m_buffDataList.RemoveAt(i);
				break;
			}
		}
	}
	/// <summary>
	/// 特定のバフ・デバフの消去
	/// </summary>
	/// <param name="id">この状態異常idを持つものを消去</param>
	public bool RemoveBuff( int id )
	{
		for( int i = 0; i < m_buffDataList.Count; i++ )
		{
			if( m_buffDataList[i].m_id == id )
			{
				m_buffDataList.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// バフのターンを進める
	/// </summary>
	public void UpdateBuffData()
	{
		// Finished buffs are collected and removed after the loop, because a List cannot be
		// changed while foreach enumerates it.
		List<BuffData> deleteBuffs = new List<BuffData>();

		foreach( BuffData buffData in m_buffDataList )
		{
			buffData.Update();
			if( buffData.EndCheck() )
			{
				//終了処理
				buffData.EndUpdate();
				if( deleteBuffs.Contains( buffData ) == false )
				{
					deleteBuffs.Add( buffData );
				}
			}
			else
			{
				//ターンが終わらなかった（継続中）
				OnPoison( buffData );
			}
		}

		foreach( BuffData deleteBuff in deleteBuffs )
		{
			m_buffDataList.Remove( deleteBuff );
		}
	}

	private void OnPoison( BuffData Buff )
	{
		if( Buff.m_ccKind != BuffData.eCCKind.ePoison )
		{
			return;
		}

		// Poison damage is based on max HP. Forcing eNone keeps a leftover effectiveness object
		// from showing during the tick.
		int iPoisonDamege = Buff.GetPoisonDamege( m_maxHP );
		m_EffectiveType = GameDefine.EEffectiveType.eNone;
		m_isDamaged = true;

		//受けたダメージを表示、毒ダメージ例外
		m_DamageSet.SetDamageLabel( iPoisonDamege, GameDefine.EHitState.eNormalHit);

		HP -= iPoisonDamege;
		m_cloneHp = m_curHp = HP;

		//毒で死亡をチェック
		BattleMajin majin = this as BattleMajin;
		if (majin != null) {

			// For majin, the battle data gets the new HP and is marked defeated unless a revive is
			// pending; BattleMain then checks for defeat.
			majin.BtlData.CurHP = HP;

			if (HP <= 0 && ItemEffect != GameDefine.EItemEffectType.eRevive){
				majin.BtlData.Defeated = true;
			}

			//毒状態異常で敵が倒れた時の処理。
			BattleMain.GetInst ().CheckDefeatObj (this);
		}
	}

	/// <summary>
	/// 連撃のダメージ
	/// </summary>
	/// <param name="damage"></param>
	public void SetRushDamage(int damage, BattleMajin regMajin = null, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit)
	{
		// Rush hits are handled only in co-op. Co-op enemies build a combo here; other co-op units
		// take normal damage below.
		if( GameStateManager.IsCoopPlay )
		{
			//協力プレイの場合、敵だけ連撃を表現する
			if(Summoner == Battle.ESummonerType.eEnemy)
			{
				// An expired window opens a new combo at count 1 and clears the per-window lists.
				// The cumulative attacker list is kept.
				if(m_fRushTime <= 0)
				{
					m_comboCount = 1;
					m_rushDamageTempList.Clear();	//ダメージリスト初期化
					m_rushMajinList.Clear();
				}
				m_rushComboCountLabel.text = string.Empty + m_comboCount;
				m_rushGaugeObject.SetActive(true);
				// Each hit refreshes the window to the full sc_fRushMaxTime (5 s).
				m_fRushTime = sc_fRushMaxTime;

				//-ダメージを修正する
				damage = CalcDamage(damage);
				if( regMajin != null )
				{
					damage = (int)(damage * GameDefine.GetElementBonus( regMajin.ElementsList, this.ElementsList ) );
					if( hitState == GameDefine.EHitState.eCriticalHit )
					{
						damage = (int)(damage * regMajin.GetChargeRate() );
					}
				}

				//プレイヤー、敵個別に連撃処理
				if(regMajin != null)
				{
					//プレイヤー側
					if(regMajin.Summoner != Battle.ESummonerType.eEnemy )
					{
						m_coopDamageSet[ regMajin.PlayerIndex ].SetDamageLabel( damage, GameDefine.EHitState.eNormalHit);

					}
					//敵側
					else
					{
						m_enemyDamageSet.SetDamageLabel( damage, GameDefine.EHitState.eNormalHit);
					}

					m_rushDamageMajin.Add(regMajin);
				}
				//FMや雪男など
				else
				{
					m_DamageSet.SetDamageLabel( damage, GameDefine.EHitState.eNormalHit);
					// A null attacker is still recorded, so m_rushDamageMajin stays index-aligned
					// with m_rushDamageList.
					m_rushDamageMajin.Add(null);
				}

				m_rushDamageList.Add(damage);

				if(this.m_damageSwing != null)
				{
					this.m_damageSwing.Play(0.05f);
				}

				//物理ダメージはコピー側で受けるので、ダメージの属性効果はシールドに張る


				//ダメージを受け始め
				m_isDamaged = true;
				m_damageDispTime = 0.0f;

				// Only the clone HP drops now; real HP falls when RushDown applies the queued
				// list. For example, clone 800 minus 120 is 680 of 1000, shown as 0.68.
				m_cloneHp -= damage;
				// Assumes m_barCloneHP is assigned on co-op enemies.
				m_barCloneHP.value = (float)m_cloneHp / (float)this.m_maxHP;

				SetDamageElements(regMajin);

				//ダメージエフェクトの表示
				GameObject effectObj = (GameObject)Instantiate(m_prtDamageEffect);
				effectObj.transform.parent = m_objTargetRoot.transform;
				effectObj.transform.localPosition = Vector3.zero;
				effectObj.transform.localScale= Vector3.one * sc_fDamageEffectScale;

				if (hitState == GameDefine.EHitState.eCriticalHit) {
					GameObject effectObj2 = (GameObject)Instantiate(m_prtCriticalDamageEffect);
					effectObj2.transform.parent = m_objTargetRoot.transform;
					effectObj2.transform.localPosition = Vector3.zero;
					effectObj2.transform.localScale= Vector3.one * sc_fDamageEffectScale;

					//クリティカルアニメーション
					if (m_criticalDamageAnimObj != null) {
						m_criticalDamageAnimObj.SetActive (true);
							
						if (m_criticalDamageAnimObj != null) {
							m_criticalDamageAnimObj.SetActive (true);
							// アルファアニメーション
							TweenAlpha tweenAlpha = m_criticalDamageAnimObj.GetComponent<TweenAlpha> ();
							if (tweenAlpha != null) {
								tweenAlpha.PlayForward ();
								tweenAlpha.ResetToBeginning ();
							}

							// スケーリングアニメーション
							TweenScale tweenScale = m_criticalDamageAnimObj.GetComponent<TweenScale> ();
							if (tweenScale != null) {
								tweenScale.PlayForward ();
								tweenScale.ResetToBeginning ();
							}
						}
					}
				}

				// Only attributed hits extend the combo count and the attacker lists.
				if (regMajin != null) {
					m_rushDamageTempList.Add (damage);
					m_rushMajinList.Add (regMajin);
					m_rushAttackedMajinList.Add (regMajin);

					m_comboCount++;

					//キルログ記入
					if(	PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader )
					{
						int attackedCount = m_rushAttackedMajinList.Count;

						if(attackedCount > 1 )
						{
							int firstPlayer = m_rushAttackedMajinList[0].PlayerIndex;
							int lastPlayer = m_rushAttackedMajinList[attackedCount-1].PlayerIndex;

							if(firstPlayer >= 0 && lastPlayer >= 0 && firstPlayer != lastPlayer)
							{

								string[] names = PhotonDataBase.GetInst().GetPlayerNameList();

								PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel_SameSpot", PhotonTargets.All, lastPlayer, 10, string.Empty + names[lastPlayer] + "隊" );
							}
						}
					}
				}
			}
			else
			{
				// Non-enemy units in co-op take the damage as a normal hit, so the hit state
				// passed in is not used.
				this.SetDamage(damage, regMajin, GameDefine.EHitState.eNormalHit);
			}
		}
	}

	/// <summary>
	/// 連撃で殺したMajinが誰なのかを取得する
	/// </summary>
	/// <returns></returns>
	public List<BattleMajin> GetRushMajinList()
	{
		// Returns null once the rush window has expired.
		if( m_fRushTime > 0 )
		{
			return m_rushMajinList;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// 連撃で敵が攻撃した内容を返す
	/// </summary>
	/// <returns></returns>
	public List<BattleMajin> GetRushAttackedMajinList()
	{
		return m_rushAttackedMajinList;
	}

	/// <summary>
	/// Rush発動
	/// </summary>
	public virtual void RushDown()
	{
		//連撃のダメージ情報
		if( m_rushDamageList.Count > 0 )
		{
			// listIndex is this client's own player slot. Kill score is credited only for rush
			// hits made by that player.
			int listIndex = -1;
			if( GameStateManager.IsCoopPlay &&
				PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetMyPhotonView() != null
				)
			{
				listIndex = PhotonDataBase.GetListIndexByOwnerId( PhotonDataBase.GetInst().GetMyPhotonView().ownerId );
			}
			for( int i = 0; i < m_rushDamageList.Count; i++ )
			{
				int key_damage = m_rushDamageList[i];
				int key_playerIndex = -1;
				bool key_isEnemy = false;
				int key_effType = 1;
				Battle.EObjectType key_atkObjType = Battle.EObjectType.eSummoner;
				if( m_rushDamageMajin[i] != null )
				{
					key_playerIndex = m_rushDamageMajin[i].PlayerIndex;
					key_effType = m_rushDamageMajin[i].EffType;
					key_atkObjType = m_rushDamageMajin[i].ObjectType;
					m_rushDamageMajin[i].PlayAttackSE();
				}

				// Sampled before each hit, so only the hit that actually defeats the unit gives
				// score.
				bool isAlive = IsDefeated() == false;

				// isEnemy is always false here, so labels go to the co-op set of the attacker, or
				// the default set. Passing i numbers each hit's label.
				this.OnSetDamage( key_damage, key_playerIndex, key_isEnemy, i, key_effType, key_atkObjType);

				//連撃で倒れた分のスコア加算を行う
				//私が攻撃した分だけスコアに変換する
				if(key_playerIndex == listIndex && IsDefeated() && isAlive )
				{
					BattleMain.GetInst().AddKillScore( this );

				}

				//連撃ダメージを他のプレイヤーに送る
				if(GameStateManager.IsCoopPlay )
				{
					// The leader sends each hit to the other clients as fixed damage, together
					// with the attacker's cell (-1 when there is none).
					if( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader )
					{
						int atkObjNodeCol = -1;
						int atkObjNodeRow = -1;
						if(m_rushDamageMajin[i] != null)
						{
							atkObjNodeCol = m_rushDamageMajin[i].NodePos.column;
							atkObjNodeRow = m_rushDamageMajin[i].NodePos.row;
						}

						PhotonDataBase.GetInst().GetMyPhotonView().RPC( "SendTrueDamage", PhotonTargets.Others, NodePos.column, NodePos.row, key_damage, atkObjNodeCol, atkObjNodeRow, true );
					}
				}
			}

			//連撃トータルダメージオブジェクトの表示
			m_rushTotalDamageObject.SetActive(true);

			//連撃トータルダメージ用ラベルの初期化
			m_rushTotalDamageLabel.text = "0";
		}

		//連撃フラグをオンにする
		m_isRushDamageStart = true;

		//ソートされていないリストは初期化する
		m_rushDamageTempList.Clear();

		//連撃関連の初期化
		m_fRushTime = 0.0f;
		m_rushGaugeObject.SetActive(false);
	}

	/// <summary>
	/// 連撃リセット
	/// </summary>
	public void EndRush()
	{
		//ダメージHPをセット
		m_preHp = m_curHp;
		// Committing makes the clone bar equal the real HP again after the rush.
		m_cloneHp = m_curHp;

		//連撃用ダメージ等のリセット
		m_totalDamage = 0;
		m_isRushDamageStart = false;
		m_fRushTime = 0.0f;

		//連撃攻撃されたマジン情報をクリア
		m_rushAttackedMajinList.Clear();

		//ダメージリスト等クリア
		m_rushDamageTempList.Clear();
		m_rushMajinList.Clear();
		m_rushDamageList.Clear ();
		m_rushDamageMajin.Clear ();

		//ゲージとラベルを非表示化
		m_rushGaugeObject.SetActive(false);
		m_rushTotalDamageObject.SetActive(false);

		//トータルダメージラベルのスケールを戻す
		m_rushTotalDamageLabel.gameObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 連撃のダメージ更新
	/// </summary>
	/// <returns>ダメージ更新が継続するか</returns>
	public bool TotalDamageUpdate()
	{
		bool update_flag = false;			//更新処理を行うか
		if( m_rushDamageList.Count > 0 )
		{
			// One queued hit is added per 0.2 s. Hits of 120, 80 and 50 show 120, 200 and 250 over
			// about 0.6 s.
			m_damageUpdateTime += Time.deltaTime;

			//連撃ダメージ更新
			if( m_damageUpdateTime >= sc_DamageUpdateTime)
			{
				m_damageUpdateTime = 0;
				m_totalDamage += m_rushDamageList[0];
				m_rushTotalDamageLabel.text = string.Empty + m_totalDamage;

				//連撃リストから削除
				m_rushDamageList.RemoveAt( 0 );
			}
		}

		//リストが残っていれば継続
		if(m_rushDamageList.Count > 0 )
		{
			update_flag = true;
		}
		else
		{
			// Once the list is empty, the total label is enlarged to 1.5 as its final state.
			// EndRush sets it back to 1.
			m_rushTotalDamageLabel.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		}

		return update_flag;
	}

	/// <summary>
	/// 連撃を止める
	/// </summary>
	public void ComboCountStop()
	{
		m_isCountStop = true;

	}
	/// <summary>
	/// 連撃を始める
	/// </summary>
	public void ComboCountStart()
	{
		m_isCountStop = false;
	}

	/// <summary>
	/// 攻撃力計算
	/// </summary>
	/// <param name="target"></param>
	/// <param name="hitState"></param>
	public virtual int GetPower(
		BattleObjBase target
		, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit
	)
	{
		//バフデバフ状態の時の攻撃力補正
		int power = (int)(AttackData.Power * this.BuffStatus.m_fAttackBonus);
		switch( hitState )
		{
		case GameDefine.EHitState.eMiss:
			power = 0;
			break;
		}
		return power;
	}
	/// <summary>
	/// 直接攻撃がヒットするかどうかを求める
	/// </summary>
	/// <returns></returns>
	public virtual bool IsHitAttack( int targetAvoid )
	{
		// The base class always hits; subclasses decide real hit checks.
		return true;
	}

	public virtual bool IsHitCC(int skillStrength)
	{
		bool isHit = false;
		int out_prob;
		//状態異常成功率、確率の計算
		int atkStrength = skillStrength;
		int defStrength = GetImmunity ();
		// The probability scales cDefaultCCProb by the ratio of attack to immunity, so attack 20
		// against immunity 10 doubles it.
		out_prob = (int)(BattleMain.GetInst ().cDefaultCCProb * ((float)atkStrength / (float)defStrength));
		//確率判定
		int rand = UnityEngine.Random.Range (0, 101);
		isHit = rand <= out_prob;

		return isHit;
	}

	/// <summary>
	/// 命中
	/// </summary>
	/// <returns></returns>
	public virtual int GetAim()
	{
		//値がないのでオーバーライド
		return 1;
	}
	/// <summary>
	/// 回避
	/// </summary>
	/// <returns></returns>
	public virtual int GetAvoid()
	{
		//値がないのでオーバーライド
		return 1;
	}

	/// <summary>
	/// 状態異常耐性
	/// </summary>
	/// <returns></returns>
	public virtual int GetImmunity()
	{
		//値がないのでオーバーライド
		return 1;
	}

	/// <summary>
	/// 直接攻撃の攻撃力を求める
	/// </summary>
	/// <param name="target"></param>
	/// <returns></returns>
	public virtual int GetDirectAttackPower( BattleObjBase target )
	{
		//バフデバフ状態の時の攻撃力補正
		int power = (int)(AttackData.Power * this.BuffStatus.m_fAttackBonus);
		return power;
	}

	/// <summary>
	/// 攻撃力計算
	/// </summary>
	/// <param name="targetPos"></param>
	/// <param name="elementBonus"></param>
	public virtual int GetPower( SNodePos targetPos ,
		float elementBonus
	)
	{
		//バフデバフ状態の時の攻撃力補正
		int power = (int)(AttackData.Power * this.BuffStatus.m_fAttackBonus);
		// The base version does not use elementBonus or targetPos.
		return power;
	}

	/// <summary>
	/// 使用武器パーツを取得する
	/// </summary>
	/// <param name="targetPos"></param>
	/// <returns></returns>
	public virtual GameDefine.EMajinPart GetUseWeaponParts( SNodePos targetPos )
	{
		// cNum is used as "no weapon part" in the base class.
		return GameDefine.EMajinPart.cNum;
	}

	/// <summary>
	/// ダメージ状態異常を受けた時に使用するアイテム効果
	/// </summary>
	public virtual void DamagedHadItemEffect(
		)
	{
		// A pending revive heals the stored HP through SetItemHeal; clearing the effect then lets
		// IsDefeated see the healed state.
		if(ItemEffect == GameDefine.EItemEffectType.eRevive)
		{
			SetItemHeal((int)ItemEffectValue, ItemEffectNum);
			ItemEffect = GameDefine.EItemEffectType.eNone;
			ItemEffectValue = 0.0f;
		}
		if (ItemEffect == GameDefine.EItemEffectType.eCCCancel)
		{
			List<BuffData> Buffdata = GetBuffDataList();
			for(int i = 0 ; i < Buffdata.Count ; i++)
			{
				if(Buffdata[i].m_buffKind == BuffData.eBuffKind.eCC)
				{
					// Decrementing i after RemoveAt re-checks the slot that just moved down. Both
					// the active and the queued lists lose every status ailment.
					Buffdata.RemoveAt(i--);
				}
			}

			List<BuffData> BuffNextdata = GetNextAddBuffDataList();
			for(int i = 0 ; i < BuffNextdata.Count ; i++)
			{
				if(BuffNextdata[i].m_buffKind == BuffData.eBuffKind.eCC)
				{
					BuffNextdata.RemoveAt(i--);
				}
			}

			if( m_prfItemSkillIcon != null)
			{
				m_skillIconObj = (GameObject)Instantiate( m_prfItemSkillIcon );
				m_skillIconObj.transform.parent = gameObject.transform;
				m_skillIconObj.transform.localPosition = Vector3.zero;
				m_skillIconObj.transform.localScale = Vector3.one;
				m_skillIconObj.GetComponent<BattleItemSkillIcon>().SetItemSkillIcon (ItemEffectNum);
			}

			ItemEffect = GameDefine.EItemEffectType.eNone;
			ItemEffectValue = 0.0f;
		}
	}


	/// <summary>
	/// ダメージアニメーション中か
	/// </summary>
	/// <returns></returns>
	public bool IsPlayDamageAnim()
	{
		bool isPlaying = false;

		// True while any label set is still animating. m_DamageSet and m_coopDamageSet must be
		// assigned; the enemy set is optional.
		isPlaying = isPlaying || m_DamageSet.IsPlayDamageAnim();
		foreach (BattleDamageSet curSet in m_coopDamageSet) {
			isPlaying = isPlaying || curSet.IsPlayDamageAnim();
		}
		if (m_enemyDamageSet != null) {
			isPlaying = isPlaying || m_enemyDamageSet.IsPlayDamageAnim ();
		}
		return isPlaying;
	}
	/// <summary>
	/// 全てのダメージを見えなくする
	/// </summary>
	public void AllDamageSetResetCount()
	{
		m_DamageSet.ResetCount ();
		foreach (BattleDamageSet curSet in m_coopDamageSet) {
			curSet.ResetCount ();
		}
		if (m_enemyDamageSet != null) {
			m_enemyDamageSet.ResetCount ();
		}
	}
	/// <summary>
	/// アイコン読み込み
	/// </summary>
	protected void LoadIcon( string path,string name)
	{
		// Loads asynchronously, and a failed load leaves the icon unchanged. The asset must be a
		// GameObject with a UITexture, whose texture is copied onto m_icon.
		AssetBundleManager.GetAsset(path + name, (UnityEngine.Object asset, bool isError) =>
			{
				if(isError)
				{
					return;
				}

				UITexture tex = (asset as GameObject).GetComponent<UITexture>();
				m_icon.GetComponent<UITexture>().mainTexture = tex.mainTexture;
				
				return;
			}, true);
	}

	public bool IsAction( BuffData.eCCCheckActionList action )
	{
		foreach( BuffData buffData in m_buffDataList ){
			if (buffData.m_buffKind != BuffData.eBuffKind.eCC) {
				continue;
			}
			// Any one status ailment that forbids the action blocks it; with no ailments, every
			// action is allowed.
			if( BuffData.IsAble2Action( buffData.m_ccKind , action ) == false )
			{
				return false;
			}
		}
		return true;
	}

	public string[] GetCCStatusString()
	{
		List<string> strNameList = new List<string> ();
		// Lists the names of all entries, buffs included, or the single placeholder text when the
		// list is empty.
		string name = "異常なし";

		foreach( BuffData buffData in m_buffDataList ){
			strNameList.Add (buffData.m_name);
		}
		if (strNameList.Count == 0) {
			strNameList.Add (name);
		}

		return strNameList.ToArray ();
	}

	/// <summary>
	/// ドロップアイテムを選ぶ
	/// </summary>
	/// <param name="drop"></param>
	/// <param name="bonus"></param>
	/// <returns></returns>
	protected bool ChooseItemDrop(BRARIVEL.Net.ResBattle.EnemyDeck.Drop drop, float bonus = 1f)
	{
		//ドロップしない設定の場合
		if (drop.RATE == 0)
		{
			// A rate of 0 must return here, because rand 0 would otherwise pass the <= check
			// below.
			return false;
		}

		//1000分率でドロップを判定する
		int randValue = UnityEngine.Random.Range(0, GameDefine.cDropCheeseMaxNum);
		int checkValue = (int)(drop.RATE * bonus);

		// A drop happens when rand ≤ rate × bonus. For example, RATE 50 with bonus 1.5 gives 75,
		// so rolls 0 to 75 drop.
		if (randValue > checkValue)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ボックスデータを設定
	/// </summary>
	protected void SetBoxData(BRARIVEL.Net.ResBattle.DropInfo info)
	{
		if (m_dropItem == null)
		{
			return;
		}

		// The box colour follows the rarest content, and the count is the total number of content
		// units.
		m_dropItem.boxId = GetBoxType(info);
		m_dropItem.count = GetBoxCount(info);
	}

	/// <summary>
	/// ボックスIDを取得する
	/// </summary>
	protected GameDefine.EBoxType GetBoxType(BRARIVEL.Net.ResBattle.DropInfo info)
	{
		GameDefine.EBoxType boxType = GameDefine.EBoxType.eNone;
		int rarityVal = 0;
		// Any ITEM entry sets the starting maximum to 100 rather than reading a rarity per item.
		// Unlike GetBoxCount, each CONTAINER array is read without a null check.
		if (info.CONTAINER.ITEM.Length > 0)
		{
			rarityVal = 100;//マンイチのためにダメアイテム校内一の100にあるレアリティペア
		}
		//素材
		if( info.CONTAINER.MATERIAL.Length > 0 )
		{
			foreach(var cnCount in info.CONTAINER.MATERIAL)
			{
				BRARIVEL.MaterialData material_data = new BRARIVEL.MaterialData(cnCount.CN);
				if(rarityVal < material_data.Rarity.CN){
					rarityVal = material_data.Rarity.CN;
				}
			}
		}
		//出力精霊
		if( info.CONTAINER.DEMON.Length > 0 )
		{
			foreach(var cnCount in info.CONTAINER.DEMON)
			{
				BRARIVEL.DemonData demon_data = new BRARIVEL.DemonData(cnCount.CN, 1);
				if(rarityVal < demon_data.Rarity){
					rarityVal = demon_data.Rarity;
				}
			}
		}

		//出力精霊パーツ
		if( info.CONTAINER.DEMON_PARTS.Length > 0 )
		{
			foreach(var cnCount in info.CONTAINER.DEMON_PARTS)
			{
				BRARIVEL.DemonPartsData demon_parts_data = new BRARIVEL.DemonPartsData(cnCount.CN, 1, 40);
				if(rarityVal < demon_parts_data.Rarity){
					rarityVal = demon_parts_data.Rarity;
				}
			}
		}

		//武器
		if( info.CONTAINER.WEAPON.Length > 0 )
		{
			foreach(var cnCount in info.CONTAINER.WEAPON)
			{
				BRARIVEL.WeaponData weapon_data = new BRARIVEL.WeaponData(cnCount.CN);
				BRARIVEL.Net.Master.MstRarity.List rarity = weapon_data.Rarity;
				if(rarity != null)
				{
					if(rarityVal < rarity.CN){
						rarityVal = rarity.CN;
					}
				}
			}
		}

		//ゴミ
		if( info.CONTAINER.JUNK.Length > 0 )
		{
			foreach(var cnCount in info.CONTAINER.JUNK)
			{
				BRARIVEL.JunkData junk_data = new BRARIVEL.JunkData(cnCount.CN);
				if(rarityVal < junk_data.Rarity.CN){
					rarityVal = junk_data.Rarity.CN;
				}
			}
		}

		//レアリティに対応した箱の色IDを取得する
		boxType = GameDefine.ConvBoxTypeCN(rarityVal);
		return boxType;
	}

	/// <summary>
	/// ボックスの数を取得
	/// </summary>
	protected int GetBoxCount(BRARIVEL.Net.ResBattle.DropInfo info)
	{
		int boxCount = 0;

		if (info == null || info.CONTAINER == null)
		{
			return boxCount;
		}

		if (info.CONTAINER.ITEM != null)
		{
			// ITEM adds one per entry; the other arrays add each entry's COUNT. Two items plus a
			// material with COUNT 3 give 5.
			boxCount += info.CONTAINER.ITEM.Length;
		}

		//素材
		if (info.CONTAINER.MATERIAL != null)
		{
			foreach (var cnCount in info.CONTAINER.MATERIAL)
			{
				boxCount += cnCount.COUNT;
			}
		}

		//出力精霊
		if (info.CONTAINER.DEMON != null)
		{
			foreach (var cnCount in info.CONTAINER.DEMON)
			{
				boxCount += cnCount.COUNT;
			}
		}

		//出力精霊パーツ
		if (info.CONTAINER.DEMON_PARTS != null)
		{
			foreach (var cnCount in info.CONTAINER.DEMON_PARTS)
			{
				boxCount += cnCount.COUNT;
			}
		}

		//武器
		if (info.CONTAINER.WEAPON != null)
		{
			foreach (var cnCount in info.CONTAINER.WEAPON)
			{
				boxCount += cnCount.COUNT;
			}
		}

		//ゴミ
		if (info.CONTAINER.JUNK != null)
		{
			foreach (var cnCount in info.CONTAINER.JUNK)
			{
				boxCount += cnCount.COUNT;
			}
		}

		return boxCount;
	}

	/// <summary>
	/// ドロップアニメ実行コルーチン
	/// </summary>
	/// <returns></returns>
	protected IEnumerator ExecDropAnim()
	{
		// Coroutine: one box is spawned with a drop sound every 0.5 s, and the stock is updated
		// only after the last box.
		m_isPlayItemDropAnim = true;

		for (int i = 0; i < m_dropItem.count; ++i)
		{
			m_dropItemObj = UIBase.InstantiatePrefab( gameObject, m_dropItemPrefabs );
			//ドロップ音を入れる
			Sound_Manager.SE.PlaySE( ESEKind.eITEM_DROP, false );						
			m_dropItemObj.GetComponent<BattleDropItem>().SetBoxSprite( m_dropItem.boxId );

			yield return new WaitForSeconds( 0.5f);

			// The effect for each box plays after the wait, so it follows that box's spawn.
			m_ItemDropFxMng.PlayEffect( this.gameObject.transform, m_dropItem.boxId );
		}

		m_isPlayItemDropAnim = false;

		//ドロップアイテムの数を記憶しておく
		BattleMain.GetInst().m_uiMng.m_uiOperate.AddItemStock( m_dropItem.boxId, m_dropItem.count );
		BattleMain.GetInst().m_uiMng.m_uiOperate.ItemLabelUpdate();
	}

	public bool IsHide {
		get {
			return m_bHide;
		}
		set
		{
			m_bHide = value;
		}
	}

	/// <summary>
	/// 非表示フラグ切り替え
	/// </summary>
	/// <param name="enable"></param>
	/// <param name="type"></param>
	public void SetHide(bool enable , Battle.ESummonerType type)
	{
		// Only enemy units hide their target root. Other units just record the flag.
		if( type == Battle.ESummonerType.eEnemy ){
			m_objTargetRoot.SetActive (!enable);
		}
		m_bHide = enable;
	}

	/// <summary>
	/// スキルのアイテム効果ゲッター。
	/// スキルが使用するアイテムは、coop時、PvP以外守護獣の方が所持しているので
	/// 通常召喚したUnitだと効果取得出来ないので。
	/// </summary>
	/// <returns>The item skill CN.</returns>
	public virtual int GetItemSkillCN()
	{
		// 0 means the unit holds no item skill, and every item-skill check skips it.
		return 0;
	}

	/// <summary>
	/// 再生待ち処理から復帰させる
	/// </summary>
	public virtual void SetRevive( float hpPer, int EffectNum )
	{
		// Leaves the unit at 0 HP with a pending revive, so IsDefeated is false. The stored heal
		// is max HP times hpPer, never negative; 1000 × 0.25 heals 250 later.
		HP = 0;
		ItemEffect = GameDefine.EItemEffectType.eRevive;
		ItemEffectValue = Mathf.Max( 0.0f, m_maxHP * hpPer );
		ItemEffectNum = EffectNum;
	}

	/// <summary>
	/// 状態異常を全消去
	/// </summary>
	public virtual void SetCCCancel( int kind , int EffectNum )
	{
		// kind is not read here; any cancel clears every status ailment when DamagedHadItemEffect
		// runs.
		ItemEffect = GameDefine.EItemEffectType.eCCCancel;
		ItemEffectNum = EffectNum;
	}

	/// <summary>
	/// アイテムの効果を発動させる 全て継承サキでかきかえる
	/// </summary>
	public virtual void ItemUse()
	{

	}

	public virtual void SetChaseDamage( int damage, BattleMajin regMajin, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit )
	{

		if( regMajin != null )
		{
			// Null attackers are recorded as well, keeping both chase lists index-aligned. A
			// critical on any queued hit marks the whole tally as critical.
			m_chaseDamageMajin.Add(regMajin);
		}
		else
		{
			m_chaseDamageMajin.Add(null);
		}

		float fDamage = CalcDamage(damage);
		m_chaseDamageList.Add( ((int)fDamage) );

		//クリティカル演出用
		if(hitState == GameDefine.EHitState.eCriticalHit){
			m_isChaseCritical = true;
		}
	}

	/// <summary>
	/// チェイスのダメージ
	/// </summary>
	public virtual void ChaseDown()
	{

		//チェイスのダメージが既に設定されているならばやり直さない
		if( m_isChaseDamageStart )
		{
			return;
		}

		//チェイスのダメージ情報
		if(m_chaseDamageList.Count > 0 ){

			for( int i = 0; i < m_chaseDamageList.Count; i++ )
			{
				int key_damage = m_chaseDamageList[i];
				int key_playerIndex = -1;
				bool key_isEnemy = false;
				int key_effType = 1;
				Battle.EObjectType key_atkObjType = Battle.EObjectType.eSummoner;

				if( m_chaseDamageMajin[i] != null )
				{
					key_playerIndex = m_chaseDamageMajin[i].PlayerIndex;
					key_isEnemy = (m_chaseDamageMajin[i].Summoner == Battle.ESummonerType.eEnemy);
					key_effType = m_chaseDamageMajin[i].EffType;
					key_atkObjType = m_chaseDamageMajin[i].ObjectType;
					m_chaseDamageMajin[i].PlayAttackSE();

				}
				// Means "alive before this hit". CheckDamageSkillEffect uses it to fire death
				// skills only on the killing hit.
				bool before_isDefeated = HP > 0;

				this.OnSetDamage( key_damage, key_playerIndex, key_isEnemy, i, key_effType, key_atkObjType);

				//状態異常の検査
				CheckDamageSkillEffect( m_chaseDamageMajin[i], before_isDefeated );

				if(GameStateManager.IsCoopPlay && PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader )
				{
					int atkObjNodeCol = -1;
					int atkObjNodeRow = -1;
					if(m_chaseDamageMajin[i] != null)
					{
						atkObjNodeCol = m_chaseDamageMajin[i].NodePos.column;
						atkObjNodeRow = m_chaseDamageMajin[i].NodePos.row;
					}
				}
			}

			//連撃トータルダメージオブジェクトの表示
			if(m_prfChaseTotalDamage != null)
			{
				m_chaseTotalDamage = (GameObject)Instantiate( m_prfChaseTotalDamage );
				m_chaseTotalDamage.transform.parent = m_rootTotalDamage.transform;
				m_chaseTotalDamage.transform.localScale = Vector3.one;
				m_chaseTotalDamage.transform.localPosition = Vector3.zero;

				m_chaseTotalDamageLabel = m_chaseTotalDamage.GetComponent<UIBase>().GetScript<UILabel>("score");

				//連撃トータルダメージ用ラベルの初期化
				m_chaseTotalDamageLabel.text = "0";

				// The label stays hidden until the running total becomes non-zero.
				m_chaseTotalDamageLabel.gameObject.SetActive(false);

				m_chaseCriticalTweenObj = m_chaseTotalDamage.GetComponent<UIBase>().GetScript<UISprite>("critical");
			}
		}

		//連撃フラグをオンにする
		m_isChaseDamageStart = true;

		//連撃関連の初期化
		m_fRushTime = 0.0f;
	}


	/// <summary>
	/// チェイスのダメージ
	/// </summary>
	/// <returns></returns>
	private bool TotalChaseDamageUpdate()
	{

		//ダメージ更新終了
		if( m_chaseTotalDamage == null )
		{
			// Without a total display there is nothing to tally, so the chase ends at once.
			EndChase();
			return false;
		}


		bool update_flag = false;			//更新処理を行うか
		if( m_chaseDamageList.Count > 0 )
		{
			m_damageUpdateTime += Time.deltaTime;

			//連撃ダメージ更新
			if( m_damageUpdateTime >= sc_DamageUpdateTime)
			{
				m_damageUpdateTime = 0;
				m_totalDamage += m_chaseDamageList[0];
				// Each 0.2 s step adds the front hit, as in the rush tally. The critical sprite
				// appears on the first step when any hit was critical.
				m_chaseTotalDamageLabel.gameObject.SetActive( (m_totalDamage != 0) );
				m_chaseTotalDamageLabel.text = string.Empty + m_totalDamage;

				//連撃リストから削除
				m_chaseDamageList.RemoveAt( 0 );

				if(m_isChaseCritical && m_chaseCriticalTweenObj != null){
					m_chaseCriticalTweenObj.gameObject.SetActive(true);
				}
			}
		}

		//続いてリストが残っていれば継続
		if(m_chaseDamageList.Count > 0 )
		{
			update_flag = true;
		}
		else
		{
			m_chaseTotalDamageLabel.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			// The chase state and its total display are kept for sc_fRushReleaseDelayTime (1 s),
			// then EndChase clears them.
			Invoke("EndChase", sc_fRushReleaseDelayTime);
		}

		return update_flag;
	}

	/// <summary>
	/// チェイスリセット
	/// </summary>
	public void EndChase()
	{
		//連撃用ダメージ等のリセット
		m_totalDamage = 0;
		// Clearing this flag lets the next ChaseDown run again.
		m_isChaseDamageStart = false;
		m_fRushTime = 0.0f;
		m_chaseDamageMajin.Clear();
		m_chaseDamageList.Clear ();
		m_chaseTotalDamageLabel = null;

		if(m_chaseTotalDamage != null){
			Destroy(m_chaseTotalDamage);
			m_chaseTotalDamage = null;

		}

		m_isChaseCritical = false;
	}


	/// <summary>
	/// ダメージ計算
	/// </summary>
	/// <param name="damage"></param>
	public virtual int CalcDamage( int damage )
	{
		// Base version leaves damage unchanged; rush and chase damage pass through this hook.
		return damage;
	}

	/// <summary>
	/// スキルの発動判定
	/// </summary>
	/// <param name="target"></param>
	/// <param name="trigger"></param>
	/// <returns></returns>
	public void SkillEffect( SkillBase.eTrigger trigger , BattleObjBase target = null )
	{
		//コピーマジンではスキル効果はない
		if(target!=null){
			// Skills ignore attackers that are not majin, such as copy units.
			if(target.ObjectType != Battle.EObjectType.eMajin){
				return;
			}
		}

		//行動不能判定
		if( IsAction( BuffData.eCCCheckActionList.eSkill ) == false )
		{
			return;
		}

		// In PvP only the local player's unit runs its skills.
		if( GameStateManager.IsPvP == true && Summoner != Battle.ESummonerType.ePlayer )
		{
			//pvpで敵のスキル効果は無視する
			return;
		}

		foreach( SkillBase skill in m_skillList )
		{
			if( skill.m_trigger != trigger )	continue;

			// Dispatch: area eAll goes to the party or enemy side, skills without attack data go
			// to one target, and the rest hit the cells in range.
			if(skill.m_skillArea == SkillBase.eArea.eAll)
			{
				SkillEffectToParty(skill, trigger);
			}
			//範囲がないものはターゲットの場合と自分の場合だけ
			else if( skill.m_attackdata == null )
			{
				SkillEffectToTarget(skill, target, trigger);
			}
			else
			{
				SkillEffectInRange( skill, trigger );
			}
		}
	}

	/// <summary>
	/// スキルがターゲットに対して効果がある
	/// </summary>
	/// <param name="skill"></param>
	/// <param name="target"></param>
	/// <param name="trigger"></param>
	private void SkillEffectToTarget(SkillBase skill, BattleObjBase target, SkillBase.eTrigger trigger)
	{
		//条件以外なら実行しない
		if( skill.m_trigger != trigger )
		{
			return;
		}

		//自分自身を対象にするスキルの場合、targetを自分自身にする
		if( skill.m_target == SkillBase.eTarget.eMine )
		{
			// Self-target skills act on their owner, not on the attacker passed in.
			target = skill.m_myObjBase;
		}

		//有効ならスキルを反映
		if(skill.IsActivate(this, target))
		{
			skill.SkillEffect(target, true);
		}
	}

	/// <summary>
	/// スキルが範囲に対する効果がある
	/// </summary>
	/// <param name="skill"></param>
	/// <param name="trigger"></param>
	private void SkillEffectInRange(SkillBase skill, SkillBase.eTrigger trigger)
	{
		if( skill.m_trigger != trigger || skill.m_attackdata == null )
		{
			return;
		}

		//対象に効果があるリスト化
		BattleGridMng grid = BattleMain.GetInst().m_gridMng;
		foreach( SNodePos rangePos in skill.m_attackdata.Range )
		{
			// Each range offset is rotated by this unit's Direction around its own cell. Cells off
			// the grid return null.
			BattleGridNode node = grid.GetGridNode(
				Battle.GetDirectionNode( NodePos, rangePos, Direction ) );
			
			//範囲外
			if( node == null )
			{
				continue;
			}

			//-範囲内にウェポンがあったら効果をかけない
			if(node.GetOnObject() != null && node.GetOnObject().ObjectType == Battle.EObjectType.eWeapon)
			{
				continue;
			}

			//ヒットしたら有効ならスキルを反映
			if( node.GetOnObject() != null && skill.IsActivate(this, node.GetOnObject()) )
			{
				skill.SkillEffect(node.GetOnObject(), true);
			}

			//味方が範囲にいる場合は更新する
			for( int friend = 0; friend < BattleGridNode.sc_iFriendMaxNum; friend++ )
			{
				if( node.GetFriendMajin( friend ) == null )
				{
					continue;
				}

				if( skill.IsActivate(this, node.GetFriendMajin( friend )) )
				{
					skill.SkillEffect(node.GetFriendMajin( friend ), true);
				}
			}
		}
	}

	/// <summary>
	/// スキルが味方に対して効果がある
	/// </summary>
	/// <param name="skill"></param>
	/// <param name="trigger"></param>
	private void SkillEffectToParty(SkillBase skill, SkillBase.eTrigger trigger)
	{

		if( skill.m_trigger != trigger )
		{
			return;
		}

		//ターゲット対象がEnemy敵側プレイヤーに対して効果が現れる場合
		LinkedListNode<BattleMajin> listNode = null;
		// eParty picks the caster's own side and eEnemy picks the opposite side. Without an owner,
		// the list stays null and nothing is affected.
		if( skill.m_target == SkillBase.eTarget.eParty )
		{
			if( skill.m_myObjBase != null )
			{
				if( skill.m_myObjBase.Summoner == Battle.ESummonerType.eEnemy )
				{
					listNode = BattleMain.GetInst().GetEnemyMajinFirstListNode();
				}
				else
				{
					listNode = BattleMain.GetInst().GetPlayerMajinFirstListNode();
				}
			}
		}
		//自分のパーティの人数を確認
		else if( skill.m_target == SkillBase.eTarget.eEnemy )
		{
			if( skill.m_myObjBase != null )
			{
				if( skill.m_myObjBase.Summoner == Battle.ESummonerType.eEnemy )
				{
					listNode = BattleMain.GetInst().GetPlayerMajinFirstListNode();
				}
				else
				{
					listNode = BattleMain.GetInst().GetEnemyMajinFirstListNode();
				}
			}
		}

		//先頭から順に検査して範囲内に入れば効果を
		while( listNode != null )
		{
			if( skill.IsActivate( this, listNode.Value ) )
			{
				//スキル効果を書ける
				skill.SkillEffect(listNode.Value, true);
			}
			listNode = listNode.Next;


		}
		//ここでリストを入れ替える必要がある。味方にも適用させる
		if(GameStateManager.IsCoopPlay){


			//ターゲット対象がEnemy敵側プレイヤーに対して効果が現れる場合
			if( skill.m_target == SkillBase.eTarget.eParty )
			{
				// The first loop leaves listNode null, so the co-op pass runs only when one of
				// these branches picks the friend list.
				if( skill.m_myObjBase != null && skill.m_myObjBase.Summoner != Battle.ESummonerType.eEnemy )
				{
					listNode = BattleMain.GetInst().GetFriendMajinFirstListNode();
				}
			}
			//自分のパーティの人数を確認
			else if( skill.m_target == SkillBase.eTarget.eEnemy )
			{

				if( skill.m_myObjBase != null && skill.m_myObjBase.Summoner == Battle.ESummonerType.eEnemy )
				{
					listNode = BattleMain.GetInst().GetFriendMajinFirstListNode();
				}
			}

			//先頭から順に検査して範囲内に入れば効果を
			while( listNode != null )
			{
				if( skill.IsActivate( this, listNode.Value ) )
				{
					//スキル効果を書ける
					skill.SkillEffect(listNode.Value, true);
				}
				listNode = listNode.Next;
			}
		}
	}

	/// <summary>
	/// 命中率をターゲットに表示
	/// </summary>
	/// <param name="atkObj"></param>
	public void SetHitProb(BattleObjBase atkObj  )
	{
		if( m_objTarget != null )
		{
			// Shows the attacker's hit chance from its aim against this unit's avoid.
			int prob = Battle.CalcHitProb(atkObj.GetAim(), this.GetAvoid() );
			m_objTarget.m_labHitProb.text = prob.ToString();
		}
	}

	/// <summary>
	/// SkillIcon 的なものを生成しミスと表示する
	/// </summary>
	public void SetSkillMissIcon(  )
	{
		if( m_prfSkillIcon != null)
		{
			m_skillIconObj = (GameObject)Instantiate( m_prfSkillIcon );
			m_skillIconObj.transform.parent = m_objTargetRoot.transform;
			m_skillIconObj.transform.localPosition = Vector3.zero;
			m_skillIconObj.transform.localScale = Vector3.one;
			m_skillIconObj.GetComponent<BattleSkillIcon>().SetMissIcon();
		}
	}
		
	/// <summary>
	/// 追撃表現のターゲット作成
	/// </summary>
	public void ChaseTargetEnable( bool isActive , int num=1)
	{
		if( isActive == false )
		{
			//ターゲットがあるなら削除
			if( m_objChaseTarget != null )
			{
				Destroy( m_objChaseTarget.gameObject );
				m_objChaseTarget = null;
			}
		}
		else
		{
			// A chase count of 0 or less changes nothing, so an existing marker is kept.
			if(num <= 0)
			{
				return;
			}
			if( m_objChaseTarget != null )
			{
				Destroy( m_objChaseTarget.gameObject );
				m_objChaseTarget = null;
			}
			if (Summoner != Battle.ESummonerType.eEnemy) {
				// Counts of 1, 2, and 3 or more pick list entries 0, 1 and 2 for the unit's side.
				if(num >= 3){
					m_prfChaseTarget = m_prfPlayerChaseTargetList[2];
				}else if(num >= 2){
					m_prfChaseTarget = m_prfPlayerChaseTargetList[1];
				}else if(num >= 1){
					m_prfChaseTarget = m_prfPlayerChaseTargetList[0];
				}
			} else {
				if(num >= 3){
				m_prfChaseTarget = m_prfEnemyChaseTargetList[2];
				}else if(num >= 2){
					m_prfChaseTarget = m_prfEnemyChaseTargetList[1];
				}else if(num >= 1){
					m_prfChaseTarget = m_prfEnemyChaseTargetList[0];
				}
			}
		}

		if( isActive && m_prfChaseTarget != null )
		{
			GameObject objInst = (GameObject)Instantiate( m_prfChaseTarget );
			objInst.transform.parent = m_objTargetRoot.transform;
			objInst.transform.localPosition = Vector3.zero;
			objInst.transform.localScale = Vector3.one;

			m_objChaseTarget = objInst;
		}
	}

	/// <summary>
	/// ダメージ時のスキル・アイテム発動判定
	/// </summary>
	private void CheckDamageSkillEffect( BattleObjBase atkObjBase, bool isCheckDead )
	{
		// Death skills fire only when the unit was alive before this hit and has HP 0 or less now.
		bool isDead = isCheckDead ? ( this.HP <= 0 ) : false;

		//攻撃がヒットし、死亡を確認
		if( isDead )
		{
			SkillEffect( SkillBase.eTrigger.eDead, atkObjBase );
		}

		//死んでなければアイテムを使用しているか確認
		if(!IsItemUsed && GetItemSkillCN() > 0)
		{
			SkillBase itemSkill = BRARIVELApp.SKillManager.GetNumToItemSkill( GetItemSkillCN() );
			// Unlike SetDamage, the item skill's trigger type is not checked here; IsActivate
			// alone decides.
			if( itemSkill != null && itemSkill.IsActivate(this, atkObjBase ) ){

				IsItemUsed = true;
				itemSkill.m_myObjBase = this;
				itemSkill.SkillEffect( atkObjBase, true );

				ItemUse();
			}
		}
	}

	/// <summary>
	/// ダメージを受けた時の属性判定や属性の表示設定
	/// </summary>
	/// <param name="atkObjBase"></param>
	public void SetDamageElements(BattleObjBase atkObjBase = null){
		if(atkObjBase != null){
			// Only majin attackers change the effectiveness display. Normal effectiveness returns
			// before any effect is shown.
			if(atkObjBase.ObjectType == Battle.EObjectType.eMajin){
				//与えたダメージが４陣なら通常ダメージ以外を表示
				EffectiveType = GameDefine.GetEffectiveType(GameDefine.GetElementBonus( atkObjBase.ElementsList, this.ElementsList ));

				if(m_EffectiveType == GameDefine.EEffectiveType.eNormal){
					return;
				}
					

				//有効度ターゲット表示の開始
				if(m_AdvanceScript != null){
					m_AdvanceScript.SetActive(true);
				}

				//有効度アイコンのターゲット表示
				if (m_DamageElementObjParrent != null && m_DamageElementObj == null ) {
					m_DamageElementObj = (GameObject)Instantiate (m_PrfElement);
					m_DamageElementObj.transform.parent = m_DamageElementObjParrent.transform;
					m_DamageElementObj.transform.localPosition = Vector3.zero;
				}

				//エレメント有効度の表示
				if (m_EffectiveType < GameDefine.EEffectiveType.eBad) {
					if (m_DamageElement == null) {
						return;
					}
					m_ElementEff.gameObject.SetActive(false);

					// Turning the sprite off and on restarts its animation, together with the
					// tween resets below.
					m_DamageElement.gameObject.SetActive(false);
					m_DamageElement.gameObject.SetActive(true);
					m_DamageElement.spriteName = Battle.GetElementsIconName (atkObjBase.DefendElement);
					var alphaTween = m_DamageElement.GetComponent<TweenAlpha> ();
					if (alphaTween != null) {
						alphaTween.ResetToBeginning ();
						alphaTween.enabled = true;
					}
					var scaleTween = m_DamageElement.GetComponent<TweenScale> ();
					if (scaleTween != null) {
						scaleTween.ResetToBeginning ();
						scaleTween.enabled = true;
					}

					//赤アドバンスエフェクトの設置
					if(m_RedAdvanceEff!= null){
						m_RedAdvanceEff.SetActive(true);
						TweenAlpha Alpha = m_RedAdvanceEff.GetComponent<TweenAlpha>();
						if(Alpha != null){
							Alpha.ResetToBeginning();
							Alpha.PlayForward();	
						}

						TweenScale Scale = m_RedAdvanceEff.GetComponent<TweenScale>();
						if(Scale != null){
							Scale.ResetToBeginning();
							Scale.PlayForward();	
						}
					}
				}
				//効果が薄いダメージを受けたときの表示

				else if (m_EffectiveType == GameDefine.EEffectiveType.eBad) {
					if (m_ElementEff == null) {
						return;
					}
					m_DamageElement.gameObject.SetActive(false);


					m_ElementEff.gameObject.SetActive(false);

					m_ElementEff.gameObject.SetActive(true);
					m_ElementEff.spriteName = Battle.GetElementsIconName (DefendElement);
					var alphaTween = m_ElementEff.GetComponent<TweenAlpha> ();
					if (alphaTween != null) {
						alphaTween.ResetToBeginning ();
						alphaTween.enabled = true;
					}
					var scaleTween = m_ElementEff.GetComponent<TweenScale> ();
					if (scaleTween != null) {
						scaleTween.ResetToBeginning ();
						scaleTween.enabled = true;
					}
				
					//青アドバンスエフェクトの設置
					if(m_BuleAdvanceEff!= null){
						m_BuleAdvanceEff.SetActive(true);
						TweenAlpha Alpha = m_BuleAdvanceEff.GetComponent<TweenAlpha>();
						if(Alpha != null){
							Alpha.ResetToBeginning();
							Alpha.PlayForward();	
						}

						TweenScale Scale = m_BuleAdvanceEff.GetComponent<TweenScale>();
						if(Scale != null){
							Scale.ResetToBeginning();
							Scale.PlayForward();	
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// チャージ攻撃判定
	/// bool チャージ最大判定
	/// </summary>
	public bool IsChargeMax()
	{
		// A maximum of 0 or less turns charging off, so the gauge never counts as full.
		if(m_chargeMaxTurn > 0 && m_chargeTurn >= m_chargeMaxTurn)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 実際に使ったことを知らせる
	/// </summary>
	public void UseChargeAttack()
	{
		m_isUseChargeAttack = true;
	}

	/// <summary>
	/// チャージ倍率
	/// </summary>
	/// <returns></returns>
	public float GetChargeRate()
	{
		return m_chargeAttackRate;
	}


	/// <summary>
	/// 攻撃したらチャージをリセットする
	/// </summary>
	public void ResetChargeTurn()
	{
		// 攻撃しないときに呼ばれるのを防ぐ
	    if( m_isUseChargeAttack )
		{
			m_chargeTurn = 0;
			m_isUseChargeAttack = false;
		}

		UpdateChargeUI();
	}

	/// <summary>
	/// チャージターンをリセットします。
	/// </summary>
	public void ResetIsMaxChargeTurn()
	{
		if( IsChargeMax() )
		{
			// Clears a full charge whether or not it was used.
			m_chargeTurn = 0;
			m_isUseChargeAttack = false;
		}

		UpdateChargeUI();
	}

	/// <summary>
	/// チャージターンを加算する
	/// </summary>
	public void AddChargeTurn()
	{
		// Charging does nothing when it is disabled or already full, and the UI is then not
		// refreshed. With a maximum of 10, the step from 9 to 10 plays the full-charge effect.
		if(m_chargeMaxTurn <= 0)
		{
			return;
		}
		if(m_chargeTurn >= m_chargeMaxTurn )
		{
			return;
		}

		m_chargeTurn++;

		UpdateChargeUI();

		if(m_chargeTurn >= m_chargeMaxTurn)
		{
			if(m_prfChargeEffect != null)
			{
				GameObject effectObj = (GameObject)Instantiate(m_prfChargeEffect);
				effectObj.transform.parent = m_objTargetRoot.transform;
				effectObj.transform.localPosition = Vector3.zero;
				effectObj.transform.localScale= Vector3.one * sc_fDamageEffectScale;
			}

			if(m_chargeMaxTextObj != null){
				m_chargeMaxTextObj.SetActive(false);
				m_chargeMaxTextObj.SetActive(true);
			}
		}else{
			if(m_chargeTextObj != null){
				m_chargeTextObj.SetActive(false);
				m_chargeTextObj.SetActive(true);
			}
		}
	}

	/// <summary>
	/// チャージターンを上書きする
	/// </summary>
	public void SetChargeTurn(int turn)
	{
		if(m_chargeMaxTurn <= 0)
		{
			return;
		}
		
		// The value is not clamped, so a turn above the maximum still counts as full in
		// IsChargeMax.
		m_chargeTurn = turn;
		
		UpdateChargeUI();
	}

	/// <summary>
	/// チャージターンを取得する
	/// </summary>
	public int GetChargeTurn()
	{
		return m_chargeTurn;
	}

	/// <summary>
	/// 最大チャージターンを取得する
	/// </summary>
	public int GetChargeMaxTurn()
	{
		return m_chargeMaxTurn;
	}

	/// <summary>
	/// チャージゲージUIの更新
	/// </summary>
	public virtual void UpdateChargeUI()
	{
	}
}
