using System;
using System.Linq;
using System.Text.Json.Nodes;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using UnityEngine;
using Xunit;
using static Game;

[Collection("Engine")]
public class DemonTests
{
	[Fact]
	public void Issue8_DeckEditListFollowsTheSavedSort()
	{
		using (Game game = Login(1))
		{
			new SortData("DeckeditDemonItemList") { SortType = "レベル", OrderType = "降順" }.Save();
			SortData sort = new SortData("DeckeditDemonItemList");
			UIGrid grid = new GameObject("OwnGrid").AddComponent<UIGrid>();
			foreach (int level in new[] { 2, 7, 5 }) new GameObject(sort.SortScoreName(new DemonData(1001, level))).transform.parent = grid.transform;
			grid.sorting = UIGrid.Sorting.Custom;
			grid.onCustomSort = sort.SortByNumericNameDesc;
			Assert.Equal(new[] { 7, 5, 2 }, grid.GetChildList().Select(t => int.Parse(t.name.Substring(0, 16))));
		}
	}

	[Fact]
	public void J17_DeckEditSavesTheDeckThroughFormation()
	{
		using (Game game = Login(2))
		{
			Deckedit_Screen_Edit screen = EditDeck(2);
			screen.gameObject.SendMessage("DidTapOk");
			Assert.True(game.Run(() => NetworkManager.ResponseCache.DECK.GetDeckListFromNo(2).DEMON.Length == 2));
			Assert.Equal(new[] { 1, 2 }, NetworkManager.ResponseCache.DECK.GetDeckListFromNo(2).DEMON.Select(d => d.DISP));
			Assert.Equal(BRARIVELApp.InventoryData.DemonList.Select(d => d.ID), game.User["DECK"]["LIST"][1]["DEMON"].AsArray().Select(d => (int)d["ID"]));
			Assert.True(NetworkManager.ResponseCache.DECK.IsDeckJoin(BRARIVELApp.InventoryData.DemonList[1]));
		}
	}

	[Theory]
	[InlineData(4, 23, true)]
	[InlineData(4, 22, false)]
	[InlineData(0, 23, false)]
	public void J17_DeckIsSentOnlyWithADemonAndWithinItsCost(int imps, int capacity, bool sent)
	{
		using (Game game = Login(imps, 0, s => s.Master["USER"]["RANK"][0]["DECK"]["CAPACITY"] = capacity))
		{
			Deckedit_Screen_Edit screen = EditDeck(2);
			Assert.Equal(imps + 1, Enumerable.Range(1, 15).Count(i => screen.GetUnitDataFromDeckIndex(i) != null));
			screen.gameObject.SendMessage("DidTapOk");
			Assert.Equal(sent, game.Run(() => game.Server.Requests.Contains("deck/Formation"), sent ? 20 : 1));
		}
	}

