using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using BRARIVEL;
using BRARIVEL.Net;
using UnityEngine;
using Xunit;
using static Game;

[Collection("Engine")]
public class SocialTests
{
	static int MyId => BRARIVELNetwork.UserAccount.UserID;
	static JsonObject User(Game g, int id) => g.Server.Users[id.ToString()].AsObject();
	static JsonObject Json(string s) => JsonNode.Parse(s.Replace('\'', '"')).AsObject();
	static JsonObject Letter(int id) => Json("{'ID':" + id + ",'TITLE':'Hi','MESSAGE':'Hello','OPENED':0,'SEND':{'DATE':'2016/01/01 00:00:00','USER_ID':900,'USER_NAME':'Aoi'}}");
	static JsonObject Present(int id, string kind, int cn, int count)
	{
		JsonObject p = Json("{'ID':" + id + ",'ICON':0,'TITLE':'Gift','MESSAGE':'Gift','PRESENT_DATE':'2016/01/01 00:00:00','CONTAINER':{'ITEM':[],'MATERIAL':[],'DEMON':[],'DEMON_PARTS':[],'WEAPON':[],'JUNK':[]}}");
		p["CONTAINER"][kind].AsArray().Add(Json("{'CN':" + cn + ",'COUNT':" + count + "}"));
		return p;
	}
	static int[] Ids(JsonNode list) => list.AsArray().Select(p => (int)p["ID"]).ToArray();

	// Sends the request as the screens do; the server refuses it with this code and its popup opens; a tap on its button
	// closes it and the request ends unsent.
	static void Refused(Game g, string code, ReqBase r)
	{
		IEnumerator send = APIHelper.ReqCommon(new[] { r });
		Func<bool> done = g.Start(send);
		Refuses(g, code);
		Assert.True(g.Run(done));
		Assert.False((bool)send.Current);
	}

	static void Refuses(Game g, string code)
	{
		Assert.True(g.Run(() => UnityEngine.Object.FindObjectOfType<ServerResponsePopup>() != null));
		Assert.Equal(code, NetworkManager.RecentResponseCache.API.ERROR_CODE);
		g.Tap("Btn_00");
	}

	// Home's mail button (btn_04_mail) changes to the mail scene, whose requests SceneChanger sends first.
	static void OpenMail(Game game)
	{
		Assert.True(Scenes.Change(ESceneID.eMAIL));
		Assert.True(game.Run(() => Settled("mail")));
	}

