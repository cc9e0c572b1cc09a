/*
 * Sets up support demons, the reinforcement phase, co-op contribution scores and the rules that
 * decide when a battle is won. Support demons are queued with AddSupportDemon and summoned all at
 * once by SummonSupportDemon, which then empties the queue. OnReinforcePhase advances through
 * m_subStep, comparing the current in-area players with m_PlayerList before refreshing it, and
 * hands control to the enemy supply step. SetBattleRule picks m_WinConditionsType from PvP mode or
 * the cached battle response, and that value then drives WinConditions, SetEnableDirectAtk and
 * SetReSummon.
 */
using UnityEngine;
using static Battle;
using BRARIVEL;
using BRARIVEL.Net;

public partial class BattleMain : MonoBehaviour
{
	/// <summary>
	/// サポートデーモンの情報
	/// </summary>
	public class SupportDemon
	{
		/// <summary>
		/// Passed with level to DemonData to build the summoned demon.
		/// </summary>
		public int cn;
		public int level;
		/// <summary>
		/// Grid column and row where the demon is placed.
		/// </summary>
		public int colum;
		public int row;
	}

	private enum EBattleOrder
	{
		eFirst = 0,
		eSecond = 1,
	}

	private enum EBattleStep
	{
		eCalcOrder = 0,
		eConfOrder = 1,
		eOpenPhase = 2,
		eClosePhase = 3,
		eBattleTutorialWait = 4,
		eStartFriendMove = 5,
		eFriendMove = 6,
		eSetMajinOrder = 7,
		eStartMove = 8,
		eCheckPlayerMajin = 9,
		eStartConfuseMove = 10,
		eTouchMove = 11,
		eSetActWeapons = 12,
		eWeaponsDec = 13,
		eDispTrajectory = 14,
		eDispWeaponAttack = 15,
		eAttackWeapons = 16,
		eAttackDec = 17,
		eDispAttackArrow = 18,
		eDispAttack = 19,
		eCheckChaser = 20,
		eDispChaseArrow1 = 21,
		eShow3D = 22,
		eEnd3D = 23,
		eAttack = 24,
		eAttackCheck = 25,
		eDefeatCheck = 26,
		eCounterDec = 27,
		eCounterStart = 28,
		eDispCounterArrow = 29,
		eDispCounterAttack = 30,
		eCounter = 31,
		eCounterCheck = 32,
		eChaseDec = 33,
		eChase = 34,
		eChaseTotalDamage = 35,
		eChaseWait = 36,
		eChaseItemEffect = 37,
		eFriendAttackDec = 38,
		eFriendAttack = 39,
		eMoveEndDecide = 40,
		eMoveEnd = 41,
		eWeaponEffect = 42,
		eWeaponEffectWait = 43,
		eRushStart = 44,
		eRushDown = 45,
		eRushCheck = 46,
		eRushCounterDec = 47,
		eRushCounter = 48,
		eRushCounterCheck = 49,
		eRushEnd = 50,
	}

	public enum EBtnTapDelegate
	{
		OnTapBattleConfBtn = 0,
		OnTapCancelBtn = 1,
	}

	private enum EDispMajinInfoType
	{
		eFriend1 = 0,
		eFriend2 = 1,
		eFriend3 = 2,
		eFriend4 = 3,
		eNone = 4,
		eMine = 5,
	}

	private enum EEnemyFieldGunStep
	{
		eCheck = 0,
		eNotice = 1,
		eWaitEnd = 2,
		eCheckDefeat = 3,
		eEnd = 4,
	}

	private enum EEnemySupplyStep
	{
		eCheck = 0,
		eNotice = 1,
		eWaitEnd = 2,
		eEnd = 3,
	}

	private enum EInitStep
	{
		eStartUp = 0,
		eStartUpWait = 1,
		eCharaIconDisp = 2,
		eSetPlayerMagic = 3,
		eSetPlayerWeapons = 4,
		eSetEnemyMagic = 5,
		eSetEnemyWeapons = 6,
		eStartTalk = 7,
		eWaitTalkEnd = 8,
		eEnd = 9,
	}

