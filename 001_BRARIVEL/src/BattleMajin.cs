/*
 * Drives one battle unit on the board: it copies a Battle.MajinData into its own battle fields,
 * works out aim, evasion, immunity, attack power and damage with buff and weapon-effect
 * multipliers, and keeps the unit's icons, labels and effects in step with that state.
 * SetMajinData must run first, since almost every other member reads m_btlData through BtlData or
 * MajinData. Each path that changes HP writes HP (or zero, on destroy) back to m_btlData.CurHP,
 * and SetDamage, RushDown and ChaseDown also set Defeated. Defeat runs as a coroutine that hides
 * the unit's widgets, waits on effects and drops, and, except for friend units, calls RecoverCost.
 * Status-effect labels are rebuilt by UpdatetBadStateCount and cycled each frame by Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
/*!
 *	@brief	バトルユニットクラス
*/
//=============================================================================
public class BattleMajin : BattleObjBase
{
	/// <summary>
	/// Candidate weapon entry collected by GetUseWeaponParts: the attack power of one part whose
	/// range covers the target, and which part it is. elementPower keeps its default of 1.0 there,
	/// and partsKind defaults to cNum, the same value GetUseWeaponParts returns for no part.
	/// </summary>
	public class powerPack
	{
		public int					power;
		public float				elementPower	= 1.0f;
		public GameDefine.EMajinPart partsKind		= GameDefine.EMajinPart.cNum;
	}

	/// <summary>
	/// Sort comparison that orders by power, strongest first: b minus a is negative when a is
	/// stronger, so a comes first. Example: a=30, b=20 gives -10, placing a before b.
	/// </summary>
	private static int ComparePower(powerPack a, powerPack b)
	{
		return (b.power - a.power);
	}

	// 召喚者別、アイコン名
	private static readonly string[] cIconNameSummoner = { "player_", "teki_", "friend_" };

	public AnimationController		m_animIcon;
	public GameObject				m_defeatEffect;
	public GameObject				m_prfDefeatEffect;
	public GameObject				m_counterEffect;
	/// <summary>
	/// Indexed by side in EnableCounterAnim: index 1 for enemy units, index 0 for any other
	/// summoner, so it needs at least two entries.
	/// </summary>
	public GameObject[]				m_counterEffect2;
	public UITweener				m_attackAnim;
	/// <summary>
	/// Initialised in SetMajinData with the attack's MaxRange and hidden on defeat.
	/// </summary>
	public NumberSprite				m_labRangeLimit;
	/// <summary>
	/// Initialised in SetMajinData with the unit's MoveRange and hidden on defeat.
	/// </summary>
	public NumberSprite				m_labMovement;
	/// <summary>
	/// Its parent object must carry the TweenAlpha that Awake and DispBadStateText read to time
	/// text changes.
	/// </summary>
	public UILabel					m_labBadStateConunt;   // 状態異常カウントテキスト

	/// <summary>
	/// Battle record for this unit, set by SetMajinData; HP changes are copied back into its CurHP
	/// and Defeated so the record follows the unit's on-board state.
	/// </summary>
	private Battle.MajinData		m_btlData;
	/// <summary>
	/// Taken from TempDemonData.Type when that exists, otherwise from the base data's Type; cNum
	/// until SetMajinData runs.
	/// </summary>
	private GameDefine.EMajinType	m_moveType		= GameDefine.EMajinType.cNum;		// 歩く時の種類

	/* 複数体 動作エフェクト */
	public GameObject				m_fxOverlap;
	/// <summary>
	/// Indexed in step with the setList passed to SetFxOverlapActive.
	/// </summary>
	public GameObject[]				m_fxOverlapChildList;	// 操作者以外のみ
	/// <summary>
	/// Tracks the last state given to m_fxOverlap so SetFxOverlapActive only touches the objects
	/// when the state changes.
	/// </summary>
	private bool					m_isFriendEffectActive	= false;
	/// <summary>
	/// Extra armor added in CalcDamage before the armor divisor; SetFriendBonusArmor stores half
	/// the given value, e.g. 7 becomes 3.5.
	/// </summary>
	private float					m_friendBonusArmor		= 0;

	/* 未行動表示 */
	public GameObject				m_NoticeActed;		// 未行動表示オブジェクト
	/* 移動表示 */
	public GameObject				m_NoticeMoving;		// 移動予定位置表示オブジェクト

	/* 移動選択ユニットのアニメーション */
	public Animation				m_animMoveStart;
	public AnimationController		m_animMove;

	public GameObject				m_coopFriendCover;

	//モール用チャージ
	public GameObject				m_chargeTurnRoot;		//チャージ根幹
	public UILabel					m_labChargeTurn;		//貯めてるターン数
	public UILabel					m_labChargeMaxTurn;		//最大ターン数

	/// <summary>
	/// One entry per summoner type: UpdatetBadStateCount shows the entry at index (int)Summoner
	/// when the unit cannot be selected, skipping it if the array is shorter; all are hidden on
	/// defeat.
	/// </summary>
	public GameObject[]				m_ImmobileEff;			// 行動不能エフェクト

