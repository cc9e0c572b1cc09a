/*
 * Runs the summon phase of a battle as a state machine keyed on m_subStep. Each call advances at
 * most one ESummonStep, and many steps wait by breaking until the UI, a timer or the other players
 * are ready. The flow is: an opening notice, a win/loss check, an optional tutorial popup and a
 * terrain weapon sonar. Then enemies are summoned, and the player repeats a touch, drag, list and
 * placement loop. The phase ends with a penalty check and a speed comparison for summon skills,
 * then moves to battle. The helpers below place majins on grid nodes and keep each side's majin
 * list sorted by speed.
 */
using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// 戦闘メイン.
/// </summary>
public partial class BattleMain : MonoBehaviour {
	#region MonoBehaviour functions
	/// <summary>
	/// Uses Time.deltaTime, so it is polled repeatedly. A case that breaks without changing
	/// m_subStep simply runs again on the next call. The case for eTouchSummon can also return
	/// early, which skips the code after the switch.
	/// </summary>
	private void OnSummonPhase()
	{
		//------------------------------------------
		// Tutorialクリアチェック
		//------------------------------------------
		BattleMain.ESummonStep tutorialPoint = (BattleMain.ESummonStep)m_subStep;
		// Reports the current sub-step name to the tutorial on every call, e.g.
		// "BATTLE_STEP_SUB_eSonarWait" while waiting on the sonar, so tutorial checks can trigger
		// on any step.
		TutorialController.UpdatePoint("BATTLE_STEP_SUB_" + tutorialPoint.ToString() );

		switch((ESummonStep)m_subStep){
		case ESummonStep.eOpenPhase:			// フェーズ開始演出.
			if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP){
				string mes = Localization.Get(GameStateManager.IsPvP ? "MULTI_WAIT_INFO_03" : "BATTLE_WAIT_INFO_03");
				// In co-op or PvP the phase does not open until all players reach eSummonStart. If
				// this client is alone in the room, it reports its own player as disconnected but
				// still waits.
				if(this.IsAllPlayerReady(PhotonUserData.eReadyStep.eSummonStart, mes) == false){
					if (PhotonNetwork.room.playerCount <= 1) {
						PhotonDataBase.GetInst().OnPhotonPlayerDisconnected(PhotonNetwork.player);
					}
					break;
				}
			}
			if(m_TutorialTicker){
				m_uiMng.SetTickerType(ETickerNotice.eSummon);// チュートリアル進行中
			}
			m_uiMng.OpenNoticeSummon();
			LoadTempMajinsData();
			// Co-op clients that are not the battle area leader copy the leader's round number, so
			// every client shows the same round.
			if(GameStateManager.IsCoopPlay
			&& PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == false ){
				this.SetRoundNum(PhotonDataBase.GetInst().GetLeaderBattleController().m_roundNum);
			}
			m_subStep = (int)ESummonStep.eClosePhase;
			break;

		case ESummonStep.eClosePhase:			// フェーズ開始演出終了チェック.
			if(m_uiMng.IsEndNoticeSummon() ){
				// Buff counts are updated before the result check, so the check sees the values
				// for this round.
				UpdateAllMajinBuffCount();

				// Goes to the result if a win condition holds, the player summoner is defeated, or
				// no player majins are alive. The defeat animation goes to whichever side has no
				// living majins, checking the enemy first. A summoner defeat with majins alive
				// plays no animation here.
				if(WinConditions() ||
				   m_playerSummoner.IsDefeated() ||
				   m_playerCtrl.GetAliveMajinNum() <= 0
				  ){
					// 勝敗条件を満たしていたらResultへ.
					if(m_enemyCtrl.GetAliveMajinNum() <= 0){
						m_enemySummoner.PlayDefeatAnim();
					}
					else if(m_playerCtrl.GetAliveMajinNum() <= 0){
						m_playerSummoner.PlayDefeatAnim();

					}
					this.SetMainStep(Battle.EMainStep.eResult);
				}
				else{
					if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP){
						CoopCreateWeapon();// 自分のサモン開始前に、御神器を置いておく
					}
					// The summon tutorial popup appears only when BattleSetUp is 2 and the first
					// tutorial flag is set. Clearing the flag shows it once.
					if(GameStateManager.BattleSetUp == 2){
						if(m_isTutorialPlay[0]){
							m_uiMng.OpenTutorialPopup(BattleTutorialPopup.eTutorialKind.eSummon);
							m_isTutorialPlay[0]=false;
							m_subStep = (int)ESummonStep.eSummonTutorialWait;
						}
						else{
							// Sonar runs only while m_sonarInited is false, and eSonarStart sets
							// it to true. Later passes through this step go straight to enemy
							// summoning.
							if(m_sonarInited == false){
								m_subStep = (int)ESummonStep.eSonarStart;
							}
							else{
								m_subStep = (int)ESummonStep.eSummonEnemyMajin;
							}
						}
					}
					else{
						if(m_sonarInited == false){
							m_subStep = (int)ESummonStep.eSonarStart;
						}
						else{
							m_subStep = (int)ESummonStep.eSummonEnemyMajin;
						}
					}
				}
			}
			break;