	/// <summary>
	/// OnReinforcePhase stores these steps in m_subStep as raw ints, so 1 and 2 there mean eWaitEnd
	/// and eEnd.
	/// </summary>
	private enum EReinforceStep
	{
		eNotice = 0,
		eWaitEnd = 1,
		eEnd = 2,
	}

	public enum EResultStep
	{
		eCheckResult = 0,
		eStartTalk = 1,
		eWaitTalkEnd = 2,
		eNoticeWine = 3,
		eDispResult = 4,
		eEndRisult = 5,
		eNoticeLose = 6,
		eGameOver = 7,
		eCheckMission = 8,
		eIsContinue = 9,
		eContinue = 10,
		eContinue2 = 11,
		eSpecialContinue = 12,
		eIdle = 13,
	}

	private enum ESonarStep
	{
		eStart = 0,
		eWait = 1,
		eDisp = 2,
		eEnd = 3,
	}

	private enum EStartStep
	{
		eOpenRound = 0,
		eWaitRoundClose = 1,
		eStartTalk = 2,
		eWaitTalkEnd = 3,
		eEnd = 4,
	}

	private enum ESummonStep
	{
		eOpenPhase = 0,
		eClosePhase = 1,
		eSummonTutorialWait = 2,
		eSonarStart = 3,
		eSonarWait = 4,
		eSummonEnemyMajin = 5,
		eWaitTouchMagic = 6,
		eDispRange = 7,
		eTouchSummon = 8,
		eSummonSkipDecide = 9,
		eSelectMajinSummoned = 10,
		eStagingSummoned = 11,
		eWaitSummoned = 12,
		eEndSummoned = 13,
		eFriendSummon = 14,
		eEnemyPlayerSummon = 15,
		eSummonSkillEffect = 16,
		eEnd = 17,
	}

	//勝利条件のタイプ
	public enum EWinConditionsType
	{
		eDefeatedOrAnnihilation = 1,
		eEnemyAnnihilation = 2,
		eEnemyAnnihilationWithstand = 3,
		eSummonerDefeated = 4,
		eWithstand = 5,
		eNum = 6,
	}

	public struct SChaseTargetData
	{
		public BattleMajin chaseMajin;
		public BattleGridNode targetNode;
	}

	/// <summary>
	/// サポートデーモンの情報を追加する
	/// </summary>
	/// <param name="info"></param>
	public void AddSupportDemon(SupportDemon info)
	{
		if (info == null)
		{
			return;
		}
		m_SupprotDemonList.Add(info);
	}

	/// <summary>
	/// サポートデーモンを召喚する処理
	/// </summary>
	private void SummonSupportDemon()
	{
		//サポートデーモンのリストから情報を元に召喚する
		foreach (var info in m_SupprotDemonList)
		{
			//デーモン情報を作成する
			BRARIVEL.DemonData demonData = new BRARIVEL.DemonData(info.cn, info.level);

			//魔神データを生成して、初期化する
			Battle.MajinData majinData = new Battle.MajinData();
			//ベースデータの作成
			majinData.BaseData = Majin.GetMajinDataByDemonData(demonData);
			// Base data must be set before InitParam so the parameters are built from it.
			majinData.InitParam();

			//魔神を配置する
			BattleMajin majin = AddMajinObj(majinData, new SNodePos(info.colum, info.row), Battle.ESummonerType.ePlayer, Battle.ETypeChooseDrop.eRandum);
			//魔神のコストを0に
			majin.MajinData.Cost = 0;

			//魔法陣生成
			GameObject gameObject = this.CreateSummonEfc(majin.NodePos);

			//召喚エフェクト作成
			BattleEfcSummon component = gameObject.GetComponent<BattleEfcSummon>();
			// The blue summon effect places the majin automatically once its staging runs.
			component.Init(BattleEfcSummon.EEffectSummonType.eBLUE);
			//オートで配置を行う
			component.SetMajinAutoPut(majin);
		}

		//リストの内容を消す
		m_SupprotDemonList.Clear();
	}

