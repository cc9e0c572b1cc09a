using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TutorialTests
{
	static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	static JsonArray Rows(IEnumerable<int> cns, string count) =>
		new JsonArray(cns.Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, [count] = 1 }).ToArray());

	// The tutorial's missions (quest CNs) in the order that it plays them.
	static readonly int[] Missions = { 1, 2, 3, 4, 5, 6, 7, 39, 99, 8, 9, 10, 40, 11, 12, 13, 14, 41, 98 };

	static Game Tutorial(params int[] cleared) => TutorialAt(0, cleared);

	// The start by the title's start button and the download it asks for, for an account that has cleared the tutorial
	// steps named (tutorial/List) and the tutorial's missions before the one named (quest/List; all of them for 0); the
	// title then plays the main tutorial.
	static Game TutorialAt(int mission, params int[] cleared) => TutorialAt(mission, null, cleared);

	static Game TutorialAt(int mission, System.Action<GameServer> setup, params int[] cleared)
	{
		Game game = new Game();
		game.Server.State["newUser"]["TUTORIAL"] = Rows(cleared, "CLEAR_COUNT");
		game.Server.State["newUser"]["QUEST"]["LIST"] = Rows(Missions.TakeWhile(cn => cn != mission), "CLEAR");
		setup?.Invoke(game.Server);
		game.Tap("btn_start");
		Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
		game.Tap("btn_yes");
		return game;
	}

	// Goes on through the tutorial's talk and tips and the battle's cut-ins (a press skips them) until the condition holds.
	static bool Talk(Game game, System.Func<bool> until) => Touch.Talk(until, 30);

	// Goes on through the talk windows that the tutorial opens outside the stage (a tap on the window) until the condition holds.
	static bool Point(Game game, System.Func<bool> until) => game.Run(() => until() || !Touch.Tap("Anchors_left", 0) && false, 30);

	// The home button that the tutorial's next-point icon marks (TutorialHomeIconManager).
	static bool Pointed(string button) => GameObject.Find("TutorialNextPointIcon(Clone)")?.transform.parent.parent.name == button;

	// The list item that the tutorial's arrow follows (TutorialArrowLink).
	static string Linked() => Object.FindObjectOfType<TutorialArrowLink>()?.LinkTransform?.name;

	// Whether the tutorial's arrow points at the button named.
	static bool Arrow(Game game, string name) => System.Text.RegularExpressions.Regex.IsMatch(game.Show(), name + @" \[button\]\n *TutorialArrow\(Clone\)");

	static int Cleared(Game game, int cn) => (int)(game.User["TUTORIAL"].AsArray().SingleOrDefault(t => (int)t["CN"] == cn)?["CLEAR_COUNT"] ?? 0);

	// A new user from the seed (its start grant holds the tutorial's units 701 and 901 while the opening mission is to come):
	// the title's start button and its download lead into the opening mission (quest 1), whose stage the tutorial leads
	// by its own talk and pointers up to the first battle, where it has its unit (701) summoned and moved to the win; back
	// on the stage it sets the deck to its two units, and the second battle plays as the tutorial scripts it: Red (901)
	// summoned, the summons ending by themselves when the ether pays for no more, Red holding its node to strike, Prope
	// summoned in round 2, the hold-out battle won at its last round. The mission ends home: the incidents open, the home
	// step leads to the incidents' list and the tutorial's next mission (quest 2), whose script runs back home, where the
	// draws open and the gacha step leads through two scripted draws back home, then the deck edit step puts the
	// tutorial's drawn unit into deck 1. Each step is kept on the server (tutorial/Regist 2-8).
	[Fact]
	public void J40_NewUserIsLedFromTheTitleThroughTheOpeningMissionAndTheFirstIncidentToTheGacha()
	{
		using (Game game = new Game())
		{
			game.Tap("btn_start");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "stage" && game.Show().Contains("Lab_talk1 \"Welcome.\"")));
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"These marks show where to look.\"")));
			Assert.True(TutorialController.IsTutorial);
			game.Wait(1);
			for (int i = 0; i < 3; i++) game.Tap("Anchors_left");
			game.Tap("AdvIcon(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk2 \"Use the clock.\"")));
			game.Wait(2);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("btn_adv_clock [button]\n") && game.Show().Contains("TutorialArrow(Clone)")));
			game.Tap("btn_adv_clock");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"The clock found an enemy. Tap it.\"")));
			game.Wait(1);
			game.Tap("Anchors_left");
			Assert.True(game.Run(() => game.Show().Contains("btn_majin_03(Clone) [button]\n        Lab_rank \"\"\n        TutorialArrow(Clone)")));
			game.Tap("btn_majin_03(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"There it is!\"")));
			game.Wait(2);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")));
			Assert.Equal(new[] { "quest/QuestStart", "quest/SectionStart", "quest/BattleStart" }, game.Server.Requests.Where(r => r.StartsWith("quest/") && r != "quest/List"));
			game.Wait(1);
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"Summon a unit to fight with you.\"")));
			Assert.Contains("Btn_ok [button, disabled]", game.Show());
			game.Tap("Btn_talk");
			game.Tap("TutorialTipsImage(Clone)");
			game.Wait(1);
			game.Tap("TutorialTipsImage(Clone)");
			Assert.True(game.Run(() => Object.FindObjectOfType<TutorialMaskImage>() != null && !BattleMain.IsPause));
			Assert.Contains("operate_root\n          TutorialArrow(Clone)\n            Label \"タップ\"", game.Show());

			BattleMain main = BattleMain.GetInst();
			game.Drag("Node_20", "Node_20");
			Assert.True(game.Run(() => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")));
			Assert.Contains("Lab_name \"Prope\"", game.Show());
			game.Tap("btn_recall");
			Assert.True(game.Run(() => { if ((bool)Game.Get(main, "m_isStaging")) Touch.Press(); return game.Show().Contains("TUTORIAL03_02_00"); }));
			for (int i = 0; i < 6; i++) game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("TutorialSwipe(Clone)")));
			game.Drag("Node_20", "Node_19");
			Assert.True(game.Run(() => game.Show().Contains("TUTORIAL03_03")));
			for (int i = 0; i < 3; i++) game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("Btn_result [button]")));
			Assert.Contains("quest/BattleFinish", game.Server.Requests);
			Assert.True(game.Run(() => Scene == "stage" || !Touch.Tap("Btn_result", 1) && false, 30));
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"Another one comes.\"")));
			Assert.Equal(2, game.User["DECK"]["LIST"][0]["DEMON"].AsArray().Count);
			Assert.Empty(game.User["TUTORIAL"].AsArray());
			game.Wait(2);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")));
			game.Wait(1);
			game.Tap("Btn_popup_ok");
			Assert.True(game.Run(() => game.Show().Contains("TUTORIAL04_01")));
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => game.Show().Contains("operate_root\n          TutorialArrow(Clone)")));
			game.Drag("Node_21", "Node_21");
			Assert.True(game.Run(() => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")));
			game.Tap("btn_recall");
			Assert.True(game.Run(() => { if ((bool)Game.Get(BattleMain.GetInst(), "m_isStaging")) Touch.Press(); return game.Show().Contains("TUTORIAL04_02_01"); }));
			Assert.Equal("Red", ((LinkedList<BattleMajin>)Game.Get(BattleMain.GetInst(), "m_playerMajins")).Single().MajinData.Name);
			Assert.Equal(2, game.Server.Requests.Count(r => r == "quest/BattleStart"));
			// Round 1: Red is the only one the ether pays for, so the summons end by themselves; the tutorial's talk and
			// tips, then Red holds its node (a long press) and strikes the enemy beside it.
			Assert.True(Talk(game, () => game.Show().Contains("Label \"長押し\"")));
			Assert.Equal(Battle.EMainStep.eBattle, BattleMain.GetInst().m_mainStep);
			game.Drag("Node_21", "Node_21");
			// Round 2: the tutorial has Prope summoned beside Red, then its talk and tips again and Red's second strike.
			Assert.True(Talk(game, () => game.Show().Contains("operate_root\n          TutorialArrow(Clone)\n            Label \"タップ\"")));
			Assert.Equal(2, BattleMain.GetInst().Round);
			game.Drag("Node_20", "Node_20");
			Assert.True(game.Run(() => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")));
			Assert.Contains("Lab_name \"Prope\"", game.Show());
			game.Tap("btn_recall");
			Assert.True(Talk(game, () => game.Show().Contains("Label \"長押し\"")));
			Assert.Equal(new[] { "Prope", "Red" }, ((LinkedList<BattleMajin>)Game.Get(BattleMain.GetInst(), "m_playerMajins")).Select(m => m.MajinData.Name).OrderBy(n => n));
			game.Drag("Node_21", "Node_21");
			// The tutorial lets go; Prope's own move ends the round, and the battle held to its last round is won.
			Assert.True(Talk(game, () => !TutorialController.IsTapLimit && BattleMain.GetInst().m_mainStep == Battle.EMainStep.eBattle && (int)Game.Get(BattleMain.GetInst(), "m_subStep") == 11));
			game.Drag("Node_20", "Node_19");
			Assert.True(Talk(game, () => game.Show().Contains("Btn_result [button]")));
			Assert.Equal(2, game.Server.Requests.Count(r => r == "quest/BattleFinish"));
			Assert.True(game.Run(() => Scene == "stage" || !Touch.Tap("Btn_result", 1) && false, 30));
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"Well done.\"")));

			// The mission's end and home: the opening mission's step is kept, the incidents open (tutorial/Regist 3), the
			// home talk points at the incidents, whose list offers the tutorial's next mission (quest 2).
			game.Wait(1);
			Assert.True(Talk(game, () => Scene == "home" && game.Show().Contains("Lab_popup \"Incidents are now open.\"")));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 1)["CLEAR"]);
			Assert.Equal(1, Cleared(game, 2));
			game.Tap("btn_close");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"This is home.\"")));
			Assert.Equal(1, Cleared(game, 3));
			game.Wait(1);
			for (int i = 0; i < 3; i++) game.Tap("Anchors_left");
			Assert.True(game.Run(() => game.Show().Contains("btn_jihen [button]\n              TutorialArrow(Clone)\n                Label \"タップ\"")));
			game.Tap("btn_jihen");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"Choose the incident.\"")));
			Assert.Contains("Lab_02_tittle \"The Road\"", game.Show());
			game.Wait(1);
			game.Tap("Anchors_left");
			game.Tap("listitem_03_jihen");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Wait(1);
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "areamap"));
			Assert.Equal(1, Cleared(game, 4));
			Assert.Equal(3, game.Server.Requests.Count(r => r == "tutorial/Regist"));
			Assert.Equal(2, (int)game.User["QUEST"]["SUSPEND"]["QUEST_CN"]);
			Assert.True(TutorialController.IsTutorial);
			// Quest 2 (the tutorial's incident) runs its script: the area map, the stage's talk and choice, back home, where
			// the next step unlocks the draws (tutorial/Regist 5) and the gacha step opens the launcher's gacha button (Btn_03).
			Assert.True(Talk(game, () => Scene == "home" && game.Show().Contains("Lab_popup \"Draws are now open.\"")));
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 2)["CLEAR"]);
			game.Tap("btn_close");
			Assert.True(game.Run(() => Cleared(game, 5) == 1 && game.Show().Contains("Btn_03 [button]\n")));
			Assert.True(TutorialController.IsTutorial);
			// The gacha step: Btn_03 starts the tutorial's mission (tuto_mission2), which moves to the draws; the tutorial
			// talks over the tabs and points at the single draw, whose result (Elizabeth, 802) it sets itself without a
			// gacha/Lot; after its reveal, a second draw the same way; then home, where the step is kept (tutorial/Regist 6)
			// and the deck edit's unlock comes.
			game.Tap("Btn_03");
			Assert.True(game.Run(() => Scene == "gacha" && game.Show().Contains("Lab_talk_0 \"TUTORIAL08_02\"")));
			Assert.True(Point(game, () => game.Show().Contains("PGM_gacha_lotx01 [button]\n        TutorialArrow(Clone)")));
			game.Tap("PGM_gacha_lotx01");
			game.Tap("Btn_skip");
			Assert.True(game.Run(() => game.Show().Contains("Lab_name \"Elizabeth\"")));
			game.Tap("Btn_back");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"TUTORIAL08_08\"")));
			Assert.True(Point(game, () => game.Show().Contains("PGM_gacha_lotx01 [button]\n        TutorialArrow(Clone)")));
			game.Tap("PGM_gacha_lotx01");
			game.Tap("Btn_skip");
			Assert.True(game.Run(() => game.Show().Contains("Lab_name \"Elizabeth\"")));
			game.Tap("Btn_back");
			Assert.True(Point(game, () => Scene == "home" && game.Show().Contains("Lab_popup \"Deck edit is now open.\"")));
			Assert.Equal(1, Cleared(game, 6));
			Assert.Equal(1, game.Server.Requests.Count(r => r == "gacha/Status"));
			Assert.DoesNotContain("gacha/Lot", game.Server.Requests);
			// The deck edit step: its unlock kept (tutorial/Regist 7), the tutorial sets deck 1 to its three units (701, 901,
			// 802) and opens Btn_05; deck 1, then Rai (101) dragged into the slot it opens (4), its talk, Btn_ok keeps the
			// deck, Btn_home goes home, where the step is kept (tutorial/Regist 8) and the incidents' button opens again.
			game.Tap("btn_close");
			Assert.True(game.Run(() => Cleared(game, 7) == 1 && game.Show().Contains("Btn_05 [button]\n")));
			game.Tap("Btn_05");
			Assert.True(game.Run(() => Scene == "deckedit" && game.Show().Contains("Lab_talk_0 \"TUTORIAL09_01\"")));
			Assert.True(Point(game, () => game.Show().Contains("Deckedit_ListItem_TopDeck(Clone) [button]\n")));
			game.Tap("Deckedit_ListItem_TopDeck(Clone)");
			Assert.True(Point(game, () => game.Show().Contains("TutorialSwipe(Clone)")));
			Assert.Contains("PGM_name \"Elizab…\"", game.Show());
			game.Drag(Object.FindObjectsOfType<Deckedit_ListItem_EditOwn>().Single(o => o.UnitData?.DemonData?.CN == 101).name, "Deckedit_ListItem_EditDeck(Clone)");  // onto the one open slot
			Assert.True(Point(game, () => game.Show().Contains("Btn_ok [button]\n")));
			Assert.Contains("PGM_Join \"4\"", game.Show());
			game.Tap("Btn_ok");
			Assert.True(game.Run(() => game.Show().Contains("Btn_home [button]\n")));
			game.Tap("Btn_home");
			Assert.True(game.Run(() => Scene == "home" && Cleared(game, 8) == 1 && game.Show().Contains("btn_jihen [button]\n")));
			int[] deck = game.User["DECK"]["LIST"][0]["DEMON"].AsArray().OrderBy(d => (int)d["DISP"]).Select(d => (int)d["ID"]).ToArray();
			Assert.Equal(new[] { 701, 901, 802, 101 }, deck.Select(id => (int)game.User["DEMON"].AsArray().Single(d => (int)d["ID"] == id)["CN"]));
			Assert.Equal(4, (int)game.User["DECK"]["LIST"][0]["DEMON"].AsArray().Single(d => (int)d["ID"] == deck[3])["DISP"]);
		}
	}

	// A "first time" step plays only while tutorial/List has it not cleared: then its popup is tapped, it is registered and
	// calls its end; once cleared it starts nothing and sends nothing.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void J40_StepPlaysOnlyUntilItIsRegistered(bool cleared)
	{
		using (Game game = Tutorial(Enumerable.Range(1, 40).Where(cn => cn != 5 || cleared).ToArray()))
		{
			Assert.True(game.Run(() => Scene == "home" && !TutorialController.IsTutorial));
			int sent = game.Server.Requests.Count;
			bool started = false, ended = false;
			TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.UnlockGacha, () => started = true, () => ended = true);
			if (!cleared)
			{
				Assert.True(game.Run(() => game.Show().Contains("PopupOK")));
				game.Tap("btn_close");
			}
			Assert.Equal(!cleared, game.Run(() => ended, 1));
			Assert.Equal(!cleared, started);
			Assert.Equal(cleared ? new string[0] : new[] { "tutorial/Regist" }, game.Server.Requests.Skip(sent));
			Assert.Equal(1, Cleared(game, 5));
		}
	}

	// The tutorial's later part (Tutorial_Main from quest 3 to MajinBuildup): a new user past the deck step (steps
	// 2-8, quests 1-2) whose deck 1 holds the tutorial's units (701, 901, 802, 101), as the deck step leaves it. Quest 3
	// (Tutorial_Mission02) from the marked incidents' button, in the four sections its code counts on (a talk, battle 1,
	// a talk, battle 2): in battle 1 the tutorial has Rai (101) summoned and moved; on the next stage battle 2 goes through
	// the deck edit's sortie (Btn_sortile, yes), and there the tutorial adds Kodama (401) to the list and has Elizabeth
	// (802) and Kodama summoned (arrow_R turns the list to Kodama) and Elizabeth moved; Kodama's own move ends the round and
	// the battle. Home: the units' unlock (step 9), then the buildup step (10): Btn_06 leads to the buildup (tuto_mission7),
	// Prope is raised by the three Growth Stones quest 3 gave (20301), the result popup closes and tuto_mission8 goes home.
	[Fact]
	public void J40_Quest3TheDeckBeforeItsSecondBattleThenUnitsAndBuildup()
	{
		using (Game game = new Game())
		{
			JsonNode user = game.Server.State["newUser"];
			user["TUTORIAL"] = Rows(new[] { 2, 3, 4, 5, 6, 7, 8 }, "CLEAR_COUNT");
			user["QUEST"]["LIST"] = Rows(new[] { 1, 2 }, "CLEAR");
			int[] units = { 701, 901, 802, 101 };
			user["DEMON"] = new JsonArray(units.Select((cn, i) => (JsonNode)new JsonObject { ["ID"] = 90001 + i, ["CN"] = cn, ["LEVEL"] = new JsonObject { ["EXP"] = 0, ["LEVEL"] = 1, ["CAP"] = 10, ["CAP_BREAK"] = 0 }, ["MASS"] = new JsonArray(), ["EQUIP_JUNK"] = 0, ["CUSTODY"] = 0, ["GET"] = "2015/01/01 00:00:00" }).ToArray());
			user["DECK"]["LIST"][0]["DEMON"] = new JsonArray(units.Skip(1).Select((cn, i) => (JsonNode)new JsonObject { ["ID"] = 90002 + i, ["DISP"] = 2 + i }).ToArray());
			game.Tap("btn_start");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "home" && Pointed("btn_jihen") && game.Show().Contains("btn_jihen [button]\n")), game.Show());
			game.Tap("btn_jihen");
			Assert.True(game.Run(() => game.Show().Contains("listitem_03_jihen")), game.Show());
			game.Tap("listitem_03_jihen");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")), game.Show());
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "stage" && game.Show().Contains("Lab_talk1 \"Enemies ahead.\"")), game.Show());
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "stage" && game.Show().Contains("Lab_talk1 \"There they are!\"")), game.Show());
			Assert.Equal(2, (int)game.User["QUEST"]["SUSPEND"]["SECTION_NO"]);
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")), game.Show());
			game.Wait(1);
			game.Tap("Btn_popup_ok");
			Assert.True(Talk(game, () => game.Show().Contains("operate_root\n          TutorialArrow(Clone)")), game.Show());
			game.Drag("Node_20", "Node_20");
			Assert.True(game.Run(() => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")), game.Show());
			game.Tap("btn_recall");
			Assert.True(Talk(game, () => game.Show().Contains("TutorialSwipe(Clone)")), game.Show());
			game.Drag("Node_20", "Node_18");
			Assert.True(Talk(game, () => game.Show().Contains("Btn_result [button]")), game.Show());
			Assert.True(game.Run(() => Scene == "stage" || !Touch.Tap("Btn_result", 1) && false, 30), game.Show());
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"More of them. Pick your deck.\"")), game.Show());
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "stage" && game.Show().Contains("Lab_talk1 \"Here they come.\"")), game.Show());
			Assert.Equal(4, (int)game.User["QUEST"]["SUSPEND"]["SECTION_NO"]);
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "deckedit" && game.Show().Contains("Lab_talk_0 \"TUTORIAL35_01\"")), game.Show());
			Assert.True(Point(game, () => game.Show().Contains("Btn_sortile [button]\n")), game.Show());
			game.Tap("Btn_sortile");
			Assert.True(game.Run(() => game.Show().Contains("PopupYN_small") && game.Show().Contains("btn_yes [button]\n        TutorialArrow(Clone)")), game.Show());
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")), game.Show());
			game.Wait(1);
			game.Tap("Btn_popup_ok");
			Assert.True(Talk(game, () => game.Show().Contains("operate_root\n          TutorialArrow(Clone)")), game.Show());
			game.Drag("Node_20", "Node_20");
			Assert.True(game.Run(() => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")), game.Show());
			game.Tap("btn_recall");
			Assert.True(Talk(game, () => game.Show().Contains("operate_root\n          TutorialArrow(Clone)")), game.Show());
			game.Drag("Node_28", "Node_28");
			Assert.True(game.Run(() => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")), game.Show());
			game.Tap("arrow_R");
			Assert.True(game.Run(() => game.Show().Contains("btn_recall [button]\n")), game.Show());
			Assert.Contains("Lab_name \"Kodama\"", game.Show());
			game.Tap("btn_recall");
			Assert.True(Talk(game, () => game.Show().Contains("TutorialSwipe(Clone)")), game.Show());
			game.Drag("Node_20", "Node_18");
			// The tutorial lets go; Kodama (at 4,3) has its own move: one node on, the round ends and the battle is won.
			Assert.True(Talk(game, () => !TutorialController.IsTapLimit && BattleMain.GetInst().m_mainStep == Battle.EMainStep.eBattle && (int)Game.Get(BattleMain.GetInst(), "m_subStep") == 11), game.Show());
			game.Drag("Node_28", "Node_27");
			Assert.True(Talk(game, () => game.Show().Contains("Btn_result [button]")), game.Show());
			Assert.True(game.Run(() => Scene == "stage" || !Touch.Tap("Btn_result", 1) && false, 30), game.Show());
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"That will do.\"")), game.Show());
			game.Wait(1);
			game.Tap("Btn_talk");
			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("PopupOK")), game.Show());
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 3)["CLEAR"]);
			Assert.Contains("Lab_popup \"Units are now open.\"", game.Show());
			game.Tap("btn_close");
			Assert.True(game.Run(() => Cleared(game, 9) == 1 && Pointed("Btn_06") && game.Show().Contains("Btn_06 [button]\n")), game.Show());
			game.Tap("Btn_06");
			Assert.True(game.Run(() => Scene == "majin_buildup" && game.Show().Contains("Lab_talk_0 \"TUTORIAL21_03\"")), game.Show());
			string prope = game.User["DEMON"].AsArray().Single(d => (int)d["CN"] == 701)["ID"].ToString().PadLeft(16, '0');
			Assert.True(Point(game, () => Linked() == prope && game.Show().Contains(prope + " [button]\n")), game.Show());
			game.Tap(prope);
			Assert.True(game.Run(() => game.Show().Contains("Btn_sentaku [button]\n")), game.Show());
			Assert.Contains("TutorialArrow(Clone)", game.Show());
			game.Tap("Btn_sentaku");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"TUTORIAL21_04\"")), game.Show());
			// Three of the Growth Stones (20301) that quest 3 gave, each when the tutorial's arrow points at it.
			string[] stones = game.User["MATERIAL"].AsArray().Where(m => (int)m["CN"] == 20301).Select(m => m["ID"].ToString().PadLeft(16, '0')).ToArray();
			var tapped = new List<string>();
			for (int i = 0; i < 3; i++)
			{
				string stone = null;
				Assert.True(Point(game, () => (stone = Linked()) != null && stones.Contains(stone) && !tapped.Contains(stone) && game.Show().Contains(stone + " [button]\n")), game.Show());
				game.Tap(stone);
				tapped.Add(stone);
			}
			Assert.True(Point(game, () => game.Show().Contains("Btn_Enter [button]\n")), game.Show());
			game.Tap("Btn_Enter");
			Assert.True(game.Run(() => game.Show().Contains("PGM_yes [button]\n") && GameObject.Find("TutorialArrow(Clone)")?.transform.parent.name == "PGM_yes"), game.Show());
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => Object.FindObjectOfType<PopupOKMajinBuildup>() != null), game.Show());
			Assert.Contains("Lab_Lv02 \"Lv.3\"", game.Show());
			game.Tap("btn_close");
			Assert.True(game.Run(() => game.Show().Contains("Lab_talk_0 \"TUTORIAL21_06\"")), game.Show());
			Assert.True(Point(game, () => Scene == "home" && Cleared(game, 10) == 1 && game.Show().Contains("btn_jihen [button]\n")), game.Show());
			// Home, where the next segment begins: the step kept, Prope raised on the server by the three stones, the units'
			// button open and the incidents' button marked for the next mission (quest 4).
			Assert.Equal(3, (int)game.User["DEMON"].AsArray().Single(d => (int)d["CN"] == 701)["LEVEL"]["LEVEL"]);
			Assert.DoesNotContain(game.User["MATERIAL"].AsArray(), m => (int)m["CN"] == 20301);
			Assert.Contains("Btn_06 [button]\n", game.Show());
			Assert.True(game.Run(() => Pointed("btn_jihen")), game.Show());
			Assert.True(TutorialController.IsTutorial);
		}
	}

	// Quest 4, the evolution step (11), quests 5, 6 (its battle under the tutorial's elements lesson) and 7, the
	// black tag 39 through the special missions' screen and the Old Station's quest 99 (the incidents locked meanwhile).
	// The account holds the tutorial's Rai (101), whose body the evolution step evolves with the two Cait Sith bodies that
	// quest 4 rewards.
	[Fact]
	public void J40_Quest4EvolutionQuests5To7TheBlackTagAndTheOldStation()
	{
		using (Game game = TutorialAt(4, s => { s.State["start"]["DEMON"].AsArray().Add(new JsonObject { ["CN"] = 101, ["COUNT"] = 1 }); }, 2, 3, 4, 5, 6, 7, 8, 9, 10))
		{
			System.Func<int, int> clear = cn => (int)(game.User["QUEST"]["LIST"].AsArray().SingleOrDefault(q => (int)q["CN"] == cn)?["CLEAR"] ?? 0);
			// Quest 4 from the incidents; its reward holds the evolution's materials.
			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("btn_jihen [button]")));
			game.Tap("btn_jihen");
			Assert.True(game.Run(() => game.Show().Contains("Lab_02_tittle \"Quest 4\"")));
			game.Tap("listitem_03_jihen");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Tap("btn_yes");
			Assert.True(Talk(game, () => Scene == "home" && clear(4) == 1 && game.Show().Contains("Btn_06 [button]")));
			Assert.Equal(2, game.User["DEMON_PARTS"].AsArray().Count(p => (int)p["CN"] == 100401));
			// The evolution step: the demons' hub, its evolution, Rai, the tree's evolved body, the material select with the
			// two bodies, the confirmation, the result; then home (tutorial/Regist 11).
			Assert.True(game.Run(() => game.Show().Contains("btn_jihen [button, disabled]")));
			game.Tap("Btn_06");
			Assert.True(game.Run(() => Scene == "majin_top"));
			Assert.True(Point(game, () => Arrow(game, "Btn_rearrange")));
			game.Tap("Btn_rearrange");
			Assert.True(Point(game, () => Scene == "majin_evolution" && game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")));
			game.Tap(Object.FindObjectsOfType<Majin_ListItem_Majin>().Single(o => o.DemonData.CN == 101).name);
			Assert.True(Point(game, () => game.Show().Contains("Btn_select [button]\n")));
			game.Tap("Btn_select");
			Assert.True(Point(game, () => game.Show().Contains("PGM_select_button [button]\n              TutorialArrow(Clone)")));
			game.Tap("PGM_select_button");
			Assert.True(Point(game, () => Arrow(game, "Btn_Sentaku")));
			game.Tap("Btn_Sentaku");
			Assert.True(Point(game, () => game.Show().Contains("TutorialController\n    TutorialArrow(Clone)")));
			for (int i = 0; i < 2; i++)
			{
				Assert.True(game.Run(() => Object.FindObjectsOfType<MajinEvolutionTree_ListItem_MaterialSelect>().Any(o => o.GetComponent<BoxCollider>().enabled && !o.IsUsed)));
				game.Tap(Object.FindObjectsOfType<MajinEvolutionTree_ListItem_MaterialSelect>().First(o => o.GetComponent<BoxCollider>().enabled && !o.IsUsed).name);
				game.Wait(0.1);
			}
			Assert.True(Point(game, () => game.Show().Contains("PGM_select_button [button]\n")));
			game.Tap("PGM_select_button");
			Assert.True(Point(game, () => Arrow(game, "PGM_yes")));
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => Object.FindObjectOfType<PopupOKMajinEvol>() != null));
			game.Tap("btn_close");
			Assert.True(Point(game, () => Scene == "home" && Cleared(game, 11) == 1 && game.Show().Contains("btn_jihen [button]\n")));
			Assert.Equal(120001013, (int)game.User["DEMON"].AsArray().Single(d => (int)d["CN"] == 101)["MASS"][0]["PARTS_CN"]);
			Assert.Empty(game.User["DEMON_PARTS"].AsArray());
			// Quests 5, 6 and 7 from the incidents. Quest 6's stage leads into its battle (the deck's sortie), where the
			// tutorial's elements lesson talks at the summon; the Imp is summoned, moved, and the battle held out to round 2;
			// back on the stage its closing talk ends it.
			foreach (int cn in new[] { 5, 6, 7 })
			{
				game.Tap("btn_jihen");
				Assert.True(game.Run(() => game.Show().Contains("Lab_02_tittle \"Quest " + cn + "\"")));
				game.Tap("listitem_03_jihen");
				Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
				game.Tap("btn_yes");
				if (cn == 6)
				{
					Assert.True(Talk(game, () => Scene == "deckedit" && game.Show().Contains("Btn_sortile [button]")));
					game.Wait(1);
					game.Tap("Btn_sortile");
					game.Tap("btn_yes");
					Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")));
					game.Wait(1);
					game.Tap("Btn_popup_ok");
					Assert.True(Talk(game, () => game.Show().Contains("Lab_talk_0 \"TUTORIAL36_05\"")));
					game.Tap("Btn_talk");
					Assert.True(game.Run(() => !TutorialController.IsTapLimit));
					game.Drag("Node_21", "Node_20");
					Assert.True(game.Run(() => game.Show().Contains("Lab_name \"Imp\"")));
					game.Tap("btn_recall");
					Assert.True(Talk(game, () => game.Show().Contains("Btn_ok [button]\n")));
					game.Tap("Btn_ok");
					BattleMain main = BattleMain.GetInst();
					Assert.True(Talk(game, () => main.m_mainStep == Battle.EMainStep.eBattle && (int)Game.Get(main, "m_subStep") == 11 && ((BattleController)Game.Get(main, "m_curCtrl")).m_controlType == EControlType.eManual));
					game.Drag("Node_20", "Node_19");
					Assert.True(Talk(game, () => game.Show().Contains("Btn_result [button]")));
					Assert.Equal(2, main.Round);
					Assert.True(game.Run(() => game.Show().Contains("PopupRankUp(Clone)") || !Touch.Tap("Btn_result", 1) && false, 30));  // quest 6 raises the rank, also when the gauge is skipped
					game.Tap("btn_close");
					Assert.True(game.Run(() => Scene == "stage" || !Touch.Tap("Btn_result", 1) && false, 30));
					Assert.True(game.Run(() => game.Show().Contains("Lab_talk1 \"That was close.\"")));
				}
				Assert.True(Talk(game, () => Scene == "home" && clear(cn) == 1 && game.Show().Contains("btn_jihen [button]\n")));
			}
			Assert.Equal(1, (int)game.User["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 6)["SECTION"][0]["BATTLE"][1]["CLEAR"]);
			// Quest 7 opens the black tag (39): its notice, then the special missions' screen (its first talk), the black
			// tags' card lists it; its quest runs back home.
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Black Tag is now open.\"")));
			game.Tap("btn_close");
			game.Tap("btn_tokumu");
			Assert.True(Point(game, () => game.Show().Contains("Btn_huda_kuro [button]")));
			game.Tap("Btn_huda_kuro");
			Assert.True(game.Run(() => game.Show().Contains("Lab_title \"Black Tag\"")));
			game.Tap("listitem_03_tokumu(Clone)", "Black Tag");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Tap("btn_yes");
			Assert.True(Talk(game, () => Scene == "home" && clear(39) == 1 && game.Show().Contains("t_spot_08")));
			// Quest 99: the incidents are locked while it waits; the special missions' screen marks the Old Station (t_spot_08),
			// whose list holds it; back home the incidents open again and the next segment's notice comes.
			Assert.True(game.Run(() => game.Show().Contains("btn_jihen [button, disabled]")));
			game.Tap("btn_tokumu");
			Assert.True(game.Run(() => GameObject.Find("TutorialNextPointSpotIcon(Clone)")?.transform.parent.parent.name == "t_spot_08"));
			game.Tap("Btn_station01_h_t2");
			Assert.True(game.Run(() => game.Show().Contains("Lab_title \"Old Station\"")));
			game.Tap("listitem_03_tokumu(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Tap("btn_yes");
			Assert.True(Talk(game, () => Scene == "home" && clear(99) == 1 && game.Show().Contains("Lab_popup \"Multiplay is now open.\"")));
			Assert.True(game.Run(() => game.Show().Contains("btn_jihen [button]\n")));
			Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, new[] { 4, 5, 6, 7, 39, 99 }.Select(clear));
			Assert.Equal(1, Cleared(game, 11));
			Assert.Equal(0, Cleared(game, 12));
		}
	}

	// Tutorial_Main's UnlockMultiplay, quests 8, 9, 10, 40, 11, UnlockShop and Shop: from home, the multiplay unlock's
	// popup (tutorial/Regist 12); the incidents 8, 9, 10, each through the incidents' button that the tutorial marks; the
	// black tag it opens (quest 40, "now open" at home) through the special missions' button, the black tags' button and
	// its card, each marked; incident 11; the shop's unlock (tutorial/Regist 13), and the shop step: the launcher's shop
	// button (marked) starts the tutorial's script (tuto_mission4) into the shop, whose back button leads home (14).
	[Fact]
	public void J40_FromTheMultiplayUnlockThroughIncidentsAndTheBlackTagToTheShop()
	{
		using (Game game = TutorialAt(8, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11))
		{
			static bool Marked(string path) => GameObject.Find(path.Split('/')[0])?.transform.Find(path.Substring(path.IndexOf('/') + 1)) != null;
			int Clear(int cn) => (int)(game.User["QUEST"]["LIST"].AsArray().LastOrDefault(q => (int)q["CN"] == cn)?["CLEAR"] ?? 0);
			void Play(int cn)
			{
				Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Start Quest " + cn + "?\"")));
				game.Tap("btn_yes");
				Assert.True(Talk(game, () => Scene == "home" && Clear(cn) == 1 && BRARIVEL.Net.NetworkManager.ResponseCache.QUEST.GetDataFromCN(cn)?.CLEAR == 1));
			}

			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("Lab_popup \"Multiplay is now open.\"")));
			game.Tap("btn_close");
			Assert.True(game.Run(() => Cleared(game, 12) == 1 && TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Multiplay)));
			foreach (int cn in new[] { 8, 9, 10 })
			{
				Assert.True(game.Run(() => Scene == "home" && Marked("btn_jihen/TutorialPoint_in/TutorialNextPointIcon(Clone)")));
				game.Tap("btn_jihen");
				game.Tap("listitem_03_jihen");
				Play(cn);
			}
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Quest 40 is now open.\"")));
			game.Tap("btn_close");
			Assert.True(game.Run(() => Marked("btn_tokumu/TutorialPoint_in/TutorialNextPointIcon(Clone)") && Marked("Btn_huda_kuro/TutorialPoint_in/TutorialNextPointIcon(Clone)")));
			game.Tap("btn_tokumu");
			Assert.True(Point(game, () => !game.Show().Contains("TalkWindow")));
			game.Tap("Btn_huda_kuro");
			Assert.True(game.Run(() => game.Show().Contains("listitem_03_tokumu(Clone) [button]\n                Lab_title \"Quest 40\"")));
			Assert.True(Marked("listitem_03_tokumu(Clone)/anime/TutorialPoint_in/TutorialNextPointTokumuIcon(Clone)"));
			game.Tap("listitem_03_tokumu(Clone)", "Quest 40");
			Play(40);
			Assert.True(game.Run(() => Marked("btn_jihen/TutorialPoint_in/TutorialNextPointIcon(Clone)") && !Marked("Btn_huda_kuro/TutorialPoint_in/TutorialNextPointIcon(Clone)")));
			game.Tap("btn_jihen");
			game.Tap("listitem_03_jihen");
			Play(11);

			// The shop: its unlock, then the shop step marks the launcher's shop button and keeps the incidents shut until home.
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"The shop is now open.\"")));
			game.Tap("btn_close");
			Assert.True(game.Run(() => Cleared(game, 13) == 1 && game.Show().Contains("Btn_02 [button]\n") && Marked("Btn_02/TutorialPoint_in/TutorialNextPointIcon(Clone)")));
			Assert.False(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Jihen));
			game.Tap("Btn_02");
			Assert.True(game.Run(() => Scene == "shop" && game.Show().Contains("Btn_back [button]")));
			Assert.Equal("tuto_mission4", GameStateManager.Mission.FileName);
			game.Tap("Btn_back");
			Assert.True(game.Run(() => Scene == "home" && Cleared(game, 14) == 1 && game.Show().Contains("btn_jihen [button]")));
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Jihen));
			Assert.All(new[] { 12, 13, 14 }, cn => Assert.Equal(1, Cleared(game, cn)));
			Assert.All(new[] { 8, 9, 10, 40, 11 }, cn => Assert.Equal(1, Clear(cn)));
			Assert.True(TutorialController.IsTutorial);
		}
	}

	// The incidents 12, 13, 14 and the black tag 41: from home after quest
	// 11, the incidents' button offers the tutorial's next incident each time (12, 13, 14: a stage's talk, then home, the
	// quest cleared); the last opens the tutorial's black tag (41), whose card the special missions' screen lists; the first
	// visit there plays its talk (tutorial/Regist 24); the card's quest runs the same way back home, where the tutorial
	// waits for quest 98 (not in the seed yet).
	[Fact]
	public void J40_TutorialLeadsThroughIncidents12To14AndTheBlackTag41()
	{
		using (Game game = TutorialAt(12, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14))
		{
			foreach (int cn in new[] { 12, 13, 14 })
			{
				Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("btn_jihen [button]")));
				game.Tap("btn_jihen");
				Assert.Contains("Lab_02_tittle \"Quest " + cn + "\"", game.Show());
				game.Tap("listitem_03_jihen");
				game.Tap("btn_yes");
				Assert.True(game.Run(() => Scene == "stage"));
				Assert.True(Talk(game, () => Scene == "home" && QuestCleared(game, cn) && game.Show().Contains("btn_jihen [button]")));
			}
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Quest 41 is now open.\"")));
			game.Tap("btn_close");
			game.Tap("btn_tokumu");
			Assert.True(Point(game, () => !game.Show().Contains("TalkWindow(Clone)") && Cleared(game, 24) == 1));
			game.Tap("Btn_huda_kuro");
			Assert.Contains("Lab_title \"Quest 41\"", game.Show());
			game.Tap("listitem_03_tokumu(Clone)", "Quest 41");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "stage"));
			Assert.True(Talk(game, () => Scene == "home" && QuestCleared(game, 41) && game.Show().Contains("btn_tokumu [button]")));
			Assert.True(TutorialController.IsTutorial);
		}
	}

	// The weapon steps and the tutorial's end: the main tutorial as the title starts it for a
	// player past every tutorial mission and step up to the shop (a tutorial player holds no weapon yet): the cleared
	// steps and missions are skipped while the home buttons open in their order; the weapons' unlock popup (step 15)
	// shows at home, its tap registers it; the workshop step (16) points at Btn_01, whose scene change it turns into its
	// own mission (tuto_mission3) to the workshop, where it opens the development tree, talks, points at its weapon
	// (510011), the develop button and the popup's yes; the weapon is developed (inventory/DevelopWeapon), the popup's
	// close leads to its talk and tips, then its mission (tuto_mission9) home; the step is registered and the tutorial
	// ends (tutorial/Regist 1) with every home button open.
	[Fact]
	public void J40_TutorialLeadsThroughTheWeaponUnlockAndTheWorkshopToItsEnd()
	{
		using (Game game = TutorialAt(0, Enumerable.Range(2, 13).ToArray()))
		{
			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("Lab_popup \"Weapons are now open.\"")));
			Assert.True(TutorialController.IsTutorial);
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Weapon));
			Assert.True(TutorialHomeUnlockManager.IsUnlock(TutorialHomeUnlockManager.HomeButton.Shop));
			Assert.False(TutorialDictionaryUnlockManager.IsUnlock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList));

			game.Tap("btn_close");
			Assert.True(game.Run(() => Cleared(game, 15) == 1 && game.Show().Contains("Btn_01 [button]\n")));
			game.Tap("Btn_01");
			Assert.True(game.Run(() => Scene == "weapon_test" && game.Show().Contains("Lab_talk_0 \"TUTORIAL13_02\"")));
			Assert.True(Point(game, () => game.Show().Contains("000000000007c83b0 [touch]\n                    label_01_lebel \"Lv1\"\n                    button [button]\n                    icon [button]\n                    TutorialArrow(Clone)")));
			game.Tap("000000000007c83b0");
			Assert.True(game.Run(() => game.Show().Contains("debtnvelop [button]\n            TutorialArrow(Clone)")));
			Assert.Contains("weponname_txt \"Pistol\"", game.Show());
			game.Tap("debtnvelop");
			Assert.True(game.Run(() => game.Show().Contains("PGM_yes [button]\n        TutorialArrow(Clone)")));
			Assert.Contains("PGM_no [button, disabled]", game.Show());
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Pistol was developed.\"")));
			Assert.Equal(1, (int)game.User["LIBRARY"]["WEAPON"].AsArray().Single(w => (int)w["CN"] == 510011)["DEVELOPED"]);
			game.Wait(1);
			game.Tap("btn_close");
			Assert.True(Point(game, () => game.Show().Contains("TutorialTipsImage(Clone)")));
			game.Tap("TutorialTipsImage(Clone)");
			game.Wait(1);
			game.Tap("TutorialTipsImage(Clone)");
			Assert.True(game.Run(() => Scene == "home" && !TutorialController.IsTutorial && TutorialController.IsClear(BRARIVEL.TutorialDefine.Main)));
			Assert.Equal(1, Cleared(game, 16));
			Assert.Equal(1, Cleared(game, 1));
			Assert.Equal(3, game.Server.Requests.Count(r => r == "tutorial/Regist"));
			Assert.All((TutorialHomeUnlockManager.HomeButton[])System.Enum.GetValues(typeof(TutorialHomeUnlockManager.HomeButton)), b => Assert.True(TutorialHomeUnlockManager.IsUnlock(b)));
			Assert.True(TutorialDictionaryUnlockManager.IsUnlock(TutorialDictionaryUnlockManager.DictionaryButton.WeaponList));
			Assert.True(game.Run(() => game.Show().Contains("btn_jihen [button]") && game.Show().Contains("Btn_03 [button]\n")));
		}
	}

	// Quest 98, the weapon battles: from home after the black tag 41, the tutorial marks the special missions'
	// button and their Old Town spot (t_spot_01) and locks the incidents; the spot's list holds quest 98, whose six
	// sections (a talk before each of three battles) lead through the deck's sortie into its three battles. In each the
	// tutorial summons its weapons at the first summon step (the Pistol 510011, four Rifles 550011 in a column, the Shotgun
	// 540011), talks, and points at the node where the player summons the deck's unit ((4, 2), (5, 4), (6, 2)); the
	// summon step ends as the summon does, the player's turn passes, the battle is held to its end and the tutorial talks
	// over the result. The quest ends home, where the weapons' unlock (the weapon steps' start) shows.
	[Fact]
	public void J40_Quest98FromTheOldTownSpotThroughItsThreeWeaponBattles()
	{
		using (Game game = TutorialAt(98, Enumerable.Range(2, 13).ToArray()))
		{
			Assert.True(game.Run(() => Scene == "home" && game.Show().Contains("btn_jihen [button, disabled]")));
			Assert.True(game.Run(() => Pointed("btn_tokumu")));
			game.Tap("btn_tokumu");
			Assert.True(game.Run(() => GameObject.Find("TutorialNextPointSpotIcon(Clone)")?.transform.parent.parent.name == "t_spot_01"));
			game.Tap("Btn_station01_h_t2", "Old Town");
			Assert.True(game.Run(() => game.Show().Contains("Lab_title \"Weapon Battles\"")));
			game.Tap("listitem_03_tokumu(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("PopupYNTokumu")));
			game.Tap("btn_yes");
			string[] nodes = { "Node_20", "Node_37", "Node_22" };
			int[] weapons = { 1, 4, 1 };
			string[] results = { "TUTORIAL15_05_00", "TUTORIAL37_03", "TUTORIAL38_02" };
			for (int b = 0; b < 3; b++)
			{
				Assert.True(Talk(game, () => Scene == "deckedit" && game.Show().Contains("Btn_sortile [button]")));
				game.Wait(1);
				game.Tap("Btn_sortile");
				game.Tap("btn_yes");
				Assert.True(game.Run(() => Scene == "battle_2D" && game.Show().Contains("Btn_popup_ok [button]")));
				Assert.Equal(2 * b + 2, (int)game.User["QUEST"]["SUSPEND"]["SECTION_NO"]);
				game.Wait(1);
				game.Tap("Btn_popup_ok");
				Assert.True(Talk(game, () => game.Show().Contains("operate_root\n          TutorialArrow(Clone)")));
				Assert.Equal(weapons[b], System.Text.RegularExpressions.Regex.Matches(game.Show(), "Battle_Weapons").Count);
				game.Drag(nodes[b], nodes[b]);
				game.Wait(1);
				game.Tap("btn_recall");
				// The player's turn: the second battle's tutorial talks as it begins.
				Assert.True(Talk(game, () => game.Show().Contains("Btn_ok [button]\n")));
				game.Wait(1);
				Assert.True(Talk(game, () => game.Show().Contains("Btn_ok [button]\n") && !game.Show().Contains("TalkWindow")));
				Assert.Contains("majin_player__eMajin_A", game.Show());
				game.Tap("Btn_ok");
				game.Tap("Btn_yes");
				Assert.True(game.Run(() => !game.Show().Contains("YesNoPopup")));
				Assert.True(Talk(game, () => game.Show().Contains("Lab_talk_0 \"" + results[b] + "\"")));
				Assert.True(Talk(game, () => game.Show().Contains("Btn_result [button]")));
				Assert.True(game.Run(() => Scene == "stage" || !Touch.Tap("Btn_result", 1) && false, 30));
			}
			Assert.True(Talk(game, () => Scene == "home" && game.Show().Contains("Lab_popup \"Weapons are now open.\"")));
			Assert.True(QuestCleared(game, 98));
			Assert.Equal(3, game.Server.Requests.Count(r => r == "quest/BattleFinish"));
		}
	}

	static bool QuestCleared(Game game, int cn) => game.User["QUEST"]["LIST"].AsArray().Any(q => (int)q["CN"] == cn && (int)q["CLEAR"] == 1);
}
