/*
 * Tracks the summoner's HP on top of the shared battle object base. After every damage, true
 * damage or heal it copies the new HP into the battle user data, the HP label and the status UI,
 * and in co-op play it also copies it into the local network battle controller. SetSummonerData
 * must run before any damage or heal, because it assigns the data record and status UI that those
 * methods write to. It also keeps the last ether cost so cost-UI updates can spawn difference
 * effects and play a charge sound when the cost rises.
 */
using UnityEngine;

using static GameDefine;

public class BattleSummoner : BattleObjBase {
	
	//-------------------------------

	/// <summary>
	/// 現在召喚士HPのラベル
	/// </summary>
	public UILabel m_curHP;

	
	public GameObject[] m_HealEffObj;

	/// <summary>
	/// Last cost passed to SetSummonerCostUI. It starts at 0 and serves as the "before" value for
	/// the next update.
	/// </summary>
	private int m_curCost;

	/// <summary>
	/// エーテルのエフェクトマネージャ
	/// </summary>
	private BattleEtherFxMng m_EtherFxMng;

	//-------------------------------
	// member variables.

	Battle.UserData m_data;

	/// <summary>
	/// バトル中のステータスのUI
	/// </summary>
	BattleUIStatus m_uiSutatus;
	
	public int CurCost {
		get { return m_curCost; }
	}

	/// <summary>
	/// Creates a 7-slot ElementsList only if none was assigned, looks up the scene's ether effect
	/// manager, and tags this object as a summoner.
	/// </summary>
	void Start() {
		if (ElementsList == null) {
			ElementsList = new int[7];
		}

		m_EtherFxMng = FindObjectOfType( typeof(BattleEtherFxMng) ) as BattleEtherFxMng;

		m_objType = Battle.EObjectType.eSummoner;
	}

	/// <summary>
	/// 召喚士のデータをセットする
	/// </summary>
	public void SetSummonerData(Battle.UserData data, BattleUIStatus status, Battle.ESummonerType summoner) {
		//召喚士の戦闘で使うデータ
		m_data = data;
		//最大HPをセットする
		SetMaxHP(m_data.m_maxHP);
		//現在HPをラベルにセットする
		m_curHP.text = HP.ToString();
		SetSummoner(summoner);

		//UIベース
		m_uiSutatus = status;
		
		// In co-op play the starting HP is pushed to the local network controller so the other
		// side sees the same value.
		if (GameStateManager.IsCoopPlay == true) {
			//召喚士のHPをセット
			PhotonDataBase.GetInst().GetMyBattleController().m_playerHp = HP;
		}
	}

	/// <summary>
	/// ダメージを与える
	/// </summary>
	public override void SetDamage(int damage, BattleObjBase atkObjBase = null, EHitState hitState = EHitState.eNormalHit) {
		//ダメージをセット
		base.SetDamage(CalcDamage(damage), atkObjBase, hitState);
		//戦闘データのHPを更新
		m_data.m_curHP = HP;
		//ラベルに残りのHPを挿入
		m_curHP.text = HP.ToString();
		//ダメージ演出を開始
		m_uiSutatus.PlayDamaged(hitState == EHitState.eCriticalHit);

		// The defence score gets the raw damage argument, not the divided amount that CalcDamage
		// applied to HP.
		if (GameStateManager.IsCoopPlay == true) {
			if (Summoner == Battle.ESummonerType.ePlayer) {
				//防衛スコアを加算
				BattleMain.GetInst().AddDefenceScore(damage);
				//召喚士のHPをセット
				PhotonDataBase.GetInst().GetMyBattleController().m_playerHp = HP;
			}
		}
	}

