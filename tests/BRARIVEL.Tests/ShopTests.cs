/*
 * Drives the workshop, dictionary, gacha, shop, fortune, moon, purchase and glossary jobs end to
 * end against the test server. Each test builds a Game, seeds game.Server.State or its clock,
 * starts through Player or AtHome, then taps named buttons and waits on text that Show reports.
 * Player is the shared start-up: it seeds a one-entry tutorial record, runs the caller's setup,
 * logs in and steps the title's download and boot. AtHome widens that seed and runs Player with
 * its home option. Results are checked in the server's user JSON through Held and Owned, and where
 * possible in the client's InventoryData or labels too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using UnityEngine;
using Xunit;
using Buy = BRARIVEL.Net.Classes.Shop.Buy.List;
using static Game;

// Jobs J26-J31 and J39: each starts in its screen, built from the project's layouts, with a tap on its button.
[Collection("Engine")]
public class ShopTests
{
	/// <summary>
	/// Reads COUNT from the ITEM entry with this CN. A CN with no entry gives null through ?. and
	/// the int? cast, and ?? turns that into 0, so an item that was never owned and one that was
	/// spent read the same.
	/// </summary>
	static int Held(JsonObject u, int cn) => (int?)u["ITEM"].AsArray().FirstOrDefault(i => (int)i["CN"] == cn)?["COUNT"] ?? 0;
	/// <summary>
	/// Counts matching elements rather than a COUNT field, because WEAPON and JUNK keep one element
	/// per piece: after buying two Charms, JUNK holds two rows with CN 40015.
	/// </summary>
	static int Owned(JsonObject u, string kind, int cn) => u[kind].AsArray().Count(x => (int)x["CN"] == cn);
	/// <summary>
	/// The client's copy of the inventory. Tests compare it with the server JSON to check that the
	/// client picked up a change.
	/// </summary>
	static InventoryData Inv => BRARIVELApp.InventoryData;

	// A logged-in player, with the boot bundles the title's start-up opens; setup changes the server's seed first.
	static Game Player(Action<Game> setup = null, bool home = false)
	{
		Game g = new Game();
		// IABReceiver's static constructor makes this object once a process; a test's new start needs it again.
		if (GameObject.Find("IABReceiver") == null) new GameObject("IABReceiver").AddComponent<IABReceiver>();
		g.Server.State["newUser"]["TUTORIAL"] = JsonNode.Parse("[{\"CN\":2,\"CLEAR_COUNT\":1}]");  // past the opening mission: the start's Imp, not the tutorial's units
		// Runs after the base TUTORIAL seed, so AtHome's setup can replace it, and before Login,
		// so every seed change is in place when the player logs in.
		setup?.Invoke(g);
		Title_Screen title = g.Login();
		// Step runs one named title routine. The boot step is given the two system bundle paths to
		// open, and both steps must succeed.
		Assert.True(g.Step(title, "DownloadAssetBundleFileList") && g.Step(title, "AssetManagerBoot", (object)new[] { "System/LevelDefineManager", "System/AttackManager" }));
		if (home)
		{
			// Home is reached by fetching the achievement list and changing scene directly, not
			// through the title's start button.
			Assert.True(g.Send(new ReqAchieveList()));
			Enter(g, "home");
			// Tests reach home through Home_Screen.SharedInstance, so the wait also covers that
			// instance being set.
			Assert.True(g.Run(() => Home_Screen.SharedInstance != null));
		}
		return g;
	}

	// A player past the tutorials at home (as HomeTests meets it), where the home screen's buttons lead to the jobs. The
	// day's login bonus (5 free Sephirah) may arrive while a test runs, so Sephirah are compared before and after.
	static Game AtHome(Action<Game> setup = null)
	{
		return Player(g =>
		{
			// Tutorials 1 to 40, each with one clear. This replaces Player's single-entry record,
			// because this setup runs after it.
			g.Server.State["newUser"]["TUTORIAL"] = new JsonArray(Enumerable.Range(1, 40).Select(cn => (JsonNode)new JsonObject { ["CN"] = cn, ["CLEAR_COUNT"] = 1 }).ToArray());
			// An empty NEWS list keeps home from opening unread news pages over the buttons the
			// tests tap.
			g.Server.State["notice"]["NEWS"] = new JsonArray();
			// The static is set back to true, the value a fresh process starts with, whatever an
			// earlier test in the process left there.
			typeof(Home_Screen).GetField("m_firstAchivementFlag", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
			// Runs last, so a test's own seed changes win over these.
			setup?.Invoke(g);
		}, true);
	}

	// Taps a button that opens a scene and waits for it.
	static void Open(Game g, string button, string scene)
	{
		g.Tap(button);
		Assert.True(g.Run(() => Settled(scene)), "the scene " + scene + " did not open");
		g.Wait(0.5);
	}

	// The scene a home button opens, with the requests the scene change sends first.
	static void Enter(Game g, string scene)
	{
		// Changes scene without tapping a button, so a Player that never entered home can still
		// reach a job's scene.
		Scenes.Change(scene);
		Assert.True(g.Run(() => Settled(scene)), "the scene " + scene + " did not open");
		g.Wait(0.5);
	}

	// Sends a request that the server refuses: its popup's button is tapped, as the player would.
	static bool Refused(Game g, params ReqBase[] requests)
	{
		// The helper keeps the enumerator to read its final Current. After the run ends, a false
		// Current counts as refused.
		System.Collections.IEnumerator request = APIHelper.ReqCommon(requests);
		Func<bool> done = g.Start(request);
		g.Tap("Btn_00");
		Assert.True(g.Run(done));
		return (bool)request.Current == false;
	}

	// Waits until the screen shows the text.
	static void See(Game g, string text) => Assert.True(g.Run(() => g.Show().Contains(text), 10), "the screen shows no " + text + ":\n" + g.Show());

	[Fact]
	public void J26_WorkshopDevelopsBuysAndSellsWeapons()
	{
		using (Game game = AtHome())
		{
			Open(game, "Btn_01", "weapon_test");
			See(game, "Welcome to the workshop.");
			game.Tap("Btn_Develop");
			game.Tap("00000000000007d10");
			See(game, "weponname_txt \"Musket\"");
			game.Tap("debtnvelop");
			game.Tap("PGM_yes");
			See(game, "Musket was developed.");
			game.Tap("btn_close");
			// DEVELOPED on the Musket's library entry (CN 2001) becomes 1 on the server.
			Assert.Equal(1, (int)game.User["LIBRARY"]["WEAPON"].AsArray().Single(w => (int)w["CN"] == 2001)["DEVELOPED"]);

			game.Tap("Btn_back");
			game.Tap("Btn_wepon_shop");
			game.Tap("Btn_buy");
			game.Tap("Btn_gain");
			game.Tap("Btn_gain");
			See(game, "label_01_hituyou_yen \"100\"");
			game.Tap("Btn_Buy");
			game.Tap("PGM_yes");
			game.Tap("btn_close");
			// The seeded Musket plus the two bought make 3. The buy took 100 of item 30004, the
			// amount the label showed (10000 → 9900), and 10 of item 30005 (20 → 10).
			Assert.Equal((3, 10000 - 100, 20 - 10), (Owned(game.User, "WEAPON", 2001), Held(game.User, 30004), Held(game.User, 30005)));

			game.Tap("Btn_back");
			game.Tap("Btn_sell");
			game.Tap("button_check");
			See(game, "Lab_11_money \"50\"");
			game.Tap("Btn_sell");
			game.Tap("btn_yes");
			See(game, "Sold.");
			// Selling one Musket takes the count from 3 to 2, returns the 50 the label showed
			// (9900 → 9950) and returns 1 of item 30005 (10 → 11).
			Assert.Equal((2, 9900 + 50, 10 + 1), (Owned(game.User, "WEAPON", 2001), Held(game.User, 30004), Held(game.User, 30005)));
		}
	}

	// Five weapons at most are picked for a sale: the other rows' check buttons stay off until a pick is let go.
	[Fact]
	public void J26_SellPicksStopAtFiveUntilOneIsLetGo()
	{
		using (Game game = AtHome())
		{
			// The new weapons get IDs from 5001 upward, one per weapon.
			int id = 5000;
			// Six new weapons, one more than the five a sale can hold, so the sixth (Shotgun) can
			// be checked against the limit.
			foreach (int cn in new[] { 2002, 2003, 2004, 2005, 510011, 540011 })
				game.User["WEAPON"].AsArray().Add(new JsonObject { ["ID"] = ++id, ["CN"] = cn, ["EQUIP_JUNK"] = 0, ["CUSTODY"] = 0, ["GET"] = "2016/05/10 12:00:00" });
			// The server JSON was edited in place, so the client's weapon list is fetched again
			// before the shop reads it.
			Assert.True(game.Send(new ReqInventoryListWeapon()));
			Open(game, "Btn_01", "weapon_test");
			game.Tap("Btn_wepon_shop");
			game.Tap("Btn_sell");
			foreach (string name in new[] { "Rifle", "Field Gun", "Mortar", "Howitzer", "Pistol" }) game.Tap("button_check", name);
			See(game, "Lab_05_name \"Pistol\"");
			game.Wait(0.5);
			// Searches inactive children too and reads isEnabled directly, because the check is
			// whether the sixth row's button is off.
			UIButton shotgun = UnityEngine.Object.FindObjectsOfType<listitem_24_wepon_sell>().Single(r => r.WeaponData.Name == "Shotgun").GetComponentsInChildren<UIButton>(true).Single(b => b.name == "button_check");
			Assert.False(shotgun.isEnabled);
			// Lets go of the fifth pick, the slot that showed Pistol, so Shotgun can then fill
			// slot 5.
			game.Tap("Btn_cancel05");
			game.Tap("button_check", "Shotgun");
			See(game, "Lab_05_name \"Shotgun\"");
		}
	}

	[Fact]
	public void J26_WeaponListRepairsAndLocks()
	{
		using (Game game = AtHome())
		{
			// Fixes the server time at 12:00 at UTC+9. The Musket's REPAIR is one hour later, so
			// it counts as being repaired and the badge shows 1.
			game.Server.Clock = () => new DateTimeOffset(2016, 5, 10, 12, 0, 0, TimeSpan.FromHours(9));
			game.User["WEAPON"][0]["REPAIR"] = "2016/05/10 13:00:00";
			Assert.True(game.Send(new ReqInventoryListWeapon()));
			Open(game, "Btn_01", "weapon_test");
			game.Tap("CommonDictionary_Button(Clone)");
			game.Tap("Btn_MyWeapon");
			See(game, "label_02_shuuri \"1\"");
			game.Tap("Btn_tab_repair");
			See(game, "label01_name \"Musket\"");
			// Sephirah is the sum of items 30001 and 30002. The sum is taken before the repair, so
			// the daily bonus can't skew the check.
			int sephirah = Held(game.User, 30001) + Held(game.User, 30002);
			game.Tap("button");
			game.Tap("PGM_yes");
			game.Tap("btn_close");
			// A rushed repair costs 5 Sephirah and clears REPAIR. A null REPAIR reads as "", the
			// same as an empty string.
			Assert.Equal((sephirah - 5, ""), (Held(game.User, 30001) + Held(game.User, 30002), (string)game.User["WEAPON"][0]["REPAIR"] ?? ""));
			See(game, "label_02_shuuri \"0\"");

			game.Tap("Btn_tab_list");
			game.Tap("button_syousai");
			See(game, "Lab_Name \"Musket\"");
			game.Tap("Btn_rock");
			Assert.True(game.Run(() => (int?)game.User["WEAPON"][0]["CUSTODY"] == 1));
			// Locking sets CUSTODY to 1 both on the server and in the client's weapon list.
			Assert.True(game.Run(() => Inv.WeaponList.Single().Custody == 1));
		}
	}

	[Fact]
	public void J26_DevelopTreeFollowsTheRecipes()
	{
		using (Game game = Player())
		{
			Enter(game, "weapon_test");
			DevelopTree tree = DevelopTree.SharedInstance;
			// Each developable CN maps to the CN it is developed from: 2002 from 2001, 2003 from
			// 2002 and 2005 from 2003.
			Assert.Equal(new Dictionary<int, int> { [2002] = 2001, [2003] = 2002, [2005] = 2003 }, tree.m_cnRevDictionary);
			DevelopTreeNode gun = tree.m_familyNodeDic[1], cannon = tree.m_familyNodeDic[2], heavy = tree.m_familyNodeDic[3];
			Assert.Equal(new[] { 2001, 2002 }, gun.treeDataList.Select(d => d.CN));
			// Families 1 and 2 sit on the same line. Family 3 starts the next line after family 2.
			Assert.Same(cannon, gun.sameLineNode);
			Assert.Null(gun.nextLineNode);
			Assert.Same(heavy, cannon.nextLineNode);
			Assert.Null(cannon.sameLineNode);
			// Developing 2002 costs 200 of price, 2 items and no Sephirah. Developing 2005 costs
			// no price and 10 Sephirah.
			Assert.Equal((200, 2, 0), (new WeaponDevelopTreeData(2002).PriceForDevelop, new WeaponDevelopTreeData(2002).ItemForDevelop, new WeaponDevelopTreeData(2002).SephiraForDevelop));
			Assert.Equal((0, 10), (new WeaponDevelopTreeData(2005).PriceForDevelop, new WeaponDevelopTreeData(2005).SephiraForDevelop));
			Assert.Equal(2, tree.GetPictureNumber(2));
		}
	}

	[Theory]
	[InlineData(2001, false, false)]
	[InlineData(0, true, false)]
	[InlineData(2001, true, true)]
	public void J26_DevelopIsRefusedWithoutItsPrerequisiteOrItsCost(int from, bool rootDeveloped, bool broke)
	{
		using (Game game = Player())
		{
			Enter(game, "weapon_test");
			// Do runs the coroutine and returns its result. Developing 2001 from 0 gives the root
			// that the third case needs.
			if (rootDeveloped) Assert.True((bool)game.Do(APIHelper.ReqInventoryDevelopWeapon(0, 2001)));
			// The third case cuts item 30004 to 100, below the 200 price of 2002, so only the cost
			// is missing.
			if (broke) game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 30004)["COUNT"] = 100;
			int scrap = Held(game.User, 30005);
			game.Tap("Btn_Develop");
			Assert.True(Refused(game, new ReqInventoryDevelopWeapon { WEAPON_CN = from, ADV_WEAPON_CN = 2002 }));
			Assert.False(new WeaponData(2002).IsDeveloped);
			// A refusal spends nothing: 2002 stays undeveloped and item 30005 stays the same.
			Assert.Equal(scrap, Held(game.User, 30005));
		}
	}

	[Fact]
	public void J26_WeaponTablesUseMaskedIdsAndTheTextTable()
	{
		using (new Game())
		{
			Weapons musket = Weapons.GetWeaponDataByTmp(2001);
			// Tmp_Id is the CN OR'd with 0x900000, and ConvertWeaponId gives the CN back from it.
			Assert.Equal(("Musket", 2001 | 0x900000), (musket.Name, musket.Tmp_Id));
			Assert.Equal(2001, Weapons.ConvertWeaponId(musket.Tmp_Id));
			PlayerWeapons mine = new PlayerWeapons(musket);
			// A Musket sells for 50 of item 30004, matching the sale in the workshop test.
			Assert.Equal((50, 30004, "00:30:00"), (mine.SellingPrice, mine.SellingItem, mine.RepairTime));

			Weapons a = Weapons.GetWeaponsData(EWeaponsID.eWeapons_A);
			Assert.Equal(("Musket", 100, 10, 3), (a.Name, a.MaxHP, a.Armor, a.Cost));
			Assert.Equal((GameDefine.EWeaponsType.eRifle, GameDefine.EWeaponMoveType.DontThroughWeapon), (a.Type, a.EnemyGrandMoveType));
		}
	}

	[Fact]
	public void J27_WeaponDictionaryHasOnePageEntryPerFamily()
	{
		using (Game game = AtHome())
		{
			Open(game, "Btn_01", "weapon_test");
			game.Tap("CommonDictionary_Button(Clone)");
			game.Tap("Btn_WeaponDictionary");
			See(game, "Weapon_Dictionary");
			string book = game.Show();
			// Of the five candidate numbers, exactly No.001 to No.004 appear, so No.005 has no
			// entry.
			Assert.Equal(new[] { "No.001", "No.002", "No.003", "No.004" }, new[] { "No.001", "No.002", "No.003", "No.004", "No.005" }.Where(book.Contains));
			game.Tap("Btn_weapon", "No.001");
			See(game, "Lab_wepontxt \"A plain gun.\"");
			game.Tap("Btn_back_eject");  // back to the book, where a family not developed yet is refused
			game.Tap("Btn_weapon", "No.002");
			// The expected popup text is looked up by its localization key, so the check follows
			// the text table.
			See(game, "Lab_popup \"" + Localization.Get("WEAPON_DONT_GET") + "\"");
		}
	}

	[Fact]
	public void J28_GachaRevealsItsDrawsAndListsThem()
	{
		// Seeds 2 of item 20001 in the start data. The single draw spends one, leaving the 1
		// checked below.
		using (Game game = AtHome(g => g.Server.State["start"]["ITEM"].AsArray().Single(i => (int)i["CN"] == 20001)["COUNT"] = 2))
		{
			// The title's download: the demons' models and motions, which the reveal builds before it shows the demon.
			AssetBundleManager.LoadRequestAll();
			Assert.True(game.Run(() => !AssetBundleManager.IsLoadingAll));
			Open(game, "Btn_03", "gacha");
			See(game, "PGM_gacha_name \"Standard\"");
			game.Tap("PGM_gacha_lotx01");
			See(game, "PGM_00_count \"1\"");
			game.Tap("PGM_yes");
			See(game, "Gacha_View_ResultMajinData(Clone)");
			// One of item 20001 is left. There are two demons: the starting one and the one drawn.
			Assert.Equal((1, 2), (Held(game.User, 20001), game.User["DEMON"].AsArray().Count));
			// The drawn demon is 1004 (Cait Sith) or 1005 (Cerberus), so the expected name follows
			// the CN drawn.
			See(game, "Lab_name \"" + ((int)game.User["DEMON"][1]["CN"] == 1004 ? "Cait Sith" : "Cerberus") + "\"");
			game.Tap("Btn_back");
			See(game, "Gacha_Screen_Top(Clone)");

			int sephirah = Held(game.User, 30001) + Held(game.User, 30002);
			game.Tap("PGM_gacha_lotx10");
			game.Tap("PGM_yes");
			game.Tap("Btn_skip");
			// The rarest demon is out and the screen waits for a touch (or 5 s) before it fades to the list.
			Assert.True(game.Run(() => !game.Show().Contains("Btn_skip")));
			float pressed = Time.time;
			game.Press();
			See(game, "Gacha_Screen_ResultList(Clone)");
			// The touch must bring the list in under 3 s, sooner than the 5 s the screen otherwise
			// waits.
			Assert.True(Time.time - pressed < 3, "the list came " + (Time.time - pressed) + " s after the touch");
			// Counts exact lines, so only the ten result items are counted and not other buttons.
			Assert.Equal(10, game.Show().Split('\n').Count(l => l.Trim() == "Gacha_ListItem_ResultList(Clone) [button]"));
			game.Tap("Gacha_ListItem_ResultList(Clone)");
			See(game, "MajinData_ListItem_01(Clone)");
			game.Tap("Btn_back");
			See(game, "Gacha_Screen_Top(Clone)");
			// Ten draws cost 50 Sephirah. Demons go from 2 to 12, and every drawn demon is 1004 or
			// 1005.
			Assert.Equal((sephirah - 50, 12), (Held(game.User, 30001) + Held(game.User, 30002), game.User["DEMON"].AsArray().Count));
			Assert.All(game.User["DEMON"].AsArray().Skip(1), d => Assert.Contains((int)d["CN"], new[] { 1004, 1005 }));

			// The event's tab draws Pixie, whose model the reveal builds too.
			game.Tap("Gacha_ListItem_TopButton(Clone)", "Mythology");
			game.Tap("PGM_gacha_lotx01");
			game.Tap("PGM_yes");
			See(game, "Lab_name \"Pixie\"");
		}
	}

	[Fact]
	public void J28_StepUpGachaGivesItsNextStep()
	{
		// Removes the event's second gacha, so the unnamed top-button tap below lands on Step-up.
		using (Game game = AtHome(g => g.Server.State["event"]["DATA"]["EVENT"]["LIST"][0]["GACHA"].AsArray().RemoveAt(1)))
		{
			Open(game, "Btn_03", "gacha");
			game.Tap("Gacha_ListItem_TopButton(Clone)");
			See(game, "PGM_gacha_name \"Step-up\"");
			game.Tap("PGM_gacha_lotx01");
			game.Tap("PGM_yes");
			game.Tap("Btn_skip");
			game.Tap("render");
			// Waits until the label, the client's count and the server's sum agree, because the
			// spend reaches each at different times.
			Assert.True(game.Run(() => game.Show().Contains("PGM_sephirah \"" + Inv.Sephirah + "\"") && Held(game.User, 30001) + Held(game.User, 30002) == Inv.Sephirah));
			Assert.Equal(new[] { 101 }, game.User["STEP"].AsArray().Select(s => (int)s));
			// The seeded demon and the step's draw are both CN 1001.
			Assert.Equal(new[] { 1001, 1001 }, game.User["DEMON"].AsArray().Select(d => (int)d["CN"]));
		}
	}

	[Fact]
	public void J28_EventGachaOpensOnlyWhileItsEventRunsAndCostsAreChecked()
	{
		using (Game game = Player())
		{
			Enter(game, "gacha");
			Gacha_Screen_Top top = Gacha_Screen_Top.SharedInstance;
			// GetGachaDataFromRarity is private, so Call reaches it. closed is built from master
			// gacha CN 3, which is not running.
			GachaData open = (GachaData)Call(top, "GetGachaDataFromRarity", (int)EGACHARARE.eRARE3), closed = new GachaData(MasterDataManager.SharedInstance.Cache.GACHA.BASIC.Single(b => b.CN == 3));
			Assert.Equal((2, 3, 3), (open.BasicData.CN, open.Type, open.Rank));
			Assert.False(closed.IsOpen);
			// Drawing from gacha 3 is refused and item 20001 stays at 1.
			Assert.True(Refused(game, new ReqGachaLot { GACHA_CN = 3, USE_ITEM_CN = 20001, GACHA_COUNT = 1 }));
			Assert.Equal(1, Held(game.User, 20001));

			Assert.True(game.Send(new ReqGachaLot { GACHA_CN = 2, USE_ITEM_CN = 20001, GACHA_COUNT = 1 }));
			// After the one draw that succeeds, gacha 2's price is more than the item 20001 left,
			// so the next draw is refused and the demon count stays 2.
			Assert.True(((ItemData)Call(top, "GetPriceItemData", open.BasicData.PRICE.PRICE_1, false)).Count > Inv.GetItemCountFromAliasCN(20001));
			Assert.True(Refused(game, new ReqGachaLot { GACHA_CN = 2, USE_ITEM_CN = 20001, GACHA_COUNT = 1 }));
			Assert.Equal(2, game.User["DEMON"].AsArray().Count);
		}
	}

	[Fact]
	public void J29_ShopSellsGoodsForYen()
	{
		using (Game game = AtHome())
		{
			Open(game, "Btn_02", "shop");
			See(game, "Take a look.");
			game.Tap("Btn_Buy");
			See(game, "Lab_name \"Gacha Ticket\"");
			See(game, "Lab_name \"Coffee\"");
			// The goods as the list lays them out, top to bottom and left to right.
			string[] Goods() => UnityEngine.Object.FindObjectsOfType<ListItem_ShopItem>().OrderBy(i => -i.transform.localPosition.y).ThenBy(i => i.transform.localPosition.x).Select(i => i.GetScript<UILabel>("Lab_name").text).ToArray();
			// Default order before sorting. Goods() reads positions, so the order is the one laid
			// out on screen.
			Assert.Equal(new[] { "Soul Shard", "Charm", "Coffee", "Gacha Ticket" }, Goods());
			game.Tap("Btn_sort");
			game.Tap("sort", "名前");
			game.Tap("btn_ok");
			// Run retries, because the list lays itself out again after the sort.
			Assert.True(game.Run(() => Goods().SequenceEqual(new[] { "Charm", "Coffee", "Gacha Ticket", "Soul Shard" })), string.Join(", ", Goods()));
			game.Tap("Btn_etcetera");
			See(game, "Lab_need_money \"0\"");
			game.Tap("Btn_plus");
			game.Tap("Btn_plus");
			// Two taps at 300 each give 600. One tap showing 300 in the fortune test confirms the
			// unit price.
			See(game, "Lab_need_money \"600\"");
			game.Tap("Btn_buy");
			game.Tap("PGM_yes");
			See(game, "Charm x2");
			game.Tap("btn_close");
			// Item 30004 goes from 10000 to 10000 - 600 = 9400, and JUNK gains two Charm rows.
			Assert.Equal((9400, 2), (Held(game.User, 30004), Owned(game.User, "JUNK", 40015)));
			Assert.Equal(2, Inv.JunkList.Count(j => j.CN == 40015));
		}
	}

	[Fact]
	public void J29_ShopBuysGoodsBack()
	{
		using (Game game = AtHome())
		{
			Open(game, "Btn_02", "shop");
			game.Tap("Btn_Sell");
			game.Tap("Btn_plus");
			See(game, "Lab_get_money \"");
			game.Tap("Btn_sell");
			game.Tap("btn_yes");
			See(game, "Lab_act");
			game.Tap("btn_close");
			int goods = Held(game.User, 10001) + game.User["JUNK"].AsArray().Count + game.User["MATERIAL"].AsArray().Count;
			// The seeds hold 3 of item 10001, 2 junk and 2 materials. One sold leaves 6.
			Assert.Equal(3 + 2 + 2 - 1, goods);
			Assert.True(Held(game.User, 30004) > 10000);
		}
	}

	[Fact]
	public void J29_GoodsOutsideTheirSaleWindowAreNotSold()
	{
		using (Game game = new Game())
		{
			// At 15 April only CN 5 among CNs above 4 is on sale. At 1 May, one second past
			// midnight, none is.
			game.Server.Clock = () => new DateTimeOffset(2016, 4, 15, 12, 0, 0, TimeSpan.FromHours(9));
			game.Login();
			Assert.True(game.Send(new ReqShopList()));
			List<ShopItemDataBuy> Goods() => NetworkManager.ResponseCache.SHOP.LIST.Select(s => new ShopItemDataBuy(s)).Where(s => s.IsEnable).ToList();
			Assert.Equal(new[] { 5 }, Goods().Where(s => s.IsOpen && s.ShopItem.CN > 4).Select(s => s.ShopItem.CN));
			game.Server.Clock = () => new DateTimeOffset(2016, 5, 1, 0, 0, 1, TimeSpan.FromHours(9));
			Assert.True(game.Send(new ReqShopList()));
			Assert.DoesNotContain(Goods(), s => s.IsOpen && s.ShopItem.CN > 4);
			// Buying CN 5 after its window is refused: item 30004 stays at 10000 and JUNK 40014
			// stays at 2.
			Assert.True(Refused(game, new ReqShopBuy { LIST = new[] { new Buy { COM_CN = 5, USE_ITEM_CN = 30004, COUNT = 1 } } }));
			Assert.Equal((10000, 2), (Held(game.User, 30004), Owned(game.User, "JUNK", 40014)));
		}
	}

	[Fact]
	public void J29_ReceiptsCapTheirTotals()
	{
		using (Game game = Player())
		{
			Enter(game, "shop");
			game.Tap("Btn_Buy");
			ShopReceiptBuy buy = null;
			Assert.True(game.Run(() => (buy = UnityEngine.Object.FindObjectOfType<ShopReceiptBuy>()) != null));
			// The total caps at 99999999, so the extra 1 is dropped.
			buy.AddNeedMoney(99999999); buy.AddNeedMoney(1);
			Assert.Equal(99999999, buy.NeedMoney);
			// Taking away 99999999 brings the total to 0, and with nothing to pay, buying is
			// turned off.
			buy.AddNeedMoney(-99999999);
			Assert.False(((UIButton)Get(buy, "BuyButton")).isEnabled);
		}
	}

	[Fact]
	public void J30_FortuneTellingSpendsTheCharm()
	{
		using (Game game = AtHome())
		{
			Open(game, "Btn_02", "shop");
			game.Tap("Btn_Buy");
			See(game, "Lab_name \"Charm\"");
			game.Tap("Btn_etcetera");
			See(game, "Lab_need_money \"0\"");
			game.Tap("Btn_plus");
			See(game, "Lab_need_money \"300\"");
			game.Tap("Btn_buy");
			game.Tap("PGM_yes");
			game.Tap("btn_close");
			game.Tap("Btn_back");
			game.Tap("Btn_Uranai");
			See(game, "Lab_name \"Fortune\"");
			See(game, "01_UranaiItemIcon(Clone)");
			game.Tap("00_UranaiItemIcon(Clone)");
			game.Tap("Btn_start_uranai");
			game.Tap("btn_yes");
			See(game, "The fortune takes effect.");
			// The fortune sets BENEDICTION CN 1 with 3 remaining and uses up the one Charm bought.
			Assert.Equal((1, 3, 0), ((int)game.User["USER"]["BENEDICTION"]["CN"], (int)game.User["USER"]["BENEDICTION"]["REMAIN"], Owned(game.User, "JUNK", 40015)));
			Assert.Equal((1, "More drops for a while."), (BRARIVELApp.UserData.BenedictionCN, BRARIVELApp.UserData.BenedictionDetail));
		}
	}

	[Theory]
	[InlineData(2015, 3, 10, "gacha_clock_11", "gacha_clock_12", "gacha_clock_12")]
	[InlineData(2016, 1, 8, "gacha_clock_16", "gacha_clock_01", "gacha_clock_01")]
	public void J30_MoonAgeFollowsTheServerDate(int y, int m, int d, string yesterday, string today, string tomorrow)
	{
		using (Game game = new Game())
		{
			game.Server.Clock = () => new DateTimeOffset(y, m, d, 12, 0, 0, TimeSpan.FromHours(9));
			game.Login();
			Enter(game, "gacha");
			CommonAgeMoon_Button moon = UnityEngine.Object.FindObjectOfType<CommonAgeMoon_Button>();
			// Waits until the first moon sprite is set, so the three names are read only after the
			// date has been applied.
			Assert.True(game.Run(() => moon.GetScript<UISprite>("PGM_sprite_moon_01").spriteName != ""));
			// Sprites 00, 01 and 02 show yesterday, today and tomorrow.
			Assert.Equal(new[] { yesterday, today, tomorrow }, new[] { "00", "01", "02" }.Select(n => moon.GetScript<UISprite>("PGM_sprite_moon_" + n).spriteName));
			game.Tap("PGM_age_moon");
			See(game, "PGM_label_today");
			PopupAgeMoon popup = UnityEngine.Object.FindObjectOfType<PopupAgeMoon>();
			Assert.Equal(15, popup.GetComponentsInChildren<UISprite>().Count(s => s.name == "PGM_icon"));
			// Of the 15 icons, the eighth (index 7) is today, with 7 on each side. It uses the
			// gacha_clock2 set.
			Assert.Equal(today.Replace("gacha_clock", "gacha_clock2"), popup.GetComponentsInChildren<UISprite>().Where(s => s.name == "PGM_icon").ElementAt(7).spriteName);
		}
	}

	[Fact]
	public void J31_SephirahPurchaseIsRefusedByTheStoreUntilPaid()
	{
		using (Game game = AtHome())
		{
			Assert.True(IABEventListener.IsCanPayment);
			game.Tap("Btn_Sephirah_buy");
			See(game, "Label_01 \"60 Sephirah\"");
			See(game, "Label_01 \"330 Sephirah\"");
			UILabel score = UnityEngine.Object.FindObjectOfType<Purchase_Popup>().GetScript<UILabel>("lab_score");
			int held = int.Parse(score.text);
			game.Tap("Purchase_ListItem(Clone)");
			game.Tap("btn_yes");
			// Waits until the connecting icon is gone and no yes/no popup is left, so the failed
			// purchase has fully ended.
			Assert.True(game.Run(() => !NetworkManager.DisplayConnectingIcon && UnityEngine.Object.FindObjectOfType<PopupYN>() == null));
			game.Wait(0.5);
			// The store refused, so no Sephirah was added, the popup still shows the old count and
			// no commit was sent.
			Assert.Equal((0, held.ToString()), (Held(game.User, 30001), score.text));
			Assert.DoesNotContain("purchase/Commit", game.Server.Requests);

			// Adds each receipt the store reports to the server's paid list, so the commit that
			// follows is accepted.
			Action<IabPurchase> pay = p => game.Server.PaidReceipts.Add(p.OriginalJson);
			IABReceiver.purchaseSucceededEvent += pay;
			GoogleIAB.TestSucceedNextPurchase();
			game.Tap("Purchase_ListItem(Clone)");
			game.Tap("btn_yes");
			// Both the server's item 30001 and the popup must reach 330 added, and the client's
			// count must include it.
			Assert.True(game.Run(() => Held(game.User, 30001) == 330 && score.text == Inv.Sephirah.ToString() && Inv.Sephirah >= held + 330), "the popup shows " + score.text);
			IABReceiver.purchaseSucceededEvent -= pay;
			Assert.Equal(330, Held(game.User, 30001));
			Assert.True(game.Run(() => NetworkManager.ResponseCache.PURCHASE?.HISTORY?.Length == 1));
			Assert.Equal(330, NetworkManager.ResponseCache.PURCHASE.HISTORY.Single().CONTAINER.ITEM.Single().COUNT);
		}
	}

	static bool QueryInventory(Game g)
	{
		bool done = false;
		PurchaseManager.QueryInventory(new[] { "sephirah_060", "sephirah_330" }, () => done = true);
		Assert.True(g.Run(() => done));
		// True when the query left a paid purchase that was never committed.
		return IABEventListener.HasInterruptedPayment;
	}

	[Fact]
	public void J31_AnUncommittedPurchaseIsReplayedByTheNextInventoryQuery()
	{
		using (Game game = Player())
		{
			IabPurchase bought = null;
			bool? paid = null;
			Action<IabPurchase> seen = p => bought = p;
			IABReceiver.purchaseSucceededEvent += seen;
			GoogleIAB.TestSucceedNextPurchase();
			PurchaseManager.Purchase("sephirah_330", ok => paid = ok);
			// The store succeeded but no receipt is in the server's paid list, so the commit is
			// turned down and the player sees this message.
			See(game, "This purchase is not paid.");
			IABReceiver.purchaseSucceededEvent -= seen;
			game.Tap("Btn_00");
			See(game, "(6)");
			game.Tap("btn_close");
			Assert.False(paid);
			// The store holds the purchase as Purchased, yet no Sephirah was granted.
			Assert.Equal((IabPurchase.PurchaseStateKind.Purchased, 0), (bought.PurchaseState, Held(game.User, 30001)));

			// Once the receipt counts as paid, the next inventory query replays it, commits it and
			// consumes it.
			game.Server.PaidReceipts.Add(bought.OriginalJson);
			IabPurchase consumed = null;
			Action<IabPurchase> gone = p => consumed = p;
			IABReceiver.consumePurchaseSucceededEvent += gone;
			Assert.True(QueryInventory(game));
			Assert.True(game.Run(() => consumed != null));
			IABReceiver.consumePurchaseSucceededEvent -= gone;
			Assert.Equal((330, bought.OrderId), (Held(game.User, 30001), consumed.OrderId));
			// The replay left nothing pending, so a second query finds no interrupted payment.
			Assert.False(QueryInventory(game));
			// Two commits in all: the first purchase's and the replay's.
			Assert.Equal(2, game.Server.Requests.Count(r => r == "purchase/Commit"));
		}
	}

	[Fact]
	public void J39_GlossaryListsTheUnlockedTermsAndMarksThemRead()
	{
		using (Game game = AtHome())
		{
			Open(game, "Btn_01", "weapon_test");
			game.Tap("CommonDictionary_Button(Clone)");
			// Four terms are unlocked and unread before the glossary opens.
			See(game, "Lab_num_bottun_jihen \"4\"");
			game.Tap("Btn_Glossary");
			See(game, "Lab_title00 \"Sephirah\"");
			game.Tap("Btn_04");
			See(game, "Lab_title00 \"Demon\"");
			See(game, "Lab_title01 \"Weapon\"");
			game.Tap("Btn_title01");
			See(game, "Lab_wordname01 \"Weapon\"");
			See(game, "Lab_word02 \"side demons.\"");
			game.Tap("btn_back");
			game.Tap("btn_close");
			Assert.True(game.Run(() => game.User["LIBRARY"]["TERMINOLOGY"].AsArray().Count > 0));
			// Reading terms 2 and 3 records them on the server.
			Assert.Equal(new[] { 2, 3 }, game.User["LIBRARY"]["TERMINOLOGY"].AsArray().Select(t => (int)t["CN"]).OrderBy(c => c));
			Assert.Equal(new[] { 1, 2, 3, 5 }, GlossaryData.GetTermsByCategory(-1).Select(t => t.CN));
			// Four unlocked (1, 2, 3 and 5) minus the two read leaves 2 new.
			Assert.True(game.Run(() => GlossaryData.GetNewTermNumber() == 2));
		}
	}
}
