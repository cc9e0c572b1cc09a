using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;
using BRARIVEL.Net.Master;
using UnityEngine;
using Xunit;
using Buy = BRARIVEL.Net.Classes.Shop.Buy.List;
using static Game;

[Collection("Engine")]
public class ShopTests
{
	static int Held(JsonObject u, int cn) => (int?)u["ITEM"].AsArray().FirstOrDefault(i => (int)i["CN"] == cn)?["COUNT"] ?? 0;
	static int Owned(JsonObject u, string kind, int cn) => u[kind].AsArray().Count(x => (int)x["CN"] == cn);
	static bool Send(Game g, ReqBase r) => Ok(g, APIHelper.ReqCommon(new[] { r }));
	static InventoryData Inv => BRARIVELApp.InventoryData;

	// Runs one of the program's request coroutines to its end; gives its last yielded value (success).
	static bool Ok(Game g, IEnumerator co)
	{
		Assert.True(Until(g, g.Start(co)));
		return (bool)co.Current;
	}

	// Steps the engine until cond; a server popup the client opens is tapped as the player would.
	static bool Until(Game g, Func<bool> cond)
	{
		ServerPopup();
		HashSet<ServerResponsePopup> tapped = new HashSet<ServerResponsePopup>();
		return g.Run(() =>
		{
			ServerResponsePopup p = UnityEngine.Object.FindObjectOfType<ServerResponsePopup>();
			if (p != null && tapped.Add(p)) p.GetComponentInChildren<UIButton>().gameObject.SendMessage("OnClick");
			return cond();
		});
	}