	/// <summary>
	/// Found in Awake by a scene search; the ether branch of ExecDefeatAnim needs this manager to
	/// be present in the scene.
	/// </summary>
	private BattleEtherFxMng		m_EtherFxMng = null;	// エーテルエフェクトマネージャ
	/// <summary>
	/// Index of the next status text shown by DispBadStateText; wraps to 0 when it reaches the list
	/// length.
	/// </summary>
	private int						m_CurrentBadState;
	private TweenAlpha				m_AlphaBadState;
	/// <summary>
	/// Latch for DispBadStateText: set when alpha rises above 0.9 and cleared once a new text is
	/// shown below 0.6, so the text changes once per fade cycle.
	/// </summary>
	private bool					m_isDispChange = true;
	/// <summary>
	/// Display strings built by UpdatetBadStateCount, one per crowd-control buff; Update cycles
	/// through them only when there are two or more.
	/// </summary>
	private List<string>			m_CurrentBadStateList = new List<string>();
	/// <summary>
	/// True while ExecDefeatAnim runs, from its first step until just before cost recovery; read
	/// through IsPlayDefeatAnim.
	/// </summary>
	private bool					m_isPlayDefeatAnim;

	//=========================================================================
	//	プロパティ
	//=========================================================================
	public Battle.MajinData BtlData
	{
		get { return m_btlData; }
	}

	public Majin MajinData
	{
		// Throws a NullReferenceException if SetMajinData has not run yet, since m_btlData is null
		// until then.
		get { return m_btlData.BaseData; }
	}

	public bool EnableMove { get; set; }

	public int SummonIndex { get; set; }

	public enum EAIType { ATTACK, DEFENCE }
	public EAIType AIType { get; set; }

	public bool IsEndSummon { get; set; }

	// 未行動表示中か
	public bool PreActive
	{
		// Reflects the active flag of the not-yet-acted marker, which SetActiveNoticeActed
		// controls.
		get { return m_NoticeActed.activeSelf; }
	}

	public bool IsSummonSkillUsed { get; set; }

	public GameDefine.EMajinType MajinType
	{
		get { return m_moveType; }
	}


	//=========================================================================
	//	初期設定
	//=========================================================================
	private void Awake()
	{
		m_objType = Battle.EObjectType.eMajin;
		m_enableElements		= true;
		m_EtherFxMng			= FindObjectOfType(typeof(BattleEtherFxMng)) as BattleEtherFxMng;
		m_ItemDropFxMng			= FindObjectOfType(typeof(BattleItemDropFxMng)) as BattleItemDropFxMng;
		/* 複数体 動作エフェクト */
		m_isFriendEffectActive	= false;
		// The overlap effect starts hidden so the first SetFxOverlapActive(true) sees a change and
		// turns it on.
		m_fxOverlap.SetActive( m_isFriendEffectActive );
		// Caches the fade tween from the status label's parent; DispBadStateText reloads it if it
		// is null.
		m_AlphaBadState			= m_labBadStateConunt.transform.parent.gameObject.GetComponent<TweenAlpha>();
		IsSummonSkillUsed		= false;
	}

	protected override void Update()
	{
		base.Update();

		// Cycling is only needed when several status effects share the one label; with a single
		// effect UpdatetBadStateCount has already set its text.
		if(m_CurrentBadStateList.Count > 1)
		{
			DispBadStateText();
		}
	}

	//=========================================================================
	/*!
	 *	@brief	悪魔データの更新
	*/
	//=========================================================================
	public void SetMajinData(Battle.ESummonerType summoner, Battle.MajinData btlData, Battle.ETypeChooseDrop isChooseType = Battle.ETypeChooseDrop.eRandum)
	{
		// Stores the record first, because the private overload and the methods it calls read
		// m_btlData, for example MoveRange, DropPermit and DropId.
		m_btlData = btlData;

		SetMajinData( summoner, m_btlData.BaseData, m_btlData.PlayerIndex, isChooseType);
	}

	/// <summary>
	/// Copies stat, attack, element, skill and charge data into this object's battle fields and
	/// sets up the icon, labels and drop. When TempDemonData is present it takes priority for
	/// attack data, movement type and icon assets.
	/// </summary>
	private void SetMajinData(Battle.ESummonerType summoner, Majin majin, int indexPlayer, Battle.ETypeChooseDrop isChooseType)
	{
		PlayerIndex = indexPlayer;
		// 召喚者
		SetSummoner(summoner);
		// 上=0 下=1
		Direction = (Battle.EDirection)((summoner == Battle.ESummonerType.eEnemy ? Battle.EDirection.eDown : Battle.EDirection.eUp));
		// HPの初期化
		SetMaxHP(majin.MaxHP);

		// TempDemonData, when set, decides the attack; otherwise the attack comes from AttackID.
		if (majin.TempDemonData != null) {
			m_attackData = Attack.GetAttackData (majin.TempDemonData);
		} else {
			m_attackData = Attack.GetAttackData( majin.AttackID );
		}
		ElementsList		= majin.ElementsList;

		if (majin.TempDemonData != null) {
			m_moveType = majin.TempDemonData.Type;
		} else {
			m_moveType = majin.Type;
		}

		// 防御属性の取得
		DefendElement		= majin.Elements;

		// スキルの初期化
		foreach(int skillCN in majin.SkillCNList)
		{
			AddSkill(skillCN);
		}

		// アイコンの初期化
		if ( m_icon != null )
		{
			if( majin.TempDemonData != null )
			{
				LoadIcon( majin.TempDemonData.AssetIconPath, majin.TempDemonData.AssetIconName );
			}

			//色塗り悪魔操作時にオブジェクトの位置と表示リソースの左右反転を行視に変更
			if ( summoner == Battle.ESummonerType.eEnemy )
			{
				//色塗り悪魔用の左右反転
				float x = m_icon.transform.localPosition.x;
				// Mirrors the icon's x offset for enemy units, e.g. 12 becomes -12, keeping y and
				// z.
				x *= -1.0f;
				m_icon.transform.localPosition = new Vector3( x, m_icon.transform.localPosition.y, m_icon.transform.localPosition.z );
			}

			// Both the element badge and its effect sprite show the defending element.
			m_element.spriteName	= Battle.GetElementsIconName( DefendElement );
			m_ElementEff.spriteName	= Battle.GetElementsIconName( DefendElement );
		}

		// GameObject名づけ
		gameObject.name = "majin_" + cIconNameSummoner[(int)summoner] + "_" + majin.MajinID;

		// プレイヤー勢力は他の悪魔を手前に表示する
		if ( summoner == Battle.ESummonerType.ePlayer )
		{
			// The prefab must carry a UIPanel here, because the result is used without a null
			// check.
			UIPanel	panel	= gameObject.GetComponent<UIPanel>();
			panel.depth		= panel.depth + 1;
		}

		// 射程範囲の初期化
		m_labRangeLimit.Init( m_attackData.MaxRange );
		// 移動範囲の初期化
		m_labMovement.Init( m_btlData.BaseData.MoveRange );

		// ドロップアイテムを設定
		if(summoner == Battle.ESummonerType.eEnemy && m_btlData.DropPermit)
		{
			// Only enemy units with DropPermit get a drop, and SetDropItem may still leave none.
			SetDropItem(m_btlData.DropId, isChooseType);
		}

		m_effType = m_btlData.BaseData.Attribute;

		// The status label starts hidden until UpdatetBadStateCount finds a crowd-control buff.
		m_labBadStateConunt.gameObject.SetActive(false);

		m_chargeTurn				= majin.ChargeTurn;
		m_chargeMaxTurn				= majin.ChargeLimit;
		m_chargeAttackRate			= majin.ChargeRate;
		// Refreshes the labels and gauge from the charge values just copied.
		UpdateChargeUI();
	}


