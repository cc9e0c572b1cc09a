using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

[Collection("Engine")]
public class NewsTests
{
	// Waits until the screen shows the text; gives what it shows then.
	static string Shows(Game game, string text)
	{
		string shown = null;
		Assert.True(game.Run(() => (shown = game.Show()).Contains(text)), "the screen never showed " + text + ":\n" + game.Show());
		return shown;
	}

	static string Page => Object.FindObjectOfType<WebViewObject>()?.Url;

	// Home as a returning user past the tutorial reaches it: the title's start button (and the download, the first time).
	// The new account skips its first achievement list, so home is reached a second time, as the next start does.
	static void Home(Game game)
	{
		typeof(Home_Screen).GetField("m_firstAchivementFlag", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);	// as a fresh process has it
		game.Server.State["newUser"]["TUTORIAL"] = new JsonArray(Enumerable.Range(1, 40).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR_COUNT"] = 1 }).ToArray());
		game.Tap("btn_start");
		game.Tap("btn_yes");
		Assert.True(game.Run(() => Settled("home") && Home_Screen.SharedInstance != null));
		game.Wait(5);	// the asset list is saved at most every 5 s
		Program.Boot(game.Server.Url, game.Data, "title");
		game.Tap("btn_start");
		Assert.True(game.Run(() => Settled("home") && Home_Screen.SharedInstance != null));
	}

	// The title's news button: url/List, then the news page in the web view; its close button closes it, and so does the
	// page's own close message.
	[Fact]
	public void J5_TitleNewsOpensTheNewsPageInTheWebView()
	{
		using (Game game = new Game())
		{
			game.Tap("PGM_news");
			Assert.Contains("ButtonClose [button]", Shows(game, "WebView(Clone)"));
			Assert.True(game.Run(() => Page != null));
			Assert.Equal(game.Server.BaseUrl + "/web/web_news", Page);
			Assert.True(Object.FindObjectOfType<WebViewObject>().Visible);
			Assert.Equal(new[] { "url/List" }, game.Server.Requests);
			game.Tap("ButtonClose");
			Assert.True(game.Run(() => !game.Show().Contains("WebView")));

			game.Tap("PGM_news");
			Assert.True(game.Run(() => Page != null));
			Object.FindObjectOfType<WebView>().CallbackEvent("WebViewClose");
			Assert.True(game.Run(() => !game.Show().Contains("WebView")));
		}
	}

	// Home opens each news page not yet read, one after another as each is closed, and only once; the launcher's news
	// button opens the news page.
	[Fact]
	public void J5_HomeOpensEachUnreadNewsOnceAndItsNewsButtonOpensTheNews()
	{
		using (Game game = new Game())
		{
			game.Server.State["notice"]["NEWS"] = JsonNode.Parse("[{\"NO\":1,\"URL\":\"{base}/web/news/1\"},{\"NO\":2,\"URL\":\"{base}/web/news/2\"}]");
			Home(game);
			Assert.True(game.Run(() => Page == game.Server.BaseUrl + "/web/news/1"));
			game.Tap("ButtonClose");
			Assert.True(game.Run(() => Page == game.Server.BaseUrl + "/web/news/2"));
			game.Tap("ButtonClose");
			Assert.True(game.Run(() => !game.Show().Contains("WebView")));

			game.Wait(5);
			Program.Boot(game.Server.Url, game.Data, "title");
			game.Tap("btn_start");
			Assert.True(game.Run(() => Settled("home") && Home_Screen.SharedInstance != null));
			game.Wait(1);
			Assert.DoesNotContain("WebView", game.Show());
			game.Tap("Btn_07");
			Assert.True(game.Run(() => Page == game.Server.BaseUrl + "/web/web_news"));
			game.Tap("ButtonClose");
			Assert.True(game.Run(() => !game.Show().Contains("WebView")));
		}
	}

	// Home's banner (home_main's btn_07) routes by its TYPE: 1 a page with the user's codes (a "brow:" one in the system
	// browser), 0 a scene. The banner turns on as home's unlock loop turns it on (SetBannerActive).
	[Theory]
	[InlineData(1, "{base}/web/event?id=3")]
	[InlineData(1, "brow:{base}/web/event?id=4")]
	[InlineData(0, "mail")]
	public void J5_BannersRouteByTypeToAPageWithTheUsersCodesOrToAScene(int type, string url)
	{
		using (Game game = new Game())
		{
			game.Server.State["notice"]["NEWS"] = new JsonArray();
			game.Server.State["notice"]["BUNNER"] = new JsonArray(new JsonObject { ["TYPE"] = type, ["ASSET_URL"] = "banner_01.png", ["URL"] = url });
			Home(game);
			string page = url.Replace("brow:", "").Replace("{base}", game.Server.BaseUrl) + "&cd=" + BRARIVELApp.UserData.InviteCode + "&hn=" + WWW.EscapeURL(BRARIVELApp.UserData.Name);
			Home_Screen.SharedInstance.GetScript<ScrollBanner>("btn_07").SetBannerActive(true);
			int n = game.Server.Requests.Count;
			game.Tap("btn_07");
			if (type == 0)
			{
				Assert.True(game.Run(() => SceneManager.GetActiveScene().name == "mail"));
				Assert.Equal(new[] { "present/List", "letter/List" }, game.Server.Requests.Skip(n).Where(r => r != "achieve/CollectReward"));
			}
			else if (url.StartsWith("brow:")) Assert.Equal(new[] { page }, Engine.OpenedURLs);
			else
			{
				Assert.True(game.Run(() => Page == page));
				game.Tap("ButtonClose");
				Assert.True(game.Run(() => !game.Show().Contains("WebView")));
			}
		}
	}

	// The rule that a gacha banner does nothing while the gacha button is locked.
	[Fact]
	public void J5_AGachaBannerWaitsForTheGachaUnlock()
	{
		using (Game game = new Game())
		{
			game.Server.State["notice"]["NEWS"] = new JsonArray();
			game.Server.State["notice"]["BUNNER"] = JsonNode.Parse("[{\"TYPE\":0,\"ASSET_URL\":\"banner_01.png\",\"URL\":\"gacha\"}]");
			Home(game);
			Home_Screen.SharedInstance.GetScript<ScrollBanner>("btn_07").SetBannerActive(true);
			TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, true);
			try { game.Tap("btn_07"); }
			finally { TutorialHomeUnlockManager.SetButtonLock(TutorialHomeUnlockManager.HomeButton.Gacha, false); }
			Assert.False(game.Run(() => game.Server.Requests.Contains("gacha/Status"), 1));
			game.Tap("btn_07");
			Assert.True(game.Run(() => SceneManager.GetActiveScene().name == "gacha"));
			Assert.Contains("gacha/Status", game.Server.Requests);
		}
	}
}
