/*
 * A grid-placed weapon that takes part in battle. One of the SetWeaponsData overloads must run
 * first: it sets the side, facing, master data, attack data and icons that almost every other
 * method reads. Range queries rotate each attack-range offset around the weapon's own NodePos by
 * its Direction. The trap path has two steps. CheckActivateWeapon marks the weapon and queues it
 * in the caller's list. Later, SetActivateWeaponEffect damages opposing units in range, syncs over
 * Photon, spawns explosion effects and force-defeats the weapon. The sonar coroutine reveals
 * opposing mines in range, and defeat is reported to BattleMain only after the defeat effect
 * object is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using static GameDefine;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using static BRARIVEL.Net.ResBattle;

/// <summary>
/// オブジェクト：武器
///  エフェクト演出付きで作成
/// </summary>
public class BattleWeapons : BattleObjBase {
	/// <summary>
	/// Forced effect type handed to SetOnGridEff for each mine the sonar detects.
	/// </summary>
	private const int EffDetect = 9;
	//-------------------------------
	/// <summary>
	/// アイコンアニメーション
	/// </summary>
	public AnimationController m_animIcon;
	/// <summary>
	/// 武器データ
	/// </summary>
	public PlayerWeapons PlayerWeaponsData { get; set; }
	/// <summary>
	///  外部参照は無しでよい
	/// </summary>
	private Weapons m_weaponsData;
	/// <summary>
	/// 武器データ
	/// </summary>
	public Weapons WeaponsData { get { return m_weaponsData; } }
	/// <summary>
	/// 倒されたエフェクト
	/// </summary>
	GameObject m_defeatEffect;
	/// <summary>
	/// 倒されたエフェクト
	/// </summary>
	public GameObject m_prfDefeatEffect;
	/// <summary>
	/// 移動不可能エリアエフェクト
	/// </summary>
	public GameObject m_prfMoveUnableObjEffect;
	/// <summary>
	/// ウェポンレベルアイコン
	/// </summary>
	public UISprite m_weaponLevelIcon;
	/// <summary>
	/// 射程距離ラベル
	/// </summary>
	public NumberSprite m_labRangeLimit;

	/// <summary>
	/// アイコンベース
	/// </summary>
	public UISprite m_iconBase;

	// ------------------------------
	// 起動「機雷」で使う
	
	bool m_activated;
	/// <summary>
	/// Set together with m_activated when CheckActivateWeapon triggers this weapon.
	/// </summary>
	BattleMajin m_activateMajin;

	public GameObject m_HitEffect;


	/// <summary>
	/// 灯台の発見エフェクト
	/// </summary>
	public GameObject m_prfSearch;

	/// <summary>
	/// 射撃の狙う位置
	/// </summary>
	Vector3 m_TargetPos;

	/// <summary>
	/// 召喚ジンが選択されている時の演出位置を指定する
	/// </summary>
	Vector3 m_SetEffPos;
	//-----------------------------------------
	//-----------------------------------------
	// 外部参照は無しでよい


	bool m_SetGrid = false;

	bool m_isPlaySE = false;

	/// <summary>
	/// Set by PlayDefeatAnim. CheckIsDefeatAnim reports the defeat only when this is true.
	/// </summary>
	bool m_isPlayDefeatAnim = false;
	//-------------------------------

	void Awake() {
		// Tags the object as a weapon and looks up the item-drop effect manager in the scene.
		m_objType = Battle.EObjectType.eWeapon;
		m_ItemDropFxMng = FindObjectOfType( typeof(BattleItemDropFxMng) ) as BattleItemDropFxMng;
	}


	//-----------------------------------------
	
	/// <summary>
	/// 武器のデータをセットする
	/// </summary>
	public void SetWeaponsData(Battle.ESummonerType summoner, EWeaponsID id, int indexPlayer = -1) {
		// 所属する召喚士をセットする
		SetSummoner(summoner);

		// Weapons on any non-enemy side face up and enemy weapons face down. This facing rotates
		// every range offset in the grid lookups below.
		if (summoner != Battle.ESummonerType.eEnemy) {
			//自軍
			Direction = Battle.EDirection.eUp;
		} else {
			Direction = Battle.EDirection.eDown;
		}
		
		//マスターから武器データを取得する
		m_weaponsData = Weapons.GetWeaponsData(id);
		//境界線の最大HPを指定する
		SetMaxHP(m_weaponsData.MaxHP);

		//アイコンがあったらデータをセットする
		if (m_icon != null) {
			// Enemy weapons, and any weapon without a player index, get a mirrored icon by
			// negating its x scale.
			if (summoner == Battle.ESummonerType.eEnemy || indexPlayer < 0) {
				Vector3 angle = m_icon.transform.localScale;
				angle.x *= -1;
				m_icon.transform.localScale = angle;
			}

			m_element.spriteName = Battle.GetElementsIconName(m_weaponsData.Elements);
		}

		//属性をセットする
		DefendElement = m_weaponsData.Elements;
		//攻撃データを取得
		if (PlayerWeaponsData.BRARIVELWeaponData != null) {
			m_attackData = Attack.GetAttackData( PlayerWeaponsData.BRARIVELWeaponData );
			if (m_weaponLevelIcon != null) {
				m_weaponLevelIcon.spriteName = PlayerWeaponsData.BRARIVELWeaponData.AssetLevelName;
			}
		}

		//射程距離ラベルを表示する
		m_labRangeLimit.Init(m_attackData.MaxRange);
		//エフェクトを格納する
		m_effType = m_weaponsData.EffType;
	}

	/// <summary>
	/// Same setup as the overload above, but it takes the PlayerWeapons record directly instead of
	/// looking it up by ID.
	/// </summary>
	public void SetWeaponsData(Battle.ESummonerType summoner, PlayerWeapons info, int indexPlayer = -1) {
		//バトルに出現する武器情報
		// 所属する召喚士をセットする
		SetSummoner(summoner);

		if (summoner != Battle.ESummonerType.eEnemy) {
			//自軍
			Direction = Battle.EDirection.eUp;
		} else {
			Direction = Battle.EDirection.eDown;
		}
		//マスターから武器データを取得する
		m_weaponsData = info;
		//境界線の最大HPを指定する
		SetMaxHP(m_weaponsData.MaxHP);

		//アイコンがあったらデータをセットする
		if (m_icon != null) {
			// Both branches load the same icon. Enemy or unowned weapons get a fixed base sprite
			// and a mirrored icon. Owned weapons get a base sprite that includes the two-digit
			// index, so PlayerIndex 2 gives "icon_base_weapon_02".
			if (summoner == Battle.ESummonerType.eEnemy || m_weaponsData.PlayerIndex < 0) {
				LoadIcon( info.BRARIVELWeaponData.AssetIconPath, info.BRARIVELWeaponData.AssetIconName );
				m_iconBase.spriteName = "icon_base_weapon_teki";
				Vector3 angle = m_icon.transform.localScale;
				angle.x *= -1;
				m_icon.transform.localScale = angle;
			}
			else {
				LoadIcon( info.BRARIVELWeaponData.AssetIconPath, info.BRARIVELWeaponData.AssetIconName );
				m_iconBase.spriteName = string.Format( "icon_base_weapon_{0:D2}", m_weaponsData.PlayerIndex );
			}

			m_element.spriteName = Battle.GetElementsIconName(m_weaponsData.Elements);
		}

		//属性をセットする
		DefendElement = m_weaponsData.Elements;
		//攻撃データを取得
		if (info.BRARIVELWeaponData != null) {
			m_attackData = Attack.GetAttackData( info.BRARIVELWeaponData );
			if (m_weaponLevelIcon != null) {
				m_weaponLevelIcon.spriteName = info.BRARIVELWeaponData.AssetLevelName;
			}
		}

		//射程距離ラベルを表示する
		m_labRangeLimit.Init(m_attackData.MaxRange);

		// Mines start hidden; sonar can later reveal them through SetHide(false, ...).
		if (m_weaponsData.Type == EWeaponsType.eMine) {
			SetHide(true, summoner);
		}
		//エフェクトを格納する
		m_effType = info.BRARIVELWeaponData.AtkEffectType;
	}

	/// <summary>
	/// 攻撃効果SE再生
	/// </summary>
	public override void PlayAttackSE(float delay=0) {

		// Maps the attack effect type to a sound; radar and detection share one sound, and
		// unlisted types play nothing.
		switch ((EWeaponAtkEffectType)m_effType) {
		case EWeaponAtkEffectType.eBom:
			Sound_Manager.SE.PlaySE(ESEKind.eBOMB_HIT, false, delay);
			break;
		case EWeaponAtkEffectType.eVirus:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_BAIO, false, delay);
			break;
		case EWeaponAtkEffectType.eTorabasami:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_STEEL_TRAP, false, delay);
			break;
		case EWeaponAtkEffectType.ePitfall:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_PITFALL, false, delay);
			break;
		case EWeaponAtkEffectType.eFlare_A:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_FLARE_SCHOTT, false, delay);
			break;
		case EWeaponAtkEffectType.eFlare_B:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_FLARE_HIT, false, delay);
			break;
		case EWeaponAtkEffectType.eCurrentFence:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_ELECTRICAL, false, delay);
			break;
		case EWeaponAtkEffectType.eRadar:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_RAY, false, delay);
			break;
		case EWeaponAtkEffectType.eDetection:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_RAY, false, delay);
			break;
		case EWeaponAtkEffectType.eCannon:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_AUTOCANNON, false, delay);
			break;
		case EWeaponAtkEffectType.eArtillery:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_CANNON, false, delay);
			break;
		case EWeaponAtkEffectType.eMachineGun:
			Sound_Manager.SE.PlaySE(ESEKind.eWEPON_MACHINE_GUN, false, delay);
			break;
		default:
			break;
		}

		
	}

	/// <summary>
	/// 攻撃エフェクトの発生位置
	/// </summary>

	public void SetAttckEffect(float DestroyTime = 0 , float delay=0, int ForceEffType = -1 , bool PlaySE = true) {

		// The sound plays even when no hit effect prefab is assigned.
		if (PlaySE) {
			PlayAttackSE(delay);
		}

		if (m_HitEffect == null) {
			return;
		}

		GameObject effect;
		// Once SetOnGridEff has set m_SetGrid it is not cleared anywhere in this class, so later
		// effects also spawn at the last grid position.
		effect = Instantiate(m_HitEffect, m_SetGrid ? m_SetEffPos : this.transform.position, Quaternion.identity) as GameObject;
		effect.transform.parent = this.gameObject.transform;
		Battle2DHitEff script = effect.GetComponent<Battle2DHitEff>();
		if (script != null) {
			// ForceEffType -1 means the weapon's own effect type is used.
			script.SetEffType(ForceEffType==-1?m_effType:ForceEffType, true, IsAttackWeapon());
			// Only autocannon, cannon and machine gun effects are turned toward m_TargetPos, which
			// holds whatever the last SetAttckEffect(target) call stored.
			if (IsAttackWeapon()) {
				effect.transform.LookAt(m_TargetPos);
			}
		}
		script.m_LifeTime = 99f;

		//second後にオブジェクトを削除指定に破棄
		if (DestroyTime != 0) {
			// A DestroyTime of 0 leaves the effect alive; this method never removes it in that
			// case.
			Destroy(effect, DestroyTime);
		}
	}

	/// <summary>
	/// Stores the target's position for aiming, then plays the default effect with sound.
	/// </summary>
	public void SetAttckEffect(BattleObjBase TargetObj) {
		m_TargetPos = TargetObj.transform.position;
		SetAttckEffect();
	}

	/// <summary>
	/// Moves the effect spawn point onto a grid cell before delegating to SetAttckEffect.
	/// </summary>
	private void SetOnGridEff(Vector3 SetPos ,float DestroyTime = 0, float delay = 0, int ForceEffType = -1, bool PlaySE = true) {
		m_SetEffPos = SetPos;
		m_SetGrid = true;

		SetAttckEffect(DestroyTime , delay , ForceEffType , PlaySE);
	}

	/// <summary>
	/// 置き型を撤去
	/// </summary>
	public override void PlayDefeatAnim() {
		// The defeat effect is parented to the weapon at its local origin, and the icon, element,
		// range and level visuals are hidden.
		m_defeatEffect = Instantiate( m_prfDefeatEffect );
		m_defeatEffect.transform.parent = gameObject.transform;
		m_defeatEffect.transform.localPosition = Vector3.zero;

		Sound_Manager.SE.PlaySE(ESEKind.eMAJIN_DEAD);
		m_isPlayDefeatAnim = true;

		m_icon.gameObject.SetActive( false );
		m_element.gameObject.SetActive( false );
		m_labRangeLimit.gameObject.SetActive( false );
		m_weaponLevelIcon.gameObject.SetActive( false );

		// A drop is reported only when an item exists and its box type is not eNone.
		if( m_dropItem != null && m_dropItem.boxId != GameDefine.EBoxType.eNone )
		{
			BattleMain.GetInst().AddItemDropWeapon( m_dropItem.unitId );
		}

		// Polls until the defeat effect object is gone, then notifies BattleMain.
		StartCoroutine( CheckIsDefeatAnim() );
	}

	/// <summary>
	/// 撤去アニメ中か
	/// </summary>
	public override bool IsPlayDefeatAnim() {
		// Unity destroyed objects compare equal to null, so this turns false once the defeat
		// effect destroys itself.
		return m_isPlayDefeatAnim && m_defeatEffect != null;
	}

	/// <summary>
	/// 進行具合エリアのアニメを実行するか否か
	/// </summary>
	public void SetMoveEnbaleAnim( bool enable, Battle.ESummonerType summoner = Battle.ESummonerType.ePlayer, EMajinType type = EMajinType.eBiped ) {
		// For an active highlight, the blocked-area effect shows unless the move type for the
		// unit's kind (winged or ground) and side is OnWeapon. Passing false hides it in every
		// case.
		if (enable == true) {
			if (type == EMajinType.eWinged) {
				//移動タイプを取得する
				EWeaponMoveType moveType = m_weaponsData.AllySkyMoveType;
				//味方か敵かを
				if (summoner == Battle.ESummonerType.eEnemy) {
					moveType = m_weaponsData.EnemySkyMoveType;
				}
				//エフェクトを再生する
				if (moveType == EWeaponMoveType.OnWeapon) {
					m_prfMoveUnableObjEffect.SetActive(false);
				}
				else {
					m_prfMoveUnableObjEffect.SetActive(true);
				}
			}
			else {
				//移動タイプを取得する
				EWeaponMoveType moveType = m_weaponsData.AllyGrandMoveType;
				//味方か敵かを
				if (summoner == Battle.ESummonerType.eEnemy) {
					moveType = m_weaponsData.EnemyGrandMoveType;
				}
				//エフェクトを再生する
				if (moveType == EWeaponMoveType.OnWeapon) {
					m_prfMoveUnableObjEffect.SetActive(false);
				}
				else {
					m_prfMoveUnableObjEffect.SetActive(true);
				}
			}
		}
		else {
			//全てのオブジェクトを停止する
			m_prfMoveUnableObjEffect.SetActive(false);
		}
	}

	/// <summary>
	/// その上に乗れるかどうかを調べる
	/// </summary>
	public bool IsOnEnbale(EMajinType type, Battle.ESummonerType summoner) {
		// Only OnWeapon lets a unit stand on the weapon. Ally or enemy sky or ground columns are
		// chosen by side and unit kind.
		if (type == EMajinType.eWinged) {
			//移動タイプを取得する
			EWeaponMoveType moveType = m_weaponsData.AllySkyMoveType;
			//味方か敵かを
			if (summoner == Battle.ESummonerType.eEnemy) {
				moveType = m_weaponsData.EnemySkyMoveType;
			}
			//通れるかどうかを返す
			if (moveType == EWeaponMoveType.OnWeapon) {
				return true;
			} else {
				return false;
			}
		}
		else {
			//移動タイプを取得する
			EWeaponMoveType moveType = m_weaponsData.AllyGrandMoveType;
			//味方か敵かを
			if (summoner == Battle.ESummonerType.eEnemy) {
				moveType = m_weaponsData.EnemyGrandMoveType;
			}
			//通れるかどうかを返す
			if (moveType == EWeaponMoveType.OnWeapon) {
				return true;
			} else {
				return false;
			}
		}
	}

	/// <summary>
	/// その上に通ることが出来るかどうか
	/// </summary>
	public bool IsThroughEnbale(EMajinType type, Battle.ESummonerType summoner) {
		// Every move type except DontThroughWeapon lets a unit pass, so OnWeapon allows both
		// passing and standing.
		if (type == EMajinType.eWinged) {
			//移動タイプを取得する
			EWeaponMoveType moveType = m_weaponsData.AllySkyMoveType;
			//味方か敵かを
			if (summoner == Battle.ESummonerType.eEnemy) {
				moveType = m_weaponsData.EnemySkyMoveType;
			}
			//通れるかどうかを返す
			if (moveType == EWeaponMoveType.DontThroughWeapon) {
				return false;
			} else {
				return true;
			}
		}
		else {
			//移動タイプを取得する
			EWeaponMoveType moveType = m_weaponsData.AllyGrandMoveType;
			//味方か敵かを
			if (summoner == Battle.ESummonerType.eEnemy) {
				moveType = m_weaponsData.EnemyGrandMoveType;
			}
			//通れるかどうかを返す
			if (moveType == EWeaponMoveType.DontThroughWeapon) {
				return false;
			} else {
				return true;
			}
		}
	}
	//-----------------------------------------
	public bool IsAttackWeapon() {
		// These three types aim their hit effect at the target and get the autocannon check in
		// GetPower.
		if (
			m_weaponsData.Type == EWeaponsType.eAutocannon ||
			m_weaponsData.Type == EWeaponsType.eCannon ||
			m_weaponsData.Type == EWeaponsType.eMachineGun ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// 攻撃力を取得
	/// </summary>
	public override int GetPower( BattleObjBase target, EHitState hitState = EHitState.eNormalHit ) {

		// Base power is scaled by the buff multiplier and truncated: power 100 with a 1.2 bonus
		// gives 120.
		int power = (int)( AttackData.Power * BuffStatus.m_fAttackBonus );
		// Autocannons get an extra multiplier only against winged units.
		if (m_weaponsData.Type == EWeaponsType.eAutocannon) {
			BattleMajin majin = target.GetComponent<BattleMajin>();
			if (majin && majin.MajinType == EMajinType.eWinged)
			{
				power = (int)(power * BattleMain.GetInst().cAutocannonDamageBonus);
			}
		}

		switch (hitState)
		{
			// A miss zeroes the power after all bonuses.
			case EHitState.eMiss:
				power = 0;
				break;
			default:
				break;
		}

		return power;
	}

	/// <summary>
	/// ジンがこの武器の効果範囲内にいるかを返す
	/// </summary>
	public bool OnWeaponEffectArea(BattleMajin majin, BattleGridMng gridMng) {

		// Returns true at the first rotated range cell whose occupant is exactly this unit. Cells
		// off the grid are skipped.
		bool isInclude = false;

		if (m_attackData == null) {
			return false;
		}
		//範囲分のセルを取得
		foreach (SNodePos node in m_attackData.Range) {
			//保持しているセルを参照
			//攻撃範囲に含まれているかと
			BattleGridNode pAtkNode = gridMng.GetGridNode(Battle.GetDirectionNode(NodePos, node, Direction));
			//保持していなかったらこれ以下の処理は行わない
			if (pAtkNode == null) {
				continue;
			}
			//選択した人型に合致するかを判定
			if (pAtkNode != null &&
				pAtkNode.Majin == majin) {
				isInclude = true;

				break;
			}
		}
		return isInclude;
	}

	/// <summary>
	/// 自身の武器の効果がジンに対しての回復の場合、回復オブジェクトを返す
	/// </summary>
	public WeaponEffectData GetWeaponEffectForMajin(BattleMajin majin, BattleGridMng gridMng) {
		// Only the first skill is read. Codes 302, 303, 304 and 401 apply only to units on the
		// weapon's own side, while 305 applies to either side. Any other code, or a unit out of
		// range, returns null.
		WeaponEffectData weaponEffect = null;
		//ジンがこの武器の攻撃範囲内にいるかを返す
		if (OnWeaponEffectArea(majin, gridMng) && PlayerWeaponsData.BRARIVELWeaponData != null) {
				//回復効果であれば返す
				if (PlayerWeaponsData.BRARIVELWeaponData.Skills != null && PlayerWeaponsData.BRARIVELWeaponData.Skills.Length > 0) {
					BRARIVEL.Net.Classes.Skill skill = PlayerWeaponsData.BRARIVELWeaponData.Skills[0];
					if (skill != null)
					{
						switch (skill.SKILL_CN)
						{
							// 土のう
							case 302:
								if (majin.Summoner == Summoner)
								{
									weaponEffect = new WeaponEffectData(0f, BattleMain.GetInst().cSandbagDefenseBonus, 0f);
								}
								break;
							// たこつぼ
							case 303:
								if (majin.Summoner == Summoner)
								{
									weaponEffect = new WeaponEffectData(0f, BattleMain.GetInst().cDugoutDefenseBonus, 0f);
								}
								break;
							// トーチカ
							case 304:
								if (majin.Summoner == Summoner)
								{
									weaponEffect = new WeaponEffectData(0f, BattleMain.GetInst().cPillBoxDefenseBonus, 0f);
								}
								break;
							// バリケード
							case 305:
								weaponEffect = new WeaponEffectData(0f, BattleMain.GetInst().cBarricadeDefenseBonus, 0f);
								break;
							// 構築陣地
							case 401:
								if (majin.Summoner == Summoner) {
									weaponEffect = new WeaponEffectData(0f, BattleMain.GetInst().cCampDefenseBonus, BattleMain.GetInst().cCampAimBonus);
								}
								break;
						}
					}
				}
		}

		return weaponEffect;
	}

	/// <summary>
	/// ドロップアイテムをセットする
	/// </summary>
	public void SetDropItem( int no, bool isFroce = false ) {

		// PvP battles never get weapon drops.
		if (GameStateManager.IsPvP)
		{
			return;
		}

		EnemyDeck.DeckWeapon data = NetworkManager.ResponseCache.BATTLE.ENEMY_DECK.GetDeckWeaponData( no );
		if( data == null ) {
			return;
		}

		// isFroce skips the drop-chance roll but still needs deck data for this number.
		if( !isFroce ) {
			if( !ChooseItemDrop( data.DROP ) ) {
				return;
			}
		}

		m_dropItem = new DropItem();
		m_dropItem.unitId = data.NO;

		DropInfo dropInfo = NetworkManager.ResponseCache.BATTLE.DROP.GetWeaponDropInfo( data.NO );
		SetBoxData( dropInfo );
	}

	/// <summary>
	/// ドロップアイテム演出
	/// </summary>
	public override void PlayDropAnim() {
		StartCoroutine( ExecDropAnim() );
	}

	/// <summary>
	/// アイテムのドロップアニメ中か
	/// </summary>
	public override bool IsPlayDropAnim() {
		return m_isPlayItemDropAnim;
	}

	/// <summary>
	/// 自身の武器の効果がジンに対しての回復の場合、回復する
	/// </summary>
	public void SetWeaponEffectHealForMajin( BattleMajin majin, BattleGridMng gridMng ) {
		//ジンがこの武器の攻撃範囲内にいるかを返す
		if (OnWeaponEffectArea(majin, gridMng) && PlayerWeaponsData.BRARIVELWeaponData!=null) {
			//回復効果であれば回復する
			if (PlayerWeaponsData.BRARIVELWeaponData.Skills != null &&
				PlayerWeaponsData.BRARIVELWeaponData.Skills.Length > 0) {
				BRARIVEL.Net.Classes.Skill skill = PlayerWeaponsData.BRARIVELWeaponData.Skills[0];
				if (skill != null) {
					// Code 402 heals only live units on the weapon's own side, using the tent heal
					// constant.
					switch( skill.SKILL_CN )
					{
						// 医療テント
					case 402:
					{
						// 生きてて同じ勢力のみ
						if( ( majin.IsDefeated() == false ) && (majin.Summoner == Summoner) )
						{
							//回復をする
							majin.SetHeal( BattleMain.GetInst().cMedicaltentHealParcent );
						}
						break;
					}
					}
				}
			}
		}
	}

	/// <summary>
	/// 任意のジンが対象かを判断する
	/// </summary>
	public void CheckActivateWeapon(BattleMajin majin, List<BattleWeapons> activateList, LinkedList<BattleGridNode> nodes) {
		// Defeated weapons ignore triggers, and only units on the opposing side can trigger the
		// weapon.
		if ( IsDefeated()) {
			return;
		}
			
		//ターゲットでなければ抜ける
		if (!IsEffectTargetSummonerType(majin.Summoner, Summoner)) {
			return;
		}

		//範囲分のセルを取得
		foreach (BattleGridNode node in nodes) {
			//位置が一致していたら
			if (m_nodePos.column == node.NodePos.column &&
				m_nodePos.row == node.NodePos.row) {
				//条件合致していたら
				if (!IsHitActivateWeapon(majin)) {
					continue;
				}
				//起動オブジェクトを追加
				m_activated = true;
				m_activateMajin = majin;
				//管理リストにない場合は追加する
				if (!activateList.Contains(this)) {
					activateList.Add(this);
				}
				continue;
			}
		}
	}

	/// <summary>
	/// 当てたいジンをヒットするかを判定する
	/// </summary>
	public bool IsHitActivateWeapon( BattleMajin majin ) {
		if( PlayerWeaponsData.BRARIVELWeaponData == null ) {
			return false;
		}
		if( PlayerWeaponsData.BRARIVELWeaponData.Skills == null ||
			PlayerWeaponsData.BRARIVELWeaponData.Skills.Length <= 0 ) {
			return false;
		}
		BRARIVEL.Net.Classes.Skill skill = PlayerWeaponsData.BRARIVELWeaponData.Skills[ 0 ];
		if( skill == null ) {
			return false;
		}

		// Code 201 triggers on every non-winged unit and 202 only on winged ones. Any other code,
		// or missing skill data, never triggers.
		switch( skill.SKILL_CN )
		{
		// ABT
		case 201:
			return ( majin.MajinType != EMajinType.eWinged );
		// AT
		case 202:
			return ( majin.MajinType == EMajinType.eWinged );
		}

		return false;
	}

	/// <summary>
	/// 攻撃対象とするか
	/// </summary>
	public bool IsEffectTargetSummonerType( Battle.ESummonerType target, Battle.ESummonerType src ) {
		// An enemy weapon targets every non-enemy side, and any other weapon targets only the
		// enemy side: a player weapon against a player unit returns false.
		if( src == Battle.ESummonerType.eEnemy ) {
			return ( target != Battle.ESummonerType.eEnemy );
		} else {
			return ( target == Battle.ESummonerType.eEnemy );
		}
	}

	/// <summary>
	/// 起動エフェクトのセットを行う
	/// </summary>
	public void SetActivateWeaponEffect(LinkedList<BattleMajin> majins, BattleGridMng gridMng) {
		// Co-op sends raw coordinates. PvP mirrors the column as cGridColumnNum - 1 - column, so
		// the first and last columns swap for the opponent.
		if (GameStateManager.IsCoopPlay) {
			//起動状態であることを通信を介して知らせる
			PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendWeaponState", PhotonTargets.Others, 0, NodePos.column, NodePos.row);
			//バトルの通知UI
			BattleMain.GetInst().SetWeaponActiveMessage(this);
		}
		else if (GameStateManager.IsPvP) { 
			PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendWeaponState",
				PhotonTargets.Others, 0, (Battle.cGridColumnNum - 1 - NodePos.column), NodePos.row );
		}

		//指定範囲に該当する人型ごとに判定する
		foreach (BattleMajin majin in majins) {
			//効果範囲外なら
			if (!OnWeaponEffectArea(majin, gridMng)) {
				//位置を見て判定する
				if( majin.NodePos.row != NodePos.row || majin.NodePos.column != NodePos.column ) {
					// A unit outside the range still counts if it stands on the weapon's own cell.
					continue;
				}
			}
			//ターゲットでなければ抜ける
			if (!IsEffectTargetSummonerType(majin.Summoner, Summoner)) {
				continue;
			}
			//条件合致していたら
			if (!IsHitActivateWeapon(majin)) {
				continue;
			}
			//破棄されていたら飛ばす
			if (majin.IsDefeated()) {
				continue;
			}
			//ダメージを与える
			int power = GetPower(majin);
			majin.SetDamage(power, this);

			//戦闘ログ付け
			BattleMain.GetInst().SetBattleLog_Damage( this, majin );

			// In co-op, hits on player units go out as SendEnemyAttackDamage and hits on enemy
			// units as SendAttackDamage, each followed by a buff message only when the attack has
			// a special effect.
			if (GameStateManager.IsCoopPlay == true) {
				if (majin.Summoner == Battle.ESummonerType.ePlayer) {
					//ノードの位置を同期する
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage",
						PhotonTargets.Others, majin.NodePos.column, majin.NodePos.row, power,
						NodePos.column, NodePos.row, true);

					//効果が入っているなら入れる
					if (AttackData.Effects != ESpecialEffects.eNone) {
						PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendBuffData",
							PhotonTargets.Others, majin.NodePos.column, majin.NodePos.row, (int)AttackData.Effects, true);
					}
				} else if (majin.Summoner == Battle.ESummonerType.eEnemy) {
					//ノードの位置を同期する
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage",
						PhotonTargets.Others, majin.NodePos.column, majin.NodePos.row, power,
						NodePos.column, NodePos.row, true, 0);

					//効果が入っているなら入れる
					if (AttackData.Effects != ESpecialEffects.eNone) {
						PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendBuffData",
							PhotonTargets.Others, majin.NodePos.column, majin.NodePos.row, (int)AttackData.Effects, true);
					}
				}
			}
			else if (GameStateManager.IsPvP) {
				// In PvP only hits on player-side units are sent, with both columns mirrored.
				if (majin.Summoner == Battle.ESummonerType.ePlayer) {
					//反転させる
					//ノードの位置を同期する
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage",
						PhotonTargets.Others, 
						Battle.cGridColumnNum - 1 - majin.NodePos.column,majin.NodePos.row, power,
						Battle.cGridColumnNum - 1 - NodePos.column, NodePos.row, false,0);

					//効果が入っているなら入れる
					if (AttackData.Effects != ESpecialEffects.eNone) {
						PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendBuffData",
							PhotonTargets.Others, Battle.cGridColumnNum - 1 - majin.NodePos.column, majin.NodePos.row, (int)AttackData.Effects,false);
					}
				}
			}
		}
		//エフェクトを発生させる
		SetEffectMineExplosion(gridMng);
		//自身を破棄する
		ForceDefeat();
	}
	/// <summary>
	/// Spawns one 2-second effect on each range cell in columns 0 to 7. Only the first cell plays a
	/// sound, so a 3-cell blast is heard once.
	/// </summary>
	public void SetEffectMineExplosion(BattleGridMng gridMng) {
		if (m_attackData == null)
		{
			return;
		}

		int effCounter = 0;

		//範囲分のセルを取得
		foreach (SNodePos node in m_attackData.Range) {
			//保持しているセルを参照
			//攻撃範囲に含まれているかと
			BattleGridNode bgNode = gridMng.GetGridNode(Battle.GetDirectionNode(NodePos, node, Direction));
			//保持していなかったらこれ以下の処理は行わない
			if (bgNode == null) {
				continue;
			}
			if (bgNode.NodePos.column > 7 || 
				bgNode.NodePos.column < 0) {
				continue;
			}
			SetOnGridEff(bgNode.transform.position,2f,0f,-1 , effCounter==0);
			effCounter++;
		}
	}

	// --------------------------

	public void ActivateSonar(BattleGridMng gridMng)
	{
		// Runs the sonar as a coroutine so the scan can wait for the opening effect.
		StartCoroutine( OnActivateSonar( gridMng ) );
	}

	public IEnumerator OnActivateSonar( BattleGridMng gridMng )
	{
		// Shows the sonar effect, then waits 2 seconds before the message and the scan.
		if (m_attackData == null)
		{
			yield break;
		}

		//エフェクトを発生させる
		SetAttckEffect(2f);

		yield return new WaitForSeconds( 2 );

		//バトルの通知UI
		BattleMain.GetInst().SetWeaponActiveMessage(this);

		//敵軍の地雷に表示する
		int Count = 0;
		foreach (SNodePos node in m_attackData.Range)
		{
			//保持しているセルを参照
			BattleGridNode gridNode = gridMng.GetGridNode(Battle.GetDirectionNode(NodePos, node, Direction));
			//保持していなかったら
			if (gridNode == null) {
				continue;
			}

			//そもそも敵軍がいなかったら飛ばす
			if (gridNode.Weapons == null) {
				// Skips empty cells and the weapon's own side's pieces. Only opposing mines are
				// revealed, and each gets a detection effect and a hit marker. Only the first one
				// plays a sound.
				continue;
			}
	
			//自分の陣営のものなら飛ばす
			if (gridNode.Weapons.Summoner == Summoner) {
				continue;
			}


	
			//対象のセルが“地雷”だったら
			if (gridNode.Weapons.PlayerWeaponsData.Type == EWeaponsType.eMine) {

				//地雷に隠された地雷を表示する
				gridNode.Weapons.SetHide(false , Battle.ESummonerType.eEnemy);
				//エフェクトを発生させる
				SetOnGridEff(gridNode.transform.position, 1.3f, 0,EffDetect , Count==0);
				//呼びだすエフェクトを決定する
				SetSearchObj(gridNode.transform.position,true);
				//回数をかぞえる
				Count++;
			}
		}

		//カウントが0だったらはずれ
		if (Count == 0)
		{
			// With no mine found, a miss marker is shown at the sonar itself.
			SetSearchObj(gameObject.transform.position,false);
		}

	}


	/// <summary>
	/// Spawns the search prefab under this weapon, turns on one of its two named children according
	/// to bHit, and destroys it after 1.3 seconds.
	/// </summary>
	void SetSearchObj(Vector3 pos, bool bHit)
	{
		GameObject obj;
		UIBase script;
		obj = Instantiate(m_prfSearch, pos, Quaternion.identity) as GameObject;
		script = obj.GetComponent<UIBase>();
		script.transform.parent = this.gameObject.transform;
		script.transform.localScale = Vector3.one;
		script.GetScript<Transform>(bHit?"002_search_hit":"001_search_not").gameObject.SetActive(true);
		//一秒後に破棄指定
		Destroy(script.gameObject, 1.3f);
	}

	/// <summary>
	/// ソナー機能か判定
	/// </summary>
	public bool IsSonar() {
		//アビリティを持っているか
		bool isRank = false;
		// Code 403 on the first skill marks a sonar.
		if (PlayerWeaponsData.BRARIVELWeaponData != null) {
			if (PlayerWeaponsData.BRARIVELWeaponData.Skills != null &&
				PlayerWeaponsData.BRARIVELWeaponData.Skills.Length > 0) {
				BRARIVEL.Net.Classes.Skill skill = PlayerWeaponsData.BRARIVELWeaponData.Skills[0];
				if (skill != null) {
					switch( skill.SKILL_CN )
					{
						// ソナー
					case 403:
						isRank = true;
						break;
					}
				}
			}
		}
		return isRank;
	}

	/// <summary>
	/// ダメージ計算
	/// </summary>
	public override int CalcDamage(int damage) {
		//武器の装甲値をかける
		float armor = m_weaponsData.Armor;

		// Armor is divided by a constant, subtracted from the damage, truncated and clamped at 0.
		// Armor 50 with a divisor of 10 gives 5, so damage 12 becomes 7 and damage 3 becomes 0.
		armor /= BattleMain.GetInst().cArmorContParam;

		return Mathf.Max(0, (int)(damage - armor));
	}

	/// <summary>
	/// 　ダメージを与える
	/// </summary>
	public override void SetDamage(int damage, BattleObjBase atkObjBase = null, EHitState hitState = EHitState.eNormalHit) {
		//ダメージがなければミス
		if (damage <= 0) {
			// Only non-positive incoming damage is marked as a miss. Damage that armor reduces to
			// 0 keeps its hit state.
			hitState = EHitState.eMiss;
		}

		//ダメージをセットする
		base.SetDamage(CalcDamage(damage), atkObjBase, hitState);
	}

	//------------------------------------

	IEnumerator CheckIsDefeatAnim() {

		// Checked once per frame.
		while( IsPlayDefeatAnim() ) {
			yield return null;
		}

		if( m_isPlayDefeatAnim ) {
			//撤去アニメが終わったので、通知
			BattleMain.GetInst().CheckDefeatObj( this );
		}
	}

	/// <summary>
	/// 効果範囲アイテムの状態を返す。
	/// </summary>
	/// <returns></returns>
	public Battle.ENodeState GetRangeState() {
		// The enum name is built from the skill type name; Enum.Parse throws ArgumentException if
		// no ENodeState member matches.
		string value = "eFlashing_" + PlayerWeaponsData.BRARIVELWeaponData.SkillTypeName;
		return (Battle.ENodeState)System.Enum.Parse( typeof( Battle.ENodeState ), value );
	}

	/// <summary>
	/// 当たり判定を行うか判定する
	/// </summary>
	public override bool IsHitAttack(int targetAvoid) {

		bool hit = false;

		//命中率をそれぞれ取得
		int hitProb = WeaponsData.HitProb;

		//敵の回避
		int avoid = targetAvoid;
		
		// Enemy weapons in co-op use the co-op hit formula, and every other case uses the standard
		// one.
		if (GameStateManager.IsCoopPlay && Summoner == Battle.ESummonerType.eEnemy) {
			hit = Battle.IsHitAttackCoopEnemy(hitProb, avoid);
		}
		else {
			hit = Battle.IsHitAttack(hitProb, avoid);
		}

		//ヒット率を返す
		return hit;
	}
}
