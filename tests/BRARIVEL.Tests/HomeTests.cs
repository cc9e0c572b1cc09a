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

[Collection("Engine")]
public class HomeTests
{
	static readonly DateTimeOffset Noon = new DateTimeOffset(2016, 5, 10, 12, 0, 0, TimeSpan.FromHours(9));

	static int After(Game g, string api, int from) => g.Server.Requests.Skip(from).Count(r => r == api);
	static void Home(Game g) { foreach (IEnumerator c in Home_Scene.GetRequestList()) Assert.True((bool)g.Do(c)); }
	static IEnumerator Co(object o, string name, params object[] args) => (IEnumerator)Call(o, name, args);

	// Calls a screen's handler as a button would; an exception (a popup or view whose prefab is not written) is logged by the engine, not thrown.
	static void Tap(object o, string name, params object[] args)
	{
		try { Call(o, name, args); } catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
	}

	// The sound effect part of the _System sound manager (wired in its prefab), which every button handler plays.
	static long Seq => NetworkManager.ResponseCache.API.SEQ;
	static void Resume() => UnityEngine.Object.FindObjectOfType<URLSchemeListener>().gameObject.SendMessage("OnApplicationPause", false);

	// What the player typed into the input popup.
	static popup_input_set Typed(string text)
	{
		popup_input_set s = new GameObject("popup_input_set").AddComponent<popup_input_set>();
		Set(s, "m_input", text);
		return s;
	}

	static readonly string[] Tile = { "anime:UnityEngine.Animation", "sprite_already", "sprite_Rarity:UISprite", "PGM_lab_number:UILabel", "CommonIcon:CommonIcon",
		"CommonIcon/PGM_name:UILabel", "CommonIcon/PGM_cost:UILabel", "CommonIcon/PGM_level:UILabel", "CommonIcon/PGM_itemsell_number:UILabel", "CommonIcon/PGM_new", "CommonIcon/PGM_icon:UITexture",
		"CommonIcon/PGM_frame:UISprite", "CommonIcon/PGM_element:UISprite", "CommonIcon/PGM_demon_parts:UISprite", "CommonIcon/PGM_demon_type:UISprite", "CommonIcon/PGM_weapon_rank:UISprite", "CommonIcon/PGM_custody:UISprite" };

	// The login bonus calendar with its day tile (the Loginbonus_Screen prefab's parts).
	static Loginbonus_View Calendar()
	{
		listitem_login_get tile = Ui<listitem_login_get>(Tile);
		tile.GetScript<Transform>("sprite_already").gameObject.SetActive(false);
		tile.gameObject.SetActive(false);
		Loginbonus_View view = Ui<Loginbonus_View>(new[] { "sprite_already", "PGM_label_Time/lab_time:UILabel", "PGM_label_Month/lab_month:UILabel", "grid__listitem_login_get", "Loginbonus_View(Clone)/anime:UnityEngine.Animation" }
			.Concat(Tile.Select(t => "login_get_perfect /" + t)).Concat(Tile.Select(t => "login_get_later/" + t)).ToArray());
		view.GetScript<Transform>("sprite_already").gameObject.SetActive(false);
		view.Objects = new UnityEngine.Object[] { tile.gameObject };
		return view;
	}

