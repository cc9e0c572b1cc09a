/*
 * Wraps one purchasable shop entry received from the server and resolves it against the loaded
 * master data, so the shop UI can read name, price, icon, tab and stock through the ShopItemData
 * overrides. The constructor finds the shop master row whose CN matches the server entry, then the
 * price row that master row references. It then builds at most one of Item, Material or Junk from
 * the first entry of the container, checking items before materials before junk. Most getters read
 * Master and fall back to empty or zero when that lookup failed. IsEnable needs both a contents CN
 * and a payment CN, and IsSame compares entries by the server entry's CN.
 */
using System;

public class ShopItemDataBuy : ShopItemData
{
	public ShopItemDataBuy(BRARIVEL.Net.ResShop.List data)
	{
		// ShopItem is assigned before the lookup because the Find predicate below reads
		// ShopItem.CN.
		this.ShopItem = data;
		BradeRel.Unity.CSDebug.Assert(BRARIVEL.Net.Master.MasterDataManager.Master != null);
		if (BRARIVEL.Net.Master.MasterDataManager.Master != null)
		{
			BradeRel.Unity.CSDebug.Assert(BRARIVEL.Net.Master.MasterDataManager.Master.SHOP != null, "MstShop == null");
			if (BRARIVEL.Net.Master.MasterDataManager.Master.SHOP != null)
			{
				// Array.Find returns the first master row with a matching CN, or null if none
				// matches, and every later step is skipped on null.
				this.Master = Array.Find<BRARIVEL.Net.Master.MstShop.List>(BRARIVEL.Net.Master.MasterDataManager.Master.SHOP.LIST, (BRARIVEL.Net.Master.MstShop.List i) => i.CN == this.ShopItem.CN);
				BradeRel.Unity.CSDebug.Assert(this.Master != null, "MstShop == null. CN=" + this.ShopItem.CN);
				if (this.Master != null)
				{
					// PriceData is looked up only when a master row was found; otherwise it stays
					// null and Price and UseItemCN return 0.
					this.PriceData = BRARIVEL.Net.Master.MasterDataManager.Master.PRICE.GetListFromCN(this.Master.PRICE_CN);
					if (this.Master.CONTAINER != null)
					{
						// Only the first entry of the first non-empty container array becomes a
						// data object, in the order items, materials, junk, and an item gets count
						// 1. IconSpriteName and IconAssetPath fall back to this object.
						if (this.Master.CONTAINER.ITEM.Length > 0)
						{
							this.Item = new BRARIVEL.ItemData(this.Master.CONTAINER.ITEM[0].CN, 1);
						}
						else if (this.Master.CONTAINER.MATERIAL.Length > 0)
						{
							this.Material = new BRARIVEL.MaterialData(this.Master.CONTAINER.MATERIAL[0].CN);
						}
						else if (this.Master.CONTAINER.JUNK.Length > 0)
						{
							this.Junk = new BRARIVEL.JunkData(this.Master.CONTAINER.JUNK[0].CN);
						}
					}
				}
			}
		}
	}

	public BRARIVEL.Net.ResShop.List ShopItem { get; private set; }

	public BRARIVEL.Net.Master.MstShop.List Master { get; private set; }

	public BRARIVEL.Net.Master.MstPrice.List PriceData { get; private set; }

	public bool IsOpen
	{
		get
		{
			// A null date means no bound on that side, and both checks use server time, so an
			// entry with only CLOSE_DATE stays open until server time passes it.
			if (this.Master.OPEN_DATE != null)
			{
				DateTime t = DateTime.Parse(this.Master.OPEN_DATE);
				if (BRARIVEL.Net.NetworkManager.ServerTime.DateTime < t)
				{
					return false;
				}
			}
			if (this.Master.CLOSE_DATE != null)
			{
				DateTime t2 = DateTime.Parse(this.Master.CLOSE_DATE);
				if (BRARIVEL.Net.NetworkManager.ServerTime.DateTime > t2)
				{
					return false;
				}
			}
			return true;
		}
	}

	public override int CN
	{
		get
		{
			// Follows the same items, materials, junk order as the constructor; each loop returns
			// on its first element, so it only tests for a non-empty array.
			if (this.Master != null && this.Master.CONTAINER != null)
			{
				foreach (BRARIVEL.Net.Master.MstShop.Item item in this.Master.CONTAINER.ITEM)
				{
					return item.CN;
				}
				foreach (BRARIVEL.Net.Master.MstShop.Material material in this.Master.CONTAINER.MATERIAL)
				{
					return material.CN;
				}
				foreach (BRARIVEL.Net.Master.MstShop.Junk junk in this.Master.CONTAINER.JUNK)
				{
					return junk.CN;
				}
			}
			return 0;
		}
	}

