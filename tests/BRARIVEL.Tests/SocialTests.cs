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
	static JsonObject Present(int id, string kind, int cn, int count) => Json("{'ID':" + id + ",'ICON':0,'TITLE':'Gift','MESSAGE':'Gift','PRESENT_DATE':'2016/01/01 00:00:00','CONTAINER':{'" + kind + "':[{'CN':" + cn + ",'COUNT':" + count + "}]}}");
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

	static void Refused(Game g, string code, ReqBase r)
	{
		LetThrough(code);
		Assert.False(g.Send(r));
	}

	// The co-op board as the coop_lobby scene holds it: CoopPlayManager builds the map of the quest; PhotonDataBase stands
	// where its prefab (engine data, not written) would be made.
	static PhotonDataBase Board()
	{
		GameStateManager.CoopQuestCN = 601;
		if (CoopPlayManager.GetInst() == null) new GameObject("CoopPlayManager").AddComponent<CoopPlayManager>();
		return new GameObject("PhotonDataBase").AddComponent<PhotonDataBase>();
	}

	// UpdateView_CreatePvPRoom makes the room; its time sync's callback then stops at the room view's prefab and the queue
	// with it. Reset frees the queue; IsPvP is what the rest of that callback sets.
	static Screen_MultiplayPvP PvPRoom(Game g)
	{
		Screen_MultiplayPvP screen = new GameObject("Screen_MultiplayPvP").AddComponent<Screen_MultiplayPvP>();
		Assert.True(g.Run(() => PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby && PhotonNetwork.player.customProperties["UserId"] as string == MyId.ToString()));
		screen.UpdateView_CreatePvPRoom();
		Assert.True(g.Run(() => PhotonNetwork.inRoom && NetworkManager.RecentResponseCache?.FRIEND != null));
		NetworkManager.Reset();
		GameStateManager.IsPvP = true;
		return screen;
	}

	[Fact]
	public void J32_LettersAndPresentsAreListedOpenedSentAndClaimed()
	{
		using (Game game = new Game())
		{
			game.Login();
			JsonObject me = game.User;
			me["LETTER"].AsArray().Add(Letter(90001));
			me["LETTER"].AsArray().Add(Letter(90002));
			me["PRESENT"].AsArray().Add(Present(90003, "DEMON", 1002, 1));
			foreach (IEnumerator request in Screen_Mail.GetRequestList()) Assert.True((bool)game.Do(request));
			Assert.Equal(2, BRARIVELApp.UserData.PresentCount);
			Assert.Equal(2, NetworkManager.ResponseCache.LETTER.CloseLetterCount());

			Assert.True((bool)game.Do(APIHelper.ReqLetterOpen(90001)));
			Assert.Equal(1, NetworkManager.ResponseCache.LETTER.CloseLetterCount());
			Assert.True((bool)game.Do(APIHelper.ReqLetterOpen(0)));
			Assert.Equal(0, BRARIVELApp.UserData.NotReadLetterCount);
			Assert.All(me["LETTER"].AsArray(), l => Assert.Equal(1, (int)l["OPENED"]));

			Assert.True((bool)game.Do(APIHelper.ReqLetterSend(900, "Thanks", "Re: Hi")));
			Assert.Equal("Re: Hi", (string)User(game, 900)["LETTER"][0]["TITLE"]);
			Assert.Equal(MyId, (int)User(game, 900)["LETTER"][0]["SEND"]["USER_ID"]);

			View_MailPresent view = new GameObject("View_MailPresent").AddComponent<View_MailPresent>();
			Assert.True((bool)game.Do(APIHelper.ReqPresentOpen(90003)));
			Assert.Equal(new[] { "Pixie 1体" }, (string[])Call(view, "GetPresentName"));
			Assert.Contains(BRARIVELApp.InventoryData.DemonList, d => d.CN == 1002);
			Assert.True((bool)game.Do(APIHelper.ReqPresentOpenMulti(NetworkManager.ResponseCache.PRESENT.LIMIT, null)));
			Assert.Equal(new[] { "Free Sephirah 5個" }, (string[])Call(view, "GetPresentName"));
			Assert.False((bool)Call(view, "GetPresentPartially"));
			Assert.Equal(0, BRARIVELApp.UserData.PresentCount);
			Assert.Empty(me["PRESENT"].AsArray());
		}
	}

	[Fact]
	public void J32_ClaimAllLeavesTheExcludedAndWhatDoesNotFit()
	{
		using (Game game = new Game())
		{
			game.Login();
			JsonObject me = game.User;
			me["LIMIT"]["DEMON"] = me["DEMON"].AsArray().Count;
			me["PRESENT"] = new JsonArray(Present(90001, "ITEM", 30004, 100), Present(90002, "ITEM", 30004, 50), Present(90003, "DEMON", 1002, 1));
			int yen = BRARIVELApp.InventoryData.Yen;
			View_MailPresent view = new GameObject("View_MailPresent").AddComponent<View_MailPresent>();
			Assert.True((bool)game.Do(APIHelper.ReqPresentOpenMulti(100, new[] { 90002 })));
			Assert.Equal(yen + 100, BRARIVELApp.InventoryData.Yen);
			Assert.False((bool)Call(view, "GetNothing"));
			Assert.True((bool)Call(view, "GetPresentPartially"));
			Assert.Equal(new[] { 90002, 90003 }, Ids(game.User["PRESENT"]));

			Assert.True((bool)game.Do(APIHelper.ReqPresentOpen(90003)));
			Assert.True((bool)Call(view, "GetNothing"));
			Assert.Equal(2, NetworkManager.ResponseCache.PRESENT.COUNT);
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

	[Fact]
	public void J33_FriendsAreFoundRequestedAcceptedShownAndRemoved()
	{
		using (Game game = new Game())
		{
			game.Login();
			Friend_Screen_Top screen = new GameObject("Friend_Screen_Top").AddComponent<Friend_Screen_Top>();
			ResFriend.Friend found = null;
			screen.OnFriendSearchCode("F000900", f => found = f);
			Assert.True(game.Run(() => found != null));
			Assert.Equal(900, found.ID);
			Assert.Equal(0, found.CORRELATION);

			Assert.True(game.Send(new ReqFriendRequest { DIVISION = 1, TARGET = new[] { found.ID } }));
			Assert.Equal(900, BRARIVELApp.FriendData.REQUEST.LIST.Single().ID);
			Assert.Contains(MyId, User(game, 900)["RECV"].AsArray().Select(x => (int)x));

			User(game, 901)["SENT"].AsArray().Add(MyId);
			game.User["RECV"].AsArray().Add(901);
			Assert.True(game.Send(new ReqFriendList { FILTER = new[] { 1, 2, 3 } }));
			Assert.Equal(901, BRARIVELApp.FriendData.RECIEVE.LIST.Single().ID);
			Assert.True(game.Send(new ReqFriendHandShake { TARGET = new[] { 901 } }));
			Assert.Equal(1, BRARIVELApp.FriendData.LIST.Single(f => f.ID == 901).CORRELATION);
			Assert.Equal(0, BRARIVELApp.FriendData.RECIEVE.COUNT);
			Assert.Contains(MyId, User(game, 901)["FRIEND"].AsArray().Select(x => (int)x));

			User(game, 901)["USER"]["WAR_RECORD"] = Json("{'L':[{'CN':20002,'VALUE':7}]}")["L"].DeepClone();
			Assert.True(game.Send(new ReqFriendShowHistory { LIST = new[] { new BRARIVEL.Net.Classes.Friend.User { USER_ID = 901 } } }));
			Assert.Equal(7, NetworkManager.ResponseCache.FRIEND_WAR_RECORD.LIST.Single(l => l.USER_ID == 901).WAR_RECORD.Single(r => r.CN == 20002).VALUE);

			Assert.True(game.Send(new ReqFriendRefuse { TARGET = new[] { 900 } }));
			Assert.Equal(0, BRARIVELApp.FriendData.REQUEST.COUNT);
			Assert.Empty(User(game, 900)["RECV"].AsArray());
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
				v["FRIEND"].AsArray().Add(MyId);
				game.User["FRIEND"].AsArray().Add(id);
			}
			Assert.True(game.Send(new ReqFriendList { FILTER = new[] { 1, 2, 3 } }));
			SortData sort = new SortData("FriendItemList", sortType, order);
			List<Transform> rows = BRARIVELApp.FriendData.LIST.Select(f => { Transform t = new GameObject(sort.SortScoreName(f)).transform; new GameObject(f.NAME).transform.parent = t; return t; }).ToList();
			rows.Sort(sort.SortByNumericNameDesc);
			Assert.Equal(expected, rows.Select(t => t.GetChild(0).name).ToArray());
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
			Friend_Screen_Top screen = new GameObject("Friend_Screen_Top").AddComponent<Friend_Screen_Top>();
			bool found = false;
			LetThrough("CODE");
			screen.OnFriendSearchCode(code ?? (string)game.User["USER"]["INV_CODE"], f => found = true);
			Assert.True(game.Run(() => NetworkManager.RecentResponseCache?.API?.ERROR_CODE == "CODE" && !NetworkManager.IsExec));
			Assert.False(found);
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

	[Fact]
	public void J34_ACoopRoomIsMadeItsInviteSentAndItsBoardShared()
	{
		using (Game game = new Game())
		{
			game.Login();
			GameStateManager.CoopQuestCN = 601;
			Screen_MultiplayCoop screen = new GameObject("Screen_MultiplayCoop").AddComponent<Screen_MultiplayCoop>();
			Assert.IsType<NullReferenceException>(RunUpTo(game, screen.CreateRoom(new[] { 901 }), out _));
			JsonNode tactics = game.User["TACTICS"][0];
			Assert.Equal(GameStateManager.TacticsId, (int)tactics["ID"]);
			Assert.Equal(int.Parse(GameStateManager.CoopRoomID), (int)tactics["ROOM_ID"]);
			Assert.Equal(GameStateManager.TacticsId, (int)User(game, 901)["RECRUIT"][0]["TACTICS_ID"]);

			bool? lobby = null;
			screen.ConnectLobby(ok => lobby = ok);
			Assert.True(game.Run(() => lobby != null) && lobby.Value);
			Assert.Equal(MyId, PhotonNetwork.player.customProperties["UserId"]);
			Screen_MultiplayCoop.PhotonLobby.CreateRoom("CoopRoom_" + GameStateManager.CoopRoomID, 4);
			Assert.True(game.Run(() => CoopPlayManager.GetInst() != null));
			Assert.True(GameStateManager.IsCoopPlay);
			Assert.Equal(new[] { 1, 5, 7 }, CoopPlayManager.CurrentMap.SearchRoute(1, 7));
			Assert.Equal(new[] { 3, 6, 7 }, CoopPlayManager.CurrentMap.SearchRoute(3, 7, new List<int> { 5 }));
			Assert.Empty(CoopPlayManager.CurrentMap.SearchRoute(1, 7, new List<int> { 5 }));

			PhotonDataBase db = Board();
			Assert.True(game.Run(() => db.GetLocalPlayerNum() == PhotonDataBase.ePlayerNum.PLAYER0));
			db.SetIsAttackArr(new[] { true, false, false, false });
			db.SetTouchedSpotIdArr(new[] { 5, -1, -1, -1 });
			Assert.Equal(new[] { true, false, false, false }, db.GetIsAttackArr());
			Assert.Equal(new[] { 5, -1, -1, -1 }, (int[])PhotonNetwork.room.customProperties["touchedSpotIdArr"]);
			Assert.Equal(new string[3], db.GetBattleLogArr());
			Assert.True(PhotonNetwork.room.customProperties.ContainsKey("battleLogArr"));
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

	[Fact]
	public void J35_APvPRoomStartsABattleAndRecordsItsEnd()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.True(game.Send(new ReqAchieveList())); // a new account's first achievements are skipped (Title_Screen); war records count from here
			Screen_MultiplayPvP screen = PvPRoom(game);
			ExitGames.Client.Photon.Hashtable room = PhotonNetwork.room.customProperties;
			Assert.Equal("PvP", room["Type"]);
			Assert.Equal(PhotonNetwork.room.name, room["RoomId"]);
			Assert.Equal("0勝0敗", room["PvPRecorde"]);
			new GameObject("View_MultiplayPvPRoomTop").AddComponent<View_MultiplayPvPRoomTop>();
			Assert.True(game.Run(() => room.ContainsKey("PvPLimit")));
			Assert.InRange((float)room["PvPLimit"] - Time.time, 3599f, 3600f);

			screen.StartPvP();
			Assert.True(game.Run(() => Screen_MultiplayPvP.IsSceneChangedBattle));
			Assert.Equal(MyId, NetworkManager.ResponseCache.FRIEND_DECK.LIST[0].USER_ID);
			Assert.Equal(MyId, GameStateManager.PvPUserIds[0]);
			Assert.Equal(1, BRARIVELApp.UserData.PVPStartTimes);
			Assert.Equal(15, (int)game.User["USER"]["STATUS"]["AP"]["NOW"]);

			BattleMain battle = new GameObject("BattleMain").AddComponent<BattleMain>();
			Assert.True((bool)game.Do((IEnumerator)Call(battle, "NetEndPvPBattle")));
			Assert.Equal("1勝0敗", GameStateManager.UserData.GetPvPRecorde());
			Assert.Null(game.User["RIVALS"]);
		}
	}

	[Fact]
	public void J35_TheRoomsTimeLeftIsPublishedOnlyWhenItsWholeSecondsChange()
	{
		using (Game game = new Game())
		{
			game.Login();
			PvPRoom(game);
			View_MultiplayPvPRoomTop view = new GameObject("View_MultiplayPvPRoomTop").AddComponent<View_MultiplayPvPRoomTop>();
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
			Screen_MultiplayPvP screen = PvPRoom(game);
			JsonNode ap = game.User["USER"]["STATUS"]["AP"];
			ap["NOW"] = 0;
			ap["RECV_LAST"] = DateTimeOffset.UtcNow.ToOffset(TimeSpan.FromHours(9)).ToString("yyyy/MM/dd HH:mm:ss");
			LetThrough("AP");
			screen.StartPvP();
			Assert.True(game.Run(() => game.Server.Requests.Last() == "pvp/BattleStart" && !NetworkManager.IsExec));
			game.Run(() => false, 0.5);
			Assert.False(Screen_MultiplayPvP.IsSceneChangedBattle);
			Assert.Empty(game.User["USER"]["WAR_RECORD"].AsArray());
		}
	}
}
