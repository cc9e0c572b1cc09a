using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Adv2;
using BRARIVEL.Net;
using UnityEngine;
using Xunit;
using static Game;

[Collection("Engine")]
public class MissionTests
{
	static readonly string[] MissionScenes = { "home", "areamap", "stage", "mission_movie", "warpgate" };

	// Engine data that is not written, given as the scenes and prefabs would hold it: the network object's connecting
	// icon, the story bundles (after their real download the manager is handed the object each holds, built from the same
	// path under Resources/), and a MissionManager in each scene that runs the mission script.
	static Game Begin()
	{
		Game game = new Game();
		ConnectingIcon();
		Title_Screen title = game.Login();
		Assert.True(game.Step(title, "DownloadAssetBundleFileList"));
		foreach (string path in new[] { "Adv2/Text/Mission", "Adv2/Text/Scripts", "Adv2/LocData/loc_test" })
		{
			Assert.True(game.Step(title, "AssetManagerLoad", path));
			GameObject held = new GameObject(path);
			UnityEngine.Object.DontDestroyOnLoad(held);
			if (path.StartsWith("Adv2/LocData/")) held.AddComponent<TextAssetData>().TextData = Resources.Load<TextAsset>(path);
			else held.AddComponent<TextAssets>().AssetList = Directory.GetFiles(Path.Combine(Resources.Root, path)).Select(f => Resources.Load<TextAsset>(path + "/" + Path.GetFileNameWithoutExtension(f))).ToArray();
			Call(Call(AssetBundleManager.SharedInstance, "GetCache", path), "Add", path, held);
		}
		Action<string> build = Engine.SceneBuilder;
		Engine.SceneBuilder = s =>
		{
			build(s);
			if (MissionScenes.Contains(s) && UnityEngine.Object.FindObjectOfType<MissionManager>() == null) new GameObject("MissionManager").AddComponent<MissionManager>();
		};
		return game;
	}

	static MissionInfo Quest(int cn) { MissionInfo mi = new MissionInfo(); mi.SetFrom(cn); return mi; }
	static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	// The MissionManager of the current scene.
	static MissionManager Manager() => UnityEngine.Object.FindObjectOfType<MissionManager>() ?? new GameObject("MissionManager").AddComponent<MissionManager>();

	// The quest start that MissionManager sends once the script is loaded.
	static bool StartQuest(Game game, int cn)
	{
		GameStateManager.Mission = Quest(cn);
		return game.Step(Manager(), "NetStartQuest");
	}

	// A quest start that the server refuses: its error popup is answered and the start reports failure.
	static string Refuse(Game game, int cn)
	{
		GameStateManager.Mission = Quest(cn);
		MissionManager manager = Manager();
		IEnumerator start = (IEnumerator)Call(manager, "NetStartQuest");
		manager.StartCoroutine(start);
		string message = game.TapServerPopup();
		Assert.True(game.Run(() => start.Current is bool));
		Assert.False((bool)start.Current);
		return message;
	}

	// A screen's button handler; the engine logs an exception thrown there (a widget of the screen's prefab) and goes on.
	static void Press(Action handler) { try { handler(); } catch (NullReferenceException) { } }

	static void Tap<T>(string button) where T : UIBase => EventDelegate.Execute(PopupManager.SharedInstance.GetComponentInChildren<T>().GetScript<UIButton>(button).onClick);

	// The free missions offered at a spot, in the order the home screen lists them.
	static MissionInfo[] Spot(int spot) { var l = new System.Collections.Generic.List<MissionInfo>(); MissionInfo.CreateTokumu(spot, l.Add); return l.ToArray(); }