	//=========================================================================
	/*!
	 *	@brief	スキルを追加
	*/
	//=========================================================================
	private void AddSkill(int cn)
	{
		// Looks the skill up by number; numbers that return null are skipped without error, and
		// each found skill is bound to this unit before it joins m_skillList.
		SkillBase	newSkill	= null;
		newSkill				= BRARIVELApp.SKillManager.GetNumToSkill	( cn );
		if (newSkill != null) {
			newSkill.SetMyObj (this);
			m_skillList.Add (newSkill);
		}
	}

	//=========================================================================
	/*!
	 *	@brief	対応攻撃力を取得
	*/
	//=========================================================================
	public override int GetPower(BattleObjBase targetObj, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit )
	{
		// Computes an element bonus from both element lists and passes it with the target's
		// position to the other overload, whose result depends only on base Power and the attack
		// buff; a miss then forces 0.
		int AttackPower = GetPower( targetObj.NodePos, GameDefine.GetElementBonus( this.ElementsList, targetObj.ElementsList ) );

		switch( hitState )
		{
		case GameDefine.EHitState.eMiss:  // 回避時
			AttackPower = 0;
			break;
		}
		return AttackPower;
	}


	public override bool IsHitAttack( int targetAvoid )
	{
		bool ret = false;

		// Aim is Sighting scaled by the aim buff and truncated, e.g. Sighting 50 with bonus 1.2
		// gives 60.
		int aim  = (int)(this.MajinData.Sighting * BuffStatus.m_fAimBonus);	// lv
		int avid = targetAvoid;

		// Enemy units in co-op go through IsHitAttackCoopEnemy; all other cases use IsHitAttack.
		if(GameStateManager.IsCoopPlay && Summoner == Battle.ESummonerType.eEnemy)
		{
			ret = Battle.IsHitAttackCoopEnemy( aim, avid );
		}
		else
		{
			ret = Battle.IsHitAttack( aim, avid );
		}
		return ret;
	}

	public override bool IsHitCC( int skillStrength )
	{
		bool ret = false;
		int hitprob;
		int skillstr = skillStrength;
		int immunity = GetImmunity();

		// Hit chance scales the default crowd-control probability by strength over immunity, e.g.
		// default 50, strength 30, immunity 60 gives 25.
		hitprob = (int)( BattleMain.GetInst().cDefaultCCProb * ( (float)skillstr / (float)immunity ) );
		// Random.Range with ints excludes the upper bound, so the roll is 0 to 100 inclusive, and
		// a roll equal to hitprob still hits.
		int randprob = UnityEngine.Random.Range(0, 101);

		// For non-enemy units in co-op outside the player's turn, the local roll is replaced by
		// GetCoopRandom's value.
		if(GameStateManager.IsCoopPlay && Summoner != Battle.ESummonerType.eEnemy && BattleMain.GetInst().IsPlayerTurn() == false)
		{
			randprob = PhotonDataBase.GetInst().GetCoopRandom();
		}

		ret = (randprob <= hitprob);

		return ret;
	}

	/// <summary>
	/// Returns raw Sighting without the aim buff that IsHitAttack applies, or 1 when there is no
	/// base data.
	/// </summary>
	public override int GetAim()
	{
		int ret = 1;

		if( BtlData.BaseData != null )
		{
			ret = BtlData.BaseData.Sighting;
		}

		return ret;
	}

	/// <summary>
	/// Evasion is Speed times the speed buff, truncated, or 1 without base data; any sleep,
	/// paralysis or petrification crowd-control buff forces it to 1, whatever its position in the
	/// list.
	/// </summary>
	public override int GetAvoid()
	{
		int ret = 1;

		if( BtlData.BaseData != null )
		{
			ret = (int)( BtlData.BaseData.Speed * BuffStatus.m_fSpeedBonus);
		}

		foreach( BuffData data in m_buffDataList )
		{
			if( data.m_buffKind != BuffData.eBuffKind.eCC )
			{
				continue;
			}

			if( data.m_ccKind == BuffData.eCCKind.eSleep   || 
				data.m_ccKind == BuffData.eCCKind.eParalyze||
				data.m_ccKind == BuffData.eCCKind.ePetrified )
			{
				ret = 1;	// 素早さ0　避けられない
			}
		}

		return ret;
	}

