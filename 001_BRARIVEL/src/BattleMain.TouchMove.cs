/*
 * Turns each frame's touch phase into battle-board actions. A tap selects or cycles through the
 * units and weapons on a cell and shows their info. A press held longer than m_timePickUpMajin, or
 * dragged off its cell, picks up a movable unit and drags it along a route. Began records the unit
 * and its start cell and fills currentMovableGrids; Moved/Stationary builds m_nodeLinkedList
 * through UpdateMoveNodes and SearchRoute; Ended either drops the unit and sends its route to the
 * other peer or returns it to its start cell. A second stage, driven by m_dispMajinInfo, then
 * redraws grid states, panels and attack targets, and a pending app pause cancels any drag in
 * progress.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class BattleMain : MonoBehaviour
{
    // ---------------------------
    //       タッチイベント
    bool TouchEvent()
    {
        //タッチしたときのマスの情報を取得
        BattleGridNode touchNode = GetTouchNode();

        // Returned to the caller. It is set true only when a drag is released on a cell that
        // passes every drop check, so a tap, a rejected drop or an ignored frame all return false.
        bool TouchMove = false;
        // Marks that the held unit was picked up or its route changed during this frame. Only then
        // does the second stage rebuild the path highlight, so the grid is not redrawn every frame
        // while the finger rests.
        bool bMoveActive = false;

        //サマナーウィンドウ表示時操作不可
        if (m_uiMng.IsCloseSummonList() == false) { return TouchMove; }

        // Each frame handles one phase. The state carried between phases lives in fields
        // (m_tmpMajin, m_startNode, m_isMove, m_nodeLinkedList), so Began must record a unit
        // before the Moved and Ended branches can do anything with it.
        switch (m_inputMng.TouchPhase)
        {
            case TouchPhase.Began:  //始まり
                // Cleared on every press, so Ended treats the touch as a tap unless a pickup
                // happens in between.
                m_isMove = false;
                //タッチした場所になにかあったら
                if (touchNode == null) { break; }
                // A press off the board or on a tutorial-blocked cell records nothing, so the
                // later phases of this touch have no unit to drag.
                if (TutorialController.IsNodeLimit(touchNode.NodePos)) { break; }

                m_isNodeMove = false;
                m_tmpMajin = touchNode.Majin;
                m_prevTouchNode = null;
                // The side allowed to drag: enemy units when m_isEnemy is set, player units
                // otherwise.
                Battle.ESummonerType sType = m_isEnemy ? Battle.ESummonerType.eEnemy : Battle.ESummonerType.ePlayer;

                //移動ぼすのをクリア
                currentMovableGrids.Clear();

                if (m_tmpMajin != null)
                {
                    // Only a unit with EnableMove on the side in turn is kept. Any other unit
                    // clears m_tmpMajin, so the drag branch ignores it and its release is handled
                    // as a tap.
                    if (m_tmpMajin.EnableMove && m_tmpMajin.Summoner == sType)
                    {
                        // Restarts the hold timer that the Moved branch compares against
                        // m_timePickUpMajin.
                        m_waitMove = 0;
                        m_startNode = touchNode;
                        m_startDirection = m_tmpMajin.Direction;
                        // Reachable cells are computed once per press. UpdateMoveNodes and
                        // SearchRoute accept only cells in this list for the rest of the drag.
                        currentMovableGrids = GetMovableGrids(m_tmpMajin, m_startNode.NodePos);
                    }
                    else { m_tmpMajin = null; }
                }

                break;
            case TouchPhase.Ended:  //終わり
                m_dispMajinInfo = Battle.EDispMajinInfo.eNone; //画面をタッチした時にステータスを消す					
                // No pickup happened since Began, so the release is a tap that selects, cycles or
                // toggles what is on the cell.
                if (m_isMove == false)
                {
                    // Read before the panel is closed, so the entry sound can still play when a
                    // tap only closes an open panel without selecting anything new.
                    bool isDispSummonListPanel = m_uiMng.IsDispUnitInfoPanel;
                    m_uiMng.CloseUnitInfoPanel();

                    //ボタンを離した時の処理
                    //タッチした場所になにもなかったらステータスを消す
                    if (touchNode == null)
                    {
                        m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                        if (m_actMajin != null)
                        {
                            SetActiveTargetAttackRange(m_actMajin, false);
                            CloseForecast();
                            m_actMajin = null;
                        }

                        // サマナーリスト関連のSE再生タイミング変更
                        if (isDispSummonListPanel) { Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_ENTER); }

                        break;
                    }
                    //タッチした場所に魔人がいたら
                    m_tmpMajin = GetMajinFromTouchNode(touchNode);

                    // Selecting a different unit, or tapping any cell that holds a weapon, first
                    // hides the active unit's attack targets and forecast.
                    if ((m_tmpMajin != null && m_tmpMajin != m_checkObj) || 
                        (touchNode.Weapons != null) )
                    {
                        if (m_actMajin != null)
                        {
                            SetActiveTargetAttackRange(m_actMajin, false);
                            CloseForecast();
                        }
                    }

                    if (m_tmpMajin != null)
                    {
                        // A newly tapped object replaces the selection and is shown in full.
                        // Tapping the current selection again toggles its display instead.
                        if (m_checkObj != m_tmpMajin)
                        {
                            if (m_checkObj != null) m_checkObj.SetSelectEnable(false);
                            m_checkObj = m_tmpMajin;
                            m_actMajin = m_tmpMajin;
                            m_dispMajinInfo = Battle.EDispMajinInfo.eDispAll;
                        }
                        else
                        {
                            // Repeat tap on the selected unit: it is shown again if hidden and
                            // hidden if shown.
                            if (m_dispMajinInfo == Battle.EDispMajinInfo.eNone)
                            {
                                m_actMajin = m_tmpMajin;
                                m_dispMajinInfo = Battle.EDispMajinInfo.eDispAll;
                            }
                            else
                            {
                                m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                            }
                        }
                    }
                    else if ((m_checkObj != touchNode.Weapons) && touchNode.Weapons != null)
                    {
                        // A hidden enemy weapon cannot be selected. The tap ends here, playing the
                        // entry sound only if a panel was just closed.
                        if (touchNode.Weapons.Summoner == Battle.ESummonerType.eEnemy &&
                             touchNode.Weapons.IsHide)
                        {
                            // サマナーリスト関連のSE再生タイミング変更
                            if (isDispSummonListPanel) { Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_ENTER); }

                            break;
                        }
                        if (m_checkObj != null) m_checkObj.SetSelectEnable(false);
                        m_checkObj = touchNode.Weapons;
                        m_dispMajinInfo = Battle.EDispMajinInfo.eDispAll;
                    }
                    else
                    {
                        // The same on/off toggle as for units, applied to a repeat tap on the
                        // selected weapon.
                        if (m_checkObj == touchNode.Weapons && touchNode.Weapons != null)
                        {
                            if (m_dispMajinInfo == Battle.EDispMajinInfo.eNone)
                            {
                                m_dispMajinInfo = Battle.EDispMajinInfo.eDispAll;
                            }
                            else
                            {
                                m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                            }
                        }
                        else
                        {
                            // サマナーリスト関連のSE再生タイミング変更
                            if (isDispSummonListPanel) { Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_ENTER); }

                            // Nothing selectable was found, for example after
                            // GetMajinFromTouchNode returned null at the end of its cycle, so the
                            // tap ends without the selection sound.
                            break;
                        }
                    }

                    // Reached only when the selection changed or was toggled.
                    Sound_Manager.SE.PlaySE(ESEKind.eSUMMON_ENTER);
                }
                else
                {
                    // 魔人を移動中だった時の処理
                    if (m_tmpMajin != null && m_nodeLinkedList.Count > 0)
                    {
                        // True here means the drop is treated as a completed move. That is the
                        // case when the path holds more than the start cell.
                        bool bIsOnOtherMajin = (m_nodeLinkedList.Count > 1);
                        // A path holding only the start cell, when the unit never reached an
                        // accepted target during this drag, still counts as a move if
                        // TutorialController.IsMoveWait() is true and GetNodeOnOjbectInAttackArea
                        // finds something. The unit can then act without leaving its cell.
                        if (bIsOnOtherMajin == false && m_isNodeMove == false)
                        {
                            if (TutorialController.IsMoveWait() == false)
                            {
                                bIsOnOtherMajin = false;
                            }
                            else
                            {
                                BattleGridNode matchNodeTmp = GetNodeOnOjbectInAttackArea(m_tmpMajin);
                                if (matchNodeTmp != null)
                                {
                                    bIsOnOtherMajin = true;
                                }
                            }
                        }
                        if (bIsOnOtherMajin)
                        {
                            // The last path cell must pass IsMoveTargetNode; otherwise the drop is
                            // rejected and the unit goes back to its start cell.
                            if (IsMoveTargetNode(m_nodeLinkedList.Last.Value, m_tmpMajin) == false)
                            {
                                bIsOnOtherMajin = false;
                            }
                        }

                        // A destination blocked by the tutorial also rejects the drop.
                        if (bIsOnOtherMajin && TutorialController.IsNodeLimit(m_nodeLinkedList.Last.Value.NodePos))
                        {
                            bIsOnOtherMajin = false;
                        }

                        // A completed move uses up the unit's EnableMove, while a rejected drop
                        // leaves it movable.
                        m_tmpMajin.EnableMove = !bIsOnOtherMajin;
                        TouchMove = bIsOnOtherMajin;

                        // 途中で柵の上の魔人と切り替わることから
                        // 直接選択したノードから逆順に武器がないノードまでを状態を維持
                        if (bIsOnOtherMajin)
                        {
                            LinkedListNode<BattleGridNode> itrNode = m_nodeLinkedList.Last;
                            // Walks back from the end of the path, past cells that hold a unit or
                            // a weapon that IsOnEnbale rejects for this unit's type and side, so
                            // the unit lands on the last cell it can stand on. Example: for a path
                            // start, A, B where B holds another unit, the unit lands on A.
                            while (itrNode.Value.Majin != null || (itrNode.Value.Weapons != null && itrNode.Value.Weapons.IsOnEnbale(m_tmpMajin.MajinType,m_tmpMajin.Summoner) == false ))
                                itrNode = itrNode.Previous;

                            {
                                // Snaps the unit onto the chosen cell and records the placement
                                // both in the cell and in the unit's NodePos.
                                m_tmpMajin.gameObject.transform.localPosition = itrNode.Value.gameObject.transform.localPosition;
                                itrNode.Value.Majin = m_tmpMajin;
                                //マスに魔人のノード情報を入れる
                                m_tmpMajin.NodePos = itrNode.Value.NodePos;
                                m_actMajin = m_tmpMajin;
                                Sound_Manager.SE.PlaySE(ESEKind.eACT);
                                {
                                    // The sent route runs from the list's first node to the cell
                                    // where the unit was placed, which may be earlier than the
                                    // last node after the backward walk.
                                    LinkedListNode<BattleGridNode> info = itrNode.List.First;
                                    List<SNodePos> newroute = new List<SNodePos>();
                                    {
                                        // Copies cell positions from the first path node up to and
                                        // including itrNode, so path cells beyond the landing cell
                                        // are not sent.
                                        while (info != null)
                                        {
                                            newroute.Add(info.Value.NodePos);
                                            if (info == itrNode) { break; }
                                            info = info.Next;
                                        }
                                    }
                                    // In co-op the route is sent unchanged, split into parallel
                                    // row and column arrays for the RPC.
                                    if (GameStateManager.IsCoopPlay)
                                    {
                                        int[] rootrows = new int[newroute.Count];
                                        int[] rootcols = new int[newroute.Count];

                                        for (int i = 0; i < newroute.Count; i++)
                                        {
                                            rootrows[i] = newroute[i].row;
                                            rootcols[i] = newroute[i].column;
                                        }

                                        PhotonDataBase.GetInst().GetMyPhotonView().RPC("MoveMajin", PhotonTargets.Others,
                                            rootrows, rootcols);
                                    }
                                    if (GameStateManager.IsPvP)
                                    {
                                        int[] rootrows = new int[newroute.Count];
                                        int[] rootcols = new int[newroute.Count];

                                        for (int i = 0; i < newroute.Count; i++)
                                        {
                                            rootrows[i] = newroute[i].row;
                                            // In PvP the columns are mirrored across the board
                                            // width and rows stay unchanged. For example, with
                                            // cGridColumnNum of 6, column 1 is sent as 4.
                                            rootcols[i] = Battle.cGridColumnNum - 1 - newroute[i].column;
                                        }
                                        PhotonDataBase.GetInst().GetMyPhotonView().RPC("MoveEnemyMajin", PhotonTargets.Others,
                                            rootrows, rootcols);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //敵の黒ブロを消す
                            for (LinkedListNode<BattleMajin> node = m_enemyMajins.First; node != null; node = node.Next)
                            {
                                // Rejected drop: the target markers and counter animations shown
                                // during the drag are removed from every enemy unit's cell and
                                // every weapon's cell, and the unit is then returned to
                                // m_startNode.
                                SetActiveTarget(m_gridMng.GetGridNode(node.Value.NodePos), false, m_tmpMajin);
                                node.Value.EnableCounterAnim(false);
                            }

                            // リセット
                            foreach (var w in m_weapons)
                            {
                                SetActiveTarget(m_gridMng.GetGridNode(w.NodePos), false, m_tmpMajin);
                            }
                            //予測戦闘結果のボックスを消す
                            CloseForecast();

                            // 初期位置に戻す
                            m_tmpMajin.NodePos = m_startNode.NodePos;
                            // The start cell was emptied at pickup, so the unit is put back into
                            // it here.
                            m_startNode.Majin = m_tmpMajin;
                            m_tmpMajin.gameObject.transform.position = m_startNode.transform.position;
                            m_actMajin = m_tmpMajin;

                            m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                        }

                        // Both outcomes end the drag. The selection highlight goes off and a
                        // release effect plays at m_actMajin, which both branches have just set to
                        // this unit.
                        m_tmpMajin.SetSelectEnable(false);

                        GameObject goReleaseEffect = Instantiate(m_prfReleaseEffect);
                        goReleaseEffect.transform.parent = this.gameObject.transform;
                        goReleaseEffect.transform.position = m_actMajin.gameObject.transform.position;
                        goReleaseEffect.transform.localScale = Vector3.one;

                        // エフェクト削除
                        if (m_catchEffectObj != null)
                        {
                            // The catch effect created at pickup is parented to the unit, so it is
                            // destroyed explicitly once the drag ends.
                            Destroy(m_catchEffectObj);
                            m_catchEffectObj = null;
                        }
                    }

                    if (m_actMajin != null)
                    {
                        m_actMajin.SetActiveNoticeMoving(false);
                    }
                    // Hides the clone piece placed on the start cell at pickup, along with the
                    // element icons shown at the same time.
                    m_cloneKomaObject.SetActive(false);
                    m_uiMng.HideFiveElementsIcon();
                }

                m_tmpMajin = null;
                // The finished path is handed to m_playerMoveNodeLinkedList node by node, because
                // m_nodeLinkedList is cleared next and reused by the following drag. This also
                // runs after a tap, when the path is empty.
                m_playerMoveNodeLinkedList.Clear();
                foreach (var item in m_nodeLinkedList) { m_playerMoveNodeLinkedList.AddLast(item); };

                m_nodeLinkedList.Clear();

                break;
            case TouchPhase.Moved:  //ドラックしたら
            case TouchPhase.Stationary:
                //魔人をタッチしていたら
                if (m_tmpMajin != null)
                {
                    //魔人のボタンを押して長押しの時間が経ったら
                    if (m_isMove == false)
                    {
                        if (m_actMajin != null)
                        {
                            SetActiveTargetAttackRange(m_actMajin, false);
                            CloseForecast();
                        }

                        // Hold time accumulates over Moved and Stationary frames. Pickup happens
                        // once it exceeds m_timePickUpMajin, or as soon as the finger leaves the
                        // start cell, which includes touching no cell at all (touchNode null).
                        m_waitMove += Time.deltaTime;
                        if (m_waitMove > m_timePickUpMajin
                        || m_startNode != touchNode)
                        {
                            m_actMajin = m_tmpMajin;
                            // The unit leaves its start cell: the cell no longer holds it and
                            // becomes the first path node. This keeps m_nodeLinkedList non-empty
                            // for the rest of the drag, which the Last accesses below rely on.
                            m_startNode.Majin = null;
                            m_nodeLinkedList.AddLast(m_startNode);

                            m_tmpMajin.SetSelectEnable(true);
                            if (m_checkObj != null)
                            {
                                m_checkObj.SetSelectEnable(false);
                                m_checkObj = null;
                            }
                            // From here on, later frames take the route-building branch, and Ended
                            // treats the release as a drop.
                            m_isMove = true;
                            bMoveActive = true;
                            m_uiMng.CloseUnitInfoPanel();
                            m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                            // 掴みエフェクト再生

                            GameObject catchEffect = Instantiate(m_prfCatchEffect);
                            catchEffect.transform.parent = m_tmpMajin.transform;
                            catchEffect.transform.position = m_actMajin.gameObject.transform.position;
                            catchEffect.transform.localScale = Vector3.one;
                            m_catchEffectObj = catchEffect;
                            m_actMajin.SetActiveNoticeMoving(true);
                            // The clone piece marks the start cell while the real unit follows the
                            // finger.
                            m_cloneKomaObject.transform.position = m_startNode.gameObject.transform.position;
                            m_cloneKomaObject.SetActive(true);
                            m_uiMng.DispFiveElementsIcon(m_playerSummoner.NodePos);
                        }
                    }
                    else
                    {
                        // UpdateMoveNodes fills a fresh list, and it replaces the current path
                        // only on success, so an invalid touch keeps the last good route.
                        LinkedList<BattleGridNode> newNodeLinkedList = new LinkedList<BattleGridNode>();
                        bool bIsTouchOnGrid = false;

                        // 移動中のルート検索
                        if (UpdateMoveNodes(m_tmpMajin, touchNode, newNodeLinkedList) == true)
                        {
                            m_nodeLinkedList = newNodeLinkedList;
                            bMoveActive = true;
                            bIsTouchOnGrid = true;
                        }

                        // Targets are rebuilt only when the path's end cell changed since the
                        // previous frame. m_prevTouchNode is null right after pickup, so the first
                        // drag frame always rebuilds.
                        if (m_prevTouchNode != m_nodeLinkedList.Last.Value)
                        {
                            if (m_nodeLinkedList.Count > 1)
                            {
                                // m_isNodeMove latches once the unit has reached any accepted
                                // target cell during this drag. It is reset only at the next
                                // Began.
                                if (IsMoveTargetNode(m_nodeLinkedList.Last.Value, m_tmpMajin))
                                {
                                    m_isNodeMove = true;
                                }
                            }

                            //攻撃できる相手を光らせる
                            foreach (var l in m_actMajin.AttackData.Range)
                            {
                                // Each Range offset becomes a board cell relative to the path end
                                // and the unit's facing. The lookup can yield null, which is
                                // skipped.
                                BattleGridNode n2 = m_gridMng.GetGridNode(Battle.GetDirectionNode(m_nodeLinkedList.Last.Value.NodePos, l, m_actMajin.Direction));
                                if (n2 != null && n2.Majin != null)
                                {
                                    // Units that IsTargetSummonerType accepts against the dragged
                                    // unit's side get their icon lit.
                                    if (IsTargetSummonerType(n2.Majin.Summoner, m_actMajin.Summoner))
                                    {
                                        n2.Majin.SetIconActive(true);
                                    }
                                }
                            }
                            // 直接攻撃範囲
                            SetEnabelDirectAttack(m_actMajin, m_nodeLinkedList.Last.Value.NodePos);

                            foreach (var l in m_actMajin.AttackData.Range)
                            {
                                // On the first rebuild there is no previous end cell, so the old
                                // targets are cleared around the start cell instead.
                                if (m_prevTouchNode == null) { m_prevTouchNode = m_startNode; }

                                // Uses the same offsets around the previous end cell, to clear the
                                // targets and counter animations the last rebuild showed.
                                BattleGridNode n = m_gridMng.GetGridNode(Battle.GetDirectionNode(m_prevTouchNode.NodePos, l, m_actMajin.Direction));
                                if (IsEnableAttackedNode(n) == false) { continue; }

                                SetActiveTarget(n, false, m_actMajin);
                                if (n.Majin != null)
                                {
                                    n.Majin.EnableCounterAnim(false);
                                }

                                // Friend units sharing the cell also stop their counter animation;
                                // sc_iFriendMaxNum bounds the slots checked.
                                for (int i = 0; i < BattleGridNode.sc_iFriendMaxNum; i++)
                                {
                                    if (n.GetFriendMajin(i) != null)
                                    {
                                        n.GetFriendMajin(i).EnableCounterAnim(false);
                                    }
                                }
                            }

                            CloseForecast();

                            //攻撃できる相手のノードだけの黒ブロックを出す
                            bool bEnabelActionAttack = m_actMajin.IsAction(BuffData.eCCCheckActionList.eAttack);
                            // Skipped when the finger is back on the start cell after the unit had
                            // already reached a target, so returning to the start shows no
                            // targets.
                            if ((m_nodeLinkedList.Count > 1) ||
                                (m_isNodeMove == false))
                            {
                                // 合体技
                                DispTeamSkill(m_nodeLinkedList.Last.Value.NodePos, m_actMajin);

                                foreach (var l in m_actMajin.AttackData.Range)
                                {
                                    BattleGridNode n = m_gridMng.GetGridNode(Battle.GetDirectionNode(m_nodeLinkedList.Last.Value.NodePos, l, m_actMajin.Direction));
                                    if (IsEnableAttackedNode(n) == false) { continue; }

                                    if (bEnabelActionAttack)
                                    {
                                        SetActiveTarget(n, true, m_actMajin);

                                        // Corpのチェック位置を変更
                                        LinkedListNode<BattleMajin> targetNode = (m_battleOrder != m_playerOrder) ? m_enemyMajins.First : m_playerMajins.First;
                                        DispChase(n, m_actMajin, m_nodeLinkedList.Last.Value.NodePos, targetNode);

                                        if (n.Majin != null)
                                        {
                                            if (n.Majin.Summoner != m_actMajin.Summoner)
                                            {
                                                Sound_Manager.SE.PlaySE(ESEKind.eROCK_OFFENCE);
                                            }

                                            // The counter animation is shown on a target for which
                                            // IsDamageByMajin holds at the path end and which
                                            // IsTargetSummonerType accepts against the dragged
                                            // unit's side.
                                            if (IsDamageByMajin(n.Majin, m_nodeLinkedList.Last.Value.NodePos) &&
                                                IsTargetSummonerType(m_actMajin.Summoner, n.Majin.Summoner))
                                            {
                                                n.Majin.EnableCounterAnim(true);
                                            }

                                        }
                                    }
                                }
                                DispForecastWeaponsAttack(m_tmpMajin, m_nodeLinkedList.Last.Value.NodePos);
                            }
                        }

                        if (touchNode != null)
                        {
                            Vector3 nodeTargetPos = m_nodeLinkedList.Last.Value.gameObject.transform.position;
                            Vector3 newPosition = m_inputMng.TouchPosW;
                            // The unit snaps to the path end when m_isTouchEvent is set or when
                            // the route did not change this frame. On a frame where the route
                            // changed, it follows the finger's world position instead.
                            if (m_isTouchEvent || (bIsTouchOnGrid == false))
                            {
                                //グリッド上にタッチしていた場合はグリッドの上に表示
                                m_tmpMajin.gameObject.transform.position = nodeTargetPos;
                            }
                            else
                            {
                                // グリッド以外の場所にタッチしていた場合はタッチした位置に表示
                                m_tmpMajin.gameObject.transform.position = newPosition;
                            }
                        }
                        // Info stays hidden while dragging, which also sends the second stage into
                        // its grid-redraw branch.
                        m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                        // データ更新
                        m_prevTouchNode = m_nodeLinkedList.Last.Value;
                    }
                }

                break;
        }

        // Second stage. With no info shown, the grid shows the drag path or goes idle; otherwise
        // the info state machine below runs.
        if (m_dispMajinInfo == Battle.EDispMajinInfo.eNone)
        {
            //タッチされていない魔人の当たり判定凍結
            if (m_nodeLinkedList.Count > 0)
            {
                // Redrawn only on frames with a pickup or a route change. The move range is drawn
                // from the start cell, each path cell is then marked eSummon with no delay, and
                // finally the attack range flashes from the path end in the unit's facing.
                if (bMoveActive && m_tmpMajin != null)
                {
                    m_gridMng.SetAllNodeStateIdle();

                    LinkedListNode<BattleGridNode> node = m_nodeLinkedList.First;
                    DispMoveRange(m_tmpMajin, node.Value.NodePos, false);

                    int i = 0;
                    while (node != null)
                    {
                        m_gridMng.SetNodeState(Battle.ENodeState.eSummon, node.Value.NodePos, -1.0f);
                        node = node.Next;
                        i++;
                    }

                    //攻撃範囲もまとめて表示(idle状態にしてから)
                    FlashingAttackRange(m_tmpMajin.AttackData, m_nodeLinkedList.Last.Value.NodePos, m_tmpMajin.Direction, Battle.ENodeState.eFlashing_attack);
                }
            }
            else
            {
                // With no drag path, every cell is reset to idle on each such frame.
                m_gridMng.SetAllNodeStateIdle();
            }

            // The selection is dropped whenever no info is shown.
            if (m_checkObj != null)
            {
                m_checkObj.SetSelectEnable(false);
                m_checkObj = null;
            }
        }
        else
        {
            switch (m_dispMajinInfo)
            {
                // eDispAll lasts one frame. It builds the panel, hologram and ranges for
                // m_checkObj and then moves to eDispWait, so they are built only once.
                case Battle.EDispMajinInfo.eDispAll:
                    m_gridMng.SetAllNodeStateIdle();
                    m_uiMng.CloseUnitInfoPanel();
                    // m_checkObj is cast according to ObjectType: eMajin goes to BattleMajin, and
                    // anything else goes to BattleWeapons.
                    if ( m_checkObj.ObjectType == Battle.EObjectType.eMajin )
                    {
                        if (m_actMajin != null)
                        {
                            SetActiveTargetAttackRange(m_actMajin, false);
                            CloseForecast();
                        }

                        BattleMajin info = (BattleMajin)m_checkObj;
                        // Both branches build the same hologram and panels, using TempDemonData in
                        // place of MajinData when it is present. The movable player unit that is
                        // also m_actMajin additionally resets m_prevDir to cNum.
                        if (info.Summoner == Battle.ESummonerType.ePlayer
                            && info.EnableMove
                            && m_actMajin == info)
                        {
                            m_dispMajinInfo = Battle.EDispMajinInfo.eDispWait;
                            m_prevDir = Battle.EDirection.cNum;
                            if( info.MajinData.TempDemonData != null )
                            {
                                m_objCutIn3D.CreateHolographyModel( info.MajinData.TempDemonData );
                            }
                            else
                            {
                                m_objCutIn3D.CreateHolographyModel(info.MajinData);
                            }
                            m_uiMng.CreateUnitInfoPanel(info);

                            // ホログラムUI
                            m_uiMng.CreateHolographyPanel(info.Summoner == Battle.ESummonerType.eEnemy ? m_enemySummoner : m_playerSummoner);
                        }
                        else
                        {
                            m_dispMajinInfo = Battle.EDispMajinInfo.eDispWait;
                            if (info.MajinData.TempDemonData != null)
                            {
                                m_objCutIn3D.CreateHolographyModel(info.MajinData.TempDemonData);
                            }
                            else
                            {
                                m_objCutIn3D.CreateHolographyModel(info.MajinData);
                            }
                            m_uiMng.CreateUnitInfoPanel(info);

                            // ホログラムUI
                            m_uiMng.CreateHolographyPanel(info.Summoner == Battle.ESummonerType.eEnemy ? m_enemySummoner : m_playerSummoner);
                        }

                        // The move range is drawn with a delay that grows with distance, and the
                        // attack range then flashes from the selected object's cell and facing.
                        DispMoveRange(info, m_checkObj.NodePos, true);
                        FlashingAttackRange(info.AttackData, m_checkObj.NodePos, m_checkObj.Direction, Battle.ENodeState.eFlashing_attack);

                    }
                    else
                    {
                        BattleWeapons w = (BattleWeapons)m_checkObj;
                        // A hidden enemy weapon shows neither its range nor its panel, but the
                        // state still moves to eDispWait.
                        if(w.Summoner != Battle.ESummonerType.eEnemy ||
                           w.IsHide == false )
                        {
                            // 武器の攻撃範囲を表示
                            FlashingAttackRange(w.AttackData, m_checkObj.NodePos, m_checkObj.Direction, w.GetRangeState());
                            m_uiMng.CreateUnitInfoPanel(m_checkObj);
                        }

                        m_dispMajinInfo = Battle.EDispMajinInfo.eDispWait;
                    }

                    break;
                case Battle.EDispMajinInfo.eAttackWait:
                    // Acts only when the current controller is the player side; otherwise the
                    // state keeps waiting.
                    if (m_curCtrl.m_summonerType == Battle.ESummonerType.ePlayer)
                    {
                        bool touchup = false;
                        //操作方法によって
                        if (m_curCtrl.m_controlType == EControlType.eManual)
                        {
                            if (m_battleConf == false) { m_selectNode = TouchSelectAttackNode(); touchup = (m_selectNode != null); }
                            else { touchup = true; }
                        }
                        else
                        {
                            m_selectNode = GetNodeOnOjbectInAttackArea(m_actMajin);
                            touchup = true;
                        }

                        // Once a target is decided, the attack is committed. EnableMove goes false
                        // so the unit cannot be dragged again, and only the chosen cell keeps its
                        // target marker.
                        if (touchup)
                        {
                            m_dispMajinInfo = Battle.EDispMajinInfo.eNone;
                            m_uiMng.SetEnableBtnOk(false);
                            m_enemySummoner.SetSelectEnable(false);
                            m_playerSummoner.SetSelectEnable(false);
                            m_subStep = 12;
                            m_battleConf = false;
                            m_actWeaponsIdx = 0;
                            m_actMajin.EnableMove = false;
                            //黒ブロックを消す
                            SetActiveTargetAttackRange(m_actMajin, false);
                            //攻撃したノード以外は消す
                            if (m_selectNode != null)
                            {
                                //ダメージが通る場合はできる敵に黒ブロックを表示
                                SetActiveTarget(m_selectNode, true, m_actMajin);
                            }
                            //予測戦闘結果のボックスを消す
                            CloseForecast();
                            m_uiMng.CloseUnitInfoPanel();
                        }
                    }
                    break;

                case Battle.EDispMajinInfo.eDispWait:   // IDLE状態
                    break;
            }
            // The selection highlight follows whether any info is being shown.
            if (m_checkObj != null) m_checkObj.SetSelectEnable(m_dispMajinInfo == Battle.EDispMajinInfo.eNone ? false : true);
        }


        // AppPause時のメジン情報の再描画

            if (m_AppPause)
            {
                // Consumed once after an app pause. An unfinished drag is cancelled by putting
                // m_PreTouchMajin back on m_startNode, with the same cleanup as a rejected drop.
                m_AppPause = false;
                if (m_isMove)
                {
                m_tmpMajin = m_PreTouchMajin;
                //ボタンを離した時の処理
                if (m_tmpMajin != null)
                        {
                            //敵の黒ブロを消す
                            for (LinkedListNode<BattleMajin> node = m_enemyMajins.First; node != null; node = node.Next)
                            {
                                SetActiveTarget(m_gridMng.GetGridNode(node.Value.NodePos), false, m_tmpMajin);
                                node.Value.EnableCounterAnim(false);
                            }

                            // リセット
                            foreach (var w in m_weapons)
                            {
                                SetActiveTarget(m_gridMng.GetGridNode(w.NodePos), false, m_tmpMajin);
                            }

                            //予測戦闘結果のボックスを消す
                            CloseForecast();

                            // 初期位置に戻す
                            m_tmpMajin.NodePos = m_startNode.NodePos;
                            m_startNode.Majin = m_tmpMajin;
                             m_tmpMajin.gameObject.transform.position = m_startNode.transform.position;
                            m_actMajin = m_tmpMajin;

                            m_dispMajinInfo = Battle.EDispMajinInfo.eNone;

                            m_tmpMajin.SetSelectEnable(false);

                            GameObject goReleaseEffect = Instantiate(m_prfReleaseEffect);
                            goReleaseEffect.transform.parent = this.gameObject.transform;
                            goReleaseEffect.transform.position = m_actMajin.gameObject.transform.position;
                            goReleaseEffect.transform.localScale = Vector3.one;

                            // エフェクト削除
                            if (m_catchEffectObj != null)
                            {
                                Destroy(m_catchEffectObj);
                                m_catchEffectObj = null;
                            }

                            if (m_actMajin != null)
                            {
                                m_actMajin.SetActiveNoticeMoving(false);
                            }
                            m_cloneKomaObject.SetActive(false);
                            m_uiMng.HideFiveElementsIcon();

                            m_tmpMajin = null;
                            m_playerMoveNodeLinkedList.Clear();
                            // Hands the path over and clears it, as Ended does.
                            foreach (var item in m_nodeLinkedList) { m_playerMoveNodeLinkedList.AddLast(item); };

                            m_nodeLinkedList.Clear();
                        }
                    }           
            }

        return TouchMove;
    }

    // 移動経由先のノードリストを更新
    bool UpdateMoveNodes(BattleMajin majin, BattleGridNode nodeTouched, LinkedList<BattleGridNode> ret)
    {
        // ret is emptied first, so a false return leaves it empty. A touch is rejected when it is
        // off the board, on a unit that IsTargetSummonerType accepts against the dragged unit's
        // side, outside currentMovableGrids, or on the current path end. Otherwise the route is
        // searched from the unit's NodePos rather than from the path end, so each accepted touch
        // yields a whole route from that cell.
        ret.Clear();

        // ノードがない
        if (nodeTouched == null) return false;

        // ノードが他の魔人がいる
        if (nodeTouched.Majin != null &&
            IsTargetSummonerType(nodeTouched.Majin.Summoner, majin.Summoner)) return false;

        // 移動可能範囲外
        if (currentMovableGrids.Any(p => (p.NodePos.row == nodeTouched.NodePos.row) &&
                                            (p.NodePos.column == nodeTouched.NodePos.column)) == false) return false;
        // 現状と同じ
        if (m_nodeLinkedList.Count > 0 &&
            m_nodeLinkedList.Last.Value == nodeTouched) return false;

        // 拾った魔人の現在位置からノードまでのルート検索
        return SearchRoute(majin.NodePos, nodeTouched.NodePos, ret);
    }

    // 移動時の強調をAccessNodesでチェック
    bool SearchRoute(SNodePos st, SNodePos end, LinkedList<BattleGridNode> ret)
    {
        // Both ends must lie in currentMovableGrids, so routes are searched only inside the range
        // fixed at Began.
        if (currentMovableGrids.Any(p => (p.NodePos.row == end.row) &&
                                        (p.NodePos.column == end.column)) == false) return false;

        if (currentMovableGrids.Any(p => (p.NodePos.row == st.row) &&
                                        (p.NodePos.column == st.column)) == false) return false;

        // マス内の場合は、そのまま
        if (st.row == end.row && st.column == end.column)
        {
            // When start equals end, the route is that single cell, as when the finger is dragged
            // back to the start.
            BattleGridNode gs = m_gridMng.GetGridNode(st);
            if (gs == null)
                return false;

            ret.AddLast(gs);
            return true;
        }

        // path maps each cell's Num to its step distance from end plus one, so end holds 1 and its
        // neighbours hold 2.
        Dictionary<int, int> path = new Dictionary<int, int>();
        List<SNodePos> current = new List<SNodePos>();
        current.Add(end);
        path[end.Num] = 1;
        // Spreads outward from end through neighbours inside the movable range, one ring per
        // round. The loop ends when a round adds nothing.
        while (current.Count > 0)
        {
            List<SNodePos> next = new List<SNodePos>();
            foreach (SNodePos p in current)
            {
                // 移動可能範囲外
                if (currentMovableGrids.Any(k => (k.NodePos.row == p.row) &&
                                                (k.NodePos.column == p.column)) == false) continue;


                BattleGridNode node = m_gridMng.GetGridNode(p);
                if (node == null) continue;

                // Every neighbour reached from p is offered p's value plus one.
                int value = path[p.Num] + 1;

                foreach (BattleGridNode near in node.NeighborNodes)
                {
                    if (near == null) continue;

                    // 移動可能範囲外
                    if (currentMovableGrids.Any(k => (k.NodePos.row == near.NodePos.row) &&
                                                    (k.NodePos.column == near.NodePos.column)) == false) continue;

                    int nearnum = near.NodePos.Num;
                    // A cell is updated and queued again only when a smaller value reaches it, so
                    // the values settle at shortest step counts inside the range.
                    if (!path.ContainsKey(nearnum) || value < path[nearnum])
                    {
                        path[nearnum] = value;
                        next.Add(near.NodePos);
                    }
                }
            }
            current = next;
        }

        // Walks from st toward end, each step moving to a neighbour with a lower value. Example:
        // st two steps from end holds 3; it steps to a neighbour holding 2 and then to end holding
        // 1, giving the route st, middle, end.
        SNodePos now = st;
        ret.Clear();
        while (true)
        {
            // st was never reached from end, so no route exists inside the range.
            if (!path.ContainsKey(now.Num))
                return false;

            BattleGridNode nownode = m_gridMng.GetGridNode(now);
            if (nownode == null)
                return false;

            ret.AddLast(nownode);
            if (now.row == end.row && now.column == end.column)
                return true;

            int curvalue = path[now.Num];
            foreach (BattleGridNode near in nownode.NeighborNodes)
            {
                if (near == null)
                    continue;

                int nearnum = near.NodePos.Num;
                if (!path.ContainsKey(nearnum))
                    continue;

                // Among neighbours with the same lowest value, the first one in NeighborNodes
                // order wins. If no neighbour is lower, now is unchanged and the walk returns
                // false.
                if (curvalue > path[nearnum])
                {
                    curvalue = path[nearnum];
                    now = near.NodePos;
                }
            }

            // 長さが変わっていない場合
            if (ret.Last.Value.NodePos.Num == now.Num)
                return false;
        }
    }

    // 選択したノードから魔人を取得
    BattleMajin GetMajinFromTouchNode(BattleGridNode node)
    {
        // m_dispMajinInfoType persists between calls, so each tap on a cell advances to that
        // cell's next occupied slot.
        BattleMajin ret = null;

        // 4人+自身+最後空振りで選択対象が回る
        do
        {
            // The index moves one step per loop, and any value past eNone wraps back to eFriend1.
            // The loop stops at the first occupant found or at eNone, which returns null so that
            // the next tap starts over.
            m_dispMajinInfoType++;
            if (m_dispMajinInfoType > EDispMajinInfoType.eNone) { m_dispMajinInfoType = EDispMajinInfoType.eFriend1; }
            switch (m_dispMajinInfoType)
            {
                case EDispMajinInfoType.eFriend1:
                case EDispMajinInfoType.eFriend2:
                case EDispMajinInfoType.eFriend3:
                case EDispMajinInfoType.eFriend4:
                    // Friend slots are read using the enum's numeric value as the slot index.
                    ret = node.GetFriendMajin((int)m_dispMajinInfoType);
                    break;

                case EDispMajinInfoType.eNone:
                    ret = null;
                    break;

                case EDispMajinInfoType.eMine:
                    ret = node.Majin;
                    break;
            }
            if (ret != null) { break; }
        }
        while (m_dispMajinInfoType != EDispMajinInfoType.eNone);

        return ret;
    }

    // 移動範囲を表示
    void DispMoveRange(BattleMajin majin, SNodePos basePos, bool isDelay = false)
    {
        // -1 is the delay used for every cell when isDelay is false.
        float time = -1f;
        LinkedList<BattleGridNode> accessedNodesList = GetMovableGrids(majin, basePos);

        foreach (BattleGridNode item in accessedNodesList)
        {
            SNodePos np = item.NodePos;

            if (isDelay)
            {
                // With isDelay, cells appear in rings by distance from basePos. A cell at Length 3
                // waits 2 × cIsDelayParam, and a neighbour at Length 1 waits 0.
                time = (np - basePos).Length - 1.0f;
                time *= cIsDelayParam;
            }

            m_gridMng.SetNodeState(Battle.ENodeState.eMove, np, time);
        }

        //移動できる武器の表示
        for (int i = 0; i < m_weapons.Count; i++)
        {
            // Every weapon updates its movable animation for this unit's side and type, whether or
            // not it lies in range.
            m_weapons[i].SetMoveEnbaleAnim(true, majin.Summoner,majin.MajinType);
        }
    }

    // 移動範囲の取得
    LinkedList<BattleGridNode> GetMovableGrids(BattleMajin majin, SNodePos basePos)
    {
        LinkedList<BattleGridNode> ret = new LinkedList<BattleGridNode>();

               // The base cell's node is added first, so the result starts from the unit's own
               // cell even when no step is allowed.
               ret.AddLast(m_gridMng.GetGridNode(basePos));

        //行動できる回数
        int iLimitedNum = Move.GetMoveNodesAccessNum(GetMajinMoveRange(majin));

        //指定されたマスの上下左右を調べる
        while (_GetMovableGrids(majin, basePos, iLimitedNum, ret) > 0);
        // By here the loop has called _GetMovableGrids until it returned 0, growing ret from the
        // base cell within the limit that Move.GetMoveNodesAccessNum derives from
        // GetMajinMoveRange.
        return ret;
    }
}
