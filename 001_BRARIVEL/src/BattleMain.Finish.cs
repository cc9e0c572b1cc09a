/*
 * Handles the end of a battle. It plays summon skills for each side in a set order. It records
 * which majins and weapons were used, broken, dropped or killed, and reports the battle's end,
 * give-up or continue to the server for quest, coop, PvP and special-mission play. During the
 * battle, the Add… helpers and SetKilledObject fill member lists; GetUse, GetBroken, GetDrop and
 * GetDefeat copy those lists into request objects when a request is built. Most network coroutines
 * wait on NetworkManager.IsExec and yield a bool as their last value, which callers read through
 * Current after StartCoroutine. The enemy supply and field-gun phases are step machines driven by
 * m_subStep, each ending by setting the next main step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Classes.Quest;
using BRARIVEL.Net.Classes.Indep;
using BRARIVEL.Net.Classes.PvP;
using SpecialMission.Map;
using Weapon = BRARIVEL.Net.Classes.Quest.Weapon;
using Demon = BRARIVEL.Net.Classes.Quest.Demon;

/// <summary>
/// バトルを統括するクラス
/// </summary>
public partial class BattleMain : MonoBehaviour
{
	//--------------------------------------------------
	//[ 召喚スキルアニメ ]
	//--------------------------------------------------
	public IEnumerator SummonEffectMajins( bool playerFirst )
	{
		// Stays true until every side has been processed and the buffs have been refreshed at the
		// end of the method.
		m_isDispSummonSkill	= true;
		// -1 means no per-player filtering. Only coop play sets it to the pass index, so outside
		// coop the PlayerIndex check in the loops is skipped.
		int playerIndex = -1;
		
		// プレイヤー
		LinkedList< BattleMajin > majins	= m_playerMajins;
		// Outside coop, listNode is not reset between passes of the for loop. The first pass walks
		// the whole player list to null, and later passes do nothing, so each majin is visited
		// once.
		LinkedListNode< BattleMajin > listNode = majins.First;
		// With playerFirst the order is player then enemy; without it the order is enemy then
		// player. The enemy side is skipped entirely in PvP.
		if( playerFirst )
		{
			for (int i = 0; i < BattleGridNode.sc_iFriendMaxNum; ++i)
			{
				// In coop, pass i handles only player i's majins. For example, if the local list
				// index is 1, pass 0 walks m_friendMajins and keeps nodes with PlayerIndex 0, and
				// pass 1 walks m_playerMajins and keeps nodes with PlayerIndex 1.
				if (GameStateManager.IsCoopPlay) {// Coop時はプレイヤーごとに所属リストを変える
					playerIndex = i;
					if (playerIndex == PhotonDataBase.GetListIndexByOwnerId(PhotonDataBase.GetInst().GetMyPhotonView().ownerId)) {
						majins = m_playerMajins;
					} else {
						majins = m_friendMajins;
					}
					// The walk restarts from the head of the chosen list on every coop pass,
					// because the filter below decides which nodes belong to this pass.
					listNode = majins.First;
				}

				while(listNode != null)
				{
					// イベント演出中は他の処理が走らないよう先に抜ける
					if( IsPlaySkillAnim() )
					{
						// Yields a single frame while a skill animation plays, then carries on
						// with the same node in the next frame.
						yield return true;
					}
					
					// Nodes owned by another player are passed over in this pass and handled in
					// the pass whose index matches their PlayerIndex.
					if (playerIndex >= 0 && listNode.Value.PlayerIndex != playerIndex) {
						listNode = listNode.Next;
						continue;
					}

					// 召喚スキルが未使用
					if( listNode.Value.IsSummonSkillUsed == false )
					{
						// フラグ反転
						listNode.Value.IsSummonSkillUsed	= true;
						
						// 召喚スキルを起動
						listNode.Value.SkillEffect( SkillBase.eTrigger.eSummon );
						
						// アップデート
						UpdateAllMajinsBuff();
					}
					
					// インクリメント
					listNode = listNode.Next;
				}
			}
		}
		
		// PVPか
		if( GameStateManager.IsPvP == false )
		{
			// 敵
			majins	= m_enemyMajins;
			// The enemy list has no per-player filter. Every node with an unused summon skill
			// fires once, and the flag is set before SkillEffect, so a later call of this method
			// does not fire it again.
			listNode	= majins.First;
			while(listNode != null)
			{
				// イベント演出中は他の処理が走らないよう先に抜ける
				if( IsPlaySkillAnim() )
				{
					// Same one-frame yield as on the player side.
					yield return true;
				}
				
				// 召喚スキルが未使用
				if( listNode.Value.IsSummonSkillUsed == false )
				{
					// フラグ反転
					listNode.Value.IsSummonSkillUsed	= true;
					
					// 召喚スキルを起動
					listNode.Value.SkillEffect( SkillBase.eTrigger.eSummon );
					
					// アップデート
					UpdateAllMajinsBuff();
				}
				
				// インクリメント
				listNode = listNode.Next;
			}
		}
		
		// プレイヤー
		if( playerFirst == false )
		{
			// Same walk as the player-first branch. Here playerIndex is still -1 outside coop, so
			// no nodes are filtered.
			majins	= m_playerMajins;
			listNode		= majins.First;
			for (int i = 0; i < BattleGridNode.sc_iFriendMaxNum; ++i)
			{
				if (GameStateManager.IsCoopPlay) {// Coop時はプレイヤーごとに所属リストを変える
					playerIndex = i;
					if (playerIndex == PhotonDataBase.GetListIndexByOwnerId(PhotonDataBase.GetInst().GetMyPhotonView().ownerId)) {
						majins = m_playerMajins;
					} else {
						majins = m_friendMajins;
					}
					listNode = majins.First;
				}

				while(listNode != null)
				{
					// イベント演出中は他の処理が走らないよう先に抜ける
					if( IsPlaySkillAnim() )
					{
						yield return true;
					}
					
					if (playerIndex >= 0 && listNode.Value.PlayerIndex != playerIndex) {
						listNode = listNode.Next;
						continue;
					}
					// 召喚スキルが未使用
					if( listNode.Value.IsSummonSkillUsed == false )
					{
						// フラグ反転
						listNode.Value.IsSummonSkillUsed	= true;
						
						// 召喚スキルを起動
						listNode.Value.SkillEffect( SkillBase.eTrigger.eSummon );
						
						// アップデート
						UpdateAllMajinsBuff();
					}
					
					// インクリメント
					listNode = listNode.Next;
				}

			}
		}

		// Gives a last skill animation one more frame before the final buff refresh.
		if( IsPlaySkillAnim() )
		{
			yield return true;
		}

		// Refreshes the buffs once more after every summon skill, even when no skill fired in this
		// call.
		UpdateAllMajinsBuff();
		m_isDispSummonSkill	= false;

		// end
		yield break;
	}

	/// <summary>
	/// バトル獲得品を保存する
	/// </summary>
	/// <param name="resGet">通信</param>
	void SaveGetItem(ResGet resGet)
	{
		// nullならreturn
		if(resGet == null) return;

		// 一旦保存する
		if(resGet.PRESENT != null)
		{
			// プレゼントボックス
			foreach(var item in resGet.PRESENT)
			{
				// Each present is inserted at the front, and the battle item itself is inserted at
				// the front after them. For PRESENT [A, B] the list starts [resGet, B, A, earlier
				// entries].
				GameStateManager.CoopGetItem.Insert(0, item.ToContainer());
			}
		}

		// 獲得品
		GameStateManager.CoopGetItem.Insert(0, resGet.ToContainer());
	}

	// 使用した魔法陣のIDを格納していく
	void AddItemUseWeaponID( int weaponID )
	{
		// Weapon IDs are not de-duplicated, so a weapon used twice appears twice in the USE
		// payload.
		Weapon work = new Weapon();
		work.WEAPON_ID = weaponID;
		m_ItemUseWeaponList.Add(work);

		if(GameStateManager.IsCoopPlay){
			// In coop the ID also goes to the local player's battle controller, from which
			// NetEndCoopBattle later collects each player's used weapons.
			PhotonDataBase.GetInst().GetMyBattleController().AddItemUseWeapon(weaponID);
		}
	}
	
	// 使用したマジンのIDを格納していく
	void AddItemUseDemonID( int demonID )
	{
		// 重複しているものは追加しない
		if(m_ItemUseDemonList.Find(p => p.DEMON_ID == demonID) != null)
			return;
		
		// Because of the early return above, each demon ID is stored and forwarded to the coop
		// controller only on its first use.
		Demon work = new Demon();
		work.DEMON_ID = demonID;
		m_ItemUseDemonList.Add(work);
		
		if(GameStateManager.IsCoopPlay){
			PhotonDataBase.GetInst().GetMyBattleController().AddItemUseMajin(demonID);
		}
	}
	
	// 壊した魔法陣のIDを格納していく
	void AddBrokenWeaponID( int weaponID )
	{
		// Broken weapons are not de-duplicated. In coop they also go to the local controller,
		// which is where NetEndCoopBattle reads the BROKEN entry for the local user.
		Weapon work = new Weapon();
		work.WEAPON_ID = weaponID;
		m_BrokenUseWeaponList.Add(work);
		
		if(GameStateManager.IsCoopPlay){
			PhotonDataBase.GetInst().GetMyBattleController().AddBrokenWeapon(weaponID);
		}
	}

	// ドロップ魔法陣ID
	void AddDropEnemyWeaponID( int weaponID )
	{
		// Dropped weapon IDs stay local and reach the server only through GetDrop.
		m_DropWeaponList.Add( weaponID );
	}

	void AddDropDemonID( int demonID )
	{
		// Dropped demon IDs stay local and reach the server only through GetDrop.
		m_DropDemonList.Add( demonID );
	}

	/// <summary>
	/// バトルに必要なマスタダウンロード
	/// </summary>
	/// <returns>コルーチン</returns>
	public static IEnumerator NetDownloadMasterData_Battle()
	{
		// The final yielded value is true only when the battle master load reported no error.
		// Callers read it from Current.
		bool isError = false;
		bool bWait = true;

		// バトルマスタを更新する
		MasterDataManager.SharedInstance.LoadToCacheFromFile(  
			MasterData.ID.BATTLE, 
			(isErr)=>
			{
				// The load callback ends the first wait loop and records the error flag.
				isError = isErr;
				bWait = false;
			});

		while(bWait) { yield return null; };

		// After the callback, the method also waits until the manager's thread, if any, is no
		// longer alive, so the result is yielded only when both have finished.
		while ( MasterDataManager.SharedInstance.thread != null && MasterDataManager.SharedInstance.thread.IsAlive ) { yield return null; }

		// end
		yield return !isError;
	}

	/// <summary>
	/// APIにてログイン用サーバーからデータを取得する。
	/// </summary>
	/// <returns>コルーチン</returns>
	IEnumerator NetEndQuestBattle()
	{
		// A replay (IsKairoku) sends no quest request, as the section's start and finish do not.
		if(GameStateManager.IsKairoku){
			yield return true;
			yield break;
		}

		bool isError = false;

		//------------------------------
		// エラーチェック
		//------------------------------
		MstQuest.Section section = GameStateManager.Mission.GetCurMstSection();
		// If the current section or battle cannot be found, the method yields false without
		// sending anything, and OnFinishBattle then stops before the section finish.
		if( section == null )
		{
			yield return false;
			yield break;
		}
		MstQuest.Battle battle = GameStateManager.Mission.GetCurMstQuestBattle();
		if( battle == null )
		{
			yield return false;
			yield break;
		}

		//------------------------------
		// データリクエスト
		//------------------------------
		ReqQuestBattleFinish api = new ReqQuestBattleFinish();

		// The request carries the quest CN, the section and battle numbers, and copies of the
		// used, dropped and broken lists as they stand now.
		api.QUEST_CN = GameStateManager.Mission.MstQuestInfo.CN;
		api.SECTION_NO = section.NO;
		api.BATTLE_NO = battle.NO;
		api.USE = GetUse();
		api.DROP  = GetDrop();
		api.BROKEN = GetBroken();

		// The callback only records the error flag. The result is read after the polling loop
		// below ends.
		api.OnFinishEvent += 
			(isErr)=>
		{
			isError = isErr;
		};

		// クエストリザルト要求
		NetworkManager.ConnectBy( api );
		// Polls every frame until the network manager has no request running. The yield after it
		// turns the error flag into a success value.
		while(NetworkManager.IsExec){ yield return null; }

		// end
		yield return !isError;
	}

	/// <summary>
	/// ミッション終了、セクション終了の通信を行うコルーチン
	/// </summary>
	/// <returns>通信が正常終了できたか</returns>
	IEnumerator OnFinishBattle()
	{
		// Stays false if any request fails, because the early yield break below skips the line
		// that sets it to true.
		m_NetBattleFinished = false;
		List<IEnumerator> coroutines = new List<IEnumerator>();
		coroutines.Add(NetEndQuestBattle());
		if(GameStateManager.Mission.IsFreeMission == false)
		{
			// Free missions send only the battle finish. Other missions also send the section
			// finish, always after the battle finish.
			coroutines.Add(MissionManager.NetSectionFinish());
		}

		foreach(IEnumerator item in coroutines)
		{
			// Runs the requests one after another. The last value each one yields is cast to bool,
			// and a false value stops the chain.
			yield return StartCoroutine(item);
			bool bIsFinishSucceeded = (bool)item.Current;
			if(bIsFinishSucceeded == false) yield break;
		}

		if(GameStateManager.Mission.IsFreeMission == false)
		{
			// Cleared only after every request has succeeded, so a failed finish leaves the
			// section marked as started.
			GameStateManager.Mission.IsSectionStarted = false;
		}

		m_NetBattleFinished = true;
	}
	
	/// <summary>
	/// 戦闘終了
	/// </summary>
	IEnumerator NetQuestBattleGiveUp()
	{
		// Same checks and request pattern as the battle finish, but the give-up request has no
		// DROP entry.
		bool isError = false;

		//------------------------------
		// エラーチェック
		//------------------------------
		MstQuest.Section section = GameStateManager.Mission.GetCurMstSection();
		if( section == null )
		{
			yield return false;
			yield break;
		}
		MstQuest.Battle battle = GameStateManager.Mission.GetCurMstQuestBattle();
		if( battle == null )
		{
			yield return false;
			yield break;
		}

		//------------------------------
		// データリクエスト
		//------------------------------
		ReqQuestBattleGiveUp api = new ReqQuestBattleGiveUp();

		api.QUEST_CN = GameStateManager.Mission.MstQuestInfo.CN;
		api.SECTION_NO = section.NO;
		api.BATTLE_NO = battle.NO;
		api.USE = GetUse();
		api.BROKEN = GetBroken();

		api.OnFinishEvent += 
			(isErr)=>
		{
			isError = isErr;
		};

		// クエストリザルト要求
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec){ yield return null; }

		// end
		yield return !isError;
	}

	/// <summary>
	/// ゲームオーバー時
	/// </summary>
	/// <param name="postProc">通信後の処理</param>
	/// <returns>コルーチン</returns>
	public IEnumerator OnGameOver( Action postProc )
	{
		// The give-up result is not inspected: postProc runs and the finished flag is set whether
		// or not the request succeeded.
		m_NetBattleFinished = false;
		yield return StartCoroutine( NetQuestBattleGiveUp() );
		if(postProc != null)postProc();
		m_NetBattleFinished = true;

		yield break;
	}

	/// <summary>
	/// バトル続ける
	/// </summary>
	IEnumerator NetQuestBattleContinue()
	{
		bool isError = false;
		
		//------------------------------
		// エラーチェック
		//------------------------------
		MstQuest.Section section = GameStateManager.Mission.GetCurMstSection();
		if( section == null )
		{
			yield return false;
			yield break;
		}
		MstQuest.Battle battle = GameStateManager.Mission.GetCurMstQuestBattle();
		if( battle == null )
		{
			yield return false;
			yield break;
		}
			
		//------------------------------
		// データリクエスト
		//------------------------------
		ReqQuestBattleContinue api = new ReqQuestBattleContinue();
		
		api.QUEST_CN = GameStateManager.Mission.MstQuestInfo.CN;
		api.SECTION_NO = section.NO;
		api.BATTLE_NO = battle.NO;

		// The continue cost is looked up in the ACTION master by this request's API name, and the
		// CN of its first ITEM entry is sent as the item spent.
		MstAction.List act = MasterDataManager.Master.ACTION.GetActionInfo(api.ApiName());
		api.CONTINUE_ITEM_CN = act.ITEM[0].CN;

		api.OnFinishEvent += 
						   (isErr)=>
		{
			isError = isErr;
		};

		// クエストリザルト要求
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec){ yield return null; }

		// end
		yield return !isError;
	}

	/// <summary>
	/// コンティニュー時
	/// </summary>
	/// <param name="postProc">通信後の処理</param>
	/// <param name="errProc">通信不許可処理</param>
	/// <returns>コルーチン</returns>
	IEnumerator OnContinue( Action postProc, Action errProc )
	{
		IEnumerator item = NetQuestBattleContinue();

		// During the request, input is locked and the connecting icon is moved off centre; both
		// are restored once the request coroutine ends.
		NetworkManager.ConnectingIconCenter = false;
		LockInputManager.SharedInstance.IsLock = true;
		yield return StartCoroutine( item );
		LockInputManager.SharedInstance.IsLock = false;
		NetworkManager.ConnectingIconCenter = true;

		// Current holds the final bool yielded by NetQuestBattleContinue: false calls errProc and
		// true calls postProc.
		bool bFinish = (bool)item.Current;
		if(bFinish == false)
		{
			if(errProc != null)errProc();
		}
		else
		{
			if(postProc != null)postProc();
		}
	}

	/// <summary>
	/// コンティニュー時のアイテム必要数取得
	/// </summary>
	/// <returns>必要なアイテム数</returns>
	ItemData GetItemNumNeedContinue()
	{
		// The request object is built only to get its API name for the master lookup. The method
		// returns null when no item is configured for that action.
		ReqQuestBattleContinue api = new ReqQuestBattleContinue();
		MstAction.List act = MasterDataManager.Master.ACTION.GetActionInfo(api.ApiName());

		if(act.ITEM.Length > 0)
		{
			return new ItemData(act.ITEM[0].CN, act.ITEM[0].COUNT);
		}

		return null;
	}

	#region Coop

	/// <summary>
	/// 協力プレイ終了
	/// </summary>
	IEnumerator NetEndCoopBattle()
	{
		bool isError = false;

		//------------------------------
		// データリクエスト
		//------------------------------
		int areaNo = PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo;
		
		// Only the battle-area leader reaches this request from OnFinishCoopBattle, and it reports
		// results for every player in the same area.
		ReqTacticsBattleFinish api = new ReqTacticsBattleFinish();
		
		api.TACTICS_ID = GameStateManager.TacticsId;
		api.LOCATION_NO = CoopPlayManager.BattleNo;

		var useList = new List<BRARIVEL.Net.Classes.Tactics.ItemUse>();
		var contList = new List<BRARIVEL.Net.Classes.Tactics.Cont>();
		var breakList = new List<BRARIVEL.Net.Classes.Tactics.Broken>();
		// A null entry (a player who has withdrawn), a missing controller or a different battle
		// area excludes the player from every list in the request.
		foreach(var item in PhotonDataBase.GetInst().GetPhotonPlayerList())
		{
			// 撤退しているプレイヤーは除外
			if(item == null)	continue;
			
			//　NW_BattleControllerがないもしくはエリアNoが違う場合は除外
			NW_BattleController ctrl = item.GetComponent<NW_BattleController>();
			if(ctrl == null || ctrl.m_battleAreaNo != areaNo)	continue;
			
			PhotonPlayer player = item.photonView.owner;
			// The user ID comes from the player's Photon custom property and is parsed as an int,
			// so a missing or non-numeric value throws here.
			int userID = System.Int32.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
			
			// use
			BRARIVEL.Net.Classes.Tactics.ItemUse u = new BRARIVEL.Net.Classes.Tactics.ItemUse();

			u.USER_ID = userID;
			// Each player's used demons and weapons come from that player's own battle controller.
			u.DEMON = ctrl.GetItemUseMajin();
			u.WEAPON = ctrl.GetItemUseWeapon();
			useList.Add(u);

			// cont
			BRARIVEL.Net.Classes.Tactics.Cont cont = new BRARIVEL.Net.Classes.Tactics.Cont();
			cont.USER_ID = userID;
			// NO is always 1, and POINT is the controller's m_playerScore.
			cont.NO = 1;
			cont.POINT = ctrl.m_playerScore;
			contList.Add(cont);

			// break
			if(userID == BRARIVELNetwork.UserAccount.UserID)
			{
				BRARIVEL.Net.Classes.Tactics.Broken b = new BRARIVEL.Net.Classes.Tactics.Broken();

				b.USER_ID = userID;
				b.WEAPON = ctrl.GetBrokenWeapon();
				breakList.Add(b);
			}
		}

		api.USE = useList.ToArray();
		api.CONT = contList.ToArray();
		api.BROKEN = breakList.ToArray();
		// Drops come from this client's local lists, not from the other players' controllers.
		api.DROP  = GetDrop();

		api.OnFinishEvent += 
							   (isErr)=>
		{
			isError = isErr;
		};
		
		// クエストリザルト要求
		NetworkManager.ConnectBy( api );
		// Success also requires that multiplayer was not cancelled while the request was running.
		while(NetworkManager.IsExec){ yield return null; }
		
		// end
		yield return !isError && !NetworkManager.IsMultiplayCancel;
	}

	/// <summary>
	/// 協力プレイ終了
	/// </summary>
	IEnumerator NetResultCoopBattle()
	{
		bool isError = false;

		//------------------------------
		// データリクエスト
		//------------------------------		
		ReqTacticsBattleResult api = new ReqTacticsBattleResult();
		
		// Sent by players who are not the area leader, after the leader has finished; it
		// identifies the battle only by tactics ID and location.
		api.TACTICS_ID = GameStateManager.TacticsId;
		api.LOCATION_NO = CoopPlayManager.BattleNo;

		api.OnFinishEvent += 
						   (isErr)=>
		{
			isError = isErr;
		};
		
		// クエストリザルト要求
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec){ yield return null; }
		
		// end
		yield return !isError && !NetworkManager.IsMultiplayCancel;
	}

	/// <summary>
	/// バトル終了時
	/// </summary>
	IEnumerator OnFinishCoopBattle()
	{
		// Set back to true only after the leader's finish request or a non-leader's result request
		// has ended.
		m_NetBattleFinished = false;

		NW_BattleController btlCtrl = PhotonDataBase.GetInst().GetMyBattleController();
		// The leader skips this loop. Any other player waits until all players are ready at
		// eBattleFinish and the leader has signalled eResultReady, so the result request always
		// follows the leader's finish request.
		while(btlCtrl.m_isBattleAreaLeader == false)
		{
			// 全員終了待ちしていない場合
			if(IsAllPlayerReady(PhotonUserData.eReadyStep.eBattleFinish, "バトル終了待ち", true) == false)
				yield return null;
			// 全員終了待ちしている場合、リーダーも終了待ちしているか
			else if(IsLeaderFinished_ReqTacticsBattleFinish() == false)
				yield return null;
			else
				break;
		}

		// リーダーか
		if(btlCtrl.m_isBattleAreaLeader)
		{
			// 初撃ポイントまだ
			if(PhotonDataBase.GetInst().FirstConquerSpot < 0)
			{
				// 初撃ポイントセット
				PhotonDataBase.GetInst().GetMyPhotonView().RPC("SetFirstConquerSpot", 
				                                               PhotonTargets.All, 
				                                               btlCtrl.m_battleAreaNo);
			}

			// BattleAreaフラグをSpotClear状態に
			btlCtrl.photonView.RPC("SetIsSpotHaveBattle", PhotonTargets.All, btlCtrl.m_battleAreaNo, (int)GameDefine.KindOfSpotClearJudgement.WIN);

			// エリア占領
			CoopPlayManager.SetOccupy(btlCtrl.m_battleAreaNo);

			// 終了通信
			yield return StartCoroutine(NetEndCoopBattle());
			
			// リザルトに向けて
			PhotonDataBase.GetInst().GetMyPhotonView().RPC("PlayerReady", 
			                                               PhotonTargets.All, 
			                                               (int)PhotonUserData.eReadyStep.eResultReady);
		}
		else
		{
			// リザルト通信
			yield return StartCoroutine(NetResultCoopBattle());
		}

		m_NetBattleFinished = true;
	}

	/// <summary>
	/// Returns false when the leader's controller or its PhotonUserData is missing, which keeps the
	/// waiting loop running.
	/// </summary>
	bool IsLeaderFinished_ReqTacticsBattleFinish()
	{
		// リーダーのBattleControllerを確認
		NW_BattleController leaderCtrl = PhotonDataBase.GetInst().GetLeaderBattleController();
		if(leaderCtrl == null)
			return false;

		// 状態確認
		PhotonUserData userData = leaderCtrl.GetComponent<PhotonUserData>();
		if(userData == null)
			return false;

		// The leader reaches eResultReady through the PlayerReady RPC sent at the end of its
		// branch in OnFinishCoopBattle.
		return userData.Ready == (int)PhotonUserData.eReadyStep.eResultReady;
	}

	/// <summary>
	/// 戦闘終了
	/// </summary>
	IEnumerator NetCoopBattleGiveUp()
	{
		bool isError = false;
		
		//------------------------------
		// データリクエスト
		//------------------------------
		ReqQuestBattleGiveUp api = new ReqQuestBattleGiveUp();
		
		// The coop give-up reuses the quest give-up request. The section number is fixed at 1 and
		// the battle number is taken from CoopPlayManager.
		api.QUEST_CN = CoopPlayManager.QuestCN;
		api.SECTION_NO = 1;
		api.BATTLE_NO = CoopPlayManager.BattleNo;
		api.USE = GetUse();
		api.BROKEN = GetBroken();

		api.OnFinishEvent += 
							   (isErr)=>
		{
			isError = isErr;
		};
		
		// クエストリザルト要求
		NetworkManager.ConnectBy( api );
		while(NetworkManager.IsExec){ yield return null; }
		
		// end
		yield return !isError;
	}

	/// <summary>
	/// The scene changes after the give-up request whatever its result.
	/// </summary>
	IEnumerator OnGameOverCoopBattle()
	{
		// ゲームオーバー通信
		yield return StartCoroutine(NetCoopBattleGiveUp());

		// シーン変更
		SceneChangeCoopMap();
	}

	IEnumerator NetEndPvPBattle()
	{
		bool isError = false;

		//------------------------------
		// データリクエスト
		//------------------------------
		ReqPvpBattleFinish api = new ReqPvpBattleFinish();

		// The array has two slots, and each slot is indexed by position in
		// PhotonNetwork.playerList. A null player leaves its slot null.
		api.USER = new UserResult[2];
		for (int loop = 0; loop < PhotonNetwork.playerList.Length; loop++)
		{
			PhotonPlayer player = PhotonNetwork.playerList[loop];
			if(player == null) continue;

			api.USER[loop] = new UserResult();
			api.USER[loop].ID = System.Int32.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
			
			if(BRARIVELNetwork.UserAccount.UserID == api.USER[loop].ID)
			{
				// The reporting player is marked 1 (win) and the other 0. For example, if the
				// local ID is 10 and the list holds [10, 20], WOL is [1, 0].
				api.USER[loop].WOL = 1;
			}
			else
			{
				api.USER[loop].WOL = 0;
			}
		}				
		api.OnFinishEvent += 
						   (isErr)=>
		{
			isError = isErr;
		};

		// The result is known only through the callback above, because Connect yields nothing of
		// its own.
		yield return StartCoroutine(Connect(api));
		if(isError)
		{
			yield return isError;
			yield break;
		}
		
		// end
		yield return !isError;
	}

	/// <summary>
	/// バトル終了時
	/// </summary>
	IEnumerator OnFinishPvPBattle()
	{
		m_NetBattleFinished = false;
		// The connecting icon is moved off centre only for the length of the request.
		NetworkManager.ConnectingIconCenter = false;
		yield return StartCoroutine( NetEndPvPBattle() );
		NetworkManager.ConnectingIconCenter = true;
		m_NetBattleFinished = true;
	}

	IEnumerator NetGiveUpPvPBattle()
	{
		bool isError = false;

		//------------------------------
		// データリクエスト
		//------------------------------
		ReqPvpBattleFinish api = new ReqPvpBattleFinish();
		
		api.USER = new UserResult[2];
		// The same layout as the finish request, with the outcome reversed: the local player is 0
		// and the opponent 1.
		for (int count = 0; count < PhotonNetwork.playerList.Length; count++) 
		{
			PhotonPlayer player = PhotonNetwork.playerList[count];
			if(player == null) continue;
			
			api.USER[count] = new UserResult();
			api.USER[count].ID = System.Int32.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
			
			// 自分か
			if(BRARIVELNetwork.UserAccount.UserID == api.USER[count].ID)
			{
				// 敗北の場合
				api.USER[count].WOL = 0;
			}
			else
			{
				// 相手の勝利の場合
				api.USER[count].WOL = 1;
			}
		}	

		api.OnFinishEvent += 
							(isErr)=>
		{
			isError = isErr;
		};
		
		yield return StartCoroutine(Connect(api));
		if(isError)
		{
			yield return isError;
			yield break;
		}
		
		// end
		yield return !isError;
	}

	public IEnumerator BattleFinishDisconnectedOnPvP(Action callback)
	{
		bool bError = false;

		ReqPvpBattleFinish api = new ReqPvpBattleFinish();

		api.USER = new UserResult[2];
		// The stored PvP user IDs are used instead of the live Photon player list. For example,
		// with IDs [10, 20] and a local ID of 10, WOL becomes [1, 2], where 2 marks the opponent's
		// forfeit.
		for (int count = 0; count < GameStateManager.PvPUserIds.Length; count++)
		{
			api.USER[count] = new UserResult();
			api.USER[count].ID = GameStateManager.PvPUserIds[count];

			// 自分か
			if(BRARIVELNetwork.UserAccount.UserID == api.USER[count].ID)
			{
				// 自分の勝利の場合
				api.USER[count].WOL = 1;
			}
			else
			{
				// 相手の不戦敗の場合
				api.USER[count].WOL = 2;
			}
		}

		api.OnFinishEvent += 
			(err)=>
		{
			bError = err;
		};

		// The callback runs only after a successful request.
		yield return StartCoroutine(Connect(api));
		if(bError){ yield break; }	// これはERR演出入るから先に抜けたい。

		// end
		if(callback != null)callback();
		yield break;
	}

	/// <summary>
	/// ゲームオーバー時
	/// </summary>
	IEnumerator OnGameOverPvP()
	{
		// Mirrors OnFinishPvPBattle but sends the give-up outcome.
		m_NetBattleFinished = false;
		NetworkManager.ConnectingIconCenter = false;
		yield return StartCoroutine( NetGiveUpPvPBattle() );
		NetworkManager.ConnectingIconCenter = true;
		m_NetBattleFinished = true;
	}

	#endregion

	#region スペシャルミッション・マップ処理

	/// <summary>
	/// スペシャルミッション終了待機
	/// </summary>
	IEnumerator OnFinishBattleSpecialMisison(bool bWin)
	{
		// bWin picks the request: the finish request includes drops, while the give-up request
		// omits them. Both include defeats.
		bool bError = false;

		m_NetBattleFinished = false;

		ReqBase api = bWin ? GetReqIndepBattleFinish() : GetReqIndepBattleGiveup();

		api.OnFinishEvent += 
			(error)=>
		{
			bError = error;
		};

		// On success, the achievement data is taken from the cached latest response, so it must be
		// read before any other request replaces that cache.
		yield return StartCoroutine(Connect(api));

		if(bError == false)
		{
			// 終了通信にアチーブメントが入っているのでマネージャに渡す
			Manager.IndepAchieve = NetworkManager.RecentResponseCache.INDEP_ACHIEVE;
		}

		// Set to true even after an error; the error is reported only through the final yielded
		// value.
		m_NetBattleFinished = true;

		yield return !bError;
	}

	/// <summary>
	/// SpecialMissionBattleFinish
	/// </summary>
	ReqBase GetReqIndepBattleFinish()
	{
		// DEFEAT lists the enemy CNs recorded by SetKilledObject, which records only during
		// special missions.
		return new ReqIndepBattleFinish()
		{
			QUEST_CN = Manager.Quest.CN,
			LOCATION_NO = Manager.CurrentLocationNo,
			USE = GetUse(),
			DROP = GetDrop(),
			BROKEN = GetBroken(),
			DEFEAT = GetDefeat()
		};
	}

	/// <summary>
	/// SpecialMissionBattleGiveup
	/// </summary>
	ReqBase GetReqIndepBattleGiveup()
	{
		return new ReqIndepBattleGiveUp()
		{
			QUEST_CN = Manager.Quest.CN,
			LOCATION_NO = Manager.CurrentLocationNo,
			USE = GetUse(),
			BROKEN = GetBroken(),
			DEFEAT = GetDefeat()
		};
	}

	#endregion

#region 戦闘終了時に渡すAPI用共通クラス生成

	/// <summary>
	/// ToArray copies each list, so uses added after the request is built are not included in that
	/// request.
	/// </summary>
	ItemUse GetUse()
	{
		return new ItemUse()
		{
			DEMON = m_ItemUseDemonList.ToArray(),
			WEAPON = m_ItemUseWeaponList.ToArray()
		};

	}

	/// <summary>
	/// Only weapons are reported as broken.
	/// </summary>
	Broken GetBroken()
	{
		return new Broken()
		{
			WEAPON = m_BrokenUseWeaponList.ToArray()
		};

	}
	
	/// <summary>
	/// Both arrays are filled only while a special mission is running, through SetKilledObject.
	/// </summary>
	Defeat GetDefeat()
	{
		return new Defeat()
		{
			DEMON  = m_KilledEnemyDemonList.ToArray(),
			WEAPON = m_KilledEnemyWeaponList.ToArray()
		};
	}

	/// <summary>
	/// Built from this client's local drop lists for quest, coop and special-mission finish
	/// requests.
	/// </summary>
	DropInfo GetDrop()
	{
		return new DropInfo()
		{
			DEMON  = m_DropDemonList.ToArray(),
			WEAPON = m_DropWeaponList.ToArray()
		};
	}

#endregion

	



	/// <summary>
	/// 通信用のコルーチンのラッパ
	/// </summary>
	/// <param name="api">リクエストのクラス</param>
	/// <returns>先に抜けない通信を行うコルーチン</returns>
	IEnumerator Connect(ReqBase api)
	{
		// The callers attach OnFinishEvent before calling this method, because it returns no
		// result and only waits until the request is no longer running.
		NetworkManager.ConnectBy(api);	
		while(NetworkManager.IsExec){ yield return null; }
	}

	/// <summary>
	/// 戦闘終了まわりのチェック
	/// </summary>
	void CheckPvPEnd()
	{
		// The win check comes first, so if the win condition and the local defeat hold in the same
		// check, a win is reported.
		if(GameStateManager.IsPvP && !m_isReqPvPEnd)// PvPかつ終了通信がまだ
		{
			// A win is reported through OnFinishPvPBattle.
			if(WinConditions())
			{
				NetworkRequestPvPEnd(true);
			}
			else if(m_playerSummoner.IsDefeated() || m_playerCtrl.GetAliveMajinNum() <= 0)// 自分が死んだら終了
			{
				// A loss is reported when the summoner is defeated or no majin is left alive.
				NetworkRequestPvPEnd(false);
			}
		}
	}

	/// <summary>
	/// PvPのバトル終了通信を呼ぶ
	/// </summary>
	/// <param name="isWin">自分が勝ったかどうか</param>
	void NetworkRequestPvPEnd(bool isWin)
	{
		// The same guard is repeated here so that a direct call also sends at most one end request
		// per battle.
		if(GameStateManager.IsPvP && !m_isReqPvPEnd)
		{
			if(isWin)
			{
				StartCoroutine(OnFinishPvPBattle());
			}
			else
			{
				StartCoroutine(OnGameOverPvP());
			}
			// Set right after the coroutine starts, so later checks do not start a second request.
			m_isReqPvPEnd = true;
		}
	}

	public void SetKilledObject(BattleObjBase obj)
	{
		// Records only during special missions and only for enemy objects. The same CN can be
		// recorded more than once.
		if(!GameStateManager.IsSpecialMission) return;
		if(obj.Summoner != Battle.ESummonerType.eEnemy) return;

		// マジン
		if(obj is BattleMajin)
		{
			BattleMajin major = (BattleMajin)obj;
			// Stores the majin's CN from its temporary demon data.
			m_KilledEnemyDemonList.Add(major.MajinData.TempDemonData.CN);
		}

		// 魔法陣
		if(obj is BattleWeapons)
		{
			BattleWeapons weapon = (BattleWeapons)obj;
			// Stores the weapon's CN.
			m_KilledEnemyWeaponList.Add(weapon.PlayerWeaponsData.BRARIVELWeaponData.CN);
		}
	}

	/// <summary>
	/// 敵側の補給フェーズ処理
	/// </summary>
	void OnEnemySupplyPhase()
	{
		// Called with m_subStep as the current step: eCheck goes to eNotice, then eWaitEnd, then
		// eEnd, or from eCheck straight to eEnd when no supply applies. eEnd hands control to the
		// enemy field-gun phase.
		switch( (EEnemySupplyStep)m_subStep )
		{
		case EEnemySupplyStep.eCheck:
			// 補給できる条件が揃っているかを判定する
			bool supplyable = false;
			// Stops at the first living enemy majin whose HP is not above its base max HP. Coop
			// and special missions then replace supplyable with the base data result and fill
			// m_supplyHeal; other modes keep true and leave m_supplyHeal unchanged.
			foreach(var item in m_enemyMajins)
			{
				// 突き飛ばしたベースは除外
				if(item == null)			continue;
				if(item.IsDefeated())		continue;
				if(item.HP > item.BtlData.BaseData.MaxHP)continue;

				// 補給できそうだ！
				supplyable = true;

				// 取得する
				if(GameStateManager.IsCoopPlay){
					int areaNo = PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo;
					supplyable = CoopPlayManager.GetSupplyBaseData(areaNo, out m_supplyHeal);
				}else if(GameStateManager.IsSpecialMission){
					supplyable = Manager.GetSupplyBaseData(out m_supplyHeal);
				}
				break;
			}

			// サブステップを進める
			if(supplyable)
				m_subStep = (int)EEnemySupplyStep.eNotice;
			else
				m_subStep = (int)EEnemySupplyStep.eEnd;
			break;

		case EEnemySupplyStep.eNotice:
			// 表示
			m_uiMng.InformEnemySupply();

			// サブステップを進める
			m_subStep = (int)EEnemySupplyStep.eWaitEnd;
			break;

		// This step repeats until the UI notice ends, and only then is the heal applied.
		case EEnemySupplyStep.eWaitEnd:
			// 表示終了を待つ
			if(m_uiMng.IsEndInformEnemySupply())
			{
				// 補給する
				SetHealAllMajin(m_enemyMajins, m_supplyHeal);

				// サブステップを進める
				m_subStep = (int)EEnemySupplyStep.eEnd;
			}
			break;

		case EEnemySupplyStep.eEnd:
			SetMainStep( Battle.EMainStep.eEnemyFieldGun );
			break;
		}
	}

	/// <summary>
	/// 全マジンを指定量回復
	/// </summary>
	/// <param name="majinList">マジンリスト</param>
	/// <param name="heal">+される回復量（百分率で計算されて来る）</param>
	void SetHealAllMajin(LinkedList< BattleMajin > majinList, int heal)
	{
		// heal is a percentage of each living majin's max HP, and the result is truncated. For
		// example, a heal of 30 on a MaxHP of 999 gives 299.7, which becomes 299.
		float rate = (float)heal / 100f;

		// リストを総チェックする
		foreach(var item in majinList)
		{
			if(item.IsDefeated())	continue;

			float addHP = item.MajinData.MaxHP * rate;
			item.SetHeal((int)addHP);
		}
	}

	/// <summary>
	/// 敵側の砲台フェーズ処理
	/// </summary>
	void OnEnemyFieldGunPhase()
	{
		switch( (EEnemyFieldGunStep)m_subStep )
		{
		// The gun fires only when the base data enables it and m_pfMajins is not empty.
		case EEnemyFieldGunStep.eCheck:
			bool enemyFieldGun = false;
			if(GameStateManager.IsCoopPlay){
				int areaNo = PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo;
				enemyFieldGun = CoopPlayManager.GetFieldArtilleryBaseData(areaNo, out m_gunAming, out m_gunAttack, out m_gunElement);
			}else if(GameStateManager.IsSpecialMission){
				enemyFieldGun = Manager.GetFieldArtilleryBaseData(out m_gunAming, out m_gunAttack, out m_gunElement);
			}

			// サブステップを進める
			if(m_pfMajins.Count > 0 && enemyFieldGun)
				m_subStep = (int)EEnemyFieldGunStep.eNotice;
			else
				m_subStep = (int)EEnemyFieldGunStep.eEnd;
			break;

		case EEnemyFieldGunStep.eNotice:
			// 表示
			m_uiMng.InformEnemyFieldGun();

			// サブステップを進める
			m_subStep = (int)EEnemyFieldGunStep.eWaitEnd;
			break;

		case EEnemyFieldGunStep.eWaitEnd:
			// 表示終了を待つ
			if(m_uiMng.IsEndInformEnemyFieldGun())
			{
				// ダメージ作成
				int[] elem = new int[ 7 ];
				if( elem.Length > m_gunElement )
				{
					elem[ m_gunElement ] = 50;
				}

				foreach(var majin in m_playerMajins)
				{
					// 倒されている
					if(majin.IsDefeated())	continue;

					// Each living player majin rolls to hit using the gun's aim against the
					// majin's avoid. Damage is attack times the element bonus, truncated; for
					// example, 200 × 1.5 gives 300.
					if(Battle.IsHitAttack( m_gunAming, majin.GetAvoid() ))
					{
						// ダメージ
						float elementBonus = GameDefine.GetElementBonus(elem, majin.ElementsList);
						float damage = m_gunAttack * elementBonus;
						majin.SetDamage((int)damage, null, GameDefine.EHitState.eCoopEnemySupport);

						// Other clients receive the damage along with the target's grid row,
						// column and owner index.
						if(GameStateManager.IsCoopPlay){
							PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendDamageDemon", 
							                                               PhotonTargets.Others, 
							                                               (int)damage,
								                                           majin.NodePos.row,
								                                           majin.NodePos.column,
								                                           majin.PlayerIndex);
						}
					}
				}

				// The special-mission check comes first, so the Photon controller is looked up
				// only outside special missions. Player weapons are hit only by one client, with
				// no hit roll.
				if(GameStateManager.IsSpecialMission || PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader){
					foreach(var weapon in m_weapons)
					{
						// 自分以外の魔法陣は除外
						if(weapon.Summoner != Battle.ESummonerType.ePlayer)	continue;

						// 倒されている
						if(weapon.IsDefeated())							continue;

						// ダメージ
						float elementBonus = GameDefine.GetElementBonus(elem, weapon.ElementsList);
						float damage = m_gunAttack * elementBonus;
						weapon.SetDamage((int)damage, null, GameDefine.EHitState.eCoopEnemySupport);

						if(GameStateManager.IsCoopPlay){
							PhotonDataBase.GetInst().GetMyPhotonView().RPC("SendDamageWeapon", 
							                                               PhotonTargets.Others, 
							                                               (int)damage,
							                                               weapon.NodePos.row,
							                                               weapon.NodePos.column,
							                                               weapon.PlayerIndex);
						}
					}
				}

				// アップデート
				UpdateAllMajinsBuff();

				// サブステップを進める
				m_subStep = (int)EEnemyFieldGunStep.eCheckDefeat;
			}
			break;

		case EEnemyFieldGunStep.eCheckDefeat:
			// 倒されているかを調査する
			CheckDefeatObjList(m_playerMajins);
			// Both the local and the friend majin lists are checked, because the gun's damage is
			// also sent to other clients.
			CheckDefeatObjList(m_friendMajins);

			// サブステップを進める
			m_subStep = (int)EEnemyFieldGunStep.eEnd;
			break;

		case EEnemyFieldGunStep.eEnd:
			// The enemy turn continues with the summon step.
			SetMainStep( Battle.EMainStep.eSummon );
			break;
		}
	}

	/// <summary>
	/// 攻撃スコア増加
	/// </summary>
	/// <param name="score">スコア</param>
	public void AddAttackScore(int score)
	{
		// Slot 0 holds the attack score, and the local battle controller is updated as well, so
		// this needs a Photon battle controller even outside coop.
		m_playerContScore[ 0 ] += score;
		PhotonDataBase.GetInst().GetMyBattleController().AddAttackScore(score);
	}
	
	/// <summary>
	/// 防御スコア増加
	/// </summary>
	/// <param name="score">スコア</param>
	public void AddDefenceScore(int score)
	{
		// Slot 1 holds the defence score, with the same forwarding to the local battle controller.
		m_playerContScore[ 1 ] += score;
		PhotonDataBase.GetInst().GetMyBattleController().AddDefenceScore(score);
	}
}
