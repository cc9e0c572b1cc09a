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

	// Runs a coroutine of the program's until it ends or throws (the engine then ends it, as at a missing prefab); gives
	// what it threw and its last value.
	static Exception RunUpTo(Game g, IEnumerator routine, out object last)
	{
		Exception thrown = null;
		last = g.Do(Catch(routine, e => thrown = e));
		return thrown;
	}

	static IEnumerator Catch(IEnumerator routine, Action<Exception> fail)
	{
		while (true)
		{
			try { if (!routine.MoveNext()) yield break; }
			catch (Exception e) { fail(e); yield break; }
			yield return routine.Current;
		}
	}

	// Once the server refuses with this code, frees the request queue. The error popup's prefab is engine data that is not
	// written, so opening it throws and the queue stops, as the engine would; NetworkManager.Reset, which the screens call
	// after a failure, frees it in place of a tap on the popup.
	static void LetThrough(string code)
	{
		Refusal r = new GameObject("Refusal").AddComponent<Refusal>();
		r.Code = code;
		r.Before = NetworkManager.RecentResponseCache;
	}

	sealed class Refusal : MonoBehaviour
	{
		public string Code;
		public ResponseData Before;
		void Update()
		{
			ResponseData now = NetworkManager.RecentResponseCache;
			if (Code != null && now != Before && now?.API?.ERROR_CODE == Code) { Code = null; NetworkManager.Reset(); }
		}
	}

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

	// The co-op board as the coop_lobby scene holds it: CoopPlayManager builds the map of the quest; PhotonDataBase stands
	// where its prefab (engine data, not written) would be made.
	static PhotonDataBase Board()
	{
		GameStateManager.CoopQuestCN = 601;
		if (CoopPlayManager.GetInst() == null) new GameObject("CoopPlayManager").AddComponent<CoopPlayManager>();
		return new GameObject("PhotonDataBase").AddComponent<PhotonDataBase>();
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

	// Home's Btn_04 changes to the multiplay scene; Btn_planning opens co-op, whose Btn_planning (make a room) asks the
	// difficulty (Btn_01), then the station (its background comes from its bundle) and the mission; btn_planning_02 makes a
	// room, the relief popup's Btn_01 asks for support, the support view invites the chosen players (btn_in_room).
	static void CoopRoom(Game game)
	{
		Assert.True(game.Step(Title_Screen.SharedInstance, "DownloadAssetBundleFileList"));
		Assert.True(game.Step(Title_Screen.SharedInstance, "AssetManagerLoad", "Coop/BG/2"));  // the title downloads every bundle of the list
		Assert.True(game.Send(new ReqTutorialRegist { CN = (int)TutorialDefine.CoopCreate }));  // the guided first room is another job (J40)
		Assert.True(Scenes.Change(ESceneID.eMULTIPLAY));
		Assert.True(game.Run(() => Settled("multiplay")));
		game.Wait(0.2);
		game.Tap("Btn_planning");
		game.Tap("Btn_planning");
		game.Tap("Btn_01");
		game.Tap("ListItem_MultiplayCoopStation(Clone)");
		game.Tap("ListItem_MultiplayCoopMission(Clone)");
		game.Tap("btn_planning_02");
		game.Tap("Btn_01");
		Assert.True(game.Run(() => game.Show().Contains("Lab_Name_tex \"Aoi\"")));
		game.Tap("btn_close");
		foreach (ListItem_MultiplaySupportSelect row in UnityEngine.Object.FindObjectsOfType<ListItem_MultiplaySupportSelect>().Where(r => r.GetInviteUserID() == 900)) Touch.Tap(row.name);
		game.Tap("btn_in_room");
	}

	[Fact]
	public void J34_ACoopRoomIsMadeItsInviteSentAndItsBoardShared()
	{
		using (Game game = new Game())
		{
			game.Login();
			CoopRoom(game);
			Assert.True(game.Run(() => Settled("coop_lobby")));
			JsonNode tactics = game.User["TACTICS"][0];
			Assert.Equal(GameStateManager.TacticsId, (int)tactics["ID"]);
			Assert.Equal(601, (int)tactics["CN"]);
			Assert.Equal(int.Parse(GameStateManager.CoopRoomID), (int)tactics["ROOM_ID"]);
			Assert.Equal(GameStateManager.TacticsId, (int)User(game, 900)["RECRUIT"][0]["TACTICS_ID"]);
			Assert.Equal(MyId, PhotonNetwork.player.customProperties["UserId"]);
			Assert.True(GameStateManager.IsCoopPlay);
			Console.WriteLine(game.Show());
		}
	}

	[Fact]
	public void J34_ACoopOperationRunsFromItsStartToItsResult()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.True(game.Send(new ReqAchieveList())); // a new account's first achievements are skipped (Title_Screen); war records count from here
			Assert.True(game.Send(new ReqTacticsCreateRoom { ROOM_ID = 4213, QUEST_CN = 601 }));
			int id = GameStateManager.TacticsId = NetworkManager.ResponseCache.TACTICS.ID, deck = GameStateManager.UserData.m_deckNumber;
			Board();
			BRARIVEL.Net.Classes.Tactics.Member Member(int user) => new BRARIVEL.Net.Classes.Tactics.Member { ID = user, NO = deck };
			Assert.True(game.Send(new ReqTacticsQuestStart { TACTICS_ID = id, MEMBER = new[] { Member(MyId), Member(900), Member(901) } },
				new ReqFriendShowDeck { LIST = new[] { new ReqFriendShowDeck_SendParent { USER_ID = MyId, DECK = new[] { new ReqFriendShowDeck_SendChild { NO = deck } } } } }));
			Assert.Equal(1, BRARIVELApp.UserData.CoopJoinTimes);
			Assert.Equal(MyId, NetworkManager.ResponseCache.FRIEND_DECK.LIST.Single().USER_ID);

			CoopPlayManager.BattleNo = 5;
			Assert.True(game.Send(new ReqTacticsBattleStart { TACTICS_ID = id, LOCATION_NO = 5 }, new ReqTacticsBattleJoin { TACTICS_ID = id, LOCATION_NO = 5 }));
			Assert.Equal(1, NetworkManager.ResponseCache.BATTLE.CN);
			Assert.True(game.Send(new ReqTacticsBattleFinish { TACTICS_ID = id, LOCATION_NO = 5, DROP = new BRARIVEL.Net.Classes.Quest.DropInfo { DEMON = new[] { 1 } } }));
			Assert.Equal(5001, NetworkManager.ResponseCache.GET.MATERIAL.Single().CN);
			BattleMain battle = new GameObject("BattleMain").AddComponent<BattleMain>();
			Assert.True((bool)game.Do((IEnumerator)Call(battle, "NetResultCoopBattle")));
			Assert.Equal(20, NetworkManager.ResponseCache.GET.EXP.RANK);

			Assert.True((bool)game.Do((IEnumerator)Call(CoopPlayManager.GetInst(), "ConnectReq_QuestFinish", new[] { MyId, 900, 901 }, new[] { 300, 300, 100 })));
			Assert.Equal(new[] { 1, 1, 2 }, NetworkManager.RecentResponseCache.TACTICS.RESULT.COUNT.Select(c => c.NO).ToArray());
			Assert.Equal(1, BRARIVELApp.UserData.CoopFirstTimes);
			Assert.Equal(300, NetworkManager.ResponseCache.GET.ITEM.Single(i => i.CN == 30004).COUNT);
			Assert.True(game.Send(new ReqTacticsQuestResult { TACTICS_ID = id }));
			Assert.Equal(MyId, NetworkManager.RecentResponseCache.TACTICS.RESULT.COUNT[0].USER_ID);
		}
	}

	[Theory]
	[InlineData(GameDefine.EDetailLabel.eDetail_Attack, 1234, 1.0f, true, true, 123)]
	[InlineData(GameDefine.EDetailLabel.eDetail_MajinKill, 2, 1.5f, true, true, 30)]
	[InlineData(GameDefine.EDetailLabel.eDetail_ConquerScore, 40, 1.5f, true, true, 60)]
	[InlineData(GameDefine.EDetailLabel.eDetail_MajinKill, 2, 1.0f, true, false, 200)]
	[InlineData(GameDefine.EDetailLabel.eDetail_MajinKill, 2, 1.0f, false, true, 0)]
	public void J34_ContributionScore(GameDefine.EDetailLabel label, int score, float correction, bool coop, bool board, int expected)
	{
		using (Game game = new Game())
		{
			game.Login();
			GameStateManager.IsCoopPlay = true;
			if (board) Board();
			GameStateManager.IsCoopPlay = coop;
			Assert.Equal(expected, GameDefine.CalcCountribute(label, score, correction));
		}
	}

	[Theory]
	[InlineData(30f, 18f, 150)]
	[InlineData(30f, 20f, 120)]
	[InlineData(30f, 28f, 100)]
	[InlineData(30f, 35f, 80)]
	[InlineData(30f, 42f, 50)]
	public void J34_LevelGapCorrection(float total, float local, int expected)
	{
		using (Game game = new Game())
		{
			game.Login();
			GameStateManager.IsCoopPlay = true;
			Board();
			Assert.Equal(expected, CoopUtil.GetContCorrection(total, local));
		}
	}

	[Fact]
	public void J34_ARefusedRoomStopsBeforeInvitesAndTheLobby()
	{
		using (Game game = new Game())
		{
			game.Login();
			GameStateManager.CoopQuestCN = 1;
			Screen_MultiplayCoop screen = new GameObject("Screen_MultiplayCoop").AddComponent<Screen_MultiplayCoop>();
			LetThrough("QUEST");
			Assert.Null(RunUpTo(game, screen.CreateRoom(new[] { 901 }), out _));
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
			game.Login();
			Assert.True(game.Send(new ReqTacticsCreateRoom { ROOM_ID = 4213, QUEST_CN = 601 }));
			GameStateManager.TacticsId = NetworkManager.ResponseCache.TACTICS.ID;
			Board();
			LetThrough("MEMBER");
			Assert.Null(RunUpTo(game, (IEnumerator)Call(CoopPlayManager.GetInst(), "ConnectReq_QuestStart"), out object ok));
			Assert.False((bool)ok);
			Assert.DoesNotContain("friend/ShowDeck", game.Server.Requests);
			Assert.Equal(0, (int)game.User["TACTICS"][0]["STATUS"]);
		}
	}

	// Home's Btn_04 changes to the multiplay scene; its top screen's Btn_pvp opens the PvP lobby, whose Btn_planning opens the
	// deck choice, whose btn_select makes the room. The rival is a second client of the Photon stand-in.
	static PhotonRemoteClient PvPRoomWithRival(Game game)
	{
		Assert.True(Scenes.Change(ESceneID.eMULTIPLAY));
		Assert.True(game.Run(() => Settled("multiplay")));
		game.Wait(0.2);
		game.Tap("Btn_pvp");
		game.Tap("Btn_planning");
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

	[Fact]
	public void J35_APvPRoomWaitsForARivalAndStartsTheBattle()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.True(game.Send(new ReqAchieveList())); // a new account's first achievements are skipped (Title_Screen); war records count from here
			using PhotonRemoteClient rival = PvPRoomWithRival(game);
			ExitGames.Client.Photon.Hashtable room = PhotonNetwork.room.customProperties;
			Assert.Equal("PvP", room["Type"]);
			Assert.Equal("0勝0敗", room["PvPRecorde"]);
			Assert.InRange((float)room["PvPLimit"] - Time.time, 3500f, 3600f);

			game.Tap("PGM_start");
			Assert.True(game.Run(() => Screen_MultiplayPvP.IsSceneChangedBattle));
			Assert.Equal(new[] { MyId, 900 }, NetworkManager.ResponseCache.FRIEND_DECK.LIST.Select(l => l.USER_ID));
			Assert.Equal(new[] { MyId, 900 }, GameStateManager.PvPUserIds);
			Assert.Equal(1, BRARIVELApp.UserData.PVPStartTimes);
			Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);
			Assert.Equal(new[] { 900 }, game.User["RIVALS"].AsArray().Select(x => (int)x));
			Assert.NotNull(rival.Last("StartPvP"));
			Assert.Equal(true, rival.Last("FinishPvPRequest")[0]);
		}
	}

	[Fact]
	public void J35_TheRoomsTimeLeftIsPublishedOnlyWhenItsWholeSecondsChange()
	{
		using (Game game = new Game())
		{
			game.Login();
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
			game.Login();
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
