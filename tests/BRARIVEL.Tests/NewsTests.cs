using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BRARIVEL.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game;

[Collection("Engine")]
public class NewsTests
{
	// Calls a screen's handler as a button would; an exception (a popup or view whose prefab is not written) is logged by the engine, not thrown.
	static void Tap(object o, string name, params object[] args)
	{
		try { Call(o, name, args); } catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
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
}
