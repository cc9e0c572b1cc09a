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
	static int War(Game g, int id, int cn) => (int?)User(g, id)["USER"]["WAR_RECORD"]?.AsArray().FirstOrDefault(w => (int)w["CN"] == cn)?["VALUE"] ?? 0;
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
			Assert.DoesNotContain(game.Server.Users, u => u.Value["LETTER"] is JsonArray l && l.Any(x => (string)x["TITLE"] == "Title"));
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

	// A player past the tutorials starts the game from the title (the start button and the download it asks for) and
	// reaches home; a fresh process has seen no medals yet.
	static void Home(Game game)
	{
		typeof(Home_Screen).GetField("m_firstAchivementFlag", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
		game.Server.State["newUser"]["TUTORIAL"] = new JsonArray(Enumerable.Range(1, 40).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR_COUNT"] = 1 }).ToArray());
		game.Tap("btn_start");
		Assert.True(game.Run(() => game.Show().Contains("PopupYNDownload")));
		game.Tap("btn_yes");
		Assert.True(game.Run(() => Settled("home") && game.Show().Contains("Btn_04 [button]")));
	}

	// At home, Btn_04 changes to the multiplay scene; Btn_planning opens co-op, whose Btn_planning (make a room) asks the
	// difficulty (Btn_01), then the station (its background comes from its bundle) and the mission; btn_planning_02 makes a
	// room, the relief popup's Btn_01 asks for support, the support view invites the chosen players (btn_in_room).
	static int CoopRoom(Game game)
	{
		game.Tap("Btn_04");
		Assert.True(game.Run(() => Settled("multiplay")));
		game.Wait(0.2);
		game.Tap("Btn_planning");
		game.Tap("Btn_planning");
		game.Tap("Btn_01");
		game.Tap("ListItem_MultiplayCoopStation(Clone)");
		game.Tap("ListItem_MultiplayCoopMission(Clone)");
		game.Tap("btn_planning_02");
		game.Tap("Btn_01");
		Assert.True(game.Run(() => game.Show().Contains("Lab_Name_tex \"Aoi\"")));  // candidates the server proposes
		game.Tap("btn_close");
		int invited = UnityEngine.Object.FindObjectsOfType<ListItem_MultiplaySupportSelect>().Last().GetInviteUserID();  // the row a tap takes
		game.Tap("ListItem_MultiplaySupportSelect(Clone)");
		game.Tap("btn_in_room");
		return invited;
	}

	// The board after the room is made: the first board's tips are closed (contribution, then the troop's name); Aoi answers
	// the invite: a second Photon client joins (the host's `other` command), its view reaches the board with its player data
	// and gets ready.
	static PhotonRemoteClient CoopBoard(Game game, int aoiUserId = 0)
	{
		Home(game);
		int invited = CoopRoom(game);
		if (aoiUserId == 0) aoiUserId = invited;
		Assert.True(game.Run(() => Settled("coop_lobby")));
		Assert.True(game.Run(() => game.Show().Contains("Lab_room_ID \"" + GameStateManager.CoopRoomID + "\"")));
		game.Tap("btn_close");
		Assert.True(game.Run(() => game.Show().Contains("Lab_02_name  \"")));
		game.Tap("btn_close");
		PhotonRemoteClient aoi = Touch.Other(aoiUserId, "Aoi");  // the host's `other` command
		Assert.Equal(aoi.player.ID, PhotonDataBase.GetPlayerIdArr()[1]);
		Assert.True(game.Run(() => game.Show().Contains("Lab_team \"Aoi隊\"")));
		return aoi;
	}

	// The host gets ready and sorties with two of four players.
	static void Sortie(Game game)
	{
		game.Tap("Btn_ready_00");
		game.Tap("btn_attack");
		game.Tap("btn_yes");
	}

	// A co-op battle entered from the board, held out by taps: the summon ended (Btn_ok, Btn_yes), the first battle's tips closed,
	// the turn ended; at round 2 the spot is held, tactics/BattleFinish is sent and the result's taps go back to the board.
	static void HoldOut(Game game)
	{
		Assert.True(game.Run(() => BattleMain.GetInst() != null && !SceneChanger.Instance.IsExec));
		BattleMain main = BattleMain.GetInst();
		Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
		game.Tap("Btn_ok");
		game.Tap("Btn_yes");
		game.Tap("Btn_tutorial_ok");
		game.Tap("Btn_popup_ok");
		Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eResult && main.Round == 2));
		Assert.True(game.Run(() => Settled("coop_lobby") || !Touch.Tap("Btn_result", 1) && false));
		game.Wait(1);
	}

	// From home the host makes the room and invites Aoi, who joins; on the board the host picks its route (B-2) and
	// sorties: tactics/QuestStart, and the piece marches to B-2, an enemy spot: its battle (tactics/BattleStart) is held
	// out. Back on the board the host taps the enemy's home (C-2) and marches on (btn_wait): its battle held out clears the
	// operation; the host sends tactics/QuestFinish with each member's contribution, and Multiplay_Result shows the
	// ranking, the rewards and the details; button_end goes back to the multiplay lobby.
	[Fact]
	public void J34_ACoopOperationIsPlayedByTapsFromHomeToItsResult()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient aoi = CoopBoard(game);
			int invited = (int)aoi.player.customProperties["UserId"];
			JsonNode tactics = game.User["TACTICS"][0];
			Assert.Equal(601, (int)tactics["CN"]);
			Assert.Equal(int.Parse(GameStateManager.CoopRoomID), (int)tactics["ROOM_ID"]);
			Assert.Equal(GameStateManager.TacticsId, (int)User(game, invited)["RECRUIT"][0]["TACTICS_ID"]);

			game.Tap("B-2");
			Sortie(game);
			Assert.True(game.Run(() => aoi.Last("OnQuestStartRequestFinished") != null));  // the others are told the operation started
			Assert.Equal(1, (int)tactics["STATUS"]);
			Assert.Equal(new[] { MyId, invited }, tactics["MEMBER"].AsArray().Select(x => (int)x));
			Assert.Equal(new[] { 1, 1 }, new[] { War(game, MyId, 10001), War(game, invited, 10001) });  // the war records: joined

			HoldOut(game);
			Assert.Equal(new[] { 5 }, tactics["CLEARED"].AsArray().Select(x => (int)x));
			Assert.Contains("Lab_text \" won. B-2\"", game.Show());
			game.Tap("C-2");
			game.Tap("btn_wait");
			HoldOut(game);

			Assert.True(game.Run(() => game.Show().Contains("button_end [button]")));
			string shown = game.Show();
			Assert.Contains("Lab_room_name \"Joint Front\"", shown);
			Assert.Contains("Lab_money \"300\"", shown);
			Assert.Equal(new[] { "tactics/BattleStart", "tactics/BattleFinish", "tactics/BattleStart", "tactics/BattleFinish", "tactics/QuestFinish" },
				game.Server.Requests.Where(r => r.StartsWith("tactics/Battle") || r == "tactics/QuestFinish"));
			Assert.Equal(2, (int)tactics["STATUS"]);
			Assert.Equal(new[] { 5, 7 }, tactics["CLEARED"].AsArray().Select(x => (int)x));
			Assert.Equal(new[] { MyId, invited }, tactics["RESULT"].AsArray().Select(r => (int)r["USER_ID"]));
			Assert.Contains("Lab_score \"" + (int)tactics["RESULT"][0]["TACTICS_EXP"] + "\"", shown);  // the host's contribution, shown and kept
			Assert.Matches("Lab_code \"Aoi\"\\s+Lab_name \"Aoi\"", shown);  // Aoi's row, named as its device names it
			Assert.True((int)tactics["RESULT"][0]["TACTICS_EXP"] > (int)tactics["RESULT"][1]["TACTICS_EXP"]);  // the host fought, Aoi did not
			Assert.Equal(1, War(game, MyId, 10002));  // first of the operation

			game.Tap("button_end");
			Assert.True(game.Run(() => Settled("multiplay")));
		}
	}

	// A member who is not its battle area's leader, with no leader left there, goes back to the board as its battle opens:
	// a spot that no one took is a loss.
	[Fact]
	public void J34_ANonLeaderWithNoLeaderLeavesAnUntakenSpotWithALoss()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient aoi = CoopBoard(game);
			game.Tap("B-2");
			Sortie(game);
			Assert.True(game.Run(() => SceneChanger.Instance.IsExec));
			PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader = false;
			Assert.True(game.Run(() => game.Show().Contains("友軍が占領に失敗")));
			Assert.Equal(CoopPlayManager.eBattleResult.LOSE, PhotonDataBase.GetInst().GetMyUserData().BattleResult);
		}
	}

	[Fact]
	public void J34_TheBoardSharesItsStateThroughTheRoom()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient aoi = CoopBoard(game);
			PhotonDataBase db = PhotonDataBase.GetInst();
			Assert.Equal(PhotonDataBase.ePlayerNum.PLAYER0, db.GetLocalPlayerNum());
			db.SetIsAttackArr(new[] { true, false, false, false });
			db.SetTouchedSpotIdArr(new[] { 5, -1, -1, -1 });
			Assert.Equal(new[] { true, false, false, false }, db.GetIsAttackArr());
			Assert.Equal(new[] { 5, -1, -1, -1 }, (int[])PhotonNetwork.room.customProperties["touchedSpotIdArr"]);
			Assert.Equal(new string[3], db.GetBattleLogArr());
			Assert.True(PhotonNetwork.room.customProperties.ContainsKey("battleLogArr"));
		}
	}

	// The board's route search, the contribution score and its level-gap correction; off the board (no co-op, or no
	// board) the rules differ.
	[Fact]
	public void J34_RouteSearchContributionScoreAndItsLevelGapCorrection()
	{
		using (Game game = new Game())
		{
			Assert.Equal(0, GameDefine.CalcCountribute(GameDefine.EDetailLabel.eDetail_MajinKill, 2, 1.0f));
			GameStateManager.IsCoopPlay = true;
			Assert.Equal(200, GameDefine.CalcCountribute(GameDefine.EDetailLabel.eDetail_MajinKill, 2, 1.0f));
			GameStateManager.IsCoopPlay = false;
			using PhotonRemoteClient aoi = CoopBoard(game);
			Assert.Equal(new[] { 1, 5, 7 }, CoopPlayManager.CurrentMap.SearchRoute(1, 7));
			Assert.Equal(new[] { 3, 6, 7 }, CoopPlayManager.CurrentMap.SearchRoute(3, 7, new List<int> { 5 }));
			Assert.Empty(CoopPlayManager.CurrentMap.SearchRoute(1, 7, new List<int> { 5 }));
			foreach (var (label, score, correction, expected) in new[] { (GameDefine.EDetailLabel.eDetail_Attack, 1234, 1.0f, 123), (GameDefine.EDetailLabel.eDetail_MajinKill, 2, 1.5f, 30), (GameDefine.EDetailLabel.eDetail_ConquerScore, 40, 1.5f, 60) })
				Assert.Equal(expected, GameDefine.CalcCountribute(label, score, correction));
			foreach (var (total, local, expected) in new[] { (30f, 18f, 150), (30f, 20f, 120), (30f, 28f, 100), (30f, 35f, 80), (30f, 42f, 50) })
				Assert.Equal(expected, CoopUtil.GetContCorrection(total, local));
		}
	}

	[Fact]
	public void J34_ARefusedRoomStopsBeforeInvitesAndTheLobby()
	{
		using (Game game = new Game())
		{
			Home(game);
			game.Server.Master["QUEST"]["LIST"].AsArray().Single(q => (int)q["CN"] == 601)["TYPE"] = 1;  // no longer a co-op quest on the server
			CoopRoom(game);
			Refuses(game, "QUEST");
			Assert.DoesNotContain("tactics/RecruitSend", game.Server.Requests);
			Assert.Equal(0, GameStateManager.TacticsId);
			Assert.Equal(PeerState.PeerCreated, PhotonNetwork.connectionStateDetailed);
		}
	}

	[Fact]
	public void J34_ARefusedQuestStartAsksForNoDecks()
	{
		using (Game game = new Game())
		{
			using PhotonRemoteClient aoi = CoopBoard(game, 4242);  // a member the server does not know
			Sortie(game);
			Refuses(game, "MEMBER");
			Assert.DoesNotContain("friend/ShowDeck", game.Server.Requests);
			Assert.Equal(0, (int)game.User["TACTICS"][0]["STATUS"]);
		}
	}

	// Co-op's join (Btn_join) asks the difficulty (Btn_01), enters the lobby and lists its open rooms. A search by an id that
	// no room has (Btn_search_03, the id typed and confirmed) is refused; the id of the room that another player made (the
	// host's `other` command) lists it, with its mission and host on a tap, and btn_in_room joins it: the board opens with
	// that player as its master and the player in the next slot.
	[Fact]
	public void J34_ARoomIsFoundByItsIdAndJoined()
	{
		using (Game game = new Game())
		{
			Home(game);
			game.Tap("Btn_04");
			Assert.True(game.Run(() => Settled("multiplay")));
			game.Wait(0.2);
			game.Tap("Btn_planning");
			game.Tap("Btn_join");
			using PhotonRemoteClient aoi = Touch.Other(900, "Aoi", "123456");
			game.Tap("Btn_01");
			Assert.True(game.Run(() => game.Show().Contains("Lab_popup \"Showing all rooms.\"")));
			game.Tap("btn_close");
			game.Tap("Btn_search_03");
			game.Type("UIInput_ID", "654321");
			game.Tap("btn_yes");
			Assert.Contains("Lab_popup \"The room was not found.\"", game.Show());
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<ListItem_MultiplayCoopJoinRoom>());
			game.Tap("btn_close");
			game.Tap("Btn_search_03");
			game.Tap("btn_no");  // a cancelled id search lists all rooms again
			Assert.Single(UnityEngine.Object.FindObjectsOfType<ListItem_MultiplayCoopJoinRoom>());
			game.Tap("Btn_search_03");
			game.Type("UIInput_ID", "123456");
			game.Tap("btn_yes");
			game.Tap("ListItem_MultiplayCoopJoinRoom(Clone)");
			Assert.Contains("Lab_team \"Aoi隊\"", game.Show());  // the room's mission info names its host
			game.Tap("btn_in_room");
			Assert.True(game.Run(() => Settled("coop_lobby") && PhotonDataBase.GetInst()?.GetLocalPlayerNum() == PhotonDataBase.ePlayerNum.PLAYER1));
			Assert.True(game.Run(() => game.Show().Contains("Lab_room_ID \"123456\"") && game.Show().Contains("Lab_team \"Aoi隊\"")));
			Assert.Equal(new[] { aoi.player.ID, PhotonNetwork.player.ID, -1, -1 }, PhotonDataBase.GetPlayerIdArr());
			Assert.False(PhotonNetwork.isMasterClient);
		}
	}

	// From home (the start from the title), Btn_04 opens the multiplay scene, its top screen's Btn_pvp the PvP lobby, whose
	// Btn_planning opens the deck choice, whose btn_select makes the room. The rival is a second client of the Photon stand-in
	// (the host's `other` command).
	static PhotonRemoteClient PvPRoomWithRival(Game game)
	{
		Home(game);
		game.Tap("Btn_04");
		Assert.True(game.Run(() => Settled("multiplay")));
		game.Wait(1);
		game.Tap("Btn_pvp");
		game.Tap("Btn_planning");
		Assert.True(game.Run(() => game.Show().Contains("PGM_name \"Imp\"")));  // the deck to choose, with its demon
		game.Tap("btn_select");
		Assert.True(game.Run(() => PhotonNetwork.inRoom && game.Show().Contains("PGM_room_ID \"" + PhotonNetwork.room.name + "\"")));
		Assert.True(game.Run(() => game.Show().Contains("PGM_time_count \"59:")));  // waiting for a rival
		PhotonRemoteClient rival = Touch.Other(900, "Aoi");  // the host's `other` command: it joins with its lobby object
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
		view = Touch.EnterBattle(rival);  // the host's `other` command, typed again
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
			Assert.Equal(1, War(game, MyId, 20001));  // the war record: a PvP battle started
			Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Equal(new[] { 900 }, game.User["RIVALS"].AsArray().Select(x => (int)x));
			Assert.NotNull(rival.Last("StartPvP"));
			Assert.Equal(true, rival.Last("FinishPvPRequest")[0]);
			BattleController enemy = (BattleController)Get(main, "m_enemyCtrl");
			Assert.Equal(NetworkManager.ResponseCache.FRIEND_DECK.LIST[1].DECK[0].DEMON.Length, enemy.GetAliveMajinNum());
			Assert.Contains("Lab_name \"Aoi\"", game.Show());
			Assert.True(game.Run(() => main.m_mainStep == Battle.EMainStep.eSummon && (int)Get(main, "m_subStep") == 8));
			game.Drag("Node_22", "Node_21");
			game.Tap("btn_recall");
			Assert.True(game.Run(() => (bool)Get(main, "m_isStaging")));
			game.Wait(1);
			game.Press();
			Assert.True(game.Run(() => rival.Last("SummonEnemyMajin") != null));
			Assert.Equal(new object[] { 2, Battle.cGridColumnNum - 1 - 5, 0, false }, rival.Last("SummonEnemyMajin"));  // our demon on the rival's board, mirrored
			Assert.NotNull(rival.Last("SummonEnemyWeapon"));
			rival.RPC(view, "SummonEnemyMajin", 2, 1, 0, false);
			Assert.True(game.Run(() => ((LinkedList<BattleMajin>)Get(main, "m_enemyMajins")).Count == 1));
			rival.RPC(view, "MoveEnemyMajin", new[] { 2 }, new[] { 1 });  // a move that ends where it began: a route of one cell
			Assert.True(game.Run(() => enemy.IsIdle() && main.m_gridMng.GetGridNode(1, 2).Majin != null, 2));
			Assert.Equal("Imp", ((LinkedList<BattleMajin>)Get(main, "m_playerMajins")).Single().MajinData.Name);
			game.Tap("Btn_tutorial_ok");
			game.Tap("Btn_ok");
			game.Tap("Btn_yes");
			Assert.True(game.Run(() => main.Round == 2 && main.m_mainStep == Battle.EMainStep.eSummon));
			rival.RPC(view, "SendSummonerAttackDamage", Battle.cGridColumnNum, 2, 1000, 1, 2, 0);

			Assert.True(game.Run(() => game.Show().Contains("Btn_result [button]")));
			Assert.Contains("Lab_hp \"0\"", game.Show());
			Assert.Equal("pvp/BattleFinish", game.Server.Requests.Last());
			Assert.Equal(new[] { 1, 0 }, new[] { War(game, MyId, 20003), War(game, MyId, 20002) });  // the war records: a loss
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
			Assert.Equal(new[] { 1, 1 }, new[] { War(game, MyId, 20002), War(game, 900, 20003) });  // our win, the rival's loss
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
			Assert.Equal(0, War(game, MyId, 20001));  // no PvP battle started
			Assert.Null(rival.Last("FinishPvPRequest"));
		}
	}
}