	static void Days(Game game, ref DateTimeOffset now, int days)
	{
		for (int i = 0; i < days; i++)
		{
			now = now.AddDays(1);
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqLoginbonusCollect>()));
		}
	}

	// Quests of each mission kind, in place of the seed's: incident 901, black tags 902 and 903 (open once 902 is cleared),
	// a free mission 904 at spot 1, red tags 905 (in an open event) and 906 (in none), and the seed's diary quest.
	static void Missions(GameServer s)
	{
		JsonArray list = new JsonArray();
		foreach (int[] q in new[] { new[] { 901, 101, 0, 0 }, new[] { 902, 201, 0, 0 }, new[] { 903, 201, 903, 0 }, new[] { 904, 301, 0, 1 }, new[] { 905, 401, 0, 2 }, new[] { 906, 402, 0, 2 } })
		{
			JsonNode r = s.Master["QUEST"]["LIST"][0].DeepClone();
			r["CN"] = q[0]; r["TYPE"] = q[1]; r["UNLOCK_CN"] = q[2]; r["LOCATION_CN"] = q[3]; r["STORY_NO"] = q[0] - 900;
			list.Add(r);
		}
		list.Add(s.Master["QUEST"]["LIST"].AsArray().First(r => (int)r["CN"] == MissionInfo.EType.Diary).DeepClone());
		s.Master["QUEST"]["LIST"] = list;
		s.Master["UNLOCK"]["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":903,\"OP\":1,\"QUEST\":[{\"CN\":902,\"OP\":1}]}"));
		s.State["event"]["DATA"]["EVENT"]["LIST"][0]["QUEST"].AsArray().Add(JsonNode.Parse("{\"NO\":1,\"CN\":905,\"OPEN_DATE\":\"2015/01/01 00:00:00\",\"CLOSE_DATE\":\"2099/12/31 23:59:59\",\"EPILOGUE\":0}"));
	}

	[Fact]
	public void J4_GoingHomeSendsTheHomeRequestsAndTheMissionListsFollowThem()
	{
		using (Game game = new Game())
		{
			Missions(game.Server);
			game.Server.Clock = () => Noon;
			game.Login();
			int n = game.Server.Requests.Count;
			Assert.True(Scenes.Change(ESceneID.eHOME));
			Assert.True(game.Run(() => SceneManager.GetActiveScene().name == "home"));
			Assert.Equal(new[] { "quest/List", "user/Status", "inventory/ListItem", "tactics/RecruitList" }, game.Server.Requests.Skip(n));
			Assert.Equal(new[] { 905 }, Akahuda.GetAllAkahuda().Select(m => m.CN));
			Assert.Equal(new[] { 906 }, Akahuda.GetEndAkahuda().Select(m => m.CN));
			Assert.True(Akahuda.HasAkahuda());
			Assert.Equal(902, Kurohuda.GetRecentUnlockKurohuda().CN);
			Assert.Equal(903, Kurohuda.GetNextLockedKurohuda().CN);
			Assert.Equal(901, MissionInfo.CreateJihen().CN);
			Assert.Equal(1, MissionInfo.GetQuestCount(1));
		}
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(2, true)]
	public void J4_HomeCollectsTheLoginBonusAndNoticesOnlyOnceTheBonusTimeHasPassed(int days, bool due)
	{
		using (Game game = new Game())
		{
			DateTimeOffset now = Noon;
			game.Server.Clock = () => now;
			game.Login();
			now = now.AddDays(days);
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
			int n = game.Server.Requests.Count;
			Home(game);
			Assert.Equal(due ? 1 : 0, After(game, "loginbonus/Collect", n));
			Assert.Equal(due ? 1 : 0, After(game, "notice/List", n));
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
			foreach (int cn in new[] { 901, 902, 905 }) game.User["QUEST"]["LIST"].AsArray().Add(new JsonObject { ["CN"] = cn, ["CLEAR"] = 1, ["SECTION"] = new JsonArray(), ["ACHIEVE"] = new JsonArray() });
			Home(game);
			Assert.Null(MissionInfo.CreateJihen());
			Assert.Equal(903, Kurohuda.GetRecentUnlockKurohuda().CN);
			Assert.Null(Kurohuda.GetNextLockedKurohuda());
			Assert.Equal(new[] { 905 }, Akahuda.GetAllAkahuda().Select(m => m.CN));
			Assert.Empty(Akahuda.GetNewAkahuda());
		}
	}

	[Fact]
	public void J5_BannersRouteByTypeToAPageWithTheUsersCodesOrToAScene()
	{
		using (Game game = new Game())
		{
			game.Server.State["notice"]["BUNNER"] = JsonNode.Parse("[{\"TYPE\":1,\"ASSET_URL\":\"banner_01.png\",\"URL\":\"brow:{base}/web/event?id=3\"},{\"TYPE\":0,\"ASSET_URL\":\"banner_01.png\",\"URL\":\"mail\"}]");
			game.Login();
			game.User["USER"]["NAME"] = "Aoi";
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
			ScrollBanner banner = new GameObject("ScrollBanner").AddComponent<ScrollBanner>();
			Tap(banner, "DidTapBanner");
			Assert.Equal(new[] { game.Server.BaseUrl + "/web/event?id=3&cd=" + BRARIVELApp.UserData.InviteCode + "&hn=Aoi" }, Engine.OpenedURLs);
			Set(banner, "m_currentBanner", 1);
			int n = game.Server.Requests.Count;
			Tap(banner, "DidTapBanner");
			Assert.True(game.Run(() => SceneManager.GetActiveScene().name == "mail"));
			Assert.Equal(new[] { "present/List", "letter/List" }, game.Server.Requests.Skip(n));
		}
	}

	[Fact]
	public void J5_AGachaBannerWaitsForTheGachaUnlock()
	{
		using (Game game = new Game())
		{
			game.Server.State["notice"]["BUNNER"] = JsonNode.Parse("[{\"TYPE\":0,\"ASSET_URL\":\"banner_01.png\",\"URL\":\"gacha\"}]");
			game.Login();
			ScrollBanner banner = new GameObject("ScrollBanner").AddComponent<ScrollBanner>();
			TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, true);
			try { Tap(banner, "DidTapBanner"); }
			finally { TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false); }
			Assert.False(game.Run(() => game.Server.Requests.Contains("gacha/Status"), 1));
			Tap(banner, "DidTapBanner");
			Assert.True(game.Run(() => SceneManager.GetActiveScene().name == "gacha"));
			Assert.Contains("gacha/Status", game.Server.Requests);
		}
	}

	[Fact]
	public void J5_TheNewsPageOpensInTheWebViewAndClosesWhenThePageAsks()
	{
		using (Game game = new Game())
		{
			game.Login();
			string url = NetworkManager.ResponseCache.URL.GetURL("WEB_NEWS");
			Assert.Equal(game.Server.BaseUrl + "/web/web_news", url);
			Assert.Equal("", NetworkManager.ResponseCache.URL.GetURL("WEB_NONE"));
			bool ended = false;
			WebView view = Ui<WebView>("ButtonClose:UIButton");
			view.Init(url, () => ended = true);
			Assert.True(game.Run(() => view.GetComponent<WebViewObject>() != null));
			Assert.Equal(url, view.GetComponent<WebViewObject>().Url);
			Assert.True(view.GetComponent<WebViewObject>().Visible);
			view.CallbackEvent("WebViewClose");
			Assert.True(ended);
			Assert.True(game.Run(() => view == null));
		}
	}

	[Fact]
	public void J6_EachDaysBonusGoesToThePresentsAndTheCalendarMarksTheDaysTaken()
	{
		using (Game game = new Game())
		{
			DateTimeOffset now = Noon;
			game.Server.Clock = () => now;
			game.Login();
			Days(game, ref now, 2);
			Assert.Equal(3, game.User["PRESENT"].AsArray().Count(p => (string)p["TITLE"] == "Login bonus"));
			Assert.Equal(3, BRARIVELApp.UserData.Loginbonus.Count);
			Loginbonus_View view = Calendar();
			view.Init(() => { });
			Transform grid = view.GetScript<Transform>("grid__listitem_login_get");
			Assert.Equal(new[] { true, true, false }, grid.Cast<Transform>().Select(t => t.GetComponent<UIBase>().GetScript<Transform>("sprite_already").gameObject.activeSelf));
			Assert.Equal(Localization.Get("HOME_MONTH_05"), view.GetScript<UILabel>("PGM_label_Month/lab_month").text);
			Assert.NotEqual("０時間０分", view.GetScript<UILabel>("PGM_label_Time/lab_time").text);
		}
	}

	[Theory]
	[InlineData(25, 3, false)]
	[InlineData(2, 2, true)]
	public void J6_TheCalendarDrawsNoMoreThanItsDaysAndStampsAMonthAlreadyDone(int bonusDays, int tiles, bool done)
	{
		using (Game game = new Game())
		{
			DateTimeOffset now = Noon;
			game.Server.Clock = () => now;
			game.Login();
			Days(game, ref now, 2);
			Loginbonus_View view = Calendar();
			view.BONUS_COUNT = bonusDays;
			view.Init(() => { });
			Assert.Equal(tiles, view.GetScript<Transform>("grid__listitem_login_get").childCount);
			Assert.Equal(done, view.GetScript<Transform>("sprite_already").gameObject.activeSelf);
		}
	}

	[Theory]
	[InlineData(0, false)]
	[InlineData(1, true)]
	public void J6_HomeShowsTheBonusScreenOnlyWhenTodaysBonusWasCollected(int days, bool shown)
	{
		using (Game game = new Game())
		{
			DateTimeOffset now = Noon;
			game.Server.Clock = () => now;
			game.Login();
			now = now.AddDays(days);
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqLoginbonusCollect>()));
			Assert.Equal(shown ? 1 : 0, NetworkManager.ResponseCache.LOGINBONUS.STATUS.COLLECT);
			Home_Screen home = new GameObject("Home_Screen").AddComponent<Home_Screen>();
			Tap(home, "DisplayLoginbonus");
			Assert.Equal(shown, NetworkManager.ResponseCache.LOGINBONUS != null);
			Assert.Equal(shown ? 2 : 1, game.User["PRESENT"].AsArray().Count);
		}
	}

	[Fact]
	public void J7_ClearedAchievementsAreCollectedOnTheWayHome()
	{
		using (Game game = new Game())
		{
			game.Login();
			// A new account's first list is skipped (UserData.SkipAchieveData); the list of the next start counts.
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqAchieveList>()));
			Assert.Equal(new[] { "First Clear" }, BRARIVELApp.UserData.AchieveCNs.Select(a => a.Name));
			int free = BRARIVELApp.InventoryData.FreeSephirah;
			Home_Screen home = new GameObject("Home_Screen").AddComponent<Home_Screen>();
			home.StartCoroutine(Co(home, "DisplayMedal"));
			Assert.True(game.Run(() => BRARIVELApp.InventoryData.FreeSephirah == free + 5));
			Assert.Empty(BRARIVELApp.UserData.AchieveCNs);
			Assert.NotEqual("", (string)game.User["ACHIEVE"]["LIST"][0]["REWARD_DATE"]);
		}
	}

	[Fact]
	public void J7_EachAchievementListIsMatchedToItsOwnMasterRows()
	{
		using (Game game = new Game())
		{
			JsonNode m = game.Server.Master["ACHIEVE"];
			m["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":2,\"NAME\":\"Second Clear\",\"GOAL_COUNT\":3,\"PREC\":1}"));
			m["QUEST"]["STORY"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"NAME\":\"Story Medal\",\"PROG_MAX\":1}"));
			m["QUEST"]["CHAPTER"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"NAME\":\"Chapter Medal\",\"PROG_MAX\":1}"));
			game.Login();
			JsonNode a = game.User["ACHIEVE"];
			a["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":2,\"PROGRESS\":2,\"CLEAR_DATE\":\"\",\"REWARD_DATE\":\"\"}"));
			a["QUEST"]["STORY"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"PROGRESS\":1,\"CLEAR_DATE\":\"2016/05/01 00:00:00\",\"REWARD_DATE\":\"\"}"));
			a["QUEST"]["CHAPTER"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"PROGRESS\":1,\"CLEAR_DATE\":\"2016/05/01 00:00:00\",\"REWARD_DATE\":\"2016/05/01 00:00:00\"}"));
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqAchieveList>()));
			Assert.Equal(new[] { "First Clear", "Story Medal" }, BRARIVELApp.UserData.AchieveCNs.Select(x => x.Name));
			AchieveData second = new AchieveData(2);
			Assert.False(second.IsComplete);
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
			Program.Boot(game.Server.Url, game.Data, "title");
			Assert.Equal(new[] { 1, 100001 }, BRARIVELApp.LocalAchieveData.GetAchieveCNArray());
		}
	}

	static void Ap(Game game, int ap)
	{
		game.User["USER"]["STATUS"]["AP"]["NOW"] = ap;
		game.User["USER"]["STATUS"]["AP"]["RECV_LAST"] = "2016/05/10 12:00:00";
		Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
	}

	[Fact]
	public void J13_ACoffeeRestoresTheAPToItsMaximum()
	{
		using (Game game = new Game())
		{
			game.Server.Clock = () => Noon;
			game.Login();
			Ap(game, 5);
			Assert.Equal(5, BRARIVELApp.UserData.CurrentAP);
			Assert.True(APManager.CheckNeeds(APManager.COFFEE));
			APManager ap = new GameObject("APManager").AddComponent<APManager>();
			ap.enabled = false;
			ap.StartCoroutine(Co(ap, "RecoveryAP", new[] { BRARIVELApp.InventoryData.GetJunkDataFromCN(40014).ID }, null, null));
			Assert.True(game.Run(() => BRARIVELApp.UserData.CurrentAP == 20));
			Assert.Equal(20, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Single(game.User["JUNK"].AsArray());
			Assert.Equal(1, BRARIVELApp.InventoryData.GetJunkDataCountFromCN(40014));
		}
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
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqUserStatus>()));
			Assert.Equal(7, BRARIVELApp.UserData.NowAP);
			BRARIVELApp.UserData.UpdateRecoveryAP(seconds);
			Assert.Equal(ap, BRARIVELApp.UserData.CurrentAP);
			Assert.Equal(left, BRARIVELApp.UserData.APTimeText);
		}
	}

	[Fact]
	public void J13_ACoffeeTheServerNoLongerHoldsIsRefusedAndTheAPStays()
	{
		using (Game game = new Game())
		{
			game.Server.Clock = () => Noon;
			game.Login();
			Ap(game, 5);
			long coffee = BRARIVELApp.InventoryData.GetJunkDataFromCN(40014).ID;
			game.User["JUNK"].AsArray().Remove(game.User["JUNK"].AsArray().First(j => (int)j["ID"] == coffee));
			long seq = Seq;
			APManager ap = new GameObject("APManager").AddComponent<APManager>();
			ap.enabled = false;
			ap.StartCoroutine(Co(ap, "RecoveryAP", new[] { coffee }, null, null));
			Assert.True(game.Run(() => Seq > seq));
			Assert.Equal(-1, NetworkManager.ResponseCache.API.STATUS);
			Assert.Equal(5, BRARIVELApp.UserData.CurrentAP);
			Assert.Equal(5, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
		}
	}

	[Fact]
	public void J36_ASerialCodeLinkIsSentOnceAndItsRewardGoesToThePresentBox()
	{
		using (Game game = new Game())
		{
			game.Login();
			int presents = NetworkManager.ResponseCache.PRESENT.COUNT;
			PlayerPrefs.SetString("URLScheme", "demonsgate://serialcampaign/?cid=welcome&scd=WELCOME2016");
			Resume();
			Assert.True(game.Run(() => NetworkManager.ResponseCache.PRESENT.COUNT == presents + 1));
			Assert.Equal(new[] { "welcome:WELCOME2016" }, game.User["SERIALS"].AsArray().Select(k => (string)k));
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
			PlayerPrefs.SetString("URLScheme", "demonsgate://serialcampaign/?cid=welcome&scd=WELCOME2016");
			Resume();
			Assert.Single(GameStateManager.ReceivedCampaignIds, p => p.Value == "WELCOME2016");
		}
	}

	[Fact]
	public void J36_AnUnknownSerialCodeIsRefused()
	{
		using (Game game = new Game())
		{
			game.Login();
			int presents = game.User["PRESENT"].AsArray().Count;
			long seq = Seq;
			PlayerPrefs.SetString("URLScheme", "demonsgate://serialcampaign/?cid=welcome&scd=NOPE");
			Resume();
			Assert.True(game.Run(() => Seq > seq));
			Assert.Equal("SERIAL", NetworkManager.ResponseCache.API.ERROR_CODE);
			Assert.Equal(presents, game.User["PRESENT"].AsArray().Count);
			Assert.Empty(game.User["SERIALS"].AsArray());
		}
	}

	[Theory]
	[InlineData(false, 42)]
	[InlineData(true, 43)]
	public void J36_ACoopLinkTakesTheRoomAndGoesHomeOnceCoopIsOpen(bool coop, int room)
	{
		using (Game game = new Game())
		{
			game.Login();
			if (coop)
			{
				game.User["TUTORIAL"].AsArray().Add(new JsonObject { ["CN"] = (int)TutorialDefine.CoopCreate, ["CLEAR_COUNT"] = 1 });
				Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqTutorialList>()));
			}
			int n = game.Server.Requests.Count;
			PlayerPrefs.SetString("URLScheme", "demonsgate://coop/?room_id=" + room);
			Resume();
			Assert.Equal(coop, game.Run(() => SceneManager.GetActiveScene().name == "home", coop ? 20 : 1));
			Assert.Equal(coop ? room : 0, GameStateManager.CoopRoomIdFromURLScheme);
			Assert.Equal(coop ? 1 : 0, After(game, "tactics/RecruitList", n));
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
		using (Game game = new Game())
		{
			game.Login();
			game.User["TUTORIAL"].AsArray().Add(new JsonObject { ["CN"] = (int)TutorialDefine.CoopCreate, ["CLEAR_COUNT"] = 1 });
			Assert.True((bool)game.Do(APIHelper.ReqCommon<ReqTutorialList>()));
			int n = game.Server.Requests.Count;
			PlayerPrefs.SetString("URLScheme", link);
			Resume();
			Assert.False(game.Run(() => game.Server.Requests.Count > n, 1));
			Assert.Equal(0, GameStateManager.CoopRoomIdFromURLScheme);
			Assert.False(PlayerPrefs.HasKey("URLScheme"));
		}
	}

	[Fact]
	public void J37_ANewNameIsSentAndShown()
	{
		using (Game game = new Game())
		{
			game.Login();
			PlayerInfo_View_Page01 page = Ui<PlayerInfo_View_Page01>("Lab_tuusyou/Lab_02:UILabel");
			Tap(page, "DidTapChangeNameYes", Typed("アオイ"));
			Assert.True(game.Run(() => page.GetScript<UILabel>("Lab_tuusyou/Lab_02").text == "アオイ"));
			Assert.Equal("アオイ", BRARIVELApp.UserData.Name);
			Assert.Equal("アオイ", (string)game.User["USER"]["NAME"]);
		}
	}

	[Theory]
	[InlineData("")]
	[InlineData("Aoi")]
	[InlineData("アオイ1")]
	public void J37_AnEmptyOrHalfWidthNameIsRefusedBeforeSending(string name)
	{
		using (Game game = new Game())
		{
			game.Login();
			int n = game.Server.Requests.Count;
			Tap(new GameObject("PlayerInfo_View_Page01").AddComponent<PlayerInfo_View_Page01>(), "DidTapChangeNameYes", Typed(name));
			Assert.False(game.Run(() => game.Server.Requests.Count > n, 1));
			Assert.Equal("", BRARIVELApp.UserData.Name);
		}
	}

	[Theory]
	[InlineData("Hello there", 1, "Hello there")]
	[InlineData("hi ngword", 1, "")]
	[InlineData("", 0, "")]
	public void J37_AOneWordIsSentUnlessEmptyAndTheServerRefusesAnNgWord(string word, int sent, string kept)
	{
		using (Game game = new Game())
		{
			game.Login();
			int n = game.Server.Requests.Count;
			long seq = Seq;
			PlayerInfo_View_Page01 page = Ui<PlayerInfo_View_Page01>("Lab_word/Lab_02:UILabel");
			Tap(page, "DidTapChangeWordYes", Typed(word));
			Assert.Equal(sent == 1, game.Run(() => Seq > seq, sent == 1 ? 20 : 1));
			Assert.Equal(sent, After(game, "user/OneWordUpdate", n));
			Assert.Equal(kept, BRARIVELApp.UserData.OneWord);
			Assert.Equal(kept, (string)game.User["USER"]["STATUS"]["ONE_WORD"]);
			Assert.True(game.Run(() => page.GetScript<UILabel>("Lab_word/Lab_02").text == kept, 1));
		}
	}

	[Fact]
	public void J38_OptionsAreKeptAcrossARestart()
	{
		using (Game game = new Game())
		{
			game.Login();
			OptionSaveData set = new OptionSaveData(CSSystem.PermanentDirectoryPath + Setup_Option.OPTION_FILE);
			set.SetBattleAnimeFlag(true);
			set.SetBGMVolume(0f);
			set.SetSEVolume(0.5f);
			set.SetMessage(1, 2, "右へ");
			Program.Boot(game.Server.Url, game.Data, "title");
			OptionSaveData got = new OptionSaveData(CSSystem.PermanentDirectoryPath + Setup_Option.OPTION_FILE);
			Assert.True(got.BattleAnimeFlag);
			Assert.Equal(new[] { -0.1f, 0.5f, 1f }, new[] { got.BGMVolume, got.SEVolume, got.VOVolume });
			Assert.Equal("右へ", got.GetMessgae(1, 2));
			Assert.Equal("助けて！", got.GetMessgae(1, 5));
		}
	}

	[Fact]
	public void J38_ThePurchaseHistoryListsTheCommittedPurchases()
	{
		using (Game game = new Game())
		{
			game.Login();
			game.Server.PaidReceipts.Add("receipt-1");
			Assert.True((bool)game.Do(APIHelper.ReqCommon(new ReqBase[] { new ReqPurchaseCommit { PURCHASE_CN = 2, PURCHASE_RECEIPT = "receipt-1" } })));
			Setup_Screen setup = new GameObject("Setup_Screen").AddComponent<Setup_Screen>();
			setup.StartCoroutine(Co(setup, "Purchase"));
			Assert.True(game.Run(() => NetworkManager.ResponseCache.PURCHASE?.HISTORY?.Length == 1));
			BRARIVEL.Net.Classes.CollectCount item = NetworkManager.ResponseCache.PURCHASE.HISTORY[0].CONTAINER.ITEM[0];
			Assert.Equal(new[] { 30001, 330 }, new[] { item.CN, item.COUNT });
		}
	}
}
