/*
 * Drives one player's piece on the cooperative map as a per-frame state machine: Update reads
 * m_playerState and moves it through route preparation, the pointing-stick animation, the move
 * tween, arrival handling, battle setup and win or lose results. The route comes from SetRoute as
 * a list of spot ids. m_spotNum is the index of the piece's current entry in that list and is
 * mirrored into PhotonDataBase so other clients share it. Movement is chained through tween
 * callbacks: the stick tween calls OnAppearPointingStick, which starts the move tween, and that
 * tween's finish calls OnFinishedTween, which sets FINISHED_MOVE. Battle entry runs as coroutines
 * that wait on other players and a server request before changing scene, and results reach all
 * clients through Photon RPCs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RegionDefine;

public class PlayerPiece : MonoBehaviour
{
    /// <summary>
    /// Kinds of battle-log and chat messages. The INDICATE_* names are aliases that take the value
    /// of the MULTI_CHAT_CONQUER_* or ACTUATE_ARMS entry they are assigned, so they add no new
    /// values and MAX stays 32.
    /// </summary>
    public enum eMessageKind
    {
		NONE,
        WIN,
        LOSE,
        RESCUE,
        CLEAR,
        LEFT,
        RETURN,
        CONTINUE,
		MULTI_CHAT_BATTLE_ATTACK_MAJIN,
		MULTI_CHAT_BATTLE_COUNTER_MAJIN,
		MULTI_CHAT_BATTLE_CONNECTEDATTACK,
        MULTI_CHAT_BATTLE_BREAKE_ENEMY,
		MULTI_CHAT_BATTLE_SLAIN,
		MULTI_CHAT_BATTLE_ATTACK_ARMS,
		MULTI_CHAT_BATTLE_BREAKE_ENEMY_ARMS,
		MULTI_CHAT_BATTLE_SLAIN_ARMS,
		MULTI_CHAT_BATTLE_ATTACK_ENEMY,
		MULTI_CHAT_BATTLE_COUNTER_ENEMY,
		MULTI_CHAT_JOIN_BATTLE,
		MULTI_CHAT_BATTLE_ACTUATE_ARMS,
		MULTI_CHAT_CONQUER_SUPPLYBASE,
		MULTI_CHAT_CONQUER_HISUPPLYBASE,
		MULTI_CHAT_CONQUER_GUNBASE,
		MULTI_CHAT_CONQUER_HIGUNBASE,
		MULTI_CHAT_CONQUER_BASE,
		MULTI_CHAT_CONQUER_HIBASE,
		MULTI_CHAT_CONQUER_TERRITORY,
		MULTI_CHAT_CONQUER_HITERRITORY,
		MULTI_CHAT_CONQUER_TELECOMBASE,
		MULTI_CHAT_CONQUER_HITELECOMBASE,
		MULTI_CHAT_CONQUER_BRIDGEBASE,
		MULTI_CHAT_CONQUER_HIBRIDGEBASE,
        MAX,
		MULTI_CHAT_BATTLE_ACTIVE_WEAPON = MULTI_CHAT_BATTLE_ACTUATE_ARMS,
		INDICATE_SUPPLY_BASE = MULTI_CHAT_CONQUER_SUPPLYBASE,
		INDICATE_SUPPLY_BASE_HIGH = MULTI_CHAT_CONQUER_HISUPPLYBASE,
		INDICATE_FIELD_ARTILLERY = MULTI_CHAT_CONQUER_GUNBASE,
		INDICATE_FIELD_ARTILLERY_HIGH = MULTI_CHAT_CONQUER_HIGUNBASE,
		INDICATE_ENEMY_BASE = MULTI_CHAT_CONQUER_BASE,
		INDICATE_ENEMY_BASE_HIGH = MULTI_CHAT_CONQUER_HIBASE,
		INDICATE_ENEMY_POSITION = MULTI_CHAT_CONQUER_TERRITORY,
		INDICATE_ENEMY_POSITION_HIGH = MULTI_CHAT_CONQUER_HITERRITORY,
		INDICATE_ENEMY_COMMUNICATION_BASE = MULTI_CHAT_CONQUER_TELECOMBASE,
		INDICATE_ENEMY_COMMUNICATION_BASE_HIGH = MULTI_CHAT_CONQUER_HITELECOMBASE,
		INDICATE_ENEMY_CROSSLINKED_BASE = MULTI_CHAT_CONQUER_BRIDGEBASE,
		INDICATE_ENEMY_CROSSLINKED_BASE_HIGH = MULTI_CHAT_CONQUER_HIBRIDGEBASE,
    }
	
	/// <summary>
	/// Localization label keys ordered to match eMessageKind values 0 through 31. The eight entries
	/// from NONE to CONTINUE are empty, and MAX equals the array length of 32. Inserting an enum
	/// member without adding an entry here at the same position shifts every later label.
	/// MULTI_CHAT_JOIN_BATTLE maps to a key with a different name.
	/// </summary>
	public static readonly string[] sc_messageLocalizationLabelList = 
	{
		string.Empty,																						// NONE
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty,																						// CONTINUE

		"MULTI_CHAT_BATTLE_ATTACK_MAJIN",			// MULTI_CHAT_BATTLE_ATTACK_MAJIN
		"MULTI_CHAT_BATTLE_COUNTER_MAJIN",			// MULTI_CHAT_BATTLE_COUNTER_MAJIN
		"MULTI_CHAT_BATTLE_CONNECTEDATTACK",			// MULTI_CHAT_BATTLE_CONNECTEDATTACK
		"MULTI_CHAT_BATTLE_BREAKE_ENEMY",		// MULTI_CHAT_BATTLE_BREAKE_ENEMY
		"MULTI_CHAT_BATTLE_SLAIN",					// MULTI_CHAT_BATTLE_SLAIN
		"MULTI_CHAT_BATTLE_ATTACK_ARMS",			// MULTI_CHAT_BATTLE_ATTACK_ARMS
		"MULTI_CHAT_BATTLE_BREAKE_ENEMY_ARMS",		// MULTI_CHAT_BATTLE_BREAKE_ENEMY_ARMS
		"MULTI_CHAT_BATTLE_SLAIN_ARMS",			// MULTI_CHAT_BATTLE_SLAIN_ARMS
		"MULTI_CHAT_BATTLE_ATTACK_ENEMY",			// MULTI_CHAT_BATTLE_ATTACK_ENEMY
		"MULTI_CHAT_BATTLE_COUNTER_ENEMY",			// MULTI_CHAT_BATTLE_COUNTER_ENEMY
		"MULTI_CHAT_BATTLE_INFO_SUPPORTARRIVAL",		// MULTI_CHAT_JOIN_BATTLE
		"MULTI_CHAT_BATTLE_ACTUATE_ARMS",		// MULTI_CHAT_BATTLE_ACTUATE_ARMS
		"MULTI_CHAT_CONQUER_SUPPLYBASE",			// MULTI_CHAT_CONQUER_SUPPLYBASE
		"MULTI_CHAT_CONQUER_HISUPPLYBASE",				// MULTI_CHAT_CONQUER_HISUPPLYBASE
		"MULTI_CHAT_CONQUER_GUNBASE",				// MULTI_CHAT_CONQUER_GUNBASE
		"MULTI_CHAT_CONQUER_HIGUNBASE",			// MULTI_CHAT_CONQUER_HIGUNBASE
		"MULTI_CHAT_CONQUER_BASE",					// MULTI_CHAT_CONQUER_BASE
		"MULTI_CHAT_CONQUER_HIBASE",				// MULTI_CHAT_CONQUER_HIBASE
		"MULTI_CHAT_CONQUER_TERRITORY",				// MULTI_CHAT_CONQUER_TERRITORY
		"MULTI_CHAT_CONQUER_HITERRITORY",			// MULTI_CHAT_CONQUER_HITERRITORY
		"MULTI_CHAT_CONQUER_TELECOMBASE",				// MULTI_CHAT_CONQUER_TELECOMBASE
		"MULTI_CHAT_CONQUER_HITELECOMBASE",				// MULTI_CHAT_CONQUER_HITELECOMBASE
		"MULTI_CHAT_CONQUER_BRIDGEBASE",			// MULTI_CHAT_CONQUER_BRIDGEBASE
		"MULTI_CHAT_CONQUER_HIBRIDGEBASE",				// MULTI_CHAT_CONQUER_HIBRIDGEBASE
	};

    /// <summary>
    /// States of the machine in Update. Only PREPARE_MOVE, FINISHED_MOVE, BATTLE, WIN, RESCUE and
    /// LOSE do work there. Every other state, including MOVE, WAIT, BATTLING and GAMEOVER, is left
    /// as it is until a callback, coroutine or popup changes it.
    /// </summary>
    public enum ePlayerState
    {
        INIT=0,
        PREPARE_MOVE,
        MOVE,
	    WAIT,
        FINISHED_MOVE,
        BATTLE,
        BATTLING,
        WIN,
        LOSE,
        RESCUE,
        LEFT,
        RETURN,
        CONTINUE,
        GAMEOVER,
        CLEAR,    
    };
    [SerializeField]
    private PhotonDataBase.ePlayerNum m_playerNum;
    private ePlayerState m_playerState;
    /// <summary>
    /// Direction marker created on the first leg under an "Anchor" child, rotated toward the next
    /// spot, and destroyed after its reverse tween. Null means no marker exists.
    /// </summary>
    private GameObject pointingStick;
    /// <summary>
    /// Spot ids of the current route in travel order. Ids are 1-based, so a spot's object is
    /// SpotPoints[id - 1].
    /// </summary>
    private List<int> passSpots = new List<int>();
    /// <summary>
    /// Roads that received an arrow in SetRoute, kept so that RemoveArrow can take those arrows off
    /// again.
    /// </summary>
    private List<Road> passRoutes = new List<Road>();
    /// <summary>
    /// Index in passSpots of the spot the piece stands on. The next leg runs from
    /// passSpots[m_spotNum] to passSpots[m_spotNum + 1].
    /// </summary>
    private int m_spotNum;

    public ePlayerState PlayerState
    {
        get { return m_playerState; }
        set { m_playerState = value; }
    }

    /// <summary>
    /// Set when the piece stops for the player to choose a target. While it is true, PREPARE_MOVE
    /// does not start a new leg.
    /// </summary>
    public bool IsWaiting { get; set; }
    public int SavedLastSpotId { get; private set; }
    /// <summary>
    /// Counts spots, not legs. The go button is enabled only when this is above 1, meaning the
    /// route has at least one leg.
    /// </summary>
    public int RouteCount { get { return passSpots.Count; } }

    private void Start()
    {
        // Restores this player's route progress from the value shared through PhotonDataBase.
        m_spotNum = PhotonDataBase.GetInst().GetSpotNum(m_playerNum);
    }

    private void Update()
    {
        // Publishes the piece's local position through the local client's serialize view, but only
        // when that view belongs to this piece's player, so each client sends only its own piece.
        if (PhotonDataBase.GetInst() != null)
        {
            PhotonSerializeView pt = PhotonDataBase.GetInst().GetMyPhotonSerializeView();
            if (pt != null && pt.PlayerNum == m_playerNum)
            {
                pt.SetPosition(gameObject.transform.localPosition);
            }
        }

        // Once the room is being released, the piece stays in the waiting state and no other work
        // runs.
        if (PhotonDataBase.GetInst() == null || PhotonDataBase.GetInst().IsReleaseRoom)
        {
            IsWaiting = true;
            return;
        }

        if (CoopPlayManager.GetInst() == null)
            return;

        // When the shared time has run out, the state machine stops advancing.
        if (PhotonDataBase.GetInst().GetGameLimitTime() <= 0f) // 時間制限
            return;

        int tId;
        Spot targetSpot;
		
        // A loss is handled before the switch. The defeat spot is passSpots[0] when a route is
        // set, otherwise the stored spot id. That spot gets the LOSE icon on every client, the
        // loss is logged, and the piece shows its lose model. The state becomes GAMEOVER, which no
        // switch case handles, so the piece stays still until the continue popup's callback
        // returns it to PREPARE_MOVE with its normal model.
        if (m_playerState == ePlayerState.LOSE) 
        {
            int spotId;
            if (passSpots != null && passSpots.Count > 0)
            {
                spotId = passSpots[0];
            }
            else
            {
                spotId = PhotonDataBase.GetInst().GetSpotId(m_playerNum);
            }
            SetSpotProperties(Spot.eIconType.LOSE, m_playerNum, spotId);
            CoopPlayManager.GetInst().ShowPlayerPiece((int)m_playerNum);
			// 初期位置でやられた場合はスポット番号を変更（同期スクリプトに関係あるので、敗者が操作）
			PhotonDataBase.GetInst().SetSpotId(m_playerNum, (int)m_playerNum + 1);
            // The log still names the local spotId, not the id just stored.
            Spot spot = CoopPlayManager.GetInst().SpotPoints[spotId - 1];
			PhotonDataBase.GetInst().PhotonView.RPC("LoadSpotIconType", PhotonTargets.All, (int)IconSpotType.LOSE, spotId);
            PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, (int)m_playerNum, (int)eMessageKind.LOSE, spot.SpotName);
            m_playerState = ePlayerState.GAMEOVER;
            SetLoseObj(true);

            CoopPlayManager.GetInst().DispPopupContinue(
                delegate()
                {
                    m_playerState = ePlayerState.PREPARE_MOVE;
                    SetLoseObj(false);
                },
                null);
        }

        if(passSpots == null)
            return;

        int spotId1 = 0;
        int spotId2 = 0;

        switch (m_playerState)
        {
            case ePlayerState.PREPARE_MOVE:
                // With no route, the navigation prompt opens only on the frame that first sets
                // IsWaiting, so it is not reopened every frame.
                if (passSpots == null || passSpots.Count == 0)
                {
                    if (!IsWaiting)
                        CoopPlayManager.GetInst().ShowNaviSelectTarget();
                    IsWaiting = true;
                    return;
                }

                // Progress is read again from shared data because OnFinishedTween writes it there.
                m_spotNum = PhotonDataBase.GetInst().GetSpotNum(m_playerNum);
                // Example: route [5, 7, 9] has Count 3. At m_spotNum 2 the check 3 >= 3 holds, so
                // the stick is retracted, every client removes this player's arrows, and the go
                // button is enabled only if the route has more than one spot.
                if (m_spotNum + 1 >= passSpots.Count) // 目的地に着いた
                {
                    OnReapPointingStick();
                    IsWaiting = true;
                    CoopPlayManager.GetInst().ShowNaviSelectTarget();
                    PhotonDataBase.GetInst().PhotonView.RPC("RemoveAllArrow", PhotonTargets.All, (int)m_playerNum);
                    CoopPlayManager.GetInst().SetGoButton(m_playerNum, RouteCount > 1);
                    return;
                }

                // A waiting piece starts no leg until IsWaiting is cleared.
                if (IsWaiting)
                    return;
				
				// Before the boss has appeared, the piece does not step onto TARGET_SPOT_ID. It
				// stops one spot short, retracts the stick and waits.
				if (!PhotonDataBase.GetInst().IsAppearBoss
				 && passSpots[m_spotNum + 1] == CoopPlayManager.TARGET_SPOT_ID)
				{
                    OnReapPointingStick();
                    IsWaiting = true;
                    CoopPlayManager.GetInst().ShowNaviSelectTarget();
					return;
				}
				
                spotId1 = passSpots[m_spotNum];
                spotId2 = passSpots[m_spotNum + 1];

                // 次の位置へ進む
                if (pointingStick == null)
                {
                    // The anchor is a child of the piece at its origin, so rotating the anchor
                    // swings the stick around the piece.
                    GameObject stickAnchor = new GameObject("Anchor");
                    stickAnchor.transform.parent = transform;
                    stickAnchor.transform.localPosition = Vector3.zero;
                    stickAnchor.transform.localScale = Vector3.one;
                    pointingStick = CoopPlayManager.GetInst().CreatePointingStick(stickAnchor);

                }
                Vector3 a = CoopPlayManager.GetInst().SpotPoints[spotId1 - 1].transform.localPosition;
                Vector3 b = CoopPlayManager.GetInst().SpotPoints[spotId2 - 1].transform.localPosition;
                // Vector3.Angle gives an unsigned angle of 0 to 180 degrees from up to the leg
                // direction, so legs that go right are mirrored to 360 - angle. Example: a leg
                // pointing straight right gives 90, which becomes 270, and a 270 degree turn about
                // z points the anchor's up axis right. A leg pointing left stays at 90.
                float angle = Vector3.Angle(new Vector3(0,1,0), b - a);
                if (a.x < b.x)
                {
                    angle = 360 - angle;
                }
                pointingStick.transform.parent.eulerAngles = new Vector3(0, 0, angle);
                // The stick slides in from (0, -65). When it finishes, OnAppearPointingStick
                // starts the actual move, and the state stays WAIT until then.
                TweenPosition stickTween = pointingStick.GetComponent<TweenPosition>();
                stickTween.from = new Vector3(0, -65, 0);
                stickTween.SetOnFinished(new EventDelegate(this, "OnAppearPointingStick"));
                stickTween.ResetToBeginning();
                stickTween.PlayForward();
                m_playerState = ePlayerState.WAIT;
				// The destination id is stored now, before the move ends, so FINISHED_MOVE and
				// BATTLE read the spot the piece is arriving at.
				PhotonDataBase.GetInst().SetSpotId(m_playerNum, spotId2);
                break;
            case ePlayerState.MOVE:
                break;
            case ePlayerState.FINISHED_MOVE:
				// Decides what happens at the arrival spot. A location with a nonzero BATTLE_CN
				// goes to BATTLE unless it is already occupied. Spots 1 to 4 and occupied spots
				// continue the route. Any other spot is occupied at once, map data is restored for
				// this player, and the result is WIN.
				tId = PhotonDataBase.GetInst().GetSpotId(m_playerNum);
                SpotData spotData = CoopPlayManager.CurrentMap.GetSpotWithSpotId(tId);
                if(spotData != null && spotData.Location.BATTLE_CN != 0)
                {
				    m_playerState = PhotonDataBase.GetInst().GetIsSpotOccupied(tId) ? ePlayerState.PREPARE_MOVE : ePlayerState.BATTLE;		// 戦闘マス
                }
				else if(tId >= 1 && tId <= 4 || PhotonDataBase.GetInst().GetIsSpotOccupied(tId))
                {
                    m_playerState = ePlayerState.PREPARE_MOVE;	// スタート位置orすでに解放済みなら再計算に戻る
                }
                else
                {
				    CoopPlayManager.SetOccupy(tId);
				    CoopPlayManager.GetInst().RestoreData(CoopPlayManager.eRestoreMode.MAP, (int)m_playerNum);
                    m_playerState = ePlayerState.WIN;			// 非戦闘マス
					CoopPlayManager.GetInst().SetGoButton(m_playerNum, RouteCount > 1);
                }
				
				// Precedence makes this (not BATTLE and IsWaiting) or WIN. The stick is retracted
				// on a win or while waiting, but stays out when a battle is about to start.
				if (m_playerState != ePlayerState.BATTLE && IsWaiting || m_playerState == ePlayerState.WIN)
				{
                    OnReapPointingStick();
				}
                break;
            case ePlayerState.BATTLE:
				// Checks run in order, and each one that matches returns before the battle. Start
				// spots 1 to 4 never fight. A spot already in the eOccupy state returns the piece
				// to routing. The target spot with an icon makes the piece clear its arrows and
				// wait, but only before the boss appears. An OCCUPY icon ends the game on the
				// target spot and skips the battle elsewhere.
				tId = PhotonDataBase.GetInst().GetSpotId(m_playerNum);
				targetSpot = CoopPlayManager.GetInst().SpotPoints[tId - 1];
                if(tId == 1 || tId == 2 || tId == 3 || tId == 4)
                {
                     m_playerState = ePlayerState.PREPARE_MOVE; // 戦闘マスだが、アイコンが出ていない
                     return;
                }
				
				if (PhotonDataBase.GetInst().GetSpotHaveBattle(tId) == ESpotState.eOccupy)
				{
					m_playerState = ePlayerState.PREPARE_MOVE; // 他のプレイヤーが占領
					return;
				}
                        
				// When the target spot has an icon and the boss has appeared, neither branch
				// returns and the battle starts.
				if (tId == CoopPlayManager.TARGET_SPOT_ID
				 && targetSpot.IconType != Spot.eIconType.NONE)
				{
					if (!PhotonDataBase.GetInst().IsAppearBoss) // まだボスが出現していない
		            {
			            PhotonDataBase.GetInst().PhotonView.RPC("RemoveAllArrow", PhotonTargets.All, (int)m_playerNum);
			            m_playerState = ePlayerState.PREPARE_MOVE;
			            IsWaiting = true;
			            OnReapPointingStick();
						return;
					}
				}
				else if (targetSpot.IconType == Spot.eIconType.OCCUPY)
				{
					if (tId == CoopPlayManager.TARGET_SPOT_ID)
					{
						m_playerState = ePlayerState.CLEAR;
					}
					else
					{
						m_playerState = ePlayerState.PREPARE_MOVE; // スポットはあるが、マーカーは表示されていない
					}
					return;
				}
				// The coroutine is started once, because BATTLING does nothing in Update.
				StartCoroutine(WaitAllowBattle(tId, targetSpot.Data.Location.NO));
				m_playerState = ePlayerState.BATTLING;
                break;
            case ePlayerState.BATTLING:
                break;
            case ePlayerState.WIN:
                // The result spot is passSpots[0] when a route is set, otherwise the stored spot
                // id. A spot with an icon logs CLEAR or WIN to all clients. TARGET_SPOT_ID gives
                // CLEAR with or without an icon, and any other spot returns to PREPARE_MOVE.
                if (passSpots != null && passSpots.Count > 0)
                {
                    tId = passSpots[0];
                }
                else
                {
                    tId = PhotonDataBase.GetInst().GetSpotId(m_playerNum);
                }
                targetSpot = CoopPlayManager.GetInst().SpotPoints[tId - 1];
				if (targetSpot.IconType != Spot.eIconType.NONE)
				{
                    if (tId == CoopPlayManager.TARGET_SPOT_ID)
					{
                    PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, (int)m_playerNum, (int)eMessageKind.CLEAR, targetSpot.SpotName);      
	                    m_playerState = ePlayerState.CLEAR;
					}
					else
					{
                    PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, (int)m_playerNum, (int)eMessageKind.WIN, targetSpot.SpotName);      
	                    m_playerState = ePlayerState.PREPARE_MOVE;
	                }
				}
				else if (tId == CoopPlayManager.TARGET_SPOT_ID)
				{
                    m_playerState = ePlayerState.CLEAR;
				}
				else
				{
	                m_playerState = ePlayerState.PREPARE_MOVE;
				}
                break;
            case ePlayerState.LOSE:
                break;
            case ePlayerState.RESCUE:
                // Uses the current route spot: it broadcasts the rescue icon type, sets the RESCUE
                // icon, logs a RESCUE message to all clients and returns to PREPARE_MOVE, all in
                // one frame.
                spotId1 = passSpots[m_spotNum];
                targetSpot = CoopPlayManager.GetInst().SpotPoints[spotId1 - 1];
				PhotonDataBase.GetInst().PhotonView.RPC("LoadSpotIconType", PhotonTargets.All, (int)IconSpotType.RESCUE, spotId1);
                SetSpotProperties(Spot.eIconType.RESCUE, m_playerNum, spotId1);
                    PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, (int)m_playerNum, (int)eMessageKind.RESCUE, targetSpot.SpotName);          
                m_playerState = ePlayerState.PREPARE_MOVE;
                break;
            case ePlayerState.CLEAR:
                break;
        }
    }

    /// <summary>
    /// Moves the piece from start to end over sec seconds with its TweenPosition and sets MOVE.
    /// endSpotId is bound as the parameter of the OnFinishedTween callback. The returned tween lets
    /// the caller follow the progress, as CountdownTime does.
    /// </summary>
    public TweenPosition TweenStart(Vector3 start, Vector3 end, int sec, int endSpotId = -1)
    {
        m_playerState = ePlayerState.MOVE;
        TweenPosition tp = GetComponent<TweenPosition>();
        tp.from = start;
        tp.to = end;
        tp.ResetToBeginning();
        tp.duration = sec;
        EventDelegate d = new EventDelegate(this, "OnFinishedTween");
        d.parameters[0].value = endSpotId;
        tp.SetOnFinished(d);
        tp.PlayForward();
        return tp;
    }

    /// <summary>
    /// Advances the route index by one leg and publishes it twice: into this player's slot of the
    /// shared per-player array, and as the single spot number. Example: m_spotNum 0 becomes 1, and
    /// spotArr[(int)m_playerNum] is set to 1 before the array is written back.
    /// </summary>
    private void OnFinishedTween(int endSpotId)
    {
        // プレイヤー位置更新
        m_playerState = ePlayerState.FINISHED_MOVE;
        //プレイヤーのマスまで進んだ数 を進める
        m_spotNum++;
        int[] spotArr = PhotonDataBase.GetInst().GetSpotNumArr();
        spotArr[(int)m_playerNum] = m_spotNum;
        PhotonDataBase.GetInst().SetSpotNumArr(spotArr);
        PhotonDataBase.GetInst().SetSpotNum(m_spotNum);
    }

    /// <summary>
    /// Broadcasts the spot's icon type to all clients. It returns without sending when
    /// PhotonDataBase or its PhotonView is missing.
    /// </summary>
    private void SetSpotProperties(Spot.eIconType iconType, PhotonDataBase.ePlayerNum playerNum, int spotId)
    {
        if (PhotonDataBase.GetInst() == null)
        {
            return;
        }
        if (PhotonDataBase.GetInst().PhotonView == null)
        {
            return;
        }
        PhotonDataBase.GetInst().PhotonView.RPC("SetSpotIconType", PhotonTargets.All, spotId, (int)iconType);
    }

    /// <summary>
    /// Runs when the stick has finished sliding in and starts the move along the current leg. The
    /// duration is the road's LENGTH, or 1 second when no road joins the two spots. The road
    /// countdown starts only on the client whose own view matches this player.
    /// </summary>
    private void OnAppearPointingStick()
    {
        if (CoopPlayManager.GetInst() == null || CoopPlayManager.GetInst().ViewCoopMap == null)
        {
            return;
        }

        int spotId1 = passSpots[m_spotNum];
        int spotId2 = passSpots[m_spotNum + 1];
        int sec = 1;
        Road road = CoopPlayManager.GetInst().ViewCoopMap.GetRoadWithSpotId(spotId1, spotId2);
        if (road != null)
        {
            sec = road.Data.Road.LENGTH;
        }
        TweenPosition tween = TweenStart(CoopPlayManager.GetInst().SpotPoints[spotId1 - 1].transform.localPosition, CoopPlayManager.GetInst().SpotPoints[spotId2 - 1].transform.localPosition, sec);

        if (PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetMyPhotonView() != null)
        {
            PhotonSerializeView pt = PhotonDataBase.GetInst().GetMyPhotonView().GetComponent<PhotonSerializeView>();
            if (pt != null && m_playerNum == pt.PlayerNum)
            {
                StartCoroutine(CountdownTime(road, tween, m_spotNum));
            }
        }
    }

    /// <summary>
    /// Gives the road the remaining fraction of the move each frame: a tweenFactor of 0.25 gives
    /// 0.75. The loop ends when the tween is disabled or when m_spotNum moves past the leg it
    /// started on, and the road is then set to 1.
    /// </summary>
    private IEnumerator CountdownTime(Road road, TweenPosition tween, int currentSpotNum)
    {
        if (road == null || tween == null) yield break;

        while (currentSpotNum == m_spotNum && tween.enabled)
        {
            road.SetTime(1 - tween.tweenFactor);
            yield return null;
        }

        road.SetTime(1);
    }

    /// <summary>
    /// Retracts the stick by playing its tween backward from a start point moved to (0, -1034),
    /// then destroys the stick when that finishes. Returns at once when no stick exists.
    /// </summary>
    private void OnReapPointingStick()
    {
        if (pointingStick == null)
        {
            return;
        }
        TweenPosition tween = pointingStick.GetComponent<TweenPosition>();
        tween.SetOnFinished(new EventDelegate(this, "OnDestroyPointingStick"));
        tween.from = new Vector3(0, -1034, 0);
        tween.PlayReverse();
    }

    /// <summary>
    /// After Destroy, Unity treats the field as null, so PREPARE_MOVE creates a new stick for the
    /// next leg.
    /// </summary>
    private void OnDestroyPointingStick()
    {
        Destroy(pointingStick);
    }

    /// <summary>
    /// Replaces the route. Old arrows are removed first, then one arrow is made for each
    /// consecutive pair, so n spots give n - 1 arrows and an empty or one-spot list gives none. The
    /// given list itself is stored, not a copy.
    /// </summary>
    public void SetRoute(List<int> spotIds)
    {
        RemoveArrow();
        passSpots = spotIds;

        if (CoopPlayManager.GetInst() != null)
        {
            for (int i = 0; i < passSpots.Count - 1; i++)
            {
                Road road = CoopPlayManager.GetInst().MakeArrow((int)passSpots[i], (int)passSpots[i + 1], m_playerNum);
                if (road != null)
                {
                    passRoutes.Add(road);
                }
            }
        }
    }

    /// <summary>
    /// Also empties passSpots with Clear, which empties the very list object that SetRoute was
    /// given.
    /// </summary>
    public void RemoveArrow()
    {
        foreach (Road road in passRoutes)
        {
            if (road != null)
            {
                road.RemoveArrow(m_playerNum);
            }
        }
        passRoutes.Clear();
        passSpots.Clear();
    }

    /// <summary>
    /// Keeps the route's final spot id. An empty route leaves the previous value in place.
    /// </summary>
    public void SaveCurrentRoute()
    {
        if (passSpots.Count > 0)
        {
            SavedLastSpotId = passSpots[passSpots.Count - 1];
        }
    }

    /// <summary>
    /// Switches between the "player_2" and "player_3" children. A child that is not found is
    /// skipped.
    /// </summary>
    public void SetLoseObj(bool bLose)
    {
        Transform oPlayerNormal = transform.Find("player_2");
        Transform oPlayerLose = transform.Find("player_3");

        if (oPlayerNormal != null)
        {
            oPlayerNormal.gameObject.SetActive(!bLose);
        }
        if (oPlayerLose != null)
        {
            oPlayerLose.gameObject.SetActive(bLose);
        }
    }

    /// <summary>
    /// Marks this player's controller and the shared flags as in battle for the spot, then waits
    /// each frame until IsWaitBattleAllow is cleared. It then runs NetStartCoopBattle to the end
    /// and reads the bool it last yielded through co.Current. False undoes the battle marks and
    /// returns to PREPARE_MOVE. True sets the spot's battle and CAPTURE icons and switches to the
    /// battle scene.
    /// </summary>
    private IEnumerator WaitAllowBattle(int spotId, int locationNo)
    {
        PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo = spotId;
        PhotonDataBase.GetInst().SetIsBattle(true);
        CoopPlayManager.BattleNo = locationNo;

        NW_BattleController ctrl = PhotonDataBase.GetInst().GetMyBattleController();
        if (ctrl != null)
        {
            ctrl.IsWaitBattleAllow = true;
            while (ctrl.IsWaitBattleAllow)
            {
                yield return null;
            }
        }

        // If time ran out while waiting, the coroutine ends without sending a request or changing
        // state.
        if (PhotonDataBase.GetInst().GetGameLimitTime() <= 0f) // 時間制限
            yield break;
  
        IEnumerator co = NetStartCoopBattle();
        yield return StartCoroutine(co);
        if (!(bool)co.Current)
        {
            m_playerState = ePlayerState.PREPARE_MOVE;
            PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo = -1;
            PhotonDataBase.GetInst().SetIsBattle(false);
            CoopPlayManager.BattleNo = -1;
            yield break;
        }

        PhotonDataBase.GetInst().PhotonView.RPC("LoadSpotIconType", PhotonTargets.All, (int)IconSpotType.BATTLE, spotId);
        SetSpotProperties(Spot.eIconType.CAPTURE, m_playerNum, spotId);
        Scenes.Change(ESceneID.eBATTLE);
    }

    /// <summary>
    /// 戦闘
    /// サバから敵が返ってくるのを待つ
    /// </summary>
    private IEnumerator NetStartCoopBattle()
    {
        bool isError  = false;

        // #####バトルエリア先頭プレイヤー算出
        bool isFirest = true;
        // A player goes first only if it is a battle-area leader and no other leader in the same
        // area has a lower photonView ownerId. Its own controller has an equal id and does not
        // count. Example: leaders with owner ids 2 and 5 in one area make 2 first. Null players
        // and null player objects are skipped.
        NW_BattleController myCtrl = PhotonDataBase.GetInst().GetMyBattleController();
        if (myCtrl.m_isBattleAreaLeader)
        {
            foreach (PhotonUserData tmpData in PhotonDataBase.GetInst().GetPhotonPlayerList())
            {
                if (tmpData == null || tmpData.gameObject == null)
                {}
                else 
                {
                    NW_BattleController tmpCtrl = tmpData.gameObject.GetComponent<NW_BattleController>();
                    
                    if (tmpCtrl.m_battleAreaNo == myCtrl.m_battleAreaNo) 
                    {
                        if (tmpCtrl.m_isBattleAreaLeader)
                        {
                            if (tmpCtrl.photonView.ownerId < myCtrl.photonView.ownerId)
                            {
                                isFirest = false;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else 
        {
            isFirest = false;
        }
        
        // A spot that already has a battle makes even the first player join instead of starting
        // one.
        bool isSpotHasBattle = PhotonDataBase.GetInst().GetIsSpotHaveBattle(myCtrl.m_battleAreaNo);
        
        //最初のプレイヤーはバトルリクエスト
        if (isFirest && !isSpotHasBattle)
        {
            // The first player marks the spot eHaveBattle on all clients, sends the start request
            // and waits while the network manager is busy. It then marks the spot eOccupy whether
            // or not the request reported an error, and that state releases the joiners.
            myCtrl.photonView.RPC("SetIsSpotHaveBattle", PhotonTargets.All, myCtrl.m_battleAreaNo, ((int)ESpotState.eHaveBattle));
            
            BRARIVEL.Net.ReqTacticsBattleStart req = new BRARIVEL.Net.ReqTacticsBattleStart();
            req.TACTICS_ID   = GameStateManager.TacticsId;
            req.LOCATION_NO  = CoopPlayManager.BattleNo;
            req.OnFinishEvent += delegate(bool error){
                isError = error;
            };
            BRARIVEL.Net.NetworkManager.ConnectBy(req);
            
            while (BRARIVEL.Net.NetworkManager.IsExec)
            {
                yield return null;
            }

            myCtrl.photonView.RPC("SetIsSpotHaveBattle", PhotonTargets.All, myCtrl.m_battleAreaNo, ((int)ESpotState.eOccupy));
        }
        else
        {
            // Joiners wait until the spot's state reaches eOccupy by integer value, then send a
            // join request with the same tactics id and location number.
            while ((int)PhotonDataBase.GetInst().GetSpotHaveBattle(myCtrl.m_battleAreaNo) < (int)ESpotState.eOccupy)
            {
                yield return null;
            }
            
            BRARIVEL.Net.ReqTacticsBattleJoin req = new BRARIVEL.Net.ReqTacticsBattleJoin();
            req.TACTICS_ID   = GameStateManager.TacticsId;
            req.LOCATION_NO  = CoopPlayManager.BattleNo;
            req.OnFinishEvent += delegate(bool error){
                isError = error;
            };
            BRARIVEL.Net.NetworkManager.ConnectBy(req);
            
            while (BRARIVEL.Net.NetworkManager.IsExec)
            {
                yield return null;
            }
        }
        
        // The request callbacks set isError. This final value is what WaitAllowBattle reads: true
        // only with no error and no multiplay cancel.
        yield return !isError && !BRARIVEL.Net.NetworkManager.IsMultiplayCancel;
        yield break;
    }
}