		case ESummonStep.eSummonTutorialWait:	// サモンチュートリアルポップアップウェイト.
			if(m_uiMng.IsClosePopup ){
				if(m_sonarInited == false){
					m_subStep = (int)ESummonStep.eSonarStart;
				}
				else{
					m_subStep = (int)ESummonStep.eSummonEnemyMajin;
				}
			}
			break;

		case ESummonStep.eSonarStart:			// 御神器のソナーを使用する.
			if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP){
				string mes = Localization.Get(GameStateManager.IsPvP ? "MULTI_WAIT_INFO_03" : "BATTLE_WAIT_INFO_03");
				// Multiplayer clients wait for all players before sonar, so every client reveals
				// terrain weapons at the same time.
				if(this.IsAllPlayerReady(PhotonUserData.eReadyStep.eSonarStart, mes) == false){
					break;
				}
			}
			m_sonarWait = 0.0f;
			bool isSonar = false;
			this.m_sonarInited = true;
			// Only terrain weapons whose IsSonar is true are activated and have their attack range
			// flashed.
			foreach(BattleWeapons weapons in m_weapons){
				if(weapons.PlayerWeaponsData.Type == GameDefine.EWeaponsType.eTerrain){
					if(weapons.IsSonar()){
						weapons.ActivateSonar(m_gridMng);
						FlashingAttackRange(weapons.AttackData, weapons.NodePos, weapons.Direction, weapons.GetRangeState() );
						isSonar = true;
					}
				}
			}

			// With no sonar weapon, the 2-second sonar wait is skipped.
			if(isSonar == false){
				m_subStep = (int)ESummonStep.eSummonEnemyMajin;
			}
			else{
				m_subStep = (int)ESummonStep.eSonarWait;
			}
			break;

		case ESummonStep.eSonarWait:			// 御神器ソナー演出
			m_sonarWait += Time.deltaTime;
			// After more than 2.0 seconds of accumulated frame time, the flashing nodes are reset
			// to idle.
			if(m_sonarWait > 2.0f){
				m_gridMng.SetAllNodeStateIdle();
				m_subStep = (int)ESummonStep.eSummonEnemyMajin;
			}
			break;

		case ESummonStep.eSummonEnemyMajin:		// 敵魔人を出す.
			int enemySpeed = CalcSpeedMajins(m_enemyMajins);
			m_enemySummoner.SetSummonerSpeedUI(enemySpeed);
			// In co-op only the area leader starts enemy summoning, so enemies are not spawned
			// once per client. In PvP neither side starts it here. In solo play the support demon
			// is summoned as well.
			if(GameStateManager.IsCoopPlay){
				if(PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader == true){// 責任者が敵を出す.
					m_enemyCtrl.StartSummon();
				}
			}
			else if(GameStateManager.IsPvP == false){
				m_enemyCtrl.StartSummon();	// 戦友以外の敵サモン開始
				this.SummonSupportDemon();             
			}
			m_uiMng.m_uiOperate.SetActiveState(BattleUIOperate.EActiveState.eENEMY);
			m_subStep = (int)ESummonStep.eWaitTouchMagic;
			break;

		case ESummonStep.eWaitTouchMagic:		// 敵魔人配置待ち.召喚フェーズ開始.
			// Player summoning begins only after the enemy controller is idle, meaning every enemy
			// has been placed.
			if(m_enemyCtrl.IsIdle()){			// 敵全員配置終わった召喚開始.
				this.UpdateCost();

				this.CoopPlayTimeReset();
				if(GameStateManager.IsPvP || GameStateManager.IsCoopPlay){
					this.ChangeLimitTime(false);
				}

				m_uiMng.SetLamp(ELampKind.eSummon);

				// If nothing is left to summon, a message is shown and the phase jumps to its end.
				if(m_playerCtrl.IsSummonedAll()){
					m_uiMng.OpenPopup(Localization.Get("BATTLE_MSG_00"));
					m_subStep = (int)ESummonStep.eEndSummoned;
				}
				else{
					m_uiMng.m_uiOperate.SetBgBrightness(true);//  プレイヤー召喚中は操作パネルを少し暗くする.
					m_subStep = (int)ESummonStep.eDispRange;
				}
			}
			break;

		// This step is the head of the player summon loop; each finished or cancelled summon
		// returns here.
		case ESummonStep.eDispRange:			// サモン予定地表示
			
			TutorialController.UpdatePoint("BATTLE_SUMMON_END");
			if(m_playerCtrl.IsSummonedAll()){
				m_subStep = (int)ESummonStep.eEndSummoned;
			}
			else{
				m_subStep = (int)ESummonStep.eTouchSummon;
				m_uiMng.SetEnableBtnOk(true);
				m_uiMng.m_uiOperate.SetActiveState(BattleUIOperate.EActiveState.ePLAYER);
				m_uiMng.OpenNoticePlayerSummon();
				m_uiMng.m_sprBlackSummonPhase.SetActive(true);
			}
			break;

		case ESummonStep.eTouchSummon:			// プレイヤーサモン待ち.
			// m_coopConf ends the phase at once. A set m_battleConf leads instead to the skip
			// confirmation in the else branch below.
			if(m_coopConf == true){
				m_subStep = (int)ESummonStep.eEndSummoned;
			}else
			if(m_battleConf == false){
				// While the summon list is open, touches are ignored, and the method returns
				// rather than running the rest of the touch handling.
				if(m_uiMng.IsCloseSummonList() == false){// リスト中はボタンオペレーションできない.
					return;
				}
				this.CoopPlayTimerRestart();
				BattleGridNode node = GetTouchNode();
				bool isSe = false;
				switch(m_inputMng.TouchPhase){
				case TouchPhase.Began:	// タッチ開始
					if(node != null){
						// Nodes locked by the tutorial ignore the touch entirely.
						if(TutorialController.IsNodeLimit(node.NodePos) ){
				    	    return;
						}
					}
					m_gridMng.SetAllNodeStateIdle();
					if(node != null){
						if(m_uiMng.IsDispUnitInfoPanel){
							isSe = true;
						}
						m_uiMng.CloseUnitInfoPanel();
						m_isDispHolo = false;
					}
					// A free player summon node (no majin, weapon or summoner) starts a summon
					// effect there. Any earlier live effect is told to exit, so only one is
					// active, and OK is disabled while dragging.
					if(node != null && node.EnableSummoner == Battle.ESummonerType.ePlayer &&
					   node.Majin == null && node.Weapons == null && node.Summoner == null ){
						// ノ－ドを押したら、"魔人押す前の召喚エフェクト実行"
						GameObject efc = CreateSummonEfc(node);
						if(m_summonEfc != null && m_summonEfc.State != BattleEfcSummon.EState.eExit){
							m_summonEfc.SetStateExit();
						}
						m_summonEfc = efc.GetComponent<BattleEfcSummon>();
						m_summonEfc.m_timeCompletion = m_timePlayerSummonEfc;
						m_uiMng.SetEnableBtnOk(false);
					}
					else if(node != null){
						// 魔人か御神器の情報を出す.
						BattleMajin majin = GetMajinFromTouchNode(node);
						if(majin != null){
							// Tapping the majin already shown clears m_summonDispObjBase, so the
							// next tap on it builds the hologram and panel again.
							if(m_summonDispObjBase != majin){
								m_summonDispObjBase = majin;
								BattleMajin objMajin = (BattleMajin)majin;
								if(objMajin.MajinData.TempDemonData != null){
									m_objCutIn3D.CreateHolographyModel(objMajin.MajinData.TempDemonData);
								}
								else{
									m_objCutIn3D.CreateHolographyModel(objMajin.MajinData);
								}
								m_uiMng.CreateUnitInfoPanel(objMajin);
								isSe = true;
								m_uiMng.CreateHolographyPanel(objMajin.Summoner == Battle.ESummonerType.eEnemy ? m_enemySummoner : m_playerSummoner);
								this.DispMoveRange(objMajin, objMajin.NodePos, true);
								this.FlashingAttackRange(objMajin.AttackData, objMajin.NodePos, objMajin.Direction, Battle.ENodeState.eFlashing_attack);
								m_isDispHolo = true;
							}
							else{
								m_summonDispObjBase = null;
							}
						}
						else if(node.Weapons != null){
							if(m_summonDispObjBase != node.Weapons){
								// Player and friend weapons always show their info, but an enemy
								// weapon shows only when it is not hidden.
								if(node.Weapons.Summoner == Battle.ESummonerType.ePlayer || node.Weapons.Summoner == Battle.ESummonerType.eFriend || 
								   (node.Weapons.Summoner == Battle.ESummonerType.eEnemy && node.Weapons.IsHide == false)){
									m_summonDispObjBase = node.Weapons;
									m_uiMng.CreateUnitInfoPanel(node.Weapons);
									isSe = true;
									this.FlashingAttackRange(node.Weapons.AttackData, node.Weapons.NodePos, node.Weapons.Direction, node.Weapons.GetRangeState() );
								}
							}
							else{
								m_summonDispObjBase = null;
							}
						}
					}
					if(isSe){
						Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_ENTER, false, 0.0f);
					}
					break;
				case TouchPhase.Moved:	// タッチ中
				case TouchPhase.Stationary:
					if(node != null){
						// 敵召喚地帯にリダレクト.
						if(node.EnableSummoner == Battle.ESummonerType.eEnemy ||
						   node.NodePos.column < 0){
							node = m_gridMng.GetGridNode(BattleGridMng.sc_iPlayerStateAreaColmun, node.NodePos.row);
						}
						// プレイヤーサモナー召喚処理.
						if(node.Majin == null && node.Weapons == null && m_summonEfc != null){
							// スライド入力時召喚地点を決定.
							m_selectNodeSummoned = node;
							// サモンエフェクトを選択中召喚地点に移動.
							m_summonEfc.transform.localPosition = node.gameObject.transform.localPosition;
							m_uiMng.DispFiveElementsIcon(m_playerSummoner.NodePos);
						}
					}
					break;
				case TouchPhase.Ended:	// タッチ終了
					if(m_isDispHolo == false){
						m_uiMng.HideFiveElementsIcon();
					}
					if(m_summonEfc != null){
						// サモナーまで魔力は送れた?
						if(m_summonEfc.State == BattleEfcSummon.EState.eCompletion
						   && m_selectNodeSummoned != null && node != null){
							if(TutorialController.IsNodeLimit(m_selectNodeSummoned.NodePos) ){
								m_selectNodeSummoned = null;
								m_summonEfc.SetStateExit();
							}
							else{
								// 召喚魔人を選択リストを開く
								m_uiMng.OpenSummonList(m_playerCtrl, m_weapons.ToArray() );
								m_subStep = (int)ESummonStep.eSelectMajinSummoned;
								TutorialController.UpdatePoint("BATTLE_SUMMON_NODE");
							}
						}
						else{
							m_selectNodeSummoned = null;
							m_summonEfc.SetStateExit();
							m_uiMng.SetEnableBtnOk(true);
							m_subStep = (int)ESummonStep.eDispRange;
						}
					}
					else{
						m_uiMng.SetEnableBtnOk(true);
					}
					break;
				}
            }else{
				// m_battleConf is consumed at once, so the popup opens a single time. Both
				// branches show the same message.
				m_battleConf = false;
				if(GameStateManager.IsCoopPlay){// 協力プレイ
					m_uiMng.OpenYesNoPopup(Localization.Get("BATTLE_MSG_01"), false);
				}else{
					m_uiMng.OpenYesNoPopup(Localization.Get("BATTLE_MSG_01"), false);
				}
				m_subStep = (int)ESummonStep.eSummonSkipDecide;
			}
			break;

		case ESummonStep.eSummonSkipDecide:			// スキップする？
			// A co-op confirmation overrides the player's answer: the popup is closed and the
			// phase ends.
			if(m_coopConf){
				m_uiMng.CloseYesNoPopuup();
				m_battleConf = false;
				m_subStep = (int)ESummonStep.eEndSummoned;
				break;
			}
			if(m_uiMng.IsClosePopup){
				// Yes skips the rest of summoning. No returns to waiting for touches.
				if(m_uiMng.IsTapYesBtn){
					TutorialController.UpdatePoint("BATTLE_POPUP_YES");
					m_battleConf = false;
					m_subStep = (int)ESummonStep.eEndSummoned;
				}
				else{
					TutorialController.UpdatePoint("BATTLE_POPUP_NO");
					m_battleConf = false;
					m_subStep = (int)ESummonStep.eTouchSummon;
				}
			}
			break;
			
		case ESummonStep.eSelectMajinSummoned:			//サモン予定一覧表示.
			TutorialController.UpdatePoint("BATTLE_SUMMON_START");

			// Co-op confirmation force-closes the window only when no summon is in progress, so a
			// running summon can finish first.
			if(m_coopConf == true && m_uiMng.DuringSummon() == false){
				m_uiMng.ForceCloseWindow();
				m_subStep = (int)ESummonStep.eEndSummoned;
				break;
			}

			if(m_uiMng.IsOpenSummonList() == false){
				// m_selectMajinSummoned is set by SetSelectMajinToSummoned while the list is open.
				// Its cost is deducted here, e.g. a cost of 10 and a majin costing 4 leave 6. In
				// co-op the row, column and summon index are sent to the other players.
				if(m_selectMajinSummoned != null){
                    m_playerCtrl.m_myCost -= m_selectMajinSummoned.BaseData.Cost;
                    m_playerData.m_cost = m_playerCtrl.m_myCost;
					StartCoroutine(this.ExecStaging(Battle3DMain.EStagingType.eSummon, m_selectMajinSummoned.BaseData, false, false));
					if(GameStateManager.IsCoopPlay){
						PhotonDataBase.GetInst().GetMyPhotonView().RPC("SummonMajin", PhotonTargets.Others,
						                                               m_selectNodeSummoned.NodePos.row, m_selectNodeSummoned.NodePos.column, m_selectMajinSummoned.SummonIndex);
					}
					m_isSummoned = true;
				}
				CoopPlayTimerPause();
				// Even when nothing was chosen, the flow goes through eStagingSummoned, which then
				// only exits the effect.
				m_subStep = (int)ESummonStep.eStagingSummoned;
			}
			break;

		case ESummonStep.eStagingSummoned:		// 召喚演出が終わったら魔人を配置.
			// Placement waits while m_isStaging is true, so the majin appears only after the
			// summon staging.
			if(m_isStaging == false){
				// サモナーのエフェクトを解除.
				m_summonEfc.SetStateExit();
				if(m_selectMajinSummoned != null){
					// 配置.
					GameObject obj = GameObject.Instantiate(m_majinPrefab) as GameObject;
					m_summonedMajin = obj.GetComponent<BattleMajin>();
					m_summonedMajin.SetMajinData(Battle.ESummonerType.ePlayer, m_selectMajinSummoned, Battle.ETypeChooseDrop.eRandum);
					this.SetBattleObjOnNode(m_summonedMajin, m_selectNodeSummoned.NodePos.column, m_selectNodeSummoned.NodePos.row);
					m_summonedMajin.NodePos = m_selectNodeSummoned.NodePos;
					// IsEndSummon is set here, so the eWaitSummoned check that follows passes
					// unless something else resets it.
					m_summonedMajin.IsEndSummon = true;
					if(GameStateManager.IsCoopPlay){
						m_summonedMajin.PlayerIndex = PhotonDataBase.GetInst().GetMyListIndex();
					}
					// The majin is inserted by speed into m_playerMajins. In co-op it is also
					// recorded under this client's owner index; otherwise it is appended to
					// m_pfMajins.
					this.AddMajinListFastOrder(m_playerMajins, m_summonedMajin);
					if(GameStateManager.IsCoopPlay){
						this.AddCoopPlayerMajins(m_summonedMajin, PhotonDataBase.GetListIndexByOwnerId(PhotonDataBase.GetInst().GetMyPhotonView().ownerId) );
					}else{
						m_pfMajins.AddLast(m_summonedMajin);
					}
					this.RefleshSpeedUI();
					m_playerSummoner.SetSummonerCostUI(m_playerData.m_cost, m_playerData.m_maxCost, false);
					// Marking the data as summoned and clearing the selection stops the same majin
					// from being placed twice and starts the next loop empty.
					m_selectMajinSummoned.Summoned = true;
					m_selectMajinSummoned = null;
					// サモン演出
					m_playerCtrl.PlaySummonGridEffect();
					this.UpdateAllMajinsBuff();
				}
				m_selectNodeSummoned = null;
				m_subStep = (int)ESummonStep.eWaitSummoned;
			}
			break;

		case ESummonStep.eWaitSummoned:		// サモン演出待ち.
			TutorialController.UpdatePoint("BATTLE_SUMMON_WAIT");
			// A null m_summonedMajin also passes, so a loop with no placement does not stall here.
			if( m_summonedMajin == null || m_summonedMajin.IsEndSummon){
				m_uiMng.SetEnableBtnOk(true);
				m_subStep = (int)ESummonStep.eDispRange;
			}
			break;

		case ESummonStep.eEndSummoned:			// フェーズ終了演出開始.
			// 提案協力画面
			if(m_coopConf == true){
				m_uiMng.SetFlagPopupClose();
				m_uiMng.CloseDetail();
				m_uiMng.CloseUnitInfoPanel();
			}
			if(m_uiMng.IsClosePopup == false)
				break;

			// サモンエフェクト開放時間外だったら.
			if(m_summonEfc != null && m_summonEfc.State != BattleEfcSummon.EState.eExit){
				m_summonEfc.SetStateExit();
			}
		
			// 通信対戦の場合最後にこの処理を行う.
			if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP){
				m_uiMng.SetEnableBtnOk(false);
				string msg = Localization.Get(GameStateManager.IsPvP ? "MULTI_WAIT_INFO_00" : "BATTLE_WAIT_INFO_00");
				if(IsAllPlayerReady(PhotonUserData.eReadyStep.eSummonEnd, msg) == false){
					break;
				}
				CoopPlayTimerStop();
			}

			// PvP sends this side's summons and then waits a fixed time for the opponent. Other
			// modes check the penalty right away.
			if(GameStateManager.IsPvP){
				m_playerCtrl.SendPvPSummonData();
                m_subStep = (int)ESummonStep.eEnemyPlayerSummon;
			}
			else{
                bool isPenalty = PenaltyCheck();

                m_uiMng.m_uiOperate.SetBgBrightness(false);
                m_uiMng.m_sprBlackSummonPhase.SetActive(false);
                m_uiMng.SetEnableBtnOk(false);

                m_gridMng.SetAllNodeStateIdle();

                // With a penalty, the step breaks without advancing, so this case runs again on
                // the next call.
                if(isPenalty) {
					break;
                }
                m_subStep = (int)ESummonStep.eSummonSkillEffect;
                  
            }
			m_uiMng.CloseUnitInfoPanel();
			break;

		case ESummonStep.eFriendSummon:			//フレンド召喚開始.
			for(int i=0; i<m_friendCtrls.Length; ++i){
				m_friendCtrls[i].StartSummon();
			}
			m_subStep = (int)ESummonStep.eEnd;
			break;

		case ESummonStep.eEnemyPlayerSummon:	// 対戦相手がサモンしている間の処理
			this.m_fTimer += Time.deltaTime;
                
			// Waits sc_pvpEnemySummonWaitTime seconds of accumulated frame time, then resets the
			// timer for later use.
			if(this.m_fTimer >= sc_pvpEnemySummonWaitTime){
				this.m_fTimer = 0.0f;
                m_subStep = (int)ESummonStep.eSummonSkillEffect;
			}
			break;
                    
		case ESummonStep.eSummonSkillEffect:	//召喚時スキル演出開始.
			// The player side's speed includes friend majins and is compared with the enemy total.
			int eSpeed = CalcSpeedMajins(m_playerMajins);
			eSpeed += CalcSpeedMajins(m_friendMajins);
			m_playerSummoner.SetSummonerSpeedUI(eSpeed);
			int enSpeed = CalcSpeedMajins(m_enemyMajins);

			// 速い方が先
			bool isPlayerFast;
			// On a tie the player goes first in solo play. In PvP the master client wins ties and
			// the other client loses them, so both clients agree on one order. For example, at 12
			// against 12 the master gets true and the other client gets false.
			if(GameStateManager.IsPvP){
				if(PhotonNetwork.isMasterClient){
					isPlayerFast = (eSpeed < enSpeed) ? false : true;
				}else{
					isPlayerFast = (eSpeed <= enSpeed) ? false : true;
				}
			}
			else{
				isPlayerFast = (eSpeed < enSpeed) ? false : true;
			}

			StartCoroutine(this.SummonEffectMajins(isPlayerFast));
			m_subStep =  (int)ESummonStep.eEnd;
			break;

		case ESummonStep.eEnd:					// 召喚フェーズ終了演出開始.
			// Waits while m_isDispSummonSkill is true, the flag that the started
			// SummonEffectMajins coroutine presumably clears.
			if(m_isDispSummonSkill){
				break;
			}
			if(GameStateManager.IsPvP == false && GameStateManager.IsCoopPlay == false){
				// 戦闘フェーズへ.
				SetMainStep(Battle.EMainStep.eBattle);
			}
			else{
				string msg = Localization.Get(GameStateManager.IsPvP ? "MULTI_WAIT_INFO_00" : "BATTLE_WAIT_INFO_00");
				// Multiplayer clients sync once more after the summon skills. PvP then refreshes
				// costs, waits for every friend controller to be idle and checks the penalty
				// before the battle starts.
				if(IsAllPlayerReady(PhotonUserData.eReadyStep.eSummonSkillEnd, msg) == false){
					break;
				}
				if(GameStateManager.IsPvP == false){
					SetMainStep(Battle.EMainStep.eBattle);
				}else{
					this.UpdateCost();
					bool isFriendIdle = true;
					for(int i=0; i<m_friendCtrls.Length; ++i){
						if(m_friendCtrls[i].IsIdle() == false){
							isFriendIdle = false;
						}
					}

					if(isFriendIdle == false){
						break;
					}
					// PvPならペナルティチェック
					bool isPenalty = PenaltyCheck();
					if(isPenalty){
						break;
					}
					// 戦闘フェーズへ.
					SetMainStep(Battle.EMainStep.eBattle);
				}
			}
			break;
		}// switch.
	}

	/// <summary>
	/// Stores the majin picked from the summon list. eSelectMajinSummoned reads it once the list
	/// has closed.
	/// </summary>
	public void SetSelectMajinToSummoned(Battle.MajinData selectMajin){
		m_selectMajinSummoned = selectMajin;
		m_uiMng.ForceCloseWindow2();
	}

	public void SetDeactiveListItem(){
		m_uiMng.SetDeactiveListItem();
	}
	#endregion

	#region Private function
	/// <summary>
	/// Keeps the list in descending speed order by inserting before the first strictly slower
	/// entry. Equal speeds go after the existing ones. For example, [9,7,7,3] plus a new 7 gives
	/// [9,7,7,7new,3]. If no entry is slower, the majin is appended; an empty list gets it as its
	/// first entry.
	/// </summary>
	private void AddMajinListFastOrder(LinkedList<BattleMajin> list, BattleMajin majin){
		LinkedListNode<BattleMajin> searchNode = null;
		if(list.Count > 0){
			// 素早さ順に入れる
			searchNode = list.First;
			while(searchNode != null){
				if(searchNode.Value.MajinData.Speed < majin.MajinData.Speed){
					list.AddBefore(searchNode, majin);
					break;
				}
				searchNode = searchNode.Next;
			}
			if(searchNode == null){
				// 一番遅いか、同点の場合後から来た方が遅いから、一番遅いにしとく
				list.AddLast(majin);
			}
		}else{
			// 初めの１体目は無条件で入る
			list.AddFirst(majin);
		}
	}

	/// <summary>
	/// Returns null when the node is missing or the data is already summoned. After placement, the
	/// data is marked summoned so a second call with it also returns null.
	/// </summary>
	public BattleMajin AddMajinObj(Battle.MajinData majinData, SNodePos pos, Battle.ESummonerType summoner, Battle.ETypeChooseDrop isChooseType = Battle.ETypeChooseDrop.eRandum){
		BattleGridNode hitNode = m_gridMng.GetGridNode(pos.column, pos.row);
		if(hitNode == null || majinData.Summoned == true){
			return null;
		}
		// 配置できなかったら、別の敵召喚ノードを探す
		if(this.IsEnableDeployMajin(summoner, hitNode) == false){
			// 近い敵召喚に飛ぶ
			LinkedList<BattleGridNode> aroundNode = new LinkedList<BattleGridNode>();
			LinkedList<BattleGridNode> listedNode = new LinkedList<BattleGridNode>();
			aroundNode.AddLast(hitNode);
			hitNode = null;
			bool isAlreadyID;
			while(aroundNode.Count != 0){
				LinkedListNode<BattleGridNode> checkNode = aroundNode.First;
				BattleGridNode node = checkNode.Value;
				aroundNode.RemoveFirst();
				listedNode.AddLast(node);
				foreach(BattleGridNode around in node.NeighborNodes){
					if(around != null && this.IsEnableDeployMajin(summoner, around)){
						hitNode = around;
						break;
					}
					else if(around != null){
						checkNode = aroundNode.Find(around);
						LinkedListNode<BattleGridNode> checkNode2 = listedNode.Find(around);
						isAlreadyID = checkNode != null || checkNode2 != null;
						if(isAlreadyID == false){
							aroundNode.AddLast(around);
						}
					}
				}
				if(hitNode != null){
					break;
				}
			}
			if(hitNode == null){
				return null;
			}
		}

		GameObject obj = GameObject.Instantiate(m_majinPrefab) as GameObject;
		BattleMajin addMajin = obj.GetComponent<BattleMajin>();
		addMajin.SetMajinData(summoner, majinData, isChooseType);
		SetBattleObjOnNode(addMajin, hitNode.NodePos.column, hitNode.NodePos.row);
		addMajin.NodePos = hitNode.NodePos;
		// Enemies also increase m_enemyCount. Friends are registered under their PlayerIndex, and
		// any other side goes to the player lists. The enemy speed display is refreshed in every
		// case.
		if(summoner == Battle.ESummonerType.eEnemy){
			AddMajinListFastOrder(m_enemyMajins, addMajin);
			m_enemyCount++;
		}else
		if(summoner == Battle.ESummonerType.eFriend){
			AddMajinListFastOrder(m_friendMajins, addMajin);
			this.AddCoopPlayerMajins(addMajin, addMajin.PlayerIndex);
		}else{
			AddMajinListFastOrder(m_playerMajins, addMajin);
			this.m_pfMajins.AddLast(addMajin);
		}
		int enemySpeed = CalcSpeedMajins(m_enemyMajins);
		m_enemySummoner.SetSummonerSpeedUI(enemySpeed);
		majinData.Summoned = true;
		return addMajin;
	}

	/// <summary>
	/// Places the weapon without checking whether the node is occupied. HP is taken from the data's
	/// CurrentHP, and the weapon is added to m_weapons, which the sonar step scans.
	/// </summary>
	public BattleWeapons AddWeaponObj(PlayerWeapons weaponData,SNodePos pos, Battle.ESummonerType summoner){
		GameObject obj = GameObject.Instantiate(m_weaponsPrefab) as GameObject;
		BattleWeapons objWeapons = obj.GetComponent<BattleWeapons>();
		objWeapons.SetWeaponsData(summoner, weaponData, -1);
		objWeapons.PlayerWeaponsData = weaponData;
		objWeapons.SetDropItem(weaponData.DropInfo);
		objWeapons.HP = weaponData.CurrentHP;
		objWeapons.UpdateHpBar();

		SetBattleObjOnNode(objWeapons,pos.column,pos.row);
		objWeapons.NodePos = new SNodePos(pos.column, pos.row);
		m_weapons.Add(objWeapons);
		return objWeapons;
	}

	/// <summary>
	/// Enemies may not use player summon nodes outside co-op. They also need a node with no majin,
	/// no friend majin in any of the sc_iFriendMaxNum slots, and no weapon. Any other side is
	/// blocked only by an enemy majin already on the node.
	/// </summary>
	private bool IsEnableDeployMajin(Battle.ESummonerType majinSummoner, BattleGridNode deployNode){
		bool isEnable = false;
		if(majinSummoner == Battle.ESummonerType.eEnemy){
			if(deployNode.EnableSummoner == Battle.ESummonerType.ePlayer &&
			   !GameStateManager.IsCoopPlay){
				return false;
			}else{
				bool isPlayerMajin = false;
				for(int id = 0; id < BattleGridNode.sc_iFriendMaxNum; ++id){
					if(deployNode.GetFriendMajin(id) != null){
						isPlayerMajin = true;
					}
				}
				isEnable = deployNode.Majin == null && isPlayerMajin == false;
				if(isEnable){	
					isEnable = deployNode.Weapons == null;
				}
			}
		}else{
			if(deployNode.Majin != null && deployNode.Majin.Summoner == Battle.ESummonerType.eEnemy){// 敵か場
				isEnable = false;
			}else{
				isEnable = true;
			}
		}
		return isEnable;
	}

	/// <summary>
	/// Looks up the node by position and delegates to the overload below.
	/// </summary>
	public GameObject CreateSummonEfc(SNodePos nodePos){
		BattleGridNode node = m_gridMng.GetGridNode(nodePos);
		return this.CreateSummonEfc(node);
	}

	private GameObject CreateSummonEfc(BattleGridNode node){
		// ノードを押したら、召喚エフェクト実行.
		GameObject efc = GameObject.Instantiate(m_efcSummonPrefab) as GameObject;
		// In co-op the effect type comes from this client's list index, so each player's summon
		// effect looks different.
		if(GameStateManager.IsCoopPlay){
			BattleEfcSummon efcObj = efc.GetComponent<BattleEfcSummon>();
			efcObj.Init((BattleEfcSummon.EEffectSummonType)PhotonDataBase.GetInst().GetMyListIndex() );
		}
		// Setting the parent before the local position makes the effect line up with the node
		// under the grid's piece root.
		efc.transform.parent = m_gridMng.m_pieceRoot.transform;
		efc.transform.localScale = Vector3.one;
		efc.transform.localPosition = node.gameObject.transform.localPosition;
		return efc;
	}
	#endregion
}