	/// <summary>
	/// Immunity is base Immunity times the immunity buff, truncated, or 1 without base data;
	/// IsHitCC divides by it.
	/// </summary>
	public override int GetImmunity()
	{
		int ret = 1;

		if( BtlData.BaseData != null )
		{
			ret = (int)( BtlData.BaseData.Immunity * BuffStatus.m_fImmunityBonus );
		}

		return ret;
	}

	/// <summary>
	/// The target is not used: base Power times the attack buff, truncated, e.g. 40 with 1.5 gives
	/// 60.
	/// </summary>
	public override int GetDirectAttackPower(BattleObjBase targetObj)
	{
		int power = 0;

		// 素の攻撃力
		power = BtlData.BaseData.Power;

		return (int)(power * BuffStatus.m_fAttackBonus);
	}

	/// <summary>
	/// Position and element bonus are not used here, so the result matches GetDirectAttackPower.
	/// </summary>
	public override int GetPower(SNodePos targetPos, float elementBonus)
	{
		int power = 0;

		// 素の攻撃力
		power = BtlData.BaseData.Power;

		return (int)(power * BuffStatus.m_fAttackBonus);
	}

	//==========================================================
	// 最強武器選択
	// 現在攻撃位置の取得のみ使用可（攻撃予約位置からでは取得不可)
	//==========================================================
	public override GameDefine.EMajinPart GetUseWeaponParts( SNodePos targetPos )
	{
		// cNum is the no-part result, returned for enemy units and when no part reaches the
		// target.
		GameDefine.EMajinPart partsKind = GameDefine.EMajinPart.cNum;

		if( Summoner == Battle.ESummonerType.eEnemy )	// 敵勢力は対応しない
		{
			return partsKind;
		}

		///////////////////////////////////////////////////
		// 攻撃対象に対して有効な武器のデータを作成
		List<powerPack>		powerList	= new List<powerPack>();

		MajinParts			parts;
		Attack				attackData;
		int					power;

		// Walks part indices 0 to 6 as EMajinPart values, skipping parts with no weapon or no
		// attack data.
		for( int i = 0; i < 7; ++i )
		{
			parts	 = MajinData.GetMajinPart( (GameDefine.EMajinPart)i );

			if( parts == null || parts.Weapon == null )
			{
				continue;
			}

			attackData= Attack.GetAttackData( parts.AttackID );

			if( attackData != null )
			{
				for( int attack = 0; attack < attackData.Range.Length; ++attack )
				{
					SNodePos	effectNode;
					// Each range offset becomes a board node relative to this unit's position and
					// facing; a part is added once for every offset that lands on the target.
					effectNode = Battle.GetDirectionNode( NodePos, attackData.Range[attack], Direction );

					if( targetPos.column == effectNode.column && targetPos.row == effectNode.row )
					{
						powerPack	newPowerData = new powerPack();

						// Candidate strength is the part attack's own Power, without buffs or
						// element bonus.
						power				= attackData.Power;

						newPowerData.power		= power;
						newPowerData.partsKind	= (GameDefine.EMajinPart)i;

						powerList.Add( newPowerData );
					}
				}
			}
		}

		///////////////////////////////////////////////////
		// 攻撃力順にソート
		if( powerList.Count > 0 )
		{
			// Sorted strongest first; List.Sort is not stable, so which of two equal-power parts
			// wins is not fixed.
			powerList.Sort( ComparePower );
			partsKind				= powerList[0].partsKind;
		}

		return partsKind;
	}

	//=========================================================================
	/*!
	 *	@brief	攻撃時のサウンド再生
	*/
	//=========================================================================
	public override void PlayAttackSE(float delay = 0)
	{
		Sound_Manager.SE.PlaySE( m_attackData.Sound ,false,delay);
	}


	//=========================================================================
	/*!
	 *	@brief	戦闘ステートからの非表示フラグ
	*/
	//=========================================================================
	public void CancelSummoned()
	{
		// Clears only the Summoned flag on the record; the game object is left as it is.
		m_btlData.Summoned = false;
	}

	/// <summary>
	/// Reduction is (Armor plus friend bonus) divided by cArmorContParam, scaled by the defence
	/// buff and the DEF weapon effect, and subtracted from the incoming damage, floored at 0.
	/// Example: Armor 20, bonus 4, divisor 2, both multipliers 1.0 gives 12, so 30 damage becomes
	/// 18.
	/// </summary>
	public override int CalcDamage(int damage)
	{
		float	resultDamage	= MajinData.Armor;
		resultDamage			+= m_friendBonusArmor;

		resultDamage		/= BattleMain.GetInst().cArmorContParam;
		return Mathf.Max( 0, (int)(damage - resultDamage * BuffStatus.m_fDefendBonus * GetWeaponEffect(WeaponEffectData.EWeaponEffectAddType.eDEF)));
	}

	//=========================================================================
	/*!
	 *	@brief	戦闘不能アニメーション
	*/
	//=========================================================================
	public override void PlayDefeatAnim() {
		// Enemies that will drop a box are reported before the coroutine starts, and the not-acted
		// marker is hidden.
		if(m_dropItem != null && m_dropItem.boxId != GameDefine.EBoxType.eNone)
			BattleMain.GetInst().AddItemDropDemon(m_dropItem.unitId);

		SetActiveNoticeActed(false);
		StartCoroutine( ExecDefeatAnim() );
	}