	// The components a prefab wires into a behaviour's serialized fields.
	static T Wired<T>() where T : MonoBehaviour
	{
		T b = new GameObject(typeof(T).Name).AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Component).IsAssignableFrom(f.FieldType)))
			f.SetValue(b, new GameObject(f.Name).AddComponent(f.FieldType));
		return b;
	}

	static bool Develop(Game g, int adv)
	{
		Dictionary<int, int> pre = DevelopTree.SharedInstance.m_cnRevDictionary;
		return Ok(g, APIHelper.ReqInventoryDevelopWeapon(pre.ContainsKey(adv) ? pre[adv] : 0, adv));
	}

	static Game Workshop()
	{
		Game g = new Game();
		g.Login();
		foreach (IEnumerator co in Weapon_Scene.GetRequestList()) Assert.True(Ok(g, co));
		new GameObject("DevelopTree").AddComponent<DevelopTree>().Init();
		return g;
	}

	[Fact]
	public void J26_DevelopBuyLockAndSellWeapons()
	{
		using (Game game = Workshop())
		{
			Assert.True(Develop(game, 2001) && Develop(game, 2002));
			Assert.True(new WeaponData(2002).IsDeveloped);
			Assert.Equal((10000 - 200, 20 - 2), (Inv.Yen, Inv.ScrapIron));

			WeaponShopData rifle = new WeaponShopData(2002);
			Assert.True(Ok(game, APIHelper.ReqInventoryCreateWeapon(new[] { new CollectCount { CN = 2002, COUNT = 2 } })));
			Assert.Equal((9800 - 2 * rifle.PriceForBuy, 18 - 2 * rifle.ItemForBuy), (Inv.Yen, Inv.ScrapIron));
			Assert.Equal((9700, 8), (Held(game.User, 30004), Held(game.User, 30005)));
			WeaponData[] rifles = Inv.WeaponList.Where(w => w.CN == 2002).ToArray();
			Assert.Equal(2, rifles.Length);

			Assert.True(Ok(game, APIHelper.ReqInventoryCustodyWeapon(new[] { new Weapon { ID = rifles[0].ID, CUSTODY = 1 } })));
			Assert.Equal(1, Inv.WeaponList.Single(w => w.ID == rifles[0].ID).Custody);
			Assert.True(Ok(game, APIHelper.ReqInventoryVendWeapon(new[] { new Weapon { ID = rifles[1].ID } })));
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqInventoryListWeapon>(false)));
			Assert.Equal(new[] { 2001, 2002 }, Inv.WeaponList.Select(w => w.CN).OrderBy(c => c));
			Assert.Equal((9700 + 50, 8 + 1), (Inv.Yen, Inv.ScrapIron));
			Assert.Equal(1, (int)game.User["WEAPON"].AsArray().Single(w => (int)w["CN"] == 2002)["CUSTODY"]);
		}
	}

	[Fact]
	public void J26_DevelopTreeFollowsTheRecipes()
	{
		using (Game game = Workshop())
		{
			DevelopTree tree = DevelopTree.SharedInstance;
			Assert.Equal(new Dictionary<int, int> { [2002] = 2001, [2003] = 2002, [2005] = 2003 }, tree.m_cnRevDictionary);
			DevelopTreeNode gun = tree.m_familyNodeDic[1], cannon = tree.m_familyNodeDic[2], heavy = tree.m_familyNodeDic[3];
			Assert.Equal(new[] { 2001, 2002 }, gun.treeDataList.Select(d => d.CN));
			Assert.Same(cannon, gun.sameLineNode);
			Assert.Null(gun.nextLineNode);
			Assert.Same(heavy, cannon.nextLineNode);
			Assert.Null(cannon.sameLineNode);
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
		using (Game game = Workshop())
		{
			if (rootDeveloped) Assert.True(Develop(game, 2001));
			if (broke) game.User["ITEM"].AsArray().Single(i => (int)i["CN"] == 30004)["COUNT"] = 100;
			int scrap = Held(game.User, 30005);
			Assert.False(Ok(game, APIHelper.ReqInventoryDevelopWeapon(from, 2002)));
			Assert.False(new WeaponData(2002).IsDeveloped);
			Assert.Equal(scrap, Held(game.User, 30005));
		}
	}

	[Fact]
	public void J26_RepairWithSephirahEndsTheRepair()
	{
		using (Game game = Workshop())
		{
			game.Server.Clock = () => new DateTimeOffset(2016, 5, 10, 12, 0, 0, TimeSpan.FromHours(9));
			game.User["WEAPON"][0]["REPAIR"] = "2016/05/10 13:00:00 +09:00";
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqInventoryListWeapon>(false)));
			WeaponData musket = Inv.WeaponList.Single();
			Assert.True(musket.IsRepairing);
			Assert.StartsWith("00:59:", musket.RepairTimeText);
			Assert.Equal((30001, 5), (musket.RepairItemCN, musket.RepairValue));

			int sephirah = Inv.Sephirah;
			Assert.True(Ok(game, APIHelper.ReqInventoryRepairWeapon(new[] { new Repair { WEAPON_ID = musket.ID, ITEM_CN = musket.RepairItemCN } })));
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqInventoryListWeapon>(false)));
			Assert.False(Inv.WeaponList.Single().IsRepairing);
			Assert.Equal(sephirah - 5, Inv.Sephirah);
			Assert.False(Ok(game, APIHelper.ReqInventoryRepairWeapon(new[] { new Repair { WEAPON_ID = musket.ID, ITEM_CN = 30001 } })));
		}
	}

	[Fact]
	public void J26_WeaponTablesUseMaskedIdsAndTheTextTable()
	{
		using (new Game())
		{
			Weapons musket = Weapons.GetWeaponDataByTmp(2001);
			Assert.Equal(("Musket", 2001 | 0x900000), (musket.Name, musket.Tmp_Id));
			Assert.Equal(2001, Weapons.ConvertWeaponId(musket.Tmp_Id));
			PlayerWeapons mine = new PlayerWeapons(musket);
			Assert.Equal((50, 30004, "00:30:00"), (mine.SellingPrice, mine.SellingItem, mine.RepairTime));

			Weapons a = Weapons.GetWeaponsData(EWeaponsID.eWeapons_A);
			Assert.Equal(("Musket", 100, 10, 3), (a.Name, a.MaxHP, a.Armor, a.Cost));
			Assert.Equal((GameDefine.EWeaponsType.eRifle, GameDefine.EWeaponMoveType.DontThroughWeapon), (a.Type, a.EnemyGrandMoveType));
		}
	}

	[Fact]
	public void J27_DictionaryHasOneEntryPerFamily()
	{
		using (Game game = Workshop())
		{
			Assert.True(Develop(game, 2001) && Develop(game, 2002) && Develop(game, 2003));
			WeaponDictionaryData[] book = MasterDataManager.SharedInstance.Cache.WEAPON.FAMILY.Select(f => new WeaponDictionaryData(f)).ToArray();
			Assert.Equal(new[] { 1, 2, 3 }, book.Select(d => d.FamilyCN));
			Assert.Equal(new[] { 2001, 2003, 0 }, book.Select(d => d.CN));
			Assert.Equal(new[] { true, true, false }, book.Select(d => d.IsDeveloped));
			Assert.Equal("Field Gun", book[1].Name);
		}
	}

	static GachaData Rarity(Gacha_Screen_Top top, EGACHARARE r) => (GachaData)Call(top, "GetGachaDataFromRarity", (int)r);
	static ItemData Price(Gacha_Screen_Top top, int cn) => (ItemData)Call(top, "GetPriceItemData", cn, false);

	[Fact]
	public void J28_GachaLotDrawsADemonForATicket()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.True(Send(game, new ReqGachaStatus()));
			Assert.Null(NetworkManager.RecentResponseCache.GACHA.SUSPEND);
			Gacha_Screen_Top top = new GameObject("Gacha_Screen_Top").AddComponent<Gacha_Screen_Top>();
			GachaData data = Rarity(top, EGACHARARE.eALL);
			Assert.Equal((1, true), (data.BasicData.CN, data.IsOpen));
			ItemData ticket = Price(top, data.BasicData.PRICE.PRICE_1);
			Assert.Equal((20001, 1), (ticket.CN, Inv.GetItemCountFromAliasCN(ticket.CN)));

			Assert.True(Send(game, new ReqGachaLot { GACHA_CN = 1, USE_ITEM_CN = ticket.CN, GACHA_COUNT = 1 }));
			ResGet.GetCatalogItem demon = NetworkManager.ResponseCache.GET.GetDemonList().Single();
			Assert.Contains(demon.CN, new[] { 1001, 1002 });
			Assert.Equal(0, Inv.GetItemCountFromAliasCN(20001));
			Assert.Equal(0, Held(game.User, 20001));
			Assert.Equal(2, game.User["DEMON"].AsArray().Count);
			Assert.Contains(NetworkManager.ResponseCache.LIBRARY.DEMON, d => d.CN == demon.CN);
		}
	}

	[Fact]
	public void J28_EventGachaOpensOnlyWhileItsEventRunsAndCostsAreChecked()
	{
		using (Game game = new Game())
		{
			game.Login();
			Gacha_Screen_Top top = new GameObject("Gacha_Screen_Top").AddComponent<Gacha_Screen_Top>();
			GachaData open = Rarity(top, EGACHARARE.eRARE3), closed = new GachaData(MasterDataManager.SharedInstance.Cache.GACHA.BASIC.Single(b => b.CN == 3));
			Assert.Equal((2, 3, 3), (open.BasicData.CN, open.Type, open.Rank));
			Assert.False(closed.IsOpen);
			Assert.False(Send(game, new ReqGachaLot { GACHA_CN = 3, USE_ITEM_CN = 20001, GACHA_COUNT = 1 }));
			Assert.Equal(1, Held(game.User, 20001));

			Assert.True(Send(game, new ReqGachaLot { GACHA_CN = 2, USE_ITEM_CN = 20001, GACHA_COUNT = 1 }));
			Assert.True(Price(top, open.BasicData.PRICE.PRICE_1).Count > Inv.GetItemCountFromAliasCN(20001));
			Assert.False(Send(game, new ReqGachaLot { GACHA_CN = 2, USE_ITEM_CN = 20001, GACHA_COUNT = 1 }));
			Assert.Equal(2, game.User["DEMON"].AsArray().Count);
		}
	}

	[Fact]
	public void J28_StepUpGivesEachStepOnce()
	{
		using (Game game = new Game())
		{
			game.Login();
			Gacha_Screen_Top top = new GameObject("Gacha_Screen_Top").AddComponent<Gacha_Screen_Top>();
			GachaData step = new GachaData(MasterDataManager.SharedInstance.Cache.GACHA.STEPUP[0]);
			Assert.Equal((2, 3, true, 3), (step.Type, step.Rank, step.IsOpen, step.StepList.Count));
			ItemData price = Price(top, step.StepupData.PRICE.FIRST);
			Assert.Equal((30001, 20, 100), (price.CN, price.Count, Inv.Sephirah));

			foreach (MstGacha.Stepup s in step.StepList)
			{
				Assert.False(NetworkManager.ResponseCache.StepLot != null && NetworkManager.ResponseCache.StepLot.ContainsProgressID(s.Progress));
				Assert.True(Send(game, new ReqGachaStepLot { GACHASTEP_CN = s.CN, USE_ITEM_CN = price.CN }));
				Assert.True(NetworkManager.ResponseCache.StepLot.ContainsProgressID(s.Progress));
				Assert.Equal(s.MajinID, NetworkManager.ResponseCache.GET.GetDemonList().Single().CN);
			}
			Assert.Equal(40, Inv.Sephirah);
			Assert.False(Send(game, new ReqGachaStepLot { GACHASTEP_CN = 10, USE_ITEM_CN = price.CN }));
			Assert.Equal(40, Held(game.User, 30002));
			Assert.True(Send(game, new ReqGachaStatus()));
			Assert.Equal(new[] { 101, 102, 103 }, NetworkManager.ResponseCache.StepLot.PROGRESS);
		}
	}

	static List<ShopItemDataBuy> Goods() => NetworkManager.ResponseCache.SHOP.LIST.Select(s => new ShopItemDataBuy(s)).Where(s => s.IsEnable).ToList();

	[Fact]
	public void J29_BuyGoodsForYenAndSephirah()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqShopList>(false)));
			List<ShopItemDataBuy> goods = Goods().Where(s => s.IsOpen).ToList();
			Assert.Equal(new[] { 1, 2, 3, 4 }, goods.Select(s => s.ShopItem.CN));
			ShopItemDataBuy charm = goods[2], ticket = goods[3];
			Assert.Equal((40015, 30004, 300, ShopItemData.TabType.Etcetera), (charm.CN, charm.UseItemCN, charm.Price, charm.Tab));
			Assert.Equal((20001, 30001, 50), (ticket.CN, ticket.UseItemCN, ticket.Price));

			ShopReceiptBuy receipt = Wired<ShopReceiptBuy>();
			receipt.Init();
			receipt.AddNeedMoney(charm.Price); receipt.AddNeedMoney(charm.Price); receipt.AddNeedSephirah(ticket.Price);
			Assert.Equal((600, 50), (receipt.NeedMoney, receipt.NeedSephirah));
			Assert.True(Ok(game, APIHelper.ReqShopBuy(new List<Buy> { new Buy { COM_CN = 3, USE_ITEM_CN = charm.UseItemCN, COUNT = 2 }, new Buy { COM_CN = 4, USE_ITEM_CN = ticket.UseItemCN, COUNT = 1 } })));
			Assert.Equal((9400, 50, 2), (Inv.Yen, Inv.Sephirah, Inv.GetItemCountFromAliasCN(20001)));
			Assert.Equal(2, Inv.JunkList.Count(j => j.CN == 40015));
			Assert.Equal((9400, 50, 2), (Held(game.User, 30004), Held(game.User, 30002), Owned(game.User, "JUNK", 40015)));
		}
	}

	[Fact]
	public void J29_GoodsOutsideTheirSaleWindowAreNotSold()
	{
		using (Game game = new Game())
		{
			game.Server.Clock = () => new DateTimeOffset(2016, 4, 15, 12, 0, 0, TimeSpan.FromHours(9));
			game.Login();
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqShopList>(false)));
			Assert.Equal(new[] { 5 }, Goods().Where(s => s.IsOpen && s.ShopItem.CN > 4).Select(s => s.ShopItem.CN));
			game.Server.Clock = () => new DateTimeOffset(2016, 5, 1, 0, 0, 1, TimeSpan.FromHours(9));
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqShopList>(false)));
			Assert.DoesNotContain(Goods(), s => s.IsOpen && s.ShopItem.CN > 4);
			Assert.False(Ok(game, APIHelper.ReqShopBuy(new List<Buy> { new Buy { COM_CN = 5, USE_ITEM_CN = 30004, COUNT = 1 } })));
			Assert.Equal((10000, 2), (Held(game.User, 30004), Owned(game.User, "JUNK", 40014)));
		}
	}

	[Fact]
	public void J29_SellingPaysTheVendPricesAndTheReceiptCapsItsTotal()
	{
		using (Game game = new Game())
		{
			game.Login();
			ItemData stone = Inv.GetItemDataFromCN(10001);
			JunkData coffee = Inv.JunkList.First(j => j.CN == 40014);
			MaterialData shard = Inv.MaterialList.First(m => m.CN == 5001);
			ShopReceiptSell receipt = Wired<ShopReceiptSell>();
			receipt.Init();
			foreach (ShopItemDataSell s in new[] { new ShopItemDataSell(stone), new ShopItemDataSell(coffee, 2), new ShopItemDataSell(shard, 2) }) receipt.AddGetMoney(s.Price);
			Assert.Equal(100 + 10 + 10, receipt.TotalGetMoney);

			ReqInventoryVendInventory req = new ReqInventoryVendInventory
			{
				ITEM = new[] { new BRARIVEL.Net.Classes.Vend.Item { CN = 10001, COUNT = 1 } },
				JUNK = new[] { new BRARIVEL.Net.Classes.Vend.Junk { ID = coffee.ID } },
				MATERIAL = new[] { new BRARIVEL.Net.Classes.Vend.Material { ID = shard.ID } }
			};
			Assert.True(Send(game, req));
			Assert.Equal((10120, 2, 1, 1), (Inv.Yen, Inv.GetItemCountFromAliasCN(10001), Inv.JunkList.Count, Inv.MaterialList.Count));
			Assert.Equal((10120, 1), (Held(game.User, 30004), Owned(game.User, "MATERIAL", 5001)));

			receipt.AddGetMoney(99999999);
			Assert.Equal(120, receipt.TotalGetMoney);
			ShopReceiptBuy buy = Wired<ShopReceiptBuy>();
			buy.Init();
			buy.AddNeedMoney(99999999); buy.AddNeedMoney(1);
			Assert.Equal(99999999, buy.NeedMoney);
			buy.AddNeedMoney(-99999999);
			Assert.False(((UIButton)Get(buy, "BuyButton")).isEnabled);
		}
	}

	[Fact]
	public void J30_FortuneTellingSpendsTheCharm()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.True(Ok(game, APIHelper.ReqShopBuy(new List<Buy> { new Buy { COM_CN = 3, USE_ITEM_CN = 30004, COUNT = 1 } })));
			MstBenediction.List blessing = MasterDataManager.Master.BENEDICTION.LIST.Single(b => Inv.JunkList.Any(j => j.CN == MasterDataManager.Master.PRICE.GetJunkFromCN(b.PRICE)?.CN));
			JunkData charm = Inv.JunkList.Single(j => j.CN == 40015);
			Assert.Equal("", BRARIVELApp.UserData.BenedictionDetail);

			ReqBenedictionBuy req = new ReqBenedictionBuy { BENEDICTION_CN = blessing.CN, USE = new BRARIVEL.Net.Classes.Benediction.Use() };
			req.USE.JUNK = new[] { new BRARIVEL.Net.Classes.Benediction.Junk { ID = (int)charm.ID } };
			Assert.True(Send(game, req));
			Assert.Equal((1, "More drops for a while."), (BRARIVELApp.UserData.BenedictionCN, BRARIVELApp.UserData.BenedictionDetail));
			Assert.DoesNotContain(Inv.JunkList, j => j.CN == 40015);
			Assert.Equal((1, 3), ((int)game.User["USER"]["BENEDICTION"]["CN"], (int)game.User["USER"]["BENEDICTION"]["REMAIN"]));

			req.USE.JUNK[0].ID = (int)Inv.JunkList.First(j => j.CN == 40014).ID;
			Assert.False(Send(game, req));
			Assert.Equal(2, Owned(game.User, "JUNK", 40014));
		}
	}

	[Theory]
	[InlineData(2015, 3, 10, "gacha_clock_11", "gacha_clock_12", "gacha_clock_12")]
	[InlineData(2016, 1, 8, "gacha_clock_16", "gacha_clock_01", "gacha_clock_01")]
	public void J30_MoonPhaseFollowsTheServerDate(int y, int m, int d, string yesterday, string today, string tomorrow)
	{
		using (Game game = new Game())
		{
			game.Server.Clock = () => new DateTimeOffset(y, m, d, 12, 0, 0, TimeSpan.FromHours(9));
			game.Login();
			CommonAgeMoon_Button moon = Ui<CommonAgeMoon_Button>("PGM_sprite_moon_00:UISprite", "PGM_sprite_moon_01:UISprite", "PGM_sprite_moon_02:UISprite", "PGM_age_moon:UIButton");
			Engine.Step();
			Assert.Equal(new[] { yesterday, today, tomorrow }, new[] { "00", "01", "02" }.Select(n => moon.GetScript<UISprite>("PGM_sprite_moon_" + n).spriteName));
		}
	}

	// Logs in with the billing plugin's receiver object (engine data, not written) in the scene.
	static Game Store()
	{
		Game g = new Game();
		if (GameObject.Find("IABReceiver") == null) new GameObject("IABReceiver").AddComponent<IABReceiver>();
		g.Login();
		Assert.True(IABEventListener.IsCanPayment);
		return g;
	}

	static bool QueryInventory(Game g)
	{
		bool done = false;
		PurchaseManager.QueryInventory(new[] { "sephirah_060", "sephirah_330" }, () => done = true);
		Assert.True(Until(g, () => done));
		return IABEventListener.HasInterruptedPayment;
	}

	[Fact]
	public void J31_BuySephirahThroughTheStore()
	{
		using (Game game = Store())
		{
			PurchaseItemInfo[] items = null;
			PurchaseManager.GetItemInfo((ok, info) => items = info);
			Assert.True(Until(game, () => items != null));
			Assert.Equal(new[] { "sephirah_060", "sephirah_330" }, items.Select(i => i.detail.ProductID));
			Assert.False(QueryInventory(game));

			bool? paid = null;
			PurchaseManager.Purchase("sephirah_060", ok => paid = ok);
			Assert.True(Until(game, () => paid != null));
			Assert.False(paid);
			Assert.DoesNotContain("purchase/Commit", game.Server.Requests);

			Action<IabPurchase> pay = p => game.Server.PaidReceipts.Add(p.OriginalJson);
			IABReceiver.purchaseSucceededEvent += pay;
			GoogleIAB.TestSucceedNextPurchase();
			paid = null;
			PurchaseManager.Purchase("sephirah_060", ok => paid = ok);
			Assert.True(Until(game, () => paid != null));
			IABReceiver.purchaseSucceededEvent -= pay;
			Assert.True(paid);
			Assert.Equal((160, 60), (Inv.Sephirah, Held(game.User, 30001)));
			Assert.False(QueryInventory(game));
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqPurchaseHistory>(true)));
			Assert.Equal(60, NetworkManager.ResponseCache.PURCHASE.HISTORY.Single().CONTAINER.ITEM.Single().COUNT);
		}
	}

	[Fact]
	public void J31_AnUncommittedPurchaseIsReplayedByTheNextInventoryQuery()
	{
		using (Game game = Store())
		{
			PopupOK popup = Popup<PopupOK>("PopupOK", "Lab_popup", "btn_close");
			IabPurchase bought = null;
			bool? paid = null;
			Action<IabPurchase> seen = p => bought = p;
			IABReceiver.purchaseSucceededEvent += seen;
			GoogleIAB.TestSucceedNextPurchase();
			PurchaseManager.Purchase("sephirah_330", ok => paid = ok);
			Assert.True(Until(game, () => (popup = UnityEngine.Object.FindObjectOfType<PopupOK>()) != null));
			IABReceiver.purchaseSucceededEvent -= seen;
			Assert.EndsWith("(6)", popup.GetScript<UILabel>("Lab_popup").text);
			EventDelegate.Execute(popup.GetScript<UIButton>("btn_close").onClick);
			Assert.False(paid);
			Assert.Equal((IabPurchase.PurchaseStateKind.Purchased, 0), (bought.PurchaseState, Held(game.User, 30001)));

			game.Server.PaidReceipts.Add(bought.OriginalJson);
			IabPurchase consumed = null;
			Action<IabPurchase> gone = p => consumed = p;
			IABReceiver.consumePurchaseSucceededEvent += gone;
			Assert.True(QueryInventory(game));
			Assert.True(Until(game, () => consumed != null));
			IABReceiver.consumePurchaseSucceededEvent -= gone;
			Assert.Equal((330, bought.OrderId), (Held(game.User, 30001), consumed.OrderId));
			Assert.False(QueryInventory(game));
			Assert.Equal(2, game.Server.Requests.Count(r => r == "purchase/Commit"));
		}
	}

	[Fact]
	public void J39_GlossaryListsUnlockedTermsByRowAndMarksThemRead()
	{
		using (Game game = new Game())
		{
			game.Login();
			Assert.Equal(new[] { 1, 2, 3, 5 }, GlossaryData.GetTermsByCategory(-1).Select(t => t.CN));
			Assert.Equal(new[] { 2, 3 }, GlossaryData.GetTermsByCategory(4).Select(t => t.CN));
			Assert.Equal(new[] { 0, 2, 4 }, GlossaryData.GetCategoryNumber().OrderBy(c => c));
			Assert.Equal(4, GlossaryData.GetNewTermNumber());

			Assert.True(Ok(game, APIHelper.ReqTerminologyRead(new[] { 2, 3 })));
			Assert.Empty(GlossaryData.GetNewTermsByCategory(4));
			Assert.Equal(new[] { 0, 2 }, GlossaryData.GetNewCategoryNumber().OrderBy(c => c));
			Assert.Equal(new[] { 2, 3 }, game.User["LIBRARY"]["TERMINOLOGY"].AsArray().Select(t => (int)t["CN"]));

			game.User["QUEST"]["LIST"].AsArray().Add(JsonNode.Parse("{\"CN\":1,\"CLEAR\":1,\"SECTION\":[],\"ACHIEVE\":[]}"));
			Assert.True(Ok(game, APIHelper.ReqCommon<ReqQuestList>(false)));
			Assert.Equal(new[] { 1, 4 }, GlossaryData.GetNewTermsByCategory(2).Select(t => t.CN));
		}
	}
}
