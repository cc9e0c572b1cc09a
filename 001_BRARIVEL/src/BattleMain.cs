/*
 * Drives one battle as a two-level state machine: each frame Update checks both pause sources,
 * handles coop and PvP end conditions and the shared countdown, then dispatches on m_mainStep to a
 * phase handler that advances m_subStep or moves to another main step. SetMainStep is the single
 * way the main step changes, and it always restarts the sub step at zero. OnInit walks the
 * start-up animation, weapon placement and talk sub steps, while OnInitParam tears down every
 * majin and weapon object and resets costs, round and network flags. OnStartPhase polls
 * IsAllPlayerInit and IsAllPlayerReady each frame; in multiplayer these exchange Photon RPCs and
 * return false until the network flags they wait on are set.
 */
using UnityEngine;
using BRARIVEL;
using static Battle;
using static GameDefine;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System;
using System.Collections.Generic;

public partial class BattleMain : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// Either pause source stops the whole frame, so chat, the countdown, step dispatch and
		// every end check stay frozen while paused.
		if (m_uiMng.m_uiPause.IsPause())
		{
			return;
		}

		if(IsPause)
		{
			return;
		}

		UpdateChatMessage();			//チャットメッセージ処理
		//協力プレイ時
		if(GameStateManager.IsCoopPlay)
		{
			//ゲームの勝敗を判定する
			if(m_mainStep != EMainStep.eFinish)
			{
				// A coop clear reported by PhotonDataBase returns to the coop map and moves to
				// eFinish; the return skips the rest of this frame, including phase dispatch.
				if (GameStateManager.IsCoopPlay &&
					PhotonDataBase.GetInst()!= null &&
					PhotonDataBase.GetInst().IsGameClear &&
					m_mainStep != EMainStep.eResult)
				{
					SceneChangeCoopMap();
					SetMainStep( EMainStep.eFinish );
					return;
				}
				else if(PhotonDataBase.GetInst() != null &&
						(PhotonDataBase.GetInst().IsGameClear == false) &&
				        (PhotonDataBase.GetInst().GetGameLimitTime() <= 0.0f) &&
				        (m_mainStep != EMainStep.eResult) &&
				        (m_mainStep != EMainStep.eResult) &&
				        (m_mainStep != EMainStep.eFinish) )
				{
					// Reached when the shared time limit has run out without a clear; the exit is
					// the same as for a clear.
					SceneChangeCoopMap();
					SetMainStep( EMainStep.eFinish );
					return;
				}
			}


		    //エフェクトHPバー用フラグ更新
			foreach(BattleMajin _majin in m_playerMajins)
			{
				// Effect overlap flags are refreshed every frame for every player majin and friend
				// majin, in coop only.
				SetFxOverlapActive(_majin);
			}

			foreach(BattleMajin _majin in m_friendMajins)
			{
				SetFxOverlapActive(_majin);
			}

		}
		//協力プレイ・PVPプレイ時
		if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP)
		{
			//ゲームの残り時間更新
			if(m_coopTimeStart)
			{
				// The countdown only runs while time is left; on the frame it crosses zero it is
				// clamped and m_coopConf is set, e.g. 0.01 s left with a 0.016 s frame gives
				// -0.006, stored as 0. CoopTimeUpdate still runs every frame after that.
				if(m_coopPlayTime > 0.0f)
				{
					m_coopPlayTime -= Time.deltaTime;
					if(m_coopPlayTime <= 0.0f)
					{
						m_coopPlayTime = 0.0f;
						m_coopConf = true;
					}
				}

                CoopTimeUpdate();
			}
		}
		// The tutorial point is built from the enum name, e.g. "BATTLE_STEP_MAIN_eBattle".
		TutorialController.UpdatePoint( "BATTLE_STEP_MAIN_" + m_mainStep.ToString() );
		// Each handler runs once per frame and changes the step itself. The party display and end
		// checks below already see any step change made here in the same frame.
		switch ( m_mainStep )
		{
		case EMainStep.eInit:
			TutorialController.UpdatePoint( "BATTLE_INIT" );
			OnInit();
			break;
		case EMainStep.eStart:
			TutorialController.UpdatePoint( "BATTLE_START" );
			OnStartPhase();
			break;
		case EMainStep.eSummon:
			TutorialController.UpdatePoint( "BATTLE_SUMMON" );
			OnSummonPhase();
			break;
		case EMainStep.eBattle:
			OnBattlePhase();
			CheckEnableSpAtk();
			break;
		case EMainStep.eEnd:
			TutorialController.UpdatePoint( "BATTLE_END" );
			OnEndPhase();
			break;
		case EMainStep.eReinforce:
			OnReinforcePhase();
			break;
		case EMainStep.eEnemySupply:
			OnEnemySupplyPhase();
			break;
		case EMainStep.eEnemyFieldGun:
			OnEnemyFieldGunPhase();
			UpdateAllMajinsBuff();
			break;
		case EMainStep.eResult:
			OnResult();
			break;
		case EMainStep.eFinish:
			OnFinish();
			break;
		}

		//パーティ情報表示更新
		if(GameStateManager.IsCoopPlay && PhotonDataBase.GetInst() != null)
		{
            // Counts 1 to 4 get a label; any other count, zero included, leaves the label empty.
            int num = PhotonDataBase.GetInst().GetInAreaPlayerNum();
			string text = string.Empty; 
			switch (num)
			{
			case 1:
				text = "一人参戦中";
				break;
			case 2:
				text = "二人参戦中";
				break;
			case 3:
				text = "三人参戦中";
				break;
			case 4:
				text = "四人参戦中";
				break;
			default:
				break;
			}
			m_coopFriendNumLabel.text = text;

			bool[] inAreaList = PhotonDataBase.GetInst().GetInAreaPlayerBoolList();
			int[] hpList = PhotonDataBase.GetInst().GetPlayerHpList();
			
			// inAreaList, hpList and the name list are indexed by the same slot as the UI object
			// arrays, so they must be at least as long. A slot's name is rewritten only when its
			// active state changes.
			for(int i = 0; i < m_coopFriendNumObjList.Length; ++i)
			{
				if(inAreaList[i] != m_coopFriendNumObjList[i].activeSelf)
				{
					m_coopFriendNumObjList[i].SetActive(inAreaList[i]);
					m_coopFriendNumLabelList[i].text = PhotonDataBase.GetInst().GetPlayerNameList()[i];
				}
	
				// The pinch threshold is a percentage of this player's own max HP, used for every
				// slot: with max 1000 and sc_coopPinchHp 30 the limit is 300, so a friend at 300
				// HP or less shows the pinch marker. SetActive is called only when the state
				// actually changes.
				if(hpList[i] <= ((float)m_playerData.m_maxHP * ((float)sc_coopPinchHp / 100)))
				{
					if(!m_coopFriendPinchObj[i].activeSelf)
					{
						m_coopFriendPinchObj[i].SetActive(true);
					}
				}
				else if(m_coopFriendPinchObj[i].activeSelf)
				{
					m_coopFriendPinchObj[i].SetActive(false);
				}
			}
		}
		// Win and lose checks run only outside result and finish, and only while
		// CheckDamagedAllMajin returns false.
		if(m_mainStep != EMainStep.eResult && m_mainStep != EMainStep.eFinish)
		{
			if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP)
			{
				if(!CheckDamagedAllMajin())
				{
				    //味方・敵サモナーが死亡したかどうかの確認
					if(m_enemySummoner.IsDefeated() || m_playerSummoner.IsDefeated() || m_enemyCtrl.GetAliveMajinNum() <= 0 || m_playerCtrl.GetAliveMajinNum() <= 0)
					{
						// An empty enemy side is checked first, so if both sides have no majin
						// left only the enemy summoner plays the defeat animation. A summoner that
						// is already defeated gets no animation here.
						if(m_enemyCtrl.GetAliveMajinNum() <= 0)
						{
							m_enemySummoner.PlayDefeatAnim();
						}
						else if(m_playerCtrl.GetAliveMajinNum() <= 0)
						{
							m_playerSummoner.PlayDefeatAnim();
						}

						// If the battle ends during summon sub step 13, the player's PvP summon
						// data is still sent before the switch to result.
						if(m_mainStep == EMainStep.eSummon && m_subStep == 13)
						{
							m_playerCtrl.SendPvPSummonData();
						}

						SetMainStep(EMainStep.eResult);
					}
					else if(GameStateManager.IsCoopPlay && PhotonNetwork.connected && PhotonDataBase.GetInst().GetIsSpotOccupied(PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo))
					{
						// In coop, an occupied spot for this player's area ends the battle by
						// forcing the enemy summoner's HP to 0.
						m_enemySummoner.HP = 0;
						m_enemySummoner.PlayDefeatAnim();
						SetMainStep(EMainStep.eResult);
					}
				}
			}
		}

		//PVPの場合の敵プレイヤー残数チェック
		if (PhotonDataBase.GetInst() != null && GameStateManager.IsPvP)
		{
			// These PvP checks run every unpaused frame, in result and finish as well.
			PhotonDataBase.GetInst().CheckPlayerNumOnPvP();
			CheckPvPEnd();
		}
	}

	//! メインステップの変更
	//! @param mainStep メインステップ
	private void SetMainStep( EMainStep mainStep )
	{
		// Because the sub step is reset here, a handler that needs a later sub step has to set it
		// after calling this.
		m_mainStep = mainStep;
		m_subStep  = 0;
	}

	//! 初期化フェイズ
	private void OnInit()
	{
		// Sub steps advance by ++m_subStep, so most steps depend on the numeric order of
		// EInitStep; some branches jump by assigning a value directly.
		TutorialController.UpdatePoint( "BATTLE_STEP_SUB_" + (EInitStep)m_subStep );
		switch ( (EInitStep)m_subStep )
		{
		case EInitStep.eStartUp:
			// In Kairoku mode start-up waits until m_isTalkData is true; in other modes it starts
			// on the first frame.
			if(m_isTalkData == true || !GameStateManager.IsKairoku)
			{
				m_uiMng.SetWinTermsTickerText( sc_strNoBrWinConditionText+m_winConditionText, m_TutorialTicker );
				if(!m_bNotStartUpAnimation)
				{
					// The full start animation gets the coop flag; when m_bNotStartUpAnimation is
					// set the turn-on prefab is used instead. Either object must carry an
					// Animation, which eStartUpWait polls.
					m_startUpObj = Instantiate(m_prStartUpObj)as GameObject;
					m_startUpObj.GetComponent<BattleUIStartAnim>().SetCoopUI(GameStateManager.IsCoopPlay);
				}
				else
				{
					m_startUpObj = Instantiate(m_prTurnOnObj)as GameObject;
				}
				m_startUpAnimation = m_startUpObj.GetComponent<Animation>();
				Sound_Manager.SE.PlaySE(ESEKind.eBATTLE_START);
				m_uiMng.SetLamp(ELampKind.eStay);
				++m_subStep;
				if(GameStateManager.IsCoopPlay || GameStateManager.IsPvP)
				{
					// A PhotonDataBase object is created from Resources only if none with that tag
					// exists, so a network object carried over from earlier is reused.
					if(GameObject.FindGameObjectWithTag("PhotonDataBase") == null)
					{
						GameObject DataBase = Instantiate(Resources.Load("CoopPlay/PhotonDataBase"))as GameObject;
					}
				    
					if( GameStateManager.IsHost)
				    {
						// Only the host marks its own controller as area leader. Leader status
						// later decides who sends initialize, summon and random seed RPCs and who
						// runs TurnStartAction.
						PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader = true;

			        }
				}
				else
				{
					// In single play the opening talk window is shown with index -1.
					m_uiMng.DispTalkWindow(BattleTalkWindow.ETalkType.eNormal, -1);
				}
			}
			break;
		case EInitStep.eStartUpWait:
			// Waits until the start animation stops, then destroys it. Coop builds the player list
			// and jumps straight to eSetPlayerWeapons instead of advancing by one, so the
			// condition popup from eCharaIconDisp is not shown.
			if ( !m_startUpAnimation.isPlaying) 
			{
				Destroy( m_startUpObj );
				m_startUpAnimation = null;
				if (GameStateManager.IsCoopPlay)
				{
					SetPlayerList();
					m_subStep = (int)EInitStep.eSetPlayerWeapons;
				}
				else
				{
					++m_subStep;
				}
				if(m_TutorialTicker)
				{
					m_uiMng.SetTickerType(ETickerNotice.eWinTerms);
				}
				( m_uiMng as BattleUIManager ).PlayInAnimChara();

				//協力プレイの場合はバトルへの参戦ログを送る
				if(GameStateManager.IsCoopPlay)
				{
					NW_BattleController nwb = PhotonDataBase.GetInst().GetMyBattleController();
					// The join log is sent once, on the frame the animation ends.
					nwb.SendLogJoinBattle();
				}
			}
			break;
		case EInitStep.eCharaIconDisp:
			if ( !( m_uiMng as BattleUIManager ).IsInAnimChara() )
			{
				// eSetPlayerMagic then waits until this popup is closed.
				m_uiMng.OpenPopup( sc_strTempWinConditionText + m_winConditionText + sc_strTempLoseConditionText + m_loseConditionText );
				++m_subStep;
			}
			break;
		case EInitStep.eSetPlayerMagic:
			if ( m_uiMng.IsClosePopup )
			{
				++m_subStep;
			}
			break;
		case EInitStep.eSetPlayerWeapons:
			
			if (GameStateManager.IsCoopPlay || GameStateManager.IsPvP)
			{
				//協力プレイの場合はここでは配置しない
			}
			else
			{
				// Outside coop and PvP, weapons come from the player controller's list.
				m_hostPlate.Init( BattleUIHostPlate.EHostPlate.eBLUE );
				
				// Null slots, weapons with HP 0 or below and weapons under repair are skipped.
				// Each remaining one is placed on the grid at its column and row and added to
				// m_weapons, so OnInitParam can destroy it later.
				foreach ( PlayerWeapons weaponData in m_playerCtrl.WeaponList )
				{
					if ( weaponData == null )
					{
						continue;
					}
					if (weaponData.CurrentHP <= 0)
					{
						continue;
					}
					if (weaponData.BRARIVELWeaponData.IsRepairing)
					{
						continue;
					}
					GameObject weaponsObj = Instantiate( m_weaponsPrefab ) as GameObject;
					BattleWeapons weapons = weaponsObj.GetComponent<BattleWeapons>();
					weapons.SetWeaponsData( ESummonerType.ePlayer, weaponData, 0 );
					weapons.PlayerWeaponsData = weaponData;
					weapons.HP = weaponData.CurrentHP;
					weapons.UpdateHpBar();
					SetBattleObjOnNode( weapons, weaponData.Position.column, weaponData.Position.row );
					weapons.NodePos = new SNodePos( weaponData.Position.column, weaponData.Position.row );
					m_weapons.Add( weapons );
				}
			}
			++m_subStep;
			break;
		case EInitStep.eSetEnemyMagic:
			++m_subStep;
			break;
		case EInitStep.eSetEnemyWeapons:
			// Enemy weapons are loaded only in single play.
			if ( !GameStateManager.IsCoopPlay && !GameStateManager.IsPvP )
			{
			    LoadEnemyWeapones();
			}
			++m_subStep;
			break;
		case EInitStep.eStartTalk:
			// Multiplayer skips both talk sub steps and eEnd, so SetNextTurnAtKairoku is not
			// called on that path.
			if (GameStateManager.IsCoopPlay || GameStateManager.IsPvP)
			{
			    SetMainStep(EMainStep.eStart);
			}
			else
			{
				m_uiMng.DispTalkWindow(BattleTalkWindow.ETalkType.eNormal, m_roundNum);
				++m_subStep;
			}
			break;
		case EInitStep.eWaitTalkEnd:
			if ( !m_uiMng.IsDispTalkWindow() )
			{
				++m_subStep;
			}
			break;
		case EInitStep.eEnd:
			// The start phase opens only after the talk window has closed.
			SetMainStep(EMainStep.eStart);
			SetNextTurnAtKairoku();
			break;
		}
	}

    //! 敵配置物の配置
    private void LoadEnemyWeapones()
    {
	    GameObject weaponsObj;
	    BattleWeapons weapons;
	    PlayerWeapons weaponData;
	    // Unlike player weapons, enemy weapons are only filtered for null and get no HP or repair
	    // check. The coop RPC sends row before column, followed by the summon index.
	    for (int i = 0; i < m_enemyCtrl.WeaponList.Length; i++)
		{
			weaponData = m_enemyCtrl.WeaponList[i];
			if ( weaponData == null )
			{
				continue;
			}
			weaponsObj = Instantiate( m_weaponsPrefab ) as GameObject;
			weapons = weaponsObj.GetComponent<BattleWeapons>();
			weapons.SetWeaponsData( ESummonerType.eEnemy, weaponData, -1 );
			weapons.SetDropItem(weaponData.SummonIndex, false);
			weapons.PlayerWeaponsData = weaponData;
			SetBattleObjOnNode( weapons, weaponData.Position.column, weaponData.Position.row );

			m_weapons.Add(weapons);

			if (GameStateManager.IsCoopPlay)
			{
				PhotonDataBase.GetInst().GetMyPhotonView().RPC("SummonEnemyWeapon",
			                                               PhotonTargets.Others,
			                                               weaponData.Position.row,
			                                               weaponData.Position.column,
			                                               weaponData.SummonIndex);
			}
		}
    }

	//! 敵ユーザ情報の設定
	private void SetEnemyData()
	{
		if(GameStateManager.IsPvP)
		{
		    if (PhotonNetwork.otherPlayers.Length > 0)
		    {
		        // The opponent is the first other Photon player. The name kept is the part before
		        // the last "隊", and rank and HP are parsed from custom properties as strings.
		        int idx = PhotonNetwork.otherPlayers[0].name.LastIndexOf("隊");
		        m_enemySummonerName = PhotonNetwork.otherPlayers[0].name.Substring(0, idx);
		        m_enemyRank = int.Parse(PhotonNetwork.otherPlayers[0].customProperties[GameDefine.PhotonCustomPropertiesKey.Rank].ToString());
		        m_enemyMaxHp = int.Parse(PhotonNetwork.otherPlayers[0].customProperties[GameDefine.PhotonCustomPropertiesKey.HP].ToString());
		        m_winConditionText = Localization.Get("MULTI_BATTLE_WIN_TEXT");
		        m_enemyCharaTexNum = 0;
		        m_enemyCtrl.m_myCostMax = BattleController.sc_initPlayerCostMax;
		    }
		    else
		    {
		        // With no opponent in the room yet, placeholder values are used: empty name, rank
		        // 1, max HP 1.
		        m_enemySummonerName = string.Empty;
		        m_enemyRank = 1;
		        m_enemyMaxHp = 1;
		        m_winConditionText = Localization.Get("MULTI_BATTLE_WIN_TEXT");
                m_enemyCharaTexNum = 0;
		        m_enemyCtrl.m_myCostMax = BattleController.sc_initPlayerCostMax;
		    }
		}
		else
		{
			// If the battle response cache is null, the enemy fields keep their previous values
			// and only the cost refill below runs.
			ResBattle battleData = NetworkManager.ResponseCache.BATTLE;
			if ( battleData != null )
			{
				m_winConditionText = battleData.WIN_COND;
			    m_enemySummonerName = battleData.ENEMY.NAME;
				m_enemyRank = battleData.ENEMY.RANK;
				m_enemyMaxHp = battleData.ENEMY.LIFE_MAX;
				m_enemyCharaTexNum = int.Parse( battleData.ENEMY.IMG_PATH );
				m_enemyCtrl.m_myCostMax = battleData.ENEMY.ETHER.SETUP;
				// Ether is shown only when VISIBLE is 1 and the setup cost is above zero.
				m_enemyCtrl.m_isDispEther = (battleData.ENEMY.ETHER.VISIBLE == 1)? true: false;
				if(m_enemyCtrl.m_myCostMax <= 0)
				{
					m_enemyCtrl.m_isDispEther = false;
				}
			}
		}
		// Whichever branch ran, the enemy starts with a full cost.
		m_enemyCtrl.m_myCost = m_enemyCtrl.m_myCostMax;
	}

	//! バトルの初期化
	private void OnInitParam()
	{
		// Each linked list is walked and every majin GameObject destroyed before the list is
		// cleared, so no battle object survives a re-initialisation.
		m_gridMng.RemoveAllObject();
		LinkedListNode<BattleMajin> node = m_playerMajins.First;
		while( node != null)
		{
			Destroy(node.Value.gameObject);
			node = node.Next;
		}
		m_playerMajins.Clear();
		node = m_enemyMajins.First;
		while( node != null)
		{
			Destroy(node.Value.gameObject);
			node = node.Next;
		}
		m_enemyMajins.Clear();
		node = m_friendMajins.First;
		while( node != null)
		{
			Destroy(node.Value.gameObject);
			node = node.Next;
		}
		m_friendMajins.Clear();
		for ( int i = 0; i < m_weapons.Count; ++i )
		{
			Destroy( m_weapons[ i ].gameObject );
		}
		m_weapons.Clear();
		m_pfMajins.Clear();
		m_enemyCount = 0;

		// Both summoners are rebound to their data and status UI, and special attack points and
		// flags are zeroed.
		m_enemySummoner.SetSummonerData( m_enemyData, (m_uiMng.m_uiOperate as BattleUIOperate).m_enemyStatus, ESummonerType.eEnemy );
		m_uiMng.SetEnemyStatus( m_enemyData );
		m_enemyData.m_pointSpAtk = 0;
		m_enemyData.m_enableSpAtk = false;
		m_enemyData.m_runSpAtk = false;

		m_playerSummoner.SetSummonerData( m_playerData, (m_uiMng.m_uiOperate as BattleUIOperate).m_playerStatus, ESummonerType.ePlayer );
		m_uiMng.SetPlayerStatus( m_playerData );
		m_playerData.m_pointSpAtk = 0;
		m_playerData.m_enableSpAtk = false;
		m_playerData.m_runSpAtk = false;

		CoopTimeUpdate();

		if (GameStateManager.IsCoopPlay)
		{
			// Resetting Ready to 0 makes the next IsAllPlayerReady call send the PlayerReady RPC
			// again.
			PhotonDataBase.GetInst().GetMyUserData().Ready = 0;
			NW_BattleController nwb = PhotonDataBase.GetInst().GetMyBattleController();
			if(nwb != null)
			{
				// A non-leader takes the leader's round number when a leader controller exists;
				// the leader starts at round 1.
				nwb.m_roundNum = 1;
			    if(!nwb.m_isBattleAreaLeader)
			    {
			        if (PhotonDataBase.GetInst().GetLeaderBattleController() != null)
			        {
				        SetRoundNum(PhotonDataBase.GetInst().GetLeaderBattleController().m_roundNum);
			        }
			    }
			    else
			    {
				    SetRoundNum(1);
			    }
		    }

			// A non-leader with no leader present returns to the map; the result is WIN if the
			// area was occupied, LOSE if not.
			if(!PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader
                && PhotonDataBase.GetInst().GetLeaderBattleController() == null
                && PhotonDataBase.GetInst().GetMyUserData().Ready != 9 )
			{
				if(PhotonDataBase.GetInst().GetIsSpotOccupied(nwb.m_battleAreaNo) == true)
				{
				    PhotonDataBase.GetInst().GetMyUserData().BattleResult = CoopPlayManager.eBattleResult.WIN;

					PopupOK pu = PopupManager.Create<PopupOK>("PopupOK");
					pu.Init("友軍が占領に成功！\n作戦画面へ帰還します", SceneChangeCoopMap, true);
				    SetMainStep(EMainStep.eFinish);
                }
				else
				{
					PhotonDataBase.GetInst().GetMyUserData().BattleResult = CoopPlayManager.eBattleResult.LOSE;

					PopupOK pu = PopupManager.Create<PopupOK>("PopupOK");
					pu.Init("友軍が占領に失敗！\n作戦画面へ帰還します", SceneChangeCoopMap, true);
				    SetMainStep(EMainStep.eFinish);
				}
			}
		}
		else
		{
		    SetRoundNum(1);
		}

		m_playerCtrl.ResetParam();
		m_enemyCtrl.ResetParam();
		// Clears the item counters and their UI for enum values from eGold while the integer value
		// is below 3.
		for (EGetItemType i = EGetItemType.eGold; (int)i < 3; ++i)
		{
			m_getItemNumList[(int)i] = 0;
			m_uiMng.SetGetItemNum(i, 0);
		}
		MstQuest.Battle _battle = GameStateManager.Mission.GetCurMstQuestBattle();
		if (_battle != null)
		{
		    // Quest battles with CN 1001, 1002 or 1003 start with a max cost of 3. Every other
		    // battle, and play with no quest battle, uses sc_initPlayerCostMax. The player then
		    // starts with a full cost.
		    if(_battle.CN == 1001 || _battle.CN == 1002 || _battle.CN == 1003)
		    {
				m_playerCtrl.m_myCostMax = 3;
			}
			else
			{
				m_playerCtrl.m_myCostMax = BattleController.sc_initPlayerCostMax;
			}
		}
		else
		{
			m_playerCtrl.m_myCostMax = BattleController.sc_initPlayerCostMax;
		}
		m_playerCtrl.m_myCost = m_playerCtrl.m_myCostMax;

	    //リセットするフラグを初期化
		if (GameStateManager.IsCoopPlay)
		{
			if(PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetMyBattleController() != null)
			{
			    // Clearing these flags makes IsAllPlayerInit wait for a fresh BattleInitialize and
			    // summon exchange.
			    PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize = false;
			    PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned  = false;
			}

			//友軍プレイヤー名更新、List変数使い回してるので[0],[1],[2]左から順にPlayerNum
			for (int i = 0; i < m_coopFriendNumLabelList.Length; i++)
			{
				m_coopFriendNumLabelList[i].text = PhotonDataBase.GetInst().GetPlayerNameList()[i];
			}
		}
	}

	//! バトルオブジェクトをノード上に設置する。
	//! 設置位置は重ならないようにする
	//! @param obj      バトルオブジェクト
	//! @param column   列数
	//! @param row      行数
	private void SetBattleObjOnNode(BattleObjBase obj, int column, int row)
	{
		// Placement goes through the grid manager, which also owns removal through
		// RemoveAllObject.
		m_gridMng.SetObjectOnNode(obj, column, row);
	}

	//! ターン開始処理
	private void OnStartPhase()
	{
		switch ( (EStartStep)m_subStep )
		{
		case EStartStep.eOpenRound:
			// Polled every frame until every player is ready; cost is added once, when the round
			// opens.
			if (IsAllPlayerInit())
			{
				if (GameStateManager.IsCoopPlay)
				{
					if (!PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader
						&& PhotonDataBase.GetInst().GetLeaderBattleController() != null)
					{
						// A coop non-leader adopts the leader's round number each round before it
						// is displayed.
						SetRoundNum(PhotonDataBase.GetInst().GetLeaderBattleController().m_roundNum);
					}
				}

			    AddCost();

			    m_uiMng.SetLamp(ELampKind.eStay);
			    m_uiMng.OpenRoundDisp( m_roundNum );
			    ( m_uiMng.m_uiOperate as BattleUIOperate ).SetActiveState( BattleUIOperate.EActiveState.eNONE );
			    m_subStep = (int)EStartStep.eWaitRoundClose;
			}
			break;
		case EStartStep.eWaitRoundClose:
			if ( !m_uiMng.IsOpenRoundDisp() )
			{
				if (GameStateManager.IsCoopPlay)
				{
					// In coop only the area leader runs TurnStartAction; in single play and PvP it
					// runs every round.
					if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
					{
                        TurnStartAction();
					}
				}
				else
				{
                    TurnStartAction();
				}


				// The next step depends on the mode: coop goes to reinforce, PvP to summon, a
				// special mission to enemy supply. Any other mode stays in this phase for the talk
				// sub steps.
				if (GameStateManager.IsCoopPlay)
				{
					SetMainStep(EMainStep.eReinforce);
                }
				else if(GameStateManager.IsPvP)
				{
					SetMainStep(EMainStep.eSummon);
				}
				else if (GameStateManager.IsSpecialMission)
				{
					SetMainStep(EMainStep.eEnemySupply);
				}
				else
				{
				    m_subStep = (int)EStartStep.eStartTalk;
				}



			}
			break;
		case EStartStep.eStartTalk:
			m_uiMng.DispTalkWindow(BattleTalkWindow.ETalkType.eNormal, m_roundNum);
			m_subStep = (int)EStartStep.eWaitTalkEnd;
			break;
		case EStartStep.eWaitTalkEnd:
			if ( !m_uiMng.IsDispTalkWindow() )
			{
				m_subStep = (int)EStartStep.eEnd;
			}
			break;
		case EStartStep.eEnd:
			// Kairoku goes straight to the end phase, so summoning is skipped.
			if(GameStateManager.IsKairoku)
			{
				SetMainStep( EMainStep.eEnd );
			}
			else
			{
				SetMainStep(EMainStep.eSummon);
			}
			break;
		}
	}

	//! 全プレイヤーの準備が終わるまで待つ
	private bool IsAllPlayerInit()
	{
		// Single play returns true at once; only coop and PvP wait here.
		if (GameStateManager.IsCoopPlay || GameStateManager.IsPvP)
		{
			if(GameStateManager.IsPvP && PhotonNetwork.room != null)
			{
			    // PvP waits until two players are in the area, then sets both network flags
			    // itself.
			    if(PhotonDataBase.GetInst().GetInAreaPlayerNum() < 2)
			    {
					if(GameStateManager.IsPvP)
					{
				        m_uiMng.EnableUIInfo(BattleUIManager.eUIInfo.eStartWait, Localization.Get("MULTI_WAIT_INFO_02"));
					}
					else
					{
						m_uiMng.EnableUIInfo(BattleUIManager.eUIInfo.eStartWait, Localization.Get("BATTLE_WAIT_INFO_02"));
					}
					return false;
			    }
			    else
			    {
				    PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize = true;
				    PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned = true;
			    }
			}

			//リーダが初期化が終わるまで待つ
		    if (GameStateManager.IsCoopPlay)
			{
			    // The area leader sends BattleInitialize to everyone, sends its initial majins and
			    // broadcasts the random seed and index through CreateCoopRand, so every client can
			    // draw the same random sequence.
			    if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
			    {
				    PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned = true;
                    PhotonDataBase.GetInst().CreateRandomSeed();		//! 乱数シード更新

			        //! 初期化が終わったら各ステータスをセットする
			        PhotonDataBase.GetInst().GetMyPhotonView().RPC("BattleInitialize",
			                                                       PhotonTargets.All);

			        //! 初期配置の魔神を送る
			        m_playerCtrl.SendSummonData();

			        int seed     = 0;
			        int index    = 0;
			        seed  = PhotonDataBase.GetInst().GetCoopRandomSeed();
			        index = PhotonDataBase.GetInst().GetCoopRandomIndex();
			        PhotonDataBase.GetInst().GetMyPhotonView().RPC("CreateCoopRand",
			                                               PhotonTargets.All,
			                                               seed,
			                                               index);
			    }
                
				CalcBattleSituation();	//被害状況計算	
			    // The coop chain attack is enabled only when more than one player is in the area.
			    if(PhotonDataBase.GetInst().GetInAreaPlayerNum() > 1)
				{
					m_isCoopRengeki = true;
				}
				else
				{
					m_isCoopRengeki = false;
				}

			    if(!PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
			    {
					// A non-leader without summon data asks for it once; m_isCoopDataRequest keeps
					// the request from being raised again on later frames.
					if(!PhotonDataBase.GetInst().GetMyBattleController().m_isBattleSummoned)
					{
                        //リーダーの魔神形成リクエストを送る
                        if (!m_isCoopDataRequest)
                        {
							m_isCoopDataRequest = true;
                            PhotonDataBase.GetInst().GetMyBattleController().m_isSummonRequest = true;
                        }
					}

					// A non-leader waits here until its initialize flag is set by the leader's
					// BattleInitialize.
					if(!PhotonDataBase.GetInst().GetMyBattleController().m_isBattleInitialize)
					{
				        m_uiMng.EnableUIInfo(BattleUIManager.eUIInfo.eStartWait, Localization.Get("BATTLE_WAIT_INFO_02"));	
						return false;
		            }
			    }
			}

			//全プレイヤーの初期化が終わるまで待つ
			string msg2 = Localization.Get(GameStateManager.IsPvP ? "MULTI_WAIT_INFO_03" : "BATTLE_WAIT_INFO_03");
		    // Reached only after the checks above pass. It then waits for every player to report
		    // the eTurnStart ready step.
		    if (!IsAllPlayerReady(PhotonUserData.eReadyStep.eTurnStart, msg2, true))
		    {
		        return false;
		    }
		}

		return true;
	}

	//! ほかのプレイヤーの準備が終わるまで待つ
	private bool IsAllPlayerReady(PhotonUserData.eReadyStep step, string msg, bool isInitWait=false)
	{
		// While this player's own Ready value differs from the step, a PlayerReady RPC goes to all
		// players and the call returns false. On later calls, once Ready matches, the leader sends
		// its initial summon data and everyone waits for PhotonDataBase to report all players
		// ready.
		if (PhotonDataBase.GetInst().GetMyUserData().Ready != (int)step)
		{
			//! 初期化が終わったらフラグを立てる
			PhotonDataBase.GetInst().GetMyPhotonView().RPC("PlayerReady",
		                                               PhotonTargets.All,
		                                               (int)step);

			return false;
		}

		if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
		{
			SendInitSummonData();
		}

		if (!PhotonDataBase.GetInst().IsAllPlayerReady((int)step, isInitWait))
	    {
	        m_uiMng.EnableUIInfo(BattleUIManager.eUIInfo.eWait, msg);
	        return false;
	    }
	    else
	    {
	        // The wait message is removed on the call that reports everyone ready.
	        m_uiMng.DeleteUIInfo();
	    }

		return true;
	}
}