	[Fact]
	public void J32_ALetterIsReadAndPresentsAreReceivedOneAndAll()
	{
		using (Game game = new Game())
		{
			game.Login();
			JsonObject me = game.User;
			me["LETTER"].AsArray().Add(Letter(90001));
			me["PRESENT"].AsArray().Add(Present(90003, "DEMON", 1002, 1));
			me["PRESENT"].AsArray().Add(Present(90004, "ITEM", 30004, 100));
			int yen = BRARIVELApp.InventoryData.Yen, presents = me["PRESENT"].AsArray().Count;
			OpenMail(game);

			game.Tap("Btn_tab_mail");
			Assert.Contains("Lab_mail_title \"Hi\"", game.Show());
			game.Tap("ListItem_MailMail(Clone)");
			Assert.True(game.Run(() => (int)me["LETTER"][0]["OPENED"] == 1));
			Assert.Contains("Lab_mail_txt \"Hello\"", game.Show());
			game.Tap("Btn_Close");

			game.Tap("Btn_tab_present");
			Assert.Contains("lab_count \"" + presents + "/100\"", game.Show());
			game.Tap("ListItem_MailPresent(Clone)");
			Assert.True(game.Run(() => game.Show().Contains("Lab_name \"Yen 100圓\"")));
			Assert.Equal(presents - 1, me["PRESENT"].AsArray().Count);
			Assert.Equal(yen + 100, BRARIVELApp.InventoryData.Yen);
			game.Tap("btn_close");

			game.Tap("Btn_accept");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => game.Show().Contains("Pixie 1体")));
			Assert.Empty(me["PRESENT"].AsArray());
			Assert.Contains(BRARIVELApp.InventoryData.DemonList, d => d.CN == 1002);
			Assert.Contains("lab_count \"0/100\"", game.Show());
			Assert.Equal(0, BRARIVELApp.UserData.PresentCount);
		}
	}

	[Fact]
	public void J32_ReceivingAllLeavesWhatDoesNotFit()
	{
		using (Game game = new Game())
		{
			game.Login();
			JsonObject me = game.User;
			me["LIMIT"]["DEMON"] = me["DEMON"].AsArray().Count;
			me["PRESENT"] = new JsonArray(Present(90001, "ITEM", 30004, 100), Present(90003, "DEMON", 1002, 1));
			OpenMail(game);
			game.Tap("Btn_tab_present");
			game.Tap("Btn_accept");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"" + Localization.Get("MAIL_PRESENT_CANT_ALL_GET") + "\"")));
			Assert.Equal(new[] { 90003 }, Ids(me["PRESENT"]));
			game.Tap("btn_close");
			Assert.True(game.Run(() => game.Show().Contains("Yen 100圓")));
			Assert.Contains("lab_count \"1/100\"", game.Show());
		}
	}

	[Fact]
	public void J32_ALetterToNobodyIsNotSent()
	{
		using (Game game = new Game())
		{
			game.Login();
			Refused(game, "USER", new ReqLetterSend { USER_ID = 4242, TITLE = "Title", TEXT = "Text" });
			Assert.DoesNotContain(game.Server.Users, u => u.Value["LETTER"] is JsonArray l && l.Count > 0);
		}
	}

	// Player info's Btn_friend changes to the friend scene, whose friend/List SceneChanger sends first.
	static void OpenFriends(Game game)
	{
		Assert.True(Scenes.Change("friend"));
		Assert.True(game.Run(() => Settled("friend")));
	}

	static void Befriend(Game game, int id, string a, string b)
	{
		User(game, id)[a].AsArray().Add(MyId);
		game.User[b].AsArray().Add(id);
	}

	[Fact]
	public void J33_FriendsAreSearchedRequestedAcceptedRefusedAndTheirHistoryShown()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.Equal(new[] { 901 }, game.User["RECV"].AsArray().Select(x => (int)x));  // a new account holds Ren's request
			Befriend(game, 900, "SENT", "RECV");
			User(game, 900)["USER"]["WAR_RECORD"] = Json("{'L':[{'CN':20002,'VALUE':7}]}")["L"].DeepClone();
			OpenFriends(game);

			game.Tap("PGM_tab_01");
			game.Tap("PGM_friend_search");
			Assert.True(game.Run(() => game.Show().Contains("\"No user has this code.\"")));
			game.Tap("Btn_00");

			game.Tap("PGM_tab_02");
			Assert.Contains("PGM_user_name \"Aoi\"", game.Show());
			Assert.Contains("PGM_user_name \"Ren\"", game.Show());
			game.Tap("PGM_apply");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => game.Show().Contains("\"You are now friends.\"")));
			Assert.Contains(MyId, User(game, 900)["FRIEND"].AsArray().Select(x => (int)x));
			game.Tap("btn_close");
			game.Tap("PGM_refuse");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => game.Show().Contains("\"The request was refused.\"")));
			Assert.Empty(User(game, 901)["SENT"].AsArray());
			Assert.Empty(game.User["RECV"].AsArray());
			game.Tap("btn_close");

			game.Tap("PGM_tab_01");
			game.Type("PGM_input", "F000901");
			game.Tap("PGM_friend_search");
			Assert.True(game.Run(() => game.Show().Contains("PGM_search_code \"F000901\"")));
			game.Tap("PGM_state_00_00");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => BRARIVELApp.FriendData.REQUEST.COUNT == 1));
			Assert.Equal(901, BRARIVELApp.FriendData.REQUEST.LIST.Single().ID);
			Assert.Contains(MyId, User(game, 901)["RECV"].AsArray().Select(x => (int)x));

			game.Tap("PGM_tab_00");
			game.Tap("anime");
			Assert.True(game.Run(() => game.Show().Contains("PGM_20002 \"7\"")));
			Assert.Contains("PGM_friend_count \"1\"", game.Show());
		}
	}

	[Theory]
	[InlineData("RANK", "昇順", new[] { "Aoi", "Ren" })]
	[InlineData("RANK", "降順", new[] { "Ren", "Aoi" })]
	[InlineData("武功章数", "降順", new[] { "Aoi", "Ren" })]
	[InlineData("最終ログイン", "降順", new[] { "Ren", "Aoi" })]
	public void J33_FriendListSorts(string sortType, string order, string[] expected)
	{
		using (Game game = new Game())
		{
			game.Login();
			foreach (var (id, rank, tactics, login) in new[] { (900, 3, 4, "2016/01/02 10:00:00"), (901, 12, 1, "2016/01/03 09:00:00") })
			{
				JsonObject v = User(game, id);
				v["USER"]["STATUS"]["RANK"] = rank;
				v["USER"]["STATUS"]["TACTICS_RANK"] = tactics;
				v["USER"]["STATUS"]["LAST_LOGIN"] = login;
				Befriend(game, id, "FRIEND", "FRIEND");
			}
			game.User["RECV"] = new JsonArray();
			User(game, 901)["SENT"] = new JsonArray();
			OpenFriends(game);
			game.Tap("PGM_tab_00");
			// the sort popup's OK sets the screen's order and re-sorts the rows (Friend_Screen_Top.DidTapSort)
			Friend_Screen_Top screen = UnityEngine.Object.FindObjectOfType<Friend_Screen_Top>();
			Set(screen, "m_sortData", new SortData("FriendItemList", sortType, order));
			Call(screen, "RepositionList");
			UIGrid grid = screen.GetScript<UIGrid>("PGM_friend_list");
			Assert.Equal(expected, grid.GetChildList().Select(t => t.GetComponentInChildren<Friend_ListItem_Base>().FriendInfo.NAME).ToArray());
		}
	}

	[Theory]
	[InlineData("F999999")]
	[InlineData(null)]
	public void J33_ACodeThatFindsNobodyOpensNothing(string code)
	{
		using (Game game = new Game())
		{
			game.Login();
			OpenFriends(game);
			game.Tap("PGM_tab_01");
			game.Type("PGM_input", code ?? (string)game.User["USER"]["INV_CODE"]);
			game.Tap("PGM_friend_search");
			Assert.True(game.Run(() => game.Show().Contains("\"No user has this code.\"")));
			game.Tap("Btn_00");
			Assert.Null(UnityEngine.Object.FindObjectOfType<Friend_View_Detailed>());
			Assert.Null(BRARIVELApp.FriendData.CANDIDATE);
		}
	}

	[Fact]
	public void J33_AcceptingWithoutARequestOrAskingAFriendAgainFails()
	{
		using (Game game = new Game())
		{
			game.Login();
			Refused(game, "FRIEND", new ReqFriendHandShake { TARGET = new[] { 900 } });
			User(game, 901)["FRIEND"].AsArray().Add(MyId);
			game.User["FRIEND"].AsArray().Add(901);
			Refused(game, "FRIEND", new ReqFriendRequest { DIVISION = 1, TARGET = new[] { 901 } });
			Assert.Empty(User(game, 901)["RECV"].AsArray());
			Assert.Null(BRARIVELApp.FriendData.LIST);
		}
	}

	// A player past the tutorial starts the game (the fixture's start-up with the boot bundle of attack ranges that the battle's
	// pieces name) and goes home. Home's Btn_04 opens the multiplay scene, its top screen's Btn_pvp
	// the PvP lobby, whose Btn_planning opens the deck choice, whose btn_select makes the room. The rival is a second client
	// of the Photon stand-in.
	static PhotonRemoteClient PvPRoomWithRival(Game game)
	{
		game.Server.State["newUser"]["TUTORIAL"] = new JsonArray(Enumerable.Range(1, 40).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR_COUNT"] = 1 }).ToArray());
		game.Server.State["notice"]["NEWS"] = new JsonArray();
		Title_Screen title = game.Login();
		Assert.True(game.Step(title, "DownloadAssetBundleFileList"));
		Assert.True(game.Step(title, "AssetManagerBoot", "System/AttackManager"));
		Assert.True(game.Send(new ReqAchieveList())); // a new account's first achievements are skipped (Title_Screen); war records count from here
		Assert.True(Scenes.Change(ESceneID.eHOME));
		Assert.True(game.Run(() => Settled("home") && Home_Screen.SharedInstance != null));
		game.Wait(0.5);
		game.Tap("Btn_04");
		Assert.True(game.Run(() => Settled("multiplay")));
		game.Wait(1);
		game.Tap("Btn_pvp");
		game.Tap("Btn_planning");
		Assert.True(game.Run(() => game.Show().Contains("PGM_name \"Imp\"")));  // the deck to choose, with its demon
		game.Tap("btn_select");
		Assert.True(game.Run(() => PhotonNetwork.inRoom && game.Show().Contains("PGM_room_ID \"" + PhotonNetwork.room.name + "\"")));
		Assert.True(game.Run(() => game.Show().Contains("PGM_time_count \"59:")));  // waiting for a rival
		PhotonRemoteClient rival = new PhotonRemoteClient("Aoi隊");
		rival.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { ["Rank"] = "3", ["Hp"] = "3", ["UserId"] = "900", ["DeckId"] = "1", ["DeckName"] = "Deck 1", ["PvPRecorde"] = "0勝0敗" });
		Assert.True(rival.JoinRoom(PhotonNetwork.room.name));
		rival.Instantiate("CoopPlay/PhotonPvPLobby");
		Assert.True(game.Run(() => game.Show().Contains("Lab_name \"Aoi隊\"")));
		return rival;
	}

	// The room's start (PGM_start) opens the battle; its win conditions are closed and the rival's client enters it (its user
	// object, ready at the turn's start).
	static BattleMain PvPBattle(Game game, PhotonRemoteClient rival, out PhotonView view)
	{
		game.Tap("PGM_start");
		Assert.True(game.Run(() => Settled("battle_2D") && BattleMain.GetInst() != null));
		game.Tap("Btn_popup_ok");
		view = rival.Instantiate("CoopPlay/PhotonPvPUser").GetComponent<PhotonView>();
		rival.RPC(view, "PlayerReady", (int)PhotonUserData.eReadyStep.eTurnStart);
		return BattleMain.GetInst();
	}

	// The room's start opens the battle with the rival's deck (friend/ShowDeck) as the enemy's; the rival's client enters it.
	// A drag on the board summons our demon, which goes to the rival's board mirrored with our weapon; the rival summons its
	// demon; our turn is ended by taps, and in round 2 the rival's demon strikes our summoner down: the loss goes to the
	// server (pvp/BattleFinish), the PvP result shows, and its taps lead back to the multiplay scene.
	[Fact]
	public void J35_APvPBattleIsFoughtWithTheRivalToItsResult()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient rival = PvPRoomWithRival(game);
			ExitGames.Client.Photon.Hashtable room = PhotonNetwork.room.customProperties;
			Assert.Equal("PvP", room["Type"]);
			Assert.Equal("0勝0敗", room["PvPRecorde"]);
			Assert.InRange((float)room["PvPLimit"] - Time.time, 3500f, 3600f);

			BattleMain main = PvPBattle(game, rival, out PhotonView view);
			Assert.Equal(new[] { MyId, 900 }, NetworkManager.ResponseCache.FRIEND_DECK.LIST.Select(l => l.USER_ID));
			Assert.Equal(new[] { MyId, 900 }, GameStateManager.PvPUserIds);
			Assert.Equal(1, BRARIVELApp.UserData.PVPStartTimes);
			Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Equal(new[] { 900 }, game.User["RIVALS"].AsArray().Select(x => (int)x));
			Assert.NotNull(rival.Last("StartPvP"));
			Assert.Equal(true, rival.Last("FinishPvPRequest")[0]);
			BattleController enemy = (BattleController)Get(main, "m_enemyCtrl");
			Assert.Equal(NetworkManager.ResponseCache.FRIEND_DECK.LIST[1].DECK[0].DEMON.Length, enemy.GetAliveMajinNum());
			Assert.Contains("Lab_name \"Aoi\"", game.Show());
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
			game.Drag("Node_22", "Node_21");
			game.Tap("Btn_summon");
			Assert.True(game.Run(() => (bool)Get(main, "m_isStaging")));
			game.Wait(1);
			game.Press();
			Assert.True(game.Run(() => rival.Last("SummonEnemyMajin") != null));
			Assert.Equal(new object[] { 2, Battle.cGridColumnNum - 1 - 5, 0, false }, rival.Last("SummonEnemyMajin"));  // our demon on the rival's board, mirrored
			Assert.NotNull(rival.Last("SummonEnemyWeapon"));
			rival.RPC(view, "SummonEnemyMajin", 2, 1, 0, false);
			Assert.True(game.Run(() => ((LinkedList<BattleMajin>)Get(main, "m_enemyMajins")).Count == 1));
			Assert.Equal("Imp", ((LinkedList<BattleMajin>)Get(main, "m_playerMajins")).Single().MajinData.Name);
			game.Tap("Btn_tutorial_ok");
			game.Tap("Btn_ok");
			game.Tap("Btn_yes");
			Assert.True(game.Run(() => main.Round == 2 && main.m_mainStep == Battle.EMainStep.eSummon));
			rival.RPC(view, "SendSummonerAttackDamage", Battle.cGridColumnNum, 2, 1000, 1, 2, 0);

			Assert.True(game.Run(() => game.Show().Contains("Btn_result [button]")));
			Assert.Contains("Lab_hp \"0\"", game.Show());
			Assert.Equal("pvp/BattleFinish", game.Server.Requests.Last());
			Assert.Contains(game.User["USER"]["WAR_RECORD"].AsArray(), w => (int)w["CN"] == 20003);
			Assert.Null(game.User["RIVALS"]);
			Assert.True(game.Run(() => Settled("multiplay") || !Touch.Tap("Btn_result", 1) && false));
			Assert.False(GameStateManager.IsPvP);
		}
	}

	// The rival's deck sent in the battle (SendDeckData) becomes the enemy's list, every unit of it.
	[Fact]
	public void J35_TheRivalsDeckSentInTheBattleBecomesTheEnemysList()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient rival = PvPRoomWithRival(game);
			BattleMain main = PvPBattle(game, rival, out PhotonView view);
			Assert.True(game.Run(() => PhotonDataBase.GetInst()?.GetInAreaPlayerNum() == 2));
			int[] n(int a, int b) => new[] { a, b };
			string[] t(string a, string b) => new[] { a, b };
			rival.RPC(view, "SendDeckData", 1, n(1001, 1002), t("Imp", "Pixie"), n(3, 4), n(500, 400), n(10, 12), n(1, 1), n(2, 3), n(0, 0), n(1, 2),
				n(5, 5), n(1, 1), n(10, 10), t("1", "1"), n(20, 20), n(0, 0), n(0, 0), n(1, 1), t("", ""), t("", ""), t("", ""), t("", ""), t("Imp", "Pixie"));
			BattleController enemy = (BattleController)Get(main, "m_enemyCtrl");
			Assert.Equal(new[] { "Imp", "Pixie" }, enemy.MajinList.Select(m => m.BaseData.Name));
			Assert.Equal(new[] { 500, 400 }, enemy.MajinList.Select(m => m.BaseData.MaxHP));
		}
	}

	// A rival who leaves the battle loses by escape: pvp/BattleFinish keeps our win and the rival's loss with its escape time,
	// the popup's button leaves the room and goes back to the multiplay scene.
	[Fact]
	public void J35_ARivalWhoLeavesTheBattleLosesByEscape()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient rival = PvPRoomWithRival(game);
			PvPBattle(game, rival, out PhotonView view);
			Assert.True(game.Run(() => PhotonDataBase.GetInst()?.GetInAreaPlayerNum() == 2));
			rival.LeaveRoom();
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Could not connect to the server.\"")));
			Assert.Contains(game.User["USER"]["WAR_RECORD"].AsArray(), w => (int)w["CN"] == 20002);
			Assert.Contains(User(game, 900)["USER"]["WAR_RECORD"].AsArray(), w => (int)w["CN"] == 20003);
			Assert.NotNull(User(game, 900)["USER"]["STATUS"]["PVP"]["ESCAPE_LAST"]);
			game.Tap("btn_close");
			Assert.True(game.Run(() => Settled("multiplay") && !PhotonNetwork.inRoom));
		}
	}

	[Fact]
	public void J35_TheRoomsTimeLeftIsPublishedOnlyWhenItsWholeSecondsChange()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient rival = PvPRoomWithRival(game);
			View_MultiplayPvPRoomTop view = UnityEngine.Object.FindObjectOfType<View_MultiplayPvPRoomTop>();
			foreach (var (set, published) in new[] { (12.9f, 12.9f), (12.2f, 12.9f), (12.0f, 12.9f), (11.9f, 11.9f) })
			{
				Set(view, "LeftTime", set);
				Assert.Equal(published, PhotonNetwork.room.customProperties["PvPLeft"]);
			}
			Assert.Equal("00:11", GameDefine.GetTimeString((float)Get(view, "LeftTime")));
		}
	}

	[Fact]
	public void J35_WithoutAPTheBattleDoesNotStart()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient rival = PvPRoomWithRival(game);
			JsonNode ap = game.User["USER"]["STATUS"]["AP"];
			ap["NOW"] = 0;
			ap["RECV_LAST"] = DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(9)).ToString("yyyy/MM/dd HH:mm:ss");
			game.Tap("PGM_start");
			Refuses(game, "AP");
			game.Run(() => false, 0.5);
			Assert.False(Screen_MultiplayPvP.IsSceneChangedBattle);
			Assert.Empty(game.User["USER"]["WAR_RECORD"].AsArray());
			Assert.Null(rival.Last("FinishPvPRequest"));
		}
	}
}
