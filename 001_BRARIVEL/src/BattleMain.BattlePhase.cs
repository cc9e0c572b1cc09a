/*
 * Runs the battle phase as a sub-step state machine keyed by the integer m_subStep. Each call
 * handles one sub-step: either it does its work and sets the next number, or it returns unchanged
 * while it waits on an animation, popup or effect. One side acts in each half of a round
 * (m_battleOrder). Each acting unit moves, may trigger enemy weapons, attacks with chase partners,
 * and may be countered; move-end bookkeeping follows, then weapon effects and a rush counter pass.
 * Per-action state lives in shared fields such as m_actMajin, m_actListNode, m_targetObjList and
 * m_chaseList. In co-op and PvP, damage results go to other clients through Photon RPCs, with PvP
 * columns mirrored.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleMain : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Must be called repeatedly, because each call runs only the current sub-step and the waiting
    /// cases simply break. Sub-step numbers are assigned as raw ints, so renumbering the
    /// EBattleStep enum changes every transition below.
    /// </summary>
    private void OnBattlePhase() {
		// m_subStep is stored as an int and cast here; the cases set it with plain numbers rather
		// than enum names.
		switch ((BattleMain.EBattleStep)m_subStep)
		{
			case BattleMain.EBattleStep.eCalcOrder:
				// Computes who acts first in this round, resets per-round flags and starts the
				// matching "goes first" effect.
				m_uiMng.SetLamp(ELampKind.eStay);
				CoopPlayTimerStop(true);
				if (m_TutorialTicker) {
					m_uiMng.SetTickerType(ETickerNotice.eBattle);
				}
				// Resets the friend-move flag for the new round; eOpenPhase reads it to skip a
				// player side that has no units left.
				m_isFriendMoveEnd = false;
				// A round starts with its first half; eRushEnd later switches this to eSecond and
				// reruns from sub-step 1.
				m_battleOrder = BattleMain.EBattleOrder.eFirst;
				RefleshSpeedUI();
				
				// In co-op the friend units are created here, before the speed totals below, so
				// that they count toward the player side.
				if ( GameStateManager.IsCoopPlay ) {
					CreatePFMajins();
				}
				
				// Friend units add to the player total, so the comparison is player plus friend
				// against enemy.
				int playerTotalSpeed = CalcSpeedMajins( m_playerMajins );
				
				playerTotalSpeed += CalcSpeedMajins( m_friendMajins );

				int enemyTotalSpeed = CalcSpeedMajins( m_enemyMajins );
				//ペナルティ
				m_isPenalty = false;
				
				// In PvP both clients evaluate this with their own sides swapped, so ties need
				// opposite rules. With 50 against 50, the master client gets 50 < 50 (false) and
				// goes first, while the other client gets 50 <= 50 (true) and goes second, so both
				// agree on one order.
				if ( GameStateManager.IsPvP ) {
					if ( PhotonNetwork.isMasterClient ) {
                        this.m_playerOrder = playerTotalSpeed < enemyTotalSpeed ? EBattleOrder.eSecond : EBattleOrder.eFirst;
					} else {
						this.m_playerOrder = playerTotalSpeed <= enemyTotalSpeed ? EBattleOrder.eSecond : EBattleOrder.eFirst;
					}
					
				} else if (this.m_bEnemyOrder) {
					this.m_playerOrder = BattleMain.EBattleOrder.eSecond;
					this.m_bEnemyOrder = false;
				} else {
                    // Offline, the player wins ties: the player goes second only when strictly
                    // slower, for example 40 against 45.
                    this.m_playerOrder = playerTotalSpeed < enemyTotalSpeed ? EBattleOrder.eSecond : EBattleOrder.eFirst;
				}
				switch (this.m_playerOrder)
				{
				case BattleMain.EBattleOrder.eFirst:
					// Turning the effect off and back on restarts it even when it is still active
					// from the previous round.
					this.m_fastPlayerEffObj.SetActive(false);
					this.m_fastPlayerEffObj.SetActive(true);
					break;
				case BattleMain.EBattleOrder.eSecond:
					this.m_fastEnemyEffObj.SetActive(false);
					this.m_fastEnemyEffObj.SetActive(true);
					break;
				}
				// Hands over to sub-step 1 (eConfOrder); eRushEnd also jumps back to 1 for the
				// second half, so the order is not recomputed then.
				this.m_subStep = 1;
				break;
			case BattleMain.EBattleStep.eConfOrder:
				m_uiMng.SetLamp(ELampKind.eStay);
				// The enemy acts when this half's order differs from the player's. Example: player
				// eSecond in half eFirst gives m_isEnemy true.
				m_isEnemy = !( m_playerOrder == m_battleOrder );
				// The action cursor starts at the head of the acting side's list; eMoveEnd
				// advances it one node per finished action.
				m_actListNode = m_isEnemy ? m_enemyMajins.First : m_playerMajins.First;
				m_curCtrl = m_isEnemy ? m_enemyCtrl : m_playerCtrl;
                
				this.m_subStep = 2;
				break;
			case BattleMain.EBattleStep.eOpenPhase:
			{
				// Clears leftover rush state on every living enemy, then counts the living units
				// from the action cursor onward.
				int num = 0;
				for (LinkedListNode<BattleMajin> linkedListNode = this.m_enemyMajins.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
				{
					if (!linkedListNode.Value.IsDefeated())
					{
						linkedListNode.Value.EndRush();
					}
				}
				for (LinkedListNode<BattleMajin> linkedListNode2 = this.m_actListNode; linkedListNode2 != null; linkedListNode2 = linkedListNode2.Next)
				{
					if (!linkedListNode2.Value.IsDefeated())
					{
						num++;
					}
				}

                // An enemy side with nothing alive skips straight to sub-step 41. A player side
                // still opens its phase unless it has nothing alive and the friend move has
                // already ended.
                if ((num > 0 || !this.m_isEnemy))
				{
					if (num == 0 && this.m_isFriendMoveEnd)
					{
                        this.m_subStep = 41;
						break;
					}
                    // The casts pick the enemy or player variant of the notice and operate-panel
                    // state (2 for enemy, 1 for player).
                    this.m_uiMng.OpenNotice((EBattleNotice)(this.m_isEnemy ? 2 : 1));
                    this.m_uiMng.m_uiOperate.SetActiveState((BattleUIOperate.EActiveState)(this.m_isEnemy ? 2 : 1));
					if (!this.m_isEnemy)
					{
						this.m_uiMng.SetLamp(ELampKind.eAction);
					}
					this.m_subStep = 3;
				}
				else
				{
					this.m_subStep = 41;
				}
				break;
			}
			case BattleMain.EBattleStep.eClosePhase:
				// Waits for the phase notice to finish before any tutorial popup or movement.
				if (this.m_uiMng.IsEndNotice())
				{
					// Tutorial popups show only on the player's own phase and only in specific
					// setups. Each m_isTutorialPlay flag is cleared when shown, so a popup appears
					// once; setups 1 and 3 also require round 2.
					if (GameStateManager.BattleSetUp == 0 && this.m_curCtrl == this.m_playerCtrl)
					{
						if (this.m_isTutorialPlay[1])
						{
							this.m_uiMng.OpenTutorialPopup(BattleTutorialPopup.eTutorialKind.eBattle);
							this.m_isTutorialPlay[1] = false;
							this.m_subStep = 4;
						}
						else if (this.m_isTutorialPlay[3])
						{
							this.m_uiMng.OpenTutorialPopup(BattleTutorialPopup.eTutorialKind.eChase);
							this.m_isTutorialPlay[3] = false;
							this.m_subStep = 4;
						}
						else
						{
							// Without a tutorial, movement is enabled on all three unit lists at
							// once and the flow continues at sub-step 5.
							this.m_subStep = 5;
							this.SetMajinsEnableMove(this.m_playerMajins);
							this.SetMajinsEnableMove(this.m_enemyMajins);
							this.SetMajinsEnableMove(this.m_friendMajins);
						}
					}
					else if (GameStateManager.BattleSetUp == 1 && this.m_curCtrl == this.m_playerCtrl)
					{
						if (this.m_roundNum == 2 && this.m_isTutorialPlay[4])
						{
							this.m_uiMng.OpenTutorialPopup(BattleTutorialPopup.eTutorialKind.eMajin);
							this.m_isTutorialPlay[4] = false;
							this.m_subStep = 4;
						}
						else
						{
							this.m_subStep = 5;
							this.SetMajinsEnableMove(this.m_playerMajins);
							this.SetMajinsEnableMove(this.m_enemyMajins);
							this.SetMajinsEnableMove(this.m_friendMajins);
						}
					}
					else if (GameStateManager.BattleSetUp == 3 && this.m_curCtrl == this.m_playerCtrl)
					{
						if (this.m_roundNum == 2 && this.m_isTutorialPlay[2])
						{
							this.m_uiMng.OpenTutorialPopup(BattleTutorialPopup.eTutorialKind.eWin);
							this.m_isTutorialPlay[2] = false;
							this.m_subStep = 4;
						}
						else
						{
							this.m_subStep = 5;
							this.SetMajinsEnableMove(this.m_playerMajins);
							this.SetMajinsEnableMove(this.m_enemyMajins);
							this.SetMajinsEnableMove(this.m_friendMajins);
						}
					}
					else
					{
						this.m_subStep = 5;
						this.SetMajinsEnableMove(this.m_playerMajins);
						this.SetMajinsEnableMove(this.m_enemyMajins);
						this.SetMajinsEnableMove(this.m_friendMajins);
					}
				}
				break;
			case BattleMain.EBattleStep.eBattleTutorialWait:
				// Holds until the tutorial popup is closed, then enables movement exactly as the
				// no-tutorial path does.
				if (this.m_uiMng.IsClosePopup)
				{
					this.m_subStep = 5;
					this.SetMajinsEnableMove(this.m_playerMajins);
					this.SetMajinsEnableMove(this.m_enemyMajins);
					this.SetMajinsEnableMove(this.m_friendMajins);
				}
				break;
			case BattleMain.EBattleStep.eStartFriendMove:
				// In PvP only the local player's own side is played here; on the opponent's side
				// this client resets the timer, marks the turn skipped and goes straight to move
				// end.
				if ( GameStateManager.IsPvP ) {
					if ( m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer ) {
						this.m_subStep = 7;
					} else {
                        CoopPlayTimeReset();
						ChangeLimitTime(true);
						this.m_isTurnSkip = true;
						this.m_subStep = 41;
					}
				} else {
					this.m_subStep = 7;
				}
				// The co-op timer is reset for a manual controller, and for an automatic one only
				// in PvP.
				if ( this.m_curCtrl.m_controlType != EControlType.eManual ) {
					if ( GameStateManager.IsPvP ) {
						CoopPlayTimeReset();
					}
				} else {
					CoopPlayTimeReset();
				}
			
				break;
			case BattleMain.EBattleStep.eFriendMove:
				// Waits while the friend is still moving.
				if ( !m_isMoveFriend ) {
					this.m_subStep = 7;
				}
				break;
			case BattleMain.EBattleStep.eSetMajinOrder:
				// Only the acting side's units are set active.
				this.SetActiveMajins(this.m_playerMajins, !this.m_isEnemy);
				this.SetActiveMajins(this.m_enemyMajins, this.m_isEnemy);
				// An automatic controller moves the unit under the cursor itself. A missing or
				// defeated unit ends the turn at 41 and breaks before the time-limit changes
				// below.
				if (this.m_curCtrl.m_controlType != EControlType.eManual)
				{
					if (this.m_actListNode == null || this.m_actListNode.Value.IsDefeated())
					{
						this.m_subStep = 41;
						break;
					}
					this.m_curCtrl.StartMove(this.m_actListNode.Value);
				}
				else
				{
					// A manual side instead lets the player press OK to finish.
					this.m_uiMng.SetEnableBtnOk(true);
				}
				// PvP shows the time limit differently for automatic and manual control; co-op
				// hides it for automatic control and shows it for manual.
				if ( GameStateManager.IsPvP ) {
					ChangeLimitTime( m_curCtrl.m_controlType == EControlType.eManual ? false : true );
				}
				if ( GameStateManager.IsCoopPlay) {
					if ( m_curCtrl.m_controlType != EControlType.eManual ) {
						NoDispLimitTime();
					} else {
						ChangeLimitTime(false);
					}
				}
				this.m_subStep = 9;
				break;
			case BattleMain.EBattleStep.eCheckPlayerMajin:
				// A manual side with no living player unit cannot act: a localized popup opens and
				// the flow goes to sub-step 40.
				if (this.m_curCtrl.m_controlType != EControlType.eManual)
				{
					this.m_subStep = 10;
				}
				else
				{
					bool flag = false;
					foreach (BattleMajin playerMajin in this.m_playerMajins)
					{
						if (!playerMajin.IsDefeated())
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						this.m_uiMng.OpenPopup(Localization.Get("BATTLE_MSG_03"));
						this.m_subStep = 40;
					}
					else
					{
                        this.m_subStep = 10;
					}
				}
				break;
			case BattleMain.EBattleStep.eStartConfuseMove:
			{
				// Automatic sides skip the confusion check. For a manual side, the first living,
				// confused unit that is not PreActive is moved by the controller; the break limits
				// this to one unit per pass.
				if (this.m_curCtrl.m_controlType != EControlType.eManual)
				{
					this.m_subStep = 11;
					break;
				}
				foreach (BattleMajin current in this.m_playerMajins)
				{
					if (!current.IsDefeated())
					{
						if (current.GetBadState(BuffData.eCCKind.eConfuse))
						{
							if (!current.PreActive)
							{
								this.m_curCtrl.StartConfuseMove(current);
								// m_isConfuseMove makes eTouchMove wait for the controller to go
								// idle instead of reading touch input.
								this.m_isConfuseMove = true;
								break;
							}
						}
					}
				}
                this.m_subStep = 11;
				break;
			}
			case BattleMain.EBattleStep.eTouchMove:
                // m_coopConf cancels the current action and ends the turn (sub-step 41,
                // m_isTurnSkip set), whatever the unit was doing.
                if ( m_coopConf ) {
                    if ( m_actMajin != null ) {
                        m_actMajin.SetSelectEnable( false );
                    }
                    m_uiMng.SetEnableBtnOk( false );
                    m_battleConf = false;
                    m_actListNode = null;
                    m_actMajin = null;
                    m_isTurnSkip = true;
                    m_subStep = 41;
                    m_uiMng.CloseDetail();
					m_uiMng.CloseUnitInfoPanel();
                    
                    //援軍移動キャンセル処理
                    //敵をリセットする
                    if ( m_tmpMajin != null ) {
                        for( LinkedListNode<BattleMajin> row = m_enemyMajins.First; row != null; row = row.Next ) {
                            
                            SetActiveTarget( m_gridMng.GetGridNode( row.Value.NodePos ), false, m_tmpMajin );
                            
                            row.Value.EnableCounterAnim( false, false );
                        }
                        CloseForecast();
                        
                        //場所を元に戻す。
                        m_tmpMajin.NodePos = m_startNode.NodePos;
                        m_startNode.Majin = m_tmpMajin;
                        m_tmpMajin.gameObject.transform.position = m_startNode.transform.position;
                        
                        //管理しているマジンの情報を元に戻す。
                        m_actMajin = m_tmpMajin;
                        m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                        m_tmpMajin.SetSelectEnable( false );

                        //エフェクトを出して、見た目に戻す。
                        GameObject obj = Instantiate<GameObject>( m_prfReleaseEffect );
                        
                        obj.transform.parent = this.gameObject.transform;
                        obj.transform.position = m_actMajin.gameObject.transform.position;
                        
                        obj.transform.localScale = Vector3.one;
                        
                        if ( m_catchEffectObj != null ) {
                            Destroy( m_catchEffectObj );
                            m_catchEffectObj = null;
                        }
                        //キャンセルしたマジンを戻す
                        if ( m_actMajin != null ) {
                            m_actMajin.SetActiveNoticeMoving( false );
                        }
                            
                        //クローンは消しておく。
                        m_cloneKomaObject.SetActive( false );
                        
                        // Clearing m_tmpMajin and the planned path keeps the next action from
                        // starting with leftover route data.
                        m_tmpMajin = null;
                        
                        m_nodeLinkedList.Clear();

						// UI（属性）非表示。
						m_uiMng.HideFiveElementsIcon();
                    }
					
                } else if ( m_battleConf && !m_isEnemy ) {
					// A pending battle confirmation on the player's side opens a yes/no popup;
					// eMoveEndDecide (sub-step 40) reads the answer.
					m_uiMng.OpenYesNoPopup(Localization.Get("BATTLE_MSG_02"), false);
					if (m_checkObj != null)
					{
						m_checkObj.SetSelectEnable( false );
					}
					m_subStep = 40;
				}
                else
				{
                    CoopPlayTimerRestart();//タイマー再開処理。
                    if ( GameStateManager.IsCoopPlay ) {
                        CheckDefeatObj();
                    }
					// bFPSMove becomes true once the acting unit has finished moving: through
					// touch input, through an idle controller after a confused move, or through an
					// idle enemy controller.
					bool bFPSMove = false;
					bool bPlayerFlg = (m_curCtrl.m_controlType == EControlType.eManual);
                    if (bPlayerFlg)
					{
						////味方のターン
						TutorialController.UpdatePoint("BATTLE_PLAYER_TURN_MOVE");
						if ( m_isConfuseMove == false) {
							bFPSMove = TouchEvent();
							
						} else {
							bFPSMove = m_curCtrl.IsIdle();
							if (bFPSMove) {
								// The controller's chosen unit becomes the acting unit once it is
								// idle.
								m_actMajin = m_curCtrl.ActMajin;
								m_isConfuseMove = false;
							}
						}
					}
					else
					{
						////敵のターン
						TutorialController.UpdatePoint("BATTLE_ENEMY_TURN_MOVE");
						bFPSMove = m_curCtrl.IsIdle();
						if (bFPSMove)
						{
							m_actMajin = m_curCtrl.ActMajin;
						}
					}
                    // After the move finishes, selection and OK are disabled, the timer pauses and
                    // the weapon check begins at sub-step 12 with the weapon index reset to 0.
                    if (bFPSMove)
                    {
                    	TutorialController.UpdatePoint("BATTLE_MOVE_SELECT");
                    	m_uiMng.SetEnableBtnOk(false);
                    	m_enemySummoner.SetSelectEnable(false);
                        m_playerSummoner.SetSelectEnable(false);
                    	
                    	this.m_subStep = 12;
                    	this.m_battleConf = false;
                    	this.m_actWeaponsIdx = 0;
                    	
                        CoopPlayTimerPause();
                        
                    	this.SetActiveTargetAttackRange(this.m_actMajin, true);
                    	this.CloseForecast();
                    	this.SetEnabelDirectAttack(this.m_actMajin);
                    	// m_selectNode records a target in the unit's attack area; eAttackDec
                    	// treats null as nothing to attack.
                    	this.m_selectNode = this.GetNodeOnOjbectInAttackArea(this.m_actMajin);
                    }
                }
				break;
			case BattleMain.EBattleStep.eSetActWeapons:
				// Walks m_weapons by index. Once the index passes the end (for example, index 3
				// with 3 weapons), the flow goes to sub-step 17.
				if (this.m_weapons.Count > this.m_actWeaponsIdx)
				{
					this.m_actWeapons = this.m_weapons[this.m_actWeaponsIdx];
					this.m_listActWeaponts.Clear();
					this.m_actWeaponsIdx++;
					this.m_subStep = 13;
				}
				else
				{
					this.m_subStep = 17;
				}
				break;
			case BattleMain.EBattleStep.eWeaponsDec:
			{
				// Checks every weapon on the field against the unit that just moved.
				this.m_gridMng.SetAllNodeStateIdle();
				for (int i = 0; i < this.m_weapons.Count; i++)
				{
					bool flag2 = false;
					this.m_actWeapons = this.m_weapons[i];
	                
					////発動状況を取得
					if (this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer)
					{
						this.m_actWeapons.CheckActivateWeapon(this.m_actMajin, this.m_activatedWeapon, this.m_playerMoveNodeLinkedList);
					}
					else
					{
						this.m_actWeapons.CheckActivateWeapon(this.m_actMajin, this.m_activatedWeapon, this.m_listMoveNodes);
					}
					if (this.m_actWeapons.IsAttackWeapon())
					{
						// Only living attack weapons of a side that targets the mover count. Each
						// offset of the weapon's range is rotated by its direction, and the weapon
						// fires if any resulting cell holds the mover.
						if (!this.m_actWeapons.IsDefeated() && this.IsTargetSummonerType(this.m_actMajin.Summoner, this.m_actWeapons.Summoner))
						{
							foreach (SNodePos current2 in this.m_actWeapons.AttackData.Range)
							{
								BattleGridNode gridNode = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actWeapons.NodePos, current2, this.m_actWeapons.Direction));
								if (gridNode != null && gridNode.Majin == this.m_actMajin)
								{
									flag2 = true;
									break;
								}
							}
							if (flag2)
							{
								this.m_actWeapons.SetSelectEnable(true);
								this.m_listActWeaponts.Add(this.m_actWeapons);
								// The arrow points from the weapon toward the mover. Example: a
								// weapon at (2,1) and mover at (4,1) give a relative offset of
								// (2,0).
								SNodePos relativeNode = this.m_actMajin.NodePos - this.m_actWeapons.NodePos;
								this.m_objArrow = this.CreateEfcArrow(this.m_actWeapons.gameObject, relativeNode, true, this.m_actWeapons.Summoner, 0, 0);
								this.m_listArrows.Add(this.m_objArrow);
								this.DispAttackRange(this.m_actWeapons.AttackData, this.m_actWeapons.NodePos, this.m_actWeapons.Direction, false);
								this.SetWeaponActiveMessage(this.m_actWeapons);
							}
						}
					}
				}
                // The attack-effect list is emptied before eDispTrajectory fills it.
                this.m_listAttacks.Clear();
				if (this.m_listActWeaponts.Count > 0)
				{
					this.m_subStep = 14;
				}
				else
				{
					this.m_subStep = 17;
				}
				// The player's path is consumed here, so a later check cannot reuse it.
				this.m_playerMoveNodeLinkedList.Clear();
				break;
			}
			case BattleMain.EBattleStep.eDispTrajectory:
			{
				// Waits while any trajectory arrow is still counting down.
				bool arg_A28_0 = false;
				using (List<GameObject>.Enumerator enumerator8 = this.m_listArrows.GetEnumerator())
				{
					while (enumerator8.MoveNext())
					{
						BattleEfcArrow component = enumerator8.Current.GetComponent<BattleEfcArrow>();
						if (component.IsDispCount)
						{
							arg_A28_0 = true;
							break;
						}
					}
				}
				if (arg_A28_0)
				{
					break;
				}
				this.CloseForecast();
				// One attack effect per triggered weapon, each aimed from the weapon to the mover.
				for (int j = 0; j < this.m_listActWeaponts.Count; j++)
				{
					SNodePos relativeNode2 = this.m_actMajin.NodePos - this.m_listActWeaponts[j].NodePos;
					this.m_objAttack = this.CreateEfcAttack(this.m_listActWeaponts[j].gameObject, relativeNode2, this.m_listActWeaponts[j].Summoner, 0, 0);
					this.m_listAttacks.Add(this.m_objAttack);
					this.m_subStep = 15;
				}
				break;
			}
			case BattleMain.EBattleStep.eDispWeaponAttack:
			{
				// Waits for the attack effects, then destroys them and clears the list.
				bool arg_AE8_0 = false;
				using (List<GameObject>.Enumerator enumerator9 = this.m_listAttacks.GetEnumerator())
				{
					while (enumerator9.MoveNext())
					{
						BattleEfcArrow component2 = enumerator9.Current.GetComponent<BattleEfcArrow>();
						if (component2.IsDispCount)
						{
							arg_AE8_0 = true;
							break;
						}
					}
				}
				if (arg_AE8_0)
				{
					break;
				}
				using (List<GameObject>.Enumerator enumerator10 = this.m_listAttacks.GetEnumerator())
				{
					while (enumerator10.MoveNext())
					{
						GameObject current3 = enumerator10.Current;
						UnityEngine.Object.Destroy(current3);
					}
				}
                this.m_listAttacks.Clear();
				for (int k = 0; k < this.m_listActWeaponts.Count; k++)
				{
					// Each triggered weapon rolls a hit against the mover's avoid; a failed roll
					// still calls SetDamage, but with eMiss.
					bool flag3 = this.m_listActWeaponts[k].IsHitAttack(this.m_actMajin.GetAvoid());
					GameDefine.EHitState hitState = GameDefine.EHitState.eNormalHit;
					if (!flag3)
					{
						hitState = GameDefine.EHitState.eMiss;
					}
					this.m_actMajin.SetDamage(this.m_listActWeaponts[k].GetPower(this.m_actMajin, hitState), this.m_listActWeaponts[k], hitState);
					this.m_listActWeaponts[k].SetAttckEffect(this.m_actMajin);
					this.SetBattleLog_Damage(this.m_listActWeaponts[k], this.m_actMajin);
					////コープ戦なら攻撃した武器の情報をフレンドに送る
					if (GameStateManager.IsCoopPlay == true) {
						int damage = this.m_listActWeaponts[k].GetPower(this.m_actMajin, hitState);
						////現在は異例だが自分のマジンがこのブロックに入ってくるとき
						if (this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer) {
						    PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage",
							        PhotonTargets.Others, this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, this.m_listActWeaponts[k].NodePos.column, this.m_listActWeaponts[k].NodePos.row, true, (int)hitState);
						////援軍
						} else if (this.m_actMajin.Summoner == Battle.ESummonerType.eEnemy) {
						    PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage",PhotonTargets.Others, this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, this.m_listActWeaponts[k].NodePos.column, this.m_listActWeaponts[k].NodePos.row, true, (int)hitState );
						}
						
					} else if ( GameStateManager.IsPvP ) {
						// In PvP only player movers are reported, with columns mirrored as
						// cGridColumnNum - 1 - column. On a grid N columns wide, column 0 is sent
						// as N - 1 and column N - 1 as 0.
						if ( this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer) {
							//反転して送る
							int damage = this.m_listActWeaponts[k].GetPower(this.m_actMajin, hitState);
						    PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage",
							        PhotonTargets.Others, Battle.cGridColumnNum -1 -this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, Battle.cGridColumnNum -1 -this.m_listActWeaponts[k].NodePos.column, this.m_listActWeaponts[k].NodePos.row, false, (int)hitState);
						
						}
					}
				}
				this.m_subStep = 16;
				break;
			}
			case BattleMain.EBattleStep.eAttackWeapons:
				// Waits for the mover's damage and defeat animations and any skill animation
				// before resolving the trap damage.
				if (!this.m_actMajin.IsDamaged() && !this.m_actMajin.IsPlayDefeatAnim() && !this.IsPlaySkillAnim())
				{
					for (int l = 0; l < this.m_listActWeaponts.Count; l++)
					{
						this.m_listActWeaponts[l].SetSelectEnable(false);
					}
					this.m_damageMajin.Clear();
					this.CheckDefeatObj(this.m_actMajin);
					// A mover defeated by weapons ends its action at sub-step 41; otherwise its
					// own attack follows at 17.
					if (this.m_actMajin.IsDefeated())
					{
						this.SetActiveTargetAttackRange(this.m_actMajin, false);
						this.m_subStep = 41;
					}
					else
					{
						this.m_subStep = 17;
					}
				}
				break;
			case BattleMain.EBattleStep.eAttackDec:
				// A crowd-control state that forbids attacking ends the action without an attack.
				if (!this.m_actMajin.IsAction(BuffData.eCCCheckActionList.eAttack))
				{
					this.m_subStep = 41;
				}
				else
				{
					if (this.m_selectNode != null)
					{
						// In co-op rush play the combo counter of every target in range is stopped
						// before the attack animation starts; eMoveEnd restarts them.
						if ( GameStateManager.IsCoopPlay && m_isCoopRengeki)
						{
							foreach (SNodePos current4 in this.m_actMajin.AttackData.Range)
							{
								BattleGridNode gridNode2 = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actMajin.NodePos, current4, this.m_actMajin.Direction));
								if (gridNode2 != null)
								{
									if ((gridNode2.Majin != null && this.IsTargetSummonerType(gridNode2.Majin.Summoner, this.m_actMajin.Summoner)) || (gridNode2.Weapons != null && this.IsTargetSummonerType(gridNode2.Weapons.Summoner, this.m_actMajin.Summoner) && !gridNode2.Weapons.IsHide))
									{
										gridNode2.GetOnObject().ComboCountStop();
									}
								}
							}
						}
						this.m_subStep = 18;
						this.m_actMajin.PlayAttackAnim(false);
					}
					else
					{
						// No target was found after moving, so the unit is deselected and its
						// action ends.
						this.m_actMajin.SetSelectEnable(false);
						this.m_subStep = 41;
					}
				}
				break;
			case BattleMain.EBattleStep.eDispAttackArrow:
			{
				// Waits for the attack animation started in eAttackDec.
				if (!this.m_actMajin.IsEndAttackAnim())
				{
					break;
				}
				this.m_subStep = 20;
				break;
			}
			case BattleMain.EBattleStep.eCheckChaser:
			{
				// flag4 lets only one summoner entry into the chase list per attack.
				bool flag4 = false;
				foreach (SNodePos current5 in this.m_actMajin.AttackData.Range)
				{
					// The cursor is reset to the acting side's first unit for each range cell, so
					// every living ally is tested against every cell.
					this.m_chaseListNode = ((this.m_playerOrder != this.m_battleOrder) ? this.m_enemyMajins.First : this.m_playerMajins.First);
					bool flag5 = false;
					BattleGridNode gridNode3 = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actMajin.NodePos, current5, this.m_actMajin.Direction));
					if (gridNode3 != null)
					{
						if ((gridNode3.Majin != null && this.IsTargetSummonerType(gridNode3.Majin.Summoner, this.m_actMajin.Summoner)) || (gridNode3.Weapons != null && this.IsTargetSummonerType(gridNode3.Weapons.Summoner, this.m_actMajin.Summoner) && !gridNode3.Weapons.IsHide) || (gridNode3.FriendMajin != null && this.IsTargetSummonerType(gridNode3.FriendMajin.Summoner, this.m_actMajin.Summoner)))
						{
							// Chasing happens only when the attacker's own hit would finish the
							// majin on the cell. Example: damage 30 against 50 HP clears both
							// chase lists and stops the scan; damage 50 against 50 HP sets flag5
							// and continues.
							if (gridNode3.Majin != null && this.IsDamageByMajin(gridNode3.Majin, this.m_actMajin, null, null))
							{
								int num2 = gridNode3.Majin.CalcDamage(this.m_actMajin.GetPower(gridNode3.Majin, GameDefine.EHitState.eNormalHit));
								if (num2 < gridNode3.Majin.HP)
								{
									this.m_chaseMajinList.Clear();
									this.m_chaseList.Clear();
									break;
								}
								flag5 = true;
							}
							bool flag6 = false;
							// A friend unit on the cell that the attacker can damage also cancels
							// all chasing for this attack.
							for (int m = 0; m < BattleGridNode.sc_iFriendMaxNum; m++)
							{
								if (gridNode3.GetFriendMajin(m) != null && this.IsDamageByMajin(gridNode3.GetFriendMajin(m), this.m_actMajin, null, null))
								{
									this.m_chaseMajinList.Clear();
									this.m_chaseList.Clear();
									flag6 = true;
									break;
								}
							}
							if (flag6)
							{
								break;
							}
							while (this.m_chaseListNode != null)
							{
								if (!this.m_chaseListNode.Value.IsDefeated())
								{
									// SetDamageByTarget picks allies that can reach the cell; the
									// attacker itself passes through this loop and is listed too.
									if (this.SetDamageByTarget(gridNode3, this.m_chaseListNode.Value))
									{
										bool flag7 = true;
										// When the attacker alone does not finish a majin here,
										// allies able to damage the cell's majin or friend unit
										// are left out.
										if (!flag5)
										{
											if ((gridNode3.Majin != null && this.IsDamageByMajin(gridNode3.Majin, this.m_chaseListNode.Value, null, null)) || (gridNode3.FriendMajin != null && this.IsDamageByMajin(gridNode3.FriendMajin, this.m_chaseListNode.Value, null, null)))
											{
												flag7 = false;
											}
										}
										if (flag7)
										{
											BattleMain.SChaseTargetData sChaseTargetData = new BattleMain.SChaseTargetData();
											sChaseTargetData.chaseMajin = this.m_chaseListNode.Value;
											sChaseTargetData.targetNode = gridNode3;
											this.m_chaseList.AddLast(sChaseTargetData);
											// m_chaseMajinList keeps each helper once and never
											// the attacker; eDispAttack branches on its count.
											if (this.m_actMajin != this.m_chaseListNode.Value && !this.m_chaseMajinList.Contains(sChaseTargetData.chaseMajin))
											{
												this.m_chaseMajinList.AddLast(sChaseTargetData.chaseMajin);
											}
										}
									}
								}
								this.m_chaseListNode = this.m_chaseListNode.Next;
							}
						}
						else if (gridNode3.Summoner != null && this.IsTargetSummonerType(gridNode3.Summoner.Summoner, this.m_actMajin.Summoner) && this.IsEnableDirectAttack(this.m_actMajin.Summoner) && !flag4)
						{
							BattleMain.SChaseTargetData sChaseTargetData2 = new BattleMain.SChaseTargetData();
							sChaseTargetData2.chaseMajin = this.m_actMajin;
							sChaseTargetData2.targetNode = gridNode3;
							this.m_chaseList.AddLast(sChaseTargetData2);
							flag4 = true;
						}
					}
				}
				// The chase effects play in a coroutine; eShow3D waits on m_isDispChaseEfc before
				// continuing.
				base.StartCoroutine(this.CreateEfcChaseEfc());
				this.m_subStep = 22;
				break;
			}
			case BattleMain.EBattleStep.eShow3D:
				// The 3D attack staging runs only when the attack was not already handled by
				// weapons; m_isWeaponsAttacked is reset either way.
				if (!this.m_isDispChaseEfc)
				{
					this.CloseForecast();
					if (!this.m_isWeaponsAttacked)
					{
						bool isEnemy = this.m_actMajin.Summoner == Battle.ESummonerType.eEnemy;
						if (GameStateManager.IsCoopPlay == true) {
							base.StartCoroutine(this.ExecStaging(Battle3DMain.EStagingType.eAttack, this.m_actMajin.MajinData, isEnemy, this.m_actMajin.IsChargeMax()));
						} else {
							// Offline and in PvP, the weapon part used in staging comes from the
							// last range cell holding a targeted object; with none, atkParts stays
							// at cNum.
							GameStateManager.StagingParam.atkParts = GameDefine.EMajinPart.cNum;
							foreach (SNodePos current6 in this.m_actMajin.AttackData.Range)
							{
								BattleGridNode gridNode4 = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actMajin.NodePos, current6, this.m_actMajin.Direction));
								if (!(gridNode4 == null))
								{
									if (!(gridNode4.GetOnObject() == null))
									{
										if (this.IsTargetSummonerType(this.m_actMajin.Summoner, gridNode4.GetOnObject().Summoner))
										{
											GameStateManager.StagingParam.atkParts = this.m_actMajin.GetUseWeaponParts(gridNode4.NodePos);
										}
									}
								}
							}
							base.StartCoroutine(this.ExecStaging(Battle3DMain.EStagingType.eAttack, this.m_actMajin.MajinData, isEnemy, this.m_actMajin.IsChargeMax()));
						}
					}
					this.m_isWeaponsAttacked = false;
					this.m_subStep = 19;
				}
				break;
			case BattleMain.EBattleStep.eDispAttack:
				// Waits for the staging, then for the attack effects. With helpers listed the flow
				// goes to the chase path (33), otherwise to single-attack damage (23).
				if (!this.m_isStaging)
				{
					bool arg_124F_0 = false;
					using (List<GameObject>.Enumerator enumerator16 = this.m_listAttacks.GetEnumerator())
					{
						while (enumerator16.MoveNext())
						{
							BattleEfcArrow component3 = enumerator16.Current.GetComponent<BattleEfcArrow>();
							if (component3.IsDispCount)
							{
								arg_124F_0 = true;
								break;
							}
						}
					}
					if (arg_124F_0)
					{
						break;
					}
					using (List<GameObject>.Enumerator enumerator17 = this.m_listAttacks.GetEnumerator())
					{
						while (enumerator17.MoveNext())
						{
							GameObject current7 = enumerator17.Current;
							UnityEngine.Object.Destroy(current7);
						}
					}
					this.m_subStep = ((this.m_chaseMajinList.Count > 0) ? 33 : 23);
                    // m_targetObjList is emptied here; the counter steps later read whatever the
                    // damage steps put into it.
                    this.m_targetObjList.Clear();
				}
				break;
			case BattleMain.EBattleStep.eEnd3D:
				if (!this.m_isStaging)
				{
					// Applies the attacker's damage to each range cell, clearing target marks and
					// logging the majin and weapon hits.
					foreach (SNodePos current8 in this.m_actMajin.AttackData.Range)
					{
						BattleGridNode gridNode5 = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actMajin.NodePos, current8, this.m_actMajin.Direction));
						if (gridNode5 != null)
						{
							this.SetActiveTarget(gridNode5, false, this.m_actMajin);
							GameDefine.EHitState hitState2 = this.AddDamagedObj(gridNode5, this.m_actMajin, this.m_actMajin.Summoner, true, false);
							this.SetBattleLog_Damage(this.m_actMajin, gridNode5.Majin);
							this.SetBattleLog_Damage(this.m_actMajin, gridNode5.Weapons);
							/// コープや対人ならここでメッセージを飛ばす。
							if ( GameStateManager.IsCoopPlay == true ) {
								// In co-op, who reports depends on the attacker. Player or friend
								// attackers send their own damage and add score, plus kill score
								// when a player unit defeats the target. Enemy attackers are
								// reported only by the battle area leader, so each hit is sent
								// once.
								if ( m_isCoopRengeki == true ) {
									if ( gridNode5.GetOnObject() != null ) {
										if ( m_actMajin.Summoner == Battle.ESummonerType.ePlayer || m_actMajin.Summoner == Battle.ESummonerType.eFriend ) {
											int damage = this.m_actMajin.GetPower(gridNode5.GetOnObject(), hitState2);
											PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendRushAttackDamage", PhotonTargets.Others, 
													gridNode5.NodePos.column, gridNode5.NodePos.row, damage, m_actMajin.NodePos.column, m_actMajin.NodePos.row, (int)hitState2);
											//プレイヤー援軍両方から得られた点数の合計を軍団のスコアにする。
											AddAttackScore( damage );
											AddRengekiScore();
											if ( gridNode5.GetOnObject().IsDefeated() == true && m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
												AddKillScore( gridNode5.GetOnObject() );
											}
										}
										//換装から取りに行ってそれを転送処理しているので、ダメージを与えてるのがちゃんとホストかチェックして送る。
										else if ( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true ) {
											int damage = this.m_actMajin.GetPower(gridNode5.GetOnObject(), hitState2);
											PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.Others, 
													gridNode5.NodePos.column, gridNode5.NodePos.row, damage, m_actMajin.NodePos.column, m_actMajin.NodePos.row, true, (int)hitState2);
										}
									} else if ( m_actMajin.Summoner == Battle.ESummonerType.eEnemy ) {
										//そして、フレンドは援軍が取りに行くので、リーダーのみがダメージ判定を行い、送る。
										if ( gridNode5.FriendMajin != null ) {
										  if ( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true ) {
												int damage = this.m_actMajin.GetPower(gridNode5.FriendMajin, hitState2);
												PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.Others, 
														gridNode5.NodePos.column, gridNode5.NodePos.row, damage, m_actMajin.NodePos.column, m_actMajin.NodePos.row, true, (int)hitState2);
											}
										}
									}
									
								}
								else {
									if ( gridNode5.GetOnObject() != null ) {
										if ( m_actMajin.Summoner == Battle.ESummonerType.ePlayer || m_actMajin.Summoner == Battle.ESummonerType.eFriend ) {
											int damage = this.m_actMajin.GetPower(gridNode5.GetOnObject(), hitState2);
											PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage",
													PhotonTargets.Others, gridNode5.NodePos.column, gridNode5.NodePos.row, damage, m_actMajin.NodePos.column, m_actMajin.NodePos.row, true, (int)hitState2);
											AddAttackScore( damage );
											if ( gridNode5.GetOnObject().IsDefeated() == true && m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
												AddKillScore( gridNode5.GetOnObject() );
											}
										} else if ( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true ) {
											int damage = this.m_actMajin.GetPower(gridNode5.GetOnObject(), hitState2);
											PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.Others, 
													gridNode5.NodePos.column, gridNode5.NodePos.row, damage, m_actMajin.NodePos.column, m_actMajin.NodePos.row, true, (int)hitState2);
										}
									}
								}
							}
							if ( GameStateManager.IsPvP == true ) {
								if ( gridNode5.GetOnObject() != null ) {
									//受け側位置を反転地ダメージ計算方法が違う。敵の時にセンドエネミーアタックダメージ
									if ( this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer || m_actMajin.Summoner == Battle.ESummonerType.eFriend ) {
										int damage = this.m_actMajin.GetPower(gridNode5.GetOnObject(), hitState2);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC(
											"SendEnemyAttackDamage", 
											PhotonTargets.Others, 
											 Battle.cGridColumnNum -1 - gridNode5.NodePos.column, gridNode5.NodePos.row, damage, 
											  Battle.cGridColumnNum -1 -  m_actMajin.NodePos.column, m_actMajin.NodePos.row, false, (int)hitState2);
									}
								}
							}
						}
					}
				}
				// Runs once whatever m_isStaging is: plays the attack sound, resets the charge
				// turn and moves on to sub-step 24.
				this.m_actMajin.PlayAttackSE(0f);
				this.m_actMajin.ResetChargeTurn();
				this.m_subStep = 24;
				break;
			case BattleMain.EBattleStep.eAttack:
				// Waits for damaged units to finish reacting before the attack animation ends.
				if (!this.CheckDamagedMajin())
				{
					this.m_actMajin.PlayAttackAnim(true);
					this.m_subStep = 25;
				}
				break;
			case BattleMain.EBattleStep.eAttackCheck:
				// Deselects the attacker once the attack animation has ended.
				if (this.m_actMajin.IsEndAttackAnim())
				{
					//自身の非選択
					this.m_actMajin.SetSelectEnable(false);
					this.m_subStep = 26;
				}
				break;
			case BattleMain.EBattleStep.eDefeatCheck:
				//撃破された対象を除去
				this.m_gridMng.SetAllNodeStateIdle();
				// Defeated objects are removed first, so the counter step sees only survivors.
				// With no living enemies or no remaining targets there is nothing to counter, and
				// the flow goes to 41.
				this.CheckDefeatObj();
				this.m_subStep = 27;
				if (this.m_enemyCtrl.GetAliveMajinNum() <= 0 || this.m_targetObjList.Count <= 0)
				{
					this.m_subStep = 41;
				}
				break;
			case BattleMain.EBattleStep.eCounterDec:
				{
					// Defaults to ending the action; any target that wins its roll switches the
					// flow to sub-step 28.
					this.m_subStep = 41;
					// In co-op rush play, counters are suppressed on the player side: the target
					// marks are cleared and the case ends.
					if (GameStateManager.IsCoopPlay && m_isCoopRengeki) {
						foreach (BattleObjBase battleObj in this.m_targetObjList) {
							if (battleObj.ObjectType != Battle.EObjectType.eMajin) {
								continue;
							}
							BattleMajin majin = (BattleMajin)battleObj;
							majin.EnableCounterAnim(false, false);
							battleObj.SetSelectEnable(false);
						}
						if (m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer) {
							break;
						}
					}
					List<BattleObjBase> noCounterObj = new List<BattleObjBase>();
					
					foreach (BattleObjBase battleObj in this.m_targetObjList)
					{
						if (battleObj.ObjectType != Battle.EObjectType.eMajin)
						{
							continue;
						}
						if (!this.IsDamageByMajin((BattleMajin)battleObj, this.m_actMajin, null, null))
						{
							continue;
						}
						// Random.Range with ints excludes the upper bound, so the roll is 0 to
						// 100. A unit with CounterRate 30 counters on rolls 0 to 30, which is 31
						// of 101 outcomes.
						int num = UnityEngine.Random.Range(0, 101);
						
						// For an enemy attacker in co-op, the roll comes from
						// PhotonDataBase.GetCoopRandom instead of the local generator.
						if ( this.m_actMajin.Summoner == Battle.ESummonerType.eEnemy && GameStateManager.IsCoopPlay == true ) {
							num = PhotonDataBase.GetInst().GetCoopRandom();
						}
						if (num <= ((BattleMajin)battleObj).BtlData.BaseData.CounterRate)
						{
							battleObj.SetSelectEnable(true);
							this.m_subStep = 28;
						}
						else
						{
							noCounterObj.Add(battleObj);
						}
					}
					// Units that failed the roll are removed after the loop, because removing them
					// inside the foreach would break its enumerator.
					foreach (BattleObjBase current10 in noCounterObj)
					{
						this.m_targetObjList.Remove(current10);
					}
					break;
				}
			case BattleMain.EBattleStep.eCounterStart:
				{
					// Shows the attack range of each counter-attacking unit and plays the counter
					// sound once.
					foreach (BattleObjBase current11 in this.m_targetObjList)
					{
						if (current11.ObjectType != Battle.EObjectType.eMajin)
						{
							continue;
						}
						if (!this.IsDamageByMajin((BattleMajin)current11, this.m_actMajin, null, null))
						{
							continue;
						}
						BattleMajin majin = (BattleMajin)current11;
						this.DispAttackRange(majin.AttackData, majin.NodePos, majin.Direction, false);
					}
					Sound_Manager.SE.PlaySE( ESEKind.eROCK_COUNTER, false );
					this.m_subStep = 29;
					break;
				}
			case BattleMain.EBattleStep.eDispCounterArrow:
				// Starts each counterer's attack animation. The counter animation is skipped in
				// co-op rush play.
				foreach (BattleObjBase battleObj in this.m_targetObjList)
				{
					if (battleObj.ObjectType != Battle.EObjectType.eMajin)
					{
						continue;
					}
					if (!this.IsDamageByMajin((BattleMajin)battleObj, this.m_actMajin, null, null))
					{
						continue;
					}
					BattleMajin majin = (BattleMajin)battleObj;
					majin.PlayAttackAnim(false);
					if ( GameStateManager.IsCoopPlay == false || m_isCoopRengeki == false ) {
						majin.EnableCounterAnim(true, true);
					}
					
				}
				this.m_subStep = 30;
				break;
			case BattleMain.EBattleStep.eDispCounterAttack:
			{
				// Waits until every counterer's attack animation has ended, then resolves the
				// counters.
				bool flag8 = false;
				using (List<BattleObjBase>.Enumerator enumerator19 = this.m_targetObjList.GetEnumerator())
				{
					while (enumerator19.MoveNext())
					{
						BattleObjBase current12 = enumerator19.Current;
						if (current12.ObjectType == Battle.EObjectType.eMajin)
						{
							if (this.IsDamageByMajin((BattleMajin)current12, this.m_actMajin, null, null))
							{
								BattleMajin battleMajin = (BattleMajin)current12;
								if (!battleMajin.IsEndAttackAnim())
								{
									flag8 = true;
								}
							}
						}
					}
				}
				if (flag8)
				{
					break;
				}
				foreach (BattleObjBase current13 in this.m_targetObjList)
				{
					if (current13.ObjectType == Battle.EObjectType.eMajin)
					{
						if (this.IsDamageByMajin((BattleMajin)current13, this.m_actMajin, null, null))
						{
							// Each counter rolls against the attacker's avoid, and its attack
							// skills trigger only on a hit.
							bool flag9 = current13.IsHitAttack(this.m_actMajin.GetAvoid());
							GameDefine.EHitState hitState3 = GameDefine.EHitState.eNormalHit;
							if (!flag9)
							{
								hitState3 = GameDefine.EHitState.eMiss;
							}
							BattleMajin battleMajin2 = (BattleMajin)current13;
							battleMajin2.PlayAttackSE(0f);
							if (flag9)
							{
								battleMajin2.SkillEffect(SkillBase.eTrigger.eAttack, this.m_actMajin);
							}
							// Both co-op branches apply the damage locally and report it the same
							// way: SendEnemyAttackDamage for a player attacker, and
							// SendAttackDamage from the leader only for an enemy attacker.
							if ( GameStateManager.IsCoopPlay ) {
								if ( m_isCoopRengeki ) {
									this.m_actMajin.SetDamage(
										current13.GetPower(this.m_actMajin, hitState3),
										current13,
										hitState3
									);
									if ( this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
										int damage = current13.GetPower(this.m_actMajin, hitState3);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", 
												PhotonTargets.Others, this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, current13.NodePos.column, current13.NodePos.row, false, (int)hitState3);
									} else if ( this.m_actMajin.Summoner == Battle.ESummonerType.eEnemy ) {
										if ( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true ) {
											int damage = current13.GetPower(this.m_actMajin, hitState3);
											PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage", 
													PhotonTargets.Others, this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, current13.NodePos.column, current13.NodePos.row, true, (int)hitState3);
										}
										// Kill score goes to the local player only when their
										// unit's counter defeats an enemy attacker.
										if ( this.m_actMajin.IsDefeated() == true && current13.Summoner == Battle.ESummonerType.ePlayer ) {
											AddKillScore( this.m_actMajin );
										}
									}
								} else {
									this.m_actMajin.SetDamage(
										current13.GetPower(this.m_actMajin, hitState3),
										current13,
										hitState3
									);
									if ( this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
										int damage = current13.GetPower(this.m_actMajin, hitState3);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", 
												PhotonTargets.Others, this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, current13.NodePos.column, current13.NodePos.row, false, (int)hitState3);
									} else if ( this.m_actMajin.Summoner == Battle.ESummonerType.eEnemy ) {
										if ( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true ) {
											int damage = current13.GetPower(this.m_actMajin, hitState3);
											PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage", 
													PhotonTargets.Others, this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, current13.NodePos.column, current13.NodePos.row, true, (int)hitState3);
										}
										if ( this.m_actMajin.IsDefeated() == true && current13.Summoner == Battle.ESummonerType.ePlayer ) {
											AddKillScore( this.m_actMajin );
										}
									}
								}
								
							} else if ( GameStateManager.IsPvP ) {
								this.m_actMajin.SetDamage(
										current13.GetPower(this.m_actMajin, hitState3),
										current13,
										hitState3
									);
								// In PvP only counters against a player attacker are sent, with
								// both columns mirrored.
								if ( this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
										int damage = current13.GetPower(this.m_actMajin, hitState3);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage", 
												PhotonTargets.Others, 
												 Battle.cGridColumnNum -1 - this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row, damage, 
												  Battle.cGridColumnNum -1-  current13.NodePos.column, current13.NodePos.row, false, (int)hitState3);
									
								}
							
								
							}
							else {
								this.m_actMajin.SetDamage(
									current13.GetPower(this.m_actMajin, hitState3),
									current13,
									hitState3
								);
							}
						}
					}
				}
				this.m_subStep = 31;
				break;
			}
			case BattleMain.EBattleStep.eCounter:
			{
				// Waits for the attacker's damage, defeat and skill animations to end.
				if (this.m_actMajin.IsDamaged() || this.m_actMajin.IsPlayDefeatAnim() || this.IsPlaySkillAnim())
				{
					break;
				}
				// Ends each counterer's animation, switches off the counter pose and deselects it,
				// then checks whether the attacker was defeated.
				using (List<BattleObjBase>.Enumerator enumerator20 = this.m_targetObjList.GetEnumerator())
				{
					while (enumerator20.MoveNext())
					{
						BattleObjBase current14 = enumerator20.Current;
						if (current14.ObjectType != Battle.EObjectType.eMajin)
						{
							continue;
						}
						((BattleMajin)current14).PlayAttackAnim(true);
						BattleMajin battleMajin3 = (BattleMajin)current14;
						battleMajin3.EnableCounterAnim(false, false);
						current14.SetSelectEnable(false);
					}
				}
				this.CheckDefeatObj(this.m_actMajin);
				this.m_subStep = 32;
				break;
			}
			case BattleMain.EBattleStep.eCounterCheck:
				// The tutorial point is updated on every call while this case waits.
				TutorialController.UpdatePoint("BATTLE_COUNTER");
				{
					bool flag10 = false;
					using (List<BattleObjBase>.Enumerator enumerator21 = this.m_targetObjList.GetEnumerator())
					{
						while (enumerator21.MoveNext())
						{
							BattleObjBase current15 = enumerator21.Current;
							if (current15.ObjectType == Battle.EObjectType.eMajin)
							{
								BattleMajin battleMajin4 = (BattleMajin)current15;
								// Holds while any target majin's attack animation is still
								// running; then the action ends at sub-step 41.
								if (!battleMajin4.IsEndAttackAnim())
								{
									flag10 = true;
								}
							}
						}
					}
					if (flag10)
					{
						break;
					}
	                
					this.m_subStep = 41;
					break;
				}
			case BattleMain.EBattleStep.eChaseDec:
			{
				// Clears the target marks in the attacker's range before the chase damage is
				// applied.
				foreach (SNodePos sNodePos in this.m_actMajin.AttackData.Range)
				{
					BattleGridNode gridNode6 = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actMajin.NodePos, sNodePos, this.m_actMajin.Direction));
					if (gridNode6 == null)
					{
						continue;
					}
					this.SetActiveTarget(gridNode6, false, this.m_actMajin);
				}
				if (this.m_chaseList.Count > 0)
				{
					LinkedListNode<BattleMain.SChaseTargetData> linkedListNode3 = this.m_chaseList.First;
					BattleMajin battleMajin5 = null;
					// num3 staggers the chase sounds. Each entry adds m_DelayEfcChase, so with a
					// delay d the entries play at 0, d, 2d and so on.
					float num3 = 0f;
					for (; linkedListNode3 != null; linkedListNode3 = linkedListNode3.Next)
					{
						// An entry is skipped only when its cell has no living occupant, no living
						// friend unit and no living summoner.
						if (!(linkedListNode3.Value.targetNode.GetOnObject() != null) || linkedListNode3.Value.targetNode.GetOnObject().IsDefeated())
						{
							if (!(linkedListNode3.Value.targetNode.FriendMajin != null) || linkedListNode3.Value.targetNode.FriendMajin.IsDefeated())
							{
								if (linkedListNode3.Value.targetNode.Summoner == null)
								{
									continue;
								}
								if (linkedListNode3.Value.targetNode.Summoner.IsDefeated())
								{
									continue;
								}
							}
						}
						battleMajin5 = linkedListNode3.Value.chaseMajin;
						this.SetBattleLog_Damage(battleMajin5, linkedListNode3.Value.targetNode.Majin);
						GameDefine.EHitState hitState4 = GameDefine.EHitState.eNormalHit;
						// Only the attacker's own entry rolls to hit. On a hit it applies its
						// elements and attack skills to the majin, the weapon and each friend slot
						// of the cell.
						if (battleMajin5 == this.m_actMajin)
						{
							if (linkedListNode3.Value.targetNode.GetOnObject() != null)
							{
								bool flag11 = battleMajin5.IsHitAttack(linkedListNode3.Value.targetNode.GetOnObject().GetAvoid());
								if (!flag11)
								{
									hitState4 = GameDefine.EHitState.eMiss;
								}
								else
								{
									linkedListNode3.Value.targetNode.GetOnObject().SetDamageElements(this.m_actMajin);
									if (linkedListNode3.Value.targetNode.Majin != null)
									{
										battleMajin5.SkillEffect(SkillBase.eTrigger.eAttack, linkedListNode3.Value.targetNode.Majin);
									}
									if (linkedListNode3.Value.targetNode.Weapons != null)
									{
										battleMajin5.SkillEffect(SkillBase.eTrigger.eAttack, linkedListNode3.Value.targetNode.Weapons);
									}
									for (int i = 0; i < BattleGridNode.sc_iFriendMaxNum; i++)
									{
										if (!(linkedListNode3.Value.targetNode.GetFriendMajin(i) == null))
										{
											battleMajin5.SkillEffect(SkillBase.eTrigger.eAttack, linkedListNode3.Value.targetNode.GetFriendMajin(i));
										}
									}
								}
							}
							// A full charge turns the attacker's hit into a critical hit even
							// after a missed roll, and spends the charge.
							if (battleMajin5.IsChargeMax()) {
								hitState4 = GameDefine.EHitState.eCriticalHit;
								battleMajin5.UseChargeAttack();
							}
						}
						else
						{
							// Helper chasers always use a normal hit and trigger their attack
							// skills on every object in the cell.
							if (linkedListNode3.Value.targetNode.Majin != null)
							{
								battleMajin5.SkillEffect(SkillBase.eTrigger.eAttack, linkedListNode3.Value.targetNode.Majin);
							}
							if (linkedListNode3.Value.targetNode.Weapons != null)
							{
								battleMajin5.SkillEffect(SkillBase.eTrigger.eAttack, linkedListNode3.Value.targetNode.Weapons);
							}
							for (int j = 0; j < BattleGridNode.sc_iFriendMaxNum; j++)
							{
								if (!(linkedListNode3.Value.targetNode.GetFriendMajin(j) == null))
								{
									battleMajin5.SkillEffect(SkillBase.eTrigger.eAttack, linkedListNode3.Value.targetNode.GetFriendMajin(j));
								}
							}
						}
						this.DispAttackRange(battleMajin5.AttackData, battleMajin5.NodePos, battleMajin5.Direction, false);
						battleMajin5.PlayAttackSE(num3);
						battleMajin5.SetSelectEnable(true);
						//キャラに当たった場合の処理。
						if ( GameStateManager.IsCoopPlay ) {
							// In co-op rush play, player and friend chasers apply rush damage and
							// report it with SendRushAttackDamage. Other chasers apply full damage
							// to the majin, weapon and friend slots, and only the leader reports
							// it.
							if ( m_isCoopRengeki ) {
								if ( battleMajin5.Summoner == Battle.ESummonerType.ePlayer || battleMajin5.Summoner == Battle.ESummonerType.eFriend ) {
									if (linkedListNode3.Value.targetNode.Majin != null)
									{
										linkedListNode3.Value.targetNode.Majin.SetRushDamage(
											battleMajin5.GetPower(linkedListNode3.Value.targetNode.Majin, hitState4),
											battleMajin5,
											hitState4
										);
									}
									if (linkedListNode3.Value.targetNode.Weapons != null)
									{
										linkedListNode3.Value.targetNode.Weapons.SetRushDamage(
											battleMajin5.GetPower(linkedListNode3.Value.targetNode.Weapons, hitState4),
											battleMajin5,
											hitState4
										);
									}
									if (linkedListNode3.Value.targetNode.GetOnObject() != null)
                                    {
										int damage = battleMajin5.GetPower(linkedListNode3.Value.targetNode.GetOnObject(), hitState4);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendRushAttackDamage", PhotonTargets.Others, 
											linkedListNode3.Value.targetNode.NodePos.column, linkedListNode3.Value.targetNode.NodePos.row, damage, battleMajin5.NodePos.column, battleMajin5.NodePos.row, (int)hitState4);
							       	}
									
							    } else {
									//ちぇいん攻撃　コープ時のホストもしくはフレンド
									if (linkedListNode3.Value.targetNode.Majin != null)
									{
										linkedListNode3.Value.targetNode.Majin.SetDamage(
											battleMajin5.GetPower(linkedListNode3.Value.targetNode.Majin, hitState4),
											battleMajin5,
											hitState4
										);
									}
									if (linkedListNode3.Value.targetNode.Weapons != null)
									{
										linkedListNode3.Value.targetNode.Weapons.SetDamage(
											battleMajin5.GetPower(linkedListNode3.Value.targetNode.Weapons, hitState4),
											battleMajin5,
											hitState4
										);
									}
									
									for (int j = 0; j < BattleGridNode.sc_iFriendMaxNum; j++)
									{
										if (!(linkedListNode3.Value.targetNode.GetFriendMajin(j) == null))
										{
											int power = battleMajin5.GetPower(linkedListNode3.Value.targetNode.GetFriendMajin(j), hitState4);
											linkedListNode3.Value.targetNode.GetFriendMajin(j).SetDamage(
												power,
												battleMajin5,
												hitState4
											);
										}
									}
									if ( PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true ) {
										// The leader sends damage against the cell's occupant, or
										// against the friend unit when the cell is otherwise
										// empty; damage stays 0 if neither exists.
										int damage = 0;
										if (linkedListNode3.Value.targetNode.GetOnObject() != null) {
											damage = battleMajin5.GetPower(linkedListNode3.Value.targetNode.GetOnObject(), hitState4);
										} else if (linkedListNode3.Value.targetNode.FriendMajin != null) {
											damage = battleMajin5.GetPower(linkedListNode3.Value.targetNode.FriendMajin, hitState4);
										}
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.Others, 
											linkedListNode3.Value.targetNode.NodePos.column, linkedListNode3.Value.targetNode.NodePos.row, damage, battleMajin5.NodePos.column, battleMajin5.NodePos.row, true, (int)hitState4);
							       	}
								}
							} else {
								// In co-op without rush play only the cell's occupant takes
								// damage. Non-enemy chasers send SendAttackDamage and may add kill
								// score; enemy chasers are always reported with
								// SendEnemyAttackDamage.
								BattleObjBase damagedMajin = linkedListNode3.Value.targetNode.GetOnObject();
								if ( damagedMajin != null ) {
									damagedMajin.SetDamage(
										battleMajin5.GetPower(damagedMajin, hitState4),
										battleMajin5,
										hitState4
									);
									if (battleMajin5.Summoner != Battle.ESummonerType.eEnemy) {
										int damage = battleMajin5.GetPower(damagedMajin, hitState4);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendAttackDamage", PhotonTargets.Others, linkedListNode3.Value.targetNode.NodePos.column, linkedListNode3.Value.targetNode.NodePos.row, damage, battleMajin5.NodePos.column, battleMajin5.NodePos.row, true, (int)hitState4);
									    
									    if ( damagedMajin.IsDefeated() == true && battleMajin5.Summoner == Battle.ESummonerType.ePlayer ) {
											AddKillScore( damagedMajin );
										}
									} else {
										//エネミータイプのマジンなので戦闘する人が無条件でdamagedMajin.SetDamageの処理をする。
									    int damage = battleMajin5.GetPower(damagedMajin, hitState4);
										PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.Others, linkedListNode3.Value.targetNode.NodePos.column, linkedListNode3.Value.targetNode.NodePos.row, damage, battleMajin5.NodePos.column, battleMajin5.NodePos.row, true, (int)hitState4);
									}
								}
							}
							
							// Player chasers also hit a summoner on the cell with their
							// direct-attack power and report it with SendSummonerAttackDamage.
							if ( battleMajin5.Summoner == Battle.ESummonerType.ePlayer ) {
								BattleObjBase summoner = linkedListNode3.Value.targetNode.Summoner;
								if ( summoner != null ) {
									int damage = battleMajin5.GetDirectAttackPower( summoner );
									summoner.SetDamage(
										damage,
										battleMajin5,
										hitState4
									);
									PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendSummonerAttackDamage", PhotonTargets.Others, linkedListNode3.Value.targetNode.NodePos.column, linkedListNode3.Value.targetNode.NodePos.row, damage, battleMajin5.NodePos.column, battleMajin5.NodePos.row, (int)hitState4);
								    
								}
							}
						} else if ( GameStateManager.IsPvP ) {
							BattleObjBase damagedMajin = linkedListNode3.Value.targetNode.GetOnObject();
							if ( damagedMajin != null ) {
								// In PvP the main attacker is recorded locally and sent mirrored
								// before the damage report, which also has its columns flipped.
								m_enemyCtrl.SendEnemyMainAttacker( m_actMajin.NodePos.column, m_actMajin.NodePos.row );
								damagedMajin.SetDamage(
										battleMajin5.GetPower( damagedMajin, hitState4 ),
										battleMajin5,
										hitState4
								);
								if (battleMajin5.Summoner != Battle.ESummonerType.eEnemy) {
									int damage = battleMajin5.GetPower(damagedMajin, hitState4);
									PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyMainAttacker", PhotonTargets.Others,  Battle.cGridColumnNum -1 -m_actMajin.NodePos.column, m_actMajin.NodePos.row, false);
									PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.Others, 
											Battle.cGridColumnNum -1 -linkedListNode3.Value.targetNode.NodePos.column, linkedListNode3.Value.targetNode.NodePos.row, damage, 
											 Battle.cGridColumnNum -1 - battleMajin5.NodePos.column, battleMajin5.NodePos.row, false, (int)hitState4);
										
									
								}
								
							}
							
							if ( battleMajin5.Summoner == Battle.ESummonerType.ePlayer ) {
								damagedMajin = linkedListNode3.Value.targetNode.Summoner;
								if ( damagedMajin != null ) {
									int damage = battleMajin5.GetDirectAttackPower( damagedMajin ) ;
									damagedMajin.SetDamage(
										damage,
										battleMajin5,
										hitState4
									);
									PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendSummonerAttackDamage", PhotonTargets.Others,  Battle.cGridColumnNum -1 -linkedListNode3.Value.targetNode.NodePos.column,  linkedListNode3.Value.targetNode.NodePos.row, damage,  Battle.cGridColumnNum -1 -battleMajin5.NodePos.column, battleMajin5.NodePos.row, (int)hitState4);
								    
								}
							}
						} else {
							// Offline, majins and weapons take chase damage, which
							// eChaseTotalDamage resolves later through ChaseDown; a summoner takes
							// damage immediately.
							if ( linkedListNode3.Value.targetNode.Majin != null ) {
									linkedListNode3.Value.targetNode.Majin.SetChaseDamage(
											battleMajin5.GetPower(linkedListNode3.Value.targetNode.Majin, hitState4),
											battleMajin5,
											hitState4
									);
							}
							if (linkedListNode3.Value.targetNode.Weapons != null)
							{
									linkedListNode3.Value.targetNode.Weapons.SetChaseDamage(
										battleMajin5.GetPower(linkedListNode3.Value.targetNode.Weapons, hitState4),
										battleMajin5,
										hitState4
									);
							}
							//フレンドユニットは触らずに、ダメージを与える。
							if ( linkedListNode3.Value.targetNode.Summoner != null )
							{
									linkedListNode3.Value.targetNode.Summoner.SetDamage(
										battleMajin5.GetPower(linkedListNode3.Value.targetNode.Summoner, hitState4),
										battleMajin5,
										hitState4
									);
							}
						}
						num3 += this.m_DelayEfcChase;
					}
					//最後はこっちで管理する。
					this.m_actMajin.ResetChargeTurn();
					this.m_subStep = 34;
				}
				else
				{
					this.m_subStep = 41;
				}
				break;
			}
			case BattleMain.EBattleStep.eChase:
			{
				// Waits for every chase target's damage and defeat animations before removing the
				// defeated and deselecting the chasers.
				bool flag12 = false;
				foreach (BattleMain.SChaseTargetData current16 in this.m_chaseList)
				{
					BattleObjBase battleObjBase = current16.targetNode.GetOnObject();
					if (battleObjBase != null)
					{
						if (battleObjBase.IsDamaged() || battleObjBase.IsPlayDefeatAnim())
						{
							flag12 = true;
							break;
						}
					}
				}
				if (flag12)
				{
					break;
				}
				for (LinkedListNode<BattleMain.SChaseTargetData> linkedListNode4 = this.m_chaseList.First; linkedListNode4 != null; linkedListNode4 = linkedListNode4.Next)
				{
					this.CheckDefeatObj(linkedListNode4.Value.targetNode.GetOnObject());
					linkedListNode4.Value.chaseMajin.SetSelectEnable(false);
				}
				this.m_actMajin.PlayAttackAnim(true);

				this.m_gridMng.SetAllNodeStateIdle();
				this.m_subStep = 35;
				break;
			}

			case BattleMain.EBattleStep.eChaseTotalDamage:
			{
				// ChaseDown runs on each surviving target majin and weapon; defeat is then checked
				// for majins only.
				for (LinkedListNode<BattleMain.SChaseTargetData> linkedListNode5 = this.m_chaseList.First; linkedListNode5 != null; linkedListNode5 = linkedListNode5.Next)
				{
					if (linkedListNode5.Value.targetNode.Majin != null)
					{
						if (!linkedListNode5.Value.targetNode.Majin.IsDefeated())
						{
							linkedListNode5.Value.targetNode.Majin.ChaseDown();
							this.CheckDefeatObj(linkedListNode5.Value.targetNode.Majin);
						}
					}
					if (linkedListNode5.Value.targetNode.Weapons != null)
					{
						if (!linkedListNode5.Value.targetNode.Weapons.IsDefeated())
						{
							linkedListNode5.Value.targetNode.Weapons.ChaseDown();
						}
					}
				}
                this.m_subStep = 36;
				break;
			}
			case BattleMain.EBattleStep.eChaseWait:
			{
				// Waits for all damaged units, then for each chase target majin or weapon, before
				// item effects run.
				if (this.CheckDamagedAllMajin())
				{
					break;
				}
				bool flag13 = false;
				for (LinkedListNode<BattleMain.SChaseTargetData> linkedListNode6 = this.m_chaseList.First; linkedListNode6 != null; linkedListNode6 = linkedListNode6.Next)
				{

					if (linkedListNode6.Value.targetNode.Majin != null)
					{
						if (linkedListNode6.Value.targetNode.Majin.IsDamaged() || linkedListNode6.Value.targetNode.Majin.IsPlayDefeatAnim())
						{
							flag13 = true;
							break;
						}
					}
					if (!(linkedListNode6.Value.targetNode.Weapons != null))
					{
						continue;
					}
					if (!linkedListNode6.Value.targetNode.Weapons.IsDamaged())
					{
						if (!linkedListNode6.Value.targetNode.Weapons.IsPlayDefeatAnim())
						{
							continue;
						}
					}
					flag13 = true;
					break;
				}
				//チェイン攻撃の部分
				if (!flag13)
				{
					this.m_subStep = 37;
				}
				break;
			}
			case BattleMain.EBattleStep.eChaseItemEffect:
			{
				// Walks the chase targets in order and applies held-item effects to each majin
				// whose chase has ended. The first unfinished majin stops the walk, and the case
				// retries on the next call.
				LinkedListNode<BattleMain.SChaseTargetData> linkedListNode7 = this.m_chaseList.First;
				bool flag14 = true;
				while (linkedListNode7 != null)
				{
					if (linkedListNode7.Value.targetNode.Majin != null)
					{
						if (!linkedListNode7.Value.targetNode.Majin.isChaseEnd())
						{
							flag14 = false;
							break;
						}
						linkedListNode7.Value.targetNode.Majin.DamagedHadItemEffect();
					}
					linkedListNode7 = linkedListNode7.Next;
				}
				if (flag14)
				{
                    this.m_subStep = 41;
				}
				break;
			}
			case BattleMain.EBattleStep.eMoveEndDecide:
				// A co-op cancel closes the yes/no popup and ends the turn regardless of the
				// answer.
				if (m_coopConf) {
                    m_uiMng.SetFlagPopupClose();
                    m_uiMng.CloseYesNoPopuup();
                    m_uiMng.SetEnableBtnOk(false);
                    m_battleConf = false;
                    m_actListNode = null;
                    m_actMajin = null;
                    m_isTurnSkip = true;
                    m_subStep = 41;
                }
				else if ( this.m_uiMng.IsClosePopup )
				{
					// Yes ends the turn as skipped; no returns to sub-step 11 so the player can
					// keep moving units.
					if (this.m_uiMng.IsTapYesBtn)
					{
						this.m_uiMng.SetEnableBtnOk(false);
						this.m_battleConf = false;
						this.m_actListNode = null;
						this.m_actMajin = null;
						this.m_isTurnSkip = true;
                        this.m_subStep = 41;
					}
					else
					{
						this.m_battleConf = false;
                        this.m_subStep = 11;
					}
				}
				break;
			case BattleMain.EBattleStep.eMoveEnd:
                // Skill animations must finish before move-end bookkeeping starts.
                if (IsPlaySkillAnim())
				{
					break;
				}
                this.m_uiMng.CloseUnitInfoPanel();
				// Restarts the combo counters that eAttackDec stopped, for targets of the local
				// player's attacker in co-op rush play.
				if (GameStateManager.IsCoopPlay && m_isCoopRengeki)
				{
					if (this.m_actMajin != null) {
						if ( this.m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
							foreach (SNodePos current17 in this.m_actMajin.AttackData.Range)
							{
								BattleGridNode gridNode7 = this.m_gridMng.GetGridNode(Battle.GetDirectionNode(this.m_actMajin.NodePos, current17, this.m_actMajin.Direction));
								if (gridNode7 == null)
								{
									continue;
								}
								if ((gridNode7.Majin != null && this.IsTargetSummonerType(gridNode7.Majin.Summoner, this.m_actMajin.Summoner)) || (gridNode7.Weapons != null && this.IsTargetSummonerType(gridNode7.Weapons.Summoner, this.m_actMajin.Summoner) && !gridNode7.Weapons.IsHide))
								{
									gridNode7.GetOnObject().ComboCountStart();
								}
							}
						}
					}
				}
				
				//攻撃後の行動終了処理
				if ( m_actMajin != null ) {
					m_actMajin.SkillEffect( SkillBase.eTrigger.eAction, null );
				}
                
                // For an enemy's direct attack, the event manager may hold this step. The break
                // leaves m_isDirectAttacked set, so the check repeats on the next call.
                if (this.m_isDirectAttacked)
				{
					if (this.m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer)
					{
					}
					else if (this.m_eventManager.ExecEnemyDirectAttackEvent(this.m_actMajin))
					{
						break;
					}
					this.m_isDirectAttacked = false;
				}
				
				// Outside rush play, buffs tick here after every action.
				if ( IsCoopRengeki == false )
				{
				    UpdateAllMajinsBuff();
				}
				
				this.CheckDefeatObjList(this.m_playerMajins);
				this.CheckDefeatObjList(this.m_enemyMajins);
				CheckDefeatObjList(m_friendMajins);
				
				this.UpdateWeaponsBuff(this.m_weapons);
				// The buff and defeat updates above can start skill animations, so the step waits
				// again before continuing.
				if (this.IsPlaySkillAnim())
				{
					break;
				}
				//全武器の処理
				this.SetWeaponEffectForMajin();
				this.UpdateCost();
				this.RefleshSpeedUI();
				this.AllMajinDisableActiveTarget();
				this.m_gridMng.SetAllNodeStateIdle();
				this.m_damageMajin.Clear();
				
                //行動表示終了
				if (this.m_actMajin != null)
				{
					// In co-op the local player's acted icon is mirrored to the other clients
					// before the unit is marked as acted.
					if ( GameStateManager.IsCoopPlay && m_actMajin.Summoner == Battle.ESummonerType.ePlayer ) {
 					 	PhotonDataBase.GetInst().GetMyPhotonView().RPC("SetActIcon", PhotonTargets.Others, 
                         this.m_actMajin.NodePos.column, this.m_actMajin.NodePos.row);
					}
					this.m_actMajin.SetIconActive(false);
					this.m_actMajin.SetActiveNoticeActed(true);
					this.m_actMajin = null;
				}
				// Per-action state is cleared here so the next unit starts fresh; the cursor then
				// moves to the next unit in the list.
				this.m_battleConf = false;
				this.m_targetObj = null;
				this.m_enableDAtkEnemy = false;
				this.m_playerDAtkEnemy = false;
				this.m_startNode = null;
				this.m_chaseList.Clear();
				this.m_chaseMajinList.Clear();
				this.m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
				if (this.m_actListNode != null)
				{
					this.m_actListNode = this.m_actListNode.Next;
				}
				this.m_bWeaponEffected = false;
				TutorialController.UpdatePoint("BATTLE_MOVE_END");
				// Win conditions, a defeated player summoner or no living player units end the
				// battle. The side with no units left plays its summoner's defeat animation.
				if (this.WinConditions() || this.m_playerSummoner.IsDefeated() || this.m_playerCtrl.GetAliveMajinNum() <= 0)
				{
					if (this.m_enemyCtrl.GetAliveMajinNum() <= 0)
					{
						this.m_enemySummoner.PlayDefeatAnim();
					}
					else if (this.m_playerCtrl.GetAliveMajinNum() <= 0)
					{
						this.m_playerSummoner.PlayDefeatAnim();
					}
					this.SetMainStep(Battle.EMainStep.eResult);
				}
				else if (this.m_curCtrl.m_controlType != EControlType.eManual && this.m_actListNode == null || (this.m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer && this.CheckAllMajinMoveEnd(this.m_playerMajins.First) || this.m_isTurnSkip))
				{
					// In multiplayer the turn waits until every client reports the matching ready
					// step; the break repeats this check on each call until all are ready.
					if ( GameStateManager.IsCoopPlay || GameStateManager.IsPvP ) {
						string waitMessageID = "BATTLE_WAIT_INFO_04";
						
						if ( GameStateManager.IsPvP )
						{
						    waitMessageID = "MULTI_WAIT_INFO_04";						
						}

						if ( m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer ) {
							if ( GameStateManager.IsPvP ){
								waitMessageID = "MULTI_WAIT_INFO_01";	
							} else {
							    waitMessageID = "BATTLE_WAIT_INFO_01";
							}
						}
						// A first-half turn waits for e2ndMoveEnd and a second-half turn for
						// e1stMoveEnd.
						PhotonUserData.eReadyStep endStep = PhotonUserData.eReadyStep.e2ndMoveEnd;
						if ( m_battleOrder == BattleMain.EBattleOrder.eSecond ) {
							endStep = PhotonUserData.eReadyStep.e1stMoveEnd;
						}
						
						if ( IsAllPlayerReady( endStep, Localization.Get(waitMessageID), false ) == false ) {
							break;
						}
						CoopPlayTimerStop(false);
					}
					this.m_subStep = 42;
					this.m_isTurnSkip = false;
				}
				else
				{
					// Otherwise the next unit on the same side is prepared, from sub-step 7.
					this.m_subStep = 7;
				}
				if (this.m_TutorialTicker)
				{
					this.m_uiMng.SetTickerType(ETickerNotice.eBattle);
				}
				break;
			case BattleMain.EBattleStep.eWeaponEffect:
				// Activated weapons apply their effects before the rush step. With none,
				// SetRushStep chooses the next step directly.
				if (this.m_activatedWeapon.Count > 0)
				{
					this.SetEffectActivatedWeapon();
					this.m_subStep = 43;
				}
				else
				{
					this.SetRushStep();
				}
				break;
			case BattleMain.EBattleStep.eWeaponEffectWait:
				// Waits for weapon-effect damage to finish, then reruns the buff, defeat and cost
				// updates that move end uses.
				if (this.CheckDamagedAllMajin())
				{
					break;
				}
				this.UpdateAllMajinsBuff();
				this.CheckDefeatObjList(this.m_playerMajins);
				this.CheckDefeatObjList(this.m_enemyMajins);
                this.CheckDefeatObjList(this.m_friendMajins);
            
				this.UpdateWeaponsBuff(this.m_weapons);
				this.SetWeaponEffectForMajin();
				this.UpdateCost();
				this.RefleshSpeedUI();
		        this.m_gridMng.SetAllNodeStateIdle();
				this.m_damageMajin.Clear();
				// Results are only checked here while the main step is before eResult.
				if (this.m_mainStep < Battle.EMainStep.eResult && (this.WinConditions() || this.m_playerSummoner.IsDefeated() || this.m_playerCtrl.GetAliveMajinNum() <= 0))
				{
					this.SetMainStep(Battle.EMainStep.eResult);
				}
				else
				{
					this.SetRushStep();
				}
				break;
			case BattleMain.EBattleStep.eRushStart:
			{

				LinkedListNode<BattleMajin> linkedListNode8 = this.m_enemyMajins.First;
				bool flag15 = false;
				// Checks every enemy, not just the first, for units that rush-attacked it; with
				// none, the rush steps are skipped at sub-step 50.
				while (linkedListNode8 != null)
				{
					if (0 < linkedListNode8.Value.GetRushAttackedMajinList().Count)
					{
						flag15 = true;
					}
					linkedListNode8 = linkedListNode8.Next;
				}
				if (!flag15)
				{
					this.m_subStep = 50;
				}
				else
				{
					// The rush banner is created under the operate UI root, and its Animation is
					// kept so eRushDown can wait for it.
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_prRengekiObj);
					gameObject.transform.parent = this.m_uiMng.m_rootOperate.transform;
					gameObject.transform.localScale = Vector3.one;
					this.m_rengekiObj = gameObject;
					this.m_rengekiAnimation = this.m_rengekiObj.GetComponentInChildren<Animation>();
					this.m_subStep = 45;
				}
				break;
			}
			case BattleMain.EBattleStep.eRushDown:
				// After the banner animation, the banner is destroyed and rush damage lands on
				// each living enemy.
				if (!this.m_rengekiAnimation.isPlaying)
				{
					UnityEngine.Object.Destroy(this.m_rengekiObj);
					for (LinkedListNode<BattleMajin> linkedListNode9 = this.m_enemyMajins.First; linkedListNode9 != null; linkedListNode9 = linkedListNode9.Next)
					{
						if (!linkedListNode9.Value.IsDefeated())
						{
							linkedListNode9.Value.RushDown();
							this.CheckDefeatObj(linkedListNode9.Value);
						}
					}
					this.m_subStep = 46;
				}
				break;
			case BattleMain.EBattleStep.eRushCheck:
			{
				// Waits for every damaged unit and each enemy's damage and defeat animations;
				// buffs update in between.
				if (this.CheckDamagedAllMajin())
				{
					break;
				}
				this.UpdateAllMajinsBuff();
				bool flag16 = false;
				for (LinkedListNode<BattleMajin> linkedListNode10 = this.m_enemyMajins.First; linkedListNode10 != null; linkedListNode10 = linkedListNode10.Next)
				{
					if (linkedListNode10.Value.IsDamaged() || linkedListNode10.Value.IsPlayDefeatAnim())
					{
						flag16 = true;
						break;
					}
				}
                if (!flag16)
                {
					this.m_subStep = 47;
				}
				break;
			}
			case BattleMain.EBattleStep.eRushCounterDec:
			{
				// Picks the first living enemy that still has rush attackers as the counter unit,
				// ending rush on the enemies before it. With none, the flow goes to 50.
				LinkedListNode<BattleMajin> linkedListNode11 = this.m_enemyMajins.First;
				this.m_subStep = 50;
				while (linkedListNode11 != null)
				{
					if (!linkedListNode11.Value.IsDefeated())
					{
						List<BattleMajin> rushAttackedMajinList = linkedListNode11.Value.GetRushAttackedMajinList();
						if (0 < rushAttackedMajinList.Count)
						{
							this.m_rushCounterMajin = linkedListNode11.Value;
							this.m_subStep = 48;
							break;
						}
						linkedListNode11.Value.EndRush();
					}
					else
					{
						linkedListNode11.Value.EndRush();
					}
					linkedListNode11 = linkedListNode11.Next;
				}
				break;
			}
			case BattleMain.EBattleStep.eRushCounter:
				// Only player attackers that pass IsDamageByMajin with the counter unit take a
				// counter. The hit is rolled with the attacker's IsHitAttack against the counter
				// unit's avoid.
				foreach (BattleMajin battleMajin6 in this.m_rushCounterMajin.GetRushAttackedMajinList())
				{
					if (battleMajin6.Summoner == Battle.ESummonerType.ePlayer && this.IsDamageByMajin(this.m_rushCounterMajin, battleMajin6, null, null))
					{
						bool flag17 = battleMajin6.IsHitAttack(this.m_rushCounterMajin.GetAvoid());
						GameDefine.EHitState hitState5 = GameDefine.EHitState.eNormalHit;
						if (!flag17)
						{
							hitState5 = GameDefine.EHitState.eMiss;
						}
						int power = this.m_rushCounterMajin.GetPower(battleMajin6, hitState5);
						// PhotonTargets.All includes the sending client, so the counter damage
						// reaches this client through the same RPC.
						PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendEnemyAttackDamage", PhotonTargets.All, new object[] {
                            battleMajin6.NodePos.column, battleMajin6.NodePos.row, power, this.m_rushCounterMajin.NodePos.column, this.m_rushCounterMajin.NodePos.row, false, (int)hitState5});
					}
					this.CheckDefeatObj(battleMajin6);
				}
				
				m_rushCounterMajin.PlayAttackSE( 0f );
				this.m_subStep = 49;
				break;
			case BattleMain.EBattleStep.eRushCounterCheck:
				// Ends this enemy's rush and returns to sub-step 47, rescanning from the head of
				// the list. The scan moves past an enemy only once its rush-attacked list is
				// empty.
				if (!this.CheckDamagedAllMajin())
				{
					this.m_rushCounterMajin.PlayAttackAnim(true);
					this.m_rushCounterMajin.EndRush();
					this.m_subStep = 47;
				}
				break;
			case BattleMain.EBattleStep.eRushEnd:
				// After the second half the phase ends. After the first, the other side acts,
				// resuming at the step after order calculation.
				if (this.m_battleOrder == BattleMain.EBattleOrder.eSecond)
				{
					this.SetMainStep(Battle.EMainStep.eEnd);
				}
				else
				{
					this.m_battleOrder = BattleMain.EBattleOrder.eSecond;
					this.m_subStep = 1;
				}
				// A result still overrides the order above when the battle is already decided.
				if (this.m_mainStep < Battle.EMainStep.eResult && (this.WinConditions() || this.m_playerSummoner.IsDefeated() || this.m_playerCtrl.GetAliveMajinNum() <= 0))
				{
					this.SetMainStep(Battle.EMainStep.eResult);
				}
				break;
		}
	}
}
