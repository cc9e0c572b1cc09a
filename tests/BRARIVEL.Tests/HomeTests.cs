/*
 * Tests of the home screen and the screens reached from it, driven end to end through Game. Each
 * test boots the client against the server object, edits the server's master or user JSON before
 * or after the login, then drives the client through its own coroutines, taps, typed text and
 * links. It checks the client's caches, the shown object tree and the server's records together.
 * Request counting works by offset: a test notes Server.Requests.Count before an action and counts
 * the API names logged after it. AtHome builds the shared start, a user past the tutorial standing
 * at home.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BradeRel.Unity;
using BRARIVEL;
using BRARIVEL.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

/// <summary>
/// xUnit runs the tests of one collection one after another. The engine and the program's statics
/// are shared, and each Game's Dispose resets them before the next test boots.
/// </summary>
[Collection("Engine")]
public class HomeTests
{
	/// <summary>
	/// A fixed noon at +09:00 for Server.Clock, so the login-bonus day boundary and the AP recovery
	/// times come out the same on every run.
	/// </summary>
	static readonly DateTimeOffset Noon = new DateTimeOffset(2016, 5, 10, 12, 0, 0, TimeSpan.FromHours(9));

	/// <summary>
	/// Counts the entries equal to api logged after index from. With from taken from Requests.Count
	/// just before an action, two matching later entries give 2.
	/// </summary>
	static int After(Game g, string api, int from) => g.Server.Requests.Skip(from).Count(r => r == api);
	/// <summary>
	/// Runs each request coroutine that home sends on entry, without loading the scene. Every one
	/// of them must yield true as its last value.
	/// </summary>
	static void Home(Game g) { foreach (IEnumerator c in Home_Scene.GetRequestList()) Assert.True((bool)g.Do(c)); }
	/// <summary>
	/// The SEQ of the last cached API answer. A rise shows that an answer arrived, whether it
	/// succeeded or not, which is how the serial and one-word tests wait on refusals.
	/// </summary>
	static long Seq => NetworkManager.ResponseCache.API.SEQ;
	// A link opened into the app, as the host's command gives it (the URLScheme pref, then the pause and the resume).
	static void Link(string url) => Assert.Null(Touch.Run("link " + url));

	// Home as the player meets it: a user past the tutorial starts the game (the fixture's start-up), the achievement list
	// of the next start arrives (a new account skips its first), and the code's own scene change goes home. A fresh
	// start has seen no medals yet. No news page is due (news is J5's), so nothing opens over home by itself.
	static Game AtHome(Action<Game> before = null)
	{
		// The Game is built before the try, so a failed setup step below disposes it and rethrows.
		// Dispose resets the statics so the next test still starts clean.
		Game game = new Game();
		try
		{
			// The new-user template gets tutorial entries CN 1 to 40, each cleared once, so the
			// account made at login is past the tutorial. Index k holds CN k+1, which the co-op
			// link test relies on.
			game.Server.State["newUser"]["TUTORIAL"] = new JsonArray(Enumerable.Range(1, 40).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR_COUNT"] = 1 }).ToArray());
			game.Server.State["notice"]["NEWS"] = new JsonArray();
			// Dispose does not reset this private static flag, so it is set here on every start
			// rather than left from an earlier test.
			typeof(Home_Screen).GetField("m_firstAchivementFlag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
			// A test's own changes run after these defaults, so they can override them, and before
			// the login, so the start-up already sees them.
			before?.Invoke(game);
			game.Login();
			// The achievement list of the next start, sent as its own batch after the login's list
			// batch.
			Assert.True(game.Send(new ReqAchieveList()));
			GoHome(game);
			return game;
		}
		catch { game.Dispose(); throw; }
	}

	static void GoHome(Game game)
	{
		// Kept so the wait below can tell a freshly loaded home from the one already showing when
		// GoHome runs while at home.
		Home_Screen old = Home_Screen.SharedInstance;
		Assert.True(Scenes.Change(ESceneID.eHOME));
		// Settled means the active scene is home and SceneChanger has finished. The instance must
		// also be new, which shows the scene really reloaded.
		Assert.True(game.Run(() => Settled("home") && Home_Screen.SharedInstance != null && Home_Screen.SharedInstance != old));
		// A short pause lets home's opening requests and popups begin before the caller inspects
		// the screen.
		game.Wait(0.5);
	}

	// The shown text below the first active object of that name.
	static string Shown(Game game, string name)
	{
		// Show prints one object per line, with each child indented deeper than its parent.
		string[] lines = game.Show().Split('\n');
		// A prefix match on the trimmed line, so the first object whose name starts with name is
		// taken.
		int i = Array.FindIndex(lines, l => l.TrimStart().StartsWith(name));
		if (i < 0) return null;
		// The depth is the count of leading whitespace characters on the found line.
		int depth = lines[i].Length - lines[i].TrimStart().Length;
		// Keeps the found line and every following line indented deeper, and stops at the first
		// sibling or ancestor. At depth 4, lines at 6, 6 and 4 give the first line plus the two at
		// 6.
		return string.Join("\n", lines.Skip(i).TakeWhile((l, k) => k == 0 || l.Length - l.TrimStart().Length > depth));
	}

	// Quests of each mission kind, in place of the seed's: incident 901, black tags 902 and 903 (open once 902 is cleared),
	// a free mission 904 at spot 1, red tags 905 (in an open event) and 906 (in none), and the seed's diary quest.
	static void Missions(GameServer s)
	{
		JsonArray list = new JsonArray();
		// Each row is CN, TYPE, UNLOCK_CN, LOCATION_CN. Quest 903 names 903 as its unlock row, and
		// 904 to 906 have nonzero locations.
		foreach (int[] q in new[] { new[] { 901, 101, 0, 0 }, new[] { 902, 201, 0, 0 }, new[] { 903, 201, 903, 0 }, new[] { 904, 301, 0, 1 }, new[] { 905, 401, 0, 2 }, new[] { 906, 402, 0, 2 } })
		{
			// Copies the seed's first row so every field the client reads stays filled, then
			// overrides only the listed ones.
			JsonNode r = s.Master["QUEST"]["LIST"][0].DeepClone();
			// STORY_NO runs 1 to 6 for CN 901 to 906. The NAME strings are what the tag-list test
			// looks for in Lab_title.
			r["CN"] = q[0]; r["TYPE"] = q[1]; r["UNLOCK_CN"] = q[2]; r["LOCATION_CN"] = q[3]; r["STORY_NO"] = q[0] - 900; r["NAME"] = "Quest " + q[0];
			list.Add(r);
		}
		// Copied from the seed list before the list is replaced wholesale, so the diary quest
		// stays present.
		list.Add(s.Master["QUEST"]["LIST"].AsArray().First(r => (int)r["CN"] == MissionInfo.EType.Diary).DeepClone());
		s.Master["QUEST"]["LIST"] = list;
		// Unlock row 903 opens once quest 902 is cleared. This is the row quest 903's UNLOCK_CN
		// points at.
		s.Master["UNLOCK"]["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":903,\"OP\":1,\"QUEST\":[{\"CN\":902,\"OP\":1}]}"));
		// The open window spans the test noon, so 905 sits in an open event while 906 is in none.
		s.State["event"]["DATA"]["EVENT"]["LIST"][0]["QUEST"].AsArray().Add(JsonNode.Parse("{\"NO\":1,\"CN\":905,\"OPEN_DATE\":\"2015/01/01 00:00:00\",\"CLOSE_DATE\":\"2099/12/31 23:59:59\",\"EPILOGUE\":0}"));
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(2, true)]
	public void J4_HomeCollectsTheLoginBonusAndNoticesOnlyOnceTheBonusTimeHasPassed(int days, bool due)
	{
		using (Game game = new Game())
		{
			DateTimeOffset now = Noon;
			// A closure over now, so moving now later in the test moves the server's clock too.
			game.Server.Clock = () => now;
			game.Login();
			now = now.AddDays(days);
			// The status answer carries the server's later time into the client before Home
			// decides whether the bonus is due.
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
			int n = game.Server.Requests.Count;
			Home(game);
			Assert.Equal(due ? 1 : 0, After(game, "loginbonus/Collect", n));
			Assert.Equal(due ? 1 : 0, After(game, "notice/List", n));
			// The login batch's loginbonus/Collect leaves COUNT at 1. A second collection two days
			// later raises it to 2, while a same-day Home leaves it unchanged.
			Assert.Equal(due ? 2 : 1, NetworkManager.ResponseCache.LOGINBONUS.STATUS.COUNT);
		}
	}

	[Fact]
	public void J4_ClearedQuestsMoveTheMissionListsOnAtTheNextHomeVisit()
	{
		using (Game game = new Game())
		{
			Missions(game.Server);
			game.Server.Clock = () => Noon;
			game.Login();
			// Clears are added on the server after the login, so the client learns of them only
			// from the quest/List that Home sends.
			foreach (int cn in new[] { 901, 902, 905 }) game.User["QUEST"]["LIST"].AsArray().Add(new JsonObject { ["CN"] = cn, ["CLEAR"] = 1, ["SECTION"] = new JsonArray(), ["ACHIEVE"] = new JsonArray() });
			Home(game);
			// Incident 901 is cleared and it is the only incident, so no incident mission is
			// built.
			Assert.Null(MissionInfo.CreateJihen());
			// Clearing 902 satisfies unlock row 903, so 903 is the black tag most recently opened,
			// and none stays locked.
			Assert.Equal(903, Kurohuda.GetRecentUnlockKurohuda().CN);
			Assert.Null(Kurohuda.GetNextLockedKurohuda());
			// Only 905 lists as a red tag, since 906 belongs to no event.
			Assert.Equal(new[] { 905 }, Akahuda.GetAllAkahuda().Select(m => m.CN));
			Assert.Empty(Akahuda.GetNewAkahuda());
		}
	}

	[Fact]
	public void J7_EachAchievementListIsMatchedToItsOwnMasterRows()
	{
		using (Game game = new Game())
		{
			JsonNode m = game.Server.Master["ACHIEVE"];
			// Each CN is added to a different table. Story and chapter both use CN 1, the same CN
			// as the list's first row.
			m["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":2,\"NAME\":\"Second Clear\",\"GOAL_COUNT\":3,\"PREC\":1}"));
			m["QUEST"]["STORY"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"NAME\":\"Story Medal\",\"PROG_MAX\":1}"));
			m["QUEST"]["CHAPTER"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"NAME\":\"Chapter Medal\",\"PROG_MAX\":1}"));
			game.Login();
			JsonNode a = game.User["ACHIEVE"];
			a["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":2,\"PROGRESS\":2,\"CLEAR_DATE\":\"\",\"REWARD_DATE\":\"\"}"));
			a["QUEST"]["STORY"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"PROGRESS\":1,\"CLEAR_DATE\":\"2016/05/01 00:00:00\",\"REWARD_DATE\":\"\"}"));
			a["QUEST"]["CHAPTER"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"PROGRESS\":1,\"CLEAR_DATE\":\"2016/05/01 00:00:00\",\"REWARD_DATE\":\"2016/05/01 00:00:00\"}"));
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqAchieveList>()));
			// Story Medal is cleared with no reward date and is listed. Chapter Medal's reward is
			// already dated and Second Clear's progress of 2 falls short of its goal of 3, so
			// neither is listed.
			Assert.Equal(new[] { "First Clear", "Story Medal" }, BRARIVELApp.UserData.AchieveCNs.Select(x => x.Name));
			AchieveData second = new AchieveData(2);
			Assert.False(second.IsComplete);
			// PREC 1 links CN 2 to the list's CN 1 row, found in the list table and not the story
			// or chapter table that also holds CN 1.
			Assert.Equal("First Clear", second.PreAchieveData.Name);
			Assert.True(second.PreAchieveData.IsComplete);
		}
	}

	[Fact]
	public void J7_TheMedalsSeenAreKeptAcrossARestart()
	{
		using (Game game = new Game())
		{
			game.Login();
			BRARIVELApp.LocalAchieveData.SetAchieveCNArray(new[] { 1, 100001 });
			// The reboot reuses the same Data folder, so the local medal data is read back from
			// disk.
			Program.Boot(game.Server.Url, game.Data, "title");
			Assert.Equal(new[] { 1, 100001 }, BRARIVELApp.LocalAchieveData.GetAchieveCNArray());
		}
	}

	// The item detail of a money item (Yen) names its category.
	[Fact]
	public void J7_TheDetailOfYenNamesItsCategory()
	{
		using (Game game = new Game())
		{
			game.Login();
			PopupItemDetail popup = PopupManager.Create<PopupItemDetail>("PopupItemDetail");
			popup.Init(30004);
			Assert.Equal("資財", popup.GetScript<UILabel>("Lab_category").text);
		}
	}

	static void Ap(Game game, int ap)
	{
		// RECV_LAST is the same wall time as Noon at +09:00, so recovery counts from the clock's
		// start.
		game.User["USER"]["STATUS"]["AP"]["NOW"] = ap;
		game.User["USER"]["STATUS"]["AP"]["RECV_LAST"] = "2016/05/10 12:00:00";
		// The user/Status answer brings the edited AP into the client.
		Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
	}

	[Theory]
	[InlineData(400, 9, "02:20")]
	[InlineData(3600, 20, "00:00")]
	public void J13_APRecoversFromTheServerTimeAndIsForetoldBetweenRequests(double seconds, int ap, string left)
	{
		using (Game game = new Game())
		{
			DateTimeOffset now = Noon;
			game.Server.Clock = () => now;
			game.Login();
			Ap(game, 5);
			now = now.AddMinutes(7);
			// Seven minutes on, the server's answer has AP 7 up from 5.
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
			Assert.Equal(7, BRARIVELApp.UserData.NowAP);
			// Moves only the client's forecast forward, with no request. In the 3600 case it stops
			// at the maximum of 20 with nothing left to wait.
			BRARIVELApp.UserData.UpdateRecoveryAP(seconds);
			Assert.Equal(ap, BRARIVELApp.UserData.CurrentAP);
			Assert.Equal(left, BRARIVELApp.UserData.APTimeText);
		}
	}

	[Fact]
	public void J36_ASerialCodeLinkIsSentOnceAndItsRewardGoesToThePresentBox()
	{
		using (Game game = AtHome())
		{
			// The client's cached present count, before the link.
			int presents = NetworkManager.ResponseCache.PRESENT.COUNT;
			Link("demonsgate://serialcampaign/?cid=welcome&scd=WELCOME2016");
			Assert.True(game.Run(() => NetworkManager.ResponseCache.PRESENT.COUNT == presents + 1));
			Assert.Equal(new[] { "welcome:WELCOME2016" }, game.User["SERIALS"].AsArray().Select(k => (string)k));
			// The pref is cleared once the link is taken, so a later start does not send it again.
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
			Link("demonsgate://serialcampaign/?cid=welcome&scd=WELCOME2016");
			// The repeated link adds no second entry for the code.
			Assert.Single(GameStateManager.ReceivedCampaignIds, p => p.Value == "WELCOME2016");
		}
	}

	// The phone stored the link before the program started: home, the first scene past the login, takes it.
	[Fact]
	public void J36_ALinkStoredBeforeTheStartIsTakenAtHome()
	{
		using (Game game = AtHome(g =>
		{
			// The link is stored in the pref and the program rebooted before the login, as when
			// the phone held it from before the start.
			PlayerPrefs.SetString("URLScheme", "demonsgate://serialcampaign/?cid=welcome&scd=WELCOME2016");
			PlayerPrefs.Save();
			Program.Boot(g.Server.Url, g.Data, "title");
		}))
		{
			Assert.Equal("The reward was sent to the present box.", game.TapServerPopup());
			Assert.Equal(new[] { "welcome:WELCOME2016" }, game.User["SERIALS"].AsArray().Select(k => (string)k));
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
		}
	}

	[Fact]
	public void J36_AnUnknownSerialCodeIsRefused()
	{
		using (Game game = AtHome())
		{
			int presents = game.User["PRESENT"].AsArray().Count;
			long seq = Seq;
			Link("demonsgate://serialcampaign/?cid=welcome&scd=NOPE");
			// Waits for any answer, since a refusal leaves no other mark in the client.
			Assert.True(game.Run(() => Seq > seq));
			Assert.Equal("SERIAL", NetworkManager.ResponseCache.API.ERROR_CODE);
			Assert.Equal(presents, game.User["PRESENT"].AsArray().Count);
			Assert.Empty(game.User["SERIALS"].AsArray());
		}
	}

	[Fact]
	public void J36_ACoopLinkIsDroppedWhileTheTutorialKeepsCoopShut()
	{
		using (Game game = AtHome())
		{
			// Removing index CoopCreate-1 drops the co-op tutorial's entry, and the tutorial list
			// request refreshes the client's view of it.
			game.User["TUTORIAL"].AsArray().RemoveAt((int)TutorialDefine.CoopCreate - 1);
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqTutorialList>()));
			int n = game.Server.Requests.Count;
			Link("demonsgate://coop/?room_id=42");
			// A one-second wait expected to time out: not a single request may follow the link.
			Assert.False(game.Run(() => game.Server.Requests.Count > n, 1));
			Assert.Equal(0, GameStateManager.CoopRoomIdFromURLScheme);
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
		}
	}

	[Theory]
	[InlineData("demonsgate://pvp/?room_id=44")]
	[InlineData("demonsgate://coop/?room=45")]
	[InlineData("demonsgate://coop/?room_id=99999999999")]
	[InlineData("demonsgate://serialcampaign/?x=1")]
	public void J36_LinksOfAnyOtherShapeAreDropped(string link)
	{
		using (Game game = AtHome())
		{
			int n = game.Server.Requests.Count;
			Link(link);
			Assert.False(game.Run(() => game.Server.Requests.Count > n, 1));
			Assert.Equal(0, GameStateManager.CoopRoomIdFromURLScheme);
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
		}
	}

	/// <summary>
	/// A missing subtree (null) counts 0, so callers can pass Shown's result straight in.
	/// </summary>
	static int Count(string text, string what) => text == null ? 0 : text.Split('\n').Count(l => l.TrimStart().StartsWith(what));

	[Fact]
	public void J4_HomeOpensWithItsMenusAndListsTheBlackAndRedTagsTapped()
	{
		using (Game game = AtHome(g => { Missions(g.Server); g.Server.Clock = () => Noon; }))
		{
			Assert.True(game.Run(() => game.Server.Requests.Contains("achieve/CollectReward")));
			// Home's opening requests in order, taken after the last achieve/List, which is the
			// one AtHome sends.
			Assert.Equal(new[] { "quest/List", "user/Status", "inventory/ListItem", "tactics/RecruitList", "achieve/CollectReward" }, game.Server.Requests.Skip(game.Server.Requests.LastIndexOf("achieve/List") + 1));
			string home = Shown(game, "Home_Screen(Clone)");
			foreach (string b in new[] { "Btn_huda_aka", "Btn_huda_kuro", "btn_jihen", "btn_tokumu", "btn_04_mail", "ConfigButton", "Btn_01", "Btn_07", "Btn_call" })
				Assert.Contains(b + " [button]", home);
			Assert.Contains("Lab_score \"1\"", Shown(game, "Btn_huda_kuro"));
			game.Tap("Btn_huda_kuro");
			string list = Shown(game, "Scroll View_03");
			Assert.Equal(2, Count(list, "listitem_03_tokumu(Clone)"));
			Assert.Contains("Lab_title \"Quest 902\"", list);
			Assert.Contains("Lab_title \"Quest 903\"", list);
			game.Tap("Btn_huda_aka");
			// Switching tabs refills the list over several frames, so the test waits for one item
			// rather than checking at once.
			Assert.True(game.Run(() => Count(Shown(game, "Scroll View_03"), "listitem_03_tokumu(Clone)") == 1));
			// Only 905 shows, as 906 is in no open event.
			Assert.Contains("Lab_title \"Quest 905\"", Shown(game, "Scroll View_03"));
		}
	}

	[Fact]
	public void J4_WithRedTagsTheEventExchangeButtonShowsAndOpensTheExchange()
	{
		using (Game game = AtHome(g => { Missions(g.Server); g.Server.Clock = () => Noon; }))
		{
			Assert.Contains("Btn_event_conversion [button]", Shown(game, "event_set"));
			game.Tap("Btn_event_conversion");
			// The tap changes scene, so the test waits on Settled.
			Assert.True(game.Run(() => Settled("majin_exchange")));
		}
	}

	[Fact]
	public void J6_TheBonusCalendarOpensAtHomeOnlyWhenTodaysBonusIsNewAndItsGiftGoesToThePresents()
	{
		// At 12:00:30 local, the server's midnight is 11 h 59 min 30 s away, and the label shows
		// it down to the minute.
		DateTimeOffset now = Noon.AddSeconds(30);
		using (Game game = AtHome(g => g.Server.Clock = () => now))
		{
			Assert.True(game.Run(() => Shown(game, "PopupLoginbonus(Clone)") != null));
			Assert.Contains("lab_time \"十一時間五十九分\"", Shown(game, "Loginbonus_View(Clone)"));	// to the server's midnight (+09:00)
			Assert.Equal(3, Count(Shown(game, "grid__listitem_login_get"), "listitem_login_get(Clone)"));
			Assert.Contains("PGM_item_number_new \"5 ", Shown(game, "PopupLoginbonus(Clone)"));
			game.Tap("btn_close_new");
			Assert.True(game.Run(() => Shown(game, "Loginbonus_Screen(Clone)") == null && Shown(game, "PopupLoginbonus(Clone)") == null));
			GoHome(game);
			// On a second visit the same day, no calendar may open within two seconds.
			Assert.False(game.Run(() => Shown(game, "Loginbonus_Screen(Clone)") != null, 2));
			now = now.AddDays(1);
			// The client learns of the server's new day from the answer; without it, the next home
			// visit would still see the old day.
			Assert.True(game.Send(new ReqUserStatus()));	// the client learns the server's new day from any answer
			GoHome(game);
			Assert.True(game.Run(() => Shown(game, "PopupLoginbonus(Clone)") != null));
			Assert.Equal(new[] { true, false, false }, UnityEngine.Object.FindObjectsOfType<listitem_login_get>().Where(t => t.transform.parent.name == "grid__listitem_login_get")
				.Select(t => t.GetScript<Transform>("sprite_already").gameObject.activeSelf));
			game.Tap("btn_close_new");
			Assert.True(game.Run(() => Shown(game, "Loginbonus_Screen(Clone)") == null));
			// One gift per day, two in all, with the title the server gives them.
			Assert.Equal(2, game.User["PRESENT"].AsArray().Count(p => (string)p["TITLE"] == "Login bonus"));
		}
	}

	[Theory]
	[InlineData(24, false)]
	[InlineData(25, true)]
	public void J6_TheCalendarDrawsNoMoreThanItsDaysAndStampsAMonthAlreadyDone(int taken, bool done)
	{
		using (Game game = AtHome(g =>
		{
			JsonArray days = g.Server.State["loginbonus"]["NORMAL"].AsArray();
			// Clones day 1 for NO up to 27, so the server defines 27 days.
			for (int no = days.Count + 1; no <= 27; no++) { JsonNode d = days[0].DeepClone(); d["NO"] = no; days.Add(d); }
			g.Server.State["newUser"]["LOGIN"]["COUNT"] = taken;
		}))
		{
			Assert.True(game.Run(() => Shown(game, "Loginbonus_View(Clone)") != null));
			Loginbonus_View view = UnityEngine.Object.FindObjectOfType<Loginbonus_View>();
			// Twenty-five items are drawn in both cases, although 27 days exist.
			Assert.Equal(25, view.GetScript<Transform>("grid__listitem_login_get").childCount);
			Assert.Equal(done, view.GetScript<Transform>("sprite_already").gameObject.activeSelf);
		}
	}

	// A quest's clear (quest/QuestFinish) moves on the medals that count clears; the one it completes shows its popup at the
	// next home visit.
	[Fact]
	public void J7_AMedalEarnedSinceTheLastHomeVisitShowsItsPopupAndItsRewardIsCollected()
	{
		using (Game game = AtHome(g =>
		{
			// A second achievement, CN 2, copied from the first.
			JsonNode second = g.Server.Master["ACHIEVE"]["LIST"][0].DeepClone();
			second["CN"] = 2; second["NAME"] = "Second Clear";
			g.Server.Master["ACHIEVE"]["LIST"].AsArray().Add(second);
		}))
		{
			// The first visit after a start collects what the start brought, with no popup.
			Assert.True(game.Run(() => (string)game.User["ACHIEVE"]["LIST"][0]["REWARD_DATE"] != ""));
			Assert.True(game.Run(() => Shown(game, "PopupLoginbonus(Clone)") != null));
			Assert.Null(Shown(game, "Popupkunsho(Clone)"));
			// The calendar is closed first, so the medal popup can be checked later without it in
			// the way.
			game.Tap("btn_close_new");
			Assert.True(game.Send(new ReqQuestQuestStart { QUEST_CN = 32 }));
			Assert.True(game.Send(new ReqQuestQuestFinish { QUEST_CN = 32 }));
			// The finish moved the server's count for achievement 3.
			Assert.Equal(1, (int)game.User["ACHIEVE"]["LIST"].AsArray().Single(a => (int)a["CN"] == 3)["PROGRESS"]);
			int free = BRARIVELApp.InventoryData.FreeSephirah;
			GoHome(game);
			Assert.True(game.Run(() => Shown(game, "Popupkunsho(Clone)") != null));
			Assert.Contains("label_01 \"Second Clear\"", Shown(game, "Popupkunsho(Clone)"));
			// Going home collects the medal's reward, five of the free currency, before the popup
			// is closed.
			Assert.Equal(free + 5, BRARIVELApp.InventoryData.FreeSephirah);
			Assert.NotEqual("", (string)game.User["ACHIEVE"]["LIST"].AsArray().Single(a => (int)a["CN"] == 2)["REWARD_DATE"]);
			game.Tap("btn_close");
			Assert.True(game.Run(() => Shown(game, "Popupkunsho(Clone)") == null));
			PlayerInfo(game);
			game.Tap("Btn_Medal");
			string medals = Shown(game, "Scroll View__PlayerInfo_Listitem_kunsho");
			// The player info's medal tab now lists three medals, one of them the new one.
			Assert.Equal(3, Count(medals, "PlayerInfo_Listitem_kunsho(Clone)"));
			Assert.Contains("label_01 \"Second Clear\"", medals);
		}
	}

	[Fact]
	public void J13_TheAPButtonOffersACoffeeThatRestoresTheAPToItsMaximum()
	{
		// AP starts at 5 in the new-user template, below the maximum, so the recovery button is
		// live.
		using (Game game = AtHome(g => { g.Server.Clock = () => Noon; g.Server.State["newUser"]["USER"]["STATUS"]["AP"]["NOW"] = 5; }))
		{
			Assert.Contains("Lab_act_point \"5\"", Shown(game, "AP_set"));
			game.Tap("Btn_AP_recovery");
			Assert.True(game.Run(() => Shown(game, "PopupYNAP(Clone)") != null));
			// The confirm text is the localized format filled with the name of junk 40014.
			Assert.Contains(string.Format(Localization.Get("HOME_AP_RUNOUT_BUTTON"), BRARIVELApp.InventoryData.GetJunkDataFromCN(40014).Name), Shown(game, "PopupYNAP(Clone)"));
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Shown(game, "AP_set").Contains("Lab_act_point \"20\"")));
			// One item is left in stock, and the button is disabled with AP now full.
			Assert.Contains("Lab_stock \"1\"", Shown(game, "AP_set"));
			Assert.Contains("Btn_AP_recovery [button, disabled]", Shown(game, "AP_set"));
			Assert.Equal(20, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Single(game.User["JUNK"].AsArray());
		}
	}

	[Fact]
	public void J13_ACoffeeTheServerNoLongerHoldsIsRefusedAndTheAPStays()
	{
		using (Game game = AtHome(g => { g.Server.Clock = () => Noon; g.Server.State["newUser"]["USER"]["STATUS"]["AP"]["NOW"] = 5; }))
		{
			game.Tap("Btn_AP_recovery");
			Assert.True(game.Run(() => Shown(game, "PopupYNAP(Clone)") != null));
			// Cleared only on the server after the popup opened, so the client still offers the
			// item.
			game.User["JUNK"].AsArray().Clear();
			int n = game.Server.Requests.Count;
			game.Tap("btn_yes");
			// Waits for the request and the answer's STATUS of -1 together.
			Assert.True(game.Run(() => After(game, "user/RecoveryAp", n) == 1 && NetworkManager.ResponseCache.API.STATUS == -1));
			Assert.Equal("ID", NetworkManager.ResponseCache.API.ERROR_CODE);
			Assert.Equal(5, BRARIVELApp.UserData.CurrentAP);
			Assert.Contains("Lab_act_point \"5\"", Shown(game, "AP_set"));
			Assert.Equal(5, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
		}
	}

	// Another player's room (the host's `other` command) that a co-op link names: the link goes home, Btn_call's invitation
	// lists the room, and a tap on it joins: the room's board with that player as its master and the player in the next slot.
	[Fact]
	public void J36_ACoopLinkGoesHomeWhereItsInvitationListsTheRoomAndJoinsIt()
	{
		using (Game game = AtHome())
		{
			using PhotonRemoteClient aoi = Touch.Other(900, "Aoi", "43");
			int n = game.Server.Requests.Count;
			Link("demonsgate://coop/?room_id=43");
			// The link leads to a fresh trip home, marked by a new tactics/RecruitList; the long
			// limit allows for the reload.
			Assert.True(game.Run(() => After(game, "tactics/RecruitList", n) == 1 && Settled("home") && Shown(game, "Home_Screen(Clone)") != null, 40));
			Assert.Equal(43, GameStateManager.CoopRoomIdFromURLScheme);
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
			game.Tap("Btn_call");
			Assert.True(game.Run(() => Shown(game, "ListItem_MultiplayCoopJoinRoom(Clone)") != null));
			Assert.Contains("Lab_txt \"" + Localization.Get("HOME_ROOM_TITLE_REQUEST") + "\"", Shown(game, "PopupCoopCall(Clone)"));
			Assert.Contains("Lab_score \"Aoi隊\"", Shown(game, "ListItem_MultiplayCoopJoinRoom(Clone)"));
			game.Tap("ListItem_MultiplayCoopJoinRoom(Clone)");
			Assert.True(game.Run(() => Settled("coop_lobby") && PhotonDataBase.GetInst()?.GetLocalPlayerNum() == PhotonDataBase.ePlayerNum.PLAYER1));
			// The room ID is shown padded to six digits, so 43 reads 000043.
			Assert.True(game.Run(() => game.Show().Contains("Lab_room_ID \"000043\"") && game.Show().Contains("Lab_team \"Aoi隊\"")));
			// Aoi is first and the local player next, with -1 in the two empty slots.
			Assert.Equal(new[] { aoi.player.ID, PhotonNetwork.player.ID, -1, -1 }, PhotonDataBase.GetPlayerIdArr());
			Assert.Null(Shown(game, "PopupCoopCall(Clone)"));
			// The stored room id is reset to 0 once the room is joined.
			Assert.Equal(0, GameStateManager.CoopRoomIdFromURLScheme);
		}
	}

	static void PlayerInfo(Game game)
	{
		game.Tap("ConfigButton");
		Assert.True(game.Run(() => Shown(game, "PlayerInfo_Screen(Clone)") != null));
	}

	[Fact]
	public void J37_ANewTitleIsTypedInThePlayerInfoAndShownAndKept()
	{
		using (Game game = AtHome())
		{
			PlayerInfo(game);
			game.Tap("btn_Change_name");
			// Text typed with no button press leaves the name unsent.
			game.Type("Lab_namein_set_in", "アオイ");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => (Shown(game, "Lab_tuusyou") ?? "").Contains("Lab_02 \"アオイ\"")));
			// The input popup closes only after the rename succeeds.
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<popup_input_set>() == null));
			Assert.Equal("アオイ", BRARIVELApp.UserData.Name);
			Assert.Equal("アオイ", (string)game.User["USER"]["NAME"]);
		}
	}

	[Theory]
	[InlineData("")]
	[InlineData("Aoi")]
	[InlineData("アオイ1")]
	public void J37_AnEmptyOrHalfWidthTitleIsRefusedBeforeSending(string name)
	{
		using (Game game = AtHome())
		{
			PlayerInfo(game);
			game.Tap("btn_Change_name");
			if (name != "") game.Type("Lab_namein_set_in", name);
			int n = game.Server.Requests.Count;
			game.Tap("btn_yes");
			// A one-second wait expected to time out, since the client refuses before sending
			// anything.
			Assert.False(game.Run(() => game.Server.Requests.Count > n, 1));
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<popup_input_set>());
			Assert.Contains("Lab_02 \"\"", Shown(game, "Lab_tuusyou"));
			// The name stays empty on the server too, as new accounts start with no name.
			Assert.Equal("", (string)game.User["USER"]["NAME"]);
		}
	}

	[Theory]
	[InlineData("Hello there", 1, "Hello there")]
	[InlineData("hi ngword", 1, "")]
	[InlineData("", 0, "")]
	public void J37_AOneWordIsSentUnlessEmptyAndTheServerRefusesAnNgWord(string word, int sent, string kept)
	{
		using (Game game = AtHome())
		{
			PlayerInfo(game);
			game.Tap("btn_Change_word");
			if (word != "") game.Type("Lab_hitokotoin_set", word);
			int n = game.Server.Requests.Count;
			long seq = Seq;
			game.Tap("btn_yes");
			// If the word was sent, the test waits for the answer; if not, a one-second wait must
			// time out. Both outcomes are checked in a single assertion.
			Assert.Equal(sent == 1, game.Run(() => Seq > seq, sent == 1 ? 20 : 1));
			Assert.Equal(sent, After(game, "user/OneWordUpdate", n));
			// An NG word is sent and refused, so the empty word the user started with is kept.
			Assert.Equal(kept, BRARIVELApp.UserData.OneWord);
			Assert.Equal(kept, (string)game.User["USER"]["STATUS"]["ONE_WORD"]);
			Assert.True(game.Run(() => Shown(game, "Lab_word").Contains("Lab_02 \"" + kept + "\"")));
		}
	}

	static void Setup(Game game, string button)
	{
		PlayerInfo(game);
		game.Tap("Btn_set_up");
		Assert.True(game.Run(() => Shown(game, "Setup_Screen(Clone)") != null));
		game.Tap(button);
	}

	[Fact]
	public void J38_OptionsSetInTheSetupAreKeptAcrossARestart()
	{
		using (Game game = AtHome())
		{
			Setup(game, "btn_option");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<Setup_Option>() != null));
			Setup_Option option = UnityEngine.Object.FindObjectOfType<Setup_Option>();
			Assert.False(option.GetScript<UIToggle>("production_set/btn_01").value);
			game.Tap("btn_01");
			// Eighteen chat comment choices are listed after the toggle.
			Assert.Equal(18, Count(Shown(game, "Setup_Option(Clone)"), "listitem_chat_choice_comment(Clone)"));
			game.Tap("listitem_chat_choice_comment(Clone)");
			game.Type("Lab_namein_set", "右へ");
			game.Tap("btn_yes");
			game.Tap("btn_back");
			Assert.True(game.Run(() => Shown(game, "Setup_Option(Clone)") == null));

			// Rebooting with the same Data folder and logging in again tests what was saved to
			// disk.
			Program.Boot(game.Server.Url, game.Data, "title");
			game.Login();
			GoHome(game);
			Setup(game, "btn_option");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<Setup_Option>() != null));
			option = UnityEngine.Object.FindObjectOfType<Setup_Option>();
			Assert.True(option.GetScript<UIToggle>("production_set/btn_01").value);
			Assert.False(option.GetScript<UIToggle>("production_set/btn_02").value);
			// The edited comment reads back from the sixth child of set_03's grid.
			Assert.Equal("右へ", option.GetScript<Transform>("set_03__listitem_chat_choice_comment/grid").GetChild(5).GetComponent<Multiplay_Chat_Symbol>().m_text.text);
			// set_02 still shows its default comment.
			Assert.Contains("\"助けて！\"", Shown(game, "set_02__listitem_chat_choice_comment"));
		}
	}

	[Fact]
	public void J38_ThePurchaseHistoryListsEachCommittedPurchase()
	{
		using (Game game = AtHome())
		{
			// Receipts the server counts as paid, so both commits succeed.
			game.Server.PaidReceipts.Add("receipt-1");
			game.Server.PaidReceipts.Add("receipt-2");
			Assert.True(game.Send(new ReqPurchaseCommit { PURCHASE_CN = 2, PURCHASE_RECEIPT = "receipt-1" }));
			Assert.True(game.Send(new ReqPurchaseCommit { PURCHASE_CN = 1, PURCHASE_RECEIPT = "receipt-2" }));
			Setup(game, "btn_purchase");
			Assert.True(game.Run(() => Shown(game, "Setup_Purchase(Clone)") != null));
			string list = Shown(game, "Setup_Purchase(Clone)");
			// One Lab_01 line per committed purchase, two in all.
			Assert.Equal(2, Count(list, "Lab_01 "));
			Assert.Contains(" 330 ", list);
			Assert.Contains(" 60 ", list);
			Assert.DoesNotContain("PGM_lab_NoHistory", list);
		}
	}
}