	[Fact]
	public void J8_IncidentStartSpendsApAndLeavesTheQuestSuspended()
	{
		using (Game game = Begin())
		{
			MissionInfo jihen = MissionInfo.CreateJihen();
			Assert.Equal(11, jihen.CN);
			Assert.True(jihen.IsJihen && jihen.IsFirstTry && jihen.IsUnlock);
			Manager();
			GameStateManager.Mission = jihen;
			jihen.State = MissionInfo.EState.eLoadScript;
			Assert.True(game.Run(() => NetworkManager.ResponseCache.QUEST.SUSPEND != null));
			Assert.Equal(MissionInfo.EState.eStarted, jihen.State);
			Assert.Equal("quest/QuestStart", game.Server.Requests.Last(r => r.StartsWith("quest/")));
			Assert.Equal(15, BRARIVELApp.UserData.CurrentAP);
			Assert.Equal(11, NetworkManager.ResponseCache.QUEST.SUSPEND.QUEST_CN);
			Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Equal(11, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J8_SuspendedQuestIsResumedOrGivenUp(bool resume)
	{
		using (Game game = Begin())
		{
			Assert.True(StartQuest(game, 21));
			Assert.True((bool)game.Do(MissionManager.NetSectionStart()) && (bool)game.Do(MissionManager.NetSectionFinish()) && (bool)game.Do(MissionManager.NetSectionStart()));
			GameStateManager.Init();
			Popup<PopupYNResumption>("PopupYNResumption", "PGM_Lab_mission", "btn_yes", "btn_no", "PGM_close");
			Press(new GameObject("Home_Screen").AddComponent<Home_Screen>().OnJihen);
			Tap<PopupYNResumption>(resume ? "btn_yes" : "btn_no");
			Assert.True(game.Run(() => resume ? GameStateManager.Mission.State == MissionInfo.EState.eStarted : NetworkManager.ResponseCache.QUEST.SUSPEND == null));
			Assert.Equal(resume, game.User["QUEST"]["SUSPEND"] != null);
			Assert.Equal(resume, NetworkManager.ResponseCache.QUEST.SUSPEND != null);
			Assert.Equal(resume ? MissionInfo.EState.eStarted : MissionInfo.EState.eNone, GameStateManager.Mission.State);
			Assert.Equal(resume ? 21 : 0, GameStateManager.Mission.CN);
			Assert.Equal(resume ? 1 : 0, GameStateManager.Mission.IndexMstSection);
			Assert.Equal(resume, GameStateManager.Mission.IsSuspend);
			Assert.Equal(17, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
		}
	}

	[Fact]
	public void J8_SuspendedPatrolIsDroppedWithoutAsking()
	{
		using (Game game = Begin())
		{
			Assert.True(StartQuest(game, 32));
			Popup<PopupYNResumption>("PopupYNResumption", "PGM_Lab_mission", "btn_yes", "btn_no", "PGM_close");
			Press(new GameObject("Home_Screen").AddComponent<Home_Screen>().OnJihen);
			Assert.Null(NetworkManager.ResponseCache.QUEST.SUSPEND);
			Assert.Null(PopupManager.SharedInstance.GetComponentInChildren<PopupYNResumption>());
			Assert.DoesNotContain("quest/QuestGiveUp", game.Server.Requests);
			Assert.Equal(32, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
		}
	}

	[Fact]
	public void J8_FreeMissionsOfASpotAndWhatCountsAsNew()
	{
		using (Game game = Begin())
		{
			Assert.Equal(new[] { 31, 32 }, Spot(7).Select(m => m.CN));
			Assert.True(Spot(7).All(m => m.IsTokumu && m.IsFirstTry));
			Assert.Equal(new[] { false, true }, Spot(7).Select(m => m.IsPatrolMission));
			Assert.Equal(3, MissionInfo.GetQuestCount(7));
			Assert.True(StartQuest(game, 31));
			Assert.Equal(2, MissionInfo.GetQuestCount(7));
			Assert.Equal(new[] { false, true }, Spot(7).Select(m => m.IsFirstTry));
		}
	}

	[Fact]
	public void J8_ClearingAnIncidentUnlocksTheQuestsThatNeedIt()
	{
		using (Game game = Begin())
		{
			Assert.False(Quest(12).IsUnlock);
			Assert.Equal("This quest is locked.", Refuse(game, 12));
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
			Assert.True(StartQuest(game, 11));
			Assert.True(game.Send(new ReqQuestQuestFinish { QUEST_CN = 11 }));
			Assert.True(Quest(11).IsClear && Quest(12).IsUnlock);
			Assert.Equal(12, MissionInfo.CreateJihen().CN);
			Assert.Equal(new[] { 31, 32, 33 }, Spot(7).Select(m => m.CN));
			Assert.True(StartQuest(game, 12));
		}
	}

	[Fact]
	public void J8_QuestCostingMoreThanMaxApIsRefused()
	{
		using (Game game = Begin())
		{
			Popup<PopupOK>("PopupOK", "Lab_popup", "btn_close");
			Home_Screen home = new GameObject("Home_Screen").AddComponent<Home_Screen>();
			Call(home, "AcceptTokumu", Quest(35));
			Assert.Equal(Localization.Get("HOME_MAXAP_RUNOUT"), PopupManager.SharedInstance.GetComponentInChildren<PopupOK>().GetScript<UILabel>("Lab_popup").text);
			Assert.NotEqual(MissionInfo.EState.eLoadScript, GameStateManager.Mission.State);
			Assert.Equal("Not enough AP.", Refuse(game, 35));
			Assert.Equal(20, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
		}
	}

	[Fact]
	public void J9_MissionScriptRunsFromStartToFinish()
	{
		using (Game game = Begin())
		{
			MissionInfo mission = GameStateManager.Mission = Quest(11);
			Manager();
			mission.State = MissionInfo.EState.eLoadScript;
			Assert.True(game.Run(() => Settled("areamap")));
			Assert.Equal(7, mission.m_sScriptTextList.Length);
			Assert.Equal(4, mission.NextExecLine);
			Assert.Equal(1, mission.AreaID);
			Assert.True(mission.IsUnlockArea(1) && !mission.IsAreaMove);
			Assert.Equal("loc_test", mission.m_listStageInfo[1].locName);
			Assert.Equal(0, mission.CountCheckPoint);
			AreaMapManager.Instance.EnterStage(1);
			Assert.True(game.Run(() => Settled("stage")));
			Assert.Equal(1, mission.SelectStage);
			MissionManager.Resum();
			Assert.True(game.Run(() => Scene == "home"));
			Assert.Empty(mission.m_listStageInfo);
			Assert.True(mission.IsUnlockArea(2));
			Assert.Equal(MissionInfo.EState.eNone, mission.State);
			Assert.Equal(new[] { "quest/QuestStart", "quest/QuestFinish" }, game.Server.Requests.Where(r => r.StartsWith("quest/Quest")));
			Assert.Equal(1, NetworkManager.ResponseCache.QUEST.LIST.Single(q => q.CN == 11).CLEAR);
			Assert.Null(NetworkManager.ResponseCache.QUEST.SUSPEND);
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
		}
	}

	[Fact]
	public void J9_ResumedMissionSkipsTheStagesBeforeItsSection()
	{
		using (Game game = Begin())
		{
			Assert.True(StartQuest(game, 21));
			Assert.True((bool)game.Do(MissionManager.NetSectionStart()) && (bool)game.Do(MissionManager.NetSectionFinish()) && (bool)game.Do(MissionManager.NetSectionStart()));
			int requests = game.Server.Requests.Count;
			MissionInfo mission = GameStateManager.Mission = new MissionInfo();
			mission.SetFromSuspend(NetworkManager.ResponseCache.QUEST.SUSPEND);
			mission.State = MissionInfo.EState.eLoadScript;
			Assert.True(game.Run(() => Settled("stage")));
			Assert.Equal(7, mission.NextExecLine);
			Assert.Equal(2, mission.SelectStage);
			Assert.Equal(1, mission.CountCheckPoint);
			Assert.DoesNotContain(game.Server.Requests.Skip(requests), r => r.StartsWith("quest/"));
		}
	}

	[Theory]
	[InlineData("area,5", 5, 5, false)]
	[InlineData("area,x", 0, 0, false)]
	[InlineData("area", 3, 0, false)]
	[InlineData("unlock_area,4", 3, 4, false)]
	[InlineData("unlock_area,4|move_scene,eAREAMAP", 4, 4, true)]
	[InlineData("warp_gate,4", 3, 0, false)]
	public void J9_CommandLinesAndTheirArguments(string lines, int area, int next, bool moved)
	{
		using (Game game = Begin())
		{
			MissionInfo mission = GameStateManager.Mission = Quest(11);
			mission.AreaID = 3;
			mission.NextAreaID = 0;
			mission.m_sScriptTextList = lines.Split('|');
			Manager().SetSkip(true);
			mission.State = MissionInfo.EState.eStarted;
			MissionManager.Resum();
			Assert.True(game.Run(() => mission.NextExecLine == mission.m_sScriptTextList.Length));
			Assert.Equal(area, mission.AreaID);
			Assert.Equal(next, mission.NextAreaID);
			Assert.Equal(moved, mission.IsAreaMove);
		}
	}

	[Fact]
	public void J9_LocationAndAreaMapRecordsAreReadBack()
	{
		using (Game game = Begin())
		{
			mission.StageLocData loc = null;
			game.Do(AdvLocManager.GetLocDataFromFileName("loc_test", d => loc = d));
			Assert.Equal((1, 1, 1, 1), (loc.Header.m_areaID, loc.Header.m_stageID, (int)loc.Header.m_checkPointNum, loc.EvObjList.Count));
			mission.EventData ev = loc.EvObjList[0].EventList.Single();
			Assert.Equal(("ev_test_01", true, (sbyte)1), (ev.Header.scriptName, ev.Header.isForce, ev.Header.isCheckPoint));
			Assert.Equal(new Vector3(2, 0, 3), loc.EvObjList[0].Header.position);
			Assert.Equal(("ev_test_exit", (short)2, (short)9), (loc.ExitEvent.Header.scriptName, loc.ExitEvent.Header.unlockProgress, loc.ExitEvent.Header.lockProgress));
			Assert.False((bool)game.Do(AdvLocManager.GetLocDataFromFileName("loc_none", null)));

			areamap.AreaMapData map = new areamap.AreaMapData();
			map.SetHeaderBgName("bg_001");
			map.AddIconList(new areamap.SIconData(1, "Old Town", new Vector3(10, 20, 0)));
			map.AddIconList(new areamap.SIconData(2, "Station", new Vector3(-5, 0, 0)));
			map.SetHeaderCount(2);
			MemoryStream ms = new MemoryStream();
			map.WriteBinaryData(ms);
			areamap.AreaMapData read = new areamap.AreaMapData();
			Assert.Equal((int)ms.Length, read.ReadBinaryData(ms.ToArray(), 0));
			Assert.Equal("bg_001", read.Header.bgName);
			Assert.Equal(new[] { "Old Town", "Station" }, read.IconList.Select(i => i.name));
			Assert.Equal(new Vector3(-5, 0, 0), read.IconList[1].position);
		}
	}

	// The stage scene's objects (scene data, not written): AdvMain and AdvLocManager on one object, with the talk
	// window, log, Live2D character and camera that the story commands drive.
	static AdvMain Stage()
	{
		GameObject root = new GameObject("stage");
		root.SetActive(false);
		AdvMain main = root.AddComponent<AdvMain>();
		AdvLocManager loc = root.AddComponent<AdvLocManager>();
		loc.m_objCamera = Part<Camera>(root.transform, "camera");
		loc.m_objNPCRoot = Part<Transform>(root.transform, "npc").gameObject;
		AdvUIManager ui = main.m_UIMng = Part<AdvUIManager>(root.transform, "ui");
		ui.m_toonBack = Part<Transform>(ui, "toon").gameObject;
		ui.m_iconRoot = Part<Transform>(ui, "icons").gameObject;
		Part<Transform>(ui, "log").gameObject.SetActive(false);
		ui.m_logWindow = Part<AdvLogManager>(ui, "log");
		AdvTalkWindow talk = ui.m_TalkWindow = Part<AdvTalkWindow>(ui, "talk");
		talk.m_evTalkWindow = Part<UIEventTrigger>(talk, "tap");
		Part<BoxCollider>(talk, "tap");
		talk.m_btnLog = Part<UIButton>(talk, "log");
		talk.m_btnSkip = Part<UIButton>(talk, "skip");
		talk.m_Anchors = new GameObject[0];
		Func<Component, string, CommonTalkLab> lab = (p, n) => { CommonTalkLab l = Part<CommonTalkLab>(p, n); l.m_labMainTalk = Part<UILabel>(l, "text"); l.m_anchorRubi = Part<Transform>(l, "rubi").gameObject; return l; };
		AdvTextWindow text = Part<AdvTextWindow>(talk, "window");
		text.m_labTalk2 = new[] { lab(text, "line1"), lab(text, "line2"), lab(text, "line3") };
		talk.m_textWindowArray = new[] { text };
		talk.m_selectBtns = new[] { 1, 2 }.Select(i => new SSelectBtn { m_btn = Part<UIButton>(talk, "select" + i), m_lab2 = lab(talk, "select" + i + "/lab") }).ToArray();
		main.m_chara = Part<Sys.Live2DChara>(root.transform, "chara");
		main.m_chara.m_sRenderTexture = Part<UITexture>(main.m_chara, "texture");
		root.SetActive(true);
		return main;
	}

	// An event object of the location, its event read as AdvLocManager reads it.
	static AdvEvent Event(Game game, AdvMain main, string script, bool checkPoint)
	{
		AdvEventData data = null;
		mission.EventData header = new mission.EventData { Header = new mission.SEventData { scriptName = script, isForce = true, isCheckPoint = (sbyte)(checkPoint ? 1 : 0) } };
		game.Do((IEnumerator)Call(main.GetComponent<AdvLocManager>(), "AddEventData", header, (Action<AdvEventData>)(d => data = d)));
		AdvEvent ev = new GameObject(script).AddComponent<AdvEvent>();
		ev.EventList = new[] { data };
		Assert.Same(data, ev.GetForceEventData(GameStateManager.Mission.GetMissionProgress()));
		return ev;
	}

	static string Log => string.Join("\n", GameStateManager.Mission.GetLogDataList().SelectMany(p => p.line));

	[Fact]
	public void J10_StoryEventRunsItsCommandsOnTheStage()
	{
		using (Game game = Begin())
		{
			Assert.True(StartQuest(game, 11));
			GameStateManager.Mission.m_listStageInfo[1] = new SStageInfo { stageID = 1, locName = "loc_test" };
			GameStateManager.Mission.SelectStage = 1;
			AdvMain main = Stage();
			AdvEvent ev = Event(game, main, "ev_test_01", true);
			Assert.Equal((3, GameDefine.EFiveElements.eFire, 15), (ev.EventList[0].m_enemyData.m_majinType, ev.EventList[0].m_enemyData.m_fiveElements, ev.EventList[0].m_enemyData.m_majinLv));
			main.StartEvent(ev);
			AdvTalkWindow talk = main.m_UIMng.m_TalkWindow;
			Assert.True(game.Run(() => talk.m_textWindowArray[0].m_labTalk2[1].m_labMainTalk.text == "there"));
			Assert.Equal("Hello", talk.m_textWindowArray[0].m_labTalk2[0].m_labMainTalk.text);
			Assert.Contains("【Aoi】", Log);
			EventDelegate.Execute(talk.m_evTalkWindow.onClick);
			Assert.True(game.Run(() => talk.m_selectBtns[1].m_btn.gameObject.activeSelf));
			Assert.Equal("Go right", talk.m_selectBtns[1].m_lab2.m_labMainTalk.text);
			EventDelegate.Execute(talk.m_selectBtns[1].m_btn.onClick);
			Assert.True(game.Run(() => ev.EventList[0].IsDone));
			Assert.True(main.IsExitActive);
			Assert.Equal(1, GameStateManager.Mission.IndexMstSection);
			Assert.Equal(2, GameStateManager.Mission.GetMissionProgress());
			Assert.True(GameStateManager.Mission.m_listStageInfo[1].isClear);
			Assert.Contains("Go right", Log);
			Assert.Equal(new[] { "quest/SectionStart", "quest/SectionFinish" }, game.Server.Requests.Where(r => r.StartsWith("quest/Section")));
			JsonNode section = game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 11)["SECTION"][0];
			Assert.Equal((1, 1), ((int)section["CHAL"], (int)section["CLEAR"]));
		}
	}

	[Fact]
	public void J10_ResumedStoryOnlyLogsUntilTheSectionCheckpoint()
	{
		using (Game game = Begin())
		{
			Assert.True(StartQuest(game, 21));
			Assert.True((bool)game.Do(MissionManager.NetSectionStart()) && (bool)game.Do(MissionManager.NetSectionFinish()) && (bool)game.Do(MissionManager.NetSectionStart()));
			MissionInfo mission = GameStateManager.Mission = new MissionInfo();
			mission.SetFromSuspend(NetworkManager.ResponseCache.QUEST.SUSPEND);
			mission.CountCheckPoint = 1;
			int requests = game.Server.Requests.Count;
			AdvMain main = Stage();
			AdvEvent before = Event(game, main, "ev_test_02", false);
			main.StartEvent(before);
			Assert.True(game.Run(() => before.EventList[0].IsDone));
			Assert.Contains("We meet again.", Log);
			Assert.Equal(0, mission.GetMissionProgress());
			Assert.Equal("", Scene);
			Assert.True(mission.IsSuspend);
			main.StartEvent(Event(game, main, "ev_test_01", true));
			Assert.False(mission.IsSuspend);
			Assert.True(game.Run(() => game.Server.Requests.Count > requests));
			Assert.Equal("quest/SectionStart", game.Server.Requests[requests]);
		}
	}

	[Theory]
	[InlineData(false, "areamap")]
	[InlineData(true, "stage")]
	public void J11_MissionMovieThenTheScriptGoesOn(bool tap, string next)
	{
		using (Game game = Begin())
		{
			Action<string> build = Engine.SceneBuilder;
			Engine.SceneBuilder = s =>
			{
				build(s);
				if (s != "mission_movie") return;
				GameObject prefab = new GameObject("Prefabs");
				prefab.SetActive(false);
				UnityEngine.Object.FindObjectOfType<MissionMovie_Scene>().m_prfFullScreenMovie = Part<MediaPlayerCtrl>(prefab.transform, "movie/player").transform.parent.gameObject;
			};
			MissionInfo mission = GameStateManager.Mission = Quest(31);
			Manager();
			mission.State = MissionInfo.EState.eLoadScript;
			Assert.True(game.Run(() => Settled("mission_movie") && UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>() != null));
			float shown = Time.time;
			if (tap) UnityEngine.Object.FindObjectOfType<MissionMovie_Scene>().OnClick();
			Assert.True(game.Run(() => Settled(next)));
			Assert.InRange(Time.time - shown, tap ? 0f : 1f, 4f);
			Assert.Equal(3, mission.NextExecLine);
			Assert.False(mission.IsWarpSkip);
		}
	}

	[Fact]
	public void J16_ReplayOfAClearedIncidentSendsNoQuestRequest()
	{
		using (Game game = Begin())
		{
			Assert.True(StartQuest(game, 11));
			Assert.True(game.Send(new ReqQuestQuestFinish { QUEST_CN = 11 }));
			Assert.True(StartQuest(game, 21));
			Assert.True(game.Send(new ReqQuestQuestFinish { QUEST_CN = 21 }));
			GameStateManager.Init();
			Setup_Kairoku kairoku = new GameObject("Setup_Kairoku").AddComponent<Setup_Kairoku>();
			IEnumerable chapters = (IEnumerable)Call(kairoku, "GetChapteList", true);
			Assert.Equal(new[] { 1 }, chapters.Cast<ChapterData>().Select(c => c.ChapterNumber));
			Func<bool, int[]> list = tokumu => ((System.Collections.Generic.List<MissionInfo>)Call(kairoku, "GetMissionList", tokumu, 1)).Select(m => m.CN).ToArray();
			Assert.Equal(new[] { 11 }, list(false));
			Assert.Equal(new[] { 21 }, list(true));

			Popup<Popupkairoku>("Popupkairoku", "btn_yes", "btn_no");
			Setup_Story_Select_Button button = new GameObject("Setup_Story_Select_Button(Clone)").AddComponent<Setup_Story_Select_Button>();
			button.gameObject.AddComponent<UIButton>();
			foreach (string w in new[] { "Lab_01", "Lab_02" }) Part<UILabel>(button, "Setup_Story_Select_Button(Clone)/" + w);
			button.Init(Quest(11), null);
			int requests = game.Server.Requests.Count;
			Call(kairoku, "DidTapStoryNumber", button);
			Tap<Popupkairoku>("btn_yes");
			Assert.True(GameStateManager.IsKairoku);
			Assert.True(game.Run(() => Settled("areamap")));
			Assert.True((bool)game.Do(MissionManager.NetSectionStart()) && (bool)game.Do(MissionManager.NetSectionFinish()));
			MissionManager.Resum();
			Assert.True(game.Run(() => Scene == "home"));
			Assert.Equal(MissionInfo.EState.eNone, GameStateManager.Mission.State);
			Assert.DoesNotContain(game.Server.Requests.Skip(requests), r => r.StartsWith("quest/") && r != "quest/List");
		}
	}
}
