/*
 * Runs the end of each battle round and the result sequence that follows it. OnEndPhase hides the
 * unit action markers, then either hands the round to the Kairoku turn source, starts the next
 * round, or switches to the result step once the round limit is reached. OnResult is a sub-step
 * state machine driven by m_subStep. It first picks an outcome into m_resultStep, then plays a
 * talk window or notice, shows rewards once the server reply arrives, and leaves for the scene of
 * the current mode (co-op, PvP, special mission or single play). On a single-play loss it offers a
 * continue that revives the player side through ReboolPlayerData. Helpers nearby refresh buffs,
 * speed and cost totals per unit list and resolve grid touches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BRARIVEL;
using BRARIVEL.Net;

using UnityEngine;

using LitJson;


public partial class BattleMain : MonoBehaviour
{
	/// <summary>
	/// Returns true if any unit in the player, enemy or friend list is still showing damage or its
	/// defeat animation. Each break only leaves its own loop; once result is true it stays true.
	/// </summary>
	private bool CheckDamagedAllMajin()
	{
		bool result = false;
		foreach (BattleMajin battleMajin in this.m_playerMajins)
		{
			if (battleMajin.IsDamaged() || battleMajin.IsPlayDefeatAnim())
			{
				result = true;
				break;
			}
		}
		foreach (BattleMajin battleMajin2 in this.m_enemyMajins)
		{
			if (battleMajin2.IsDamaged() || battleMajin2.IsPlayDefeatAnim())
			{
				result = true;
				break;
			}
		}
		foreach (BattleMajin battleMajin3 in this.m_friendMajins)
		{
			if (battleMajin3.IsDamaged() || battleMajin3.IsPlayDefeatAnim())
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Sets or clears the action lock on every undefeated unit in the list. Defeated units keep
	/// whatever lock they already had.
	/// </summary>
	private void MajinObjectActionLock(LinkedList<BattleMajin> objNode, bool enable)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = objNode.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				linkedListNode.Value.IsActionLock = enable;
			}
		}
	}

	private void WeaponObjectActionLock(List<BattleWeapons> weapons, bool enable)
	{
		for (int i = 0; i < weapons.Count; i++)
		{
			if (!weapons[i].IsDefeated())
			{
				weapons[i].IsActionLock = enable;
			}
		}
	}

	/// <summary>
	/// Walks m_damageMajin by index and re-reads Count on each pass.
	/// </summary>
	private void CheckDefeatObj()
	{
		int num = 0;
		while (num < this.m_damageMajin.Count)
		{
			BattleObjBase obj = this.m_damageMajin[num];
			this.CheckDefeatObj(obj);
			num++;
		}
	}

	/// <summary>
	/// SetMajinNum runs before the null check, so the unit count is refreshed even when obj is
	/// null. A defeated object is removed from the grid. An enemy-side unit also lowers
	/// m_enemyCount, while any non-unit object is hidden instead; player and friend units only
	/// leave the grid.
	/// </summary>
	public void CheckDefeatObj(BattleObjBase obj)
	{
		this.SetMajinNum();
		if (obj == null)
		{
			return;
		}
		if (obj.IsDefeated())
		{
			this.m_gridMng.RemoveObject(obj);
			if (obj.ObjectType == Battle.EObjectType.eMajin)
			{
				if (obj.Summoner == Battle.ESummonerType.eEnemy)
				{
					this.m_enemyCount--;
				}
			}
			else
			{
				obj.gameObject.SetActive(false);
			}
		}
	}

	public void CheckDefeatObjList(LinkedList<BattleMajin> majins)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			this.CheckDefeatObj(linkedListNode.Value);
		}
	}

	public void AddChargeTurnMajinsList(LinkedList<BattleMajin> majins)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				linkedListNode.Value.AddChargeTurn();
			}
		}
	}

	private void CheckEnableSpAtk()
	{
		this.CheckEnableSpAtk(this.m_playerData);
		this.CheckEnableSpAtk(this.m_enemyData);
	}

	/// <summary>
	/// Special attack is enabled once the stored points reach Battle.cEnablePointSpAtk, and
	/// disabled again whenever they fall below it.
	/// </summary>
	private void CheckEnableSpAtk(Battle.UserData user)
	{
		user.m_enableSpAtk = (user.m_pointSpAtk >= Battle.cEnablePointSpAtk);
	}

	/// <summary>
	/// This only ever turns EnableMove on, for living units whose buffs allow the select action.
	/// UpdateMajinsBuff is the only method here that turns it off, so the two together keep the
	/// flag in step with the current buff state.
	/// </summary>
	public void SetMajinsEnableMove(LinkedList<BattleMajin> majins)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				if (linkedListNode.Value.IsAction(BuffData.eCCCheckActionList.eSelect))
				{
					linkedListNode.Value.EnableMove = true;
				}
			}
		}
	}

	/// <summary>
	/// Advances each living unit to its next buff data and bad-state count. It then clears
	/// EnableMove if a buff now forbids selecting the unit, so a unit stunned mid-round cannot be
	/// ordered.
	/// </summary>
	public void UpdateMajinsBuff(LinkedList<BattleMajin> majins)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				linkedListNode.Value.UpdateNextBuffData();
				linkedListNode.Value.UpdatetBadStateCount();
				if (!linkedListNode.Value.IsAction(BuffData.eCCCheckActionList.eSelect))
				{
					linkedListNode.Value.EnableMove = false;
				}
			}
		}
	}

	public void UpdateAllMajinsBuff()
	{
		this.UpdateMajinsBuff(this.m_playerMajins);
		this.UpdateMajinsBuff(this.m_enemyMajins);
		this.UpdateMajinsBuff(this.m_friendMajins);
	}

	/// <summary>
	/// Same per-unit buff and bad-state refresh as UpdateMajinsBuff, but it calls UpdateBuffData
	/// and leaves EnableMove untouched.
	/// </summary>
	public void UpdateMajinsBuffCount(LinkedList<BattleMajin> majins)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				linkedListNode.Value.UpdateBuffData();
				linkedListNode.Value.UpdatetBadStateCount();
			}
		}
	}

	public void UpdateAllMajinBuffCount()
	{
		this.UpdateMajinsBuffCount(this.m_playerMajins);
		this.UpdateMajinsBuffCount(this.m_enemyMajins);
		this.UpdateMajinsBuffCount(this.m_friendMajins);
	}

	/// <summary>
	/// A unit whose buffs forbid moving gets range 0; otherwise its base MoveRange applies.
	/// </summary>
	private int GetMajinMoveRange(BattleMajin Majin)
	{
		return (!Majin.IsAction(BuffData.eCCCheckActionList.eMove)) ? 0 : Majin.MajinData.MoveRange;
	}

	public void UpdateWeaponsBuff(List<BattleWeapons> weapons)
	{
		for (int i = 0; i < weapons.Count; i++)
		{
			if (!weapons[i].IsDefeated())
			{
				weapons[i].UpdateNextBuffData();
			}
		}
	}

	/// <summary>
	/// Sums the speed of living units, each scaled by its speed bonus and truncated separately. For
	/// example, speed 10 with bonus 1.25 adds 12, not 12.5.
	/// </summary>
	public int CalcSpeedMajins(LinkedList<BattleMajin> majins)
	{
		int num = 0;
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				num += (int)((float)linkedListNode.Value.MajinData.Speed * linkedListNode.Value.BuffStatus.m_fSpeedBonus);
			}
		}
		return num;
	}

	/// <summary>
	/// The enemy summoner shows the enemy total. The player summoner shows the player total plus
	/// the friend total.
	/// </summary>
	public void RefleshSpeedUI()
	{
		int num = this.CalcSpeedMajins(this.m_enemyMajins);
		this.m_enemySummoner.SetSummonerSpeedUI(num);
		num = this.CalcSpeedMajins(this.m_playerMajins);
		num += this.CalcSpeedMajins(this.m_friendMajins);
		this.m_playerSummoner.SetSummonerSpeedUI(num);
	}

	/// <summary>
	/// Adds up Cost over living units only, so defeated units free their cost.
	/// </summary>
	public int CalcCostMajins(LinkedList<BattleMajin> majins)
	{
		int num = 0;
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				num += linkedListNode.Value.MajinData.Cost;
			}
		}
		return num;
	}

	/// <summary>
	/// With isActive false, both markers are hidden. With true, a unit that can still move shows
	/// its icon, and a unit that cannot shows the acted notice, so exactly one of the two is
	/// visible.
	/// </summary>
	public void SetActiveMajins(LinkedList<BattleMajin> majins, bool isActive)
	{
		for (LinkedListNode<BattleMajin> linkedListNode = majins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			if (!linkedListNode.Value.IsDefeated())
			{
				linkedListNode.Value.SetIconActive((!isActive) ? false : linkedListNode.Value.EnableMove);
				linkedListNode.Value.SetActiveNoticeActed((!isActive) ? false : (!linkedListNode.Value.EnableMove));
			}
		}
	}

	/// <summary>
	/// Taps are ignored while the tutorial limits input. Otherwise the tutorial point is recorded
	/// and m_battleConf is raised.
	/// </summary>
	public void OnTapBattleConfBtn()
	{
		if (TutorialController.IsTapLimit)
		{
			return;
		}
		TutorialController.UpdatePoint("BATTLE_CONF_BUTTON_TAP");
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
		this.m_battleConf = true;
	}

	public void OnTapCancelBtn()
	{
		this.m_battleCancel = true;
	}

	/// <summary>
	/// Only clears m_enableDAtkEnemy, and only when it is set.
	/// </summary>
	public void OnTapEnemySommoner()
	{
		if (!this.m_enableDAtkEnemy)
		{
			return;
		}
		this.m_enableDAtkEnemy = false;
	}

	public void OnTapPlayerSommoner()
	{
		if (!this.m_playerDAtkEnemy)
		{
			return;
		}
		this.m_playerDAtkEnemy = false;
	}

	private void OnEndPhase()
	{
		this.SetActiveMajins(this.m_playerMajins, false);
		this.SetActiveMajins(this.m_enemyMajins, false);
		this.SetActiveMajins(this.m_friendMajins, false);
		// In Kairoku mode SetNextTurnAtKairoku has already chosen the next step, so the round
		// counter here is left alone.
		if (this.SetNextTurnAtKairoku())
		{
			return;
		}
		// The limit is checked before incrementing, so a round counter already at cMaxRoundNum
		// ends the battle instead of starting another round.
		if (this.IsTimeUp())
		{
			this.SetMainStep(Battle.EMainStep.eResult);
		}
		else
		{
			// m_roundNum goes through SetRoundNum, while m_localRoundNum counts rounds played in
			// this scene.
			this.SetRoundNum(this.m_roundNum + 1);
			this.m_localRoundNum++;
			this.SetMainStep(Battle.EMainStep.eStart);
		}
	}

	private bool IsTimeUp()
	{
		return this.m_roundNum >= BattleMain.cMaxRoundNum;
	}

	/// <summary>
	/// In Kairoku mode the round number comes from the UI's NextTurn. Once the UI shows the battle
	/// end message, the enemy summoner takes int.MaxValue damage so it counts as defeated, and the
	/// result step starts. Returns true in both cases.
	/// </summary>
	private bool SetNextTurnAtKairoku()
	{
		if (GameStateManager.IsKairoku)
		{
			if (!this.m_uiMng.IsBattleEndMsg())
			{
				this.SetRoundNum(this.m_uiMng.NextTurn());
			}
			else
			{
				this.m_enemySummoner.SetDamage(int.MaxValue, null, GameDefine.EHitState.eNormalHit);
				this.SetMainStep(Battle.EMainStep.eResult);
			}
			return true;
		}
		return false;
	}

	private void OnResult()
	{
		BattleMain.EResultStep subStep = (BattleMain.EResultStep)this.m_subStep;
		switch (subStep)
		{
		case BattleMain.EResultStep.eCheckResult:
			// Waits until neither summoner is still playing its defeat animation, so the outcome
			// is read only after defeats settle.
			if (this.m_playerSummoner.IsPlayDefeatAnim() || this.m_enemySummoner.IsPlayDefeatAnim())
			{
				break;
			}
			this.m_uiMng.DeleteUIInfo();
			// The order of checks matters: a win is tested before any loss. A co-op time-over
			// counts as a loss, and the event-end flag selects 5. Reaching the round limit is a
			// win (3) in PvP and a loss (6) otherwise. If nothing matches, m_resultStep keeps its
			// earlier value.
			if (this.WinConditions())
			{
				this.m_resultStep = 3;
			}
			else if (this.m_playerSummoner.IsDefeated() || this.m_playerCtrl.GetAliveMajinNum() <= 0)
			{
				this.m_resultStep = 6;
			}
			else if (GameStateManager.IsCoopPlay && this.m_isTimeOver)
			{
				this.m_resultStep = 6;
			}
			else if (this.m_eventEnd)
			{
				this.m_resultStep = 5;
			}
			else if (this.IsTimeUp())
			{
				this.m_resultStep = ((!GameStateManager.IsPvP) ? 6 : 3);
			}
			this.m_subStep = 1;
			// Rank and experience are saved before the end request so that eDispResult can show
			// how much the request changed them.
			this.m_prevRank = NetworkManager.ResponseCache.USER.STATUS.RANK;
			this.m_prevExp = NetworkManager.ResponseCache.USER.STATUS.RANK_EXP;
			// Records each player weapon left at 0 HP or less as broken. Co-op and special
			// missions also add it to the shared list kept by GameStateManager.
			using (List<BattleWeapons>.Enumerator enumerator = this.m_weapons.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					BattleWeapons battleWeapons = enumerator.Current;
					if (battleWeapons.Summoner == Battle.ESummonerType.ePlayer)
					{
						if (battleWeapons.HP <= 0)
						{
							this.AddBrokenWeaponID(battleWeapons.PlayerWeaponsData.BRARIVELWeaponData.ID);
							if (GameStateManager.IsCoopPlay || GameStateManager.IsSpecialMission)
							{
								GameStateManager.CoopBrokenWeaponList.Add(battleWeapons.PlayerWeaponsData.BRARIVELWeaponData.ID);
							}
						}
					}
				}
			}
			if (GameStateManager.IsCoopPlay && this.m_resultStep == 6)
			{
				PhotonDataBase.GetInst().SwitchBattleAreaLeader();
			}
			// Called in every mode, with true only for result step 3, which the code treats as the
			// win value throughout.
			this.NetworkRequestPvPEnd(this.m_resultStep == 3);
			if (GameStateManager.IsSpecialMission)
			{
				base.StartCoroutine(this.OnFinishBattleSpecialMisison(this.m_resultStep == 3));
			}
			break;
		case BattleMain.EResultStep.eStartTalk:
			// Co-op and special missions skip the talk window. They jump straight to the outcome
			// sub-step and open the matching notice here, without halving the BGM or playing the
			// win or lose sound.
			if (GameStateManager.IsCoopPlay || GameStateManager.IsSpecialMission)
			{
				this.m_subStep = this.m_resultStep;
				bool flag = this.m_resultStep == 3;
				if (flag)
				{
					if (this.m_enemySummoner.IsDefeated())
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eWinDefeated);
					}
					else if (this.m_enemyCtrl.GetAliveMajinNum() <= 0)
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eWinAnnihilation);
					}
					else
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eWin);
					}
					if (GameStateManager.IsCoopPlay)
					{
						// On a co-op win, every client in the room is told through the BattleEnd
						// RPC.
						PhotonDataBase.GetInst().GetMyPhotonView().RPC("BattleEnd", PhotonTargets.All, new object[]
						{
							flag
						});
					}
				}
				else if (this.m_playerSummoner.IsDefeated())
				{
					this.m_uiMng.OpenNotice(EBattleNotice.eLoseDefeated);
				}
				else if (this.m_playerCtrl.GetAliveMajinNum() <= 0)
				{
					this.m_uiMng.OpenNotice(EBattleNotice.eLoseAnnihilation);
				}
				else
				{
					this.m_uiMng.OpenNotice(EBattleNotice.eLose);
				}
				if (this.m_chatWindowOpen)
				{
					this.m_chatOpenCol.enabled = false;
					this.m_chatCloseTween.Play(true);
				}
			}
			else
			{
				// Talk type 1 is used for a win and 2 for a loss, with the current round passed
				// along.
				BattleTalkWindow.ETalkType talkType = (BattleTalkWindow.ETalkType)((this.m_resultStep == 3) ? 1 : 2);
				this.m_uiMng.DispTalkWindow(talkType, this.m_roundNum);
				this.m_subStep = 2;
			}
			break;
		case BattleMain.EResultStep.eWaitTalkEnd:
			if (!this.m_uiMng.IsDispTalkWindow())
			{
				// After the talk closes, the notice is chosen by the same rules as the co-op
				// branch. The BGM is halved under the win or lose sound.
				this.m_subStep = this.m_resultStep;
				if (this.m_subStep == 3)
				{
					if (this.m_enemySummoner.IsDefeated())
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eWinDefeated);
					}
					else if (this.m_enemyCtrl.GetAliveMajinNum() <= 0)
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eWinAnnihilation);
					}
					else
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eWin);
					}
					this.SetBGMVolumeHalf();
					Sound_Manager.SE.PlaySE(ESEKind.eWIN, false, 0f);
				}
				else
				{
					if (this.m_playerSummoner.IsDefeated())
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eLoseDefeated);
					}
					else if (this.m_playerCtrl.GetAliveMajinNum() <= 0)
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eLoseAnnihilation);
					}
					else
					{
						this.m_uiMng.OpenNotice(EBattleNotice.eLose);
					}
					this.SetBGMVolumeHalf();
					Sound_Manager.SE.PlaySE(ESEKind.eLOSE, false, 0f);
				}
			}
			break;
		case BattleMain.EResultStep.eNoticeWine:
			// Once the win notice ends, co-op and single play start their finish coroutines. In
			// Kairoku mode OnEndSingleBattle runs at once and the break skips the result display.
			if (this.m_uiMng.IsEndNotice())
			{
				if (GameStateManager.IsCoopPlay)
				{
					base.StartCoroutine(this.OnFinishCoopBattle());
				}
				else if (!GameStateManager.IsPvP && !GameStateManager.IsSpecialMission)
				{
					base.StartCoroutine(this.OnFinishBattle());
					if (GameStateManager.IsKairoku)
					{
						this.OnEndSingleBattle();
						break;
					}
				}
				this.m_subStep = 4;
				TutorialController.UpdatePoint("BATTLE_RESULT");
			}
			break;
		case BattleMain.EResultStep.eDispResult:
			// Nothing is shown until m_NetBattleFinished is set.
			if (this.m_NetBattleFinished)
			{
				// Experience gained is the cached RANK_EXP minus the value saved in eCheckResult;
				// for example, 1200 before and 1350 after shows 150. PvP instead uses
				// GET.EXP.RANK, or 0 when the reply has no EXP.
				int exp = NetworkManager.ResponseCache.USER.STATUS.RANK_EXP - this.m_prevExp;
				if (GameStateManager.IsPvP)
				{
					exp = ((NetworkManager.ResponseCache.GET.EXP == null) ? 0 : NetworkManager.ResponseCache.GET.EXP.RANK);
				}
				this.m_uiMng.DispResult(exp, this.m_prevRank);
				if (GameStateManager.IsCoopPlay)
				{
					PhotonSerializeView component = PhotonDataBase.GetInst().GetMyUserData().gameObject.GetComponent<PhotonSerializeView>();
					PhotonPlayer owner = component.photonView.owner;
					ExitGames.Client.Photon.Hashtable hashtable = owner.customProperties;
					// Publishes the new rank in this player's Photon custom properties so other
					// clients see it.
					hashtable[GameDefine.PhotonCustomPropertiesKey.Rank] = BRARIVELApp.UserData.Rank;
					owner.SetCustomProperties(hashtable, null, false);
					// A summoned player adds conquer score, is marked as first winner when this
					// area is the first conquer spot, and gets start or support score depending on
					// m_isBattleStartScore.
					if (this.m_isSummoned)
					{
						PhotonDataBase.GetInst().GetMyBattleController().AddConquerScore();
						if (PhotonDataBase.GetInst().FirstConquerSpot == PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo)
						{
							PhotonDataBase.GetInst().GetMyBattleController().SetFirstWin();
						}
						if (this.m_isBattleStartScore)
						{
							PhotonDataBase.GetInst().GetMyBattleController().AddBattleStartScore();
						}
						else
						{
							PhotonDataBase.GetInst().GetMyBattleController().AddBattleSupportScore();
						}
					}
					this.SaveGetItem(NetworkManager.ResponseCache.GET);
				}
				this.m_subStep = 5;
			}
			else if (GameStateManager.IsCoopPlay)
			{
				// While the end response is missing in co-op, time out after sc_timeoutCount
				// seconds. A non-leader with no leader left then returns to the map, marked as a
				// win if the spot was taken and a loss if not.
				if (this.m_fTOTimer >= BattleMain.sc_timeoutCount)
				{
					if (!PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
					{
						NW_BattleController nw_BattleController = PhotonDataBase.GetInst().GetMyBattleController();
						if (PhotonDataBase.GetInst().GetLeaderBattleController() == null)
						{
							if (PhotonDataBase.GetInst().GetIsSpotOccupied(nw_BattleController.m_battleAreaNo))
							{
								PhotonDataBase.GetInst().GetMyUserData().BattleResult = CoopPlayManager.eBattleResult.WIN;
								PopupManager.Create<PopupOK>("PopupOK").Init("友軍が占領に成功！\n作戦画面へ帰還します", new System.Action(this.SceneChangeCoopMap), true);
								this.SetMainStep(Battle.EMainStep.eFinish);
								break;
							}
							PhotonDataBase.GetInst().GetMyUserData().BattleResult = CoopPlayManager.eBattleResult.LOSE;
							PopupManager.Create<PopupOK>("PopupOK").Init("友軍が占領に失敗！\n作戦画面へ帰還します", new System.Action(this.SceneChangeCoopMap), true);
							this.SetMainStep(Battle.EMainStep.eFinish);
							break;
						}
					}
				}
				else
				{
					this.m_fTOTimer += Time.deltaTime;
				}
			}
			break;
		case BattleMain.EResultStep.eEndRisult:
			TutorialController.UpdatePoint("BATTLE_FINISH");
			if (this.m_uiMng.m_uiResult.IsEnd())
			{
				// Only a win reaches this co-op branch, because co-op losses leave from
				// eNoticeLose. That is why the result is always WIN here.
				if (GameStateManager.IsCoopPlay)
				{
					PhotonDataBase.GetInst().GetMyUserData().BattleResult = CoopPlayManager.eBattleResult.WIN;
					this.SceneChangeCoopMap();
					this.SetMainStep(Battle.EMainStep.eFinish);
				}
				else if (GameStateManager.IsPvP)
				{
					// IsPvP is cleared before returning to the multiplayer scene, so the next
					// battle does not start in PvP mode.
					GameStateManager.IsPvP = false;
					Scenes.Change(ESceneID.eMULTIPLAY, null, false);
					this.SetMainStep(Battle.EMainStep.eFinish);
				}
				else if (GameStateManager.IsSpecialMission)
				{
					SpecialMission.Map.Manager.BattleResult = SpecialMission.Map.eBattleResult.Win;
					this.SceneChangeSpecialMissionMap();
					this.SetMainStep(Battle.EMainStep.eFinish);
				}
				else if (!this.m_isGameOver)
				{
					this.OnEndSingleBattle();
				}
				else
				{
					Scenes.Change(ESceneID.eHOME, null, false);
					this.SetMainStep(Battle.EMainStep.eFinish);
				}
			}
			break;
		case BattleMain.EResultStep.eNoticeLose:
			if (this.m_uiMng.IsEndNotice())
			{
				if (GameStateManager.IsCoopPlay)
				{
					// A co-op loss removes the units on every client through an RPC, then returns
					// to the co-op map marked as LOSE.
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("DestroyMajinsOfIndex", PhotonTargets.All, new object[0]);
					PhotonDataBase.GetInst().GetMyUserData().BattleResult = CoopPlayManager.eBattleResult.LOSE;
					this.SceneChangeCoopMap();
					this.SetMainStep(Battle.EMainStep.eFinish);
				}
				else if (GameStateManager.IsPvP)
				{
					// A PvP loss still shows the result screen, because the server reply carries
					// its rewards.
					this.m_uiMng.DeleteUIInfo();
					this.m_subStep = 4;
				}
				else if (GameStateManager.IsSpecialMission)
				{
					// A special mission loss stays here until the end request has finished.
					if (this.m_NetBattleFinished)
					{
						SpecialMission.Map.Manager.BattleResult = SpecialMission.Map.eBattleResult.Lose;
						this.SceneChangeSpecialMissionMap();
						this.SetMainStep(Battle.EMainStep.eFinish);
					}
				}
				else
				{
					// Single-play losses move on to the continue offer.
					this.m_subStep = 9;
				}
			}
			break;
		case BattleMain.EResultStep.eGameOver:
			TutorialController.UpdatePoint("BATTLE_FINISH");
			// This step never leaves during a special mission. Single play runs OnGameOver and
			// shows the result as a game over; the other modes go straight home.
			if (this.m_uiMng.IsEndNotice() && !GameStateManager.IsSpecialMission)
			{
				if (!GameStateManager.IsCoopPlay && !GameStateManager.IsPvP)
				{
					base.StartCoroutine(this.OnGameOver(null));
					this.m_isGameOver = true;
					this.m_subStep = 4;
				}
				else
				{
					Scenes.Change(ESceneID.eHOME, null, false);
					this.SetMainStep(Battle.EMainStep.eFinish);
				}
			}
			break;
		case BattleMain.EResultStep.eIsContinue:
			// The first continue, while that tutorial is not cleared, is free. It plays the
			// tutorial talk lines, sets m_isUseSpecialContinue and waits in sub-step 12.
			if (!TutorialController.IsClear(TutorialDefine.FirstBattleContinue))
			{
				TutorialController.TutorialPlay(TutorialDefine.FirstBattleContinue, null, null);
				this.DispTalk("TUTORIAL20_01_00", false);
				this.DispTalk("TUTORIAL20_01_01", false);
				this.DispTalk("TUTORIAL20_01_02", false);
				this.DispTalk("TUTORIAL20_01_03", false);
				this.DispTalk("TUTORIAL20_01_04", false);
				this.DispTalk("TUTORIAL20_01_05", false);
				this.DispTalk("TUTORIAL20_01_06", false);
				this.m_isUseSpecialContinue = true;
				this.m_subStep = 12;
			}
			else
			{
				ItemData itemNumNeedContinue = this.GetItemNumNeedContinue();
				this.m_uiMng.OpenYesNoPopup(string.Format(Localization.Get("BATTLE_CONTINUE_MSG"), itemNumNeedContinue.Name, itemNumNeedContinue.Count), true);
				// Shows the current amount held and the amount left after paying; for example,
				// holding 5 and needing 1 shows 5 and 4.
				this.m_uiMng.SetContinueInfo(BRARIVELApp.InventoryData.Sephirah, BRARIVELApp.InventoryData.Sephirah - itemNumNeedContinue.Count);
				this.m_subStep = 10;
			}
			break;
		case BattleMain.EResultStep.eContinue:
			if (!this.m_uiMng.IsClosePopup)
			{
				break;
			}
			if (this.m_uiMng.IsTapYesBtn)
			{
				// While OnContinue runs, the state waits in sub-step 13. Success revives the
				// player side. Failure offers a purchase, and buying, closing or declining all
				// lead back to sub-step 9, so the offer is made again.
				base.StartCoroutine(this.OnContinue(delegate
				{
					this.ReboolPlayerData();
				}, delegate
				{
					PopupManager.Create<PopupYN>("PopupYN").Init(Localization.Get("BATTLE_CONTINUE_BUY_SEPHIRAH"), delegate
					{
						Purchase_Popup.Open(delegate
						{
							this.m_subStep = 9;
						});
					}, delegate
					{
						this.m_subStep = 9;
					}, false);
				}));
				this.m_subStep = 13;
			}
			else
			{
				// Declining the continue asks to confirm retiring.
				this.m_uiMng.OpenYesNoPopup(Localization.Get("BATTLE_RETIRE_00"), false);
				this.m_subStep = 11;
			}
			break;
		case BattleMain.EResultStep.eContinue2:
			if (!this.m_uiMng.IsClosePopup)
			{
				break;
			}
			// Confirming the retire shows the game-over notice; declining goes back to the
			// continue offer.
			if (this.m_uiMng.IsTapYesBtn)
			{
				this.m_uiMng.OpenNotice(EBattleNotice.eGameOver);
				this.m_subStep = 7;
			}
			else
			{
				this.m_subStep = 9;
			}
			break;
		case BattleMain.EResultStep.eSpecialContinue:
			// Waits until the tutorial is marked clear and its talk window has closed before
			// reviving.
			if (!TutorialController.IsClear(TutorialDefine.FirstBattleContinue))
			{
				break;
			}
			if (!this.m_uiMng.IsDispTalkWindow())
			{
				this.ReboolPlayerData();
			}
			break;
		}
	}

	/// <summary>
	/// Revives the player side after a continue: all units, summoner HP set to the user's MaxLife,
	/// the summon list and status UI rebuilt, and max cost raised. Units still at 0 HP after the
	/// revive keep their HP, and weapons that are destroyed or under repair are not refilled.
	/// Clears the penalty flag and ends the phase.
	/// </summary>
	private void ReboolPlayerData()
	{
		this.m_playerCtrl.ReviveAllMajin();
		this.m_playerData.m_curHP = this.m_playerData.m_maxHP;
		this.m_playerSummoner.HP = BRARIVELApp.UserData.MaxLife;
		this.m_uiMng.AddSummonListItem(this.m_playerCtrl);
		this.SetMajinNum();
		this.m_playerSummoner.SetSummonerData(this.m_playerData, this.m_uiMng.m_uiOperate.m_playerStatus, Battle.ESummonerType.ePlayer);
		this.m_uiMng.SetPlayerStatus(this.m_playerData);
		this.m_playerSummoner.gameObject.SetActive(true);
		this.AddMaxCost();
		foreach (BattleMajin battleMajin in this.m_playerMajins)
		{
			if (battleMajin.HP <= 0)
			{
				continue;
			}
			battleMajin.SetMaxHP(battleMajin.MajinData.MaxHP);
			battleMajin.UpdateHpBar();
		}
		foreach (BattleWeapons battleWeapons in this.m_weapons)
		{
			if (!(battleWeapons == null))
			{
				if (battleWeapons.HP > 0 && !battleWeapons.PlayerWeaponsData.BRARIVELWeaponData.IsRepairing)
				{
					battleWeapons.HP = battleWeapons.PlayerWeaponsData.BRARIVELWeaponData.MaxHP;
					battleWeapons.UpdateHpBar();
				}
			}
		}
		this.m_uiMng.m_uiOperate.m_playerStatus.NewIconActivate();
		this.m_isPenalty = false;
		this.SetMainStep(Battle.EMainStep.eEnd);
	}

	/// <summary>
	/// Resets this player's battle controller for the lobby and remembers the area in
	/// LastBattleAreaNo before clearing it to -1. Item-use and broken-weapon records are cleared
	/// only after a win, so they survive a loss.
	/// </summary>
	private void SceneChangeCoopMap()
	{
		NW_BattleController myBattleController = PhotonDataBase.GetInst().GetMyBattleController();
		myBattleController.m_isBattleInitialize = false;
		myBattleController.m_isBattleSummoned = false;
		myBattleController.m_isBattleAreaLeader = false;
		myBattleController.LastBattleAreaNo = myBattleController.m_battleAreaNo;
		myBattleController.m_battleAreaNo = -1;
		PhotonDataBase.GetInst().GetMyUserData().Ready = 0;
		if (this.m_resultStep == 3)
		{
			myBattleController.ClearItemUseMajin();
			myBattleController.ClearItemUseWeapon();
			myBattleController.ClearBrokenWeapon();
		}
		PhotonDataBase.GetInst().ResetAllPlayerState();
		PhotonDataBase.GetInst().ClearRandomQueue();
		base.StartCoroutine(this.WaitSceneExecute(ESceneID.eCOOP_LOBBY));
	}

	private void SceneChangeSpecialMissionMap()
	{
		base.StartCoroutine(this.WaitSceneExecute(ESceneID.eSPECIAL_MISSION_MAP));
	}

	/// <summary>
	/// Polls once per frame until the scene changer is idle, so a new scene change never starts
	/// during one already running.
	/// </summary>
	private IEnumerator WaitSceneExecute(ESceneID sceneId)
	{
		while (SceneChanger.Instance.IsExec)
		{
			yield return null;
		}
		Scenes.Change(sceneId, null, false);
		yield break;
	}

	/// <summary>
	/// Without a scenario queued after the battle, play returns to the stage scene. Otherwise the
	/// flag is cleared so the scenario runs only once, a MissionManager is attached, and the result
	/// machine waits in sub-step 8.
	/// </summary>
	private void OnEndSingleBattle()
	{
		if (!GameStateManager.IsNextScenarioEndBattle)
		{
			Scenes.Change(ESceneID.eSTAGE, null, false);
			this.SetMainStep(Battle.EMainStep.eFinish);
		}
		else
		{
			GameStateManager.IsNextScenarioEndBattle = false;
			base.gameObject.AddComponent<MissionManager>();
			this.m_subStep = 8;
		}
	}

	/// <summary>
	/// Waits five seconds before leaving a Kairoku battle.
	/// </summary>
	private IEnumerator OnWaitBattleEndForKairoku()
	{
		yield return new WaitForSeconds(5f);
		this.OnEndSingleBattle();
		yield break;
	}

	private void OnFinish()
	{
		this.RestoreBGMVolume();
	}

	/// <summary>
	/// Reads the saved option file on every call and halves that saved volume, so repeated calls do
	/// not compound; a saved 0.8 plays at 0.4. RestoreBGMVolume puts back the saved value.
	/// </summary>
	private void SetBGMVolumeHalf()
	{
		OptionSaveData optionSaveData = new OptionSaveData(BradeRel.Unity.CSSystem.PermanentDirectoryPath + Setup_Option.OPTION_FILE);
		Sound_Manager.BGM.SetVolume(optionSaveData.BGMVolume * 0.5f);
	}

	private void RestoreBGMVolume()
	{
		OptionSaveData optionSaveData = new OptionSaveData(BradeRel.Unity.CSSystem.PermanentDirectoryPath + Setup_Option.OPTION_FILE);
		Sound_Manager.BGM.SetVolume(optionSaveData.BGMVolume);
	}

	/// <summary>
	/// Returns the first EFFECT-tagged hit's BattleGridNode and flags EVENT hits. An InfoPanel hit
	/// anywhere in the array clears both and stops the scan, so a panel over the grid always blocks
	/// the touch. m_isTouchEvent is reset first, so it stays false when input is disabled.
	/// </summary>
	private BattleGridNode GetTouchNode()
	{
		BattleGridNode result = null;
		this.m_isTouchEvent = false;
		if (this.NotInput)
		{
			return result;
		}
		if (this.m_inputMng.CastHits != null)
		{
			for (int i = 0; i < this.m_inputMng.CastHits.Length; i++)
			{
				GameObject gameObject = this.m_inputMng.CastHits[i].collider.gameObject;
				if (gameObject.tag == "EFFECT" && result == null)
				{
					result = gameObject.GetComponent<BattleGridNode>();
				}
				else if (gameObject.tag == "EVENT")
				{
					this.m_isTouchEvent = true;
				}
				else if (gameObject.tag == "InfoPanel")
				{
					result = null;
					this.m_isTouchEvent = false;
					break;
				}
			}
		}
		return result;
	}
}
