/*
 * Runs the cooperative quest screen from the room lobby through the shared map to clear, game over
 * or retreat, on top of the Photon room state kept in PhotonDataBase. Awake builds the map view
 * and finds the goal spot. Start either opens a fresh lobby or resumes the map after a battle.
 * Update polls the shared flags each frame to fire clear, game over, the boss reveal and the lobby
 * countdown. Player slots 0 to 3 index the info panels, the map pieces and the per-player arrays,
 * and changes made by the local player are mostly broadcast by RPC so every client applies them.
 * Server requests run as coroutines through Connect, whose last yielded bool reports success.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes.Tactics;
using BRARIVEL.Net.Master;

// *******************************************************************************
// 協力クエストプレイ管理クラス
// *******************************************************************************
public class CoopPlayManager : MonoBehaviour {
	//--------------------------
	//変数
	//--------------------------
	public UILabel    		 	m_labMessage;

	/// <summary>
	/// Indexed by player slot; SetReadyBtnEnable shows and enables only the button whose index
	/// matches the local player's slot and hides the rest.
	/// </summary>
	[SerializeField] private UIButton[] m_playerReadyBtnList;
    /// <summary>
    /// One panel per slot, indexed by the cast player number, so the array must hold PLAYER_MAX
    /// entries; the range checks in InitPlayerInfo, SetPlayerInfo and SetPlayerInfo2 guard against
    /// indices outside 0 to 3.
    /// </summary>
    [SerializeField] private Item_MultiplayCoopMissionPlayerInfo[] m_playerInfoList = new Item_MultiplayCoopMissionPlayerInfo[PLAYER_MAX];
    /// <summary>
    /// Name colours picked by SetAllPlayerInfo: index 0 is opaque black for normal names, index 1
    /// opaque red when GameDefine.IsNameRed accepts the player's EscapeLastPvP property.
    /// </summary>
    public Color[] m_NameColor = new Color[] { new Color(0.0f, 0.0f, 0.0f, 1.0f), new Color(1.0f, 0.0f, 0.0f, 1.0f) };
    public GameObject 		m_objLampOff;
	public UILabel			m_labRoomID;
	public GameObject		m_coopMap;
	public GameObject		m_prfObj;
	public GameObject		m_prfResultObj;
	public GameObject		m_parentObj;
	public UIButton			m_btnBack;
    public GameObject       m_lobbyTimer;
    public GameObject       m_viewMultiplayApPrefab;

    /// <summary>
    /// Does nothing outside the lobby, so the attack button cannot be shown again once the map
    /// phase has hidden it.
    /// </summary>
    public void SetMasterUIButton(bool flag)
    {
        if (!this.IsLobby) return;
        this.m_btnAttackt.SetActive(flag);
    }
    
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInst returns null before this screen wakes and
    /// after it is destroyed; static callers must allow for that.
    /// </summary>
    private static CoopPlayManager	g_scrInst;

    public static CoopPlayManager GetInst()
    {
        return g_scrInst;
    }
	
	// constant value -----
	private const float              LIMIT_TIME  = 3600.0f;
	/// <summary>
	/// Seconds a navigation message stays up; OnShowNavi copies it into the float m_naviTime, which
	/// Update or CountNaviTime counts down.
	/// </summary>
	private const int                NAVI_TIME   = 2;
	private const int                PLAYER_MAX  = 4;
    private const int                m_AttackPlayerAlone = 1;

    public const int                BATTLE_LOG_LABEL_MAX = 3;
    /// <summary>
    /// Default for RestoreData's playerNum, meaning every slot is restored and the name banners and
    /// spot icons are refreshed too.
    /// </summary>
    public const int                NONE                = -1;
    public const int                MIN_ENEMY_ID        = 5;
    // --------------------
	
	private bool			 m_isLobby 		 = true;
	public bool				 IsLobby{get{ return m_isLobby; }}
	/// <summary>
	/// Only the master client's Update counts this down and broadcasts it; the other clients
	/// receive the value through SetTime.
	/// </summary>
	private float   		 m_limitTime	 = LIMIT_TIME;
	/// <summary>
	/// Slot of the local player. Start reads it from the local serialize view and AddPlayer
	/// overwrites it; while it is NONE, Attack and OnAttack return at once.
	/// </summary>
	private PhotonDataBase.ePlayerNum m_myPlayerNum = PhotonDataBase.ePlayerNum.NONE;
	private bool			 m_isStart		 = false;
	private float			 m_naviTime		 = 0.0f;
    /// <summary>
    /// Set when StartRetreatScene or TimeOut has already disconnected, so GoBackLobby flags the
    /// return to the multiplayer lobby instead of disconnecting a second time.
    /// </summary>
    private bool             bAlreadyDisconnect  = false;
    /// <summary>
    /// Grace time in seconds for the local player's id to show up in the shared player id array
    /// before Update reports a failed entry.
    /// </summary>
    private float            m_firstConnectTimeout = 1f;

	/// <summary>
	/// Set by Update when the shared clear flag is first seen; KickOut reads it to skip the
	/// kick-out notice after a clear.
	/// </summary>
	public bool				 IsGameClear	 { get; private set; }
	
    /// <summary>
    /// These three properties read through m_coopMapScript, so they throw if used before Awake has
    /// instantiated the map.
    /// </summary>
    public Spot[] SpotPoints { get { return this.m_coopMapScript.m_spot_points; } }
    public PlayerPiece[] PlayerPieceObj { get { return this.m_coopMapScript.m_playerPieceObj; } }
    public View_CoopMap ViewCoopMap { get { return this.m_coopMapScript; } }

    private View_CoopMap     m_coopMapScript;
	private UIButton 		 m_uiBtnAttack;
	private Multiplay_Result m_scrResult;
    private GameObject          m_goViewMultiplayAp;
	/// <summary>
	/// Frames left in which UpdateNameBanner_Sub will refresh the name banners;
	/// UpdateNameBanner_Req resets it to the maximum.
	/// </summary>
	private int 			 m_updateNameBanner_RestFrame_Now;
	private const int        sc_updateNameBanner_RestFrame_Max = 8;

	/// <summary>
	/// Latch that makes sure the clear sequence starts only once, even though the shared clear flag
	/// stays true on later frames.
	/// </summary>
	private bool			 m_isNoticeClear	 = false;
	/// <summary>
	/// Public switch: once true, Update copies it into PhotonDataBase.IsGameClear, which then
	/// starts the clear sequence like a shared clear would.
	/// </summary>
	public bool				 m_isClear	 = false;
	/// <summary>
	/// Latch for the game-over sequence; IsGameOver exposes it.
	/// </summary>
	private bool			 m_isNoticeGameOver  = false;
    private GameObject       m_objPopup          = null;
	
	/// <summary>
	/// Raised when the game time runs out on the map or when the player escapes after declining a
	/// continue; Update turns it into the game-over sequence.
	/// </summary>
	private bool			m_isLose		 = false;
	/// <summary>
	/// Set by TimeOut; from then on Update returns immediately, stopping all per-frame checks.
	/// </summary>
	private bool			m_isTimeOut		 = false;

    public UITexture TexBgPicture { get; private set; }
    /// <summary>
    /// Read from GameStateManager on each access rather than cached.
    /// </summary>
    public static int QuestCN { get { return GameStateManager.CoopQuestCN; } }

    public static int BattleNo { get; set; }
	/// <summary>
	/// Spot id of the goal, taken in Awake from the spot whose location TYPE is 1; SetOccupy treats
	/// occupying it as the quest clear, and RestoreData clears arrows of a piece standing on it.
	/// </summary>
	public static int TARGET_SPOT_ID { get; private set; }
    /// <summary>
    /// Map data shared by the static helpers; it stays null when Awake finds no quest master entry,
    /// and DrawArrows, SearchRoute and the base-data getters then return early.
    /// </summary>
    public static CoopMapData CurrentMap { get; private set; }


    //--------------------------

    [SerializeField] private UnityEngine.GameObject m_battleNaviRoot;
    [SerializeField] private UnityEngine.GameObject m_battleNaviWindow;

    [SerializeField] private UILabel m_limitTimeLabel;

	[SerializeField] private UILabel m_battleNavi;
	[SerializeField] private UILabel m_battleLog;
	[SerializeField] private UILabel m_TracticsLabel;

	[SerializeField] private UnityEngine.GameObject m_btnRetreat;
	[SerializeField] private UnityEngine.GameObject m_btnAttackt;
	[SerializeField] private UnityEngine.GameObject m_btnDimentionClass;
	[SerializeField] private UnityEngine.GameObject m_btnWait;
	[SerializeField] private UILabel m_btnWaitLabel;
    [SerializeField] private UnityEngine.GameObject m_button_cover_kari;

    [SerializeField] private UnityEngine.GameObject m_start2DAnim;
	[SerializeField] private UnityEngine.GameObject m_clear2DAnim;
	[SerializeField] private UnityEngine.GameObject m_lastboss2DAnim;
	[SerializeField] private UnityEngine.GameObject m_over2DAnim;
	
	public bool  IsGameOver { get{ return this.m_isNoticeGameOver; } }

    [SerializeField] private UnityEngine.GameObject pointingStickPrefab;

    [SerializeField] private UILabel    labelCaution;
    [SerializeField] private UILabel    labelTime;

    [SerializeField] private BootyList m_bootyList;
    [SerializeField] private GameObject cuttingLabel;
	#region MonoBehaviour functions

	/// <summary>
	/// Registers the singleton first so other components can reach it during setup. When the quest
	/// master entry is missing the method stops there, leaving the map, the goal spot and the
	/// button hooks unset.
	/// </summary>
	private void Awake(){
		g_scrInst = this;
        BRARIVEL.Net.Master.MstQuest.List mstQuest = MasterDataManager.Master.QUEST.GetQuestDetailedInfo(GameStateManager.CoopQuestCN);
        if (mstQuest == null)
        {
            return;
        }
        CurrentMap = new CoopMapData();
        CurrentMap.Init(mstQuest.MAP);
        // Loads the background asynchronously; TexBgPicture stays null until the asset callback
        // has run.
        MakeLocationBg(gameObject, mstQuest.LOCATION_CN);

        // The map's own local position is saved before reparenting and put back after, so moving
        // it under m_parentObj does not shift it; the scale is reset to one.
        GameObject mapObj           = (GameObject)Instantiate( m_coopMap );
        Vector3    mapObjLocalPos   = mapObj.transform.localPosition;
        mapObj.transform.parent = m_parentObj.transform;
        mapObj.transform.localPosition    = mapObjLocalPos;
        mapObj.transform.localScale = Vector3.one;

        // A PhotonDataBase is created from Resources only when none exists yet, so one made by an
        // earlier scene is kept.
        if(PhotonDataBase.GetInst()==null){
            GameObject dataBasePrefab = Resources.Load("CoopPlay/PhotonDataBase") as GameObject;
            GameObject dataBaseObj = (GameObject)Instantiate(dataBasePrefab);
            dataBaseObj.name = "PhotonDataBase";
            dataBaseObj.transform.localScale = Vector3.one;
            dataBaseObj.transform.localPosition = Vector3.zero;
            dataBaseObj.transform.localRotation = Quaternion.identity;
        }

        m_coopMapScript = mapObj.GetComponent<View_CoopMap>();
        m_coopMapScript.Init( CurrentMap );

        // Spots without a location are skipped; when several spots have TYPE 1, the last one in
        // the list becomes the goal.
        foreach( SpotData spotData in CurrentMap.Spots )
        {
            if (spotData.Location == null)
            {
                continue;
            }
            if (spotData.Location.TYPE == 1)
            {
                TARGET_SPOT_ID = spotData.SpotId;
            }
        }

        m_labRoomID.text = GameStateManager.CoopRoomID;

        IsGameClear = false;
		
		EventDelegate.Add(this.m_btnBack.onClick, this.OnRetreat);
        InitReadyBtn();
        // Only the master client sees the attack button; it starts disabled until
        // CheckEnableAttackBtn finds everyone ready.
        m_btnAttackt.SetActive(PhotonNetwork.isMasterClient);
        m_uiBtnAttack = this.m_btnAttackt.GetComponent<UIButton>();
		EventDelegate.Add(this.m_uiBtnAttack.onClick, this.DidTapAttackBtn);
		m_uiBtnAttack.isEnabled = false;

        if (m_lastboss2DAnim != null)
        {
            m_lastboss2DAnim.SetActive(false);
        }

        if(labelCaution != null)
        {
            labelCaution.text = Localization.Get("PVP_ROOM_CAUTION");
        }
        if(labelTime != null)
        {
            labelTime.text = Localization.Get("PVP_ROOM_TIME");
        }
    }
	
	private void OnDestroy(){
		g_scrInst = null;
	}

	/// <summary>
	/// Chooses between a fresh lobby and a return from battle. With no local photon view the screen
	/// just shows the AP view and stops; otherwise the stored battle result decides: WIN or LOSE
	/// means the player came back from a battle, so the map is restored and the lobby is skipped,
	/// while any other value opens the lobby view.
	/// </summary>
	private void Start(){
        FadeManager.instance.FadeIn(EFadeType.eFADE_NONE);
        Sound_Manager.BGM.Play(EBGMKind.eBRIEFING, 0.5f, true);

		this.m_isStart = true;
		
		for(int i = 0; i < PLAYER_MAX; ++i)
		{
			InitPlayerInfo(i);
		}

        // The tips and name popup run only until Navigation sets this global flag, so later
        // entries in the same session skip them.
        if (GameStateManager.m_isNavigationPlayerArmy == false)
        {
            StartCoroutine(NavigationTips());
        }

		ExitGames.Client.Photon.Hashtable ht = PhotonNetwork.room.customProperties;
		// The quest comes from the room's custom properties here, not from GameStateManager as in
		// Awake; a missing key or a non-numeric value would throw.
		int questCN = int.Parse(ht[GameDefine.PhotonCustomPropertiesKey.QuestCN].ToString());
		
		BRARIVEL.Net.Master.MstQuest.List mstQuest = MasterDataManager.Master.QUEST.GetQuestDetailedInfo(questCN);
		if (null != mstQuest)
		{
			m_battleNavi.text = mstQuest.NAME + "に参加しました";
		}


        m_battleLog.text = string.Empty;

        m_TracticsLabel.text = "XX作戦(仮)";

        m_labMessage.text = string.Empty;

		// Replays chat kept from earlier scenes in order and stops at the first entry with empty
		// text, so the stored array is expected to be filled from the front.
		for(int i = 0; i < GameStateManager.m_chatDataList.Length; ++i)
		{
			if(GameStateManager.m_chatDataList[i].text == string.Empty)
			{
				break;
			}
			CreateChatLog(GameStateManager.m_chatDataList[i].name, GameStateManager.m_chatDataList[i].text, GameStateManager.m_chatDataList[i].color, GameStateManager.m_chatDataList[i].time);
		}

        // This early return also skips UpdateNameBanner_Req at the end of Start.
        if (PhotonDataBase.GetInst().GetMyPhotonView() == null)
        {
            MakeAP();
            return;
        }
        else
        {
            foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
            {
                if (null == userData)
                {
                    continue;
                }
                PhotonSerializeView serializeData = userData.gameObject.GetComponent<PhotonSerializeView>();
                // Each player's serialize view is pointed at this manager before any of their
                // state is read.
                serializeData.setManager();
            }

            PhotonSerializeView myData = PhotonDataBase.GetInst().GetMyPhotonView().GetComponent<PhotonSerializeView>();
            m_myPlayerNum = myData.PlayerNum;

            PhotonUserData  userObjData      = PhotonDataBase.GetInst().PhotonUserObj.GetComponent<PhotonUserData>();
            eBattleResult   myBattleResult   = userObjData.BattleResult;

            // Resets the local battle flag on return, so the master's clear check in
            // StartClearScene no longer counts this player as fighting.
            PhotonDataBase.GetInst().SetIsBattle(false);

            // A limit time of zero or less hides the navigation window straight away.
            if (PhotonDataBase.GetInst().GetGameLimitTime() <= 0.0f)
            {
                m_battleNaviWindow.SetActive(false);
            }

            //成功か失敗のどちらかならオマケ再開
            if (myBattleResult == eBattleResult.WIN || myBattleResult == eBattleResult.LOSE)
            {
                RestoreData(eRestoreMode.MAP);
                
                // Attack switches the UI to map mode without the server round trip that
                // StartAttackScene does, since the quest is already running.
                Attack();
                
                PlayerPiece myPlayer = m_coopMapScript.m_playerPieceObj[(int)m_myPlayerNum];
                // The advance button is enabled only when the piece's route holds more than one
                // point, that is, at least one step beyond its current spot.
                this.SetGoButton(1 < myPlayer.RouteCount);
                if (myBattleResult == eBattleResult.WIN)
                {
                    myPlayer.PlayerState               = PlayerPiece.ePlayerState.WIN;
                    // The result is reset to NONE so that a later Start does not treat this return
                    // as a new one.
                    userObjData.BattleResult           = eBattleResult.NONE;
                    if(PhotonDataBase.GetInst()!=null 
                        && PhotonDataBase.GetInst().GetMyBattleController()!=null
                        && this.SpotPoints != null)
                    {
                        // On a win the spot icon under the player is reloaded with type 0, but
                        // only when the battle controller and the spot list exist.
                        int mySpotId                       = PhotonDataBase.GetInst().GetSpotId(m_myPlayerNum);
                        Spot spot = this.m_coopMapScript.GetSpotWithSpotId(mySpotId);
                        if (spot != null)
                        {
                            spot.LoadSpotIconType(0, false);
                        }
                    }
                }
                else
                {
                    myPlayer.PlayerState         = PlayerPiece.ePlayerState.LOSE;
                    userObjData.BattleResult     = eBattleResult.NONE;
                }

                InitMemberState();
                UpdateBootyList();

                if (cuttingLabel != null)
                {
                    cuttingLabel.SetActive(false);
                }
            }
            else
            {
                MakeAP();
            }

            m_coopMapScript.ChangeRoad();
        }

        UpdateNameBanner_Req();

    }

    /// <summary>
    /// Prepares the lobby state: shows the AP view, stops AP recovery, hides the booty list and
    /// clears collected items so the new run starts empty.
    /// </summary>
    private void MakeAP()
    {
        m_goViewMultiplayAp = UIBase.InstantiatePrefab(m_parentObj, m_viewMultiplayApPrefab);
        if (APManager.SharedInstance != null)
        {
            APManager.SharedInstance.IsEnableRecovery = false;
        }

        if(m_bootyList != null)
        {
            m_bootyList.gameObject.SetActive(false);
        }
        GameStateManager.CoopGetItem.Clear();
    }

    /// <summary>
    /// The guards run in order: not started, timed out, disconnected or no PhotonDataBase all skip
    /// the frame. After that, clear, lose and boss checks run in every phase, and the countdown,
    /// attack-button and entry checks run only in the lobby.
    /// </summary>
    private void Update()
    {
        if (m_isStart == false){
            return;
        }

        if( m_isTimeOut )
        {
            return;
        }
        //マルチ中、席を立った
        if(!PhotonNetwork.connected)
        {
            return;
        }
        if (PhotonDataBase.GetInst() == null)
        {
            return;
        }

		UpdateNameBanner_Sub();

        // The local clear switch is pushed into the shared flag, so a clear set on this client is
        // handled by the same path as a clear raised elsewhere.
        if (m_isClear == true)
		{
			PhotonDataBase.GetInst().IsGameClear = true;
		}

		if (m_isNoticeClear == false && PhotonDataBase.GetInst().IsGameClear == true )
		{
			// The latch is set before OnNoticeClear starts the coroutine, so the next frame cannot
			// start it a second time.
			m_isNoticeClear = true;
			OnNoticeClear();
			IsGameClear     = true;
            GameStateManager.CoopBrokenWeaponList.Clear();
            GameStateManager.CoopGetItem.Clear();
        }

        // After a clear the lose test is skipped, so a running-out limit time cannot turn a
        // cleared game into a game over.
        if(IsGameClear==false 
            && PhotonDataBase.GetInst().GetGameLimitTime() <= 0.0f)
        {
            m_isLose = true;
        }

        if (m_isNoticeGameOver == false && m_isLose == true)
		{
			m_isNoticeGameOver = true;
            GameStateManager.CoopBrokenWeaponList.Clear();
            GameStateManager.CoopGetItem.Clear();
            OnNoticeGameOver();
		}

        HideBossBlockIcon();


        // The meter of spot array index i shows the shared battle situation stored under the same
        // index, so the spot list order and the situation array must match.
        for (int i = 0; i < this.m_coopMapScript.m_spot_points.Length; ++i)
        {
           Spot scrSpot = this.m_coopMapScript.m_spot_points[i].GetComponent<Spot>();
            if( null == scrSpot.GetSituationMeterObj() ){
                continue;
            }
            scrSpot.GetSituationMeterObj().GetComponent<SpotSituationMeter>().SetSituationMeter( PhotonDataBase.GetInst().GetBattleSituation( i ) ); 
        }
		
		if( false == this.m_isLobby ){
			return;
		}

        // The master client is the lobby's clock: while time remains it subtracts the frame time
        // and broadcasts the new value every frame. Once the value goes below zero it returns
        // before the attack check; the last broadcast carries the negative value that starts
        // TimeOut on each client.
        if( null != PhotonDataBase.GetInst() && 
            ( false == PhotonDataBase.GetInst().IsReleaseRoom ) &&
            ( true == PhotonNetwork.isMasterClient ) && 
            ( null != PhotonDataBase.GetInst().PhotonView ) ){
            if( 0.0f <= this.m_limitTime ) {
                this.m_limitTime -= Time.deltaTime;
                PhotonDataBase.GetInst().PhotonView.RPC( "SetTime", PhotonTargets.All, this.m_limitTime );
            }
            else {
                return;
            }

            // When the navi timer has run out and the window is still open, the master tells every
            // client to hide it.
            if( 0.0f < this.m_naviTime ){
                this.m_naviTime -= Time.deltaTime;
            }
            else if( m_battleNaviWindow.activeSelf ){
                PhotonDataBase.GetInst().PhotonView.RPC( "HideNavi", PhotonTargets.All );
            }
        }

		CheckEnableAttackBtn();

        //部屋にいない（ロビーに戻されていない）か
        if (PhotonNetwork.inRoom)
        {
            //進軍指示時にマスタークライアントが退室してしまったか
            int[] ids = PhotonDataBase.GetPlayerIdArr();
            // The local player's Photon id must appear in the shared slot id array. If it is still
            // missing after m_firstConnectTimeout seconds, a popup offers the way back to the
            // lobby and m_isLobby is cleared, so this branch does not open another popup on later
            // frames.
            bool isPlayerAlive = false;
            foreach (int id in ids)
            {
                if (id == PhotonNetwork.player.ID)
                {
                    isPlayerAlive = true;
                    break;
                }
            }
            if (!isPlayerAlive)
            {
                if(m_firstConnectTimeout>0)
                {
                    m_firstConnectTimeout -= Time.deltaTime;
                }
                else
                {
                    PopupOK popupOk = PopupManager.Create<PopupOK>("PopupOK");
                    m_objPopup = popupOk.gameObject;

                    popupOk.Init("入室に失敗しました。\nロビーに戻ります。", () =>
                    {
                        //ロビーに戻される
                        PhotonNetwork.Disconnect();
                    }, true);

                    m_isLobby = false;
                }
            }
        }
	}

	#endregion

    /// <summary>
    /// Master-only start of the quest on the server. For each seated player with an owner it reads
    /// the user id and deck number from the Photon properties and adds them both to the tactics
    /// start member list and to a friend-deck request. The start request is sent first and the deck
    /// request only if it succeeded; the final yield is true only when both did.
    /// </summary>
    private  IEnumerator ConnectReq_QuestStart()
    {
        ReqFriendShowDeck reqFriendShowDeck = new ReqFriendShowDeck();
        List<ReqFriendShowDeck_SendParent> parents = new List<ReqFriendShowDeck_SendParent>();

        ReqTacticsQuestStart reqTacticsQuestStart = new ReqTacticsQuestStart();
        reqTacticsQuestStart.TACTICS_ID = GameStateManager.TacticsId;
        List<BRARIVEL.Net.Classes.Tactics.Member> member = new List<BRARIVEL.Net.Classes.Tactics.Member>();

        for ( int i = 0 ; i < PhotonDataBase.GetInst().GetPhotonPlayerList().Count ; ++i ){
			PhotonUserData userData=PhotonDataBase.GetInst().GetPhotonPlayer(i);
			if(null==userData){
				continue;
			}
			PhotonSerializeView serializeData=userData.gameObject.GetComponent<PhotonSerializeView>(); 
			int playerNum=(int)serializeData.PlayerNum;
			if(playerNum==(int)PhotonDataBase.ePlayerNum.NONE){
				continue;
			}
			PhotonPlayer player=serializeData.photonView.owner;
			if(null==player){
				continue;
			}
            // int.Parse throws when either property is missing or not a number, unlike the
            // TryParse used in SetAllPlayerInfo.
            int userId=int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
			int deckNo=int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID].ToString());

            ReqFriendShowDeck_SendParent sendData = new ReqFriendShowDeck_SendParent();
            sendData.USER_ID = userId;
            sendData.DECK = new ReqFriendShowDeck_SendChild[1];
            sendData.DECK[0] = new ReqFriendShowDeck_SendChild();
            sendData.DECK[0].NO = deckNo;

            parents.Add(sendData);

            BRARIVEL.Net.Classes.Tactics.Member m = new BRARIVEL.Net.Classes.Tactics.Member();
            m.ID = userId;
            m.NO = deckNo;
            member.Add(m);
        }

        reqFriendShowDeck.LIST = parents.ToArray();
        reqTacticsQuestStart.MEMBER = member.ToArray();

        {
            IEnumerator co = Connect(reqTacticsQuestStart);
            yield return StartCoroutine(co);
            // After the nested coroutine ends, Current holds the last value Connect yielded, which
            // is the success bool.
            if (!(bool)co.Current)
            {
                yield return false;
                yield break;
            }
        }

        {
            IEnumerator co = Connect(reqFriendShowDeck);
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                yield return false;
                yield break;
            }
        }

        // The local start time is saved only after every request has succeeded.
        BRARIVELApp.LocalQuestData.SaveStartTime();
        yield return true;
    }


    /// <summary>
    /// Sends one request and waits while NetworkManager reports it busy. The last yielded value is
    /// true only when the finish event reported no error and the multiplayer cancel flag is clear,
    /// so callers must read co.Current after the nested coroutine has completed.
    /// </summary>
    private  IEnumerator Connect( BRARIVEL.Net.ReqBase api )
    {
        bool bError = false;
        api.OnFinishEvent += (bool error)=>
        {
            bError = error;
        };
        NetworkManager.ConnectBy(api);
        while (NetworkManager.IsExec)
        {
            yield return null;
        }
        yield return !bError && !NetworkManager.IsMultiplayCancel;
    }

    /// <summary>
    /// Non-master counterpart of ConnectReq_QuestStart: it builds the same friend-deck list and
    /// sends only that request, then saves the start time.
    /// </summary>
    private  IEnumerator ConnectReq_FriendShowDeck()
    {
        ReqFriendShowDeck reqFriendShowDeck = new ReqFriendShowDeck();
        List<ReqFriendShowDeck_SendParent> parents = new List<ReqFriendShowDeck_SendParent>();
  
        for(int i=0; i<PhotonDataBase.GetInst().GetPhotonPlayerList().Count; ++i){
			PhotonUserData userData=PhotonDataBase.GetInst().GetPhotonPlayer(i);
			if(null==userData){
				continue;
			}
			PhotonSerializeView serializeData=userData.gameObject.GetComponent<PhotonSerializeView>();
			int playerNum=(int)serializeData.PlayerNum;
			if(playerNum==(int)PhotonDataBase.ePlayerNum.NONE){
				continue;
			}
			PhotonPlayer player=serializeData.photonView.owner;
			if(null==player){
				continue;
			}
            int userId=int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
			int deckNo=int.Parse(player.customProperties[GameDefine.PhotonCustomPropertiesKey.DeckID].ToString());

            ReqFriendShowDeck_SendParent sendData = new ReqFriendShowDeck_SendParent();
            sendData.USER_ID = userId;
            sendData.DECK = new ReqFriendShowDeck_SendChild[1];
            sendData.DECK[0] = new ReqFriendShowDeck_SendChild();
            sendData.DECK[0].NO = deckNo;

            parents.Add(sendData);
        }

        reqFriendShowDeck.LIST=parents.ToArray();

        {
            IEnumerator co = Connect(reqFriendShowDeck);
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                yield return false;
                yield break;
            }
        }
        BRARIVELApp.LocalQuestData.SaveStartTime();
        yield return true;
    }

     /// <summary>
     /// Ranks players in the order the arrays arrive: the rank goes up by one only when a score is
     /// lower than the one before, so ties share a rank. For example, scores 500, 500, 300, 100 get
     /// ranks 1, 1, 2, 3. The two arrays must be the same length.
     /// </summary>
     private  IEnumerator ConnectReq_QuestFinish( int[] userIDArray, int[] scoreArray )
    {
            BRARIVEL.Net.ReqTacticsQuestFinish sf = new BRARIVEL.Net.ReqTacticsQuestFinish();
            sf.TACTICS_ID = GameStateManager.TacticsId;

            int no = 1;
            int score = 0;
            List<BRARIVEL.Net.Classes.Tactics.Cont> contList = new List<BRARIVEL.Net.Classes.Tactics.Cont>();
            for (int i = 0; i < userIDArray.Length; ++i)
            {
                if (score > scoreArray[i])
                {
                    ++no;
                }
                BRARIVEL.Net.Classes.Tactics.Cont cont = new BRARIVEL.Net.Classes.Tactics.Cont();
                cont.USER_ID= userIDArray[i];
                cont.NO= no;
                cont.POINT= scoreArray[i];
                contList.Add(cont);
                score = scoreArray[i];
            }
            sf.CONT = contList.ToArray();

            {
                IEnumerator co = Connect(sf);
                yield return StartCoroutine(co);
                if (!(bool)co.Current)
                {
                    yield return false;
                    yield break;
                }
            }
            yield return true;
    }

	/// <summary>
	/// The refresh is spread over the next frames: Update runs UpdateNameBanner_Sub while the
	/// counter is above zero, so values that arrive a few frames later are still shown.
	/// </summary>
	public void UpdateNameBanner_Req(){
		this.m_updateNameBanner_RestFrame_Now = sc_updateNameBanner_RestFrame_Max;
	}


    //名前
    private void UpdateNameBanner_Sub()
    {
        if (this.m_updateNameBanner_RestFrame_Now <= 0)
        {
            return;
        }
        --this.m_updateNameBanner_RestFrame_Now;


        for (int i = 0; i < PhotonDataBase.GetInst().GetPhotonPlayerList().Count; ++i)
        {
            PhotonUserData userData = PhotonDataBase.GetInst().GetPhotonPlayer(i);

            if (null == userData)
            {
                continue;
            }

            PhotonSerializeView view = userData.gameObject.GetComponent<PhotonSerializeView>();

            int playerNum = (int)view.PlayerNum;

            if (playerNum == (int)PhotonDataBase.ePlayerNum.NONE)
            {
                continue;
            }

            PhotonPlayer player = view.photonView.owner;
            if (player == null)
            {
                continue;
            }

            // Indexed by the player number, so the serialize view's slot must lie in 0 to 3.
            Item_MultiplayCoopMissionPlayerInfo scrPlayerInfoObj = this.m_playerInfoList[playerNum];
            if (player.isLocal)
            {
                scrPlayerInfoObj.SetPlayerTypeMine();
            }
            else
            {
                int userId = -1;
                ExitGames.Client.Photon.Hashtable ht=player.customProperties;
                if (ht.ContainsKey(GameDefine.PhotonCustomPropertiesKey.UserId))
                {
                    userId = int.Parse(ht[GameDefine.PhotonCustomPropertiesKey.UserId].ToString());
                }
                if ((BRARIVELApp.FriendData.LIST != null && Array.Find(BRARIVELApp.FriendData.LIST, d => d.ID == userId) != null))
                {
                    scrPlayerInfoObj.SetPlayerTypeFriend();
                }
                else
                {
                    scrPlayerInfoObj.SetPlayerTypeSupport();
                }
            }


            scrPlayerInfoObj.SetStateIconBase( player.isMasterClient );
        }

        SetAllPlayerInfo();
    }

	public void ResetPlayerInfo(){
		foreach (Item_MultiplayCoopMissionPlayerInfo playerInfo in this.m_playerInfoList){
			// Rank 1, not ready, empty texts and the normal name colour form the blank state of
			// each panel.
			playerInfo.SetPlayerData(1, false, string.Empty, string.Empty, this.m_NameColor[0]);
		}
	}
    /// <summary>
    /// Hides and disables every ready button and hooks DidTapReadySwitch to each one;
    /// SetAllPlayerInfo later reveals only the local player's button.
    /// </summary>
    private void InitReadyBtn()
    {
        foreach (UIButton readyBtn in m_playerReadyBtnList)
        {
            readyBtn.isEnabled = false;
            readyBtn.gameObject.SetActive(false);
            EventDelegate.Add(readyBtn.onClick, this.DidTapReadySwitch);            
        }
    }
    /// <summary>
    /// Example: with four buttons and target slot 2, only button 2 is enabled and shown. A target
    /// outside the array hides every button.
    /// </summary>
    private void SetReadyBtnEnable(int targetPlayerNum)
    {
        for (int i=0;i<m_playerReadyBtnList.Length;i++)
        {
            UIButton readyBtn = m_playerReadyBtnList[i];
            bool bEnable = i == targetPlayerNum;
            readyBtn.isEnabled = bEnable;
            readyBtn.gameObject.SetActive(bEnable);
        }
    }
	private void InitMemberState(){
		foreach (Item_MultiplayCoopMissionPlayerInfo playerInfo in this.m_playerInfoList){
			playerInfo.HideMemberState();
		}
	}

	public bool IsEnableWaitButton { get; set; }
    public bool IsQuestStartFinished { get; set; }
    /// <summary>
    /// Rebuilds the map view from the shared state. LOBBY shows every seated slot at its start
    /// position and draws either its chosen route or a default arrow. MAP puts the pieces at their
    /// stored positions, redraws or clears their arrows, and hides empty slots. A playerNum of zero
    /// or more limits MAP to that slot and skips the banner and icon refresh.
    /// </summary>
    public void RestoreData(eRestoreMode mode, int playerNum = NONE ){
		int[] ids = PhotonDataBase.GetPlayerIdArr();
        int[] touchedSpotIdArr = PhotonDataBase.GetInst().GetTouchedSpotIdArr();

        switch (mode){
			case eRestoreMode.LOBBY:
				for(int i = 0; i < ids.Length; ++i){
					if (ids[i] != -1){
						SetPlayerInfo(i);
						ShowPlayerPiece(i);
                        
						// Slot i starts at spot id i + 1, so slot 0 starts at spot 1; a touched
						// spot id of 1 or more means a destination was picked.
						if (1 <= touchedSpotIdArr[i] ){
                            OnSpot((PhotonDataBase.ePlayerNum)i, i + 1, (int)touchedSpotIdArr[i]);
						}
						else
						{
							DrawArrows(i + 1, (PhotonDataBase.ePlayerNum)i);
						}
					}
				}
				break;
			case eRestoreMode.MAP:
				int myNum = (int)m_myPlayerNum;
				PlayerPiece player = this.m_coopMapScript.m_playerPieceObj[myNum];

				// The local piece starts out waiting after a restore, matching the label set on
				// the next line.
				player.IsWaiting = true;
				this.m_btnWaitLabel.text = "進軍";

                for (int i = 0; i < ids.Length; ++i)
				{
					if( playerNum >= 0 ) {
						if( playerNum != i ) {
							continue;
						}
					}

					// A slot counts only when it has an id and the player object still exists;
					// everything else falls through to the clearing branch below.
					if(ids[i] != -1 && PhotonDataBase.GetInst().IsExistPlayer((PhotonDataBase.ePlayerNum)i))
					{
						SetPlayerInfo(i);
						Vector3 position = PhotonDataBase.GetInst().GetPosition((PhotonDataBase.ePlayerNum)i);
                            
						SetPlayerPiece(i, true, position);
						int currentSpotId = PhotonDataBase.GetInst().GetSpotId((PhotonDataBase.ePlayerNum)i);

                        //_TARGET_SPOT_ID相当で停止中だったら矢印が消える代わり
                        if (currentSpotId == TARGET_SPOT_ID)
                        {
                            // Arrow changes for the local slot go out by RPC to every client;
                            // another player's slot is only changed locally, since that player's
                            // own client broadcasts for it.
                            if (myNum == i)
                            {
                                PhotonDataBase.GetInst().PhotonView.RPC("RemoveAllArrow", PhotonTargets.All, i);
                            }
                            else
                            {
                                RemoveAllArrow((PhotonDataBase.ePlayerNum)i);
                            }
                        }
                        else if (1 <= touchedSpotIdArr[i])
                        {
                            // Reaching the touched spot completes the route, so the destination is
                            // reset to -1 and the array is written back to the shared store.
                            if (currentSpotId == touchedSpotIdArr[i])
                            {
                                //残りスプロット数が０になったスポットを指定しなおしていたらスプロット情報を削る
                                touchedSpotIdArr[i] = -1;
                                PhotonDataBase.GetInst().SetTouchedSpotIdArr(touchedSpotIdArr);

                                if (myNum == i)
                                {
                                    PhotonDataBase.GetInst().PhotonView.RPC("RemoveAllArrow", PhotonTargets.All, i);
                                }
                            }
                            else
                            {
                                if (myNum == i)
                                {
                                    PhotonDataBase.GetInst().PhotonView.RPC("OnSpot", PhotonTargets.All, i, currentSpotId, (int)touchedSpotIdArr[i]);
                                }
                                else
                                {
                                    OnSpot((PhotonDataBase.ePlayerNum)i, currentSpotId, (int)touchedSpotIdArr[i]);
                                }
                            }
                        }
						else
						{
                            if (myNum == i)
                            {
                                PhotonDataBase.GetInst().PhotonView.RPC("RemoveAllArrow", PhotonTargets.All, i);
                            }
						}


                        // The local player's remaining step count is reset on each pass of the
                        // loop, whichever slot is being handled.
                        int[] spotNumArr = PhotonDataBase.GetInst().GetSpotNumArr();
                        spotNumArr[myNum] = 0;
                        PhotonDataBase.GetInst().SetSpotNumArr(spotNumArr);
                        PhotonDataBase.GetInst().SetSpotNum(0);
                    }
					else
					{
						InitPlayerInfo(i);
						HidePlayerPiece(i);
						RemoveAllArrow((PhotonDataBase.ePlayerNum)i);
					}
				}

                if (playerNum < 0) {
                    UpdateNameBanner_Req();

                    // Occupied markers are applied first and the stored icon types after, so a
                    // stored type can replace the occupied marker on the same spot.
                    foreach (Spot spot in this.m_coopMapScript.m_spot_points)
                    {
                        if (PhotonDataBase.GetInst().GetIsSpotOccupied(spot.SpotId))
                        {
                            spot.SetIcon(Spot.eIconType.OCCUPY, true);
                        }
                    }
                    foreach (Spot spot in this.m_coopMapScript.m_spot_points)
                    {
                        Spot.eIconType iconType = PhotonDataBase.GetInst().GetSpotIconType(spot.SpotId);
                        if (iconType == Spot.eIconType.NONE) { continue; }

                        spot.LoadSpotIconType((int)iconType, true);
                    }
                }
                break;
		}
	}

    /// <summary>
    /// Shows the remaining time as mm:ss. Example: 125.7 is cut to 125, giving m = 2 and s = 5,
    /// shown as "02:05". Any value below zero shows "00:00" and starts TimeOut.
    /// </summary>
    public void  SetTime( float limitTime  )
    {
        this.m_limitTime = limitTime;
        int t = (int)this.m_limitTime;
        int m    = t / 60;
        int s = t % 60;
        this.m_limitTimeLabel.text = m.ToString("D2") + ":" + s.ToString().PadLeft(2,'0');
        // 時間切れ
        if (this.m_limitTime < 0f) {
            StartCoroutine( TimeOut() );
        }
    }

    public void ShowNavi(string playerName)
    {
        OnShowNavi(playerName+"が参加しました。");
    }

	/// <summary>
	/// Restarts the navi timer each time, so a newer message gets the full NAVI_TIME seconds.
	/// </summary>
	private void OnShowNavi(string text)
	{
		this.m_battleNavi.text 			 = text;
		this.m_battleNaviWindow.SetActive( true );
		this.m_naviTime 				 = NAVI_TIME;
	}

	public void HideNavi()
	{
		this.m_battleNavi.text 			 = string.Empty;
		this.m_battleNaviWindow.SetActive( false );
	}
	
	public void OnChat(){
	}
	/// <summary>
	/// The slot index is not range-checked; it must lie in 0 to 3.
	/// </summary>
	public void SetCoopReady(int playerNum, bool isBattle ){
		this.m_playerInfoList[ playerNum ].SetMemberState( isBattle );
	}

	/// <summary>
	/// Counts players whose serialize view reports ready and enables the attack button only when
	/// that count reaches the number of players in the room. Example: three players in the room
	/// with two ready keeps it disabled.
	/// </summary>
	void CheckEnableAttackBtn(){
		this.m_AttackPlayerNum = 0;
        foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
        {
            if (null == userData)
            {
                continue;
            }

            PhotonSerializeView playerState = userData.GetComponent<PhotonSerializeView>();
            if (playerState != null && playerState.IsReady)
            {
                ++this.m_AttackPlayerNum;
            }
        }

        int inRoomCnt = PhotonNetwork.playerList.Length;
		m_uiBtnAttack.isEnabled = (this.m_AttackPlayerNum >= inRoomCnt);
	}
    private int m_AttackPlayerNum;

    /// <summary>
    /// A lone ready player gets the impossible notice. Fewer than PLAYER_MAX ready asks for
    /// confirmation first, and a full party departs at once by broadcasting OnAttack.
    /// </summary>
    public void DidTapAttackBtn() {
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        if( 1 == this.m_AttackPlayerNum ) {
            StartCoroutine( Announce( Localization.Get("ROOM_ANNOUNCE_IMPOSSIBLE") ) );
        }else 
        if( PLAYER_MAX != this.m_AttackPlayerNum ) {
            PopupYN popupYN = PopupManager.Create<PopupYN>("PopupYN");
            this.m_objPopup = popupYN.gameObject;

            popupYN.Init(Localization.Get("ROOM_VERIFICATION_SHORT_SORTIE"), () =>{
                // Readiness is checked again inside the confirm callback, because players may
                // change state while the popup is open.
                if(false==m_uiBtnAttack.isEnabled){
                    PopupOK popupOk = PopupManager.Create<PopupOK>("PopupOK");
                    popupOk.Init( Localization.Get("ROOM_ANNOUNCE_NO_READY"), null, true );
                    return;
                }

                if( 1 == this.m_AttackPlayerNum ) {
                    StartCoroutine( Announce( Localization.Get("ROOM_ANNOUNCE_IMPOSSIBLE") ) );
                    return;
                }

				PhotonDataBase.GetInst().PhotonView.RPC( "OnAttack", PhotonTargets.All );
            }, null, false);
		}
        else {
			PhotonDataBase.GetInst().PhotonView.RPC( "OnAttack", PhotonTargets.All );
        }
    }
	
	/// <summary>
	/// Turns the kick-out notice off first so the disconnect below does not show it, then waits out
	/// the fade before resetting to the lobby.
	/// </summary>
	private IEnumerator StartRetreatScene(){
        m_isDispKickOutPopup = false;
        if(PhotonDataBase.GetInst()!=null)
        {
            PhotonDataBase.GetInst().IsEnableReturnMultyplayRobby = false;
        }
		// ロビーに戻される
		PhotonNetwork.Disconnect();
        bAlreadyDisconnect = true;
		FadeManager.instance.FadeOut( EFadeType.eFADE_NONE );
		
		// The do-while yields at least one frame before testing IsFade.
		do {
			yield return true;
		} while( FadeManager.instance.IsFade() );
		
		GoBackLobby();
	}
    
	/// <summary>
	/// Toggles the local ready state, broadcasts it to every client and locks the leave button
	/// while ready. Only switching on resets the step counts and puts the start spot back.
	/// </summary>
	public void DidTapReadySwitch(){
		if( false == this.m_isLobby ){
			return;
		}
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

        bool isSwitchOn = !PhotonDataBase.GetInst().GetMyPhotonSerializeView().IsReady;
		PhotonDataBase.GetInst().GetMyPhotonSerializeView().IsReady = isSwitchOn;

        PhotonDataBase.GetInst().PhotonView.RPC( "SetCoopReady", PhotonTargets.All, (int)m_myPlayerNum, isSwitchOn );

		m_btnBack.isEnabled = !isSwitchOn;	//退室ボタン無効

		if(isSwitchOn == false)
		{
			return;
		}

		//進軍したルート数（一か所も移動してないしたら０）
		int[] i_spotNumArr = new int[4];//初期化	
		PhotonDataBase.GetInst().SetSpotNumArr(i_spotNumArr);
		PhotonDataBase.GetInst().SetSpotNum(0);
		
		//先頭のスポットを出発地にしておく
		PhotonDataBase.GetInst().SetSpotId(m_myPlayerNum, (int)m_myPlayerNum + 1);
        m_objLampOff.SetActive(false);
	}

    /// <summary>
    /// Entry point for departure on each client; pending popups are closed first so none stays over
    /// the departure sequence.
    /// </summary>
    public void OnAttack()
    {
        if (m_myPlayerNum == PhotonDataBase.ePlayerNum.NONE) { return; }

        RemovePopup();

        // 戦闘画面に行く前に戦闘画面で使ってたかも知れない武器壊れリスト等を消しておく
        GameStateManager.CoopBrokenWeaponList.Clear();
        GameStateManager.CoopGetItem.Clear();

        StartCoroutine(this.StartAttackScene());
    }

	/// <summary>
	/// Moves every client from the lobby to the map. It records the current master, plays the AP
	/// animation with input locked, and sends a friend-list request from every client. The master
	/// then sends the quest start and tells the others; the others wait for that signal and fetch
	/// the decks. Finally the UI is switched to map mode behind a fade and the game clock starts.
	/// </summary>
	private IEnumerator StartAttackScene(){
        //マルチ中、隊長がだれか保存しておく
        PhotonDataBase.ePlayerNum currentMasterClient = PhotonDataBase.ePlayerNum.NONE;
        if (PhotonDataBase.GetInst() != null)
        {
            foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
            {
                if (null == userData)
                {
                    continue;
                }
                PhotonSerializeView view = userData.GetComponent<PhotonSerializeView>();
                if (view == null ){
					continue;
				}
                if (!view.IsMasterClient)
                {
                    continue;
                }
                currentMasterClient = view.PlayerNum;
                break;
            }
		}
    
        // Lobby mode ends before any request, so ready taps and the lobby countdown stop straight
        // away.
        this.m_isLobby = false;
        // 助っ人、コンティニューを消す
        if (View_MultiplayCoopPlayerInfo.SharedInstance != null)
        {
            Destroy(View_MultiplayCoopPlayerInfo.SharedInstance.gameObject);
        }

        // AP演出
        if (APManager.SharedInstance != null)
        {
			LockInputManager.SharedInstance.IsLock = true;
            BRARIVEL.Net.Master.MstQuest.List questData = MasterDataManager.Master.QUEST.GetQuestDetailedInfo(QuestCN);
            if (questData != null)
            {
                yield return StartCoroutine(APManager.SharedInstance.PlayAnime(questData.AP));
            }
			LockInputManager.SharedInstance.IsLock = false;
        }

        //キャンセルして戻ってきた
        if (PhotonNetwork.connectedAndReady == false)
        {
            yield break;
        }

        NetworkManager.DisplayConnectingIcon = true;

        // !!!!! クエスト開始しマスタークライアントが通信する
        // 他のメンバーがマスタークライアントが通信するまでここで待つ ---------------------
        BRARIVEL.Net.ReqFriendList friendApi = new BRARIVEL.Net.ReqFriendList();
        // Every client sends this request before the start handshake; on failure the connecting
        // icon is hidden and the departure stops where it is.
        friendApi.FILTER = new int[] { 1, 2, 3 };
        friendApi.OFFSET = 0;
        friendApi.LIMIT = 0;
        // ---------
        {
            IEnumerator co = Connect(friendApi);
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                NetworkManager.DisplayConnectingIcon = false;
                yield break;
            }
        }
        // ---------
        if ( PhotonNetwork.isMasterClient)
        {
            IEnumerator co = ConnectReq_QuestStart();
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                NetworkManager.DisplayConnectingIcon = false;
                yield break;
            }
			// Sent to the other clients only after the master's server requests have succeeded.
			PhotonDataBase.GetInst().PhotonView.RPC("OnQuestStartRequestFinished", PhotonTargets.Others);
        }
        else
        {
            // Waits frame by frame for IsQuestStartFinished. If the connection drops, or a client
            // other than the recorded master now reports being master, this client hides the icon,
            // leaves the room or stops, instead of waiting for a start that will not come.
            while (!IsQuestStartFinished)
            {
                //落ちた
                if (PhotonNetwork.connectedAndReady == false)
                {
                    NetworkManager.DisplayConnectingIcon = false;
                    yield break;
                }

                //隊長が変わった(強制切断のタイミングで別のPCの方に切り替わる)
                if (PhotonDataBase.GetInst() != null)
                {
                    foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
                    {
                        if (null == userData)
                        {
                            continue;
                        }
                        PhotonSerializeView view = userData.GetComponent<PhotonSerializeView>();
                        if (view == null )
                        {
                            continue;
                        }
                        if (!view.IsMasterClient)
                        {
                            continue;
                        }
                        if (currentMasterClient == view.PlayerNum)
                        {
                            continue;
                        }
                        //違うっぽいので自分が退室する
                        NetworkManager.DisplayConnectingIcon = false;
                        PhotonNetwork.Disconnect();
                        yield break;
                    }
                }
                yield return null;
            }
        
            {
                IEnumerator co = this.ConnectReq_FriendShowDeck();
                yield return StartCoroutine(co);
                if (!(bool)co.Current)
                {
                    NetworkManager.DisplayConnectingIcon = false;
                    yield break;
                }
            }
        }
        // ----------------------------------------
        NetworkManager.DisplayConnectingIcon = false;

        //キャンセルして戻ってきた
        if (PhotonNetwork.connectedAndReady == false)
        {
            yield break;
        }

        // Waits until the fade-out ends, then swaps the lobby widgets for the map controls while
        // the screen is dark.
        FadeManager.instance.FadeOut( EFadeType.eFADE_NONE );
		
		do {
			yield return true;
		} while( FadeManager.instance.IsFade() );
		
		if( null != m_goViewMultiplayAp )	// AP非表示にする
		{
			Destroy( m_goViewMultiplayAp );
		}

        if(m_bootyList != null)
        {
            m_bootyList.gameObject.SetActive(true);
        }
        if(cuttingLabel != null)
        {
            cuttingLabel.SetActive(false);
        }

		this.m_battleNaviRoot.SetActive( false );
		this.m_battleNaviWindow.SetActive( false );
		this.m_btnRetreat.SetActive( false );
		this.m_btnAttackt.SetActive( false );
        m_lobbyTimer.SetActive(false);
        this.m_btnWait.SetActive( true );
		this.m_btnWaitLabel.text = "待機";

        InitReadyBtn();
        InitMemberState();

		PhotonDataBase.GetInst().SetEntryPlayerInfo();

        for(int i=0; i<m_playerInfoList.Length; ++i){
            m_playerInfoList[i].SetActiveRecruitInfo(false);
        }

        FadeManager.instance.FadeIn( EFadeType.eFADE_NONE );
		
		// This loop runs until IsFade reports true, the reverse of the fade-out loops.
		do {
			yield return true;
		} while( false == FadeManager.instance.IsFade() );

        Coop2DAnimeCommon anim = this.m_start2DAnim.GetComponent<Coop2DAnimeCommon>();
        anim.Play();
        while(anim.IsPlaying()){
            yield return true;
        }

        // The lobby clock is set to zero because the map phase uses the shared game limit time
        // from PhotonDataBase instead.
        this.m_limitTime = 0.0f;
        PhotonDataBase.GetInst().GameStart();
		
		Sound_Manager.BGM.Play(EBGMKind.eTEITOMAP, 0.5f, true);
		// The correction notice waits for the player to close it before the piece is allowed to
		// move.
		yield return StartCoroutine( AnnounceContributionsCorrection() );	

        PlayerPiece player = this.m_coopMapScript.m_playerPieceObj[(int)m_myPlayerNum];
        player.PlayerState = PlayerPiece.ePlayerState.PREPARE_MOVE;
    }

	/// <summary>
	/// Compares the average demon level of the cached friend decks (the first deck of each entry)
	/// with the average level of the local player's current deck. CoopUtil turns the two averages
	/// into a value that is stored on the battle controller; 100 means no change. Example: 110
	/// gives +10 and eUpward, 95 gives -5 and eDownward.
	/// </summary>
	private EContCorrectionType CalcContCorrection()
	{
		// 協力のエイリアスの貢献度補正のロジック
		int		count = 0;
		float	average_friend = 0f;
		foreach( var fDeckList in BRARIVEL.Net.NetworkManager.ResponseCache.FRIEND_DECK.LIST ) {
			if(fDeckList.DECK[0]==null){
				continue;
			}
			else{
				foreach( var fdDemon in fDeckList.DECK[0].DEMON ) {
					average_friend += (float)fdDemon.LEVEL.LEVEL;
					count ++;
				}
			}
		}
		average_friend /= (float)count; 

		
		count = 0;
		float average_self = 0f;
        foreach (BRARIVEL.Net.Classes.Demon deckDemon in BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(GameStateManager.UserData.m_deckNumber).DEMON)
		{
            BRARIVEL.DemonData demonData=BRARIVELApp.InventoryData.GetDemonDataFromID(deckDemon.ID);
            if (demonData != null)
            {
                average_self += (float)demonData.Level;
                count++;
            }
		}
		
		average_self /= (float)count;
		
        int contCorrection = CoopUtil.GetContCorrection(average_friend, average_self);
		PhotonDataBase.GetInst().GetMyBattleController().SetContCorrection( contCorrection );
        int upDownValue = contCorrection - 100;
        return upDownValue < 0 ? EContCorrectionType.eDownward : upDownValue > 0 ? EContCorrectionType.eUpward : EContCorrectionType.eNo;
	}

    /// <summary>
    /// Map-mode setup used when returning from a battle: the same widget switch as
    /// StartAttackScene, without server calls, fades or animations.
    /// </summary>
    private void Attack()
    {
        if (m_myPlayerNum == PhotonDataBase.ePlayerNum.NONE) { return; }
        
        this.m_battleNaviRoot.SetActive( false );
		this.m_battleNaviWindow.SetActive( false );
		this.m_btnRetreat.SetActive( false );
		this.m_btnAttackt.SetActive( false );
        m_lobbyTimer.SetActive(false);
        this.m_btnWait.SetActive( true );

        this.m_isLobby = false;
        
        PlayerPiece player = this.m_coopMapScript.m_playerPieceObj[(int)m_myPlayerNum];
        player.PlayerState = PlayerPiece.ePlayerState.PREPARE_MOVE;
        
        this.m_limitTime = 0.0f;


        //入隊メッセージ消す
        for (int i=0;i< m_playerInfoList.Length; ++i)
        {
            m_playerInfoList[i].SetActiveRecruitInfo(false);
        }
        
        Sound_Manager.BGM.Play(EBGMKind.eTEITOMAP, 0.5f, true);
    }

    /// <summary>
    /// The confirmation text depends on whether other players are still in the room; confirming
    /// starts StartRetreatScene.
    /// </summary>
    public void OnRetreat()
    {
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
        string strTxt = PhotonDataBase.GetInst().GetPhotonPlayerList().Count > 1
            ? Localization.Get("COOP_EXIT_01") : Localization.Get("COOP_EXIT_00");

        PopupYN popupYN = PopupManager.Create<PopupYN>("PopupYN");
        m_objPopup = popupYN.gameObject;
        popupYN.Init(strTxt, () =>
        {
            //ロビーに戻される
            StartCoroutine(StartRetreatScene());
        }, null, false);
    }

	/// <summary>
	/// The sound plays even when the toggle is blocked. The toggle works only after OnSpot has set
	/// IsEnableWaitButton.
	/// </summary>
	public void OnWait(){
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

        if (IsEnableWaitButton == false)
        {
            return;
        }
        PlayerPiece myPlayer = this.m_coopMapScript.m_playerPieceObj[(int)m_myPlayerNum];
        myPlayer.IsWaiting = !myPlayer.IsWaiting;
		if(myPlayer.IsWaiting == true){
			this.m_btnWaitLabel.text = "進軍";
		} else {
			this.m_btnWaitLabel.text = "待機";
		}
	}
	
	/// <summary>
	/// Spot ids are 1-based, so the spot at array index spotId - 1 supplies the place name. The
	/// message goes only to the other clients, and the player joins that spot's battle as a
	/// non-leader before the scene changes.
	/// </summary>
	public void OnRescueIcon( int spotId )
	{
        PhotonDataBase.GetInst().SetIsBattle(true);

        GameObject lab = SpotPoints[spotId - 1].transform.Find("Lab_coordinates").gameObject;
        string loc = lab.GetComponent<UILabel>().text;
        string str = string.Format("{0}が{1}へ救援に向かっています", m_playerInfoList[(int)m_myPlayerNum].PlayerName, loc);
        PhotonDataBase.GetInst().PhotonView.RPC("SetCoopMessage", PhotonTargets.Others, str);

		PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo=spotId;
        PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader=false;

		Scenes.Change(ESceneID.eBATTLE);
	}
	
	/// <summary>
	/// On the map a choice is accepted only while the piece is waiting and not moving; in the lobby
	/// it is always accepted. The route is saved before the arrows are redrawn so RestoreRoute can
	/// bring it back, and the drawing here stays on this client.
	/// </summary>
	public void OnPressSpotIcon( int spotId ){
        PlayerPiece player = m_coopMapScript.m_playerPieceObj[(int)m_myPlayerNum];
        
		if(this.IsLobby == false)
		{
			if( player.IsWaiting == false || player.PlayerState == PlayerPiece.ePlayerState.MOVE )
			{
				return;
			}
		}

		int selfSpotId = PhotonDataBase.GetInst().GetSpotId( m_myPlayerNum );
		player.SaveCurrentRoute(); //通ってきたルートをセーブする
		RemoveAllArrow(m_myPlayerNum);
		DrawArrows(selfSpotId, spotId, m_myPlayerNum);
	}
	
    /// <summary>
    /// Same gating as OnPressSpotIcon, but the chosen route goes to every client through the OnSpot
    /// RPC.
    /// </summary>
    public void OnSpotIcon( int spotId ){
        PlayerPiece player = m_coopMapScript.m_playerPieceObj[(int)m_myPlayerNum];
		if(this.IsLobby == false)
		{
			if( player.IsWaiting == false || player.PlayerState == PlayerPiece.ePlayerState.MOVE )
			{
				return;
			}
		}
		
		int selfSpotId = PhotonDataBase.GetInst().GetSpotId( m_myPlayerNum );
			
		PhotonDataBase.GetInst().PhotonView.RPC( "OnSpot", PhotonTargets.All,  (int)m_myPlayerNum, selfSpotId, spotId );

        // The advance button is enabled only when the route holds more than one point.
        SetGoButton(1 < player.RouteCount);
    }
	
	/// <summary>
	/// Any null widget is skipped; the label is set back to the advance text whether the button is
	/// enabled or not.
	/// </summary>
	private void SetGoButton(bool bEnable)
	{
		if(null != m_btnWait)
		{
			UIButton btn = m_btnWait.GetComponent<UIButton>();
			if(null != btn)
			{
				btn.isEnabled = bEnable;
			}
		}

		if(null != m_btnWaitLabel)
		{
			this.m_btnWaitLabel.text = "進軍";
		}
	}
	
	/// <summary>
	/// Redraws the route to the spot saved by SaveCurrentRoute in OnPressSpotIcon, under the same
	/// waiting and not-moving rules.
	/// </summary>
	public void RestoreRoute( ){ //戻るボタンで保存したルートを復元
        PlayerPiece player = this.m_coopMapScript.m_playerPieceObj[ (int)this.m_myPlayerNum ];

		
		if(this.IsLobby == false)
		{
			if( player.IsWaiting == false || player.PlayerState == PlayerPiece.ePlayerState.MOVE )
			{
				return;
			}
		}

		int selfSpotId = PhotonDataBase.GetInst().GetSpotId( this.m_myPlayerNum );
		this.RemoveAllArrow(m_myPlayerNum);
		DrawArrows(selfSpotId, player.SavedLastSpotId, this.m_myPlayerNum);

        SetGoButton( 1 < player.RouteCount );
    }

    /// <summary>
    /// Runs on every client for any player's route choice. Only the client owning that slot stores
    /// the destination and resets the step counts in the shared store, yet the wait toggle becomes
    /// available on every client.
    /// </summary>
    public void OnSpot( PhotonDataBase.ePlayerNum playerNum, int startSpotId, int spotId ){
        RemoveAllArrow(playerNum);
		DrawArrows(startSpotId, spotId, playerNum);

		//選択スポット数をプラス
		if( playerNum == m_myPlayerNum ){
			//刺したスポットを確認しておく
			int[] touchedSpotIdArr = PhotonDataBase.GetInst().GetTouchedSpotIdArr();			
			
			touchedSpotIdArr[(int)playerNum] = spotId;
			PhotonDataBase.GetInst().SetTouchedSpotIdArr(touchedSpotIdArr);

            int[] spotNumArr = PhotonDataBase.GetInst().GetSpotNumArr();
            spotNumArr[(int)m_myPlayerNum] = 0; //残りスプロット数を初期化  
            PhotonDataBase.GetInst().SetSpotNumArr(spotNumArr);
			PhotonDataBase.GetInst().SetSpotNum(0);
		}
        IsEnableWaitButton = true;

    }

    /// <summary>
    /// Empties a panel; the recruit notice appears only while in the lobby.
    /// </summary>
    public void InitPlayerInfo(int index)
    {
        if (PLAYER_MAX - 1 < index || 0 > index)
        {
            return;
        }
        Item_MultiplayCoopMissionPlayerInfo playerInfo = this.m_playerInfoList[index];
        if (null == playerInfo)
        {
            return;
        }

        playerInfo.SetActiveInfo(false);
        playerInfo.SetActiveRecruitInfo(this.m_isLobby);
    }

	public void SetPlayerInfo(int index){
		if(PLAYER_MAX - 1 < index || 0 > index){
			return;
		}
		Item_MultiplayCoopMissionPlayerInfo playerInfo = this.m_playerInfoList[index];
		if(null == playerInfo){
			return;
		}
		playerInfo.SetActiveInfo(true);
		playerInfo.SetActiveRecruitInfo(false);

        UpdateNameBanner_Req();
    }

    /// <summary>
    /// Pushes name, rank, ready state and name colour into each seated player's panel. The sentinel
    /// 99 stands for no slot, so the ready buttons change only when the local player's button is
    /// still hidden in the lobby; every button is hidden and then only that slot's is shown.
    /// </summary>
    private void SetAllPlayerInfo()
    {
        int toggleReadyBtnPlayerNum = 99; //先に全部Inactiveにしとく必要がある
        for ( int i = 0 ; i < PhotonDataBase.GetInst().GetPhotonPlayerList().Count ; ++i )
		{
            PhotonUserData userData = PhotonDataBase.GetInst().GetPhotonPlayer(i);
            if (null == userData)
            {
                continue;
            }
            PhotonSerializeView photonSerializeView = userData.gameObject.GetComponent<PhotonSerializeView>();
            int playerNum = (int)photonSerializeView.PlayerNum;
            if (playerNum == (int)PhotonDataBase.ePlayerNum.NONE)
            {
                continue;
            }
            PhotonPlayer player = photonSerializeView.photonView.owner;
            if (player == null)
            {
                continue;
            }

			ExitGames.Client.Photon.Hashtable ht=player.customProperties;
            // Concatenating with an empty string gives an empty name when the Photon name is null.
            string playerName = string.Empty + player.name;
			int rank=0;
			// TryParse keeps rank and userId at 0 on bad text or a missing key.
			int.TryParse(Convert.ToString(ht[GameDefine.PhotonCustomPropertiesKey.Rank]), out rank);
			int userId=0;
			int.TryParse(Convert.ToString(ht[GameDefine.PhotonCustomPropertiesKey.UserId]), out userId);

            int userNameColorIndex = 0;
            if (ht.ContainsKey(GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP) && GameDefine.IsNameRed(ht[GameDefine.PhotonCustomPropertiesKey.EscapeLastPvP].ToString()))
            {
                userNameColorIndex = 1;
            }

            this.SetPlayerInfo2( playerNum, playerName, rank, photonSerializeView.IsReady, userId,userNameColorIndex);
            // m_playerReadyBtnList is indexed by slot here, so it must hold at least PLAYER_MAX
            // buttons.
            if(m_isLobby&& photonSerializeView.photonView.isMine && !m_playerReadyBtnList[playerNum].gameObject.activeSelf){
                toggleReadyBtnPlayerNum = playerNum;
            }
        }

        if (toggleReadyBtnPlayerNum != 99)
        {
            SetReadyBtnEnable(toggleReadyBtnPlayerNum);
        }
    }

    /// <summary>
    /// The ready state is shown only in the lobby; on the map, member states are set through
    /// SetCoopReady and InitMemberState instead.
    /// </summary>
    private void SetPlayerInfo2(int index, string name, int rank, bool isReady ,int userId,int userNameColorIndex)
    {
        if (PLAYER_MAX - 1 < index || 0 > index)
        {
            return;
        }
        Item_MultiplayCoopMissionPlayerInfo playerInfo = this.m_playerInfoList[index];
        if (null == playerInfo)
        {
            return;
        }

        playerInfo.SetTeamInfo(index, name, m_NameColor[userNameColorIndex]);
        playerInfo.SetPlayerInfo(name, rank, userId);

        if(this.m_isLobby)
        {
            playerInfo.SetMemberState(isReady);
        }
    }

    //メッセージ
	public void SetBattleNaviLabel( string text )
	{
		this.m_battleNavi.text = text;
	}
	
	/// <summary>
	/// Builds a battle log line for a slot. Player names are gathered into an array indexed by list
	/// position, found from each photon view's owner id; indices outside 0 to 3 are skipped. The
	/// chosen name is cut at the last occurrence of the character 隊, and the rest goes to
	/// CreateBattleLog. It returns an empty string when PhotonDataBase is missing.
	/// </summary>
	public static string GetBattleLogText( PhotonDataBase.ePlayerNum playerNum, PlayerPiece.eMessageKind mesKind, string text )
	{
        if (null == PhotonDataBase.GetInst())
        {
            return string.Empty;
		}
		
		string[] playerNameArr = new string[ PLAYER_MAX ];

        foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
        {
            if (null == userData || null == userData.gameObject)
            {
                continue;
            }

            PhotonView photonView = userData.gameObject.GetComponent<PhotonView>();
            if (null == photonView)
            {
                continue;
            }
        
            int id = PhotonDataBase.GetListIndexByOwnerId(photonView.ownerId);

            if (id < 0 || id >= 4)
            {
                continue;
            }

            if (photonView.owner != null)
            {
                playerNameArr[id] = photonView.owner.name;
            }
        }
		
		string londonText = string.Empty;
		
		if( null != playerNameArr && (int)playerNum < playerNameArr.Length ) {
			if( null != playerNameArr[ (int) playerNum ] ) {
				londonText = londonText + playerNameArr[(int) playerNum] + "";
			}
		}

        // Example: when that character is the last one in the name, the name loses only that
        // character; when it is missing, the name is kept whole.
        int idx = londonText.LastIndexOf("隊");
        if (0 <= idx)
        {
            londonText = londonText.Substring(0, idx);
        }

        return CreateBattleLog(mesKind, "" + londonText, "" + text);
	}
	
	/// <summary>
	/// Fills the localized template for the message kind with the user name and text. LEFT and
	/// RETURN use the trimmed text as the name instead. The grouped kinds read their label key from
	/// PlayerPiece.sc_messageLocalizationLabelList by the enum's integer value, so that list must
	/// follow the enum order. Any other kind returns an empty string.
	/// </summary>
	private static string CreateBattleLog( PlayerPiece.eMessageKind mesKind, string userName, string text ){
		string Result = string.Empty;
		int idx = -1;
		switch( mesKind ){
			case PlayerPiece.eMessageKind.WIN:
				// 戦闘に勝利時
                Result = string.Format(Localization.Get("MULTI_CHAT_CONQUER_WIN"), userName, text);
				break;
			case PlayerPiece.eMessageKind.LOSE:
				// 戦闘に敗北時
                Result = string.Format(Localization.Get("MULTI_CHAT_INFO_USRLOSE"), userName , text);
				break;
			case PlayerPiece.eMessageKind.RESCUE:  
				Result = string.Format(Localization.Get("MULTI_CHAT_CONQUER_RESCUE"), userName);
				break;
			case PlayerPiece.eMessageKind.CLEAR:
                Result = string.Format(Localization.Get("MULTI_CHAT_CONQUER_HOMEBASE"), userName);
				break;
			case PlayerPiece.eMessageKind.LEFT:
                idx = text.LastIndexOf("隊");
                if (0 <= idx)
                {
                    text = text.Substring(0, idx);
                }
                Result = string.Format(Localization.Get("MULTI_CHAT_INFO_USRDOWN"), text);
				break;
			case PlayerPiece.eMessageKind.RETURN:
                idx = text.LastIndexOf("隊");
                if (0 <= idx)
                {
                    text = text.Substring(0, idx);
                }
                Result = string.Format(Localization.Get("ROOM_ANNOUNCE_EXIT"), text);
				break;
			case PlayerPiece.eMessageKind.CONTINUE:
				Result = string.Format(Localization.Get("MULTI_CHAT_INFO_CONTINUE") , userName);
				break;
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ATTACK_MAJIN:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_COUNTER_MAJIN:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_CONNECTEDATTACK:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_BREAKE_ENEMY:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_SLAIN:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ATTACK_ARMS:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_BREAKE_ENEMY_ARMS:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_SLAIN_ARMS:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ATTACK_ENEMY:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_COUNTER_ENEMY:
			case PlayerPiece.eMessageKind.MULTI_CHAT_JOIN_BATTLE:
			case PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ACTUATE_ARMS:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_SUPPLYBASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_HISUPPLYBASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_GUNBASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_HIGUNBASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_BASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_HIBASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_TERRITORY:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_HITERRITORY:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_TELECOMBASE:
            case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_HITELECOMBASE:
			case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_BRIDGEBASE:
			case PlayerPiece.eMessageKind.MULTI_CHAT_CONQUER_HIBRIDGEBASE:
             Result = string.Empty +string.Format(Localization.Get(string.Empty + PlayerPiece.sc_messageLocalizationLabelList[(int)mesKind]) , string.Empty + userName , text);
				break;
		}

		return Result;
	}
	public void SetTracticsLabel( string text ){
		this.m_TracticsLabel.text = text;
	}

    /// <summary>
    /// Draws a default arrow from a spot: among neighbours joined by a visible road, the one with
    /// the lowest location NO is chosen. Example: neighbours with NO 3, 1 and 2 give the one with
    /// NO 1.
    /// </summary>
    public void DrawArrows(int startId, PhotonDataBase.ePlayerNum playerNum)
    {
        if (CurrentMap == null)
        {
            return;
        }
        SpotData spotData = CurrentMap.GetSpotWithSpotId(startId);
        if (spotData == null)
        {
            return;
        }

        List<SpotData> routeList = new List<SpotData>();
        foreach (SpotData nearSpot in spotData.NearSpots)
        {
            RoadData road = CurrentMap.GetRoadWithSpot(spotData, nearSpot);
            if (road == null)
            {
                continue;
            }
            if (!road.IsVisible)
            {
                continue;
            }

            routeList.Add(nearSpot);
        }
        if (0 < routeList.Count)
        {
            routeList.Sort((a, b) => { return a.Location.NO - b.Location.NO; });
            DrawArrows(startId, routeList[0].SpotId, playerNum);
        }
    }


    /// <summary>
    /// Both ids must be 1 or more. The route found by the map is given to the slot's piece only
    /// when the index is inside the piece array and the piece exists.
    /// </summary>
    public void DrawArrows(int startId, int endId, PhotonDataBase.ePlayerNum playerNum)
    {
        if (startId <= 0 || endId <= 0)
        {
            return;
        }

        List<int> route = SearchRoute(startId, endId);
        if (null == route)
        {
            return;
        }


        int playerIndex = (int)playerNum;
		if(0 <= playerIndex && playerIndex < this.PlayerPieceObj.Length && this.PlayerPieceObj[ playerIndex ] != null ) {
			this.PlayerPieceObj[ playerIndex ].SetRoute( route );
		}
	}

    public Road MakeArrow(int startId, int endId, PhotonDataBase.ePlayerNum playerNum)
    {
        return m_coopMapScript.MakeArrow(startId, endId, playerNum);
    }

    /// <summary>
    /// Without a map this returns an empty list, not null, so the caller's null check covers only a
    /// null from CurrentMap.SearchRoute.
    /// </summary>
    private static List<int> SearchRoute(int startId, int endId, List<int> ignoreSpotIds = null)
    {
        List<int> resultList = new List<int>();

        if (CurrentMap == null)
        {
            return resultList;
        }

        return CurrentMap.SearchRoute(startId, endId, ignoreSpotIds, true);
    }

	public void RemoveAllArrow( PhotonDataBase.ePlayerNum playerNum ){
		int playerIndex = (int)playerNum;
		if(0 <= playerIndex && playerIndex < this.PlayerPieceObj.Length && this.PlayerPieceObj[ playerIndex ] != null ) {
			this.PlayerPieceObj[ playerIndex ].RemoveArrow();
		}
	}
	
	private void SetPlayerFriendSet( PhotonDataBase.ePlayerNum playerNum ) {
		UpdateNameBanner_Req();
	}
	public void SetPlayerFriendSet2( PhotonDataBase.ePlayerNum playerNum ) {
		UpdateNameBanner_Req();
	}
	

	/// <summary>
	/// The rotation is reset each time, so a piece that was turned is placed upright again.
	/// </summary>
	private void SetPlayerPiece(int playerNum, bool active, Vector3 localPosition){
		GameObject player=this.m_coopMapScript.m_playerPieceObj[playerNum].gameObject;
		player.transform.localPosition=localPosition;
		player.transform.localRotation=Quaternion.Euler(0.0f, 0.0f, 0.0f);
		
		player.SetActive( active );
	}

    public void ShowPlayerPiece(int playerNum){
       // Each slot shows at its own start marker from m_startPosition.
       SetPlayerPiece(playerNum, true, this.m_coopMapScript.m_startPosition[(int)playerNum].localPosition);
	}
		
    public void HidePlayerPiece(int playerNum){
		SetPlayerPiece(playerNum, false, Vector3.zero);
	}
	
	//プレイヤー数＝出撃数
	// ゲーム進行中色々やる
	// AddPlayerが呼ばれるのは部屋の入室数、もしくはルームリストの更新時(プレイヤー変更があった際)
	// 主にCoopPlayManager.Start(部屋入室)、OnPhotonPlayerConnected(ルームリスト更新)
	// 部屋入室時は RPC による同期が必須、ルームリスト更新時はメソッド呼出で同期すればよい
	// bRPC は、部屋入室(=RPC)時かそれ以外で分岐するフラグ
	public PhotonDataBase.ePlayerNum AddPlayer( PhotonPlayer player, bool bRPC = true ){
		// Assigns the player's slot, and also stores it in m_myPlayerNum whichever player is
		// passed. When bRPC is set the slot is shown on every client; without a PhotonView the
		// method returns PLAYER0 and sends nothing, while m_myPlayerNum already holds the slot
		// found.
		int[] aPlayerId		= PhotonDataBase.GetPlayerIdArr();
		this.m_myPlayerNum	= this.SearchPlayerNum(aPlayerId, player.ID);
		
		if (bRPC){
            if (null == PhotonDataBase.GetInst().PhotonView)
            {
                return PhotonDataBase.ePlayerNum.PLAYER0;
            }
            PhotonDataBase.GetInst().PhotonView.RPC("ShowPlayerPiece", PhotonTargets.All, (int)m_myPlayerNum);
			PhotonDataBase.GetInst().PhotonView.RPC("SetPlayerInfo", PhotonTargets.All, (int)m_myPlayerNum);
			PhotonDataBase.GetInst().PhotonView.RPC("SetPlayerFriendSet2", PhotonTargets.All, (int)m_myPlayerNum);
		}

		return this.m_myPlayerNum;
	}
	/// <summary>
	/// Prefers a slot already holding this id, then the first free slot marked -1. Example: ids [5,
	/// -1, 7, -1] give PLAYER2 for id 7 and PLAYER1 for id 9; a full array without the id gives
	/// NONE.
	/// </summary>
	public PhotonDataBase.ePlayerNum SearchPlayerNum(int[] playerIdArr, int id){
		PhotonDataBase.ePlayerNum playerNum = PhotonDataBase.ePlayerNum.NONE;
		for(int i = 0; i < playerIdArr.Length; ++i){
			if(playerIdArr[i] == id){
				playerNum = (PhotonDataBase.ePlayerNum)i;
				return playerNum;
			}
		}
		for(int i = 0; i < playerIdArr.Length; ++i){
			if(playerIdArr[i] == -1){
				playerNum = (PhotonDataBase.ePlayerNum)i;
				return playerNum;
			}
		}

		return PhotonDataBase.ePlayerNum.NONE;
	}

    /// <summary>
    /// Clears a departed player on every client: hides the piece, empties the panel, removes arrows
    /// and marks the spot where the player stood. A player with no slot is ignored.
    /// </summary>
    public static void DeletePlayer(PhotonPlayer player)
    {
        int[] playerIdArr = PhotonDataBase.GetPlayerIdArr();

        PhotonDataBase.ePlayerNum playerNum = CoopPlayManager.GetDeletePlayerNum(playerIdArr, player.ID);
        if(playerNum == PhotonDataBase.ePlayerNum.NONE)
        {
            return;
        }
	
	
        int mySpotId = PhotonDataBase.GetInst().GetSpotId( playerNum );

	    PhotonDataBase.GetInst().PhotonView.RPC("HidePlayerPiece", PhotonTargets.All, (int)playerNum);
	    PhotonDataBase.GetInst().PhotonView.RPC("InitPlayerInfo", PhotonTargets.All,  (int)playerNum);
	    PhotonDataBase.GetInst().PhotonView.RPC("RemoveAllArrow", PhotonTargets.All, (int)playerNum);
        PhotonDataBase.GetInst().PhotonView.RPC("RemoveCapture", PhotonTargets.All, (int)playerNum, (int)mySpotId );
    }

    /// <summary>
    /// Unlike SearchPlayerNum this never assigns a free slot, so an unknown id yields NONE.
    /// </summary>
    private static PhotonDataBase.ePlayerNum GetDeletePlayerNum(int[] playerIdArr, int id)
    {
        PhotonDataBase.ePlayerNum playerNum = PhotonDataBase.ePlayerNum.NONE;
        for (int i = 0; i < playerIdArr.Length; i++)
        {
            if (playerIdArr[i] == id)
            {
                playerNum = (PhotonDataBase.ePlayerNum)i;
                return playerNum;
            }
        }
        return PhotonDataBase.ePlayerNum.NONE;
    }



	public void OnNoticeClear(){
		StartCoroutine(StartClearScene());
	}
	
	/// <summary>
	/// Ends the game on every client. Pieces are frozen, then the clients synchronise: the master
	/// waits until no player reports a battle in progress, and the others wait for the
	/// finish-requested flag. The master then reports the quest end and broadcasts that it has been
	/// requested, while the others fetch the result. The clear animation, the result panel and an
	/// optional rank-up popup follow before the return to the lobby.
	/// </summary>
	private IEnumerator StartClearScene(){
		this.RemovePopup();

        PhotonDataBase.GetInst().GameEnd();
		this.HideNavi();
		
        foreach (PlayerPiece piece in this.m_coopMapScript.m_playerPieceObj)
        {
            piece.PlayerState = PlayerPiece.ePlayerState.CLEAR;
            piece.IsWaiting = true;
        }
		
		//全員の終了同期
		while(true)
		{
			if(PhotonNetwork.isMasterClient == true)
			{
				//だれかがまだ戦闘してたら終わらない
				bool bBattleNow = false;
                foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
                {
                    if (null == userData || null == userData.gameObject)
                    {
                        continue;
                    }
                    PhotonSerializeView view = userData.gameObject.GetComponent<PhotonSerializeView>();
					if (view == null ){
						continue;
					}
                    if (view.IsBattle == true)
                    {
                        bBattleNow = true;
                        break;
                    }
				}
				if(bBattleNow == false)	//戦闘してなかったら
				{
					break;
				}
			}
			else if(PhotonDataBase.GetInst().IsFinishRequested == true)
			{
				break;
			}
			yield return null;
		}

        //PT表彰
        //シーン遷移後計算しなきゃなのでここにパラメータ残しておく
        int oldTacticsRank = BRARIVELApp.UserData != null ? (int)BRARIVELApp.UserData.CoopMilitaryExploits : 0;



        string[] codeName;
		string[] userName;
		int[] score;
		int[] userID;
		// The same arrays feed both the finish request and the result panel, so the server ranking
		// and the shown scores stay in one order.
		PhotonDataBase.GetInst().GetCoopResultArray(out codeName, out userName, out score, out userID);

		if(PhotonNetwork.isMasterClient == true)
		{
            {
                //クエスト終了を通信
                IEnumerator co = ConnectReq_QuestFinish(userID, score);
                yield return StartCoroutine(co);
                if (!(bool)co.Current)
                {
                    yield break;
                }
            }

            // Sent only after the finish request succeeded; if it fails the coroutine ends here,
            // with no result panel and no return to the lobby.
            PhotonDataBase.GetInst().PhotonView.RPC("NoticeFinishRequested", PhotonTargets.All);
        }
        else
        {
			ReqTacticsQuestResult sf = new ReqTacticsQuestResult();
			sf.TACTICS_ID = GameStateManager.TacticsId;
            IEnumerator co = Connect(sf);
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                yield break;
            }
        }

        int[] benedictionCN = null;
        // Looks up the local user's entry in the result counts; benedictionCN stays null when the
        // response has no such entry.
        if (BRARIVEL.Net.NetworkManager.RecentResponseCache != null && BRARIVEL.Net.NetworkManager.RecentResponseCache.TACTICS != null && BRARIVEL.Net.NetworkManager.RecentResponseCache.TACTICS.RESULT != null && BRARIVEL.Net.NetworkManager.RecentResponseCache.TACTICS.RESULT.COUNT !=null )
        {
            foreach (BRARIVEL.Net.ResTactics.Count count in BRARIVEL.Net.NetworkManager.RecentResponseCache.TACTICS.RESULT.COUNT)
            {
                if (count.USER_ID != BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID)
                {
                    continue;
                }
                benedictionCN= count.BENEDICTION;
                break;
            }
        }

        Coop2DAnimeCommon anim = m_clear2DAnim.GetComponent<Coop2DAnimeCommon>();
        anim.Play();
        while (anim.IsPlaying())
        {
            yield return true;
        }

        GameObject newObj = (GameObject)Instantiate(this.m_prfResultObj);
        newObj.transform.parent = this.m_parentObj.transform;
        newObj.transform.localScale = Vector3.one;
        newObj.transform.position = Vector3.zero;
        this.m_scrResult = newObj.GetComponent<Multiplay_Result>();
		
		this.m_scrResult.SetScoreData(codeName, userName, score, userID);
		this.m_scrResult.SetResultGetItem(benedictionCN);
        this.m_scrResult.InitDetailScore();
		
		this.m_scrResult.SetDetailName();
		// Each player's detail score is filled from the battle controller on the same object as
		// the view, keyed by the player number.
		foreach (PhotonUserData userData in PhotonDataBase.GetInst().GetPhotonPlayerList())
        {
            if (null == userData || null == userData.gameObject)
            {
                continue;
            }

            if (userData.gameObject.GetComponent<PhotonView>() == null)
            {
                continue;
            }
            PhotonView viewData = userData.gameObject.GetComponent<PhotonView>();
            this.m_scrResult.SetDetailScore(viewData.GetComponent<PhotonSerializeView>().PlayerNum, viewData.GetComponent<NW_BattleController>());
		}
		this.m_scrResult.SetTopScoreColor();

		while(this.m_scrResult.IsEnd() == false){
			yield return true;
		}

        //PT表彰ポップアップ呼び出す
        if (oldTacticsRank < (int)BRARIVELApp.UserData.CoopMilitaryExploits)
        {
            bool bFinished = false;
            PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
            if(popup!=null)
            {
                popup.Init(string.Format(Localization.Get("TACTICS_RANK_UP"), oldTacticsRank, (int)BRARIVELApp.UserData.CoopMilitaryExploits), () =>
                {
                    bFinished = true;
                }, true);

                while (bFinished == false)
                {
                    yield return null;
                }
            }
        }

        FadeManager.instance.FadeOut(EFadeType.eFADE_NONE);
		do {
			yield return true;
		} while( FadeManager.instance.IsFade() );

        GoBackLobby();
	}
    
	public void OnNoticeGameOver(){
		StartCoroutine(StartGameOverScene());
	}
	
    /// <summary>
    /// Ends the map phase after a loss. When time ran out or only one player remains, the master
    /// gives the quest up on the server first; a failed request ends the coroutine. The animation,
    /// a four-second pause and a fade come before the return to the lobby.
    /// </summary>
    private IEnumerator StartGameOverScene()
    {
        this.RemovePopup();

        foreach (PlayerPiece piece in this.m_coopMapScript.m_playerPieceObj)
        {
            piece.IsWaiting = true;
        }

        if (PhotonDataBase.GetInst().GetGameLimitTime() <= 0.0f || PhotonNetwork.playerList.Length == 1)
        {
            if (PhotonNetwork.isMasterClient)
            {
                BRARIVEL.Net.ReqTacticsQuestGiveUp api = new BRARIVEL.Net.ReqTacticsQuestGiveUp();
                api.TACTICS_ID = GameStateManager.TacticsId;
                IEnumerator co = Connect(api);
                yield return StartCoroutine(co);
                if (!(bool)co.Current)
                {
                    yield break;
                }
            }
        }

        Coop2DAnimeCommon anim = m_over2DAnim.GetComponent<Coop2DAnimeCommon>();
        anim.Play();
        while (anim.IsPlaying())
        {
            yield return true;
        }

        yield return new WaitForSeconds(4.0f);

        FadeManager.instance.FadeOut(EFadeType.eFADE_NONE);
        do
        {
            yield return true;
        } while (FadeManager.instance.IsFade());

        this.GoBackLobby();
    }
    
    private void InitPlayerPiece(int playerNum){
		HidePlayerPiece( playerNum );
		
        PlayerPiece player = this.m_coopMapScript.m_playerPieceObj[playerNum];
        player.IsWaiting = false;
    }
    
	/// <summary>
	/// Puts the screen back into lobby layout, clears every slot, arrow and spot icon, restores the
	/// full limit time and leaves co-op mode. It disconnects only if no earlier step has already
	/// done so; otherwise it flags that the return to the multiplayer lobby is allowed again.
	/// </summary>
	private void GoBackLobby(){
		this.m_battleNaviRoot.SetActive( true );
		this.m_battleNaviWindow.SetActive( true );
		this.m_btnRetreat.SetActive( true );
		this.m_btnAttackt.SetActive( true );
        m_lobbyTimer.SetActive(true);
		this.m_btnDimentionClass.SetActive(false);
		this.m_btnWait.SetActive( false );

        for (int i=0;i< PLAYER_MAX;i++)
        {
            InitPlayerInfo(i);
            InitPlayerPiece(i);
            RemoveAllArrow((PhotonDataBase.ePlayerNum)i);
        }

        foreach (Spot spot in this.m_coopMapScript.m_spot_points)
        {
            spot.InitIconType();
        }

        PhotonDataBase.GetInst().IsAppearBoss = false;

        this.m_limitTime = LIMIT_TIME;
        m_isLobby = true;

        GameStateManager.IsCoopPlay = false;
        if (!bAlreadyDisconnect)
        {
            PhotonNetwork.Disconnect();
        }
        else
        {
            PhotonDataBase.GetInst().IsEnableReturnMultyplayRobby = true;   
        }
	}



	public bool isAttackBoss()
	{
		if (m_coopMapScript == null)
		{
            return false;
		}
		return this.m_coopMapScript.IsEnableAttackBoss();
	}

    /// <summary>
    /// Runs every frame but acts once per game: when the boss becomes attackable and the shared
    /// flag says it has not appeared yet, the enemy home is shown and the roads are updated. The
    /// last-boss animation plays only once per stored flag, and only when the goal spot's location
    /// EXT._1 is not 1 and EXT._2 is not 0.
    /// </summary>
    public void HideBossBlockIcon()
    {
        if (PhotonDataBase.GetInst().IsAppearBoss == false && isAttackBoss() == true)
        {
            if (m_coopMapScript != null)
            {
                this.m_coopMapScript.SetVisibleEnemyHome();

                this.m_coopMapScript.ChangeRoad();
            }

            if (!PhotonDataBase.GetInst().IsPlayedEnemyHomeAnm)
            {
                bool bPlayAnim = false;
                if (this.SpotPoints != null)
                {
                    Spot spot = Array.Find(this.SpotPoints, p => p.Data.Location != null && p.Data.Location.TYPE == 1);
                    if (spot != null)
                    {
                        bPlayAnim = spot.Data.Location.EXT._1 != 1 && spot.Data.Location.EXT._2 != 0;
                    }
                }

                if (bPlayAnim)
                {
                    Coop2DAnimeCommon anim = this.m_lastboss2DAnim.GetComponent<Coop2DAnimeCommon>();
                    anim.Play();
                }

                PhotonDataBase.GetInst().IsPlayedEnemyHomeAnm = true;
            }
            PhotonDataBase.GetInst().IsAppearBoss = true;
        }
    }

    /// <summary>
    /// Guards ShowNaviSelectTarget so only one CountNaviTime coroutine runs at a time.
    /// </summary>
    private bool m_isDispNavi = false;
    /// <summary>
    /// Cleared by StartRetreatScene and TimeOut so that KickOut stays silent once this client is
    /// leaving by itself.
    /// </summary>
    private bool m_isDispKickOutPopup = true;
    public void ShowNaviSelectTarget()
    {
        if (m_isDispNavi == true)
        {
            return;
        }

        OnShowNavi("進軍先を選択してください");
        StartCoroutine(CountNaviTime());
    }

    /// <summary>
    /// Counts m_naviTime down itself instead of relying on Update, which counts it only for the
    /// master in the lobby, so the message also closes on the map.
    /// </summary>
    private IEnumerator CountNaviTime()
    {
        m_isDispNavi = true;

        while (0.0f < this.m_naviTime)
        {
            this.m_naviTime -= Time.deltaTime;
            yield return true;
        }

        if (m_battleNaviWindow.activeSelf)
        {
            this.HideNavi();
        }

        m_isDispNavi = false;
    }
    
    public void SetMessage(string msg)
    {
        m_labMessage.text = msg;
    }    
    
    /// <summary>
    /// Locks every button, waits half a second and shows the contribution notice, stopping if the
    /// connection drops. It then opens the name popup and unlocks the buttons again. The attack
    /// button is disabled last, so it stays off until CheckEnableAttackBtn finds everyone ready.
    /// </summary>
    private IEnumerator NavigationTips()
    {
        SetUIButtonEnable(false);
        yield return new WaitForSeconds(0.5f);

        if (!PhotonNetwork.connected)
        {
            yield break;
        }

		yield return StartCoroutine(Announce(Localization.Get("ROOM_ANNOUNCE_KOUKENDO")));
		if (!PhotonNetwork.connected)
		{
			yield break;
		}

		//入室コメント
		Navigation ();

        SetUIButtonEnable(true);
        foreach (UIButton btn in this.m_playerReadyBtnList)
        {
            btn.isEnabled = true;
        }
        m_uiBtnAttack.isEnabled = false;
    }
    
    /// <summary>
    /// Shows a tips image and waits for three things in turn: the in animation, the player's tap
    /// that clears IsTapWait, and the out animation; then destroys the image.
    /// </summary>
    private IEnumerator TipsImage(string file)
    {
        GameObject newObj = (GameObject)Instantiate(this.m_prfObj);
        newObj.transform.parent = this.m_parentObj.transform;
        newObj.transform.localScale = Vector3.one;

        TutorialTipsImage src = newObj.GetComponent<TutorialTipsImage>();
        src.UpdateImage(file);
        src.IsTapWait = true;

        {
            bool bWait = true;
            src.AnimeIn(() =>
            {
                bWait = false;
            });
            while (bWait)
            {
                yield return null;
            }
        }

        while (src.IsTapWait)
        {
            yield return null;
        }

        {
            bool bWait = true;
            src.AnimeOut(() =>
            {
                bWait = false;
            });
            while (bWait)
            {
                yield return null;
            }
        }

        Destroy(src.gameObject);
    }

    /// <summary>
    /// Handles the lobby time running out: stops Update, silences the kick-out notice, disconnects,
    /// waits for any tutorial to finish, clears popups and announces that the room has closed.
    /// StartRetreatScene then fades out and resets the lobby.
    /// </summary>
    private IEnumerator TimeOut()
    {
        m_isTimeOut = true;
        //キックダイアログの制御
        m_isDispKickOutPopup = false;
        if( PhotonDataBase.GetInst() != null )
        {
            PhotonDataBase.GetInst().IsEnableReturnMultyplayRobby = false;
        }
        //ロビーに戻される
		PhotonNetwork.Disconnect();

        bAlreadyDisconnect = true;

        while (TutorialController.IsPlaying)
        {
            yield return null;
        }

        //ポップアップ消す
        RemovePopup();

        yield return StartCoroutine(Announce(Localization.Get("ROOM_ANNOUNCE_BREAKUP")));
        yield return StartCoroutine(StartRetreatScene());

    }

    /// <summary>
    /// Returns without a notice when this client is leaving by itself, or when the game has already
    /// been lost or cleared.
    /// </summary>
    public IEnumerator KickOut()
    {
        //キックアウト中断
        if (!m_isDispKickOutPopup)
        {
            yield break;
        }

        //進行不能になった場合はキックアウト通知を表示しない 
        if (m_isLose||IsGameClear)
        {
            yield break;
        }

		NetworkManager.HideConnectingIcon();

        RemovePopup();
        yield return StartCoroutine(Announce(Localization.Get("ROOM_ANNOUNCE_KICKOUT")));
    }
    
    /// <summary>
    /// Touches only buttons that have a tween target. With no name every one is switched; with a
    /// name, only buttons whose GameObject has that exact name are.
    /// </summary>
    private void SetUIButtonEnable(bool flag, string name = null)
    {
        foreach (UIButton btn in FindObjectsOfType(typeof(UIButton)))
        {
            if (btn.tweenTarget == null)
            {
                continue;
            }
            if (name == null)
            {
                btn.isEnabled = flag;
            }
            else if (name == btn.gameObject.name)
            {
                btn.isEnabled = flag;
            }
            else
            {
                continue;
            }
        }
    }
    
    /// <summary>
    /// Only the latest popup is tracked in m_objPopup, so RemovePopup can close this one unless a
    /// newer popup has replaced it.
    /// </summary>
    private IEnumerator Announce(string message)
    {
        bool isFinished = false;
        PopupOK popupOk = PopupManager.Create<PopupOK>("PopupOK");
        m_objPopup = popupOk.gameObject;
        popupOk.Init(message, () =>
        {
            isFinished = true;
        }, true);

        while (!isFinished)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Opens the name popup and stores the player's name as the co-op name and on the battle
    /// controller when one exists. Setting the navigation flag stops Start from showing the tips
    /// again.
    /// </summary>
    public void Navigation()
    {
        string userName = "" + BRARIVELApp.UserData.Name;

        PopupOKName popupOkName = PopupManager.Create<PopupOKName>("PopupOKName");
        m_objPopup = popupOkName.gameObject;
        popupOkName.SetCoopPopup(userName, null);

        GameStateManager.m_isNavigationPlayerArmy = true;

        GameStateManager.CoopName = "" + userName;

        if (PhotonDataBase.GetInst() != null && PhotonDataBase.GetInst().GetMyBattleController() != null)
        {
            PhotonDataBase.GetInst().GetMyBattleController().m_codeName = userName;
            PhotonDataBase.GetInst().GetMyBattleController().m_playerName = BRARIVELApp.UserData.Name;
        }
    }
    
    public GameObject CreatePointingStick(GameObject parent) 
    {
        return UIBase.InstantiatePrefab(parent, pointingStickPrefab);
    }


    /// <summary>
    /// Every log item created by CreateChatLog; its count decides when the scroll view starts
    /// following new lines.
    /// </summary>
    private List<Multiplay_Chat_LogItem> m_chatLogItemList = new List<Multiplay_Chat_LogItem>();

    public GameObject m_prfChatLogItem;


    public UIScrollView m_chatLogScrollView;
    public UIGrid       m_chatLogGrid;

    /// <summary>
    /// Scrolling starts at four log items; sc_scrollChatLogSize is the drag amount passed to
    /// SetDragAmount.
    /// </summary>
    public readonly static int sc_scrollChatLogNum = 4;
    public readonly static int sc_chatUserNameLengthMax = 2;
    public readonly static float sc_scrollChatLogSize = 50f;


    /// <summary>
    /// Adds chat lines to the log while connected. The text is split into at most three lines at
    /// line breaks, each line becoming its own log item. The full, unsplit text is also passed on
    /// to the battle screen when one exists.
    /// </summary>
    public void CreateChatLog(string name, string text, int textColor = -1, string time = "")
    {
        if (!PhotonNetwork.connectedAndReady)
        {
            return;
        }
        if (null == m_chatLogGrid)
        {
            return;
        }

        string userName = string.Empty;
 
        userName = name;

        Color textColorValue = Multiplay_Chat.GetInst().GetTextColor(textColor);

        string[] textLine = new string[] { string.Empty, string.Empty, string.Empty };

        int textLineCount = 1;
        textLine[0] = text;

        // 改行コードがあった場合は、改行区切りで配列に格納しなおす
        // ※今後、改行可能文字数が変わるなどした場合はこの処理も調整してください。
        int idx = -1;
        // A line is cut at its first "\n", or at its first "\r" when there is none. Example:
        // "a\nb\nc\nd" gives "a", "b" and "c\nd", because the split stops at three lines. A break
        // at the very end is dropped, so "ab\n" gives one line "ab".
        if (null != text)
        {
            idx = textLine[textLineCount - 1].IndexOf("\n");
            if (-1 == idx)
            {
                idx = textLine[textLineCount - 1].IndexOf("\r");
            }
            if (0 <= idx)
            {
                bool bEnd = false;
                while (!bEnd)
                {
                    textLine[textLineCount] = textLine[textLineCount - 1].Substring(idx + 1);
                    if (0 < textLine[textLineCount].Length)
                    {
                        textLine[textLineCount - 1] = textLine[textLineCount - 1].Substring(0, idx);

                        idx = textLine[textLineCount].IndexOf("\n");
                        if (-1 == idx)
                        {
                            idx = textLine[textLineCount].IndexOf("\r");
                        }
                        ++textLineCount;
                        if (-1 == idx || textLine.Length <= textLineCount)
                        {
                            bEnd = true;
                        }
                    }
                    else
                    {
                        textLine[textLineCount - 1] = textLine[textLineCount - 1].Substring(0, idx);
                        bEnd = true;
                    }
                }
            }
        }

        for (int i = 0; i < textLineCount; ++i)
        {
            GameObject newObj = (GameObject)Instantiate(m_prfChatLogItem);
            newObj.transform.parent = this.m_chatLogGrid.transform;
            newObj.transform.localPosition = Vector3.zero;
            newObj.transform.localScale = Vector3.one;

            // The new item and all its children get the grid's layer, so the item is drawn on the
            // same layer as the grid it joins.
            newObj.layer = newObj.transform.parent.gameObject.layer;
            foreach (Transform transform in newObj.GetComponentsInChildren<Transform>( ))
            {
                transform.gameObject.layer = newObj.layer;
            }

            Multiplay_Chat_LogItem logItem = newObj.GetComponent<Multiplay_Chat_LogItem>();
            logItem.SetText(userName, textLine[i], textColorValue, time);
            this.m_chatLogItemList.Add(logItem);
        }

        m_chatLogGrid.Reposition();

        if (m_chatLogItemList.Count >= sc_scrollChatLogNum)
        {
            m_chatLogScrollView.UpdatePosition();
            m_chatLogScrollView.UpdateScrollbars();

            m_chatLogScrollView.SetDragAmount(0, sc_scrollChatLogSize, false);
        }

        if (null != BattleMain.GetInst())
        {
            BattleMain.GetInst().ViewChatMessage(userName, text, textColorValue);
        }
    }

    /// <summary>
    /// Asks the server to continue after a lost battle, sending the items used, the first escape
    /// item listed for this action and the broken weapons; the local broken-weapon list is cleared
    /// before the request. A failed request ends the coroutine without calling either callback. A
    /// response whose error code equals the fixed code compared below runs escapeProc; any other
    /// response runs postProc.
    /// </summary>
    public IEnumerator OnContinue(System.Action postProc,System.Action escapeProc)
    {
        NW_BattleController ctrl = PhotonDataBase.GetInst().GetMyBattleController();
        BRARIVEL.Net.ReqTacticsBattleEscape api = new BRARIVEL.Net.ReqTacticsBattleEscape();
        api.TACTICS_ID = GameStateManager.TacticsId;
        api.LOCATION_NO = ctrl.LastBattleAreaNo;
        api.USE = new BRARIVEL.Net.Classes.Quest.ItemUse();
        api.USE.DEMON = ctrl.GetItemUseMajin();
        api.USE.WEAPON = ctrl.GetItemUseWeapon();
        BRARIVEL.Net.Master.MstAction.List action= MasterDataManager.Master.ACTION.GetActionInfo(api.ApiName());
        api.ESCAPE = new BRARIVEL.Net.Classes.Tactics.Use();
        api.ESCAPE.ITEM_CN = action.ITEM[0].CN;
        api.BROKEN = new BRARIVEL.Net.Classes.Quest.Broken();
        api.BROKEN.WEAPON = ctrl.GetBrokenWeapon();
        GameStateManager.CoopBrokenWeaponList.Clear();
        {

            IEnumerator co = Connect(api);
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                yield break;
            }
        }
        if (NetworkManager.RecentResponseCache.API.ERROR_CODE == "8f070803")
        {
            //アイテムがないときはエスケープ
            if (escapeProc != null)
            {
                escapeProc();
            }
            
        }
        else
        {
            if (postProc != null)
            {
                postProc();
            }
        }
    }


    /// <summary>
    /// Sends the quest escape with the items used and the broken weapons, and runs postProc only
    /// when the request succeeded.
    /// </summary>
    public IEnumerator OnQuestEscape(System.Action postProc)
    {
        NW_BattleController ctrl = PhotonDataBase.GetInst().GetMyBattleController();
        BRARIVEL.Net.ReqTacticsQuestEscape api = new BRARIVEL.Net.ReqTacticsQuestEscape();
        api.TACTICS_ID = GameStateManager.TacticsId;
        api.LOCATION_NO = ctrl.LastBattleAreaNo;
        api.USE = new BRARIVEL.Net.Classes.Quest.ItemUse();
        api.USE.DEMON = ctrl.GetItemUseMajin();
        api.USE.WEAPON = ctrl.GetItemUseWeapon();



        api.BROKEN = new BRARIVEL.Net.Classes.Quest.Broken();
        api.BROKEN.WEAPON = ctrl.GetBrokenWeapon();
        {
            IEnumerator co = Connect(api);
            yield return StartCoroutine(co);
            if (!(bool)co.Current)
            {
                yield break;
            }
        }
        if (postProc != null)
        {
            postProc();
        }
    }

    /// <summary>
    /// Offers a continue, showing the count of the required item. Accepting sends OnContinue with
    /// multiplayer cancel ignored. Success releases the battle spot and broadcasts a log entry; the
    /// error-code path falls back to escaping. Declining escapes directly, and the escape path sets
    /// m_isLose, which Update then turns into the game-over sequence.
    /// </summary>
    public void DispPopupContinue(System.Action didTapOk, System.Action didTapCancel )
    {
        string strTxt = Localization.Get("COOP_CONTINUE");

        BRARIVEL.Net.ReqTacticsBattleEscape api   =new BRARIVEL.Net.ReqTacticsBattleEscape();
        BRARIVEL.Net.Master.MstAction.List action = MasterDataManager.Master.ACTION.GetActionInfo(api.ApiName());

        Action escapeCallback = ()=>{
            StartCoroutine(OnQuestEscape(()=>{
                // エスケープ処理完了
                if (didTapCancel != null)
                {
                    didTapCancel();
                }
                SetReleaseSpotHaveBattle();
                m_isLose = true;
            }));
        };

        PopupYNCoop popupYN = PopupManager.Create<PopupYNCoop>("PopupYN_coop_retry");
        m_objPopup = popupYN.gameObject;
        popupYN.InitCoopRetry(strTxt, action.ITEM[0].COUNT, () => {

            NetworkManager.IsIgnoreMultiplayCancel = true;
            StartCoroutine(OnContinue(()=>{
                // コンティニュー処理完了
                NetworkManager.IsIgnoreMultiplayCancel = false;
                if (didTapOk!=null)
                {
                    didTapOk();
                }
                SetReleaseSpotHaveBattle();
                int labelIndex = 7;
                PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, (int)m_myPlayerNum, labelIndex, "" );
            },()=>{
                // コンティニューは失敗したのでエスケープする
                NetworkManager.IsIgnoreMultiplayCancel = false;
                escapeCallback();
            }));
        }, escapeCallback);
    }
    /// <summary>
    /// Destroys only the tracked popup and releases the input block; a popup created without being
    /// stored in m_objPopup is left alone.
    /// </summary>
    public void RemovePopup()
    {
        if (null != m_objPopup)
        {
            Destroy(m_objPopup);
            m_objPopup = null;
            LockInputManager.SharedInstance.UnlockBlockEnd();
        }
    }
	/// <summary>
	/// Setting the area number to -1 and clearing the item and broken-weapon lists detaches the
	/// player from the battle spot.
	/// </summary>
	private void SetReleaseSpotHaveBattle()
	{
		NW_BattleController ctrl = PhotonDataBase.GetInst().GetMyBattleController();
		ctrl.m_battleAreaNo = -1;
        ctrl.ClearItemUseMajin();
        ctrl.ClearItemUseWeapon();
        ctrl.ClearBrokenWeapon();
    }



    /// <summary>
    /// Out values are zero whenever the method returns false because no map is loaded.
    /// </summary>
    public static bool GetSupplyBaseData(int spotId, out int cure_per)
    {
        cure_per = 0;
        if (CurrentMap == null)
        {
            return false;
        }
        return CurrentMap.GetSupplyBaseData(spotId, out cure_per);
    }

    public static bool GetFieldArtilleryBaseData(int spotId, out int aming, out int attack, out int element)
    {
        aming = 0;
        attack = 0;
        element = 0;

        if (CurrentMap == null)
        {
            return false;
        }
        return CurrentMap.GetFieldArtilleryBaseData(spotId, out aming, out attack, out element);
    }
    
	/// <summary>
	/// A popup is shown only when the correction goes up or down, and the coroutine waits until it
	/// is closed; no change shows nothing.
	/// </summary>
	private IEnumerator AnnounceContributionsCorrection(){
		string message = string.Empty;
		EContCorrectionType correction = this.CalcContCorrection();
		if( EContCorrectionType.eUpward == correction ) {
			message = "ROOM_ANNOUNCE_KOUKENDO_UP";
		}else
		if( EContCorrectionType.eDownward == correction ) {
			message = "ROOM_ANNOUNCE_KOUKENDO_DOWN";
		}
		
		if( false == string.IsNullOrEmpty(message) ) {
			PopupOK popupOk = PopupManager.Create<PopupOK>("PopupOK");
			if( null != popupOk ) {
			
				bool bFinished = false;
				popupOk.Init( Localization.Get( message ), () => {
					bFinished = true;
				}, true);
	
				while(bFinished == false)
				{
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Ignores calls for other slots, so a broadcast for any player changes only the button of the
	/// client that owns the slot.
	/// </summary>
	public void SetGoButton( PhotonDataBase.ePlayerNum playerNum, bool bEnable ) {
		if( m_myPlayerNum != playerNum ) {
			return;
		}
        this.SetGoButton(bEnable);
	}

    /// <summary>
    /// The background prefab is looked up by location number; a missing or wrong asset leaves the
    /// screen without a background. The picture texture is kept in TexBgPicture but hidden.
    /// </summary>
    private void MakeLocationBg(GameObject parent, int locationCN)
    {
        AssetBundleManager.GetAssetSync("Coop/BG/" + locationCN, (UnityEngine.Object asset, bool bError) =>
        {
            if (asset == null || bError)
            {
                return;
            }
            GameObject original = asset as GameObject;
            if (original == null)
            {
                return;
            }
            GameObject obj = UIBase.InstantiatePrefab(parent, original);
            UIBase uiBase = obj.GetComponentIfNeedAdd<UIBase>();
            this.TexBgPicture = uiBase.GetScript<UITexture>("picture");
            if (this.TexBgPicture != null)
            {
                this.TexBgPicture.gameObject.SetActive(false);
            }

        }, true);
    }

	#region 戦術スポット占拠、撃破関連

	/// <summary>
	/// Broadcasts the occupation of a spot. Taking the goal spot also broadcasts the clear and
	/// writes a log entry with label index 4; any other spot logs its own message kind. The slot
	/// falls back to PLAYER0 when the local serialize view is missing.
	/// </summary>
	public static void SetOccupy(int spotId)
	{

        PhotonDataBase.GetInst().PhotonView.RPC( "SetOccupied", PhotonTargets.All, spotId );

        SpotData spot = (CurrentMap != null) ? CurrentMap.GetSpotWithSpotId(spotId) : null;
        int mynum = (int)((PhotonDataBase.GetInst().GetMyPhotonSerializeView() != null) ? PhotonDataBase.GetInst().GetMyPhotonSerializeView().PlayerNum : PhotonDataBase.ePlayerNum.PLAYER0);
        if (spotId == TARGET_SPOT_ID)
        {
            PhotonDataBase.GetInst().PhotonView.RPC("NoticeClear", PhotonTargets.All);
            //終点ならクリアレポート
            if (spot != null)
            {
                PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, mynum, 4, spot.Name);
            }
        }
        else if (spot != null)
        {
            PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel", PhotonTargets.All, mynum, (int)spot.MessageKind, spot.Name);
        }
	}

	/// <summary>
	/// Unknown spot ids are ignored.
	/// </summary>
	public void RemoveCapture( int spotId )
	{
		Spot spot=this.m_coopMapScript.GetSpotWithSpotId(spotId);
		if(null==spot){
			return;
		}
        spot.LoadSpotIconType(99, false); //撃破マーク
	}

    /// <summary>
    /// Shows the items collected so far and asks the grid to reposition them on its next update.
    /// </summary>
    private void UpdateBootyList()
    {
        if (m_bootyList == null)
        {
            return;
        }

        m_bootyList.UpdateList(GameStateManager.CoopGetItem);
        if (m_bootyList.Grid != null)
        {
            m_bootyList.Grid.repositionNow = true;
        }
    }
#endregion

    /// <summary>
    /// LOBBY and MAP select the two branches of RestoreData.
    /// </summary>
    public enum eRestoreMode{
		LOBBY = 0,
		MAP,
	};
	public enum eClassNum{
		CLASS0 = 0,
		CLASS1,
		CLASS2,
		CLASS3,
	};
	/// <summary>
	/// The battle result stored on the player's user data; Start treats WIN and LOSE as a return
	/// from battle and writes NONE back afterwards.
	/// </summary>
	public enum eBattleResult{
		WIN = 0,
		LOSE,
		NONE,
	};
}