	[Theory]
	[InlineData("DidTapBuildup", typeof(MajinBuildup_Scene))]
	[InlineData("DidTapLimitbreak", typeof(MajinLimitbreak_Scene))]
	[InlineData("DidTapEvolution", typeof(MajinEvolution_Scene))]
	[InlineData("DidTapSell", typeof(MajinSell_Scene))]
	public void J18_HubButtonsOpenTheirScenes(string button, Type scene)
	{
		using (Game game = new Game())
		{
			Ui<MajinTop_Screen_Top>().gameObject.SendMessage(button);
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType(scene) != null));
		}
	}

	[Fact]
	public void J19_ForgeDemonRaisesLevelAndStats()
	{
		using (Game game = Login(1))
		{
			DemonData imp = BRARIVELApp.InventoryData.DemonList[0];
			Assert.True(Send(game, new ReqInventoryForgeDemon { DEMON_ID = imp.ID, MATERIAL_LIST = BRARIVELApp.InventoryData.MaterialList.Select(m => m.ID).ToArray() }));
			DemonData forged = BRARIVELApp.InventoryData.GetDemonDataFromID(imp.ID);
			Assert.Equal((3, 200, 188, 37), (forged.Level, forged.Exp, forged.HP, forged.Power));
			Assert.Empty(BRARIVELApp.InventoryData.MaterialList);
			Assert.Equal(10000 - 3, BRARIVELApp.InventoryData.Yen);
			Assert.Equal(3, (int)game.User["DEMON"][0]["LEVEL"]["LEVEL"]);
		}
	}

	[Theory]
	[InlineData(0, 1, 100, 50)]
	[InlineData(199, 2, 144, 1)]
	[InlineData(4050, 10, 500, 0)]
	public void J19_LevelAndStatsFollowExperience(int exp, int level, int hp, int next)
	{
		using (Game game = Login(1))
		{
			DemonData imp = BRARIVELApp.InventoryData.DemonList[0].Clone();
			imp.Exp = exp;
			imp.UpdateLevel(imp.ExpLevel);
			Assert.Equal((level, hp, next), (imp.Level, imp.HP, imp.ExpNext));
		}
	}

	[Fact]
	public void J20_LimitBreakRaisesTheLevelCap()
	{
		using (Game game = Login(2))
		{
			MajinLimitbreak_Screen_Top screen = LimitBreak(BRARIVELApp.InventoryData.DemonList[0]);
			Assert.True((bool)Call(screen, "IsExecution"));
			MstPrice.Item price = MasterDataManager.SharedInstance.Cache.PRICE.GetDataFromCN(screen.BaseMajin.MstData.AROUSE_PRICE);
			BRARIVEL.Net.Classes.Arouse arouse = new BRARIVEL.Net.Classes.Arouse { DEMON_ID = screen.BaseMajin.ID, STUFF_DEMON_ID = BRARIVELApp.InventoryData.DemonList[1].ID, ITEM_CN = price.CN };
			Assert.True(Send(game, new ReqInventoryArouseDemon { AROUSE = new[] { arouse } }));
			DemonData broken = BRARIVELApp.InventoryData.GetDemonDataFromID(screen.BaseMajin.ID);
			Assert.Equal((15, 1, true), (broken.LvLimit, broken.LimitBreakCount, broken.IsLimitBreak));
			Assert.Single(BRARIVELApp.InventoryData.DemonList);
			Assert.Equal(15, (int)game.User["DEMON"][0]["LEVEL"]["CAP"]);
			Assert.Equal(10000 - price.Yen, BRARIVELApp.InventoryData.Yen);
			Assert.False((bool)Call(LimitBreak(broken), "IsExecution"));
		}
	}

	[Theory]
	[InlineData(1, false, 10000, false)]
	[InlineData(2, true, 10000, false)]
	[InlineData(2, false, 499, false)]
	[InlineData(2, false, 500, true)]
	public void J20_LimitBreakNeedsAFreeCopyAndTheYen(int imps, bool copyInDeck, int yen, bool possible)
	{
		using (Game game = Login(imps, 0, s => Give(s, "ITEM", 30004, yen)))
		{
			if (copyInDeck) Assert.True(Send(game, Formation(2, BRARIVELApp.InventoryData.DemonList[1])));
			Assert.Equal(possible, (bool)Call(LimitBreak(BRARIVELApp.InventoryData.DemonList[0]), "IsExecution"));
		}
	}

	[Fact]
	public void J21_EvolutionReplacesThePartWithItsMaterials()
	{
		using (Game game = Login(1, 1))
		{
			DemonData imp = BRARIVELApp.InventoryData.DemonList[0], pixie = BRARIVELApp.InventoryData.DemonList[1];
			DemonPartsData target = new DemonPartsData(100102, 1, 40);
			Assert.True((bool)Call(EvolutionTree(imp), "IsMaterialComplete", target));
			Assert.True(new EvolutionItemData(pixie).IsCanUsed(100201));
			Assert.False(BRARIVELApp.LibraryData.IsDemonPartsEvolutionRegister(100102));
			int category = imp.DemonPartsList.First(p => p != null && p.IsEvolutionTree).Category;
			Assert.True(Send(game, new ReqInventoryEvolveDemonParts { DEMON_ID = imp.ID, CATEGORY = category, ADV_PARTS_CN = target.CN, DEMON_LIST = new long[] { pixie.ID }, PARTS_LIST = new long[0] }));
			DemonData evolved = BRARIVELApp.InventoryData.GetDemonDataFromID(imp.ID);
			Assert.Equal(100102, evolved.DemonPartsList[category].CN);
			Assert.True(evolved.IsEvolution);
			Assert.Null(BRARIVELApp.InventoryData.GetDemonDataFromID(pixie.ID));
			Assert.Equal(10000 - 200, BRARIVELApp.InventoryData.Yen);
			Assert.True(BRARIVELApp.LibraryData.IsDemonPartsEvolutionRegister(100102));
			Assert.Equal(100102, (int)game.User["DEMON"][0]["MASS"][0]["PARTS_CN"]);
		}
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void J21_MaterialsSkipTheBaseAndLockedDemons(bool locked, int count)
	{
		using (Game game = Login(1, 1))
		{
			BRARIVELApp.InventoryData.DemonList[1].UpdateCustody(locked);
			MajinEvolutionTree_View tree = EvolutionTree(BRARIVELApp.InventoryData.DemonList[0]);
			Assert.Equal(count, (int)Call(tree, "GetMaterialStockCount", 100201));
			Assert.Equal(count > 0, (bool)Call(tree, "IsMaterialComplete", new DemonPartsData(100102, 1, 40)));
		}
	}

	[Fact]
	public void J22_SellPaysTheVendTotal()
	{
		using (Game game = Login(3))
		{
			MajinSell_Screen_Top screen = Ui<MajinSell_Screen_Top>();
			DemonData[] sold = BRARIVELApp.InventoryData.DemonList.Skip(1).ToArray();
			foreach (DemonData d in sold)
			{
				Majin_ListItem_Majin item = new GameObject("item").AddComponent<Majin_ListItem_Majin>();
				item.transform.parent = screen.transform;
				Set(item, "m_majin", d);
				Set(item, "bSelect", true);
			}
			Assert.Equal(200, (int)Call(screen, "GetSellPrice"));
			screen.gameObject.SendMessage("SellPlay");
			Assert.True(game.Run(() => BRARIVELApp.InventoryData.DemonList.Count == 1));
			Assert.Equal(10000 + 200, BRARIVELApp.InventoryData.Yen);
			Assert.Single(game.User["DEMON"].AsArray());
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void J22_DemonsInADeckOrLockedAreNotSold(bool locked)
	{
		using (Game game = Login(2))
		{
			DemonData demon = BRARIVELApp.InventoryData.DemonList[locked ? 1 : 0];
			if (locked) Assert.True(Send(game, new ReqInventoryCustodyDemon { DEMON = new[] { new BRARIVEL.Net.Classes.Custody { ID = demon.ID, CUSTODY = 1 } } }));
			Assert.True(NetworkManager.ResponseCache.DECK.IsDeckJoin(demon) || BRARIVELApp.InventoryData.GetDemonDataFromID(demon.ID).Custody);
			Assert.False(Send(game, new ReqInventoryVendDemon { DEMON = new[] { new BRARIVEL.Net.Classes.Vend.Demon { ID = demon.ID } }, DEMON_PARTS = new BRARIVEL.Net.Classes.Vend.DemonParts[0] }));
			Assert.NotNull(BRARIVELApp.InventoryData.GetDemonDataFromID(demon.ID));
			Assert.Equal(10000, BRARIVELApp.InventoryData.Yen);
		}
	}

	[Fact]
	public void J23_ExchangeTradesWithinStockForItsPrice()
	{
		using (Game game = Login(1))
		{
			Scenes.Change(ESceneID.eMAJIN_EXCHANGE);
			Assert.True(game.Run(() => game.Server.Requests.Contains("shop/List")));
			Assert.True(game.Run(() => NetworkManager.ResponseCache.SHOP?.GetDataFromCN(41) != null));
			MstShop.List offer = MasterDataManager.SharedInstance.Cache.SHOP.LIST.Single(s => s.TYPE == 6 && s.IsOpen(NetworkManager.ServerTime.DateTime));
			MajinExchangeData data = new MajinExchangeData(offer);
			ItemData price = (ItemData)data.PriceList.Single();
			Assert.Equal((3, 1002, 30002, 10), (data.Stock, ((DemonData)data.ExchangeData).CN, price.CN, price.Count));
			Assert.True(Send(game, new ReqShopBuy { LIST = new[] { new BRARIVEL.Net.Classes.Shop.Buy.List { COM_CN = offer.CN, COUNT = 2 } } }));
			Assert.Equal(1, new MajinExchangeData(offer).Stock);
			Assert.Equal(2, (int)game.User["SHOP"]["41"]["BOUGHT"]);
			Assert.Equal(100 - 2 * 10, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(30002));
			Assert.Equal(2, BRARIVELApp.InventoryData.DemonList.Count(d => d.CN == 1002));
		}
	}

	[Fact]
	public void J23_ExchangeSceneStaysClosedOutsideItsPeriod()
	{
		using (Game game = Login(1, 0, s => s.Master["SHOP"]["LIST"].AsArray().Single(e => (int)e["TYPE"] == 6)["CLOSE_DATE"] = "2016/01/31 23:59:59"))
		{
			Scenes.Change(ESceneID.eMAJIN_EXCHANGE);
			Assert.False(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinExchange_Scene>() != null, 2));
			Assert.DoesNotContain("shop/List", game.Server.Requests);
		}
	}

	[Theory]
	[InlineData(6, "2016/01/01 00:00:00", true)]
	[InlineData(6, "2016/01/31 23:59:59", true)]
	[InlineData(6, "2016/02/01 00:00:00", false)]
	[InlineData(6, "2015/12/31 23:59:59", false)]
	[InlineData(1, "2016/01/15 00:00:00", false)]
	public void J23_ExchangeIsOpenFromOpenToCloseInclusive(int type, string time, bool open)
	{
		MstShop shop = new MstShop { LIST = new[] { new MstShop.List { TYPE = type, OPEN_DATE = "2016/01/01 00:00:00", CLOSE_DATE = "2016/01/31 23:59:59" } } };
		Assert.Equal(open, shop.IsExchangeOpen(DateTime.Parse(time)));
	}

	[Fact]
	public void J24_DictionaryShowsTheFamiliesWithAKnownDemon()
	{
		using (Game game = Login(1))
		{
			bool? error = null;
			MajinDetails_Screen.ReqLibrary(e => error = e);
			Assert.True(game.Run(() => error == false));
			Assert.Equal(new[] { 1001 }, BRARIVELApp.LibraryData.DEMON.Select(d => d.CN));
			string[] names = MasterDataManager.SharedInstance.Cache.DEMON.FAMILY.OrderBy(f => f.CN).Select(f =>
			{
				MajinDictionaly_ListItem_Majin item = Ui<MajinDictionaly_ListItem_Majin>("Lab_number:UILabel", "element:UISprite", "frame:UISprite", "Lab_name:UILabel", "icon:UITexture", ":UIButton");
				item.Init(f);
				return item.GetScript<UISprite>("element").gameObject.activeSelf ? item.GetScript<UILabel>("Lab_name").text : null;
			}).ToArray();
			Assert.Equal(new[] { "Fairy", null }, names);
		}
	}

	[Fact]
	public void J25_LockToggleIsKeptOnTheServer()
	{
		using (Game game = Login(1))
		{
			DemonData imp = BRARIVELApp.InventoryData.DemonList[0];
			MajinDetails_View_Page01 page = Ui<MajinDetails_View_Page01>();
			Set(page, "m_majin", imp);
			foreach (bool locked in new[] { true, false })
			{
				DemonData shown = BRARIVELApp.InventoryData.GetDemonDataFromID(imp.ID);
				page.gameObject.SendMessage("ReqCustody", !locked);
				Assert.True(game.Run(() => BRARIVELApp.InventoryData.GetDemonDataFromID(imp.ID) != shown));
				Assert.Equal(locked, BRARIVELApp.InventoryData.GetDemonDataFromID(imp.ID).Custody);
				Assert.Equal(locked ? 1 : 0, (int)game.User["DEMON"][0]["CUSTODY"]);
			}
		}
	}

	// Logs in a new user who starts with these demons (the first one in deck 1), after the server's data is set up.
	static Game Login(int imps, int pixies = 0, Action<GameServer> setup = null)
	{
		Game game = new Game();
		Give(game.Server, "DEMON", 1001, imps);
		if (pixies > 0) Give(game.Server, "DEMON", 1002, pixies);
		setup?.Invoke(game.Server);
		game.Login();
		return game;
	}

	static void Give(GameServer server, string kind, int cn, int count)
	{
		JsonArray list = server.State["start"][kind].AsArray();
		JsonNode e = list.FirstOrDefault(x => (int)x["CN"] == cn);
		if (e == null) list.Add(new JsonObject { ["CN"] = cn, ["COUNT"] = count });
		else e["COUNT"] = count;
	}

	static bool Send(Game game, ReqBase req)
	{
		bool? error = null;
		req.OnFinishEvent += e => error = e;
		NetworkManager.ConnectBy(req);
		Assert.True(game.Run(() => error != null), req.ApiName() + " did not finish");
		return error == false;
	}

	static ReqDeckFormation Formation(int no, DemonData demon) => new ReqDeckFormation
	{
		LIST = new[] { new BRARIVEL.Net.Classes.Deck { NO = no, NAME = "Deck " + no, DEMON = new[] { new BRARIVEL.Net.Classes.Demon { ID = demon.ID, DISP = 1 } }, WEAPON = new BRARIVEL.Net.Classes.Weapon[0] } }
	};

	// The deck edit screen as its Init leaves it before the first slot prefab, every owned unit placed as a drag would.
	static Deckedit_Screen_Edit EditDeck(int no)
	{
		Deckedit_Screen_Edit screen = Ui<Deckedit_Screen_Edit>("PGM_deck_name:UILabel");
		screen.gameObject.SendMessage("Init", no);
		for (DeckeditUnitData u; (u = screen.GetUnitDataFromDeckIndex(-1)) != null;) u.DeckIndex = screen.SearchFreeDeckIndex();
		return screen;
	}

	static MajinLimitbreak_Screen_Top LimitBreak(DemonData demon)
	{
		MajinLimitbreak_Screen_Top screen = Ui<MajinLimitbreak_Screen_Top>();
		Set(screen, "m_baseMajin", demon);
		return screen;
	}

	static MajinEvolutionTree_View EvolutionTree(DemonData demon)
	{
		MajinEvolutionTree_View tree = Ui<MajinEvolutionTree_View>();
		Set(tree, "m_baseMajin", demon);
		return tree;
	}

	// A screen object with the named widgets its code reads, kept from starting; the engine's prefab for it is not written.
	static T Ui<T>(params string[] widgets) where T : MonoBehaviour
	{
		T screen = Game.Ui<T>(widgets);
		screen.enabled = false;
		return screen;
	}
}
