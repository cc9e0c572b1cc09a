/*
 * Shows movement and attack ranges, forecast arrows and pursuit effects on the battle grid, moves
 * a majin automatically along a node path, and refills ether (cost). DecisionTargetAutoMove picks
 * a goal, builds m_listMoveNodes and points m_srcNode at its head. AutoMoveNodeSet builds the same
 * list from received column and row arrays. AutoMoving is then called once per frame to slide the
 * majin from m_srcNode to the next node, until no next node remains. The forecast and chase
 * methods add arrows to m_listArrows and effects to m_listPursuitEffObj, and CloseForecast and
 * CloseChase destroy them. m_nodesForecast keeps a node from being forecast twice until
 * CloseForecast clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BuffKind = BuffData.eCCKind;
using ENodeState = Battle.ENodeState;
using ESummonerType = Battle.ESummonerType;
using SummonerType = Battle.ESummonerType;


public partial class BattleMain : MonoBehaviour
{
	/*! 移動可能なノードリストを取得
	@param	majin	対象majin
	@param	basePos	基準ノード座標
	@param	moveNodeNum 移動可能ノードの最大数
	@param	moveNodeLinkedList　対象のリストポインタ
	@retval	取得数
	*/
	private int _GetMovableGrids( BattleMajin majin, SNodePos basePos, int moveNodeNum, LinkedList<BattleGridNode> moveNodeLinkedList )
	{
		// Counts only the nodes appended by this call. Nodes already in the list still take part
		// in the duplicate and neighbour checks.
		int resultCount = 0;
		// Offsets are tried in Move.cMoveNodes order. A node can join only if one of its
		// neighbours is already in the list, so nothing is ever added when the list starts empty.
		for( int i=0; i<moveNodeNum; ++i )
		{
			SNodePos chkPos = basePos + Move.cMoveNodes[i];	// !< 確認するノードの座標
			bool newRegFlag = true;		// !< リスト新規登録フラグ

			BattleGridNode chkNode = m_gridMng.GetGridNode( chkPos );
			// Positions off the grid return null and are skipped.
			if( chkNode == null )	{ continue; }

			// 移動先に武器がある場合
			if( (chkNode.Weapons != null) && (chkNode.Weapons.IsThroughEnbale(majin.MajinType, majin.Summoner) == false) )
			{
				// A weapon that IsThroughEnbale rejects for this majin's type and summoner blocks
				// the node.
				continue;
			}
			if( (chkNode.Majin != null) && (IsTargetSummonerType(chkNode.Majin.Summoner, majin.Summoner)))
			{
				// A node is skipped when IsTargetSummonerType holds between its occupant and the
				// moving majin.
				continue;
			}

			// 存在確認
			LinkedListNode<BattleGridNode> ptr = moveNodeLinkedList.Last;
			// Scans from the tail toward the head and matches on NodePos.Num, so ptr stays
			// non-null only when the node is a duplicate.
			while (ptr != null)
			{
				if (ptr.Value.NodePos.Num == chkNode.NodePos.Num)
				{
					newRegFlag = false;
					break;
				}
				
				ptr = ptr.Previous;
			}

			// 接続してる場所に既存のノードが無いか
			if ( ptr == null )
			{
				// Reached only for nodes not yet in the list. Each NeighborNodes entry is searched
				// backwards from the tail.
				ptr = moveNodeLinkedList.Last;
				bool neighborFlag = false;
				foreach( BattleGridNode neighborNode in chkNode.NeighborNodes )
				{
					if ( null == neighborNode )	{ continue; }	// 存在が確認できないので次の座標へ

					LinkedListNode<BattleGridNode> ptr2 = ptr;
					while ( ptr2 != null )
					{
						if ( ptr2.Value.NodePos.Num == neighborNode.NodePos.Num )
						{
							neighborFlag = true;
							// Later neighbours are searched only from this match back toward the
							// head. The result does not change, because neighborFlag is already
							// true.
							ptr = ptr2;
							break;
						}
						ptr2 = ptr2.Previous;
					}
				}
				// A new node is kept only when it touches a node already listed, so the range
				// grows as one connected region.
				newRegFlag = neighborFlag;
			}

			// 登録フラグONの場合、リストに登録
			if ( true == newRegFlag )
			{
				// Appended at the tail, so nodes from later offsets can connect to it.
				moveNodeLinkedList.AddLast(chkNode);
				resultCount++;
			}
		}
		return resultCount;
	}

	/*! ノードの後片付け
	基準現在地と指定位置からノードの後片付けをする
	@param majin　対象のマジン
	@param basePos　現在地
	@param hideBase　表示範囲の基準値を指定
	@param isDelay　ディレイするかどうか
	*/
	void HideMoveRange(BattleMajin majin, SNodePos basePos, SNodePos hideBase, bool isDelay = false)
	{
		// -1 is passed to SetNodeState when isDelay is false.
		float delayFrame = -1.0f;
		SNodePos sa = new SNodePos();

		// 削除ノード数
		int moveNode = Move.GetMoveNodesAccessNum(GetMajinMoveRange(majin));

		// 最も距離が離れた移動可能ノードを調べる
		int maxCount = 0;
		// Finds the largest Count of any offset, measured relative to hideBase.
		for (int i = 0; i < moveNode; i++)
		{
			sa = basePos + Move.cMoveNodes[i];
			sa -= hideBase;
			if (sa.Count > maxCount) { maxCount = sa.Count; }
		}
		// Example: if the largest Count is 3, maxCount becomes 2.
		maxCount -= 1;

		for (int i = 0; i < moveNode; i++)
		{
			SNodePos dispNode = basePos + Move.cMoveNodes[i];

			if (isDelay)
			{
				// Delay is (maxCount - (Length - 1)) * cIsDelayParam. With maxCount 2, a node with
				// Length 1 waits 2 * cIsDelayParam and a node with Length 3 waits 0.
				sa = dispNode - hideBase;
				delayFrame = sa.Length - 1.0f;
				delayFrame = maxCount - delayFrame;
				delayFrame *= cIsDelayParam;
			}
			
			// Every offset position is reset to eIdle with its own delay.
			m_gridMng.SetNodeState(ENodeState.eIdle, dispNode, delayFrame);
		}
	}

	/*! 攻撃範囲の表示
	@param atkData　攻撃データ
	@param basePos　現在地
	@param dir　攻撃方向
	@param isDelay　ディレイするかどうか
	*/
	void DispAttackRange(Attack atkData, SNodePos basePos, Battle.EDirection dir, bool isDelay = false)
	{
		float delayFrame = -1.0f;
		foreach (SNodePos range in atkData.Range)
		{
			if (isDelay)
			{
				// Delay grows with distance. Length 1 gives 0 and Length 3 gives 2 *
				// cIsDelayParam, so the range appears from the centre outward.
				delayFrame = range.Length - 1.0f;
				delayFrame *= cIsDelayParam;
			}
			
			// Each range offset is rotated by dir around basePos before its node is marked.
			m_gridMng.SetNodeState(ENodeState.eAttack, Battle.GetDirectionNode(basePos, range, dir), delayFrame);
		}
	}
	/*! 攻撃範囲の点滅処理
	@param atkData　攻撃データ
	@param basePos　現在地
	@param dir　攻撃方向
	@param state  ステータス種別、攻撃範囲なら　eFlashing_attack、思考を邪魔範囲ならeFlashing_pursuit
	*/
	void FlashingAttackRange(Attack atkData, SNodePos basePos, Battle.EDirection dir, ENodeState state = ENodeState.eFlashing_attack )
	{
		foreach (SNodePos range in atkData.Range)
		{
			// No delay is used here. Each rotated range node is set to flash with the given state.
			m_gridMng.SetNodeFlashing(state, Battle.GetDirectionNode(basePos, range, dir));
		}
	}

	/*! 予測の表示
	@param target　対象ノード
	@param atkPos　攻撃位置
	@param atkMajin　予測するマジン
	@param chaseList 追跡管理リストのポインタ
	@param delayCount ディレイの秒数のカウント
	 @param startDelay 矢印を出すまでにかかる秒数
	@return	黄色い矢印が表示される場合、trueを返却する
	*/
	private bool DispForecast(BattleGridNode target, BattleMajin atkMajin, SNodePos atkPos, LinkedListNode<BattleMajin> chaseList, int delayCount=0, int startDelay = 0)
	{
		bool flag = true;
		bool arrowflag = false;

		// A target already in m_nodesForecast makes the method return false at once, so each node
		// draws arrows at most once until CloseForecast clears the list.
		for (int i = 0; i < m_nodesForecast.Count; i++)	{ if (m_nodesForecast[i] == target) { flag = false; break; } }
		if (flag == false)	{ return false; }

		// Recorded before the null check, so a null target also blocks later null targets.
		m_nodesForecast.Add(target);
		GameObject prf = null;
		if (target != null)
		{
			SNodePos sa;

			// 武器の予測
			BattleWeapons wpn = target.Weapons;
			// The weapon must pass IsTargetSummonerType, be undefeated, be an attack weapon and
			// not be hidden. The arrow then runs from the attacker toward the weapon.
			if ( wpn != null && IsTargetSummonerType(wpn.Summoner, atkMajin.Summoner) && (wpn.IsDefeated() == false) && (wpn.IsAttackWeapon() == true) && wpn.IsHide == false)
			{
				arrowflag = true;
				sa = wpn.NodePos - atkPos;
				prf = CreateEfcArrow( atkMajin.gameObject, sa, false, atkMajin.Summoner, delayCount, startDelay);
				m_listArrows.Add(prf);
			}

			// マジンの予測
			BattleMajin majin = target.Majin;
			if (majin != null && IsTargetSummonerType(majin.Summoner, atkMajin.Summoner) && majin.IsDefeated() == false)
			{
				arrowflag = true;
				// When IsDamageByMajin(majin, atkMajin) holds, a counter arrow is also drawn from
				// the target majin back toward atkPos.
				if(IsDamageByMajin(majin, atkMajin) )
				{
					sa = atkPos - majin.NodePos;
					prf = CreateEfcArrow(majin.gameObject, sa, false, majin.Summoner, delayCount, startDelay);
					m_listArrows.Add(prf);
				}
				
				// The arrow from the attacker to the target majin is always added once the target
				// qualifies.
				sa = majin.NodePos - atkPos;
				prf = CreateEfcArrow(atkMajin.gameObject, sa, false, atkMajin.Summoner, delayCount, startDelay);
				m_listArrows.Add(prf);
			}

		}

		// True when either the weapon case or the majin case matched.
		return arrowflag;
	}
	/*!　攻撃対象の追跡を表示 近接攻撃用
	@param target　対象ノード
	@param atkMajin　攻撃Majin自身
	@param chaseList　追跡判定をとるマジンリスト
	*/
	private void DispChase( BattleGridNode target, BattleMajin atkMajin, LinkedListNode<BattleMajin> chaseList)
	{
		if (target != null)
		{
			BattleMajin majin = target.Majin;
			// 攻撃対象がマジンの場合
			if (majin != null && IsTargetSummonerType(majin.Summoner,atkMajin.Summoner) && majin.IsDefeated() == false)
			{
				// 自分の範囲内に攻撃対象がいた場合には終了
				if (IsDamageByMajin(majin, atkMajin))
				{
					// No pursuit effects are shown when IsDamageByMajin(majin, atkMajin) holds.
					return;
				}

				// リスト分追跡対象かを確認する。
				while (chaseList != null)
				{
					// Walks the rest of chaseList from the given node onward, skipping the
					// attacker itself and defeated majins.
					if (atkMajin != chaseList.Value && chaseList.Value.IsDefeated() == false)
					{
						// 残ったマジンが攻撃対象におり、その攻撃対象が残ったマジンの範囲外にいる場合。
						if (IsDamageByMajin(chaseList.Value, majin) &&
							!IsDamageByMajin(majin, chaseList.Value))
						{
							GameObject prf = null;
							// プレイヤースライム出力の場合は、ピンク色のエフェクトを出します
							if (chaseList.Value.Summoner == SummonerType.ePlayer)
							{
								// Player-side chasers get m_prfPursuitEffectPlayer and every other
								// side gets m_prfPursuitEffect.
								prf = m_prfPursuitEffectPlayer;
							}
							else
							{
								// 自分を追尾しています。エフェクト準備

								prf = m_prfPursuitEffect;
							}

							// 生成　発動付随：発動対象/青色エフェクトに乗せる
							GameObject wk = Instantiate(prf) as GameObject;
							// Parented to the chaser so it follows it. It is stored in
							// m_listPursuitEffObj so that CloseForecast or CloseChase destroys it.
							wk.transform.parent = chaseList.Value.gameObject.transform;
							wk.transform.position = chaseList.Value.gameObject.transform.position;
							wk.transform.localScale = Vector3.one;

							m_listPursuitEffObj.Add(wk);
						}
					}
					chaseList = chaseList.Next;
				}
			}
		}
	}
	/*!　攻撃対象の追跡を表示 遠距離攻撃用
	@param target　対象ノード
	@param atkMajin　攻撃Majin自身の情報
	@param nodePos　攻撃者の座標確認用
	@param chaseList　追跡判定をとるマジンリスト
	*/
	private void DispChase(BattleGridNode target, BattleMajin atkMajin, SNodePos nodePos, LinkedListNode<BattleMajin> chaseList )
	{
		if( (target != null) )
		{
			// The node at nodePos is passed as the fourth argument of IsDamageByMajin, unlike the
			// melee overload.
			BattleGridNode atkNode = m_gridMng.GetGridNode(nodePos);
			BattleMajin majin = target.Majin;
			// 攻撃対象がマジンの場合
			if (majin != null && IsTargetSummonerType(majin.Summoner, atkMajin.Summoner) && majin.IsDefeated() == false)
			{
				// 自分の範囲内に攻撃対象がいた場合には終了
				if (IsDamageByMajin(majin, atkMajin, null, atkNode))
				{
					return;
				}

				// リスト分追跡対象かを確認する。
				int chaseMajin = 0;
				// Same scan as the melee overload, but it also counts how many majins chase the
				// target.
				while (chaseList != null)
				{
					if (atkMajin != chaseList.Value && chaseList.Value.IsDefeated() == false)
					{
						// 残ったマジンが攻撃対象におり、その攻撃対象が残ったマジンの範囲外にいる場合。
						if (IsDamageByMajin(chaseList.Value, majin) && 
							!IsDamageByMajin(majin, chaseList.Value))
						{
							GameObject prf = null;
							// プレイヤースライム出力の場合は、ピンク色のエフェクトを出します
							if (chaseList.Value.Summoner == SummonerType.ePlayer )
							{
								prf = m_prfPursuitEffectPlayer;
							}
							else
							{
								// 自分を追尾しています。エフェクト準備

								prf = m_prfPursuitEffect;
							}

							// 生成　発動付随：発動対象/青色エフェクトに乗せる
							GameObject wk = Instantiate(prf) as GameObject;
							wk.transform.parent = chaseList.Value.gameObject.transform;
							wk.transform.position = chaseList.Value.gameObject.transform.position;
							wk.transform.localScale = Vector3.one;

							m_listPursuitEffObj.Add(wk);
							
							// 追跡が行われた場合
							chaseMajin++;
						}
					}
					chaseList = chaseList.Next;
				}

				// 追跡しているマジン数を設定
				majin.ChaseTargetEnable(true,chaseMajin);
			}
		}
	}

	/*! チーム内スキルの判定起動の表示
	@param nodePos　状態異常表示を出す基点
	@param atkMajin　状態異常を発射するマジン
	*/	
	private void DispTeamSkill(SNodePos nodePos, BattleMajin atkMajin)
	{
		// Each skill's attack range is rotated by atkMajin.Direction around nodePos.
		if (atkMajin.m_skillList.Count > 0)
		{
			foreach (var temp in atkMajin.m_skillList)
			{
				// Skills without attack data are ignored.
				if (temp == null || temp.m_attackdata == null) { continue; }
				foreach (var sRange in temp.m_attackdata.Range)
				{
					BattleGridNode target = m_gridMng.GetGridNode(Battle.GetDirectionNode(nodePos, sRange, atkMajin.Direction));

					// Range cells off the grid are skipped.
					if (target == null) { continue;}

					// Only cells holding an object are checked. The effect appears only for
					// eDebuff skills with an eAction or eAttack trigger.
					if (target.GetOnObject() != null)
					{
						// 種類が一緒ならスキップ
						if (IsTargetSummonerType(target.GetOnObject().Summoner, atkMajin.Summoner)) { continue; }

						// 状態異常エフェクトを出させない場合
						// 現在の状態異常エフェクト処理がされてない
						// Trueの場合は、エフェクト表示
						if (temp.m_buffData.m_buffKind != BuffData.eBuffKind.eDebuff ) { continue; }

						// 行動か攻撃時の判定チェック
						if (temp.m_trigger == SkillBase.eTrigger.eAction || temp.m_trigger == SkillBase.eTrigger.eAttack)
						{
							// 発動可能状態かをチェックする
							if (temp.IsActivate(m_actMajin, target.GetOnObject()) == true)
							{
								// Activation is checked with m_actMajin as the first argument. The
								// effect goes into m_listPursuitEffObj, so CloseChase removes it
								// too.
								GameObject prf = Instantiate(m_prfTeamSkillEffect) as GameObject;
								prf.transform.parent = target.GetOnObject().gameObject.transform;
								prf.transform.position = target.GetOnObject().gameObject.transform.position;
								prf.transform.localScale = Vector3.one;

								m_listPursuitEffObj.Add(prf);
							}
						}
					}
				}
			}
		}
	}

	/*! 攻撃対象に対し武器の攻撃を表示
	@param atkMajin　攻撃されるマジン
	*/
	private void DispForecastWeaponsAttack(BattleMajin atkMajin)
	{
		GameObject prf = null;
		SNodePos sa;
		// Scans every weapon. Qualifying ones are undefeated, pass IsTargetSummonerType, are
		// attack weapons, are not hidden and pass IsDamageByMajin against atkMajin.
		foreach (BattleWeapons wpn in m_weapons)
		{
			if (wpn.IsDefeated() == false && IsTargetSummonerType(wpn.Summoner,atkMajin.Summoner) &&
				wpn.IsAttackWeapon() == true && wpn.IsHide == false && IsDamageByMajin(wpn, atkMajin))
			{
				sa = atkMajin.NodePos - wpn.NodePos;
				// The arrow runs from the weapon toward the majin, with true as the third
				// argument, unlike DispForecast.
				prf = CreateEfcArrow(wpn.gameObject, sa, true, wpn.Summoner);
				m_listArrows.Add(prf);
			}
		}
	}

	/*! 攻撃対象と攻撃位置を更新し、武器の攻撃を表示
	@param atkMajin　攻撃範囲を気にするマジン
	@param targetMajin　攻撃を受ける予定のマジン
	*/
	private void DispForecastWeaponsAttack(BattleMajin atkMajin, BattleObjBase targetMajin )
	{
		GameObject prf = null;
		SNodePos sa;
		// Same as the single-argument overload, but the hit test and arrow use targetMajin's
		// position.
		SNodePos nodePos = targetMajin.NodePos;
		foreach (BattleWeapons wpn in m_weapons)
		{
			if (wpn.IsDefeated() == false && IsTargetSummonerType(wpn.Summoner,atkMajin.Summoner) && 
				wpn.IsAttackWeapon() == true && wpn.IsHide == false && IsDamageByMajin(wpn, nodePos))
			{
				sa = nodePos - wpn.NodePos;
				prf = CreateEfcArrow(wpn.gameObject, sa, true, wpn.Summoner);
				m_listArrows.Add(prf);
			}
		}
	}
	/*! 攻撃範囲を常に見せるマジンに対して、武器の攻撃予測を表示
	@param atkMajin　攻撃範囲を気にするマジン
	@param targetPos　攻撃される対象の座標
	*/
	private void DispForecastWeaponsAttack(BattleMajin atkMajin, SNodePos  targetPos)
	{
		GameObject prf = null;
		SNodePos sa;
		// Same test again against an explicit grid position.
		SNodePos nodePos = targetPos;
		foreach (BattleWeapons wpn in m_weapons)
		{
			if (wpn.IsDefeated() == false && IsTargetSummonerType(wpn.Summoner,atkMajin.Summoner) && 
				wpn.IsAttackWeapon() == true && wpn.IsHide == false && IsDamageByMajin(wpn, nodePos))
			{
				sa = nodePos - wpn.NodePos;
				prf = CreateEfcArrow(wpn.gameObject, sa, true, wpn.Summoner);
				m_listArrows.Add(prf);
			}
		}
	}
	/*! 予測を閉じる
	*/
	private void CloseForecast()
	{
		// Clearing this list lets DispForecast draw on the same nodes again.
		m_nodesForecast.Clear();

		for (int i = 0; i < m_listArrows.Count; i++)
		{
			// Destroys every arrow, then every pursuit or team-skill effect, before emptying both
			// lists.
			Destroy(m_listArrows[i]);
		}

		for (int i = 0; i < m_listPursuitEffObj.Count; i++)
		{
			Destroy(m_listPursuitEffObj[i]);
		}

		m_listArrows.Clear();
		m_listPursuitEffObj.Clear();

	}

	/*! 追跡を閉じる
	*/
	private void CloseChase()
	{
		// Removes only the pursuit and team-skill effects. Arrows and m_nodesForecast are left
		// unchanged.
		for (int i = 0; i < m_listPursuitEffObj.Count; i++)
		{
			Destroy(m_listPursuitEffObj[i]);
		}

		m_listPursuitEffObj.Clear();

	}

	/*! 自動移動の移動範囲決定
	@param actMajin 移動させるマジン
	*/
	public void DecisionTargetAutoMove( BattleMajin actMajin )
	{
		// Resets every node, then shows the move range and flashing attack range at the majin's
		// current node.
		m_gridMng.SetAllNodeStateIdle();

		DispMoveRange(actMajin, actMajin.NodePos, false);
		FlashingAttackRange(actMajin.AttackData, actMajin.NodePos, actMajin.Direction);

		// 目標地点と向きの初期化
		BattleGridNode targetNode = null;
		// Placeholder until a goal is found.
		Battle.EDirection targetDir = Battle.EDirection.eLeft;

		// 近場に自分が攻撃可能な対象がいればその位置を、無ければ画面中央奥にを目標地点にする
		bool closeSearch = (actMajin.AIType == BattleMajin.EAIType.DEFENCE );
		if( closeSearch )
		{
			// PlayerかEnemyの相手側にあたるリストを確認する
			LinkedList<BattleMajin> sideList = (actMajin.Summoner == ESummonerType.eEnemy) ? m_pfMajins : m_enemyMajins;
			LinkedListNode<BattleMajin> sideNode = sideList.First;

			BattleObjBase targetObj = null;
			float toTargetOldSqrDist = 0.0f;
			float toTargetNewSqrDist = 0.0f;
			
			// 敵味方リストから生存している対象を、現在地から近い順に対象をリスト内で探し一度に格納する
			while (sideNode != null)
			{
				if ( sideNode.Value.IsDefeated() == false )
				{
					// Squared distances between localPositions avoid a square root. On a tie the
					// earlier entry is kept.
					toTargetNewSqrDist = Vector3.SqrMagnitude(sideNode.Value.gameObject.transform.localPosition - actMajin.gameObject.transform.localPosition);
					if ( targetObj == null || toTargetNewSqrDist < toTargetOldSqrDist )
					{
						targetObj = sideNode.Value;
						toTargetOldSqrDist = toTargetNewSqrDist; 
					}

				}
				sideNode = sideNode.Next;
			}

			// 相手側の武器の場合は、そちらに近づく
			foreach( BattleWeapons wn in m_weapons )
			{
				// Weapons compete against the nearest majin using the same running best distance,
				// so the closest object of either kind wins.
				if ( IsTargetSummonerType(wn.Summoner, actMajin.Summoner) && wn.IsDefeated() == false && wn.IsHide == false )
				{
					toTargetNewSqrDist = Vector3.SqrMagnitude(wn.gameObject.transform.localPosition - actMajin.gameObject.transform.localPosition);
					if ( targetObj == null || toTargetNewSqrDist < toTargetOldSqrDist )
					{
						targetObj = wn;
						toTargetOldSqrDist = toTargetNewSqrDist;
					}
				}
			}

			if ( targetObj != null )
			{
				BattleGridNode gridNode = null;

				// 攻撃可能箇所を調べる
				foreach ( SNodePos atkPos in actMajin.AttackData.Range)
				{
					// Candidate attack spots are the attacker's range offsets, rotated by the
					// target's direction around the target's node.
					gridNode = m_gridMng.GetGridNode(Battle.GetDirectionNode(targetObj.NodePos, atkPos, targetObj.Direction));
					if ( gridNode == null || !IsMoveTargetNode(gridNode, actMajin) )	{ continue; }
					
					// toTargetOldSqrDist still holds the target's distance here. The first valid
					// node is always taken because targetNode is null.
					toTargetNewSqrDist = Vector3.SqrMagnitude(gridNode.gameObject.transform.localPosition - actMajin.gameObject.transform.localPosition);
					if ( targetNode == null || toTargetNewSqrDist < toTargetOldSqrDist )
					{
						toTargetOldSqrDist = toTargetNewSqrDist; 
						targetNode = gridNode;
						// 対象物に対して真逆方向から攻撃するようにする
						targetDir = Battle.cReverseDir[(int)targetObj.Direction];
					}
				}
			}
		}
		
		// 混乱状態に入っているマジンは無作為な方向に移動する
		bool badState = actMajin.GetBadState(BuffKind.eConfuse);
		if (badState)
		{
			int maxStep = Move.GetMoveNodesAccessNum(GetMajinMoveRange(actMajin));
			// The float result is truncated to an index. For example, 5.7 selects
			// Move.cMoveNodes[5].
			int step = (int)UnityEngine.Random.Range(0.0f, maxStep);

			SNodePos to = actMajin.NodePos + Move.cMoveNodes[step];
			// An off-grid offset gives null, which falls through to the fallback below.
			targetNode = m_gridMng.GetGridNode(to);
		}

		// 攻撃対象候補がいなかったら、自陣中央後方へ行く
		if ( targetNode == null )
		{
			SNodePos resrv = actMajin.NodePos;
			// Fallback goal is the same row at the last column for enemies and column 0 otherwise,
			// facing eRight or eLeft.
			resrv.column = (actMajin.Summoner == SummonerType.eEnemy) ? Battle.cGridColumnNum - 1 : 0;
			targetNode = m_gridMng.GetGridNode( resrv );
			// 向きを設定
			targetDir = (actMajin.Summoner == SummonerType.eEnemy) ? Battle.EDirection.eRight : Battle.EDirection.eLeft;
		}

		m_listMoveNodes.Clear();
		// diff is the distance still to cover, and chkPos walks forward from the current node.
		SNodePos diff = targetNode.NodePos - actMajin.NodePos;
		SNodePos chkPos = actMajin.NodePos;

		int moveAbleNode= GetMajinMoveRange(actMajin); // !<移動可能スペース
		// Column steps come first only when the column gap is strictly larger. For example, diff
		// (column 3, row -1) starts on columns, and a tie starts on rows.
		bool moveFlag = (Mathf.Abs(diff.column) > Math.Abs(diff.row));
		BattleGridNode chkNode = null;

		// 目標地点を目指して移動スペース分ノードを記録する
		bool moveRetry = false;	// !< 移動のリトライをするかのフラグ
		// Stops when the move allowance runs out or the goal is reached.
		while (moveAbleNode > 0 && (diff.row != 0 || diff.column != 0))
		{
			if (moveFlag)
			{
				// Steps one column toward the goal and spends one unit of the allowance.
				int s = (diff.column < 0) ? -1 : 1;	// 進行方向に対する移動処理確認
				chkPos.column += s;
				diff.column -= s;

				moveAbleNode -= 1;	// 移動に使用スペース減算
				chkNode=m_gridMng.GetGridNode(chkPos);	// 確認したいノードの情報

				// 確認したいノードに移動できない場合
				if (IsMoveTargetNode(chkNode ,  actMajin) == false)
				{
					// 移動可能スペースを一つ前に戻す
					chkPos.column -= s;
					// A blocked step is undone and the walk switches to rows.
					diff.column += s;
					moveAbleNode += 1;	// 移動に使用スペース減算をもとに戻す

					// 移動行動に
					moveFlag = false;

					// リトライ条件
					if (m_listMoveNodes.Count > 0 || moveRetry == true) { break; }

					// Retargets to the fallback goal only once, and only when no node is recorded
					// yet. Otherwise the loop ends with the path found so far.
					moveRetry = true;	//!< リトライしたことを示す状態に変更しておく

					// 目標地点を自陣後方に変更する
					SNodePos resrv = actMajin.NodePos;
					resrv.column = (actMajin.Summoner == SummonerType.eEnemy) ? Battle.cGridColumnNum - 1 : 0;
					targetNode = m_gridMng.GetGridNode( resrv );
					// 向きを設定
					targetDir = (actMajin.Summoner == SummonerType.eEnemy) ? Battle.EDirection.eRight : Battle.EDirection.eLeft;

					// 進行予定のルート計算
					diff = targetNode.NodePos - actMajin.NodePos;
				
					// 移動方向を再計算する
					moveFlag = (Mathf.Abs(diff.column) > Math.Abs(diff.row));
				}
				else
				{
					// 垂直方向に移動を行う
					if ( diff.column == 0 )	{ moveFlag = false; }
				}
			}
			else
			{
				// Mirrors the column branch along rows. A blocked step switches back to columns.
				int s = (diff.row < 0) ? -1 : 1;	// 進行方向に対する移動処理確認
				chkPos.row += s;	// 移動先との距離を一時的に進める
				diff.row -= s;	// 移動する予定のスペースから減算

				moveAbleNode -= 1;	// 移動に使用スペース減算
				chkNode=m_gridMng.GetGridNode(chkPos);	// 確認したいノードの情報

				// 確認したいノードに移動できない場合
				if (IsMoveTargetNode(chkNode ,  actMajin) == false)	// 移動可能ノードはデータ取得が可能
				{
					// 移動可能スペースを一つ前に戻す
					chkPos.row -= s;
					diff.row += s;
					moveAbleNode += 1;	// 移動に使用スペース減算をもとに戻す
					
					// 移動行動に
					moveFlag = true;

					// リトライ条件
					if(m_listMoveNodes.Count > 0 || moveRetry == true){break;}

					// Same single retry toward the fallback goal as in the column branch.
					moveRetry = true;	//!< リトライしたことを示す状態に変更しておく
					
					// 目標地点を自陣後方に変更する
					SNodePos resrv = actMajin.NodePos;
					resrv.column = (actMajin.Summoner == SummonerType.eEnemy) ? Battle.cGridColumnNum - 1 : 0;
					targetNode = m_gridMng.GetGridNode( resrv );
					// 向きを設定
					targetDir = (actMajin.Summoner == SummonerType.eEnemy) ? Battle.EDirection.eRight : Battle.EDirection.eLeft;

					// 進行予定のルート計算
					diff = targetNode.NodePos - actMajin.NodePos;
				
					// 移動方向を再計算する
					moveFlag = (Mathf.Abs(diff.column) > Math.Abs(diff.row));
				}
				else
				{
					// 垂直方向に移動を行う
					if ( diff.row == 0 ) { moveFlag=true;}
				}
			}

			// Appends the node at chkPos after each pass of the loop.
			m_listMoveNodes.AddLast(m_gridMng.GetGridNode(chkPos));
		}

		// 移動スペースからはみ出た未接続箇所を削除する
		LinkedListNode<BattleGridNode> lastNode = m_listMoveNodes.Last;
		// Walks back from the tail, removing nodes IsMoveTargetNode rejects and stopping at the
		// first accepted one.
		while ( lastNode != null )
		{
			if ( IsMoveTargetNode( lastNode.Value, actMajin ) ) { break; }
			lastNode = lastNode.Previous;

			m_listMoveNodes.RemoveLast();
		}
		
		// 現在地を入れておく
		m_listMoveNodes.AddFirst(m_gridMng.GetGridNode(actMajin.NodePos));
		
		// 以降、移動開始スポットとして使用する
		m_srcNode = m_listMoveNodes.First;

		// 移動予定先が決定
		m_gridMng.RemoveObject(actMajin);
		// Set before movement starts. The majin was just removed from the grid, and AutoMoving
		// places it again at the end.
		actMajin.Direction = targetDir;

		// 敵の救援移動の時は、座標データを敵側に送る
		if ( GameStateManager.IsCoopPlay && PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader )
		{
			// In co-op only the battle-area leader sends the path, to all clients including
			// itself.
			LinkedListNode<BattleGridNode> pNode = m_listMoveNodes.First;
			List<SNodePos> nodeData = new List<SNodePos>();
			while ( pNode != null )
			{
				nodeData.Add(pNode.Value.NodePos);
				pNode = pNode.Next;
			}

			int[] col = new int[nodeData.Count];
			int[] row = new int[nodeData.Count];
			for ( int i = 0 ; i < nodeData.Count ; ++i )
			{
				// Each row goes into col and each column into row.
				col[i] = nodeData[i].row;
				row[i] = nodeData[i].column;	// カラムと行を反転して送ります
			}

			PhotonDataBase.GetInst().GetMyPhotonView().RPC("MoveEnemyMajin", PhotonTargets.All, col, row );
		}

		// 混乱状態に入っているマジンは、移動先設定を相手側に送る
		if ( GameStateManager.IsCoopPlay || GameStateManager.IsPvP )
		{
			// In co-op or PvP, a confused player majin's random path is sent to the other side.
			if ( actMajin.GetBadState(BuffKind.eConfuse) && actMajin.Summoner==SummonerType.ePlayer )
			{
				// 移動ノードデータ取得
				LinkedListNode<BattleGridNode> pNode = m_listMoveNodes.First;
				List<SNodePos> nodeData = new List<SNodePos>();
				while ( pNode != null )
				{
					nodeData.Add(pNode.Value.NodePos);
					pNode = pNode.Next;
				}

				// 協力プレイ時は、味方として送る
				if ( GameStateManager.IsCoopPlay )
				{
					int[] col = new int[nodeData.Count];
					int[] row = new int[nodeData.Count];
					for ( int i = 0 ; i < nodeData.Count ; ++i )
					{
						col[i] = nodeData[i].row;
						row[i] = nodeData[i].column;	// カラムと行を反転して送ります
					}

					// Co-op sends the path as an ally move to other clients only.
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("MoveMajin", PhotonTargets.Others, col, row );
				}

				// PVP時は、フィールドが反転している状態のために、
				// Playerの行動を、Enemyに送る
				if ( GameStateManager.IsPvP )
				{
					// 移動先ノードの列情報を逆に変換
					int[] col = new int[nodeData.Count];
					int[] row = new int[nodeData.Count];
					for ( int i = 0 ; i < nodeData.Count ; ++i )
					{
						col[i] = nodeData[i].row;
						// PvP mirrors the column, so column 0 becomes cGridColumnNum - 1, and
						// sends it as an enemy move.
						row[i] = Battle.cGridColumnNum - 1 - nodeData[i].column;	// カラムと行を反転して送ります
					}

					// 混乱状態はPlayer側が行動しているので、
					// 混乱状態を送るときは、最初にEnemyから送るようにする
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("MoveEnemyMajin", PhotonTargets.Others, col, row );
				}
			}
		}

	}


	public void AutoMoveNodeSet( int[] column, int[] row, int friendIndex)
	{
		// Empty, null or length-mismatched arrays are ignored.
		if ( column == null || row == null || column.Length == 0 || column.Length != row.Length ) { return; }
		for ( int i = 0; i < column.Length; i++ )
		{
			// Every position is checked before m_listMoveNodes is touched, so an off-grid entry
			// leaves the previous path in place.
			if ( m_gridMng.GetGridNode( new SNodePos(column[i], row[i]) ) == null ) { return; }
		}

		m_listMoveNodes.Clear();
		for (int i = 0; i < column.Length; i++)
		{
			// The first entry becomes the start node and the last entry becomes the destination.
			m_listMoveNodes.AddLast( m_gridMng.GetGridNode( new SNodePos(column[i], row[i])) );
		}
		
		// 以降、移動開始スポットとして使用する
		m_srcNode = m_listMoveNodes.First;
		
		// A friendIndex in range picks that friend slot on the start node. Otherwise, or when that
		// slot is empty, the node's Majin is used.
		BattleMajin majin = ( friendIndex >= 0 && friendIndex < BattleGridNode.sc_iFriendMaxNum )
			? m_gridMng.GetGridNode( new SNodePos(column[0], row[0])).GetFriendMajin(friendIndex)
			: null;
		if(majin == null)
		{
			majin = m_gridMng.GetGridNode( new SNodePos(column[0], row[0])).Majin;
			// Returns with the new path already stored when the start node is empty.
			if ( majin == null ) { return; }
			// 敵の動きを出力
			m_gridMng.GetGridNode( new SNodePos(column[0], row[0])).Majin = null;
			// Grid occupancy moves to the last node at once, while AutoMoving animates the walk
			// from m_srcNode.
			m_gridMng.SetObjectOnNode(majin, column[column.Length - 1], row[row.Length - 1], false);
		}
		else
		{
			// 敵の動きを出力
			m_gridMng.GetGridNode( new SNodePos(column[0], row[0])).SetFriendMajin(null, friendIndex);
			// Same as above, but the majin is taken out of its friend slot.
			m_gridMng.SetObjectOnNode(majin, column[column.Length - 1], row[row.Length - 1], false);
		}
	}

	/*! ノードが移動可能か
	ノードに関する情報が入っており、ノードに対して所有者が存在していないか
	ノードにMajinが存在していないか、存在しても味方の場合は移動可能
	*/
	private bool IsMoveTargetNode(BattleGridNode node, BattleMajin majin)
	{
		// Summoner types outside the three cases fall through as movable.
		bool	moveEnable = true;

		// A missing node, or one whose Summoner is set, is never movable.
		if ( null == node || null!=node.Summoner){ return false; }	// ノードが確認できないため、NG

		switch ( majin.Summoner )
		{
		case ESummonerType.ePlayer:
			// Player majins are blocked by any other majin, and by weapons that IsOnEnbale
			// rejects.
			if(node.Majin != null && node.Majin != majin)			{ moveEnable = false; }
			if(node.Weapons != null && node.Weapons.IsOnEnbale(majin.MajinType, majin.Summoner) == false)	{ moveEnable = false; }
			break;

		case ESummonerType.eFriend:
			// Friend majins are blocked only when an enemy stands on the node.
			if(node.Majin != null && node.Majin.Summoner == ESummonerType.eEnemy )	{ moveEnable = false; }
			if(node.Weapons != null && node.Weapons.IsOnEnbale(majin.MajinType, majin.Summoner) == false)	{ moveEnable = false; }
			break;

		case ESummonerType.eEnemy:
			if(node.Majin != null && node.Majin != majin )			{ moveEnable = false; }
			// Enemy majins are also blocked by any friend majin on the node.
			if(node.FriendMajin != null )							{ moveEnable = false; }
			if(node.Weapons != null && node.Weapons.IsOnEnbale(majin.MajinType, majin.Summoner) == false)	{ moveEnable = false; }
			break;
		}
		return moveEnable;
	}

	/*! 自動移動
	@param actMajin 移動するマジン
	@retval trueは移動継続中、Falseは移動完了
	*/
	public bool AutoMoving( BattleMajin actMajin )
	{
		// Needs m_srcNode set by DecisionTargetAutoMove or AutoMoveNodeSet.
		LinkedListNode<BattleGridNode> dest = m_srcNode.Next;

		if (dest == null)
		{
			// 確実に先頭（決められた目的のノード）の位置を同期
			m_gridMng.SetObjectOnNode(actMajin,m_srcNode.Value, false);
			actMajin.EnableMove = false;
			
			// 量の位置補正が終わったら、最後の時間補正をする
			m_moveWaitTime = 0.0f;
			return false;
		}

		m_gridMng.SetAllNodeStateIdle();

		DispMoveRange(actMajin, actMajin.NodePos, false);
		// The flashing attack range is drawn at the node being entered.
		FlashingAttackRange(actMajin.AttackData, dest.Value.NodePos, actMajin.Direction);

		Vector3 sp = m_srcNode.Value.gameObject.transform.localPosition;
		Vector3 to = dest.Value.gameObject.transform.localPosition;

		// 移動アニメーション1コマあたりの時間を早める計算をする
		float moveNodeTime = m_timeMoveNode;
		if ( actMajin.Summoner != SummonerType.eEnemy && GameStateManager.IsCoopPlay )
		{
			// Non-enemy majins in co-op use m_coopTimeMoveNode for each step.
			moveNodeTime = m_coopTimeMoveNode;
		}

		// m_moveTime is the fraction of the current step. For example, a deltaTime of 0.05 with
		// moveNodeTime 0.2 adds 0.25, so a step takes four frames.
		m_moveTime += Time.deltaTime / moveNodeTime;	// 移動完了までの時間を決めおく

		// 自然にマスの位置まで合わせる
		float t = Mathf.Min( 1.0f, m_moveTime);
		// Linear interpolation between the two node positions, held at the destination once t
		// reaches 1.
		actMajin.transform.localPosition = sp * (1.0f-t) + to * t;

		if ( m_moveTime >= 1.0f )
		{
			// 移動先をずらす前に、待ち時間カウンターを加算
			m_moveWaitTime += Time.deltaTime;
			// After arriving, the majin waits sc_moveWaitTime before the next node becomes the
			// source.
			if( m_moveWaitTime >= BattleMain.sc_moveWaitTime)
			{
				m_moveTime = 0.0f;
				m_srcNode = dest;

				m_moveWaitTime = 0.0f;
			}
		}
		
		return true;
	}

	/*! 重複スキルの発光処理
	バフ状態として赤色の重複してPlayerマジンとFriendマジンを発光させる
	@param majin　判定対象となるマジン
	*/
	public void SetFxOverlapActive(BattleMajin majin)
	{
		// A defeated majin only has its overlap effect turned off.
		if (majin.IsDefeated())
		{
			majin.SetFxOverlapActive(false, null);
			return;
		}

		// The grid node at the majin's position supplies the co-occupants whose armor is summed.
		BattleGridNode nd = m_gridMng.GetGridNode(majin.NodePos);
	
		// バフ計算を毎回ゼロからやるので防御力はゼロにしておく
		majin.SetFriendBonusArmor(0);

		// Playerの防御力支援は引き継いで、発行役のPlayerに防御力を足していく
		if (majin.Summoner == ESummonerType.ePlayer)
		{
			bool onFlag = false;
			// Sums the Armor of each undefeated friend in the node's slots and flags which slots
			// hold one.
			bool [] chkFlag = new bool[BattleGridNode.sc_iFriendMaxNum];
			int armor = 0;
			for( int i = 0 ; i < BattleGridNode.sc_iFriendMaxNum ; ++i )
			{
				chkFlag[i] = false;
				if ((nd.GetFriendMajin(i) != null) && nd.GetFriendMajin(i).IsDefeated() == false)
				{
					armor += nd.GetFriendMajin(i).MajinData.Armor;
					onFlag = true;
					chkFlag[i] = true;
				}
			}

			// 自分のプレイヤーマジンのハロー表示フラグを省くため
			// 見えてる自分をTrueに。排他処理
			int listIndex = PhotonDataBase.GetInst().GetMyListIndex();
			if ( listIndex > -1 )
			{
				chkFlag[listIndex] = true;
			}
			majin.SetFxOverlapActive(onFlag, chkFlag );
			majin.SetFriendBonusArmor(armor);
		}
		// 友達が乗ってた場合
		else
		if ( majin.Summoner==ESummonerType.eFriend )
		{
			// A friend gets the Armor of the node's main majin plus every other undefeated friend,
			// excluding its own PlayerIndex slot and itself.
			int armor = 0;
			if(nd.Majin != null && nd.Majin.IsDefeated() == false)
			{
				armor += nd.Majin.MajinData.Armor;
			}

			for( int i = 0 ; i < BattleGridNode.sc_iFriendMaxNum ; ++i )
			{
				if( majin.PlayerIndex != i && nd.GetFriendMajin(i) != null && majin != nd.GetFriendMajin(i) && nd.GetFriendMajin(i).IsDefeated() == false)
				{
					armor += nd.GetFriendMajin(i).MajinData.Armor;
				}
			}
			
			majin.SetFriendBonusArmor(armor);
		}
	}

	/*! 重複スキルの発光処理対象化
	対象マジンのバフ状態を解除する。
	@param majin　フラグを解除するマジン
	*/
	private void SetFxOverlapDiactive(BattleMajin majin)
	{
		majin.SetFxOverlapActive(false, null);
	}

	//!< エーテルの回復
	public void AddCost()
	{
		// Round 1 recovers nothing. Later rounds recover 1 when Mission.CN is 1, and
		// sc_defaultRecoveryCost otherwise.
		int recNum = 0;
		// ラウンド数が１のときのみ０
		if( (m_roundNum !=1 ) )
		{
			recNum = GameStateManager.Mission.CN==1 ? 1 : BattleController.sc_defaultRecoveryCost;
		}

		// 協力プレイ時は、直接状態でわける
		if ( GameStateManager.IsCoopPlay )
		{
			// In co-op the value depends only on m_localRoundNum, with zero on local round 1.
			recNum = BattleController.sc_defaultRecoveryCost;
			if ( m_localRoundNum == 1 )	{ recNum = 0; }
		}

		// The maximum rises first, capped at sc_CostMax, and the current cost is then capped by
		// the new maximum. With max 5, cost 4, gain 2 and sc_CostMax 10, this gives max 7 and cost
		// 6.
		m_playerCtrl.m_myCostMax = Mathf.Min(BattleController.sc_CostMax, m_playerCtrl.m_myCostMax + recNum);
        m_enemyCtrl.m_myCostMax  = Mathf.Min(BattleController.sc_CostMax, m_enemyCtrl.m_myCostMax  + recNum);

		m_playerCtrl.m_myCost = Mathf.Min(m_playerCtrl.m_myCostMax, m_playerCtrl.m_myCost + recNum);
        m_enemyCtrl.m_myCost  = Mathf.Min(m_enemyCtrl.m_myCostMax , m_enemyCtrl.m_myCost  + recNum);
		// Refreshes the cost display after both sides change.
		UpdateCost();
	}

	//!< エーテル回復量と最大エーテルを受け取り、エーテル最大値、エーテルを加算する
	public void AddCost(int num , bool isPlayer=true)
	{
		int recNum = num;
		if (isPlayer)
		{
			
			m_playerCtrl.m_myCostMax = Mathf.Min(BattleController.sc_CostMax, m_playerCtrl.m_myCostMax + recNum);
			m_playerCtrl.m_myCost    = Mathf.Min(m_playerCtrl.m_myCostMax, m_playerCtrl.m_myCost + recNum);
			// Records that a skill refilled ether for this side.
			m_PlayerSkillEtherRecover = true;
		}
		else
		{
			m_enemyCtrl.m_myCostMax = Mathf.Min(BattleController.sc_CostMax, m_enemyCtrl.m_myCostMax + recNum);
			m_enemyCtrl.m_myCost    = Mathf.Min(m_enemyCtrl.m_myCostMax, m_enemyCtrl.m_myCost + recNum);
			m_EnemySkillEtherRecover = true;
		}
		UpdateCost();
	}
	//!< Cost受け取った値に設定する
	public void SetCost(int cost)
	{
		// The maximum and current cost both become cost, with no sc_CostMax cap applied here.
		m_playerCtrl.m_myCostMax = cost;
		m_playerCtrl.m_myCost =  Mathf.Min(m_playerCtrl.m_myCostMax, cost);
		UpdateCost();
	}

	//!< エーテル回復量を受け取り、エーテルを回復する
	public void RecoverCost(int recNum, bool isPlayer)
	{
		// The current cost is capped by sc_CostMax rather than m_myCostMax, and m_myCostMax is
		// left unchanged.
		if(isPlayer)	{ m_playerCtrl.m_myCost = Mathf.Min(BattleController.sc_CostMax, m_playerCtrl.m_myCost + recNum); }
		else			{ m_enemyCtrl.m_myCost = Mathf.Min(BattleController.sc_CostMax, m_enemyCtrl.m_myCost  + recNum); }
		
		UpdateCost();
	}

	//!< エーテルの最大値追加処理
	public void AddMaxCost()
	{
		// 直接最大値に置き換える
		m_playerCtrl.m_myCostMax = BattleController.sc_CostMax;
		// The player's maximum and current cost both become sc_CostMax.
		m_playerCtrl.m_myCost = Mathf.Min(m_playerCtrl.m_myCostMax, BattleController.sc_CostMax);

		UpdateCost();
	}
	//!< コストの更新表示
	public void UpdateEnemyCost()
	{
		// Delegates to UpdateCost.
		UpdateCost();
	}
}
