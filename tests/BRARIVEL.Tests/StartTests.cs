using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class StartTests
{
	static string Scene => SceneManager.GetActiveScene().name;

	// Waits until the screen shows the text (a popup's name, a label ...); gives what it shows then.
	static string Shows(Game game, string text)
	{
		string shown = null;
		Assert.True(game.Run(() => (shown = game.Show()).Contains(text)), "the screen never showed " + text + ":\n" + game.Show());
		return shown;
	}

	// A start from the boot scene as a new user: the title, its start button, the download it asks for, and the tutorial's
	// opening mission that the title chooses for a user who hasn't played it, into its area map. The account file is read back at the next
	// start, which checks the account instead of making one and downloads nothing.
	[Fact]
	public void J1_J2_StartButtonRunsTheStartUpAsANewUserWithItsDownloads()
	{
		using (Game game = new Game("boot"))
		{
			GameServer s = game.Server;
			Shows(game, "btn_start [button]");
			game.Tap("btn_start");
			string shown = Shows(game, "PopupYNDownload");
			Assert.Contains("Lab_popup \"1.00MB\"", shown);
			Assert.Equal(new[] { "server/GetPath", "url/List", "server/Status", "user/Create", "user/Login", "master/List" }, s.Requests.GetRange(0, 6));
			Assert.Equal(2000, LevelDefineManager.GetInt("WeaponDiagram_HP"));
			Assert.NotNull(AttackManager.GetAttackDataFromName("atk_front"));
			game.Tap("btn_yes");
			Shows(game, "DownloadTips(Clone)");
			Assert.True(game.Run(() => GameStateManager.Mission.CN == 1 && Scene == "areamap"));
			Assert.Equal("1", BRARIVELApp.LocalAssetListData.GetString("Sound/BGM/02_home"));
			Assert.Contains("loginbonus/Collect", s.Requests);

			string guid = BRARIVELNetwork.UserAccount.GUID;
			int id = BRARIVELNetwork.UserAccount.UserID;
			Assert.Matches("^[0-9a-f]{40}$", guid);
			Assert.Equal(guid, (string)game.User["GUID"]);
			Assert.Equal((string)game.User["USER"]["TRS_CODE"], BRARIVELApp.UserData.SearchCode);
			Assert.DoesNotContain(guid, File.ReadAllText(Path.Combine(BradeRel.Unity.CSSystem.PermanentDirectoryPath, "00000001.dat")));

			game.Wait(5);	// the asset list is saved at most every 5 s
			Program.Boot(s.Url, game.Data, "boot");
			int users = s.Users.Count, sent = s.Requests.Count;
			game.Tap("btn_start");
			Assert.True(game.Run(() => s.Requests.Skip(sent).Contains("loginbonus/Collect")));
			Assert.Equal(new[] { "server/GetPath", "url/List", "server/Status", "user/CheckAccount", "user/Login", "master/List" }, s.Requests.GetRange(sent, 6));
			Assert.DoesNotContain("PopupYNDownload", game.Show());
			Assert.Equal(id, BRARIVELNetwork.UserAccount.UserID);
			Assert.Equal(users, s.Users.Count);
		}
	}

	// A user past the tutorial goes home after the start.
	[Fact]
	public void J2_UserPastTheTutorialGoesHomeAfterTheStart()
	{
		using (Game game = new Game())
		{
			game.Server.State["newUser"]["TUTORIAL"] = new JsonArray(new JsonObject { ["CN"] = 1, ["CLEAR_COUNT"] = 1 });
			game.Tap("btn_start");
			Shows(game, "PopupYNDownload");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => Scene == "home"));
			Assert.Contains("quest/List", game.Server.Requests.Skip(game.Server.Requests.LastIndexOf("loginbonus/Collect")));
		}
	}

	// Cache clear drops the asset list and the master cache; the next start downloads both again.
	[Fact]
	public void J2_CacheClearMakesTheNextStartDownloadAgain()
	{
		using (Game game = new Game())
		{
			game.Tap("btn_start");
			Shows(game, "PopupYNDownload");
			game.Tap("btn_yes");
			Assert.True(game.Run(() => GameStateManager.Mission.CN == 1));
			game.Wait(5);
			Program.Boot(game.Server.Url, game.Data, "title");
			Assert.True(MasterDataManager.SharedInstance.ExistsLocalFile(MasterData.ID.QUEST));

			game.Tap("PGM_cache");
			Assert.Contains("Lab_popup \"Clear the cache?\"", Shows(game, "PopupYN(Clone)"));
			game.Tap("btn_yes");
			Shows(game, "Lab_popup \"The cache was cleared.\"");
			Assert.Null(BRARIVELApp.LocalAssetListData.GetString("System/LevelDefineManager"));
			Assert.False(MasterDataManager.SharedInstance.ExistsLocalFile(MasterData.ID.QUEST));
			game.Tap("btn_close");
			Assert.DoesNotContain("PopupOK", game.Show());

			game.Tap("btn_start");
			Shows(game, "PopupYNDownload");
			Assert.True(MasterDataManager.SharedInstance.ExistsLocalFile(MasterData.ID.QUEST));
			Assert.Equal("1", BRARIVELApp.LocalAssetListData.GetString("System/LevelDefineManager"));
		}
	}

	// The sound effect table that the start-up loads can be read in the frame it is loaded (again), before its Start.
	[Fact]
	public void J2_SoundTableIsReadableInTheFrameItIsLoaded()
	{
		using (Game game = new Game())
		{
			Title_Screen title = game.Login();
			Assert.True(game.Step(title, "DownloadAssetBundleFileList") && game.Step(title, "AssetManagerBoot", "System/SeDefineManager"));
			UnityEngine.Object.Instantiate(SeDefineManager.SharedInstance.gameObject);
			Assert.Equal(string.Empty, SeDefineManager.GetSeName(1));
		}
	}

	// The rule that a CheckAccount reporting the account reset (ACCOUNT 2) makes a new account.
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

	// The title's transfer button opens the code input; a known code moves this device to that user and reboots to the
	// title, whose start then logs in as that user.
	[Fact]
	public void J3_TransferCodeMovesTheDeviceToTheOtherUserAndRebootsToTitle()
	{
		using (Game game = new Game())
		{
			string guid = BRARIVELNetwork.UserAccount.GUID;
			game.Tap("PGM_transfer");
			Assert.Contains("Setup_TakeoverCode(Clone)", Shows(game, "Btn_input [button]"));
			game.Type("Lab_code_txt", "npc900");
			game.Tap("Btn_input");
			bool rebooted = false;
			Assert.True(game.Run(() => (rebooted |= Scene == "reboot") && Scene == "title"));
			Assert.DoesNotContain("Setup_TakeoverCode", Shows(game, "btn_start"));
			Assert.Equal(900, BRARIVELNetwork.UserAccount.UserID);
			Assert.Equal(900, new UserAccountInfo(Path.Combine(BradeRel.Unity.CSSystem.PermanentDirectoryPath, "00000001.dat")).UserID);
			Assert.Equal(guid, (string)game.Server.Users["900"]["GUID"]);

			int sent = game.Server.Requests.Count;
			game.Tap("btn_start");
			Shows(game, "PopupYNDownload");
			Assert.Equal(new[] { "user/CheckAccount", "user/Login" }, game.Server.Requests.GetRange(sent + 3, 2));
			Assert.Equal(900, N(game.Server.Sessions.Single().Value["USER"]));
		}
	}

	// An empty code: the server's answer shows in its popup; closing it leaves the input open and the device as it was.
	[Fact]
	public void J3_EmptyTransferCodeShowsTheServersAnswerAndKeepsTheDevice()
	{
		using (Game game = new Game())
		{
			int users = game.Server.Users.Count;
			game.Tap("PGM_transfer");
			game.Tap("Btn_input");
			Assert.Contains("Lab_popup \"Unknown transfer code.\"", Shows(game, "PopupServerResponse(Clone)"));
			game.Tap("Btn_00");
			Assert.True(game.Run(() => !game.Show().Contains("PopupServerResponse")));
			Assert.Contains("Setup_TakeoverCode(Clone)", game.Show());
			Assert.Contains("btn_start [button]", game.Show());
			Assert.False(BRARIVELNetwork.UserAccount.Exists);
			Assert.Equal(users, game.Server.Users.Count);
			game.Tap("Btn_back");
			Assert.True(game.Run(() => !game.Show().Contains("Setup_TakeoverCode")));
		}
	}

	// The server answers server/Status with a popup; its button, tapped, does what its action says: close or cancel (the
	// start fails and reboots to the title), back to the title (reboot), or retry (sent again, the start goes on).
	[Theory]
	[InlineData(NetSysDefine.ClosingAction.DISP)]
	[InlineData(NetSysDefine.ClosingAction.CANCEL)]
	[InlineData(NetSysDefine.ClosingAction.TITLE)]
	[InlineData(NetSysDefine.ClosingAction.RETRY)]
	public void J41_ServerPopupButtonDoesWhatItsActionSays(NetSysDefine.ClosingAction action)
	{
		using (Game game = new Game())
		{
			game.Server.State["popup"] = new JsonObject { ["API"] = "server/Status", ["ACTION"] = (int)action, ["MESSAGE"] = "Under maintenance" };
			game.Tap("btn_start");
			string shown = Shows(game, "PopupServerResponse(Clone)");
			Assert.Contains("Lab_popup \"Under maintenance\"", shown);
			Assert.Contains("Btn_00 [button]\n          Label \"OK\"", shown);
			game.Server.State.Remove("popup");
			game.Tap("Btn_00");
			bool rebooted = false;
			if (action == NetSysDefine.ClosingAction.RETRY) Shows(game, "PopupYNDownload");
			else Assert.True(game.Run(() => (rebooted |= Scene == "reboot") && Game.Settled("title")));
			Assert.DoesNotContain("PopupServerResponse", game.Show());
			Assert.Equal(action == NetSysDefine.ClosingAction.RETRY, game.Server.Requests.Contains("user/Create"));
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
			Assert.Contains("The session counter is out of step.", Shows(game, "PopupServerResponse(Clone)"));
			Assert.DoesNotContain("SES_ID", NetworkManager.SharedInstance.GetSessionJson());
			game.Tap("Btn_00");
			Assert.True(game.Run(done));
			Assert.True((bool)list.Current);
			Assert.Equal(new[] { "quest/List", "user/Login", "quest/List" }, game.Server.Requests.Skip(sent));
			Assert.NotEqual(N(session["ID"]), N(JsonNode.Parse(NetworkManager.SharedInstance.GetSessionJson())["SES_ID"]));
		}
	}

	static int N(JsonNode n) => int.Parse(n.ToJsonString());
}
