/*
 * Exercises the demon screens by driving the game through a `Game` harness against a scripted
 * server. `Demons.Start` seeds that server's state, logs in, runs two boot steps of
 * `Title_Screen`, loads the inventory and opens a scene. Each test then taps or drags named UI
 * objects, reads the text dump from `game.Show()`, and checks both the server's user JSON
 * (`game.User`) and the client's `InventoryData`. `Demons.Id`, `Name` and `Material` read static
 * arrays that each `Start` overwrites, so they are valid only after `Start` in the same test. The
 * sort tests persist a `SortData` and restore the default in `finally`, so later tests see the
 * usual order.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using UnityEngine;
using Xunit;

// The demon hub, its screens and the deck edit, played by taps on the project's layouts. The player is past the
// tutorial; the demons are Imps 0-2 and the Pixie 3 (Demons.Id), Imp 0 in deck 1 with the starting weapon.
[Collection("Engine")]
public class DemonTests
{
	/// <summary>
	/// Each row opens one hub screen, checks that `Btn_back` returns to `majin_top`, and then that
	/// `Btn_home` leaves the hub for `home`.
	/// </summary>
	[Theory]
	[InlineData("Btn_reinforcement", "majin_buildup")]
	[InlineData("Btn_composition", "majin_limitbreak")]
	[InlineData("Btn_rearrange", "majin_evolution")]
	[InlineData("Btn_other", "majin_sell")]
	public void J18_HubButtonsOpenTheirScenesAndTheHubGoesHome(string button, string scene)
	{
		using (Game game = Demons.Start("majin_top"))
		{
			game.Tap(button);
			Assert.True(game.Run(() => Game.Settled(scene)));
			game.Tap("Btn_back");
			Assert.True(game.Run(() => Game.Settled("majin_top")));
			game.Tap("Btn_home");
			Assert.True(game.Run(() => Game.Settled("home")));
		}
	}

	[Fact]
	public void J17_DeckEditSavesTheSlotsThroughFormation()
	{
		using (Game game = Demons.Start("deckedit"))
		{
			game.Tap("Btn_redact");
			// `Name(3)` is the highest id, which is the Pixie. Dropping it on a deck slot raises
			// the shown cost to 13.
			game.Drag(Demons.Name(3), "Deckedit_ListItem_EditDeck(Clone)");
			Assert.Contains("PGM_Cost \"13\"", game.Show());
			// The slot's unit dragged back to the list (NGUI drags a copy of the slot) and in again.
			var faults = new System.Collections.Generic.List<string>();
			// Exceptions raised while the copied slot is dragged back are collected here; the list
			// must stay empty after that drag.
			Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) faults.Add(message); };
			game.Drag("Deckedit_ListItem_EditDeck(Clone)", "ContainerOwn");
			game.Wait(0.5);
			// The drag back removes 5 of the 13 cost (13 → 8). Dragging the Pixie in again brings
			// the cost back to 13.
			Assert.Contains("PGM_Cost \"8\"", game.Show());
			Assert.Empty(faults);
			game.Drag(Demons.Name(3), "Deckedit_ListItem_EditDeck(Clone)");
			Assert.Contains("PGM_Cost \"13\"", game.Show());
			game.Tap("Btn_ok");
			// `Btn_ok` saves the deck. The wait ends once the deck list's cost label shows the
			// saved 13.
			Assert.True(game.Run(() => game.Show().Contains("Lab_Cost1 \"13\"")));
			JsonNode deck = game.User["DECK"]["LIST"][0];
			// Id/`DISP` pairs from the saved deck are ordered before the compare, so the order the
			// server writes them in does not matter.
			Assert.Equal(new[] { (Demons.Id(0), 1), (Demons.Id(3), 15) }, deck["DEMON"].AsArray().Select(d => ((int)d["ID"], (int)d["DISP"])).OrderBy(d => d));
			Assert.Contains("Lab_Join1 \"3\"", game.Show());
		}
	}

	[Theory]
	[InlineData(13, true)]
	[InlineData(12, false)]
	public void J17_DeckIsSavedOnlyWithinItsCost(int capacity, bool saved)
	{
		// The rank's deck capacity is set around the deck's cost of 13. With 13 the deck fits (13
		// ≤ 13) and is saved; with 12 it is over by one and is refused.
		using (Game game = Demons.Start("deckedit", s => s.Master["USER"]["RANK"][0]["DECK"]["CAPACITY"] = capacity))
		{
			game.Tap("Btn_redact");
			game.Drag(Demons.Name(3), "Deckedit_ListItem_EditDeck(Clone)");
			game.Tap("Btn_ok");
			if (saved) Assert.True(game.Run(() => game.User["DECK"]["LIST"][0]["DEMON"].AsArray().Count == 2));
			else
			{
				// The second argument bounds the wait. False means no `deck/Formation` request was
				// recorded in that time, so the refusal happened on the client and the deck keeps
				// its single demon.
				Assert.False(game.Run(() => game.Server.Requests.Contains("deck/Formation"), 1));
				Assert.Single(game.User["DECK"]["LIST"][0]["DEMON"].AsArray());
				Assert.Contains("Lab_popup \"" + Localization.Get("DECKEDIT_ERR_COST_OVER") + "\"", game.Show());
			}
		}
	}

	[Fact]
	public void J17_DeckWithoutADemonIsNotSent()
	{
		using (Game game = Demons.Start("deckedit"))
		{
			game.Tap("Btn_redact");
			game.Drag("Deckedit_ListItem_EditDeck(Clone)@Imp", "ContainerOwn");  // the Imp's slot (slot 1) back to the own list
			game.Tap("Btn_ok");
			// Removing the only demon leaves deck 1 empty. The client shows the no-demon popup
			// instead of sending the formation.
			Assert.False(game.Run(() => game.Server.Requests.Contains("deck/Formation"), 1));
			Assert.Contains("Lab_popup \"" + Localization.Get("DECKEDIT_ERR_MAJIN_NONE") + "\"", game.Show());
		}
	}

	[Fact]
	public void DeckEditListFollowsTheSavedSort()
	{
		// The third argument edits the user JSON after login, so the third demon in that list is
		// at level 7 when the inventory is loaded.
		using (Game game = Demons.Start("deckedit", null, u => u["DEMON"][2]["LEVEL"]["LEVEL"] = 7))
		{
			// The saved sort persists beyond this test, which is why `finally` saves the
			// acquisition/ascending default back.
			new SortData("DeckeditDemonItemList") { SortType = "レベル", OrderType = "降順" }.Save();
			try
			{
				game.Tap("Btn_redact");
				// The edit screen's shared instance exists only once the screen is built; the grid
				// is read after that.
				Assert.True(game.Run(() => Deckedit_Screen_Edit.SharedInstance != null));
				UIGrid grid = Deckedit_Screen_Edit.SharedInstance.OwnGrid;
				// With the level-descending sort, the level-7 demon comes first and the three at
				// level 1 follow.
				Assert.Equal(new[] { 7, 1, 1, 1 }, grid.GetChildList().Select(t => t.GetComponent<Deckedit_ListItem_EditOwn>().UnitData.DemonData.Level));
			}
			finally { new SortData("DeckeditDemonItemList") { SortType = "入手", OrderType = "昇順" }.Save(); }
		}
	}

	[Fact]
	public void J17_DeckEditSortsTheAimAsANumber()
	{
		// The Pixie's legs add 40 to the aim of its body: 110, against the Imps' 70.
		using (Game game = Demons.Start("deckedit", s =>
		{
			// CN 100202 is the Pixie's legs part. Fixing both its aim bounds at 40 gives the Pixie
			// aim 110.
			JsonNode legs = s.Master["DEMON"]["PARTS"].AsArray().Single(p => (int)p["CN"] == 100202);
			legs["AIM_MIN"] = 40;
			legs["AIM_MAX"] = 40;
		}))
		{
			new SortData("DeckeditDemonItemList") { SortType = "照準", OrderType = "昇順" }.Save();
			try
			{
				game.Tap("Btn_redact");
				Assert.True(game.Run(() => Deckedit_Screen_Edit.SharedInstance != null));
				UIGrid grid = Deckedit_Screen_Edit.SharedInstance.OwnGrid;
				// Ascending by number puts 110 after the three 70s. A text sort would put "110"
				// before "70".
				Assert.Equal(new[] { 70, 70, 70, 110 }, grid.GetChildList().Select(t => t.GetComponent<Deckedit_ListItem_EditOwn>().UnitData.DemonData.Aim));
			}
			finally { new SortData("DeckeditDemonItemList") { SortType = "入手", OrderType = "昇順" }.Save(); }
		}
	}

	[Fact]
	public void J19_BuildupRaisesLevelAndStats()
	{
		using (Game game = Demons.Start("majin_buildup"))
		{
			// Imp 0 is fed both materials. The confirm count of 3 is the yen charged, matching
			// `10000 - 3` below.
			game.Tap(Demons.Name(0));
			game.Tap("Btn_sentaku");
			game.Tap(Demons.Material(0));
			game.Tap(Demons.Material(1));
			game.Tap("Btn_Enter");
			Assert.Contains("PGM_00_count \"3\"", game.Show());
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<PopupOKMajinBuildup>() != null));
			string shown = game.Show();
			Assert.Contains("Lab_Lv02 \"Lv.3\"", shown);
			Assert.Contains("PGM_hp \"188\"", shown);
			game.Tap("btn_close");
			// Afterwards the server has Imp 0 at level 3, no materials left, and 3 yen taken.
			Assert.Equal(3, (int)game.User["DEMON"][0]["LEVEL"]["LEVEL"]);
			Assert.Empty(game.User["MATERIAL"].AsArray());
			Assert.Equal(10000 - 3, BRARIVELApp.InventoryData.Yen);
		}
	}

	[Theory]
	[InlineData(0, 1, 100, 50)]
	[InlineData(199, 2, 144, 1)]
	[InlineData(4050, 10, 500, 0)]
	public void J19_LevelAndStatsFollowExperience(int exp, int level, int hp, int next)
	{
		// No scene is opened; only the inventory loaded by `Start` is used.
		using (Game game = Demons.Start(null))
		{
			DemonData imp = BRARIVELApp.InventoryData.DemonList[0].Clone();
			imp.Exp = exp;
			// `ExpLevel` is derived from `Exp`, and `UpdateLevel` recomputes `Level`, `HP` and
			// `ExpNext` from it. With 199 exp the Imp is level 2 and 1 short of the next level;
			// with 4050 exp it is at level 10 with 0 to go.
			imp.UpdateLevel(imp.ExpLevel);
			Assert.Equal((level, hp, next), (imp.Level, imp.HP, imp.ExpNext));
		}
	}

	[Fact]
	public void J20_LimitBreakRaisesTheLevelCap()
	{
		using (Game game = Demons.Start("majin_limitbreak"))
		{
			// Imp 1 is broken using another Imp as material. Its cap becomes 15 with one break,
			// the four demons drop to three, and 500 yen is spent.
			game.Tap(Demons.Name(1));
			game.Tap("Btn_select");
			game.Tap("Majin_ListItem_Majin(Clone)");
			game.Tap("Btn_decide");
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<PopupOKMajinLimitbreak>() != null));
			Assert.Contains("label_03 \"15\"", game.Show());
			JsonNode broken = game.User["DEMON"].AsArray().Single(d => (int)d["ID"] == Demons.Id(1));
			Assert.Equal((15, 1), ((int)broken["LEVEL"]["CAP"], (int)broken["LEVEL"]["CAP_BREAK"]));
			Assert.Equal(3, game.User["DEMON"].AsArray().Count);
			Assert.Equal(10000 - 500, BRARIVELApp.InventoryData.Yen);
		}
	}

	[Theory]
	[InlineData(1, 10000, false)]
	[InlineData(2, 499, false)]
	[InlineData(2, 500, true)]
	public void J20_LimitBreakNeedsAFreeCopyAndTheYen(int imps, int yen, bool possible)
	{
		// `Give` sets the Imp count, replacing the 3 from `Start`, and sets item 30004 to the yen
		// amount. One Imp leaves no copy to use. 499 yen is one short of 500, while 500 is enough.
		using (Game game = Demons.Start("majin_limitbreak", s => { Demons.Give(s, "DEMON", 1001, imps); Demons.Give(s, "ITEM", 30004, yen); }))
		{
			game.Tap(Demons.Name(0));
			game.Wait(0.1);
			Assert.Contains(possible ? "Btn_select [button]" : "Btn_select [button, disabled]", game.Show());
		}
	}

	[Fact]
	public void J21_EvolutionReplacesThePartWithItsMaterials()
	{
		using (Game game = Demons.Start("majin_evolution"))
		{
			game.Tap(Demons.Name(1));
			game.Tap("Btn_select");
			// Imp 1's evolution tree lists two entries. The first is chosen and the Pixie becomes
			// its material.
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MajinEvolutionTree_ListItem>().Length);
			game.Tap("PGM_select_button");
			game.Tap("Btn_Sentaku");
			game.Tap(Demons.Name(3));
			game.Tap("PGM_select_button");
			// The confirm shows 200, which is the yen taken below.
			Assert.Contains("PGM_00_count \"200\"", game.Show());
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<PopupOKMajinEvol>() != null));
			game.Tap("btn_close");
			// The Imp's first mass slot now holds part 100102, the Pixie is consumed, and the
			// library records that part's evolution.
			Assert.Equal(100102, (int)game.User["DEMON"].AsArray().Single(d => (int)d["ID"] == Demons.Id(1))["MASS"][0]["PARTS_CN"]);
			Assert.DoesNotContain(game.User["DEMON"].AsArray(), d => (int)d["ID"] == Demons.Id(3));
			Assert.Equal(10000 - 200, BRARIVELApp.InventoryData.Yen);
			Assert.True(BRARIVELApp.LibraryData.IsDemonPartsEvolutionRegister(100102));
		}
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void J21_MaterialsSkipLockedDemons(bool locked, bool possible)
	{
		// Only one Imp is given here. The second demon in the user list is locked or left free,
		// and a locked one cannot be selected as material.
		using (Game game = Demons.Start("majin_evolution", s => Demons.Give(s, "DEMON", 1001, 1), u => u["DEMON"][1]["CUSTODY"] = locked ? 1 : 0))
		{
			game.Tap(Demons.Name(0));
			game.Tap("Btn_select");
			game.Tap("PGM_select_button");
			Assert.Contains(possible ? "Btn_Sentaku [button]" : "Btn_Sentaku [button, disabled]", game.Show());
		}
	}

	[Fact]
	public void J22_SellPaysTheVendTotalAndWarnsOfRareUnits()
	{
		using (Game game = Demons.Start("majin_sell", s =>
		{
			// A copy of the first rarity entry is added as CN 300 and given to the second demon of
			// the master list. That makes the sale show the rarity warning.
			JsonObject rare = s.Master["RARITY"]["LIST"][0].DeepClone().AsObject();
			rare["CN"] = 300;
			s.Master["RARITY"]["LIST"].AsArray().Add(rare);
			s.Master["DEMON"]["LIST"][1]["RARITY"] = 300;
		}))
		{
			// Imp 0 sits in deck 1, so its list entry is disabled for selling.
			Assert.Contains(Demons.Name(0) + " [button, disabled]", game.Show());
			game.Tap(Demons.Name(1));
			game.Tap(Demons.Name(3));
			// Imp 1 and the Pixie together sell for 200. `score1` shows the yen after the sale:
			// 10000 + 200 = 10200.
			Assert.Contains("PGM_sell_price \"200\"", game.Show());
			game.Tap("Btn_sell");
			string shown = game.Show();
			Assert.Contains("Lab_03 \"" + Localization.Get("MAJIN_WARNING_RARITY_R") + "\\n\"", shown);
			Assert.Contains("score1 \"10200\"", shown);
			game.Tap("btn_yes");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinSell_Result_Popup>() != null));
			Assert.Contains("dev_yen_need \"200\"", game.Show());
			game.Tap("btn_center");
			// Only Imp 0 and Imp 2 remain on the server.
			Assert.Equal(new[] { Demons.Id(0), Demons.Id(2) }, game.User["DEMON"].AsArray().Select(d => (int)d["ID"]));
			Assert.Equal(10000 + 200, BRARIVELApp.InventoryData.Yen);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void J22_DemonsInADeckOrLockedAreNotSold(bool locked)
	{
		using (Game game = Demons.Start(null))
		{
			// The unlocked case sells Imp 0, which is in deck 1. The locked case first locks Imp 1
			// through the custody request.
			DemonData demon = BRARIVELApp.InventoryData.DemonList[locked ? 1 : 0];
			if (locked) Assert.True(game.Send(new ReqInventoryCustodyDemon { DEMON = new[] { new BRARIVEL.Net.Classes.Custody { ID = demon.ID, CUSTODY = 1 } } }));
			bool? error = null;
			// The vend request is sent directly, without the sell screen. The finish event sets
			// `error`, and the test expects it to be true with the demon and the yen unchanged.
			ReqInventoryVendDemon vend = new ReqInventoryVendDemon { DEMON = new[] { new BRARIVEL.Net.Classes.Vend.Demon { ID = demon.ID } }, DEMON_PARTS = new BRARIVEL.Net.Classes.Vend.DemonParts[0] };
			vend.OnFinishEvent += e => error = e;
			NetworkManager.ConnectBy(vend);
			game.Tap("Btn_00");
			Assert.True(game.Run(() => error != null));
			Assert.True(error);
			Assert.NotNull(BRARIVELApp.InventoryData.GetDemonDataFromID(demon.ID));
			Assert.Equal(10000, BRARIVELApp.InventoryData.Yen);
		}
	}

	[Fact]
	public void J23_ExchangeTradesWithinStockForItsPrice()
	{
		using (Game game = Demons.Start("majin_exchange"))
		{
			// Two lineup items are listed. Exchanging the first costs 20 of item 30002, which
			// drops from 100 to 80, marks shop entry 42 as bought once, and adds a demon of CN
			// 1003.
			Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<MajinExchange_ListItem_Lineup>().Length);
			Assert.Contains("PGM_item_name \"Lilim\"", game.Show());
			game.Tap("PGM_exchange_button");
			Assert.Contains("PGM_00_count \"20\"", game.Show());
			game.Tap("PGM_yes");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<PopupShop>() != null));
			game.Tap("btn_close");
			Assert.Contains("PGM_inventory_count00 \"×80\"", game.Show());
			Assert.Equal(1, (int)game.User["SHOP"]["42"]["BOUGHT"]);
			Assert.Equal(100 - 20, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(30002));
			Assert.Contains(game.User["DEMON"].AsArray(), d => (int)d["CN"] == 1003);
		}
	}

	[Fact]
	public void J23_ExchangeSceneStaysClosedOutsideItsPeriod()
	{
		// Every type-6 shop entry gets a close date that the test expects to lie before the game's
		// current time.
		using (Game game = Demons.Start(null, s => { foreach (JsonNode e in s.Master["SHOP"]["LIST"].AsArray().Where(e => (int)e["TYPE"] == 6)) e["CLOSE_DATE"] = "2016/01/31 23:59:59"; }))
		{
			Scenes.Change(ESceneID.eMAJIN_EXCHANGE);
			// Within the limit of 2, the exchange scene never appears and no `shop/List` request
			// is sent.
			Assert.False(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinExchange_Scene>() != null, 2));
			Assert.DoesNotContain("shop/List", game.Server.Requests);
		}
	}

	// The exchange refused outside its period is no step back to: from the dictionary, back leads to the scene before it.
	[Fact]
	public void J23_BackAfterTheClosedExchangeLeadsToTheSceneBefore()
	{
		using (Game game = Demons.Start("majin_top", s => { foreach (JsonNode e in s.Master["SHOP"]["LIST"].AsArray().Where(e => (int)e["TYPE"] == 6)) e["CLOSE_DATE"] = "2016/01/31 23:59:59"; }))
		{
			// The dictionary is entered from the hub. Once the refused exchange's popup is closed,
			// back must lead to `majin_top`.
			Scenes.Change("majin_dictionaly");
			Assert.True(game.Run(() => Game.Settled("majin_dictionaly")));
			Scenes.Change(ESceneID.eMAJIN_EXCHANGE);
			game.Tap("btn_close");
			game.Tap("Btn_back");
			Assert.True(game.Run(() => Game.Settled("majin_top")));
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
		// The rows test both bounds as open, one second past the close as closed, and one second
		// before the open as closed. Type 1 is never an open exchange, even inside the period.
		MstShop shop = new MstShop { LIST = new[] { new MstShop.List { TYPE = type, OPEN_DATE = "2016/01/01 00:00:00", CLOSE_DATE = "2016/01/31 23:59:59" } } };
		Assert.Equal(open, shop.IsExchangeOpen(DateTime.Parse(time)));
	}

	[Fact]
	public void J24_DictionaryShowsTheFamiliesAndOpensAKnownOne()
	{
		// Giving one demon of CN 1004 adds a second family to the dictionary. Its entry opens the
		// details page.
		using (Game game = Demons.Start("majin_dictionaly", s => Demons.Give(s, "DEMON", 1004, 1)))
		{
			string shown = game.Show();
			Assert.Contains("Lab_name \"Fairy\"", shown);
			Assert.Contains("Lab_name \"Beast\"", shown);
			game.Tap("MajinDictionaly_ListItem_Majin(Clone)");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinDetails_View_PageMajin>() != null));
			Assert.Contains("PGM_name \"Cait Sith\"", game.Show());
		}
	}

	[Fact]
	public void J24_DictionaryHidesAFamilyWithNoKnownDemon()
	{
		using (Game game = Demons.Start("majin_dictionaly"))
		{
			string shown = game.Show();
			Assert.Contains("Lab_name \"Fairy\"", shown);
			// Without that demon only the starting families appear, and no "Night" label is shown.
			Assert.DoesNotContain("Night", shown);
		}
	}

	[Fact]
	public void J25_DetailsTurnPagesAndKeepTheLockOnTheServer()
	{
		using (Game game = Demons.Start("majin_buildup"))
		{
			// `Btn_rock_off` sets `CUSTODY` to 1 on the server and in the client inventory, and
			// `Btn_rock` clears it. `PGM_next` and `PGM_prev` turn between the Imp's page and the
			// Pixie's.
			game.Tap(Demons.Name(1));
			game.Tap("Btn_syousai");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinDetails_View_Page01>() != null));
			Assert.Contains("Lab_Name \"Imp\"", game.Show());
			game.Tap("Btn_rock_off");
			Assert.True(game.Run(() => (int)game.User["DEMON"][1]["CUSTODY"] == 1));
			Assert.True(BRARIVELApp.InventoryData.GetDemonDataFromID(Demons.Id(1)).Custody);
			game.Tap("Btn_rock");
			Assert.True(game.Run(() => (int)game.User["DEMON"][1]["CUSTODY"] == 0));
			game.Tap("PGM_next");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinDetails_View_PageMajin>() != null));
			Assert.Contains("PGM_name \"Pixie\"", game.Show());
			game.Tap("PGM_prev");
			Assert.True(game.Run(() => UnityEngine.Object.FindObjectOfType<MajinDetails_View_Page01>() != null));
			game.Tap("Btn_back");
			Assert.True(game.Run(() => MajinDetails_Screen.SharedInstance == null));
		}
	}
}

// The player's start for these tests, and the drag that typed commands lack.
static class Demons
{
	// A new user past the tutorial with three Imps and a Pixie; the start-up as Title_Screen runs it, the boot bundle
	// with the attack ranges, then the scene.
	public static Game Start(string scene, Action<GameServer> setup = null, Action<JsonObject> user = null)
	{
		// The order matters. Server state is edited before `Login`, the user JSON only exists
		// after it, and the inventory lists must be loaded before the id arrays are built.
		Game game = new Game();
		JsonArray cleared = new JsonArray();
		// Every tutorial value is marked cleared once, so login skips the tutorial.
		foreach (TutorialDefine t in Enum.GetValues(typeof(TutorialDefine))) cleared.Add(new JsonObject { ["CN"] = (int)t, ["CLEAR_COUNT"] = 1 });
		game.Server.State["newUser"]["TUTORIAL"] = cleared;
		// The three Imps and the Pixie are given before `setup` runs, so a test's own `Give` can
		// replace these counts.
		Give(game.Server, "DEMON", 1001, 3);
		Give(game.Server, "DEMON", 1002, 1);
		setup?.Invoke(game.Server);
		Title_Screen title = game.Login();
		user?.Invoke(game.User);
		// Only the two named `Title_Screen` steps run; the second takes `System/AttackManager` as
		// its argument.
		Assert.True(game.Step(title, "DownloadAssetBundleFileList") && game.Step(title, "AssetManagerBoot", "System/AttackManager"));
		Assert.True(game.Send(new ReqInventoryListDemon(), new ReqInventoryListItem()));
		// Ids are sorted ascending, so `Id(0)` is the smallest. In this start, 0-2 are the Imps
		// and 3 is the Pixie.
		demons = BRARIVELApp.InventoryData.DemonList.Select(d => d.ID).OrderBy(i => i).ToArray();
		materials = BRARIVELApp.InventoryData.MaterialList.Select(m => (int)m.ID).OrderBy(i => i).ToArray();
		if (scene != null)
		{
			Scenes.Change(scene);
			Assert.True(game.Run(() => Game.Settled(scene)));
			game.Wait(0.2);
		}
		return game;
	}

	/// <summary>
	/// Static and shared by all tests in the class. Each `Start` replaces both arrays.
	/// </summary>
	static int[] demons, materials;

	// The demons' and materials' ids as the start gave them, and their names in the lists (sorted by id).
	public static int Id(int i) => demons[i];
	/// <summary>
	/// The list objects are named by the id padded to 16 digits, so id 42 becomes
	/// "0000000000000042".
	/// </summary>
	public static string Name(int i) => demons[i].ToString("d16");
	public static string Material(int i) => materials[i].ToString("d16");

	/// <summary>
	/// Sets the entry's count instead of adding to it. A CN not yet in the start list is appended
	/// with that count.
	/// </summary>
	public static void Give(GameServer server, string kind, int cn, int count)
	{
		JsonArray list = server.State["start"][kind].AsArray();
		JsonNode e = list.FirstOrDefault(x => (int)x["CN"] == cn);
		if (e == null) list.Add(new JsonObject { ["CN"] = cn, ["COUNT"] = count });
		else e["COUNT"] = count;
	}
}
