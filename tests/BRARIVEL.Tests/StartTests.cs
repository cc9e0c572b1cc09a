using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void J2_StartUpRequestsRunInOrderAndFillTheCaches()
	{
		using (Game game = new Game())
		{
			game.Login();
			GameServer s = game.Server;
			Assert.Equal(new[] { "server/GetPath", "url/List", "server/Status", "user/Create", "user/Login", "master/List" }, s.Requests.GetRange(0, 6).ToArray());
			Assert.Equal(s.Url, NetworkManager.CurrentServerURL);
			Assert.Equal(s.BaseUrl + "/asset/", BRARIVELNetwork.AssetURL);
			Assert.Equal(s.BaseUrl + "/web/web_news", NetworkManager.ResponseCache.URL.GetURL("WEB_NEWS"));
			JsonNode u = game.User;
			Assert.Equal(BRARIVELNetwork.UserAccount.GUID, (string)u["GUID"]);
			Assert.Equal((string)u["USER"]["TRS_CODE"], BRARIVELApp.UserData.SearchCode);
			Assert.Equal(N(u["USER"]["STATUS"]["AP"]["MAX"]), BRARIVELApp.UserData.MaxAP);
			Assert.All(u["ITEM"].AsArray(), i => Assert.Equal(N(i["COUNT"]), BRARIVELApp.InventoryData.GetItemDataFromCN(N(i["CN"])).Count));
			Assert.Equal(u["DEMON"].AsArray().Count, BRARIVELApp.InventoryData.DemonList.Count);
			Assert.Equal(s.Master["QUEST"]["LIST"].AsArray().Count, MasterDataManager.SharedInstance.Cache.QUEST.LIST.Length);
			Assert.Equal(N(s.Sessions.Single().Value["CNT"]) + 1, N(JsonNode.Parse(NetworkManager.SharedInstance.GetSessionJson())["SES_CNT"]));
		}
	}

	[Fact]
	public void J1_DeviceIdentityIsSavedAndReadBackAtTheNextStart()
	{
		using (Game game = new Game())
		{
			game.Login();
			string guid = BRARIVELNetwork.UserAccount.GUID;
			int id = BRARIVELNetwork.UserAccount.UserID;
			Assert.Matches("^[0-9a-f]{40}$", guid);
			Assert.DoesNotContain(guid, File.ReadAllText(Path.Combine(BradeRel.Unity.CSSystem.PermanentDirectoryPath, "00000001.dat")));
			Program.Boot(game.Server.Url, game.Data, "title");
			Assert.Equal(guid, BRARIVELNetwork.UserAccount.GUID);
			Assert.Equal(id, BRARIVELNetwork.UserAccount.UserID);
			int users = game.Server.Users.Count, sent = game.Server.Requests.Count;
			game.Login();
			Assert.Equal(new[] { "server/GetPath", "url/List", "server/Status", "user/CheckAccount", "user/Login", "master/List" }, game.Server.Requests.GetRange(sent, 6).ToArray());
			Assert.Equal(users, game.Server.Users.Count);
			Assert.NotNull(MasterDataManager.SharedInstance.Cache.QUEST);
		}
	}

	[Fact]
	public void J2_AccountThatCheckAccountReportsResetIsMadeAgain()
	{
		using (Game game = new Game())
		{
			game.Login();
			string guid = BRARIVELNetwork.UserAccount.GUID;
			int id = BRARIVELNetwork.UserAccount.UserID;
			game.Server.Users.Remove(id.ToString());
			Program.Boot(game.Server.Url, game.Data, "title");
			int sent = game.Server.Requests.Count;
			game.Login();
			Assert.Equal(new[] { "user/CheckAccount", "user/Create", "user/Login" }, game.Server.Requests.GetRange(sent + 3, 3).ToArray());
			Assert.NotEqual(guid, BRARIVELNetwork.UserAccount.GUID);
			Assert.NotEqual(id, BRARIVELNetwork.UserAccount.UserID);
			Assert.Equal(BRARIVELNetwork.UserAccount.GUID, (string)game.User["GUID"]);
		}
	}

	[Fact]
	public void J2_StartUpFetchesTheBootBundlesAndCacheClearDropsAssetListAndMasterCache()
	{
		using (Game game = new Game())
		{
			Title_Screen title = game.Login();
			Assert.True(game.Step(title, "DownloadAssetBundleFileList"));
			NetworkManager.SharedInstance.StartCoroutine((IEnumerator)typeof(Title_Screen).GetMethod("AssetManagerBoot", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(string[]) }).Invoke(title, new object[] { new[] { "System/LevelDefineManager" } }));
			Assert.True(game.Run(() => BRARIVELApp.LocalAssetListData.GetString("System/LevelDefineManager") == "1"));
			Assert.True(File.Exists(ClientDefine.AssetBundleDirectory + MD5.ComputeHash("System/LevelDefineManager")));
			Assert.True(MasterDataManager.SharedInstance.ExistsLocalFile(MasterData.ID.QUEST));

			BRARIVELApp.SharedInstance.DeleteLocalAssetList();
			MasterDataManager.SharedInstance.DebugDeleteAllMasterData();
			Assert.Null(BRARIVELApp.LocalAssetListData.GetString("System/LevelDefineManager"));
			Assert.False(MasterDataManager.SharedInstance.ExistsLocalFile(MasterData.ID.QUEST));
			Assert.True(game.Step(title, "DownloadMasterData"));
			Assert.True(MasterDataManager.SharedInstance.ExistsLocalFile(MasterData.ID.QUEST));
		}
	}

	[Fact]
	public void J3_TransferCodeMovesTheDeviceToTheOtherUserAndRebootsToTitle()
	{
		using (Game game = new Game())
		{
			game.Login();
			string guid = BRARIVELNetwork.UserAccount.GUID;
			int own = BRARIVELNetwork.UserAccount.UserID;
			NetworkManager.SharedInstance.StartCoroutine(Transfer("npc900"));
			bool rebooted = false;
			Assert.True(game.Run(() => (rebooted |= SceneManager.GetActiveScene().name == "reboot") && SceneManager.GetActiveScene().name == "title"));
			Assert.Equal(900, BRARIVELNetwork.UserAccount.UserID);
			Assert.Equal(900, new UserAccountInfo(Path.Combine(BradeRel.Unity.CSSystem.PermanentDirectoryPath, "00000001.dat")).UserID);
			Assert.Equal(guid, (string)game.Server.Users["900"]["GUID"]);
			Assert.Null(game.Server.Users[own.ToString()]["GUID"]);
			game.Login();
			Assert.Equal(900, N(game.Server.Sessions.Single().Value["USER"]));
		}
	}

	[Fact]
	public void J3_WrongTransferCodeKeepsTheAccount()
	{
		using (Game game = new Game())
		{
			game.Login();
			int own = BRARIVELNetwork.UserAccount.UserID;
			Func<bool> done = game.Start(Transfer("nope"));
			game.TapServerPopup();
			Assert.True(game.Run(done));
			Assert.Equal("", SceneManager.GetActiveScene().name);
			Assert.Equal(own, BRARIVELNetwork.UserAccount.UserID);
			Assert.Equal(BRARIVELNetwork.UserAccount.GUID, (string)game.Server.Users[own.ToString()]["GUID"]);
		}
	}

	[Theory]
	[InlineData(NetSysDefine.ClosingAction.DISP, false, "")]
	[InlineData(NetSysDefine.ClosingAction.RETRY, true, "")]
	[InlineData(NetSysDefine.ClosingAction.HOME, false, "home")]
	[InlineData(NetSysDefine.ClosingAction.TITLE, null, "title")]
	public void J41_ServerPopupButtonDoesWhatItsActionSays(NetSysDefine.ClosingAction action, bool? ok, string scene)
	{
		using (Game game = new Game())
		{
			game.Login();
			game.Server.State["popup"] = new JsonObject { ["API"] = "quest/List", ["ACTION"] = (int)action, ["MESSAGE"] = "Under maintenance" };
			IEnumerator list = APIHelper.ReqCommon<ReqQuestList>();
			Func<bool> done = game.Start(list);
			Assert.Equal("Under maintenance", game.TapServerPopup(() => game.Server.State.Remove("popup")));
			Assert.True(game.Run(() => (ok == null || done()) && SceneManager.GetActiveScene().name == scene));
			Assert.Equal(ok, done() ? (bool)list.Current : (bool?)null);
		}
	}

	[Fact]
	public void J41_BadSessionCounterDropsTheSessionAndTheClientLogsInAgain()
	{
		using (Game game = new Game())
		{
			game.Login();
			JsonNode session = game.Server.Sessions.Single().Value;
			session["CNT"] = N(session["CNT"]) + 5;
			int sent = game.Server.Requests.Count;
			IEnumerator list = APIHelper.ReqCommon<ReqQuestList>();
			Func<bool> done = game.Start(list);
			game.TapServerPopup(() => Assert.DoesNotContain("SES_ID", NetworkManager.SharedInstance.GetSessionJson()));
			Assert.True(game.Run(done));
			Assert.True((bool)list.Current);
			Assert.Equal(new[] { "quest/List", "user/Login", "quest/List" }, game.Server.Requests.Skip(sent));
			Assert.NotEqual(N(session["ID"]), N(JsonNode.Parse(NetworkManager.SharedInstance.GetSessionJson())["SES_ID"]));
		}
	}

	// Setup_TakeoverCode's own transfer step, as its input button starts it.
	static IEnumerator Transfer(string code) => (IEnumerator)Call(new GameObject("Setup_TakeoverCode").AddComponent<Setup_TakeoverCode>(), "Transfer", code);

	static int N(JsonNode n) => int.Parse(n.ToJsonString());
}
