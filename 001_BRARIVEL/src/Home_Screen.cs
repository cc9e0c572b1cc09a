/*
 * Drives the home screen. Init builds the main view, launcher and grand menu from prefabs, wires
 * their buttons and fills a hidden holder with medal list items, then starts StartUpEvent.
 * StartUpEvent waits for tutorial stages, then chains the black tag unlock notice, new medal
 * popups, the login bonus and unread news. Quest taps go through the cached suspended quest, set
 * m_selectMission and call PopupQuest, which confirms the AP cost or offers recovery before UseAP
 * hands off to the mission's start path. The back button's onClick is rebound between
 * DidTapBackInTop and DidTapBackInTokumu as the view moves between the top, the tokumu view and a
 * tag list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System.Linq;
using Adv2;

public class Home_Screen : UIBase
{
        /// <summary>
        /// Offsets added to a story or chapter achievement CN before it is passed to the medal list
        /// item: a story CN of 7 becomes 100007 and a chapter CN of 7 becomes 1000007, while
        /// general achievements pass their CN unchanged.
        /// </summary>
        public const int STORY = 100000;
        public const int CHAPTER = 1000000;
        public const int PRESENT_MAX = 200;
        
	/// <summary>
	/// Set by the first instance in Awake; static helpers such as UpdateDisplayItems reach the live
	/// screen through it and do nothing while it is null.
	/// </summary>
	public static Home_Screen SharedInstance;

        public GameObject m_launcher_setobj;
        public GameObject m_btnBack;
	public GameObject m_anime_set3;
	public GameObject m_tokumuRoot;
	public GameObject m_homeMain;
	public GrandMenumanager m_grandMenuManager;
        public UIButton    m_btnJihen;
        public GameObject  m_MedalObject;

	/// <summary>
	/// The mission that PopupQuestImpl, UseAP, GoTokumu and GoJihen all read, so every path sets it
	/// before calling PopupQuest; OnPopupNo clears it.
	/// </summary>
	private MissionInfo m_selectMission = null;
	/// <summary>
	/// Set by OnJihenImpl so DidTapBackInTop plays the jihen back animation instead of the tokumu
	/// one; reset to false once the back animation reports it has finished.
	/// </summary>
	private bool JihenFlag = false;

	/// <summary>
	/// Static so they outlive a rebuilt screen: the first DisplayMedal pass made while the screen
	/// is active only records a baseline, and later passes show just the achievements missing from
	/// that baseline.
	/// </summary>
	private static bool m_firstAchivementFlag = true;
        private static HashSet<AchieveData> m_achivementSet = null;

	private GameObject loginbonus_Screen;

	/// <summary>
	/// One-shot hook: while set, the next tap on gacha, majin, weapon or shop invokes it and clears
	/// it instead of changing scene.
	/// </summary>
	public static System.Action DidTutorialInterruptEvent;

	/// <summary>
	/// Fortune button popup opened with the tokumu or jihen view; DidTapBackInTop and OnDestroy
	/// destroy it and null the reference.
	/// </summary>
	private PopupUranai_Button m_PopupUranai_Button = null;

	/// <summary>
	/// A second instance destroys its own GameObject and returns before it can overwrite
	/// SharedInstance, so the first screen stays the one that static callers reach.
	/// </summary>
	private void Awake()
	{
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		SharedInstance = this;
	}

	/// <summary>
	/// friendFlag opens the note view through Step1; otherwise a pending kairoku flag runs
	/// StepKairoku and is cleared. StartUpEvent and the game-state resets at the end run in both
	/// cases.
	/// </summary>
	public void Init(bool friendFlag)
	{
		// home_main gets DidTapSpot as its spot callback, which is how a tapped location reaches
		// CreateTokumuObj.
		m_homeMain = InstantiatePrefab(gameObject, "home_main");
		home_main homeMain = m_homeMain.GetComponent<home_main>();
		homeMain.Init(DidTapSpot);
		m_anime_set3 = GetScript<Transform>("anime_set_03__Tokumu_futo").gameObject;
		m_tokumuRoot = GetScript<Transform>("Scroll View_03/Grid").gameObject;
		m_btnJihen = homeMain.GetScript<UIButton>("btn_jihen");
		m_grandMenuManager = InstantiatePrefab(gameObject, "home_grandmenu").gameObject.GetComponent<GrandMenumanager>();
		GameObject launcher_obj = InstantiatePrefab(gameObject, "home_01_launcher");
		m_launcher_setobj = launcher_obj.transform.Find("set").gameObject;
		// A UIBase is added to the launcher's "set" child so its buttons can be looked up with
		// GetScript by path.
		UIBase launcher = m_launcher_setobj.AddComponent<UIBase>();
		//左ブレ　魔神　地偏メニュー
		EventDelegate.Set(homeMain.GetScript<UIButton>("btn_jihen").onClick, OnJihen);
		EventDelegate.Set(homeMain.GetScript<UIButton>("btn_tokumu").onClick, () => OnChooseTokumu());
		EventDelegate.Set(homeMain.GetScript<UIButton>("btn_04_mail").onClick, OnMail);

		m_btnBack = homeMain.GetComponent<UIBase>().GetScript<UIButton>("Btn_back").gameObject;
		m_btnBack.SetActive(false);

		//右ブレ　その他メニュー
		EventDelegate.Set(launcher.GetScript<UIButton>("Btn_01").onClick, OnWeapon);
		EventDelegate.Set(launcher.GetScript<UIButton>("Btn_02").onClick, OnShop);
		EventDelegate.Set(launcher.GetScript<UIButton>("Btn_03").onClick, OnGacha);
		EventDelegate.Set(launcher.GetScript<UIButton>("Btn_04").onClick, OnCoop);
		EventDelegate.Set(launcher.GetScript<UIButton>("Btn_05").onClick, OnFormation);
		EventDelegate.Set(launcher.GetScript<UIButton>("Btn_06").onClick, OnMajin);
                EventDelegate.Set(launcher.GetScript<UIButton>("Btn_07").onClick, OnNews);

                // Every inventory change refreshes the grand menu status; OnDestroy clears this
                // listener again.
                BRARIVELApp.InventoryData.InventoryUpdateListener = ()=>{
                    m_grandMenuManager.SetStatus();
                };
		UpdateUranai();

		//赤札
		GetScript<UIButton>("Btn_huda_aka").gameObject.SetActive(Akahuda.HasAkahuda());
		EventDelegate.Set(GetScript<UIButton>("Btn_huda_aka").onClick, DidTapAkahuda);
		UpdateAkahudaInfo();

		//黒札
		bool blackTag = (Kurohuda.GetNextLockedKurohuda() != null || Kurohuda.GetRecentUnlockKurohuda() != null);
		GetScript<UIButton>("Btn_huda_kuro").gameObject.SetActive(blackTag);
		EventDelegate.Set(GetScript<UIButton>("Btn_huda_kuro").onClick, DidTapKurohuda);
 
		// The second label, inactive ones included, shows 1 when a recently unlocked black tag
		// exists and 0 otherwise, and in the 0 case the score badge is hidden.
		UILabel[] score = GetScript<UIButton>("Btn_huda_kuro").gameObject.GetComponentsInChildren<UILabel>(true);
		score[1].text = ((Kurohuda.GetRecentUnlockKurohuda() != null) ? 1 : 0).ToString();
		if (Kurohuda.GetRecentUnlockKurohuda() == null)
		{
			GetScript<Transform>("Btn_huda_kuro/info_score").gameObject.SetActive(false);
		}
		
		// The back button starts bound to DidTapBackInTop; the tag lists and CreateTokumuObj bind
		// it to DidTapBackInTokumu, which binds it back.
		EventDelegate.Set(m_homeMain.GetComponent<home_main>().GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, DidTapBackInTop);

		// The coop call button is shown only when recruit data is cached or a room id arrived
		// through the URL scheme, the two sources DidTapRequestList collects.
		if (NetworkManager.ResponseCache.TACTICS_RECRUIT != null ||
		    GameStateManager.CoopRoomIdFromURLScheme != 0)
		{
			launcher.GetScript<Transform>("Btn_call").gameObject.SetActive(true);
			EventDelegate.Set(launcher.GetScript<UIButton>("Btn_call").onClick, DidTapRequestList);
		}

		// 勲章一覧.
		m_MedalObject = new GameObject();
		m_MedalObject.transform.parent = this.gameObject.transform;
		MasterDataManager mdm = MasterDataManager.SharedInstance;

		var achieveMaster = mdm.Cache.ACHIEVE;
		// Story and chapter achievements are read only when ACHIEVE and its QUEST part exist, and
		// each of the two lists is skipped on its own when null.
		if (achieveMaster != null &&
		    achieveMaster.QUEST != null) {
			if( achieveMaster.QUEST.STORY != null ){
				foreach (var masterAchieve in achieveMaster.QUEST.STORY) {
					AchieveData aData = new AchieveData(masterAchieve);
					// An achievement whose prerequisite exists but is not complete is skipped, so
					// a chained medal appears only after the earlier one; an achievement with no
					// prerequisite is always listed.
					if (null != aData.PreAchieveData)
					{
						if (!aData.PreAchieveData.IsComplete) continue;
					}
					GameObject md = InstantiatePrefab(m_MedalObject, "PlayerInfo_Listitem_kunsho");
					md.GetComponent<PlayerInfo_Listitem_kunsho>().Init(aData, masterAchieve.CN + STORY);	
					md.SetActive(true);
				}				
			}
			
			if (achieveMaster.QUEST.CHAPTER != null) {
				foreach (var masterAchieve in achieveMaster.QUEST.CHAPTER) {
					AchieveData aData = new AchieveData(masterAchieve);
					if (null != aData.PreAchieveData)
					{
						if (!aData.PreAchieveData.IsComplete) continue;
					}
					GameObject md = InstantiatePrefab(m_MedalObject, "PlayerInfo_Listitem_kunsho");
					md.GetComponent<PlayerInfo_Listitem_kunsho>().Init(aData, masterAchieve.CN + CHAPTER);	
					md.SetActive(true);
				}
			}
			
		}

		// General achievements get the same prerequisite filter and keep their CN without an
		// offset.
		foreach (var masterAchieve in mdm.Cache.ACHIEVE.LIST)
		{
			AchieveData aData = new AchieveData(masterAchieve);
			if (null != aData.PreAchieveData)
			{
				if (!aData.PreAchieveData.IsComplete) continue;
			}
			GameObject md    = InstantiatePrefab(m_MedalObject, "PlayerInfo_Listitem_kunsho");
			md.GetComponent<PlayerInfo_Listitem_kunsho>().Init(aData, masterAchieve.CN);	
			md.SetActive(true);
		}
		m_MedalObject.SetActive(false);
		GameStateManager.ScenarioProgress = 0;

		//チュートリアルが終わっていない状態だとdisabledになる
		if(!GetScript<UIButton>("btn_jihen").isEnabled){
			GetScript<Transform>("jihen_new_mark").gameObject.SetActive(false);
		}else{
			GetScript<Transform>("jihen_new_mark").gameObject.SetActive(true);
		}
		MissionInfo missionInfo = MissionInfo.CreateJihen();
		if(missionInfo == null){
			GetScript<UIButton>("btn_jihen").isEnabled = false;
			GetScript<Transform>("jihen_new_mark").gameObject.SetActive(false);
		}
		//中断情報あり
		if (NetworkManager.ResponseCache.QUEST != null &&
		    NetworkManager.ResponseCache.QUEST.SUSPEND != null)
		{
			var suspend = NetworkManager.ResponseCache.QUEST.SUSPEND;
			if (missionInfo != null) {
				missionInfo.SetFromSuspend (suspend);
				if (missionInfo.IsSuspend) {
					GetScript<Transform> ("jihen_new_mark").gameObject.SetActive (false);
				}
			}
		}

		GetScript<Transform>("btn_04_mail/info_score").gameObject.SetActive(false);

		// Turns on both aura effects of the grand menu.
		if (SharedInstance.m_grandMenuManager != null)
		{
			SharedInstance.m_grandMenuManager.GetScript<Transform>("fx_aura_01").gameObject.SetActive(true);
			SharedInstance.m_grandMenuManager.GetScript<Transform>("fx_aura_02").gameObject.SetActive(true);
		}

		TutorialController.UpdatePoint("HOME_TOP");
		if (friendFlag)
		{
			StartCoroutine(Step1());
		}
		else if (GameStateManager.IsKairoku == true)
		{
			StartCoroutine(StepKairoku());
			GameStateManager.IsKairoku = false;
		}

		// The scroll banner starts hidden; StartUpEvent shows it once the gacha button is
		// unlocked.
		GetScript<ScrollBanner>("btn_07").SetBannerActive(false);

		StartCoroutine(StartUpEvent());

		// Tearing down any special mission map and clearing the coop, PvP and special mission
		// flags returns game state to home mode on every Init.
		SpecialMission.Map.Manager.Destroy();
		GameStateManager.IsCoopPlay = false;
		GameStateManager.IsPvP = false;
		GameStateManager.IsSpecialMission = false;
    }

    /// <summary>
    /// The badge shows the number of new red tags and is hidden at zero; the grand menu receives
    /// the total of current epilogues plus all red tags, for example 2 epilogues and 3 red tags
    /// give SetAkahudaInfo(5).
    /// </summary>
    public void UpdateAkahudaInfo()
    {
        // Index 1 is the second label under the red tag button, inactive labels included.
        UILabel[] score = GetScript<UIButton>("Btn_huda_aka").gameObject.GetComponentsInChildren<UILabel>(true);

        var akahudaCount = Akahuda.GetNewAkahuda().Count;
        if(akahudaCount == 0){
            GetScript<Transform>("Btn_huda_aka/info_score").gameObject.SetActive(false);
        }else{
            score[1].text = akahudaCount.ToString();
        }

        var epiCurrent = NetworkManager.ResponseCache.ACTV.GetEpilougeList();
        var akahudaAll = epiCurrent.Count + Akahuda.GetAllAkahuda().Count;

        m_grandMenuManager.SetAkahudaInfo(akahudaAll);

    }

    /// <summary>
    /// Shows the fortune sprite with the user's benediction text; a null or empty text leaves the
    /// sprite's state as it is.
    /// </summary>
    public void UpdateUranai(){
        UIBase launcher = m_launcher_setobj.AddComponent<UIBase>();
        string uranai = BRARIVELApp.UserData.BenedictionDetail;
        if (!string.IsNullOrEmpty(uranai))
        {
            launcher.GetScript<Transform>("sprite_uranai").gameObject.SetActive(true);
            launcher.GetScript<UILabel>("sprite_uranai/PGM_kouka").text = uranai;
        }
    }

    /// <summary>
    /// Lets other screens refresh the home items and grand menu status without holding a reference;
    /// it does nothing when no home screen exists.
    /// </summary>
    public static void UpdateDisplayItems()
    {
        if (SharedInstance != null)
        {
            SharedInstance.UpdateDisplayItemsImpl();
            SharedInstance.m_grandMenuManager.SetStatus();
        }
    }

    void UpdateDisplayItemsImpl()
    {
        m_homeMain.GetComponent<home_main>().UpdateDisplayItems();
    }

    /// <summary>
    /// Runs in stages: new icons stay off until the gacha unlock tutorial is clear; until the majin
    /// unlock is clear, the jihen mark and mail items track unlock state each frame; then it waits
    /// for any tutorial to stop. After the notice and medal chain, it keeps the banner and mark in
    /// step until TutorialHomeUnlockManager.IsUpdate turns true.
    /// </summary>
    IEnumerator StartUpEvent()
    {
        // Waits one frame so everything Init created exists before the first checks.
        yield return null;
        while (!TutorialController.IsClear(TutorialDefine.UnlockGacha))
        {
            m_grandMenuManager.SetNewIconActive(false);
            yield return null;
        }
        m_grandMenuManager.SetNewIconActive(true);

        while (!TutorialController.IsClear(TutorialDefine.UnlockMajin))
        {
            GetScript<Transform>("jihen_new_mark").gameObject.SetActive(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Jihen) && MissionInfo.CreateJihen() != null);
            if (TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Mail))
            {
                UpdateDisplayItemsImpl();
            }
            yield return null;
        }

        while (TutorialController.IsPlaying)
        {
            yield return null;
        }

        // The unlock notice shows only when the last cleared mission unlocked a black tag; closing
        // it clears RecentClearedMission so it appears once, and the loop below holds the medals
        // back until it is closed.
        if (BRARIVELApp.UserData != null &&
            BRARIVELApp.UserData.RecentClearedMission != null &&
            BRARIVELApp.UserData.RecentClearedMission.UnlockedKurohuda != null)
        {
            bool popuping = true;
            PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
            popup.Init(string.Format(Localization.Get("HOME_KUROHUDA_UNLOCK"), BRARIVELApp.UserData.RecentClearedMission.UnlockedKurohuda.MissionName), delegate
            {
                BRARIVELApp.UserData.RecentClearedMission = null;
                popuping = false;
            }, true);

            while (popuping)
            {
                yield return null;
            }

            yield return StartCoroutine(DisplayMedal());
        }
        else
        {
            yield return StartCoroutine(DisplayMedal());
        }

        // The banner and jihen mark are refreshed each frame, and mail items while mail is
        // unlocked, until the unlock manager reports its update done.
        while (!TutorialHomeUnlockManager.IsUpdate)
        {
			GetScript<ScrollBanner>("btn_07").SetBannerActive(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Gacha));
            GetScript<Transform>("jihen_new_mark").gameObject.SetActive(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Jihen) && MissionInfo.CreateJihen() != null);
            if (TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Mail))
            {
                UpdateDisplayItemsImpl();
            }
            yield return null;
        }

    }

    /// <summary>
    /// Waits a frame so Init has finished, then opens the note view with true.
    /// </summary>
    IEnumerator Step1()
    {
        yield return null;
        m_grandMenuManager.OnNote(true);
    }
	
    /// <summary>
    /// Locks input and polls each frame until PlayerInfo_Screen and then Setup_Screen publish their
    /// SharedInstance, waiting one more frame after each, then starts kairoku setup and unlocks. If
    /// either screen never appears, the lock stays on until this screen is destroyed.
    /// </summary>
    IEnumerator StepKairoku()
    {
        LockInputManager.SharedInstance.IsLock = true;
        yield return null;
        m_grandMenuManager.OnNote(false);
        while (PlayerInfo_Screen.SharedInstance == null)
        {
            yield return null;
        }

        yield return null;
        PlayerInfo_Screen.SharedInstance.OpenSetupKairoku(false);
        while (Setup_Screen.SharedInstance == null)
        {
            yield return null;
        }

        yield return null;
        Setup_Screen.SharedInstance.DidTapKairoku(false);
        LockInputManager.SharedInstance.IsLock = false;
    }

    /// <summary>
    /// The user's achieved list is de-duplicated through a HashSet, rewards are collected on the
    /// server, and on success one Popupkunsho per new achievement is shown before the login bonus.
    /// An empty list goes straight to the login bonus; a failed request stops here without showing
    /// either.
    /// </summary>
    IEnumerator DisplayMedal()
    {
        // アチーブメント獲得判定用. 同じものがあればAdd()されない.
        HashSet<AchieveData> temporaryAchivementSet = new HashSet<AchieveData>();
        var achivementCN = BRARIVELApp.UserData.AchieveCNs;
        
        // 追加した実績を取得
        if (null != achivementCN)
        {
            foreach (var achievement in achivementCN)
            {
                temporaryAchivementSet.Add(achievement);
            }
        }
        var achivements = temporaryAchivementSet.ToArray();
        
        if (null != achivements && 0 < achivements.Length)
        {
            LockInputManager.SharedInstance.IsLock = true;
            // Input stays locked for the request; the finished coroutine's Current holds its
            // success flag and is read as a bool.
            IEnumerator coroutine = APIHelper.ReqCommon<ReqAchieveCollectReward>();
            yield return StartCoroutine(coroutine);
            LockInputManager.SharedInstance.IsLock = false;
            if (!(bool)coroutine.Current)
                yield break;

            #region preAchivementを考慮して獲得列から削除.

            HashSet<AchieveData> remakeAchivementSet = new HashSet<AchieveData>();
            
            // ホーム画面での起動状況によってはシナリオが終わったタイミングでアチーブメントが取得されるバグがでる為
            // 当画面が非アクティブの時は見送る.
            if (m_firstAchivementFlag && this.gameObject.activeInHierarchy)
            {
                // 初起動後にのみ作成する.
                m_achivementSet = new HashSet<AchieveData>();
                m_firstAchivementFlag = false;
                foreach (var value in BRARIVELApp.UserData.AchieveCNs)
                {
                    if(null != value.PreAchieveData && value.PreAchieveData.IsComplete)
                        m_achivementSet.Add((AchieveData) value);
                }
            }
            else
            {
                // アチーブメント.
                foreach (AchieveData achivement in temporaryAchivementSet)
                {
                    // Later passes keep only achievements missing from the baseline; while the
                    // baseline has never been built, nothing is added.
                    if (m_achivementSet != null && !m_achivementSet.Contains(achivement))
                        remakeAchivementSet.Add(achivement);
                }
            }
            

            #endregion

            // User情報更新
            UpdateDisplayItemsImpl();

            // Declared as null first so the lambda can call itself: each popup's close callback
            // moves to the next index. With 2 medals the calls run 0, 1, then 2, which refreshes
            // the items and opens the login bonus.
            System.Action<int> MedalDialogAction = null;
            MedalDialogAction = (int n) =>
            {
                if (remakeAchivementSet.ToArray().Length <= n)
                {
                    // User情報更新
                    UpdateDisplayItemsImpl();
                    DisplayLoginbonus();
                }
                else
                {
                    Popupkunsho po = PopupManager.Create<Popupkunsho>("Popupkunsho");
                    po.Init(remakeAchivementSet.ToArray()[n], () =>
                    {
                        MedalDialogAction(++n);
                    });
                    po.GetScript<UIButton>("btn_close").isEnabled = true;
                }
            }; 
            
            // ここを呼べばアチーブメントの表示が起動.
            ScrollBanner.Stop();
            MedalDialogAction.Invoke(0);
        }
        else
        {
            ScrollBanner.Stop();
            DisplayLoginbonus();
        }
    }
    
	/// <summary>
	/// Last step of the startup chain. With no cached status it resumes the banner and opens unread
	/// news; when COLLECT is 1 it shows the login bonus screen and does the same on close; any
	/// other status skips the screen. The cached LOGINBONUS is cleared in the last two cases, so
	/// one response shows its bonus once.
	/// </summary>
	void DisplayLoginbonus()
	{
		if(NetworkManager.ResponseCache.LOGINBONUS == null ||
		   NetworkManager.ResponseCache.LOGINBONUS.STATUS == null){
			ScrollBanner.Resume();
        	OpenNewsForcibly();
			return;
		}
		var loginbonus = NetworkManager.ResponseCache.LOGINBONUS.STATUS;
		if (loginbonus != null && loginbonus.COLLECT == 1)
		{
			// Created with no parent, and destroyed by its own close callback.
			loginbonus_Screen = InstantiatePrefab(null, "Loginbonus_Screen");
			loginbonus_Screen.GetComponent<Loginbonus_Screen>().Init(() =>
			{
				Destroy(loginbonus_Screen);
				NetworkManager.ResponseCache.LOGINBONUS = null;
				ScrollBanner.Resume();
				OpenNewsForcibly();
			});
		}
		else if (loginbonus != null)
		{
			ScrollBanner.Resume();
			NetworkManager.ResponseCache.LOGINBONUS = null;
			OpenNewsForcibly();
		}
	}

	/// <summary>
	/// The URL scheme room id comes first, followed by each recruit entry's ROOM_ID, in list order
	/// and without removing duplicates.
	/// </summary>
	void DidTapRequestList()
	{
		List<int> roomids = new List<int>();
		if (GameStateManager.CoopRoomIdFromURLScheme != 0)
		{
			roomids.Add(GameStateManager.CoopRoomIdFromURLScheme);
		}

		if (NetworkManager.ResponseCache.TACTICS_RECRUIT != null)
		{
			roomids.AddRange(NetworkManager.ResponseCache.TACTICS_RECRUIT.LIST.Select(p => p.ROOM_ID));
		}

		PopupManager.Create<PopupCoopCall>("PopupCoopCall").Init(roomids, true);
	}

	public void HideCoopCallBtn()
	{
		// A further UIBase is added to the launcher's set object only to look up Btn_call by path.
		UIBase launcher = m_launcher_setobj.AddComponent<UIBase>();
		launcher.GetScript<Transform>("Btn_call").gameObject.SetActive(false);
	}

	/// <summary>
	/// Routes a tapped tokumu against the cached suspended quest: with none, mi is selected; a type
	/// 302 suspend lets mi through; the same CN with type 301, a red tag or type 201 resumes from
	/// the suspend data; anything else asks the user to resume or take mi. The mi branch of that
	/// popup starts mi without giving up the suspended quest.
	/// </summary>
	void AcceptTokumu(MissionInfo mi)
	{
		m_selectMission = null; //流れはどこでもよいがここでnullをいれる

		// Requires ResponseCache.QUEST to be non-null here; only SUSPEND may be null.
		var suspend = NetworkManager.ResponseCache.QUEST.SUSPEND;

		//中断情報なし
		if (suspend == null)
		{
			m_selectMission = mi;
			if (m_selectMission != null)
			{
				PopupQuest();
			}
		}
		else
		{
			// This mission is filled from the quest CN alone and is used only for its Type and
			// IsAkahuda checks; the mission that is started is built separately with
			// SetFromSuspend.
			MissionInfo suspendMiss = new MissionInfo();
			suspendMiss.SetFrom(suspend.QUEST_CN);

			//中断中クエストは広告 取得
			if (suspendMiss.Type == 302)
			{
				m_selectMission = mi;
				if (m_selectMission != null)
				{
					PopupQuest();
				}
				return;
			}
			
			//中断中クエストは黒札か赤札
			if (suspend.QUEST_CN == mi.CN)
			{
				if (suspendMiss.Type == 301 ||
				    suspendMiss.IsAkahuda)
				{
					MissionInfo missInfo = new MissionInfo();
					missInfo.SetFromSuspend(suspend);
					m_selectMission = missInfo;
					if (m_selectMission != null)
					{
						PopupQuest();
					}
					return;
				}
			}

			//中断中クエストはフリーミッション
			if (suspend.QUEST_CN == mi.CN && suspendMiss.Type == 201)
			{
				MissionInfo missInfo = new MissionInfo();
				missInfo.SetFromSuspend(suspend);
				m_selectMission = missInfo;
				if (m_selectMission != null)
				{
					PopupQuest();
				}
				return;
			}

            MissionInfo mi_ = new MissionInfo();
			mi_.SetFromSuspend(suspend);

			//中断情報あり
			PopupManager.Create<PopupYNResumption>("PopupYNResumption").Init(mi_, () =>
			{ 
				//もう一回リジューム使うかどうか
				m_selectMission = mi_;
				if (m_selectMission != null)
				{
					PopupQuest();
				}
			}, 
			() =>
			{
				//もう一回リジューム使うならアクセプトと同意義
				m_selectMission = mi;
				if (m_selectMission != null)
				{
					PopupQuest();
				}
			});
		}
	}
	

	/// <summary>
	/// Does nothing when there are no red tags and no epilogues. Otherwise it opens the tokumu view
	/// and, once the panel animation finishes, opens the red tag list, with input locked in
	/// between. When OnChooseTokumu shows the resumption popup instead, the callback never runs.
	/// </summary>
	public void DidTapScrollBannerForEvent()
	{
		var akahudaList = Akahuda.GetAllAkahuda();
		var epiCurrent = NetworkManager.ResponseCache.ACTV.GetEpilougeList();
		
		// 赤札がないならリターン
		if (0 >= akahudaList.Count && 0 >= epiCurrent.Count)
			return;

		OnChooseTokumu(() => {
            // If Play returns no animation, the red tag list is not opened and input is not
            // locked.
            ActiveAnimation an = ActiveAnimation.Play(GetScript<Animation>("panel"), AnimationOrTween.Direction.Forward);
            if (an != null)
            {
                LockInputManager.SharedInstance.IsLock = true;
                EventDelegate.Add(an.onFinished, new EventDelegate(() =>
                {
                    DidTapAkahuda();
                    LockInputManager.SharedInstance.IsLock = false;
                }), true);
            }
        });
	}

	/// <summary>
	/// While Grid02 sits at x 0, compared with Approximately, a tap only restarts the first
	/// TweenPosition of Grid02 and of Grid from the beginning; at any other x the mission is
	/// accepted.
	/// </summary>
	public void DidTapTokum(MissionInfo mi)
	{
		//リストの描画が済んだかどうか
		if (Mathf.Approximately(GetScript<Transform>("Scroll View_03/Grid02").localPosition.x, 0.0f))
		{
			TweenPosition[] p02 = GetScript<Transform>("Scroll View_03/Grid02").GetComponentsInChildren<TweenPosition>(true);
			p02[0].ResetToBeginning();
			p02[0].PlayForward();
			TweenPosition[] p = GetScript<Transform>("Scroll View_03/Grid").GetComponentsInChildren<TweenPosition>(true);
			p[0].ResetToBeginning();
			p[0].PlayForward();
		}
		else
		{
			AcceptTokumu(mi);
		}
	}

	/// <summary>
	/// A suspended quest of any type other than 302 must be resumed or given up first, and giving
	/// up opens the tokumu view through Giveup but drops act. A type 302 suspend is only cleared
	/// from the local cache before the view opens.
	/// </summary>
	public void OnChooseTokumu(System.Action act = null)
	{
        m_grandMenuManager.SetAkahudaButtonActive(true);
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

        var suspend = NetworkManager.ResponseCache.QUEST.SUSPEND;
        if (suspend != null)
        {
            var miss = new MissionInfo();
            miss.SetFromSuspend(suspend);

            if (miss.Type != 302)
            {
                PopupManager.Create<PopupYNResumption>("PopupYNResumption").Init(miss, () =>
                    {
                        //もう一回リジューム使うかどうか
                        m_selectMission = miss;
						if (m_selectMission != null)
						{
							PopupQuest();
						}
                    }, () =>
                    {
                        //中断してるクエストを破棄する
                        StartCoroutine(Giveup(miss, null));
                    });
            }
            else
            {        
                //広告中断ミッション破棄
                NetworkManager.ResponseCache.QUEST.SUSPEND = null;
                OnChooseTokumuImpl();
                if (act != null)
                {
                    act();
                }
            }

        }
        else
        {
            OnChooseTokumuImpl();
            if (act != null)
            {
                act();
            }
        }
	}

    /// <summary>
    /// Switches to the tokumu view: the back button appears, the map is focused and toggled off,
    /// the rosen, panel and grand menu animations play forward and the launcher's plays in reverse.
    /// It then opens a new fortune popup.
    /// </summary>
    void OnChooseTokumuImpl()
    {
		m_btnBack.SetActive(true);
		m_homeMain.GetComponent<home_main>().Forcus();
		m_homeMain.GetComponent<home_main>().ToggleOff();

		TutorialController.TutorialPlay(TutorialDefine.FirstFreeMissionSelect, null, null);

		ActiveAnimation.Play(GetScript<Animation>("home_03_rosen"), AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(GetScript<Animation>("panel"), AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(m_grandMenuManager.GetScript<Animation>("anime"), AnimationOrTween.Direction.Forward);
		ActiveAnimation.Play(m_launcher_setobj.transform.parent.GetComponent<Animation>(), AnimationOrTween.Direction.Reverse);
		// When the launcher has an ActiveAnimation, input stays locked until it finishes, then
		// anime_2 of the grand menu plays.
		ActiveAnimation anime = m_launcher_setobj.transform.parent.GetComponent<Animation>().GetComponent<ActiveAnimation>();
		if (anime != null)
		{
			LockInputManager.SharedInstance.IsLock = true;
            // The final true adds the delegate as one-shot, so the unlock runs for this finish
            // only and does not pile up over repeated opens.
            EventDelegate.Add(anime.onFinished, new EventDelegate(() =>
				{
					ActiveAnimation.Play(m_grandMenuManager.GetScript<Animation>("anime_2"), AnimationOrTween.Direction.Forward);
					LockInputManager.SharedInstance.IsLock = false;
				}), true);
		}
		m_grandMenuManager.GetScript<TweenPosition>("Btn_Sephirah").PlayReverse();

		PlayHudaInAnime();
		m_PopupUranai_Button = PopupManager.Create<PopupUranai_Button>("PopupUranai_Button");
		m_PopupUranai_Button.Init();
    }

	/// <summary>
	/// Requires m_selectMission to be non-null. After the start time is saved and the kairoku and
	/// coop flags are cleared, the mission's state is set to eLoadScript as the last step.
	/// </summary>
	public void GoTokumu()
	{
		Sound_Manager.BGM.Stop(0.5f);
		GameStateManager.Mission = m_selectMission;

		if (m_selectMission.IsPatrolMission)
		{
			//巡回マップの時
			TutorialController.TutorialPlay(TutorialDefine.FirstFreeMissionPlay, null, null);
		}


		TalkWindowManager.Remove();
		BRARIVELApp.LocalQuestData.SaveStartTime();
		GameStateManager.IsKairoku = false;
		GameStateManager.IsCoopPlay = false;
		GameStateManager.Mission.State = MissionInfo.EState.eLoadScript;
	}

	/// <summary>
	/// For a jihen mission it first waits for the back animation through the static
	/// OnFinishedBackAnime callback. The AP animation plays only when the mission is not suspended,
	/// costs AP and an APManager exists. Then black tag and free missions go to GoTokumu, jihen to
	/// GoJihen, and red tags open the special mission map, with a server start request first unless
	/// suspended.
	/// </summary>
	IEnumerator UseAP()
	{
		bool backAnimeDone = false;

		LockInputManager.SharedInstance.IsLock = true;

		if (m_selectMission.IsJihen)
		{
			m_homeMain.GetComponent<home_main>().HomeAnimeController.ClickBackForJihen();
			HomeAnimeController.OnFinishedBackAnime = () => { backAnimeDone = true; };
			while (!backAnimeDone)
			{
				yield return null;
			}
		}

		if (!m_selectMission.IsSuspend && m_selectMission.AP != 0 && APManager.SharedInstance != null)
		{
			yield return StartCoroutine(APManager.SharedInstance.PlayAnime(m_selectMission));
		}

		if (m_selectMission.IsKurohuda || m_selectMission.IsFreeMission)
		{
			GoTokumu();
		}
		else if (m_selectMission.IsJihen)//地偏
		{
			GoJihen();
		}
		else if (m_selectMission.IsAkahuda)//赤札
		{
			if (m_selectMission.IsSuspend)
			{
                // A suspended red tag mission goes straight to the map without a new start
                // request.
                SpecialMission.Map.Manager.GoSpecialMission(m_selectMission);
			}
			else if (m_selectMission.IsClear)
			{
				// オンストアだとIndepQuestStartが失敗する時がある
				IEnumerator coroutine = APIHelper.ReqIndepQuestStart(m_selectMission.CN);
				// When the start request fails, the coroutine ends here and the map is not opened.
				yield return StartCoroutine(coroutine);

				if (!(bool)coroutine.Current)
					yield break;


                SpecialMission.Map.Manager.GoSpecialMission(m_selectMission);
			}
			else
			{
				// Default scenario file, replaced by the event prologue when one applies; if the
				// chosen file is not in the asset bundles, the map opens without a scenario.
				var fileName = "event_equip_st000_000_000";
				var actv = NetworkManager.ResponseCache.ACTV;
				var user = NetworkManager.ResponseCache.USER;
				if (actv != null && actv.DATA != null && actv.DATA.EVENT != null &&
					actv.DATA.EVENT.LIST != null && user != null)
				{
					// Finds the event whose QUEST list contains the selected CN; its prologue
					// replaces the default when the user has not joined that event or joined with
					// PROLOGUE equal to 0.
					var eve = System.Array.Find(actv.DATA.EVENT.LIST, e =>
					{
						if (e.QUEST != null)
						{
							return System.Array.Find(e.QUEST, q => m_selectMission.CN == q.CN) != null;
						}
						return false;
					});

					if (eve != null && eve.PROLOGUE != null)
					{
						ResUser.Event joined = null;
						if (user.EVENT != null)
							joined = System.Array.Find(user.EVENT, e => e.CN == eve.EVENT_CN);

						// 初回起動時はprologue再生
						if (joined == null)
							fileName = eve.PROLOGUE.ASSET_PATH;
						else
						{
							if (joined != null && joined.PROLOGUE == 0)
								fileName = eve.PROLOGUE.ASSET_PATH;
						}
					}
				}

				// オンストアだとIndepQuestStartが失敗する時がある
				IEnumerator coroutine = APIHelper.ReqIndepQuestStart(m_selectMission.CN);
				yield return StartCoroutine(coroutine);

				if (!(bool)coroutine.Current)
					yield break;

				if (AssetBundleManager.FileExists("Adv2/LocData/" + fileName))
					AdvMain.StartAdv_SpecialMission(fileName, m_selectMission, true, false);
				else
                    SpecialMission.Map.Manager.GoSpecialMission(m_selectMission);
			}
		}
	}
	
	/// <summary>
	/// Clears the selection when a quest popup is declined and removes the talk window.
	/// </summary>
	public void OnPopupNo()
	{
		m_selectMission = null;
		TalkWindowManager.Remove();
		
	}

	/// <summary>
	/// While Grid02 sits at x 400 a tap only replays both grid tweens; otherwise an unlocked black
	/// tag is accepted, and a locked one shows the unlock message with its unlock text on a new
	/// line.
	/// </summary>
	void DidTapKurohudaTokumu(MissionInfo tmp)
	{
		if (Mathf.Approximately(GetScript<Transform>("Scroll View_03/Grid02").localPosition.x, (400.0f)))
		{
			GetScript<TweenPosition>("Scroll View_03/Grid02").ResetToBeginning();
			GetScript<TweenPosition>("Scroll View_03/Grid02").PlayForward();
			GetScript<TweenPosition>("Scroll View_03/Grid").ResetToBeginning();
			GetScript<TweenPosition>("Scroll View_03/Grid").PlayForward();
		}
		else if (tmp.IsUnlock)
		{
			AcceptTokumu(tmp);
		}
		else
		{
			PopupOK po = PopupManager.Create<PopupOK>("PopupOK");
			po.Init(Localization.Get("HOME_KUROHUDA_UNLOCK_TEXT") + "\n" + tmp.UnlockText, null, true);
		}
	}
	
	/// <summary>
	/// CLOSE_DATE goes through DateTime.Parse, which throws on unparsable text, and is formatted as
	/// year, month, day and time for the message together with the epilogue name. Yes plays the
	/// epilogue scenario only when its asset exists; No does nothing.
	/// </summary>
	private void DidTapAkahudaEpilogue(ResActv.Epilouge tmp)
	{
		PopupYN yn = PopupManager.Create<PopupYN>("PopupYN");
		yn.Init(string.Format(Localization.Get("HOME_EPILOUGE_START"),System.DateTime.Parse(tmp.CLOSE_DATE).ToString("yyyy年M月d日 HH:mm"), tmp.NAME),
		        () =>
		        {
			        if (AssetBundleManager.FileExists("Adv2/LocData/" + tmp.ASSET_PATH))
			        {
				        AdvMain.StartAdv_SpecialMission(tmp.ASSET_PATH, null, false, true);
			        }
		        }, null, false);
	}
	
	void DidTapAkahudaTokumu(MissionInfo tmp)
	{
		StartCoroutine(UpdateInventory(tmp));
	}

	/// <summary>
	/// Inventory is reloaded from the server first so HasItem checks current counts; a failed
	/// request ends the coroutine with no popup, and a missing item shows NotHaveItemText inside
	/// the run-out message.
	/// </summary>
	IEnumerator UpdateInventory(MissionInfo tmp)
	{
		LockInputManager.SharedInstance.IsLock = true;
		IEnumerator coroutine2 = APIHelper.ReqCommon<BRARIVEL.Net.ReqInventoryListItem>();
		yield return StartCoroutine(coroutine2);
        LockInputManager.SharedInstance.IsLock = false;

		if (!(bool)coroutine2.Current)
			yield break;

		if (tmp.HasItem)
		{
			m_selectMission = tmp;
			PopupQuest();
		}
		else
        {
            string tips = tmp.NotHaveItemText;
			PopupOK po = PopupManager.Create<PopupOK>("PopupOK");
            po.Init(string.Format(Localization.Get("HOME_MAP_RUNOUT"), tips), null, true);
		}
	}
	
	/// <summary>
	/// Rebuilds the shared grid with at most two entries, the most recently unlocked black tag and
	/// then the next locked one, binds back to DidTapBackInTokumu and swaps the envelope in and the
	/// tags out.
	/// </summary>
	void DidTapKurohuda()
	{
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		string objName = "Scroll View_03/Grid";
		foreach (Transform t in GetScript<Transform>(objName))
		{
			// Unity's Destroy takes effect at the end of the frame, so DetachChildren is needed to
			// remove the old items from the grid before new ones are added and repositioned.
			Destroy(t.gameObject);
		}

		// 子供を全部オーファン.
		GetScript<Transform>(objName).DetachChildren();
		
		MissionInfo tmpInfo = Kurohuda.GetRecentUnlockKurohuda();
		GameObject obj = null;
		if (tmpInfo != null)
		{
			obj = InstantiatePrefab(GetScript<Transform>(objName).gameObject, "listitem_03_tokumu");
			Tokumu toku = obj.GetComponent<Tokumu>();
			toku.InitForHome(DidTapTokum);
			toku.SetTokumData(tmpInfo, DidTapKurohudaTokumu);
			obj.SetActive(true);
		}
		
		tmpInfo = Kurohuda.GetNextLockedKurohuda();
		if (tmpInfo != null)
		{
			obj = InstantiatePrefab(GetScript<Transform>(objName).gameObject, "listitem_03_tokumu");
			Tokumu toku = obj.GetComponent<Tokumu>();
			toku.InitForHome(DidTapTokum);
			toku.SetTokumData(tmpInfo, DidTapKurohudaTokumu);
			obj.SetActive(true);
		}
		
		
		GetScript<UIScrollView>("Scroll View_03").ResetPosition();
		GetScript<UIGrid>(objName).repositionNow = true;
		EventDelegate.Set(m_homeMain.GetComponent<home_main>().GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, DidTapBackInTokumu);
		
		PlayHuutoInAnime();
		PlayHudaOutAnime();
		m_homeMain.GetComponent<home_main>().ToggleOff();
	}

	/// <summary>
	/// Same rebuild with every red tag and then every current epilogue. Epilogue items get no
	/// InitForHome and route taps to DidTapAkahudaEpilogue, while red tag taps go through
	/// UpdateInventory.
	/// </summary>
	void DidTapAkahuda()
	{
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		
		string objName = "Scroll View_03/Grid";
		foreach (Transform t in GetScript<Transform>(objName))
		{
			Destroy(t.gameObject);
		}

		// 子供を全部オーファン.
		GetScript<Transform>(objName).DetachChildren();
		
		var akahudaList = Akahuda.GetAllAkahuda();

		GameObject obj = null;
		foreach( MissionInfo info in akahudaList ){
			obj = InstantiatePrefab(GetScript<Transform>(objName).gameObject, "listitem_03_tokumu");
			Tokumu toku = obj.GetComponent<Tokumu>();
			toku.InitForHome(DidTapTokum);
			toku.SetTokumData(info, DidTapAkahudaTokumu);
			obj.SetActive(true);
		}
		
		var epiCurrent = NetworkManager.ResponseCache.ACTV.GetEpilougeList();
		foreach( var epi in epiCurrent ){
			obj = InstantiatePrefab(GetScript<Transform>(objName).gameObject, "listitem_03_tokumu");
			Tokumu toku = obj.GetComponent<Tokumu>();
			toku.SetTokumData(epi, DidTapAkahudaEpilogue);
			obj.SetActive(true);
		}

		
		GetScript<UIScrollView>("Scroll View_03").enabled = true;
		GetScript<UIScrollView>("Scroll View_03").ResetPosition();
		GetScript<UIGrid>(objName).repositionNow = true;
		EventDelegate.Set(m_homeMain.GetComponent<home_main>().GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, DidTapBackInTokumu);
		
		PlayHuutoInAnime();
		PlayHudaOutAnime();
		m_homeMain.GetComponent<home_main>().ToggleOff();
	}

	/// <summary>
	/// Undoes a tag or spot list: back returns to DidTapBackInTop, the envelope slides out and the
	/// tags slide in. Train and banner animations are switched off, and the red tag counts are
	/// refreshed in case they changed.
	/// </summary>
	public void DidTapBackInTokumu()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		EventDelegate.Set(m_homeMain.GetComponent<home_main>().GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, DidTapBackInTop);
		PlayHuutoOutAnime();
		PlayHudaInAnime();

		m_homeMain.GetComponent<home_main>().ToggleOff();

		m_homeMain.GetComponent<home_main>().HomeAnimeController.SetTrainAnimeActive(false); //アニメ再生の時はこのメソッドを呼ばねば
		m_homeMain.GetComponent<home_main>().HomeAnimeController.SetBannerAnimeActive(false);
		UpdateAkahudaInfo();

		m_grandMenuManager.SetAkahudaButtonActive(true);
	}

	/// <summary>
	/// Taps are ignored while the third envelope tween is still running. Otherwise input stays
	/// locked until the back animation reports it has finished. JihenFlag chooses the jihen or
	/// tokumu back animation. The tags slide out and the fortune popup is removed.
	/// </summary>
	void DidTapBackInTop()
	{
		TweenPosition[] p = m_anime_set3.GetComponentsInChildren<TweenPosition>(true);
		//地偏戻りアニメ中に押せないように
		if (p[2].isActiveAndEnabled)
		{
			return;
		}

		LockInputManager.SharedInstance.IsLock = true;
		if (JihenFlag)
		{
			m_homeMain.GetComponent<home_main>().HomeAnimeController.ClickBackForJihen();
			
		}
		else
		{
			m_homeMain.GetComponent<home_main>().HomeAnimeController.ClickBackForTokumu();
		}
		// The finish callback unlocks input, clears JihenFlag and hides the jihen back button.
		HomeAnimeController.OnFinishedBackAnime = () =>
		{
			LockInputManager.SharedInstance.IsLock = false;
			JihenFlag = false;
			GetScript<UIButton>("Btn_back_jihen").gameObject.SetActive(false);
		};

		PlayHudaOutAnime();
		p[2].ResetToBeginning();
		p[2].PlayForward();
		m_grandMenuManager.SetAkahudaButtonActive(false);
		if (m_PopupUranai_Button != null)
		{
			Destroy(m_PopupUranai_Button.gameObject);
			m_PopupUranai_Button = null;
		}
	}

	/// <summary>
	/// Index 1 of the tag set's tweens, inactive ones included, is the outgoing one, played from
	/// its current position; index 0 is the incoming one, reset before playing.
	/// </summary>
	public void PlayHudaOutAnime()
	{
		TweenPosition[] p = GetScript<Transform>("anime_set_04__kuroaka-huda").GetComponentsInChildren<TweenPosition>(true);
		p[1].PlayForward();
	}

	public void PlayHudaInAnime()
	{
			TweenPosition[] p = GetScript<Transform>("anime_set_04__kuroaka-huda").GetComponentsInChildren<TweenPosition>(true);
			p[0].ResetToBeginning();
			p[0].PlayForward();
	}
	
	/// <summary>
	/// The third envelope tween is replayed only when its current value differs from its end value,
	/// so a repeated call while it already rests at the end does not restart it; resetflag is not
	/// read.
	/// </summary>
	public void PlayHuutoOutAnime(bool resetflag=true)
	{
		TweenPosition[] p = m_anime_set3.GetComponentsInChildren<TweenPosition>(true);
		if (!Equals(p[2].value, p[2].to))
		{
			p[2].ResetToBeginning();
			p[2].PlayForward();
		}
	}

	public void PlayHuutoInAnime()
	{
		TweenPosition[] p = m_anime_set3.GetComponentsInChildren<TweenPosition>(true);
		p[0].ResetToBeginning();
		p[0].PlayForward();
	}

	/// <summary>
	/// Callback for MissionInfo.CreateTokumu. Black tag missions go under the grid found by the
	/// same path Init used for m_tokumuRoot, others under m_tokumuRoot, and every item sends taps
	/// to DidTapKurohudaTokumu.
	/// </summary>
	void CreateTokumu(MissionInfo tmp)
	{
		GameObject item = null;
		if (tmp.IsKurohuda)
		{
			item = InstantiatePrefab(GetScript<Transform>("Scroll View_03/Grid").gameObject, "listitem_03_tokumu");				
		}
		else
		{
			item = InstantiatePrefab(m_tokumuRoot, "listitem_03_tokumu");				
		}
		Tokumu toku = item.GetComponent<Tokumu>();
		toku.InitForHome(DidTapTokum);
		toku.SetTokumData(tmp, DidTapKurohudaTokumu);
		item.SetActive(true);
	}
	
	/// <summary>
	/// Rebuilds the list for one spot. With exactly one item, that item's drag and the scroll view
	/// are disabled so a lone entry cannot be dragged; otherwise scrolling stays on. Back is bound
	/// to DidTapBackInTokumu.
	/// </summary>
	private void CreateTokumuObj(int spotId)
	{
		//前回の削除
		foreach (Transform t in m_tokumuRoot.transform)
		{
			Destroy(t.gameObject);
		}

		// 子供を全部オーファン.
		m_tokumuRoot.transform.DetachChildren();

		// CreateTokumu is called once for each mission this spot yields, filling the grid before
		// it is repositioned.
		MissionInfo.CreateTokumu(spotId, CreateTokumu);
		UIGrid grid = m_tokumuRoot.GetComponent<UIGrid>();
		grid.enabled = true;

		GetScript<UIScrollView>("Scroll View_03").ResetPosition();
		GetScript<UIGrid>("Scroll View_03/Grid").repositionNow = true;
		GetScript<UIScrollView>("Scroll View_03").enabled = true;
		if (m_tokumuRoot.transform != null &&
		    m_tokumuRoot.transform.childCount == 1)
		{
			Transform childObj = m_tokumuRoot.transform.GetChild(0);
			if (childObj)
			{
				UIDragScrollView DragScrollView = childObj.GetComponent<UIDragScrollView>();
				if (DragScrollView)
				{
					DragScrollView.enabled = false;
				}
			}
			GetScript<UIScrollView>("Scroll View_03").enabled = false;
		}
		else
		{
			GetScript<UIScrollView>("Scroll View_03").enabled = true;
		}

		EventDelegate.Set(m_homeMain.GetComponent<home_main>().GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, DidTapBackInTokumu);
		PlayHudaOutAnime();
	}

	public void OnFormation()
    {    
		Scenes.Change(ESceneID.eDECKEDIT);
	}

	/// <summary>
	/// Each of these launcher buttons first gives a pending tutorial hook its one run, and changes
	/// scene only when no hook is set.
	/// </summary>
	public void OnGacha()
    {
		if (DidTutorialInterruptEvent != null)
		{
			DidTutorialInterruptEvent();
			DidTutorialInterruptEvent = null;
		}
		else
		{
			Scenes.Change(ESceneID.eGACHA);
		}
	}

	public void OnFacility()
	{
		TutorialController.UpdatePoint("HOME_FACILITY");
	}

	public void OnMajin()
    {
		if (DidTutorialInterruptEvent != null)
		{
			DidTutorialInterruptEvent();
			DidTutorialInterruptEvent = null;
		}
		else
		{
			Scenes.Change(ESceneID.eMAJIN_TOP);
		}
	}
	
	public void OnWeapon()
    {
		if (DidTutorialInterruptEvent != null)
		{
			DidTutorialInterruptEvent();
			DidTutorialInterruptEvent = null;
		}
		else
		{
			Scenes.Change(ESceneID.eWEAPON);
		}
	}

	public void OnShop()
	{
		if (DidTutorialInterruptEvent != null)
		{
			DidTutorialInterruptEvent();
			DidTutorialInterruptEvent = null;
		}
		else
		{
			Scenes.Change(ESceneID.eSHOP);
		}
	}
	public void OnCoop() 
	{
		// Set before the scene change so the multiplayer top screen sees it when it loads.
		Screen_MultiplayTop.IsNeedVoice = true;
		Scenes.Change(ESceneID.eMULTIPLAY); 
	}
	/// <summary>
	/// A suspended jihen quest opens the jihen list with that suspended mission; any other suspend
	/// except type 302 asks to resume or give up, and giving up opens the list with the current
	/// jihen mission; a type 302 suspend is cleared locally.
	/// </summary>
	public void OnJihen()
	{
		MissionInfo mi = MissionInfo.CreateJihen();
		var suspend = NetworkManager.ResponseCache.QUEST.SUSPEND;
		if (suspend != null)
		{
			MissionInfo suspendMiss = new MissionInfo();
			suspendMiss.SetFromSuspend(suspend);
			if (suspendMiss.IsJihen)
			{
				//地偏クエストが中断中
				OnJihenImpl(suspendMiss);
			}
			else if (suspendMiss.Type != 302)
			{
				PopupManager.Create<PopupYNResumption>("PopupYNResumption").Init(suspendMiss, () =>
				{
					//もう一回リジューム使うかどうか
					m_selectMission = suspendMiss;
					if (m_selectMission != null)
					{
						PopupQuest();
					}
				}, () =>
				{
					//中断してるクエストを破棄する
					StartCoroutine(Giveup(suspendMiss, mi));
				});
			}
			else
			{
				NetworkManager.ResponseCache.QUEST.SUSPEND = null;
				OnJihenImpl(mi);
			}
		}
		else
		{
			OnJihenImpl(mi);
		}
	}

	/// <summary>
	/// Waits for the server give-up, clears the cached suspend, then opens the jihen list when
	/// selectedMi is a jihen mission, or the tokumu view otherwise, including when selectedMi is
	/// null.
	/// </summary>
	IEnumerator Giveup(MissionInfo giveupMi, MissionInfo selectedMi)
	{
		yield return APIHelper.QuestGiveUp(giveupMi);
		NetworkManager.ResponseCache.QUEST.SUSPEND = null;
		if (selectedMi != null && selectedMi.IsJihen)
		{
			OnJihenImpl(selectedMi);
		}
		else
		{
			OnChooseTokumuImpl();
		}
	}
	
	/// <summary>
	/// The jihen list item is shown only for a non-null mission. With a mission, the envelope tween
	/// replays, the jihen back button is bound to DidTapBackInTop, JihenFlag is set and input stays
	/// locked until the tween finishes. Without one, the lock popup opens.
	/// </summary>
	void OnJihenImpl(MissionInfo mi)
	{
		//地方出現の時ナンバーアニメ表示&地方一覧表示
		listitem_03_jihen.SharedInstance.gameObject.SetActive(mi != null);
		if (mi != null)
		{
			GetScript<TweenPosition>("anime-set_04__jihen_futo").ResetToBeginning();
			GetScript<TweenPosition>("anime-set_04__jihen_futo").PlayForward();
			GetScript<UIButton>("Btn_back_jihen").gameObject.SetActive(true);
			EventDelegate.Set(GetScript<UIButton>("Btn_back_jihen").onClick, DidTapBackInTop);
			JihenFlag = true;
			listitem_03_jihen.SharedInstance.Init(mi, OnJihenItem);

			LockInputManager.SharedInstance.IsLock = true;
			// EventDelegate.Set replaces earlier onFinished handlers, so repeated opens do not
			// stack unlock callbacks.
			EventDelegate.Set(GetScript<TweenPosition>("anime-set_04__jihen_futo").onFinished,
				() => LockInputManager.SharedInstance.IsLock = false);

			TutorialController.UpdatePoint("HOME_JIHEN_TAP");
			m_PopupUranai_Button = PopupManager.Create<PopupUranai_Button>("PopupUranai_Button");
			m_PopupUranai_Button.Init();
		}
		else
		{
			//地方出現してない時にタップしたらおしらせする
			if (MasterDataManager.Master.CONFIG != null &&
			    MasterDataManager.Master.CONFIG.TEXT != null &&
			    !string.IsNullOrEmpty(MasterDataManager.Master.CONFIG.TEXT.JIHEN_END_MESSAGE))
			{
				PopupManager.Create<Popupjihenlock>("Popupjihenlock").Init();
			}
			else
			{
				PopupManager.Create<Popupjihenlock>("Popupjihenlock").Init();
			}
		}
	}

	void PopupQuest()
	{
		PopupQuestImpl();
	}

	/// <summary>
	/// A suspended mission goes straight to UseAP with no AP check. When current AP covers the
	/// cost, a confirmation popup matching the mission kind opens; a cost above max AP can never be
	/// met; otherwise recovery is offered. For example, with 10 AP, max 50 and a cost of 15,
	/// recovery is offered, while a cost of 60 gives the max AP message.
	/// </summary>
	void PopupQuestImpl()
	{
		//中断クエストのとき
		if (m_selectMission.IsSuspend)
		{
			StartCoroutine(UseAP());
		}
		else if (BRARIVELApp.UserData.CurrentAP >= m_selectMission.AP)
		{
			var massage = string.Format(Localization.Get("HOME_PERFORM_Q"), m_selectMission.MissionName);
			
			if (m_selectMission.IsKurohuda || m_selectMission.IsFreeMission)
			{
				PopupManager.Create<PopupYNTokumu>("PopupYNTokumu").SetTokumu(massage,
					BRARIVELApp.UserData.CurrentAP, BRARIVELApp.UserData.CurrentAP - m_selectMission.AP,
					() => { StartCoroutine(UseAP()); });
			}
			else if (m_selectMission.IsJihen)
			{
				PopupManager.Create<PopupYNTokumu>("PopupYNTokumu").SetJihen(massage,
					BRARIVELApp.UserData.CurrentAP, BRARIVELApp.UserData.CurrentAP - m_selectMission.AP,
					() => { StartCoroutine(UseAP()); });
			}
			else if (m_selectMission.IsAkahuda)
			{
				PopupManager.Create<PopupYNTokumu>("PopupYNTokumu").SetEvent(m_selectMission,
					() => { StartCoroutine(UseAP()); });
			}
		}
		else if (BRARIVELApp.UserData.MaxAP < m_selectMission.AP)
		{
			PopupOK po = PopupManager.Create<PopupOK>("PopupOK");
			po.Init(Localization.Get("HOME_MAXAP_RUNOUT"), null, true);
		}
		else
		{
			ReqUserRecoveryAp api = new ReqUserRecoveryAp();
			List<ActionData> acts = MasterDataManager.Master.ACTION.GetActionData(api.ApiName());

			// The COFFEE action's first junk item names the item in the message; acts is indexed
			// by APManager.COFFEE and APManager.SEPHIRA.
			JunkData jd =
				BRARIVELApp.InventoryData.GetJunkDataFromCN(acts[APManager.COFFEE].JunkDataList[0].CN);
			// When APManager.CheckNeeds passes for the COFFEE index, recovery uses that item by
			// its ID; otherwise it is bought with sephirah.
			bool flag = APManager.CheckNeeds(APManager.COFFEE);
			if (flag)
			{
				PopupYNTokumu02.Params param = new PopupYNTokumu02.Params();
				param.AP = BRARIVELApp.UserData.CurrentAP;
				param.APAfter = BRARIVELApp.UserData.MaxAP;
				param.useAP = m_selectMission.AP;
				param.coffeeBefore = BRARIVELApp.InventoryData.GetJunkDataCountFromCN(40014);
				PopupManager.Create<PopupYNTokumu02>("PopupYNTokumu02").Set(string.Format(Localization.Get("HOME_AP_RUNOUT"), jd.Name), param,
					() =>
					{
						StartCoroutine(RecoveryAP(new long[] {jd.ID}, null));
						BRARIVELApp.BillingTrackingManager.SendUseCoffee();
					});
			}
			else
			{
				// val is the sephirah cost of the SEPHIRA action's first item; sephiraAfter floors
				// at 0, so 3 owned and a cost of 5 show 0.
				int val = acts[APManager.SEPHIRA].ItemDataList[0].Count;
				int scn = acts[APManager.SEPHIRA].ItemDataList[0].CN;
				jd = acts[APManager.COFFEE].JunkDataList[0];

				ItemData it = new ItemData(scn, 1);

				PopupYNTokumu02.Params param = new PopupYNTokumu02.Params();
				param.AP = BRARIVELApp.UserData.CurrentAP;
				param.APAfter = BRARIVELApp.UserData.MaxAP;
				param.useAP = m_selectMission.AP;
				param.buyFlag = true;
				param.sephiraBefore = BRARIVELApp.InventoryData.Sephirah;
				param.sephiraAfter = Mathf.Max(0, BRARIVELApp.InventoryData.Sephirah - val);
				PopupManager.Create<PopupYNTokumu02>("PopupYNTokumu02").Set(string.Format(Localization.Get("HOME_AP_FORMAT"), jd.Name), param,
					() =>
					{
						// When sephirah is short, the purchase popup opens and recovery runs after
						// it closes only if enough sephirah was bought.
						if (BRARIVELApp.InventoryData.Sephirah < val)
						{
							Purchase_Popup.Open(()=>
							{
								if (BRARIVELApp.InventoryData.Sephirah >= val)
                                {
									StartCoroutine(RecoveryAP(null, new int[]{scn}));
                                }
                            });    
						}
						else
						{
							StartCoroutine(RecoveryAP(null, new int[]{scn}));
						}
					});
			}
		}
	}

    /// <summary>
    /// Recovers AP with either item IDs or CNs, with input locked during the request. On success it
    /// refreshes the AP bar, timer and label, then continues into UseAP with the same selection and
    /// no second AP check.
    /// </summary>
    IEnumerator RecoveryAP(long[] ids, int[] cns)
    {
        LockInputManager.SharedInstance.IsLock = true;

        IEnumerator coroutine = APIHelper.ReqUserRecoveryAp(cns, ids);
        yield return StartCoroutine(coroutine);

        LockInputManager.SharedInstance.IsLock = false;

        if (!(bool)coroutine.Current)
            yield break;

        GetScript<UIProgressBar>("Progress Bar_AP_set/Progress Bar").value = BRARIVELApp.UserData.APRate;
        GetScript<UILabel>("Lab_AP_time/Lab_time").text = BRARIVELApp.UserData.APTimeText;
        GetScript<UILabel>("Lab_AP_score_set/Lab_act_point").text = BRARIVELApp.UserData.CurrentAP.ToString();
        // The recovery button is disabled exactly when current AP equals max AP.
        GetScript<UIButton>("Btn_AP_recovery").isEnabled = (BRARIVELApp.UserData.MaxAP == BRARIVELApp.UserData.CurrentAP) ? false : true; //AP回復のボタン

        yield return StartCoroutine(UseAP());
    }
    
    /// <summary>
    /// Like GoTokumu, it publishes m_selectMission as the game's mission and sets it to
    /// eLoadScript, which requires a non-null selection.
    /// </summary>
    void GoJihen()
	{
		Sound_Manager.BGM.Stop(0.5f);

		TutorialController.UpdatePoint("HOME_JIHEN_LISTITEM_TAP");
		GameStateManager.IsKairoku = false;
		GameStateManager.Mission = m_selectMission;
		GameStateManager.Mission.State = MissionInfo.EState.eLoadScript;
		BRARIVELApp.LocalQuestData.SaveStartTime();
	}

	/// <summary>
	/// A suspended quest with the tapped CN is resumed from its suspend data; a type 302 or 301
	/// suspend lets the tapped mission through untouched; any other suspend asks the user to resume
	/// it or take the tapped mission.
	/// </summary>
	public void OnJihenItem(listitem_03_jihen item)
	{
		var suspend = NetworkManager.ResponseCache.QUEST.SUSPEND;

		//中断情報なし
		if (suspend == null)
		{
			m_selectMission = item.missionInfo;
			if (m_selectMission != null)
			{
				PopupQuest();
			}
		}
		else
		{
			MissionInfo suspendMiss = new MissionInfo();
			suspendMiss.SetFrom(suspend.QUEST_CN);

			//中断中クエストは地方
			if (suspend.QUEST_CN == item.missionInfo.CN)
			{
				MissionInfo missInfo = new MissionInfo();
				missInfo.SetFromSuspend(suspend);
				m_selectMission = missInfo;
				if (m_selectMission != null)
				{
					PopupQuest();
				}
			}
			else if (suspendMiss.Type == 302 || suspendMiss.Type == 301)
			{
				m_selectMission = item.missionInfo;
				if (m_selectMission != null)
				{
					PopupQuest();
				}
			}
			else
			{
				MissionInfo mi_ = new MissionInfo();
				mi_.SetFromSuspend(suspend);

				//中断情報あり
				PopupManager.Create<PopupYNResumption>("PopupYNResumption").Init(mi_, () =>
				{
					//もう一回リジューム使うかどうか
					m_selectMission = mi_;
					if (m_selectMission != null)
					{
						PopupQuest();
					}
				}, () =>
				{
					//もう一回リジューム使うならアクセプトと同意義
					m_selectMission = item.missionInfo;
					if (m_selectMission != null)
					{
						PopupQuest();
					}
				});
			}
		}
	}

	public void OnMail()
    {
		Scenes.Change(ESceneID.eMAIL);
	}

	public void OnNews()
	{
		// The banner pauses here and resumes when the news view closes through OpenNews.
		ScrollBanner.Stop();
		if (TutorialController.IsClear(TutorialDefine.FirstNews))
		{
			OpenNews();
		}
		else
		{
			TutorialController.TutorialPlay(TutorialDefine.FirstNews, null, OpenNews);
		}
	}
	
    /// <summary>
    /// Collects news whose NO has not been opened, then opens them one at a time: each close saves
    /// that NO as opened and opens the next, so 3 unread items run 0, 1, 2 and then stop. Link
    /// messages from the view open in the system browser.
    /// </summary>
    void OpenNewsForcibly()
	{
		if (NetworkManager.ResponseCache.NOTICE != null &&
		    NetworkManager.ResponseCache.NOTICE.NEWS != null)
		{
			var candidates = new List<ResNotice.News>();
			foreach (var e in NetworkManager.ResponseCache.NOTICE.NEWS)
			{
			    if (BRARIVELApp.PopupData.IsOpened(e.NO)) continue;
                candidates.Add(e);
			}
			System.Action<int> rec = null;
			rec = (n) =>
			{
                if (n < candidates.Count)
				{
		            WebView.Open(candidates[n].URL, () =>
					{
                        BRARIVELApp.PopupData.SaveData(candidates[n].NO);
                        rec(++n);
					}, msg =>
					{
						Application.OpenURL(new System.Uri(msg).AbsoluteUri);
					});
				}
			};
			rec(0);
		}
	}
    
	void OpenNews()
	{
		// The news address comes from the cached URL list under WEB_NEWS, and closing the view
		// resumes the banner.
		var uri = NetworkManager.ResponseCache.URL.GetURL("WEB_NEWS");
		WebView.Open(uri, ScrollBanner.Resume, msg =>
		{
			Application.OpenURL(new System.Uri(msg).AbsoluteUri);
		});
	}
	
	/// <summary>
	/// A location CN of 0 only rebinds back to DidTapBackInTop; any other CN builds that spot's
	/// list and replays the envelope tween from its start.
	/// </summary>
	void DidTapSpot(int locationCN)
	{
		// 戻るボタンの処理としてコールされることがあるのでここで判定.
		if( locationCN == 0 ){
			EventDelegate.Set(m_homeMain.GetComponent<home_main>().GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, DidTapBackInTop);
		    return;
		}
		
		CreateTokumuObj(locationCN);
		m_anime_set3.GetComponent<TweenPosition>().ResetToBeginning();
		m_anime_set3.GetComponent<TweenPosition>().PlayForward();
	}
	
	// 親が破棄された際に同じようにDestroyする為にOnDestroyを用意.
	protected override void OnDestroy()
	{
		// 地方一覧から戻ってきた場合.
		if (m_PopupUranai_Button != null)
		{
			Destroy(m_PopupUranai_Button.gameObject);
			m_PopupUranai_Button = null;
		}
		
		// The fortune popup is removed before the base teardown runs.
		base.OnDestroy();
		if (m_MedalObject != null)
		{
			// Medal items are destroyed one by one before the holder itself.
			foreach (Transform child in m_MedalObject.transform)
			{
				if (child != null)
				{
					Destroy(child.gameObject);
				}
			}
		}

		if (m_MedalObject != null)
		{
			Destroy(m_MedalObject);
		}

		// Clearing the listener stops later inventory updates from calling into the destroyed
		// grand menu.
		if (BRARIVELApp.InventoryData != null) BRARIVELApp.InventoryData.InventoryUpdateListener = null;

		// Releases any input lock still held by a coroutine or animation callback that ends with
		// this screen.
		LockInputManager.SharedInstance.IsLock = false;
	}
}