	/// <summary>
	/// 増援フェーズの処理
	/// </summary>
	private void OnReinforcePhase()
	{
		// m_subStep is a raw int here: 0 posts the notice, 1 waits for the UI, and 2 moves the
		// main step to enemy supply.
		BattleMain.EReinforceStep step = (BattleMain.EReinforceStep)m_subStep;
		if (step != BattleMain.EReinforceStep.eNotice)
		{
			if (step != BattleMain.EReinforceStep.eWaitEnd)
			{
				if (step == BattleMain.EReinforceStep.eEnd)
				{
					this.SetMainStep(Battle.EMainStep.eEnemySupply);
				}
			}
			else if (this.m_uiMng.IsEndInformReinforce())
			{
				m_subStep = 2;
			}
		}
		else
		{
			// An entry stays true only where a player is in the area now but was not in
			// m_PlayerList, so it marks newly arrived players; e.g. [true,true] against
			// [true,false] leaves [false,true]. This needs m_PlayerList to be at least as long as
			// the array.
			bool[] array = PhotonDataBase.GetInst().GetInAreaPlayerBoolList();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == m_PlayerList[i])
				{
					array[i] = false;
				}
			}

			//プレイヤーのリストをセットする
			SetPlayerList();

			// Array.Find returns false both for a match on false and when nothing matches, so the
			// branch runs only if some entry is true.
			if (System.Array.Find(array, (bool i) =>
			{
				bool flag = true;
				return i == flag;
			}))
			{
				this.m_uiMng.InformReinforce(array, PhotonDataBase.GetInst().GetPlayerNameList());
				m_subStep = 1;
			}
			else
			{
				m_subStep = 2;
			}
		}
	}

	/// <summary>
	/// プレイヤーリストを更新する
	/// </summary>
	private void SetPlayerList()
	{
		//プレイするのがコープの時は
		if (GameStateManager.IsCoopPlay)
		{
			// Outside co-op play m_PlayerList is left as it was.
			m_PlayerList = PhotonDataBase.GetInst().GetInAreaPlayerBoolList();
		}
	}

	/// <summary>
	/// 貢献度スコアを加算する(ダウン数）
	/// </summary>
	/// <param name="obj"></param>
	public void AddKillScore(BattleObjBase obj)
	{
		// Weapon downs count in slot 3 and majin downs in slot 2. Any other object type adds
		// nothing locally but is still forwarded to the network controller.
		if (obj.ObjectType == EObjectType.eWeapon)
		{
			m_playerContScore[3]++;
		}
		if (obj.ObjectType == EObjectType.eMajin)
		{
			m_playerContScore[2]++;
		}

		NW_BattleController bc = PhotonDataBase.GetInst().GetMyBattleController();
		bc.AddKillScore(obj);
	}

	/// <summary>
	/// 貢献度スコアを加算する(連撃数）
	/// </summary>
	public void AddRengekiScore()
	{
		// Slot 4 holds the combo count.
		m_playerContScore[4]++;
		NW_BattleController bc = PhotonDataBase.GetInst().GetMyBattleController();
		bc.AddRengekiScore();
	}

	/// <summary>
	/// 貢献度を取得する
	/// </summary>
	/// <returns></returns>
	public int GetKouKendo()
	{
		int result = 0;
		float corr = PhotonDataBase.GetInst().GetMyBattleController().ContCorrection;
		// Each slot index is cast to EDetailLabel and scored with the controller's correction
		// factor; only the first cCoopContInBattle slots are summed.
		for (int i = 0; i < GameDefine.cCoopContInBattle; i++)
		{
			result += GameDefine.CalcCountribute((GameDefine.EDetailLabel)i, m_playerContScore[i], corr);
		}
		return result;
	}

	/// <summary>
	/// 勝利条件を満たしていないかチェックする
	/// </summary>
	/// <returns></returns>
	bool WinConditions()
	{
		// Returns true once the configured condition is met; e.g. with eWithstand and
		// m_PurposeRound 5, it becomes true when m_roundNum reaches 5.
		switch (m_WinConditionsType)
		{
			case EWinConditionsType.eSummonerDefeated:			//召喚者がいなくなった場合
				if (m_enemySummoner.IsDefeated() == true)
				{
					return true;
				}
				break;
			case EWinConditionsType.eEnemyAnnihilation:			//敵の魔神の殲滅
				if (m_enemyCtrl.GetAliveMajinNum() <= 0)
				{
					return true;
				}
				break;
			case EWinConditionsType.eWithstand:					//耐久戦
				if (m_roundNum >= m_PurposeRound)
				{
					return true;
				}
				break;
			case EWinConditionsType.eEnemyAnnihilationWithstand://殲滅＋耐久戦
				if (m_roundNum >= m_PurposeRound || m_enemyCtrl.GetAliveMajinNum() <= 0)
				{
					return true;
				}
				break;
			case EWinConditionsType.eDefeatedOrAnnihilation:	//魔神の全滅or召喚者がいなくなる
			// Unknown values fall back to the type 1 rule.
			default:
				//どちらかが満たしていたら
				if (m_enemySummoner.IsDefeated() == true ||
				m_enemyCtrl.GetAliveMajinNum() <= 0)
				{
					return true;
				}
				break;
		}
		return false;
	}


	/// <summary>
	/// 直接攻撃を有効にするか判定してセットする
	/// </summary>
	void SetEnableDirectAtk()
	{
		// Direct attacks are disabled only for the two annihilation types, where defeating the
		// summoner is not a win condition.
		switch (m_WinConditionsType)
		{
			case EWinConditionsType.eEnemyAnnihilation:			//敵の魔神の殲滅
			case EWinConditionsType.eEnemyAnnihilationWithstand:
				m_isEnableDatk = false;
				break;
			case EWinConditionsType.eDefeatedOrAnnihilation:	//魔神の全滅or召喚者がいなくなる
			case EWinConditionsType.eSummonerDefeated:			//召喚者がいなくなった場合
			case EWinConditionsType.eWithstand:					//耐久戦
			default:
				m_isEnableDatk = true;
				break;
		}
	}


	/// <summary>
	/// 召喚を再度可能にするか判定してセットする
	/// </summary>
	bool SetReSummon()
	{
		// Only the summoner-defeated and withstand types return true.
		switch (m_WinConditionsType)
		{
			case EWinConditionsType.eSummonerDefeated:			//召喚者がいなくなった場合
			case EWinConditionsType.eWithstand:					//耐久戦
				return true;
			case EWinConditionsType.eDefeatedOrAnnihilation:	//魔神の全滅or召喚者がいなくなる
			case EWinConditionsType.eEnemyAnnihilation:			//敵の魔神の殲滅
			case EWinConditionsType.eEnemyAnnihilationWithstand://殲滅＋耐久戦
			default:
				break;
		}
		return false;
	}

	/// <summary>
	/// バトルルールを設定
	/// </summary>
	void SetBattleRule()
	{
		//PVPの時は別枠で
		if (GameStateManager.IsPvP)
		{
			// PvP always uses type 1 with the first lose-condition text, ignoring the battle
			// response.
			m_WinConditionsType = EWinConditionsType.eDefeatedOrAnnihilation;
			m_loseConditionText = Localization.Get("BATTLE_LOSE_CONDITION_01");
		}
		else
		{
			// If the cached response is null, the type, text and target round keep their current
			// values.
			ResBattle res = NetworkManager.ResponseCache.BATTLE;
			if (res != null)
			{
				//勝利条件をイベントデータから取得する
				if (res.TYPE != 0)
				{
					// 敗北条件テキストが用意されている数以上の場合はチェックしない
					if (res.TYPE < (int)BattleMain.EWinConditionsType.eNum)
					{
						m_WinConditionsType = (EWinConditionsType)res.TYPE;

						//セリフを決定する
						string strKey = "BATTLE_LOSE_CONDITION_0" + res.TYPE.ToString();
						// E.g. TYPE 3 gives the key "BATTLE_LOSE_CONDITION_03".
						m_loseConditionText = Localization.Get(strKey);
					}
				}
				else
				{
					if (GameStateManager.IsPvP)
					{
						m_WinConditionsType = EWinConditionsType.eDefeatedOrAnnihilation;
					}
				}

				//目標とするラウンド数、生存して戦えばクリア
				if (res.LIMIT_TIME != 0)
				{
					// A zero LIMIT_TIME leaves m_PurposeRound unchanged.
					m_PurposeRound = res.LIMIT_TIME;
				}
			}
		}

		// Runs last so m_isEnableDatk matches whichever type was finally chosen.
		SetEnableDirectAtk();
	}
}