	public override int Price
	{
		get
		{
			// Returns the COUNT of the first price entry whose CN is 30001 or 30004; UseItemCN
			// applies the same test and returns that entry's CN, so both describe the same entry.
			if (this.PriceData != null)
			{
				foreach (BRARIVEL.Net.Master.MstPrice.Item item in this.PriceData.ITEM)
				{
					if (item.CN == 30001 || item.CN == 30004)
					{
						return item.COUNT;
					}
				}
			}
			return 0;
		}
	}

	public override int UseItemCN
	{
		get
		{
			if (this.PriceData != null)
			{
				foreach (BRARIVEL.Net.Master.MstPrice.Item item in this.PriceData.ITEM)
				{
					if (item.CN == 30001 || item.CN == 30004)
					{
						return item.CN;
					}
				}
			}
			return 0;
		}
	}

	public override string Name
	{
		get
		{
			if (this.Master != null)
			{
				return this.Master.NAME;
			}
			return string.Empty;
		}
	}

	public override string Kana
	{
		get
		{
			if (this.Master != null)
			{
				return this.Master.KANA;
			}
			return string.Empty;
		}
	}

	public override string Detail
	{
		get
		{
			if (this.Master != null)
			{
				return this.Master.DETAIL;
			}
			return string.Empty;
		}
	}

	public override string IconSpriteName
	{
		get
		{
			// A non-empty ICON_PATH on the shop row wins over the contents' own icon, and
			// IconAssetPath then returns the shared shop icon asset, so both getters must keep the
			// same order of checks.
			if (this.Master != null && !string.IsNullOrEmpty(this.Master.ICON_PATH))
			{
				return this.Master.ICON_PATH;
			}
			if (this.Item != null)
			{
				return this.Item.AssetIconName;
			}
			if (this.Material != null)
			{
				return this.Material.AssetIconName;
			}
			if (this.Junk != null)
			{
				return this.Junk.AssetIconName;
			}
			return string.Empty;
		}
	}

	public override string IconAssetPath
	{
		get
		{
			if (this.Master != null && !string.IsNullOrEmpty(this.Master.ICON_PATH))
			{
				return "Icon/Shop/ShopIcon";
			}
			if (this.Item != null)
			{
				return this.Item.AssetIconPath;
			}
			if (this.Material != null)
			{
				return this.Material.AssetIconPath;
			}
			if (this.Junk != null)
			{
				return this.Junk.AssetIconPath;
			}
			return string.Empty;
		}
	}

	public override string CategoryName
	{
		get
		{
			switch (this.Tab)
			{
			case ShopItemData.TabType.Item:
			case ShopItemData.TabType.Material:
			case ShopItemData.TabType.Conductor:
			case ShopItemData.TabType.Etcetera:
			case ShopItemData.TabType.SpecialPrice:
				// The tab's enum value is padded to two digits to form the key; a value of 3 would
				// read SHOP_CATEGORY_03.
				return Localization.Get("SHOP_CATEGORY_" + ((int)this.Tab).ToString("D2"));
			default:
				return string.Empty;
			}
		}
	}

	public override int Stock
	{
		get
		{
			if (this.ShopItem != null)
			{
				return this.ShopItem.STOCK;
			}
			return 0;
		}
	}

	public override bool IsEnable
	{
		get
		{
			// An entry is usable only when it has contents and a matching payment entry; each
			// getter returns 0 when its data is missing.
			return this.CN != 0 && this.UseItemCN != 0;
		}
	}

	public override ShopItemData.TabType Tab
	{
		get
		{
			if (this.Master != null)
			{
				// Maps master TYPE 1 to 5 onto tabs; any other value, or a missing row, gives
				// None, which also makes CategoryName empty.
				int type = this.Master.TYPE;
				switch (type)
				{
				case 1:
					return ShopItemData.TabType.Item;
				case 2:
					return ShopItemData.TabType.Material;
				case 3:
					return ShopItemData.TabType.Conductor;
				case 4:
					return ShopItemData.TabType.Etcetera;
				case 5:
					return ShopItemData.TabType.SpecialPrice;
				}
			}
			return ShopItemData.TabType.None;
		}
	}

	public override bool IsSame(ShopItemData data)
	{
		// A match needs both to be buy entries with server data and equal CN, so a sell entry
		// never matches.
		if (this.ShopItem == null)
		{
			return false;
		}
		if (data == null)
		{
			return false;
		}
		ShopItemDataBuy shopItemDataBuy = data as ShopItemDataBuy;
		return shopItemDataBuy != null && shopItemDataBuy.ShopItem != null && this.ShopItem.CN == shopItemDataBuy.ShopItem.CN;
	}
}
