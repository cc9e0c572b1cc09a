/*
 * Builds a replay picker screen for missions that already have a clear count of at least one, in
 * three tabs on btn_01, btn_02 and btn_03. The btn_02 tab lists chapter buttons from
 * GetChapteList, and picking a chapter lists its missions from GetMissionList. The btn_01 and
 * btn_03 tabs list cleared entries from Kurohuda and Akahuda directly. Each list swap destroys the
 * old button objects and re-inits the matching PageSelector. Picking a mission stores it in a
 * static field, so a later instance's Init can rebuild the same mission list through Reconstruct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.UI;
using UnityEngine;

/// <summary>
/// Screen controller. The chapter and story lists each own a Params/PageSelector pair, and the tap
/// handlers replace their objects lists wholesale.
/// </summary>
public class Setup_Kairoku : UIBase
{
	/// <summary>
	/// Chapter page layout holds up to 5 buttons per grid, two grids, with the arrow buttons shared
	/// with the story layout.
	/// </summary>
	PageSelector.Params m_chapterParams = new PageSelector.Params();
	PageSelector m_chapterPageSelector = new PageSelector();

	/// <summary>
	/// Story page layout holds up to 6 buttons per grid. Its objects list is filled only when a
	/// chapter or tab is picked, or when Reconstruct runs.
	/// </summary>
	PageSelector.Params m_storyParams = new PageSelector.Params();
	PageSelector m_storyPageSelector = new PageSelector();

	/// <summary>
	/// Static, so it outlives this instance. It is set in DidTapStoryNumber and read by the next
	/// Init. Reconstruct clears it, so the restore happens once per pick.
	/// </summary>
	static MissionInfo m_previousMissionInfo = null;

	/// <summary>
	/// Wires the buttons, builds the chapter buttons and pages, and prepares an empty story layout.
	/// The chapter and story Params both point at the same Btn_arrow_left/right objects.
	/// </summary>
	public void Init()
	{
		var uianchorR = GetScript<UIAnchor>("Anchor_R");
		uianchorR.uiCamera = transform.parent.GetComponentInChildren<Camera>();

		EventDelegate.Set(GetScript<UIButton>("btn_close").onClick, DidTapClose);
		EventDelegate.Set(GetScript<UIButton>("btn_back").onClick, DidTapBack);

		EventDelegate.Set(GetScript<UIButton>("btn_02").onClick, DidTapJihen);
		EventDelegate.Set(GetScript<UIButton>("btn_01").onClick, DidTapTokumu);
		EventDelegate.Set(GetScript<UIButton>("btn_03").onClick, DidTapAkahuda);

		//ChapterNumber選択のparams
		m_chapterParams.uigrid1 = GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button/grid_L");
		m_chapterParams.uigrid2 = GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button/grid_R");
		m_chapterParams.uigrid1Max = 5;
		m_chapterParams.uigrid2Max = 5;

		m_chapterParams.objects = new List<GameObject>();

		m_chapterParams.leftArrow = GetScript<UIButton>("Btn_arrow_left");
		m_chapterParams.rightArrow = GetScript<UIButton>("Btn_arrow_right");

		// Always called with true, so only chapters of missions whose IsJihen is true are listed
		// here.
		List<ChapterData> chapList = GetChapteList(true);
		foreach(var chapter in chapList){
			var go = InstantiatePrefab(gameObject, "Setup_Chapter_Select_Button");
			m_chapterParams.objects.Add(go);
			go.GetComponent<Setup_Chapter_Select_Button>().Init(chapter, DidTapChapterNumber);
		}

		m_chapterPageSelector.Init(m_chapterParams, 0);

		//mission番号選択のpapams
		m_storyParams.uigrid1 = GetScript<Transform>("story_set__Setup_Story_Select_Button/grid_L");
		m_storyParams.uigrid2 = GetScript<Transform>("story_set__Setup_Story_Select_Button/grid_R");
		m_storyParams.uigrid1Max = 6;
		m_storyParams.uigrid2Max = 6;

		m_storyParams.objects = new List<GameObject>();

		m_storyParams.leftArrow = GetScript<UIButton>("Btn_arrow_left");
		m_storyParams.rightArrow = GetScript<UIButton>("Btn_arrow_right");

		// Restoring is deferred to a coroutine, so it runs after Init has finished building the
		// chapter page.
		if (m_previousMissionInfo != null)
			StartCoroutine(Reconstruct());
	}

	/// <summary>
	/// Re-creates the state DidTapChapterNumber leaves behind, using the stored MissionInfo. It
	/// runs one frame later because of the yield before any work.
	/// </summary>
	IEnumerator Reconstruct () {
		yield return null;

		var info = m_previousMissionInfo;

		GetScript<Transform>("story_set__Setup_Story_Select_Button").gameObject.SetActive(true);
		GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button").gameObject.SetActive(false);

		// The tokumu branch shows the close button and clears both labels. The jihen branch shows
		// the back button, writes ChapterString to both labels and locks the tab buttons.
		if (info.IsTokumu) {
			GetScript<Transform>("jihen_set").gameObject.SetActive(false);
			GetScript<Transform>("tokumu_set").gameObject.SetActive(true);
			GetScript<Transform>("Lab_chapter_Set").gameObject.SetActive(false);

			var lab2 = GetScript<UILabel>("tokumu_set/Lab_01");
			var labelString = string.Empty;
			GetScript<UILabel>("tokumu_set/Lab_02").text = labelString;
			lab2.text = labelString;

			GetScript<UIButton>("btn_close").gameObject.SetActive(true);
			GetScript<UIButton>("btn_back").gameObject.SetActive(false);
		} else {
			GetScript<Transform>("jihen_set").gameObject.SetActive(true);
			GetScript<Transform>("tokumu_set").gameObject.SetActive(false);

			var lab1 = GetScript<UILabel>("jihen_set/Lab_01");
			var labelString = info.ChapterString;
			GetScript<UILabel>("jihen_set/Lab_02").text = labelString;
			lab1.text = labelString;

			GetScript<UIButton>("btn_close").gameObject.SetActive(false);
			GetScript<UIButton>("btn_back").gameObject.SetActive(true);

			GetScript<UIButton>("btn_01").enabled = false;
			GetScript<UIButton>("btn_02").enabled = false;
			GetScript<UIButton>("btn_03").enabled = false;
			GetScript<UIToggle>("btn_01").enabled = false;
			GetScript<UIToggle>("btn_02").enabled = false;
			GetScript<UIToggle>("btn_03").enabled = false;

			// These reads see the toggle state from before the reset below, so the overlays mark
			// the tabs other than the one still selected.
			if (GetScript<UIToggle>("btn_01").value) {
				GetScript<Transform>("btn_02/Background_03").gameObject.SetActive(true);
				GetScript<Transform>("btn_03/Background_03").gameObject.SetActive(true);
			} else if (GetScript<UIToggle>("btn_02").value) {
				GetScript<Transform>("btn_01/Background_03").gameObject.SetActive(true);
				GetScript<Transform>("btn_03/Background_03").gameObject.SetActive(true);
			} else if(GetScript<UIToggle>("btn_03").value){
				GetScript<Transform>("btn_01/Background_03").gameObject.SetActive(true);
				GetScript<Transform>("btn_02/Background_03").gameObject.SetActive(true);
			}
		}


		// The null check skips entries that were already destroyed or never created.
		foreach (var obj in m_storyParams.objects){
			if (obj != null) Destroy(obj);
		}

		// The list is chosen by info.Chapter, and info came only from the quest CN passed to
		// SetFrom in DidTapStoryNumber.
		var missionList = GetMissionList(info.IsTokumu, info.Chapter);

		var chapList = new List<GameObject>();

		foreach (var mission in missionList){
			var go = InstantiatePrefab(gameObject, "Setup_Story_Select_Button");
			chapList.Add(go);
			go.GetComponent<Setup_Story_Select_Button>().Init(mission, DidTapStoryNumber);
		}

		m_storyParams.objects = chapList;

		m_storyPageSelector.Init(m_storyParams, 0);


		// Clears all three toggles and then turns on one. Kurohuda maps to btn_01, Akahuda to
		// btn_03, and everything else to btn_02.
		GetScript<UIToggle>("btn_01").value = false;
		GetScript<UIToggle>("btn_03").value = false;
		GetScript<UIToggle>("btn_02").value = false;

		if (info.IsKurohuda){
			GetScript<UIToggle>("btn_01").value = true;
		} else if(info.IsAkahuda){
			GetScript<UIToggle>("btn_03").value = true;
		} else {
			GetScript<UIToggle>("btn_02").value = true;
		}

		m_previousMissionInfo = null;
	}

	/// <summary>
	/// Returns cleared missions for a chapter, sorted by chapter and then section. It returns an
	/// empty list when the quest response or master quest data is missing.
	/// </summary>
	List<MissionInfo> GetMissionList(bool tokumuFlag, int chapter){
		List<MissionInfo> missions = new List<MissionInfo>();

		var mstQuest = MasterDataManager.SharedInstance.Cache.QUEST;
		var questList = NetworkManager.ResponseCache.QUEST.LIST;

		if (questList == null || mstQuest == null || mstQuest.LIST == null){
			return missions;
		}

		foreach(var quest in questList){
			// The predicate tests the outer quest's CLEAR, so a quest with CLEAR 0 gets null and
			// is skipped even when its CN exists in the master list.
			var mstQuestData = Array.Find (mstQuest.LIST, q => (q.CN == quest.CN && quest.CLEAR >= 1));
			if (mstQuestData != null)
			{
				// By operator precedence this reads (TYPE != 201 && CHAPTER_NO == chapter) || TYPE
				// == 201. A TYPE 201 quest therefore passes for any chapter, while other types
				// must match. For example, with chapter 3 a TYPE 100 quest in chapter 2 is
				// dropped.
				if(mstQuestData.TYPE != 201 && mstQuestData.CHAPTER_NO == chapter||
				   mstQuestData.TYPE == 201)
				{
					var info = new MissionInfo();
					info.SetFrom(mstQuestData);
					info.ClearTime = quest.CLEAR;

					// The tokumuFlag picks the set. False keeps jihen missions, and true keeps
					// only tokumu missions that are also kurohuda.
					if (info.IsJihen && !tokumuFlag)
						missions.Add(info);
					else if (info.IsTokumu && info.IsKurohuda && tokumuFlag)
						missions.Add(info);
				}
			}
		}

		// Orders by chapter and then section. For example, (2,3) against (2,1) gives 0, then
		// 3-1=2, so (2,1) comes first.
		missions.Sort((MissionInfo a, MissionInfo b) => {
			if (a.Chapter - b.Chapter != 0)
				return a.Chapter - b.Chapter;
			return a.Section - b.Section;
		});

		return missions;
	}

	/// <summary>
	/// Switches from the chapter page to that chapter's mission page. It also locks the tab toggles
	/// so only the back button leads out.
	/// </summary>
	void DidTapChapterNumber(Setup_Chapter_Select_Button c)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		GetScript<Transform>("story_set__Setup_Story_Select_Button").gameObject.SetActive(true);
		GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button").gameObject.SetActive(false);

		GetScript<UIButton>("btn_close").gameObject.SetActive(false);
		GetScript<UIButton>("btn_back").gameObject.SetActive(true);

		var chapter = c.MisiionInfo;
		string labelString;
		if (chapter.IsTokumu){
			GetScript<Transform>("jihen_set").gameObject.SetActive(false);
			GetScript<Transform>("tokumu_set").gameObject.SetActive(true);

			var lab2 = GetScript<UILabel>("tokumu_set/Lab_01");
			labelString = string.Empty;
			GetScript<UILabel>("tokumu_set/Lab_02").text = labelString;
			lab2.text = labelString;
		} else {
			GetScript<Transform>("jihen_set").gameObject.SetActive(true);
			GetScript<Transform>("tokumu_set").gameObject.SetActive(false);

			var lab1 = GetScript<UILabel>("jihen_set/Lab_01");
			labelString = c.MisiionInfo.ChapterString;
			GetScript<UILabel>("jihen_set/Lab_02").text = labelString;
			lab1.text = labelString;
		}

		// This loop has no null check, unlike the one in Reconstruct. It relies on the list
		// holding live objects or Unity's handling of destroyed ones.
		foreach (var obj in m_storyParams.objects){
			Destroy(obj);
		}

		// Uses ChapterNumber here, whereas Reconstruct passes MissionInfo.Chapter.
		var missionList = GetMissionList(c.MisiionInfo.IsTokumu, c.MisiionInfo.ChapterNumber);

		var chapList = new List<GameObject>();

		foreach (var mission in missionList){
			var go = InstantiatePrefab(gameObject, "Setup_Story_Select_Button");
			chapList.Add(go);
			go.GetComponent<Setup_Story_Select_Button>().Init(mission, DidTapStoryNumber);
		}

		m_storyParams.objects = chapList;

		m_storyPageSelector.Init(m_storyParams, 0);


		//btn非活性化
		GetScript<UIButton>("btn_01").enabled = false;
		GetScript<UIButton>("btn_02").enabled = false;
		GetScript<UIButton>("btn_03").enabled = false;
		GetScript<UIToggle>("btn_01").enabled = false;
		GetScript<UIToggle>("btn_02").enabled = false;
		GetScript<UIToggle>("btn_03").enabled = false;

		// Shows the Background_03 overlay on the two tabs that are not selected. DidTapBack hides
		// all three overlays again.
		if (GetScript<UIToggle>("btn_01").value) {
			GetScript<Transform>("btn_02/Background_03").gameObject.SetActive(true);
			GetScript<Transform>("btn_03/Background_03").gameObject.SetActive(true);
		} else if (GetScript<UIToggle>("btn_02").value) {
			GetScript<Transform>("btn_01/Background_03").gameObject.SetActive(true);
			GetScript<Transform>("btn_03/Background_03").gameObject.SetActive(true);
		} else if(GetScript<UIToggle>("btn_03").value){
			GetScript<Transform>("btn_01/Background_03").gameObject.SetActive(true);
			GetScript<Transform>("btn_02/Background_03").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Records the picked quest's CN for a later Reconstruct before the confirmation popup appears,
	/// so it is stored even if the popup is dismissed.
	/// </summary>
	void DidTapStoryNumber(Setup_Story_Select_Button s)
	{
		m_previousMissionInfo = new MissionInfo();
		m_previousMissionInfo.SetFrom(s.MissionInfo.CN);

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		//プレイ開始
		var popup = PopupManager.Create<Popupkairoku>("Popupkairoku");
		// Runs only when the popup invokes the callback. It locks input and hands the mission to
		// GameStateManager with State eLoadScript. OnDestroy releases the lock when this screen
		// goes away.
		popup.Init( () => {
			LockInputManager.SharedInstance.IsLock = true;
			GameStateManager.IsKairoku = true;
			GameStateManager.Mission = s.MissionInfo;
			GameStateManager.IsCoopPlay = false;
			GameStateManager.Mission.State = MissionInfo.EState.eLoadScript;
			Sound_Manager.BGM.Stop(0.5f);
		});
	}

	/// <summary>
	/// Shows every cleared kurohuda entry in a flat story list with no chapter step. It does
	/// nothing when btn_01's toggle already reads on.
	/// </summary>
	void DidTapTokumu()
	{
		if (GetScript<UIToggle>("btn_01").value)
			return;

		Sound_Manager.SE.PlaySE(ESEKind.eTAP);

		// Only the story buttons are destroyed here. The chapter buttons stay alive under their
		// now-hidden container.
		foreach(var obj in m_storyParams.objects){
			Destroy(obj);
		}

		GetScript<Transform>("story_set__Setup_Story_Select_Button").gameObject.SetActive(true);
		GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button").gameObject.SetActive(false);
		GetScript<Transform>("Lab_chapter_Set").gameObject.SetActive(false);

		List<MissionInfo> missions = Kurohuda.GetAllKurohuda();

		var missionList = new List<GameObject>();

		foreach (var mission in missions){
			// Uncleared entries are skipped, so the button count can be smaller than the returned
			// list.
			if (!mission.IsClear)
				continue;

			var go = InstantiatePrefab(gameObject, "Setup_Story_Select_Button");
			missionList.Add(go);
			go.GetComponent<Setup_Story_Select_Button>().Init(mission, DidTapStoryNumber);
		}

		m_storyParams.objects = missionList;

		m_storyPageSelector.Init(m_storyParams, 0);
	}

	/// <summary>
	/// Returns to the chapter page by rebuilding the chapter buttons from scratch. It does nothing
	/// when btn_02's toggle already reads on.
	/// </summary>
	void DidTapJihen()
	{
		if (GetScript<UIToggle>("btn_02").value)
			return;

		Sound_Manager.SE.PlaySE(ESEKind.eTAP);

		foreach(var obj in m_chapterParams.objects){
			Destroy(obj);
		}

		GetScript<Transform>("story_set__Setup_Story_Select_Button").gameObject.SetActive(false);
		GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button").gameObject.SetActive(true);
		GetScript<Transform>("Lab_chapter_Set").gameObject.SetActive(true);

		List<ChapterData> chapList = GetChapteList(true);
		var chapterList = new List<GameObject>();

		foreach(var chapter in chapList){
			var go = InstantiatePrefab(gameObject, "Setup_Chapter_Select_Button");
			chapterList.Add(go);
			go.GetComponent<Setup_Chapter_Select_Button>().Init(chapter, DidTapChapterNumber);
		}

		m_chapterParams.objects = chapterList;

		m_chapterPageSelector.Init(m_chapterParams, 0);
	}

	/// <summary>
	/// Same flow as DidTapTokumu, but the source is Akahuda.GetEndAkahuda, with IsClear filtering
	/// again.
	/// </summary>
	void DidTapAkahuda()
	{
		if (GetScript<UIToggle>("btn_03").value)
			return;

		Sound_Manager.SE.PlaySE(ESEKind.eTAP);

		foreach(var obj in m_storyParams.objects){
			Destroy(obj);
		}

		GetScript<Transform>("story_set__Setup_Story_Select_Button").gameObject.SetActive(true);
		GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button").gameObject.SetActive(false);
		GetScript<Transform>("Lab_chapter_Set").gameObject.SetActive(false);

		List<MissionInfo> missions = Akahuda.GetEndAkahuda();

		var missionList = new List<GameObject>();

		foreach (var mission in missions)
		{
			if (!mission.IsClear)
				continue;

			var go = InstantiatePrefab(gameObject, "Setup_Story_Select_Button");
			missionList.Add(go);
			go.GetComponent<Setup_Story_Select_Button>().Init(mission, DidTapStoryNumber);
		}

		m_storyParams.objects = missionList;

		m_storyPageSelector.Init(m_storyParams, 0);
	}

	/// <summary>
	/// Destroying the screen also triggers OnDestroy, which clears the input lock.
	/// </summary>
	void DidTapClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Reverses DidTapChapterNumber. It rebuilds the chapter page, swaps back to the close button,
	/// re-enables all tab buttons and toggles, and hides the overlays.
	/// </summary>
	void DidTapBack()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

		foreach(var obj in m_chapterParams.objects){
			Destroy(obj);
		}

		GetScript<Transform>("story_set__Setup_Story_Select_Button").gameObject.SetActive(false);
		GetScript<Transform>("chapter_set__Setup_Chapter_Select_Button").gameObject.SetActive(true);

		GetScript<UIButton>("btn_close").gameObject.SetActive(true);
		GetScript<UIButton>("btn_back").gameObject.SetActive(false);

		List<ChapterData> chapList = GetChapteList(true);
		var chapterList = new List<GameObject>();

		foreach(var chapter in chapList){
			var go = InstantiatePrefab(gameObject, "Setup_Chapter_Select_Button");
			chapterList.Add(go);
			go.GetComponent<Setup_Chapter_Select_Button>().Init(chapter, DidTapChapterNumber);
		}

		m_chapterParams.objects = chapterList;

		m_chapterPageSelector.Init(m_chapterParams, 0);

		GetScript<UIButton>("btn_01").enabled = true;
		GetScript<UIButton>("btn_02").enabled = true;
		GetScript<UIButton>("btn_03").enabled = true;
		GetScript<UIToggle>("btn_01").enabled = true;
		GetScript<UIToggle>("btn_02").enabled = true;
		GetScript<UIToggle>("btn_03").enabled = true;
		
		//活性化解除
		GetScript<Transform>("btn_02/Background_03").gameObject.SetActive(false);
		GetScript<Transform>("btn_01/Background_03").gameObject.SetActive(false);
		GetScript<Transform>("btn_03/Background_03").gameObject.SetActive(false);
	}

	/// <summary>
	/// Collects the chapters that contain cleared missions, ascending by ChapterNumber. A true
	/// jihenFlag keeps jihen chapters and false keeps tokumu chapters. It returns empty when the
	/// quest data is missing.
	/// </summary>
	List<ChapterData> GetChapteList(bool jihenFlag){

		List<ChapterData> chapterNumbers = new List<ChapterData> ();

		// Whether two ChapterData instances count as the same chapter is decided by that type's
		// Equals and GetHashCode.
		HashSet<ChapterData> chapterNumber = new HashSet<ChapterData>();

		var mstQuest = MasterDataManager.SharedInstance.Cache.QUEST; 
		var questList = NetworkManager.ResponseCache.QUEST.LIST;

		if (questList == null || mstQuest == null || mstQuest.LIST == null)
			return chapterNumbers;

		foreach(var quest in questList){
			var mstQuestData = Array.Find (mstQuest.LIST, q => (q.CN == quest.CN && quest.CLEAR >= 1));

			if (mstQuestData != null)
			{
				var missionInfo = new MissionInfo();
				missionInfo.SetFrom(mstQuestData);

				var chaNum = new ChapterData ();

				if (missionInfo.IsJihen && jihenFlag)
				{
					chaNum.ChapterNumber = missionInfo.Chapter;
					chaNum.IsTokumu = false;
					chapterNumber.Add (chaNum);
				}else if (missionInfo.IsTokumu && !jihenFlag){
					chaNum.ChapterNumber = missionInfo.Chapter;
					chaNum.IsTokumu = true;
					chapterNumber.Add (chaNum);
				}
			}
		}

		foreach(var t in chapterNumber){
			chapterNumbers.Add (t);
		}

		// Sorts ascending by chapter number. For example, 5 against 2 gives 3, so chapter 2 comes
		// first.
		chapterNumbers.Sort((ChapterData a, ChapterData b) => {return a.ChapterNumber - b.ChapterNumber;});

		return chapterNumbers;
	}

	/// <summary>
	/// Releases the input lock set in DidTapStoryNumber's popup callback, or any lock still held
	/// when the screen is destroyed.
	/// </summary>
	protected override void OnDestroy(){
		LockInputManager.SharedInstance.IsLock = false;
		base.OnDestroy();
	}
}
