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
	// The start-up as a returning user, to the asset file list and the boot bundles the story uses; the story bundles
	// (mission scripts, story scripts, locations, stage and area map data) are then downloaded and opened from the
	// stand-in server as the code asks for them.
	static Game Begin()
	{
		Game game = new Game();
		game.Server.State["newUser"]["QUEST"]["LIST"] = Game.IncidentsCleared();
		Title_Screen title = game.Login();
		Assert.True(game.Step(title, "DownloadAssetBundleFileList"));
		foreach (string boot in new[] { "System/AdvSkyDefineManager", "System/AdvFxDefineManager", "System/CharaMotionDefineManager" }) Assert.True(game.Step(title, "AssetManagerBoot", boot));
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

	// A quest start that the server refuses: its popup is answered by a tap and the start reports failure; gives the message.
	static string Refuse(Game game, int cn)
	{
		GameStateManager.Mission = Quest(cn);
		MissionManager manager = Manager();
		IEnumerator start = (IEnumerator)Call(manager, "NetStartQuest");
		manager.StartCoroutine(start);
		ServerResponsePopup popup = null;
		Assert.True(game.Run(() => (popup = UnityEngine.Object.FindObjectOfType<ServerResponsePopup>()) != null));
		string message = popup.GetComponentsInChildren<UILabel>().First(l => l.name == "Lab_popup").text;
		game.Tap("Btn_00");
		Assert.True(game.Run(() => start.Current is bool));
		Assert.False((bool)start.Current);
		return message;
	}


	// The free missions offered at a spot, in the order the home screen lists them.
	static MissionInfo[] Spot(int spot) { var l = new System.Collections.Generic.List<MissionInfo>(); MissionInfo.CreateTokumu(spot, l.Add); return l.ToArray(); }

	// The start as a user past the tutorial and its first-time steps, by the title's start button and the download it asks for, to the home screen;
	// the server's account may be given a suspended quest first.
	static Game Home(JsonObject suspend = null, JsonObject cleared = null, Action<GameServer> setup = null)
	{
		Game game = new Game();
		game.Server.State["newUser"]["QUEST"]["LIST"] = Game.IncidentsCleared();
		JsonNode user = game.Server.State["newUser"];
		user["TUTORIAL"] = new JsonArray(Enumerable.Range(1, 40).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR_COUNT"] = 1 }).ToArray());
		setup?.Invoke(game.Server);
		if (suspend != null)
		{
			int cn = (int)suspend["QUEST_CN"];
			user["QUEST"]["SUSPEND"] = suspend;
			user["QUEST"]["LIST"].AsArray().Add(new JsonObject { ["CN"] = cn, ["CLEAR"] = 0, ["SECTION"] = new JsonArray(new JsonObject { ["NO"] = 1, ["CHAL"] = 1, ["CLEAR"] = 1, ["RANK"] = 0, ["BATTLE"] = new JsonArray() }, new JsonObject { ["NO"] = 2, ["CHAL"] = 1, ["CLEAR"] = 0, ["RANK"] = 0, ["BATTLE"] = new JsonArray() }), ["ACHIEVE"] = new JsonArray() });
		}
		if (cleared != null) user["QUEST"]["LIST"].AsArray().Add(cleared);
		game.Tap("btn_start");
		Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
		game.Tap("btn_yes");
		Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("btn_jihen [button]")));
		return game;
	}

	static JsonObject Suspended(int cn) => new JsonObject { ["QUEST_CN"] = cn, ["SECTION_NO"] = 2, ["BATTLE_DROP"] = new JsonObject { ["DEMON"] = new JsonArray(), ["WEAPON"] = new JsonArray() },
		["BENEDICTION"] = new JsonArray(), ["BATTLE_CLEARED"] = new JsonArray(), ["LOCATION_CLEARED"] = new JsonArray(), ["GET_CONTAINER"] = new JsonArray() };

	// At home the incident button shows the open incident; its start asks with the AP before and after, and the yes spends
	// the AP (quest/QuestStart) and leaves the quest suspended on the server while its script runs.
	[Fact]
	public void J8_IncidentIsChosenAtHomeAndStartedWithItsApCost()
	{
		using (Game game = Home())
		{
			game.Tap("btn_jihen");
			Assert.Contains("Lab_02_tittle \"Quest 11\"", game.Show());
			Assert.Contains("AP_01 \"5\"", game.Show());
			game.Tap("listitem_03_jihen");
			string asked = game.Show();
			Assert.Contains("PopupYNTokumu", asked);
			Assert.Contains("Lab_AP_before \"20\"", asked);
			Assert.Contains("Lab_AP_after \"15\"", asked);
			game.Tap("btn_yes");
			Assert.True(game.Run(() => game.Show().Contains("Lab_act_point \"15\"") && NetworkManager.ResponseCache.QUEST.SUSPEND != null));
			Assert.Equal("quest/QuestStart", game.Server.Requests.Last(r => r.StartsWith("quest/")));
			Assert.Equal(11, GameStateManager.Mission.CN);
			Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Equal(11, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
			Assert.True(game.Run(() => Scene == "areamap"));
		}
	}

	// A suspended free mission: the incident button asks whether to resume it. Yes resumes it at its section with no new
	// start (and no AP); no gives it up on the server and shows the incident instead.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void J8_SuspendedQuestIsResumedOrGivenUp(bool resume)
	{
		using (Game game = Home(Suspended(21)))
		{
			game.Tap("btn_jihen");
			Assert.Contains("PopupYNResumption", game.Show());
			Assert.Contains("PGM_Lab_mission \"Quest 21\"", game.Show());
			game.Tap(resume ? "btn_yes" : "btn_no");
			Assert.True(game.Run(() => resume ? GameStateManager.Mission.State == MissionInfo.EState.eStarted : NetworkManager.ResponseCache.QUEST.SUSPEND == null && game.Show().Contains("listitem_03_jihen [button]")));
			Assert.Equal(resume, game.User["QUEST"]["SUSPEND"] != null);
			Assert.Equal(resume, NetworkManager.ResponseCache.QUEST.SUSPEND != null);
			Assert.Equal(resume ? 21 : 0, GameStateManager.Mission.CN);
			Assert.Equal(resume, GameStateManager.Mission.IsSuspend);
			Assert.Equal(resume ? "quest/List" : "quest/QuestGiveUp", game.Server.Requests.Last(r => r.StartsWith("quest/")));
			Assert.Equal(20, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
		}
	}

	// A suspended patrol is dropped without asking: the incident opens, and the server keeps it.
	[Fact]
	public void J8_SuspendedPatrolIsDroppedWithoutAsking()
	{
		using (Game game = Home(Suspended(32)))
		{
			game.Tap("btn_jihen");
			Assert.Contains("listitem_03_jihen [button]", game.Show());
			Assert.DoesNotContain("PopupYNResumption", game.Show());
			Assert.Null(NetworkManager.ResponseCache.QUEST.SUSPEND);
			Assert.DoesNotContain("quest/QuestGiveUp", game.Server.Requests);
			Assert.Equal(32, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
		}
	}

	// The patrol (quest 32) from home by taps: its script from the served bundle opens its stage, whose clock starts the
	// search; a player who has not had the tutorial's first patrol (step 25, begun at GoTokumu) gets its talk there, and
	// the step is kept; the stage's talk read, the quest is cleared at home.
	[Fact]
	public void J8_PatrolRunsToHomeWithTheTutorialsFirstPatrolStep()
	{
		using (Game game = Home(setup: s => s.State["newUser"]["TUTORIAL"].AsArray().RemoveAt(24)))
		{
			game.Tap("btn_tokumu");
			Assert.True(game.Run(() => game.Show().Contains("Lab_stagename \"Harbor\"")));
			game.Tap("Btn_station01_h_t2");
			Assert.True(game.Run(() => game.Show().Contains("Lab_title \"Quest 32\"")));
			game.Tap("listitem_03_tokumu(Clone)", "Quest 32");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Settled("stage") && game.Show().Contains("TUTORIAL27_01")));
			Assert.True(TutorialController.IsPlaying);
			game.Wait(1);
			game.Tap("Anchors_left");
			Assert.True(game.Run(() => game.Show().Contains("TUTORIAL27_02")));
			game.Wait(1);
			game.Tap("Anchors_left");
			Assert.True(game.Run(() => TutorialController.IsClear(BRARIVEL.TutorialDefine.FirstFreeMissionPlay) && !TutorialController.IsPlaying));
			ReadStory(game, () => Scene == "home");
			Assert.True(game.Run(() => Scene == "home", 30));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 32)["CLEAR"]);
		}
	}

	[Fact]
	public void J8_FreeMissionsOfASpotAndWhatCountsAsNew()
	{
		using (Game game = Begin())
		{
			Assert.Equal(new[] { 32, 31 }, Spot(7).Select(m => m.CN));
			Assert.True(Spot(7).All(m => m.IsTokumu && m.IsFirstTry));
			Assert.Equal(new[] { true, false }, Spot(7).Select(m => m.IsPatrolMission));
			Assert.Equal(2, MissionInfo.GetQuestCount(7));	// the black tag at the spot (41) does not count
			Assert.True(StartQuest(game, 31));
			Assert.Equal(1, MissionInfo.GetQuestCount(7));
			Assert.Equal(new[] { true, false }, Spot(7).Select(m => m.IsFirstTry));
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
			Assert.Equal(new[] { 32, 31, 33 }, Spot(7).Select(m => m.CN));
			Assert.True(StartQuest(game, 12));
		}
	}

	[Fact]
	public void J8_QuestCostingMoreThanTheApIsRefusedByTheServer()
	{
		using (Game game = Begin())
		{
			Assert.Equal("Not enough AP.", Refuse(game, 35));
			Assert.Equal(20, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
		}
	}

	// The story is read by taps on the talk window until a choice is offered or the stage is left.
	static void ReadStory(Game game, Func<bool> until)
	{
		Assert.True(game.Run(() => until() || UnityEngine.Object.FindObjectsOfType<UIButton>().Any(b => b.name.StartsWith("Btn_select") && b.gameObject.activeInHierarchy) || game.Show().Contains("Btn_talk [touch]"), 20));
		while (!until() && game.Show().Contains("Btn_talk [touch]")) { game.Tap("Btn_talk"); game.Wait(0.5); }
	}

	// The incident started at home (J8), its script from the served bundle: area 1, its stage opened on the area map (AreaMap/Data/001), the stage's
	// story read to its end, then the script locks the stage, opens area 2, warps through the gate and ends the mission at home.
	[Fact]
	public void J9_MissionScriptRunsThroughTheAreaMapAndTheStageToHome()
	{
		using (Game game = Home())
		{
			game.Tap("btn_jihen");
			game.Tap("listitem_03_jihen");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Settled("areamap")));
			MissionInfo mission = GameStateManager.Mission;
			Assert.True(game.Run(() => game.Show().Contains("Lab_name \"Stage 1\"")));
			Assert.Equal(9, mission.m_sScriptTextList.Length);
			Assert.Equal(1, mission.AreaID);
			Assert.Equal("loc_test", mission.m_listStageInfo[1].locName);
			Assert.True(game.Run(() => Settled("stage")));
			Assert.Equal(1, mission.SelectStage);
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"Hello\"")));
			ReadStory(game, () => Scene != "stage");
			game.Tap("Btn_select_01");
			ReadStory(game, () => Scene != "stage");
			Assert.True(game.Run(() => Scene == "warpgate"));
			Assert.True(game.Run(() => Scene == "home", 30));
			Assert.True(mission.IsUnlockArea(2));
			Assert.Equal(MissionInfo.EState.eNone, mission.State);
			Assert.Equal(new[] { "quest/QuestStart", "quest/SectionStart", "quest/SectionFinish", "quest/QuestFinish" }, game.Server.Requests.Where(r => r.StartsWith("quest/") && r != "quest/List"));
			Assert.Equal(1, NetworkManager.ResponseCache.QUEST.LIST.Single(q => q.CN == 11).CLEAR);
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 11)["CLEAR"]);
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

	// A free mission whose script goes straight to the stage: the story's talk is shown, the second choice is taken (two
	// progress steps), the section is started and finished on the server, and the script goes on to its next stage.
	[Fact]
	public void J10_StoryTalksOffersChoicesAndFinishesItsSection()
	{
		using (Game game = Begin())
		{
			MissionInfo mission = GameStateManager.Mission = Quest(21);
			Manager();
			mission.State = MissionInfo.EState.eLoadScript;
			Assert.True(game.Run(() => Settled("stage")));
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk2 \"there\"")));
			Assert.Contains("Lab_name \"Aoi\"", game.Show());
			ReadStory(game, () => false);
			Assert.Contains("Lab_select \"Go right\"", game.Show());
			game.Tap("Btn_select_02");
			Assert.True(game.Run(() => mission.SelectStage == 2));
			Assert.Equal(2, mission.m_listStageInfo[1].progress);
			Assert.True(mission.m_listStageInfo[1].isClear);
			Assert.Equal(1, mission.IndexMstSection);
			Assert.Contains("Go right", string.Join("\n", mission.GetLogDataList().SelectMany(p => p.line)));
			Assert.Equal(new[] { "quest/SectionStart", "quest/SectionFinish" }, game.Server.Requests.Where(r => r.StartsWith("quest/Section")));
			JsonNode section = game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 21)["SECTION"][0];
			Assert.Equal((1, 1), ((int)section["CHAL"], (int)section["CLEAR"]));
			// The log, once cleared, holds none of the talk read before.
			AdvLogManager log = UnityEngine.Object.FindObjectOfType<AdvUIManager>().m_logWindow;
			log.LogClear();
			Assert.Empty(mission.GetLogDataList());
			Assert.Equal(string.Empty, log.GetLog());
		}
	}

	// The free missions' route map from home: the Harbor station lists quest 31 (the movie mission, listed after the patrol
	// 32), whose start by taps runs its script's movie command: mission_movie plays the movie until it ends (or a tap
	// skips it), then the script goes on to the area map (or straight to the stage), the stage's talk, and home, cleared.
	[Theory]
	[InlineData(false, "areamap")]
	[InlineData(true, "stage")]
	public void J11_MissionMovieThenTheScriptGoesOn(bool tap, string next)
	{
		using (Game game = Home())
		{
			game.Tap("btn_tokumu");
			Assert.True(game.Run(() => game.Show().Contains("Lab_stagename \"Harbor\"")));
			game.Tap("Btn_station01_h_t2");
			Assert.True(game.Run(() => game.Show().Contains("Lab_title \"Quest 31\"")));
			game.Tap("listitem_03_tokumu(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			Assert.Contains("Lab_AP_after \"16\"", game.Show());
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Settled("mission_movie") && UnityEngine.Object.FindObjectOfType<MediaPlayerCtrl>() != null));
			MissionInfo mission = GameStateManager.Mission;
			Assert.Equal(31, mission.CN);
			Assert.Equal("quest/QuestStart", game.Server.Requests.Last(r => r.StartsWith("quest/")));
			Assert.Equal(31, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
			float shown = Time.time;
			if (tap) game.Tap("MissionMovie_Scene");
			Assert.True(game.Run(() => Settled(next)));
			Assert.InRange(Time.time - shown, tap ? 0f : 1f, 4f);
			Assert.False(mission.IsWarpSkip);
			Assert.True(game.Run(() => Settled("stage")));
			ReadStory(game, () => Scene == "home");
			Assert.True(game.Run(() => Scene == "home", 30));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 31)["CLEAR"]);
		}
	}

	// The event's drop bonus (event/List: the open event names the Imp with +50 Scrap Iron) from home by taps: the sell screen's
	// icons carry the event mark (CommonIcon's PGM_event); a second Imp chosen for sale opens its details (Btn_details),
	// whose event button shows the bonus.
	[Fact]
	public void J15_DropBonusMarkShowsOnTheSellScreenAndItsDetails()
	{
		using (Game game = Home(setup: s => s.State["start"]["DEMON"][0]["COUNT"] = 2))
		{
			game.Tap("Btn_06");
			game.Tap("Btn_other");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectsOfType<CommonIcon>().Length == 2));
			Assert.All(UnityEngine.Object.FindObjectsOfType<CommonIcon>(), i => Assert.True(i.GetScript<Transform>("PGM_event").gameObject.activeInHierarchy));
			game.Tap(BRARIVELApp.InventoryData.DemonList[1].ID.ToString("D16"));	// the list names each demon by its id
			game.Tap("Btn_details");
			Assert.True(game.Run(() => game.Show().Contains("PGM_event [button]")));
			game.Tap("PGM_event");
			Assert.True(game.Run(() => game.Show().Contains("PopupEventAbilityDetails")));
			Assert.Contains("PGM_name00 \"Scrap Iron\"", game.Show());
			Assert.Contains("PGM_count00 \"+50\"", game.Show());
			Assert.Contains("PGM_name01 \"\"", game.Show());
			game.Tap("PGM_close");
			Assert.True(game.Run(() => !game.Show().Contains("PopupEventAbilityDetails")));
		}
	}

	// The red tag's quest from home, started by taps (its AP spent by indep/QuestStart), opens the special-mission map.
	static void RedTag(Game game)
	{
		game.Tap("Btn_huda_aka");
		game.Tap("listitem_03_tokumu(Clone)");
		Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Red Tag\"")));
		game.Tap("btn_yes");
		Assert.True(game.Run(() => game.Show().Contains("Lab_txt_center \"Choose a spot.\"")));
		Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
		Assert.Equal(401, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
	}

	// Quest 401's map (start A-1; B-2 holds battle 6; the goal C-1 has none) by taps: B-2 chosen and the go button take it
	// (indep/LocationStart) to the sortie and the battle, won by taps (indep/BattleFinish); back on the map the goal shows
	// (the boss's cut-in), the battle's achievement shows its reward, the spot is taken (indep/LocationFinish), then C-1
	// is the goal: the quest's finish (indep/QuestFinish) shows the result, whose tap goes home with the quest cleared on
	// the server. Nothing throws on the map (its co-op piece, whose component the map destroys as it builds, is not started).
	[Fact]
	public void J14_RedTagMissionIsPlayedByTapsFromHomeToItsFinish()
	{
		using (Game game = Home())
		{
			game.Wait(1);
			// Past the first home's medal check (a new account's first start reads no achievement list, see J16), no
			// exception or error is logged.
			var faults = new System.Collections.Generic.List<string>();
			Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception || type == LogType.Error) faults.Add(message); };
			RedTag(game);
			int yen = (int)game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 30004)["COUNT"];
			game.Tap("btn_condition");
			Assert.True(game.Run(() => game.Show().Contains("label_mission_s \"Win 1 battle(s)\"")));
			game.Tap("PGM_close");
			game.Tap("B-2");
			game.Tap("btn_wait");
			Assert.True(game.Run(() => Settled("deckedit")));
			Assert.Equal(3, (int)game.User["QUEST"]["SUSPEND"]["LOCATION_NO"]);
			game.Wait(1);
			game.Tap("Btn_sortile");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Settled("battle_2D") && BattleMain.GetInst() != null));
			BattleMain main = BattleMain.GetInst();
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
			game.Tap("Btn_ok");
			game.Tap("Btn_yes");
			game.Tap("Btn_tutorial_ok");
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => Settled("special_mission_map") || !Touch.Tap("Btn_result", 1) && false, 30));
			Assert.True(game.Run(() => game.Show().Contains("PopupEventMissionGet")));
			Assert.Contains("PGM_lab_mission \"Win 1 battle(s)\"", game.Show());
			Assert.Contains("label_02_Number \"100", game.Show());
			Assert.Equal(new[] { 6 }, game.User["QUEST"]["SUSPEND"]["BATTLE_CLEARED"].AsArray().Select(x => (int)x));
			game.Tap("btn_close");

			Assert.True(game.Run(() => game.Show().Contains("Lab_txt_center \"Choose a spot.\"")));
			Assert.Equal(new[] { 3 }, game.User["QUEST"]["SUSPEND"]["LOCATION_CLEARED"].AsArray().Select(x => (int)x));
			game.Tap("C-1");
			game.Tap("btn_wait");
			Assert.True(game.Run(() => game.Show().Contains("Btn_tap [button]")));
			Assert.DoesNotContain("PopupEventMissionGet", game.Show());
			Assert.Contains("Lab_mission_name \"Red Tag\"", game.Show());
			Assert.Contains("Lab_get_money \"300\"", game.Show());
			Assert.Equal(new[] { "indep/LocationStart", "indep/BattleStart", "indep/BattleFinish", "indep/LocationFinish", "indep/LocationStart", "indep/LocationFinish", "indep/QuestFinish" },
				game.Server.Requests.Where(r => r.StartsWith("indep/")).Skip(1));
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 401)["CLEAR"]);
			Assert.Equal(yen + 400, (int)game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 30004)["COUNT"]);
			Assert.Empty(faults);
			game.Tap("Btn_tap");
			Assert.True(game.Run(() => Settled("home")));
		}
	}

	// Giving up by taps: the map's back button and its confirmation leave for home with the quest suspended; the red tag's
	// button then asks to resume it, and no gives it up on the server (indep/QuestGiveUp).
	[Fact]
	public void J14_RedTagMissionIsLeftAndGivenUpByTaps()
	{
		using (Game game = Home())
		{
			RedTag(game);
			game.Tap("btn_back");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Settled("home") && game.Show().Contains("btn_tokumu [button]")));
			Assert.Equal(401, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
			game.Tap("btn_tokumu");
			Assert.Contains("PopupYNResumption", game.Show());
			game.Tap("btn_no");
			Assert.True(game.Run(() => NetworkManager.ResponseCache.QUEST.SUSPEND == null && !NetworkManager.IsExec));
			Assert.Equal("indep/QuestGiveUp", game.Server.Requests.Last(r => r.StartsWith("indep/")));
			Assert.Null(game.User["QUEST"]["SUSPEND"]);
			Assert.Equal(0, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 401)["CLEAR"]);
		}
	}

	// A quest cleared on the server, as the replay lists it.
	static JsonObject Cleared(int cn) => new JsonObject { ["CN"] = cn, ["CLEAR"] = 1, ["ACHIEVE"] = new JsonArray(),
		["SECTION"] = new JsonArray(Enumerable.Range(1, 2).Select(no => (JsonNode)new JsonObject { ["NO"] = no, ["CHAL"] = 1, ["CLEAR"] = 1, ["RANK"] = 0, ["BATTLE"] = new JsonArray() }).ToArray()) };

	// The replay from home by taps (the player info's setup, btn_kairoku): the cleared incidents 6 and 11 and free mission 21
	// are listed by chapter; incident 6's story plays again with its battle (a replay's battle plays its talk, battle 7's
	// script, and ends won; its section's finish, unsent, moves the replay on to the next section, whose battles a later
	// section's story finds) and goes home with no quest request. (A new account's first start skips its achievement list,
	// which the player info reads: it is fetched as the next start does.)
	[Fact]
	public void J16_ReplayOfAClearedIncidentWithItsBattleSendsNoQuestRequest()
	{
		using (Game game = Home(setup: s => s.State["newUser"]["QUEST"]["LIST"] = new JsonArray(Cleared(6), Cleared(11), Cleared(21))))
		{
			Assert.True(game.Send(new ReqAchieveList()));
			game.Tap("ConfigButton");
			game.Tap("Btn_set_up");
			game.Tap("btn_kairoku");
			Setup_Kairoku kairoku = null;
			Assert.True(game.Run(() => (kairoku = UnityEngine.Object.FindObjectOfType<Setup_Kairoku>()) != null && game.Show().Contains("Lab_number \"Chapter 一\"")));
			Func<bool, int[]> list = tokumu => ((System.Collections.Generic.List<MissionInfo>)Call(kairoku, "GetMissionList", tokumu, 1)).Select(m => m.CN).ToArray();
			Assert.Equal(new[] { 11, 6 }, list(false));
			Assert.Equal(new[] { 21 }, list(true));
			game.Tap("Setup_Chapter_Select_Button(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("Lab_02 \"Quest 11\"")));
			int requests = game.Server.Requests.Count;
			game.Tap("Setup_Story_Select_Button(Clone)", "Quest 6");
			game.Tap("btn_yes");
			Assert.True(GameStateManager.IsKairoku);
			Assert.True(game.Run(() => Settled("stage")));
			ReadStory(game, () => Scene != "stage" || game.Show().Contains("Lab_talk1 \"That was close.\""));
			Assert.True(game.Run(() => Settled("battle_2D") && game.Show().Contains("Btn_popup_ok [button]")));
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"Hold them here.\"")));
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"They fell back.\"")));
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Settled("stage") && game.Show().Contains("Lab_talk1 \"That was close.\"")));
			Assert.Equal(1, GameStateManager.Mission.IndexMstSection);
			ReadStory(game, () => Scene != "stage");
			Assert.True(game.Run(() => Scene == "home", 30));
			Assert.Equal(MissionInfo.EState.eNone, GameStateManager.Mission.State);
			Assert.DoesNotContain(game.Server.Requests.Skip(requests), r => r.StartsWith("quest/") && r != "quest/List");
		}
	}
}