	/// <summary>
	/// Runs in stages: hide widgets and spawn the defeat effect, wait half a second, post the co-op
	/// log, wait for the defeat effect or the ether effect, start the drop animation, end the rush,
	/// then recover cost.
	/// </summary>
	private IEnumerator ExecDefeatAnim()
	{
		m_isPlayDefeatAnim = true;

		m_icon		.gameObject.SetActive(false);
		m_element	.gameObject.SetActive(false);
		m_ElementEff.gameObject.SetActive(false);
		m_arrowDir	.gameObject.SetActive(false);
		m_labMovement.gameObject.SetActive(false);
		m_labRangeLimit.gameObject.SetActive(false);
		m_coopFriendCover.SetActive(false);
		EnableCounterAnim(false);
		m_chargeTurnRoot.SetActive(false);
		m_labBadStateConunt.gameObject.SetActive(false);
		foreach(GameObject obj in m_ImmobileEff)
		{
			obj.SetActive(false);
		}

		// The effect is parented at the unit's origin; the wait loop below ends only when this
		// reference compares equal to null, which for a Unity object includes after it is
		// destroyed.
		m_defeatEffect = GameObject.Instantiate( m_prfDefeatEffect ) as GameObject;
		m_defeatEffect.transform.parent			= gameObject.transform;
		m_defeatEffect.transform.localPosition	= Vector3.zero;

		Sound_Manager.SE.PlaySE( ESEKind.eMAJIN_DEAD, false, 0);

		// ゲージ非表示
		if( m_chargeGaugeSprite != null )
		{
			m_chargeGaugeSprite.gameObject.SetActive(false);
		}

		yield return new WaitForSeconds(0.5f);

		//	メッセージ処理
		if ( GameStateManager.IsCoopPlay && BattleMain.GetInst().IsRush && Summoner == Battle.ESummonerType.eEnemy &&
			 PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader )
		{
			// In co-op rush battles only the area leader broadcasts the defeat message for
			// enemies, so it is sent once to all players.
			int idx = PhotonDataBase.GetListIndexByOwnerId( PhotonDataBase.GetInst().GetMyPhotonView().ownerId );
			PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel_SameSpot", PhotonTargets.All, idx, 11, ""+MajinData.Name );	//	そいつ倒された！
		}

		if ( Summoner == Battle.ESummonerType.eFriend ||
			 (Summoner == Battle.ESummonerType.eEnemy && !BattleMain.GetInst().m_enemyCtrl.m_isDispEther) )
		{
			//エーテル表示無しの時は撃破エフェクトの終了待ち
			while(m_defeatEffect != null)
			{
				// Friend units, and enemies when the enemy controller hides ether, wait for the
				// defeat effect; every other case plays the ether effect, flagged as enemy or not,
				// and waits for it.
				yield return true;
			}
		}
		else
		{
			// 撃破時エーテル表示
			m_EtherFxMng.PlayEffect( gameObject.transform, (Summoner == Battle.ESummonerType.eEnemy) );

			// 終了待ち
			while(m_EtherFxMng.IsPlaying == true)
			{
				yield return true;
			}
		}
		if(Summoner == Battle.ESummonerType.eEnemy)
		{
			if(m_dropItem != null && m_dropItem.boxId != GameDefine.EBoxType.eNone)
			{
				// Only enemies holding a real drop box start the drop coroutine here.
				PlayDropAnim();
				if(IsPlayDropAnim())
				{
					yield return true;
				}
			}
		}

		// ホールドオフをとく
		EndRush();

		// Cleared before cost recovery; friend units recover no cost, player units pass true and
		// enemies false to RecoverCost.
		m_isPlayDefeatAnim = false;

		if(Summoner != Battle.ESummonerType.eFriend)
		{
			BattleMain.GetInst().RecoverCost( m_btlData.BaseData.Cost, (Summoner != Battle.ESummonerType.eEnemy) );
		}
	}

	public override bool IsPlayDefeatAnim()
	{
		return m_isPlayDefeatAnim;
	}
	
	public override void PlayDropAnim()
	{
		StartCoroutine( ExecDropAnim() );
	}
	
	public override bool IsPlayDropAnim()
	{
		return m_isPlayItemDropAnim;
	}

	public void SetDeactive()
	{
		gameObject.SetActive(false);
	}

	//=========================================================================
	/*!
	 *	@brief	追撃ダメージ登録
	*/
	//=========================================================================
	public override void SetChaseDamage(int damage, BattleMajin regMajin, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit)
	{
		// 登録された悪魔を保存
		if(regMajin != null)
		{
			// One entry goes into m_chaseDamageMajin and one into m_chaseDamageList per call, null
			// included, keeping the two lists index-aligned.
			m_chaseDamageMajin.Add(regMajin);
		}
		else
		{
			m_chaseDamageMajin.Add(null);
		}

		// Damage is reduced by armor first, then scaled by the attacker's element bonus against
		// this unit and, on a critical hit, by the attacker's charge rate; without an attacker
		// only armor applies.
		var Damage = CalcDamage(damage);
		if( regMajin != null )
		{
			Damage = (int)(Damage * GameDefine.GetElementBonus( regMajin.ElementsList, this.ElementsList )); // 敵の耐性より防御計算
			if(hitState == GameDefine.EHitState.eCriticalHit)
			{
				Damage = (int)(Damage * regMajin.GetChargeRate());
			}
		}

		m_chaseDamageList.Add((int)Damage);

		// 悪魔個別にクリティカルしてるか
		if(hitState == GameDefine.EHitState.eCriticalHit)
		{
			// The flag is set here but not cleared here, so one critical among several chasers
			// marks the chase.
			m_isChaseCritical = true;
		}


	}