	/// <summary>
	/// 真・ダメージを与える
	/// </summary>
	public override void SetTrueDamage(int damage, BattleObjBase atkObjBase = null) {
		
		// With an attacker, its player index, side, effect type and object type are forwarded.
		// Without one, fixed placeholder values are sent. Either path bypasses CalcDamage, so the
		// summoner divisor is not applied.
		if ( atkObjBase != null ) {
			OnSetDamage(
				damage,
				atkObjBase.PlayerIndex,
				atkObjBase.Summoner == Battle.ESummonerType.eEnemy,
				-1,
				atkObjBase.EffType,
				atkObjBase.ObjectType
				// 召喚士への回復攻撃はあり得るのでEHitState.eMissは発生しないようにする
				,EHitState.eNormalHit
			);
		}
		else {
			OnSetDamage(
				damage,
				-1,
				false,
				-1,
				1,
				Battle.EObjectType.eSummoner
				// 召喚士への回復攻撃はあり得るのでEHitState.eMissは発生しないようにする
				,EHitState.eNormalHit
			);
		}

		
		//戦闘データのHPを更新
		m_data.m_curHP = HP;
		//ラベルに残りのHPを挿入
		m_curHP.text = HP.ToString();

		//ダメージ演出を開始
		m_uiSutatus.PlaySkillDamage(damage);
	}

	/// <summary>
	/// 回復する
	/// </summary>
	public override void SetHeal(int heal) {
		base.SetHeal(heal);

		//戦闘データのHPを更新
		m_data.m_curHP = HP;
		//ラベルに残りのHPを挿入
		m_curHP.text = HP.ToString();
		m_uiSutatus.PlayHeal(heal);

		// Chooses which heal effect to show from the heal amount.
		SetHealEffectDisp(heal);
	}

	public override void PlayDefeatAnim() {
		// 撃破演出
		m_uiSutatus.PlayDefeatAnimChara();
	}

	public override bool IsPlayDefeatAnim() {
		// Counts as still playing while either the damage animation or the character out animation
		// is running.
		return m_uiSutatus.IsDmaged || m_uiSutatus.IsOutAnimChara();
	}

	/// <summary>
	/// 召喚士の移動速度UI設定
	/// </summary>
	public void SetSummonerSpeedUI(int speed) {
		m_uiSutatus.SetSummonSpeed(speed);
	}

	/// <summary>
	/// 召喚士のコストUI設定
	/// </summary>
	public void SetSummonerCostUI(int cost, int maxCost, bool isSkill = false) {
		m_uiSutatus.SetSummonCost(cost, maxCost, isSkill);

		// Effects are built from the difference between the previous cost and the new one, so
		// m_curCost must still hold the old value here.
		m_EtherFxMng.CreateEffectDifference(m_curCost, cost, m_uiSutatus.m_costObjectArray);

		// The sound plays only on an increase. A drop or an unchanged cost is silent.
		if (m_curCost < cost) {
			// エーテルの増加SE
			Sound_Manager.SE.PlaySE(ESEKind.eETHER_CHARGE);
		}

		m_curCost = cost;
	}

	/// <summary>
	/// ヒットしているか判定
	/// 必ず当たる
	/// </summary>
	public override bool IsHitAttack(int targetAvoid) {

		// Summoner is always hit; targetAvoid is ignored.
		bool hit = true;

		return hit;
	}

	/// <summary>
	/// ダメージ計算
	/// 除数で割る
	/// </summary>
	public override int CalcDamage(int damage) {
		// Integer division truncates: with a divisor of 10, a damage of 95 becomes 9.
		return damage / BattleMain.GetInst().cSummonerDamageParam;
	}

	/// <summary>
	/// 回復量から回復エフェクト表示
	/// </summary>
	private void SetHealEffectDisp( int heal ) 
	{
		// Heals above 1000 use slot 1 and everything else uses slot 0, so exactly 1000 still picks
		// slot 0.
		int id = 0;	
		if( heal > 1000 )
		{
			id = 1;
		}
		if( m_HealEffObj[ id ] != null )
		{
			m_HealEffObj[ id ].SetActive( true );
		}
	}
	/// <summary>
	/// Turns off every heal effect object, including the ones SetHealEffectDisp activated.
	/// </summary>
	public void HideHealEffObj()
	{
		foreach( GameObject obj in m_HealEffObj )
		{
			obj.SetActive( false );
		}
	}
}
