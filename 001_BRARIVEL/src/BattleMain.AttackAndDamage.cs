/*
 * Handles the attack and damage side of the battle screen: touch-based target and facing
 * selection, attack-range and lock-on markers, cut-in and chase-effect coroutines, and applying
 * damage with hit, miss and critical states. Damage goes to units, reinforcements, weapons and
 * summoners, and summoner hits are sent over Photon RPCs in co-op and PvP. SetEnabelDirectAttack
 * sets m_enableDAtkEnemy and m_playerDAtkEnemy, and these must be set before IsEnableAttackedNode
 * or IsEnableDirectAttack read them. AddDamagedObj records each damaged object in m_damageMajin so
 * no object is hit twice while it stays listed. Most helpers rebuild range nodes from
 * AttackData.Range, NodePos and Direction through Battle.GetDirectionNode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;


/// <summary>
/// 戦闘画面.
/// </summary>
public partial class BattleMain : MonoBehaviour
{
 /// <summary>
 /// Chooses the next battle step after a rush attack finishes, by setting m_subStep or the main
 /// step.
 /// </summary>
 private void SetRushStep()
 {
  // Co-op and PvP share this branch so that the co-op timer is stopped after the next step is
  // chosen; single play uses the same order logic below without the timer.
  if( GameStateManager.IsCoopPlay ||
      GameStateManager.IsPvP )
  {
   if( GameStateManager.IsCoopPlay 
       && m_isCoopRengeki
       && m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer )
   {//プレイヤーのラッシュ攻撃はサブフェイズ分岐をして終了する
    m_subStep = 44;
   }
   else
   {
    // A turn runs as a first and then a second order: when the second order finishes, the main
    // step moves to eEnd; when the first finishes, control passes to the second order starting at
    // sub-step 1.
    if( m_battleOrder == EBattleOrder.eSecond )
    {
     SetMainStep(Battle.EMainStep.eEnd);
    }
    else
    {
     m_battleOrder = EBattleOrder.eSecond;
     m_subStep = 1;
    }

   }
   // Runs for both co-op and PvP, including the sub-step 44 branch.
   CoopPlayTimerStop(true);
  }
  else
  {
   if( m_battleOrder == EBattleOrder.eSecond )
   {
    SetMainStep(Battle.EMainStep.eEnd);
   }
   else
   {
    m_battleOrder = EBattleOrder.eSecond;
    m_subStep = 1;
   }
  }

 }

 /// <summary>
 /// 演出実行
 /// </summary>
 IEnumerator ExecStaging(
  Battle3DMain.EStagingType staging,
  Majin majin,
  bool isEnemy,
  bool isChargeAttack 
  )
 {
  // m_isStaging stays true for the whole coroutine and is cleared only after every cleanup step at
  // the end.
  m_isStaging = true;

  // The request goes through the shared GameStateManager.StagingParam with the request flag
  // raised. majin must be non-null because its TempDemonData is read here.
  GameStateManager.StagingParam.staging = staging;
  GameStateManager.StagingParam.request = true;
  GameStateManager.StagingParam.isEnemy = isEnemy;
  GameStateManager.StagingParam.majinData = majin;
  GameStateManager.StagingParam.demonData = majin.TempDemonData;
  GameStateManager.StagingParam.isChargeAttack = isChargeAttack;
  
  // Only attack staging fills the chase item list, but the list is released after every cut-in
  // whatever its type.
  if( staging == Battle3DMain.EStagingType.eAttack )
  {
   m_uiMng.SetChaseItemList(m_chaseMajinList,isEnemy);
  }

  // Yields one frame before it starts polling the resource loader.
  yield return true;
  while( m_objCutIn3D.ResourceCtrl.IsLoading)
  {
   // リソースのロードが終わるまで待つ.
   yield return true;
  }

  // 3Dカットインを利用する場合
  m_objCutIn3D.SetActive(true);

  m_uiMng.PlayInAnimCutIn(isEnemy);

  // 再生が終わるまで、もしくは誰かがタップするまで.
  do
  {
   // The do-while waits at least one frame. It ends when 3D playback stops or when any touch ends,
   // so a tap skips the rest of the cut-in.
   yield return true;
  } while( m_objCutIn3D.IsPlaying() && m_inputMng.TouchPhase != TouchPhase.Ended );

  m_uiMng.PlayOutAnimCutIn();
  Sound_Manager.SE.Stop();

  // カットイン終了待ち.
  do
  {
   yield return true;
  } while( m_uiMng.IsPlayCutIn() );

  // Cleanup order: stop the 3D cut-in, drop the chase list, re-enable the operation UI, reset the
  // charge background, and only then clear m_isStaging.
  m_objCutIn3D.Stop();
  m_uiMng.ReleaseChaseItemList();
  m_uiMng.SetActiveOperateRoot(true);

  // チャージ攻撃用の黒背景を初期化
  m_objCutIn3D.ResetChargeAttackBg();
  m_isStaging = false;
 }


 /// <summary>
 /// 追撃エフェクトを生成
 /// </summary>
 /// <returns></returns>
 public IEnumerator CreateEfcChaseEfc()
 {
  // m_isDispChaseEfc is true from the first spawn until the last spawned effect no longer exists.
  m_isDispChaseEfc = true;
  LinkedListNode<BattleMajin> listNode = m_chaseMajinList.First;
  GameObject lastEfc = null;
  BattleGridNode node = null;
  while( listNode != null )
  {
   node = m_gridMng.GetGridNode( listNode.Value.NodePos );
   int iEnemy = m_isEnemy ? 1 : 0;
   // The prefab is picked by side: index 1 when m_isEnemy is set, 0 otherwise. Each effect is
   // parented to the chasing unit's grid node and centred on it.
   lastEfc = Instantiate(m_efcChasePrefab[iEnemy]) as GameObject;
   lastEfc.transform.parent = node.transform;
   lastEfc.transform.localPosition = Vector3.zero;

   // The delay also runs after the last spawn, so a list of n units waits n times m_DelayEfcChase.
   yield return new WaitForSeconds(m_DelayEfcChase);
   listNode = listNode.Next;
  }

  // Uses Unity's overloaded null check, so the loop ends once the last effect's GameObject is
  // destroyed; earlier effects are not waited on. An empty chase list leaves lastEfc null and
  // skips the loop.
  while( lastEfc != null )
  {
   yield return true;
  }
  m_isDispChaseEfc = false;
 }


 #region 演出対象判定関数

 /// <summary>
 /// 召喚者の組み合わせが対象と一致するか判定
 /// </summary>
 /// <param name="target">目的の召喚者</param>
 /// <param name="src">基準召喚者</param>
 /// <returns>true-一致</returns>
 public bool IsTargetSummonerType(Battle.ESummonerType target, Battle.ESummonerType src)
 {
  // Returns true when target is on the opposite side from src, with player and friend counting as
  // one side. For example, src eEnemy and target eFriend gives true, while src ePlayer and target
  // eFriend gives false.
  if( src == Battle.ESummonerType.eEnemy )
  {//プレイヤー側を対象
   return (target != Battle.ESummonerType.eEnemy);
  }
  else
  {
   return (target == Battle.ESummonerType.eEnemy);
  }
 }

 #endregion

 #region 魔人攻撃関数

 /// <summary>
 /// 召喚者への攻撃演出を設定
 /// </summary>
 /// <param name="majin">БかA 魔人</param>
 private void SetEnabelDirectAttack(BattleMajin majin)
 {
  // Column 0 with a non-enemy attacker allows a hit on the enemy summoner only if m_isEnableDatk
  // is set. Every other case clears m_enableDAtkEnemy.
  if(  majin.NodePos.column == 0 && IsTargetSummonerType(Battle.ESummonerType.eEnemy,majin.Summoner) )
  {//敵方召喚者にのみ直接攻撃（相手の召喚者に耐久値がある場合のみ）
   if( m_isEnableDatk )
   {
    m_enableDAtkEnemy = true;
   }
   else
   {
    m_enableDAtkEnemy = false;
   }
  }
  else
  {
   m_enableDAtkEnemy = false;
  }

  // Column 7 with an enemy-side attacker allows the direct hit on the player summoner; otherwise
  // m_playerDAtkEnemy is cleared.
  if( majin.NodePos.column == 7 && IsTargetSummonerType(Battle.ESummonerType.ePlayer,majin.Summoner) )
  {
   m_playerDAtkEnemy = true;
  }
  else
  {
   m_playerDAtkEnemy = false;
  }
 }

 /// <summary>
 /// 召喚者への攻撃演出を設定
 /// </summary>
 /// <param name="majin">БかA 魔人</param>
 private void SetEnabelDirectAttack(BattleMajin majin, SNodePos pos)
 {
  // Same rule as the overload above, but it tests the given pos instead of the unit's current
  // NodePos. This lets a position the unit has not reached yet be checked.
  if( pos.column == 0 && IsTargetSummonerType(Battle.ESummonerType.eEnemy,majin.Summoner) )
  {//敵方召喚者にのみ直接攻撃（相手の召喚者に耐久値がある場合のみ）
   if( m_isEnableDatk )
   {
    m_enableDAtkEnemy = true;
   }
   else
   {
    m_enableDAtkEnemy = false;
   }
  }
  else
  {
   m_enableDAtkEnemy = false;
  }

  if( pos.column == 7 && IsTargetSummonerType(Battle.ESummonerType.ePlayer,majin.Summoner) )
  {
   m_playerDAtkEnemy = true;
  }
  else
  {
   m_playerDAtkEnemy = false;
  }
 }

 /// <summary>
 /// 攻撃選択対象のノードを判定.
 /// </summary>
 /// <param name="gridNode"></param>
 /// <returns></returns>
 private bool IsEnableAttackedNode(BattleGridNode gridNode )
 {
  // A null node is rejected. Nodes left of column 0 or right of the last column are the summoner
  // positions, and they are accepted only when the matching direct-attack flag is set.
  bool ret = true;
  if( gridNode == null || 
      ( gridNode.NodePos.column < 0 && m_enableDAtkEnemy == false ) ||
      ( gridNode.NodePos.column > Battle.cGridColumnNum-1 && m_playerDAtkEnemy == false ) ) 
  {//召喚者には攻撃できない
   ret = false;
  }
  return ret;
 }

 private BattleGridNode TouchSelectAttackNode()
 {
  // targetNode stays null unless a touch begins on a node in range, so the caller gets a node only
  // on the frame the touch starts.
  BattleGridNode selectedNode = GetTouchNode();
  BattleGridNode targetNode = null;
  if( IsEnableAttackedNode(selectedNode) )
  {
   if( m_inputMng.TouchPhase == TouchPhase.Began )
   {	// 魔人選択
    bool isInRange = false;
    // cNum acts as a "no direction yet" value until an in-range match replaces it with the current
    // facing.
    int selectedDir = (int)Battle.EDirection.cNum;

    // 下か上攻撃の場合.
    if( 
        ( selectedNode.Majin != null && IsTargetSummonerType(selectedNode.Majin.Summoner,m_actMajin.Summoner) ) || 
        ( selectedNode.Weapons != null && IsTargetSummonerType(selectedNode.Weapons.Summoner,m_actMajin.Summoner) && selectedNode.Weapons.IsHide == false ) ||
        ( selectedNode.Summoner != null && IsTargetSummonerType(selectedNode.Summoner.Summoner,m_actMajin.Summoner) )
      )
    {
     // Tests the tapped node against the range in the current facing. Only the first matching
     // offset is kept, so the facing does not change when a hostile node in range is tapped.
     foreach( SNodePos offset in m_actMajin.AttackData.Range )
     {
      BattleGridNode node = m_gridMng.GetGridNode(Battle.GetDirectionNode(m_actMajin.NodePos, offset, m_actMajin.Direction));

      if( node != null && node == selectedNode )
      {
       if( isInRange == false )
       {
        selectedDir = (int)m_actMajin.Direction;
        targetNode = selectedNode;
        isInRange = true;
       }
      }
     }

     // When no offset matched, selectedDir is still cNum and that value is assigned. The angle
     // step below then replaces it if the touch is far enough from the unit.
     m_actMajin.Direction = (Battle.EDirection)selectedDir;
    }
    if( isInRange == false )
    {
     Vector2 direc = m_inputMng.TouchPosW - m_actMajin.transform.position;

     // The threshold is half the distance between nodes (0,1) and (1,1), so touches within half a
     // cell of the unit do not change its facing.
     if( direc.magnitude > Vector3.Distance(m_gridMng.GetGridNode(0,1).transform.position,m_gridMng.GetGridNode(1,1).transform.position)/2 )
     {
      direc = direc.normalized;

      // Vector2.Angle is unsigned (0 to 180). Left and right come from the angle, and up versus
      // down comes from the sign of y. For example, a touch straight below gives 90 degrees with y
      // below 0, which becomes eDown as long as 90 falls between the two thresholds.
      float angle = Vector2.Angle( Vector2.right, direc );

      if( angle <= Battle.cDescDirectionAngle )
      {
       m_actMajin.Direction = Battle.EDirection.eRight;
      }
      else if( angle >= (180.0f-Battle.cDescDirectionAngle) )
      {
       m_actMajin.Direction = Battle.EDirection.eLeft;
      }
      else if( direc.y < 0 )
      {
       m_actMajin.Direction = Battle.EDirection.eDown;
      }
      else
      {
       m_actMajin.Direction = Battle.EDirection.eUp;
      }
     }
    }
   }
  }

  // The old range is cleared using the previous direction before the new range is drawn.
  if( m_prevDir != m_actMajin.Direction )
  {
   // 攻撃対象選択範囲消去
   foreach( SNodePos offset in m_actMajin.AttackData.Range )
   {
    // Uses m_prevDir, not the new facing, so the cells drawn for the old facing are the ones
    // reset.
    BattleGridNode node = m_gridMng.GetGridNode(Battle.GetDirectionNode( m_actMajin.NodePos, offset, m_prevDir));

    if( node != null )
    {
     Battle.ENodeState state = Battle.ENodeState.eAttack;
     m_gridMng.SetNodeState(state, node, -1.0f);
    }
   }

   // Redraws the range as flashing in the new facing.
   FlashingAttackRange(
     m_actMajin.AttackData,
     m_actMajin.NodePos,
     m_actMajin.Direction,
     Battle.ENodeState.eFlashing_attack
     );

  }

  // Updated on every call, so the clear and redraw above run once per change of facing.
  m_prevDir = m_actMajin.Direction;

  return targetNode;
 }

 #endregion

 #region エフェクト関数

 /// <summary>
 /// 矢印エフェクトを生成.
 /// </summary>
 GameObject CreateEfcArrow( GameObject parent, SNodePos nodeScale, bool isTrajectory, Battle.ESummonerType summoner, int allDelayNum = 0,int startDelay = 0)
 {
  // Picks the trajectory prefab or the plain arrow prefab. The instance must carry a
  // BattleEfcArrow component, which receives the size, colour side and delays.
  GameObject efcPrefab = null;
  if( isTrajectory )
  {
   efcPrefab = Instantiate(m_efcTrajectoryPrefab ) as GameObject;
  }
  else
  {
   efcPrefab = Instantiate(m_efcArrowPrefab ) as GameObject;
  }

  // Setting transform.parent keeps the world transform and changes localScale, so the prefab's own
  // local scale is saved and restored after reparenting.
  Vector3 scale = efcPrefab.transform.localScale;

  efcPrefab.transform.parent = parent.transform; // グリッドに追加
  efcPrefab.transform.localScale = scale;
  efcPrefab.transform.localPosition = Vector3.one;

  BattleEfcArrow efcArrow = efcPrefab.GetComponent<BattleEfcArrow>();

  efcArrow.SetArrowScale(
    nodeScale, // 座標イメージ矢印の大きさ
    summoner,   // エフェクト色
    allDelayNum,
    startDelay);

  return efcPrefab;
 }

 /// <summary>
 /// 攻撃エフェクトを生成.
 /// </summary>
 GameObject CreateEfcAttack( GameObject parent, SNodePos nodeScale, Battle.ESummonerType summoner, int allDelayNum = 0, int startDelay = 0)
 {
  // Works the same way as CreateEfcArrow, but always uses the attack line prefab.
  GameObject efcPrefab = Instantiate(m_efcAttackLinePrefab ) as GameObject;

  Vector3 scale = efcPrefab.transform.localScale;

  efcPrefab.transform.parent = parent.transform; // グリッドに追加
  efcPrefab.transform.localScale = scale;
  efcPrefab.transform.localPosition = Vector3.one;

  BattleEfcArrow efcArrow = efcPrefab.GetComponent<BattleEfcArrow>();

  efcArrow.SetArrowScale(
    nodeScale, // 座標イメージ矢印の大きさ
    summoner,   // エフェクト色
    allDelayNum,
    startDelay);

  return efcPrefab;
 }

 #endregion 

 #region ターゲット関数

 /// <summary>
 /// ターゲット表示をセット
 /// </summary>
 void SetActiveTarget(BattleGridNode node, bool isActive,BattleObjBase battleObj)
 {
  // Returns without changes when the acting unit is blocked from attacking. With no acting unit,
  // the display is still set.
  if( m_actMajin != null && m_actMajin.IsAction(BuffData.eCCCheckActionList.eAttack) == false )
  {
   return;
  }
  if( node != null )
  {
   // Only the first hostile occupant is marked, checked in the order unit, reinforcement, visible
   // weapon. A summoner on the node gets no marker from this method.
   bool isEnemyTarget = false;
   // 魔人攻撃の場合.
   if( node.Majin != null && IsTargetSummonerType(node.Majin.Summoner,battleObj.Summoner) )
   {
    node.Majin.SetActiveTarget(isActive);
    node.Majin.SetHitProb(battleObj);
    isEnemyTarget = true;
   }
   else if( node.FriendMajin != null && IsTargetSummonerType(node.FriendMajin.Summoner,battleObj.Summoner) )
   {//援軍の魔人
    node.FriendMajin.SetActiveTarget(isActive);
    node.FriendMajin.SetHitProb(battleObj);
    isEnemyTarget = true;
   }
   else if( node.Weapons != null && IsTargetSummonerType(node.Weapons.Summoner,battleObj.Summoner) && node.Weapons.IsHide == false )
   {// 武器に攻撃の場合.
    node.Weapons.SetActiveTarget(isActive);
    node.Weapons.SetHitProb(battleObj);
    isEnemyTarget = true;
   }
   else if( node.Summoner != null && IsTargetSummonerType(node.Summoner.Summoner,battleObj.Summoner) )
   {
   }

   // The lock-on sound plays only when an enemy-side object turns a marker on over an opposing
   // target.
   if( isEnemyTarget && battleObj.Summoner == Battle.ESummonerType.eEnemy && isActive )
   {
    Sound_Manager.SE.PlaySE(ESEKind.eROCK_OFFENCE);
   }
  }
 }

 /// <summary>
 /// ターゲット表示中か判定
 /// </summary>
 bool IsTarget(BattleGridNode node,Battle.ESummonerType summoner )
 {
  // Returns the lock-on flag of the first hostile occupant, in the order unit, reinforcement,
  // visible weapon, summoner. An empty or null node gives false.
  bool isTarget = false;
  if( node != null )
  {
   // 魔人攻撃の場合.
   if( node.Majin != null && IsTargetSummonerType(node.Majin.Summoner,summoner) )
   {
    isTarget = node.Majin.m_isLockOnMode;
   }
   else if( node.FriendMajin != null && IsTargetSummonerType(node.FriendMajin.Summoner,summoner) )
   {
    isTarget = node.FriendMajin.m_isLockOnMode;
   }
   else if( node.Weapons != null && IsTargetSummonerType(node.Weapons.Summoner,summoner) && node.Weapons.IsHide == false )
   {// 武器に攻撃の場合.
    isTarget = node.Weapons.m_isLockOnMode;
   }
   else if( node.Summoner != null && IsTargetSummonerType(node.Summoner.Summoner,summoner) )
   {
    isTarget = node.Summoner.m_isLockOnMode;
   }
  }
  return isTarget;
 }

 /// <summary>
 /// 攻撃アイコンの表示を制御.
 /// </summary>
 /// <param name="node"></param>
 /// <param name="isActive"></param>
 /// <param name="battleObj"></param>
 void SetActiveAttackEnable(BattleGridNode node, bool isActive,BattleObjBase battleObj )
 {
  // Shows or hides the attack-possible icon and the hit probability on the first hostile occupant.
  // Unlike SetActiveTarget, a summoner can receive it.
  if( node != null )
  {
   // 魔人攻撃の場合.
   if( node.Majin != null && IsTargetSummonerType(node.Majin.Summoner,battleObj.Summoner) )
   {
    node.Majin.SetActiveAttackEnable(isActive);
    node.Majin.SetHitProb(battleObj);
   }
   else if( node.FriendMajin != null && IsTargetSummonerType(node.FriendMajin.Summoner,battleObj.Summoner) )
   {//援軍の魔人
    node.FriendMajin.SetActiveAttackEnable(isActive);
    node.FriendMajin.SetHitProb(battleObj);
   }
   else if( node.Weapons != null && IsTargetSummonerType(node.Weapons.Summoner,battleObj.Summoner) && node.Weapons.IsHide == false )
   {// 武器に攻撃の場合.
    node.Weapons.SetActiveAttackEnable(isActive);
    node.Weapons.SetHitProb(battleObj);
   }
   else if( node.Summoner != null && IsTargetSummonerType(node.Summoner.Summoner,battleObj.Summoner) )
   {
    node.Summoner.SetActiveAttackEnable(isActive);
    node.Summoner.SetHitProb(battleObj);
   }
  }
 }

 /// <summary>
 /// 指定魔人の攻撃範囲のターゲット表示を設定
 /// </summary>
 /// <param name="majin">対象の魔人</param>
 /// <param name="isActive">ターゲット表示フラグ ON(true), OFF(false)</param>
 void SetActiveTargetAttackRange(BattleMajin majin, bool isActive)
 {
  // The attack-ability check is made only when turning markers on, so they can always be turned
  // off. It checks m_actMajin, not the majin passed in.
  if( isActive )
  {
   if( m_actMajin.IsAction(BuffData.eCCCheckActionList.eAttack) == false )
   {
    return;
   }
  }

  // 攻撃表示
  foreach( SNodePos offset in majin.AttackData.Range )
  {
   // Nodes off the grid come back null. SetActiveTarget ignores them, and the counter checks skip
   // them.
   BattleGridNode node = m_gridMng.GetGridNode(Battle.GetDirectionNode(majin.NodePos, offset, majin.Direction));

   SetActiveTarget(node,isActive,majin);

   if( node != null )
   {
    // 特殊攻撃表示
    if( node.Majin != null )
    {
     // The counter animation shows on an opposing occupant whose own range, in its current facing,
     // reaches the attacking unit.
     if( IsDamageByMajin(node.Majin,majin) && IsTargetSummonerType(majin.Summoner,node.Majin.Summoner) )
     {
      node.Majin.EnableCounterAnim(isActive);
     }
    }

    // Each reinforcement slot on the node is tested the same way, because several reinforcements
    // can share one node.
    for( int i=0; i<BattleGridNode.sc_iFriendMaxNum; ++i )
    {
     if( node.GetFriendMajin(i) != null )
     {
      if( IsDamageByMajin(node.GetFriendMajin(i),majin) && IsTargetSummonerType(majin.Summoner,node.GetFriendMajin(i).Summoner) )
      {
       node.GetFriendMajin(i).EnableCounterAnim(isActive);
      }
     }
    }
   }
  }
 }

 void AllMajinDisableActiveTarget()
 {
  // Clears the counter animation on every non-defeated unit in the player, enemy and reinforcement
  // lists. Defeated units are skipped.
  foreach( BattleMajin majin in m_playerMajins  )
  {
   if( majin.IsDefeated() == false )
   {
    majin.EnableCounterAnim(false);
   }
  }
  foreach( BattleMajin majin in m_enemyMajins  )
  {
   if( majin.IsDefeated() == false )
   {
    majin.EnableCounterAnim(false);
   }
  }
  foreach( BattleMajin majin in m_friendMajins  )
  {
   if( majin.IsDefeated() == false )
   {
    majin.EnableCounterAnim(false);
   }
  }
 }

 /// <summary>
 /// 指定魔人の攻撃範囲アイコンの表示を設定
 /// </summary>
 /// <param name="majin">対象の魔人</param>
 /// <param name="isActive">アイコン表示フラグ ON(true), OFF(false)</param>
 void SetActiveAttackEnableAttackRange(BattleMajin majin, bool isActive)
 {
  // 攻撃表示
  foreach( SNodePos offset in majin.AttackData.Range )
  {
   BattleGridNode node = m_gridMng.GetGridNode(Battle.GetDirectionNode(majin.NodePos, offset, majin.Direction));
   SetActiveAttackEnable(node,isActive,majin);
  }
 }

 /// <summary>
 /// ターゲットが確定したときの演出.
 /// </summary>
 /// <param name="node"></param>
 /// <returns></returns>
 bool SetDecisionTarget(BattleGridNode node)
 {
  // Plays the decision animation on the first occupant in the order unit, reinforcement, weapon,
  // summoner, with no side check. It returns true only when that occupant is a weapon.
  bool key = false;

  if( node != null )
  {
   if( node.Majin != null )
   {
    node.Majin.PlayDecisionTarget();
   }
   else if( node.FriendMajin != null )
   {
    node.FriendMajin.PlayDecisionTarget();
   }
   else if( node.Weapons != null )
   {
    node.Weapons.PlayDecisionTarget();

    key = true;
   }
   else if( node.Summoner != null )
   {
    node.Summoner.PlayDecisionTarget();
   }
  }

  return key;
 }

 /// <summary>
 /// ターゲット確定演出の終了判定.
 /// </summary>
 /// <param name="node"></param>
 /// <returns></returns>
 bool IsEndDecisionAnim(BattleGridNode node)
 {
  // A null node or an empty node counts as finished. Otherwise the result comes from the same
  // occupant that SetDecisionTarget picked.
  if( node == null )
  {
   return true;
  }
  bool res = true;
  if( node.Majin != null )
  {
   res = node.Majin.IsEndDecisionAnim();
  }
  else if( node.FriendMajin != null )
  {
   res = node.FriendMajin.IsEndDecisionAnim();
  }
  else if( node.Weapons != null )
  {
   res = node.Weapons.IsEndDecisionAnim();
  }
  else if( node.Summoner != null )
  {
   res = node.Summoner.IsEndDecisionAnim();
  }

  return res;
 }
 #endregion


 #region Damage&Atack

 /// <summary>
 /// ダメージテーブルにノードが含まれているかチェック
 /// </summary>
 /// <param name="baseObj"></param>
 BattleGridNode GetNodeOnOjbectInAttackArea(BattleObjBase baseObj)
 {
  // Walks the range in AttackData.Range order and returns the first attackable node that holds a
  // hostile occupant. It returns null when there is none.
  BattleGridNode node = null;

  // 攻撃範囲を調査	ダメージを受けるノードを把握しておく
  int count = 0;
  foreach( SNodePos offset in baseObj.AttackData.Range )
  {
   BattleGridNode attackAreaNode = m_gridMng.GetGridNode( Battle.GetDirectionNode(baseObj.NodePos, offset, baseObj.Direction) );

   ++count;
   // Summoner columns are skipped unless the direct-attack flags allow them.
   if( IsEnableAttackedNode(attackAreaNode) == false ) 
   {//召喚者には攻撃できない
    continue;
   }

    // ダメージをうける可能性があるかリストに入れていく（調査用）
    if(
       ( attackAreaNode.Majin != null && IsTargetSummonerType(attackAreaNode.Majin.Summoner,baseObj.Summoner) ) ||
       ( attackAreaNode.FriendMajin != null && IsTargetSummonerType(attackAreaNode.FriendMajin.Summoner,baseObj.Summoner) ) ||
       ( baseObj.Summoner == Battle.ESummonerType.eEnemy && attackAreaNode.FriendMajin != null && IsTargetSummonerType(attackAreaNode.FriendMajin.Summoner,baseObj.Summoner) ) ||
       ( attackAreaNode.Weapons != null && IsTargetSummonerType(attackAreaNode.Weapons.Summoner,baseObj.Summoner) && attackAreaNode.Weapons.IsHide == false )  ||
       ( attackAreaNode.Summoner != null && IsTargetSummonerType(attackAreaNode.Summoner.Summoner,baseObj.Summoner) )
      )
    {
     node = attackAreaNode;
     break;
    }
  }

  return node;
 }

 /// <summary>
 /// オブジェクトにダメージを与える.
 /// </summary>
 /// <param name="gridNode"></param>
 /// <param name="objBase"></param>
 GameDefine.EHitState AddDamagedObj(BattleGridNode gridNode, BattleObjBase objBase, Battle.ESummonerType atkSummoner,bool isTargetSet = true,bool isOverlap = false)
 {
  // The returned state is changed only by the main-unit branch; if that branch does not run,
  // eNormalHit is returned.
  GameDefine.EHitState returnHitState = GameDefine.EHitState.eNormalHit;		// 命中状態	- ダメージ演出表示用
  // 魔人ダメージ
  if( gridNode.Majin != null && IsTargetSummonerType(gridNode.Majin.Summoner,atkSummoner) )
  {
   // In co-op, the main unit slot takes damage here only when it belongs to the enemy side.
   if( GameStateManager.IsCoopPlay == false || gridNode.Majin.Summoner == Battle.ESummonerType.eEnemy  )
   {
    // m_damageMajin keeps one attack from damaging the same object twice. For example, a second
    // call on the same node skips any object that is already listed.
    if( m_damageMajin.IndexOf(gridNode.Majin) == -1 )
    {
     bool isHit = objBase.IsHitAttack(gridNode.Majin.GetAvoid());		// 命中してるか

     GameDefine.EHitState state_ = GameDefine.EHitState.eNormalHit;	// 命中状態

     if( isHit == false )
     {
      state_ = GameDefine.EHitState.eMiss;
     }

     // A full charge turns the state into eCriticalHit even after a missed roll, and
     // UseChargeAttack spends the charge.
     if( objBase.IsChargeMax() )
     {
      state_ = GameDefine.EHitState.eCriticalHit;
      objBase.UseChargeAttack();
     }

     returnHitState = state_;
     // During a co-op rush, player attackers apply rush damage with the attacker cast to
     // BattleMajin; all other attackers take normal damage.
     if( GameStateManager.IsCoopPlay == true && m_isCoopRengeki )
     {
      if( atkSummoner == Battle.ESummonerType.ePlayer )
      {
       gridNode.Majin.SetRushDamage(objBase.GetPower(gridNode.Majin,state_),(BattleMajin)objBase,state_);
      }
      else
      {
       gridNode.Majin.SetDamage(objBase.GetPower(gridNode.Majin,state_),objBase,state_);
      }
     }
     else
     {
      gridNode.Majin.SetDamage(objBase.GetPower(gridNode.Majin,state_),objBase,state_);
     }
     m_damageMajin.Add(gridNode.Majin);

     // 命中してる場合のみ、スキル効果（攻撃した時）
     if( isHit )
     {
      objBase.SkillEffect(SkillBase.eTrigger.eAttack, gridNode.Majin);
     }

     // The target is recorded whether or not the attack hit, and it is added to m_targetObjList
     // only while it is still undefeated.
     if( isTargetSet )
     {//ターゲットを設定
      m_targetObj = gridNode.Majin;
      if( m_targetObj != null && m_targetObj.IsDefeated() == false )
      {
       m_targetObjList.Add(m_targetObj);
      }

     }
    }
   }
  }
  if( GameStateManager.IsCoopPlay )
  {
   for( int i=0; i<BattleGridNode.sc_iFriendMaxNum; ++i )
   {//全援軍チェック
    BattleMajin friend = gridNode.GetFriendMajin(i);

    // The slot that belongs to the local Photon owner is read from gridNode.Majin instead of the
    // reinforcement slot.
    if( i == PhotonDataBase.GetListIndexByOwnerId(PhotonDataBase.GetInst().GetMyPhotonView().ownerId) )
    {//自分がコントロールしている援軍の場合
     friend = gridNode.Majin;
    }
    if( friend != null && IsTargetSummonerType(friend.Summoner,atkSummoner) )
    {
     bool isHit = objBase.IsHitAttack(friend.GetAvoid());		// 命中してるか

     GameDefine.EHitState state_ = GameDefine.EHitState.eNormalHit;	// 命中状態

     if( isHit == false )
     {
      state_ = GameDefine.EHitState.eMiss;
     }

     if( objBase.IsChargeMax() )
     {
      state_ = GameDefine.EHitState.eCriticalHit;
     }

     // Unlike the main-unit branch, the hit roll and the state are worked out before the duplicate
     // check, and the target is recorded only on a hit.
     if( m_damageMajin.IndexOf(friend) == -1 )
     {
      friend.SetDamage(objBase.GetPower(friend,state_),objBase,state_);
      m_damageMajin.Add(friend);

      // 命中してる場合のみ、スキル効果（攻撃した時）
      if( isHit )
      {
       objBase.SkillEffect(SkillBase.eTrigger.eAttack, friend);

       if( isTargetSet )
       {//ターゲットを設定
        m_targetObj = friend;
        if( m_targetObj != null && m_targetObj.IsDefeated() == false )
        {
         m_targetObjList.Add(m_targetObj);
        }

       }
      }
     }
    }
   }
  }

  // 武器ダメージ
  if( gridNode.Weapons != null && IsTargetSummonerType(gridNode.Weapons.Summoner,atkSummoner) && gridNode.Weapons.IsHide == false )
  {
   bool isHit = objBase.IsHitAttack(gridNode.Weapons.GetAvoid());		// 命中してるか

   GameDefine.EHitState state_ = GameDefine.EHitState.eNormalHit;	// 命中状態

   if( isHit == false )
   {
    state_ = GameDefine.EHitState.eMiss;
   }

   // The charge is checked and spent before the duplicate check, so the charge is used up even
   // when the weapon is already in m_damageMajin.
   if( objBase.IsChargeMax() )
   {
    state_ = GameDefine.EHitState.eCriticalHit;
    objBase.UseChargeAttack();
   }

   if( m_damageMajin.IndexOf(gridNode.Weapons) == -1 )
   {
    gridNode.Weapons.SetDamage(objBase.GetPower(gridNode.Weapons,state_),objBase,state_);
    m_damageMajin.Add(gridNode.Weapons);

    // 命中してる場合のみ、スキル効果（攻撃した時）
    if( isHit )
    {
     objBase.SkillEffect(SkillBase.eTrigger.eAttack, gridNode.Weapons);
    }

    if( isTargetSet )
    {//ターゲットを設定
     m_targetObj = gridNode.Weapons;
     if( m_targetObj != null && m_targetObj.IsDefeated() == false )
     {
      m_targetObjList.Add(m_targetObj);
     }

    }
   }
  }

  // 召喚者を攻撃したか	条件をみたすと攻撃は成功する（命中率は無し：必中）
  if( gridNode.Summoner != null && IsTargetSummonerType(gridNode.Summoner.Summoner,atkSummoner) )
  {
   // Summoner hits have no hit roll. The state is normal, or critical when the charge is full.
   GameDefine.EHitState state_ = GameDefine.EHitState.eNormalHit;	// 命中状態
   if( objBase.IsChargeMax() )
   {
    state_ = GameDefine.EHitState.eCriticalHit;
    objBase.UseChargeAttack();
   }

   // No damage lands unless the direct-attack flag for the attacker's side is set, but a full
   // charge has already been spent by this point.
   if( IsEnableDirectAttack(atkSummoner) )
   {// ダイレクトアタック可能	
    if( m_damageMajin.IndexOf(gridNode.Summoner) == -1 )
    {
     // 召喚者にダメージ.
     gridNode.Summoner.SetDamage(objBase.GetDirectAttackPower(gridNode.Summoner),objBase,state_);
     m_damageMajin.Add(gridNode.Summoner);
     m_isDirectAttacked = true;

     // In co-op, only player or friend attackers send a rush RPC, and that RPC carries
     // m_actMajin's position. Outside a rush, player or friend attackers send SendAttackDamage and
     // others send SendEnemyAttackDamage. Co-op coordinates are sent unmirrored.
     if( GameStateManager.IsCoopPlay )
     {

      if( m_isCoopRengeki )
      {
       if( atkSummoner == Battle.ESummonerType.ePlayer || atkSummoner == Battle.ESummonerType.eFriend )
       {
        int damage = objBase.GetDirectAttackPower(gridNode.Summoner);
        PhotonDataBase.GetInst().GetMyPhotonView().RPC(
          "SendRushAttackDamage",
          PhotonTargets.Others,
         new object[]{ 
         gridNode.NodePos.column/*攻撃された側から見たNode*/,
         gridNode.NodePos.row/*攻撃された側から見たNode*/,
         damage,
         m_actMajin.NodePos.column,
         m_actMajin.NodePos.row,
         (int)state_/*心配だけど、直接の共闘攻撃は無い（吸収は本体死亡扱い）のでここを通る時はchargeのみ.*/
        });
       }
      }
      else
      {
       if( atkSummoner == Battle.ESummonerType.ePlayer || atkSummoner == Battle.ESummonerType.eFriend )
       {
        int damage = objBase.GetDirectAttackPower(gridNode.Summoner);
        PhotonDataBase.GetInst().GetMyPhotonView().RPC(
         "SendAttackDamage",
         PhotonTargets.Others,
         new object[]{ 
         gridNode.NodePos.column/*攻撃された側から見たNode*/,
          gridNode.NodePos.row/*攻撃された側から見たNode*/,
          damage,
         objBase.NodePos.column,
         objBase.NodePos.row,
         true,
         (int)state_/*心配だけど、直接の共闘攻撃は無い（吸収は本体死亡扱い）のでここを通る時はchargeのみ.*/
         });
       }
       else
       {
        int damage = objBase.GetDirectAttackPower(gridNode.Summoner);
        PhotonDataBase.GetInst().GetMyPhotonView().RPC(
         "SendEnemyAttackDamage",
         PhotonTargets.Others,
         new object[]{ 
         gridNode.NodePos.column/*攻撃された側から見たNode*/,
          gridNode.NodePos.row/*攻撃された側から見たNode*/,
          damage,
         objBase.NodePos.column,
         objBase.NodePos.row,
         true,
         (int)state_/*心配だけど、直接の共闘攻撃は無い（吸収は本体死亡扱い）のでここを通る時はchargeのみ.*/
         });
       }

      }
     }
     else if( GameStateManager.IsPvP )
     {// PvPの場合
      // In PvP, only the local player's attacks are sent. Columns are mirrored as (columns - 1) -
      // column, so with N columns the first column becomes the last one as the other client sees
      // it.
      if( atkSummoner == Battle.ESummonerType.ePlayer )
      {
       int damage = objBase.GetDirectAttackPower(gridNode.Summoner);

       PhotonDataBase.GetInst().GetMyPhotonView().RPC(
        "SendSummonerAttackDamage",
        PhotonTargets.Others,
        new object[]{ 
        (Battle.cGridColumnNum-1) - gridNode.NodePos.column/*攻撃された側から見たNode*/,
         gridNode.NodePos.row/*攻撃された側から見たNode*/,
         damage,
          (Battle.cGridColumnNum-1) - objBase.NodePos.column,
         objBase.NodePos.row,
         (int)state_/*心配だけど、直接の共闘攻撃は無い（吸収は本体死亡扱い）のでここを通る時はchargeのみ.*/
        });
      }
     }
    }
   }
  }

  return returnHitState;
 }

 bool IsEnableDirectAttack(Battle.ESummonerType atkSummoner)
 {
  // Enemy attackers need m_playerDAtkEnemy, and player or friend attackers need m_enableDAtkEnemy.
  return ( (atkSummoner == Battle.ESummonerType.eEnemy && m_playerDAtkEnemy) || ( atkSummoner != Battle.ESummonerType.eEnemy && m_enableDAtkEnemy) );
 }

 /// <summary>
 /// その指定された魔人が攻撃を受けるか判定.
 /// </summary>
 /// <param name="node"></param>
 /// <param name="atkMajin"></param>
 /// <returns></returns>
 bool SetDamageByTarget(BattleGridNode node, BattleObjBase atkMajin)
 {
  // Asks IsDamageByMajin whether the hostile occupant is inside the attacker's range. A matching
  // reinforcement slot replaces the earlier result, and the last matching slot gives the final
  // value.
  bool damage = false;
  if( node != null )
  {
   // 魔人ダメージ
   if( node.Majin != null && IsTargetSummonerType(node.Majin.Summoner,atkMajin.Summoner) )
   {
    damage = IsDamageByMajin(atkMajin, node.Majin);
   }
   else if( node.Weapons != null && IsTargetSummonerType(node.Weapons.Summoner,atkMajin.Summoner) && node.Weapons.IsHide == false )
   {
    damage = IsDamageByMajin(atkMajin, node.Weapons);
   }
   else if( node.Summoner != null && IsTargetSummonerType(node.Summoner.Summoner,atkMajin.Summoner) )
   {
    damage = IsDamageByMajin(atkMajin, node.Summoner);
   }
   for( int i=0; i<BattleGridNode.sc_iFriendMaxNum; ++i )
   {//全援軍チェック
    if( node.GetFriendMajin(i) != null && IsTargetSummonerType(node.GetFriendMajin(i).Summoner,atkMajin.Summoner) )
    {
     damage = IsDamageByMajin(atkMajin, node.GetFriendMajin(i));
    }
   }
  }

  return damage;
 }

 /// <summary>
 /// 魔人が攻撃を受けるか
 /// </summary>
 /// <param name="atkMajin"></param>
 /// <param name="targetMajin"></param>
 /// <returns></returns>
 bool IsDamageByMajin( BattleObjBase atkMajin, BattleObjBase targetMajin, BattleGridNode atkNode = null, BattleGridNode targetNode = null)
 {
  bool key = false;
  // Optional nodes override the stored positions, so a unit can be tested as if it stood on
  // another node. Direction still comes from the attacker.
  SNodePos atkPos = (atkNode != null) ? atkNode.NodePos : atkMajin.NodePos;
  SNodePos targetPos = (targetNode != null) ? targetNode.NodePos : targetMajin.NodePos;
  // A unit blocked from attacking never hits.
  if( atkMajin.IsAction(BuffData.eCCCheckActionList.eAttack)==false )
  {
   return false;
  }
  foreach( SNodePos offset in atkMajin.AttackData.Range )
  {
   BattleGridNode node = m_gridMng.GetGridNode(Battle.GetDirectionNode(atkPos, offset, atkMajin.Direction));

   if( node != null )
   {
    // Returns true when any range node matches the target's column and row while the target is
    // undefeated.
    if( node.NodePos.column == targetPos.column )
    {
     if( node.NodePos.row == targetPos.row && targetMajin.IsDefeated()==false )
     {
      key = true;
      break;
     }
    }
   }
  }
  return key;
 }
 /// <summary>
 /// Same range test against a bare position. It has no defeat check because no object is given.
 /// </summary>
 bool IsDamageByMajin( BattleObjBase atkMajin, SNodePos targetPos )
 {
  bool key = false;
  if( atkMajin.IsAction(BuffData.eCCCheckActionList.eAttack)==false )
  {
   return false;
  }
  foreach( SNodePos offset in atkMajin.AttackData.Range )
  {
   BattleGridNode node = m_gridMng.GetGridNode(Battle.GetDirectionNode(atkMajin.NodePos, offset, atkMajin.Direction));

   if( node != null )
   {
    if( node.NodePos.row == targetPos.row )
    {
     if( node.NodePos.column == targetPos.column )
     {
      key = true;
      break;
     }
    }
   }
  }
  return key;
 }

 #endregion 


 /// <summary>
 /// 援軍攻撃後に死んでしまった魔人がいるかのチェック.
 /// </summary>
 bool CheckDamagedMajin()
 {
  bool ret = false;

  // Returns true while any object damaged by this attack is still in its damaged state or playing
  // its defeat animation. It returns false when the list is empty.
  foreach( BattleObjBase friend in m_damageMajin )
  {
   if( friend.IsDamaged() || friend.IsPlayDefeatAnim() ) 
   {
    ret = true;
    break;
   }
  }
  return ret;
 }
}