	//=========================================================================
	/*!
	 *	@brief	ダメージ登録
	*/
	//=========================================================================
	public override void SetDamage(int damage, BattleObjBase atkObjBase = null, GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit)
	{
		// A non-positive input is treated as a miss before armor is applied.
		if(damage <= 0)
		{
			hitState = GameDefine.EHitState.eMiss;
		}

		// Armor reduction comes before the status-effect damage boost; the base class then applies
		// the result to HP.
		int paraDamage = CalcDamage(damage);
		paraDamage = GetBadStateDamageUp(paraDamage);
		base.SetDamage(paraDamage,atkObjBase,hitState);

		// HP is mirrored into the record and status texts rebuilt; the unit is marked defeated at
		// 0 HP unless its item effect is eRevive.
		this.m_btlData.CurHP = HP;

		UpdatetBadStateCount();

		if(HP <= 0 && ItemEffect != GameDefine.EItemEffectType.eRevive)
		{
			m_btlData.Defeated = true;
		}

		if(GameStateManager.IsCoopPlay)
		{
			if(this.Summoner == Battle.ESummonerType.ePlayer)
			{
				// The co-op defence score counts the raw incoming damage, not the reduced amount.
				PhotonDataBase.GetInst().GetMyBattleController().AddDefenceScore(damage);
			}
		}

	}

	//=========================================================================
	/*!
	 *	@brief   削除処理
	*/
	//=========================================================================
	public override void DestroyBattleObject()
	{
		base.DestroyBattleObject();

		// Record HP is forced to 0 rather than copied from HP.
		m_btlData.CurHP = 0;
	}

	//=========================================================================
	/*!
	 *	@brief	ダメージ登録
	*/
	//=========================================================================
	public override void SetTrueDamage(int damage, BattleObjBase atkObjBase)
	{
		base.SetTrueDamage(damage,atkObjBase);
		// True damage skips CalcDamage and leaves Defeated untouched; only HP is copied back.
		this.m_btlData.CurHP = HP;
	}

	//=========================================================================
	/*!
	 *	@brief	ダッシュ
	*/
	//=========================================================================
	public override void RushDown()
	{
		base.RushDown();

		m_btlData.CurHP = HP;

		// Same defeat rule as SetDamage: 0 HP marks defeat unless the item effect is eRevive.
		if(HP <= 0 && ItemEffect != GameDefine.EItemEffectType.eRevive)
		{
			m_btlData.Defeated = true;
		}
	}

	//=========================================================================
	/*!
	 *	@brief	反撃のエフェクトアニメ再生ON/OFF
	*/
	//=========================================================================
	public void EnableCounterAnim(bool enable, bool add = false)
	{
		// While IsCoopRengeki is set in co-op, enemy units return before changing any counter
		// effect, including when disabling.
		if(GameStateManager.IsCoopPlay)
		{
			if(BattleMain.GetInst().IsCoopRengeki)
			{
				if(Summoner == Battle.ESummonerType.eEnemy)
				{
					return;
				}
			}
		}


		m_counterEffect.SetActive(enable);

		int		num	= 0;
		// Secondary effect slot: 1 for enemies, 0 otherwise; it is shown only when both add and
		// enable are true.
		if ( Summoner == Battle.ESummonerType.eEnemy )
		{
			num			= 1;
		}

		if (add==true && enable == true)
		{
			m_counterEffect2[num].SetActive(enable);
		}
		else
		{
			m_counterEffect2[num].SetActive(false);
		}
	}

	//=========================================================================
	/*!
	 *	@brief	悪魔が動く時の、アニメーション
	*/
	//=========================================================================
	public void PlayAttackAnim(bool reverse)
	{
		// Returns quietly without a tween; reverse plays it back and lowers icon depth to 0,
		// forward restarts it from the beginning and raises depth to 80.
		if(m_attackAnim == null)
		{
			return;
		}

		if(reverse == true)
		{
			m_attackAnim.PlayReverse();

			m_icon.depth = 0;			// 他よりアイコンを優先しない
		}
		else
		{
			m_attackAnim.ResetToBeginning();
			m_attackAnim.PlayForward();

			m_icon.depth = 80;			// 現状最前面に表示
		}
	}

	/// <summary>
	/// Treats a disabled tween as finished; needs m_attackAnim assigned.
	/// </summary>
	public bool IsEndAttackAnim()
	{
		if(m_attackAnim.enabled == false)
		{
			return true;
		}
		return false;
	}

	public void PlayAutoAttackAnim()
	{
		StartCoroutine( AutoAttackAnim());
	}

	/// <summary>
	/// Plays the attack tween forward, waits half a second after the next step, then plays it in
	/// reverse.
	/// </summary>
	public IEnumerator AutoAttackAnim()
	{
		PlayAttackAnim(false);

		yield return !IsEndAttackAnim();

		yield return new WaitForSeconds(0.5f);

		PlayAttackAnim(true);
	}
	
	//=========================================================================
	/*!
	 *	@brief	複数体動作時の動作モデル表示切替
	*/
	//=========================================================================
	public void SetFxOverlapActive( bool active, bool[] setList ) {
		// Acts only on a change of state; setList, when given, must have at least as many entries
		// as m_fxOverlapChildList, matched index for index.
		if ( m_isFriendEffectActive != active ) {
			
			m_isFriendEffectActive = active;
			
			m_fxOverlap.SetActive( active );
			
			
			if ( setList != null ) {
			
				for ( int n = 0; n < m_fxOverlapChildList.Length; n ++ ) {
					
					m_fxOverlapChildList[n].SetActive( setList[n] );
				}
				
			}
		}
	}
	
