/*
 * Boots from the boot scene and checks the start-up: the title scene loaded, the _System managers
 * present, and the network manager aimed at the test server.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class HostTests
{
	[Fact]
	public void BootWakesTheSystemManagersAndLoadsTheTitleScene()
	{
		using (Game game = new Game("boot"))
		{
			// Steps the engine for up to five seconds until title and its Title_Scene exist.
			Assert.True(game.Run(() => SceneManager.GetActiveScene().name == "title" && Object.FindObjectOfType<Title_Scene>() != null, 5));
			Assert.NotNull(BRARIVELApp.SharedInstance.GetComponent<BillingTrackingManager>());
			Assert.NotNull(BRARIVEL.Net.NetworkManager.SharedInstance);
			Assert.Equal(game.Server.Url, BRARIVEL.Net.NetworkManager.CurrentServerURL);
			Assert.Null(Object.FindObjectOfType<Boot_Scene>());
			Assert.NotNull(GameObject.Find("_System"));
		}
	}
}
