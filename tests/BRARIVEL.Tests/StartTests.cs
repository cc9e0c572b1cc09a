using BRARIVEL.Net;
using Xunit;

[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void J2_StartUpRequestsRunInOrderAndFillTheCaches()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.Equal(new[] { "server/GetPath", "url/List", "server/Status", "user/Create", "user/Login", "master/List" }, game.Server.Requests.GetRange(0, 6).ToArray());
			Assert.NotNull(BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST);
			Assert.NotNull(NetworkManager.ResponseCache.INVENTORY);
		}
	}
}