	public void SetFriendBonusArmor( int armor ) {
		m_friendBonusArmor	= (float)armor/ 2.0f;
	}

	//=========================================================================
	/*!
	 *	@brief	未行動表示 ON/OFF
	*/
	//=========================================================================
	public void SetActiveNoticeActed(bool active)
	{
		// The marker can be shown only for a live unit that can still be selected; otherwise it is
		// hidden whatever active says.
		bool actEnable = !IsDefeated() && IsAction( BuffData.eCCCheckActionList.eSelect );
		if(actEnable) {
			m_NoticeActed.SetActive(active);
		} else {
			m_NoticeActed.SetActive(false);
		}
	}
	
	//=========================================================================
	/*!
	 *	@brief	移動アクション ON/OFF
	*/
	//=========================================================================
	public void SetActiveNoticeMoving(bool active)
	{
		// 移動表示
		m_NoticeMoving.SetActive(active);

		// 表示切り替え
		if(active)
		{
			m_animMove.PlayInAnimation();
		}
		else
		{
			m_animMove.PlayOutAnimation();
		}
	}




	// 選択エフェクトの有効無効化
	public override void SetSelectEnable(bool moveEnable)
	{
		// Turning selection off also stops the scale tween and resets the icon to its stored
		// default size.
		m_isEnableEfc	= moveEnable;
		// 大きさ変更アニメーションパラメータ
		if( m_tweenEfcScale != null )
		{
			m_tweenEfcScale.enabled = moveEnable;
		}
		if(!moveEnable && m_icon != null)
		{
			m_icon.gameObject.transform.localScale = m_iconDefaultSize;
		}
	}

	public void SetFriendCover()
	{
		m_coopFriendCover.SetActive(true);
	}

	//==========================================================
	//加算分だけ返す。
	//==========================================================
	public float GetWeaponEffect(WeaponEffectData.EWeaponEffectAddType type)
	{
		// Starts at 1 and adds each listed effect's bonus for the chosen stat, floored at 0, so it
		// works as a multiplier: bonuses 0.2 and -0.1 give 1.1. Any other type returns 1.
		float ret = 1f;

		switch (type)
		{
		case WeaponEffectData.EWeaponEffectAddType.eATK:
			foreach (WeaponEffectData weaponEffectData in m_weaponEffectList)
			{
				ret += weaponEffectData.AddAtk;
			}
			break;
		case WeaponEffectData.EWeaponEffectAddType.eDEF:
			foreach (WeaponEffectData weaponEffectData in m_weaponEffectList)
			{
				ret += weaponEffectData.AddDef;
			}
			break;
		case WeaponEffectData.EWeaponEffectAddType.eAIM:
			foreach (WeaponEffectData weaponEffectData in m_weaponEffectList)
			{
				ret += weaponEffectData.AddAim;
			}
			break;
			
		}

		if (ret < 0)
		{
			ret = 0;
		}
		return ret;
	}

	public void ClearWeaponEffect()
	{
		m_weaponEffectList.Clear();
	}

	public void AddWeaponEffect(WeaponEffectData data)
	{
		m_weaponEffectList.Add(data);
	}

	//=========================================================================
	/*!
	 *	@brief	ドロップアイテム選出
	*/
	//=========================================================================
	public void SetDropItem(int no, Battle.ETypeChooseDrop isChooseType)
	{
		// PvP battles never set a drop; missing deck data also ends here.
		if (GameStateManager.IsPvP) return;

		BRARIVEL.Net.ResBattle.EnemyDeck.DeckDemon demon =
			BRARIVEL.Net.NetworkManager.ResponseCache.BATTLE.ENEMY_DECK.GetDeckDemonData(no);
		if (demon == null) return;

		// cyclePower stays 0 in tutorials or without TempDemonData; otherwise it is the race's
		// current cycle power divided by cMaxMoonPower.
		float cyclePower = 0f;
		// 敵悪魔の悪魔ドロップ決定テーブルを作る
		if (!TutorialController.IsTapLimit && GameStateManager.IsPvP == false && BtlData.BaseData.TempDemonData != null)
			cyclePower = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.DEMON.GetCyclePower(BtlData.BaseData.TempDemonData.Race, BRARIVEL.Net.NetworkManager.ServerTime.DateTime) / GameDefine.cMaxMoonPower;
		// Multiplier runs from 1 at zero cycle power to 1 plus cMoonDropRateBonus at full, with
		// Mathf.Lerp clamping t to 0..1. Example: bonus 0.5 and cycle 0.4 give 1.2.
		float calcRate = Mathf.Lerp(1f, 1f + BattleMain.GetInst().cMoonDropRateBonus, cyclePower);
		// eRandum rolls the drop, eForceDrop skips the roll, eForceNotDrop ends without a drop.
		switch (isChooseType)
		{
		case Battle.ETypeChooseDrop.eRandum:
			if (!ChooseItemDrop(demon.DROP, calcRate)) return;
			break;
		case Battle.ETypeChooseDrop.eForceDrop:
			break;
		case Battle.ETypeChooseDrop.eForceNotDrop:
			return;
		default:
			break;
		}

		// ドロップする前提に入る
		BRARIVEL.Net.ResBattle.DropInfo dropInfo =
			BRARIVEL.Net.NetworkManager.ResponseCache.BATTLE.DROP.GetDemonDropInfo(demon.NO);
		if (dropInfo == null) return;

		// The drop object is created only after drop info is found, so m_dropItem stays unchanged
		// when any check fails.
		m_dropItem = new DropItem();
		m_dropItem.unitId = demon.NO;
		SetBoxData(dropInfo);
	}

	//=========================================================================
	/*!
	 *	@brief	アイテム使用時のスキルCN取得
	*/
	//=========================================================================
	public override int GetItemSkillCN()
	{
		// Player units map ItemTemplateID through the inventory to its CN, 0 when not found; other
		// units return the ID itself.
		int ret = 0;
		if(this.Summoner == Battle.ESummonerType.ePlayer)
		{
			BRARIVEL.JunkData data = BRARIVELApp.InventoryData.GetJunkDataFromID(this.BtlData.BaseData.ItemTemplateID);
			if(data != null)
			{
				ret = data.CN;
			}
		}
		else
		{
			ret = this.BtlData.BaseData.ItemTemplateID;
		}
		return ret;
	}

	//=========================================================================
	/*!
	 *	@brief	アイテムの使用処理
	*/
	//=========================================================================
	public override void ItemUse()
	{
		// Only player units record the use, when TempDemonData exists, and reset their item ID to
		// 0.
		if(this.Summoner == Battle.ESummonerType.ePlayer)
		{
			if(this.m_btlData.BaseData.TempDemonData != null)
			{
				BattleMain.GetInst().AddItemUseDemon(this.m_btlData.BaseData.TempDemonData.ID);
			}
			this.m_btlData.BaseData.ItemTemplateID = 0;
		}
	}

	//=========================================================================
	/*!
	 *	@brief	追撃ダッシュ
	*/
	//=========================================================================
	public override void ChaseDown()
	{
		// Mirrors HP and applies the same defeat rule as SetDamage.
		base.ChaseDown();

		m_btlData.CurHP = HP;

		if(HP <= 0 && ItemEffect != GameDefine.EItemEffectType.eRevive)
		{
			m_btlData.Defeated = true;
		}
	}

	#region BadState

	// 状態異常カウントを更新
	public void UpdatetBadStateCount()
	{
		// Rebuilds from scratch: hides the label, then for each crowd-control buff shows it with
		// the name, plus "/" and remaining time for timed buffs, e.g. time 3 gives "name/3". The
		// label ends on the last buff's text.
		m_labBadStateConunt.gameObject.SetActive(false);
		m_CurrentBadStateList.Clear();
		string DispBadState = string.Empty;
		foreach( BuffData data in m_buffDataList )
		{
			if( data.m_buffKind != BuffData.eBuffKind.eCC )
			{
				continue;
			}

			m_labBadStateConunt.gameObject.SetActive(true);
			if(data.TimeRecoveryBuff())
			{
				DispBadState = data.m_name + "/" + data.GetTime().ToString();
			}
			else
			{
				DispBadState = data.m_name;
			}
			m_labBadStateConunt.text = DispBadState;
			m_CurrentBadStateList.Add(DispBadState);
		}

		// エフェクトのリセット
		foreach(GameObject obj in m_ImmobileEff)
		{
			// All immobile effects are reset, then only the one for this summoner is shown when
			// the unit cannot be selected.
			obj.SetActive(false);
		}
		
		// 行動不能エフェクト
		if( !IsAction( BuffData.eCCCheckActionList.eSelect ) && (int)Summoner < m_ImmobileEff.Length )
		{
			m_ImmobileEff[ (int)Summoner ].SetActive(true);
		}
	}

	private void DispBadStateText()
	{
		// Wraps the index when the list shrank or its end was reached.
		if(m_CurrentBadStateList.Count <= m_CurrentBadState)
		{
			m_CurrentBadState = 0;
		}

		if(m_AlphaBadState == null)
		{
			m_AlphaBadState		= m_labBadStateConunt.transform.parent.gameObject.GetComponent<TweenAlpha>();
		}

		// Text swaps while the fade is low, then locks until alpha rises above 0.9, giving one
		// change per fade cycle.
		if( m_AlphaBadState.value <  0.6f && m_isDispChange == true)
		{
			m_labBadStateConunt.text = m_CurrentBadStateList[m_CurrentBadState++];
			m_isDispChange = false;
		}

		if( m_AlphaBadState.value > 0.9f && m_isDispChange == false )
		{
			m_isDispChange = true;
		}
	}
	#endregion
	
	/// <summary>
	/// Labels always show the raw values; the gauge fill is turn over max, e.g. 2 of 4 gives 0.5,
	/// while a max of 0 or less gives 0 and skips the max animation. Reaching max restarts that
	/// animation, otherwise it is disabled.
	/// </summary>
	public override void UpdateChargeUI()
	{
		m_labChargeTurn.text		= m_chargeTurn.ToString();
		m_labChargeMaxTurn.text		= m_chargeMaxTurn.ToString();
		
		if(m_chargeMaxTurn <= 0)
		{
			if(m_chargeGaugeSprite != null)
			{
				m_chargeGaugeSprite.fillAmount	= 0;
			}
			return;
		}
		
		if(m_chargeGaugeSprite != null)
		{
			m_chargeGaugeSprite.fillAmount		= (float)m_chargeTurn/(float)m_chargeMaxTurn;
		}
		
		if(m_chargeTurn >= m_chargeMaxTurn)
		{
			m_chargeMaxAnimation.PlayForward();
			m_chargeMaxAnimation.ResetToBeginning();
		}
		else
		{
			m_chargeMaxAnimation.enabled	= false;
		}
	}

	public override void OnSetItemHeal(int heal, int SkillNum)
	{
		base.OnSetItemHeal(heal,SkillNum);
		// Copies the healed HP back into the record.
		this.m_btlData.CurHP = HP;
	}
}
