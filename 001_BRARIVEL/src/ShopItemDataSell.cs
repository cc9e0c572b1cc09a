/*
 * Wraps one owned item, material or junk entry offered for sale. Each of the three constructors
 * sets exactly one of Item, Material or Junk and looks up the sell price row by that object's
 * VendCN. Every display getter checks the three in the order item, material, junk and returns the
 * first non-null one's value, or an empty or zero default. Price reads the price row's entry with
 * CN 30004, and UseItemCN always reports that same CN. Stock comes from the item's own count, or
 * from the count given to the material and junk constructors.
 */
using BRARIVEL;

public class ShopItemDataSell : ShopItemData
{
	/// <summary>
	/// Count passed in for materials and junk; it stays 0 for items, whose Stock reads Item.Count
	/// instead.
	/// </summary>
	private int _stock;

	public ShopItemDataSell(ItemData item)
	{
		this.Item = item;
		if (this.Item != null && BRARIVEL.Net.Master.MasterDataManager.Master != null)
		{
			BradeRel.Unity.CSDebug.Assert(BRARIVEL.Net.Master.MasterDataManager.Master.VEND != null, "MstVend == null");
			// Vend stays null when the master data is not loaded or the item is null, which makes
			// IsEnable false and Price 0.
			this.Vend = BRARIVEL.Net.Master.MasterDataManager.Master.VEND.GetListDataFromCN(this.Item.VendCN);
		}
	}

	public ShopItemDataSell(MaterialData material, int count)
	{
		this.Material = material;
		this._stock = count;
		if (this.Material != null && BRARIVEL.Net.Master.MasterDataManager.Master != null)
		{
			BradeRel.Unity.CSDebug.Assert(BRARIVEL.Net.Master.MasterDataManager.Master.VEND != null, "MstVend == null");
			this.Vend = BRARIVEL.Net.Master.MasterDataManager.Master.VEND.GetListDataFromCN(this.Material.VendCN);
		}
	}

	public ShopItemDataSell(JunkData junk, int count)
	{
		this.Junk = junk;
		this._stock = count;
		if (this.Junk != null && BRARIVEL.Net.Master.MasterDataManager.Master != null)
		{
			BradeRel.Unity.CSDebug.Assert(BRARIVEL.Net.Master.MasterDataManager.Master.VEND != null, "MstVend == null");
			this.Vend = BRARIVEL.Net.Master.MasterDataManager.Master.VEND.GetListDataFromCN(this.Junk.VendCN);
		}
	}

	public BRARIVEL.Net.Master.MstVend.List Vend { get; private set; }

	public override int CN
	{
		get
		{
			if (this.Item != null)
			{
				return this.Item.CN;
			}
			if (this.Material != null)
			{
				return this.Material.CN;
			}
			if (this.Junk != null)
			{
				return this.Junk.CN;
			}
			return 0;
		}
	}

	public override int Price
	{
		get
		{
			if (this.Vend != null && this.Vend.ITEM != null)
			{
				// Returns the COUNT of the first sell price entry with CN 30004, or 0 when the row
				// has no such entry.
				foreach (BRARIVEL.Net.Master.MstVend.Item item in this.Vend.ITEM)
				{
					if (item.CN == 30004)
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
			return 30004;
		}
	}

	public override string Name
	{
		get
		{
			if (this.Item != null)
			{
				return this.Item.Name;
			}
			if (this.Material != null)
			{
				return this.Material.Name;
			}
			if (this.Junk != null)
			{
				return this.Junk.Name;
			}
			return string.Empty;
		}
	}

	public override string Kana
	{
		get
		{
			if (this.Item != null)
			{
				return this.Item.Furigana;
			}
			if (this.Material != null)
			{
				return this.Material.Furigana;
			}
			if (this.Junk != null)
			{
				return this.Junk.Furigana;
			}
			return string.Empty;
		}
	}

	public override string Detail
	{
		get
		{
			if (this.Item != null)
			{
				return this.Item.Detail;
			}
			if (this.Material != null)
			{
				return this.Material.Detail;
			}
			if (this.Junk != null)
			{
				return this.Junk.Detail;
			}
			return string.Empty;
		}
	}

	public string AssetFrameName
	{
		get
		{
			if (this.Item != null)
			{
				return this.Item.AssetFrameName;
			}
			if (this.Material != null)
			{
				return this.Material.AssetFrameName;
			}
			if (this.Junk != null)
			{
				return this.Junk.AssetFrameName;
			}
			return string.Empty;
		}
	}

	public override string IconSpriteName
	{
		get
		{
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

	public int Rarity
	{
		get
		{
			if (this.Item != null)
			{
				return this.Item.Rarity.CN;
			}
			if (this.Material != null)
			{
				return this.Material.Rarity.CN;
			}
			if (this.Junk != null)
			{
				return this.Junk.Rarity.CN;
			}
			return 0;
		}
	}

	public int Alert
	{
		get
		{
			if (this.Item != null)
			{
				return (int)this.Item.Alert;
			}
			if (this.Material != null)
			{
				return this.Material.Alert;
			}
			if (this.Junk != null)
			{
				return (int)this.Junk.Alert;
			}
			return 0;
		}
	}

	public override string CategoryName
	{
		get
		{
			// SpecialPrice is not listed here, unlike the buy side, and Tab below never returns
			// it.
			switch (this.Tab)
			{
			case ShopItemData.TabType.Item:
			case ShopItemData.TabType.Material:
			case ShopItemData.TabType.Conductor:
			case ShopItemData.TabType.Etcetera:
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
			if (this.Item != null)
			{
				return (int)this.Item.Count;
			}
			return this._stock;
		}
	}

	public override bool IsEnable
	{
		get
		{
			// A sale is allowed when a price row has at least one entry, even if none has CN
			// 30004, in which case Price is 0.
			return this.Vend != null && this.Vend.ITEM != null && this.Vend.ITEM.Length > 0;
		}
	}

	public override ShopItemData.TabType Tab
	{
		get
		{
			// Materials always go to the Material tab. For items and junk, Kind 1, 2 or 3 selects
			// Item, Conductor or Etcetera, and anything else, including the 0 used when neither
			// exists, gives None.
			if (base.IsMaterial)
			{
				return ShopItemData.TabType.Material;
			}
			int num = (this.Item == null) ? ((this.Junk == null) ? 0 : this.Junk.Kind) : this.Item.Kind;
			switch (num)
			{
			case 1:
				return ShopItemData.TabType.Item;
			case 2:
				return ShopItemData.TabType.Conductor;
			case 3:
				return ShopItemData.TabType.Etcetera;
			default:
				return ShopItemData.TabType.None;
			}
		}
	}

	public override bool IsSame(ShopItemData data)
	{
		// Matches on the kind flags and CN rather than on the server entry, so two wrappers of the
		// same material CN count as the same entry.
		return data != null && (base.IsItem == data.IsItem && base.IsMaterial == data.IsMaterial && base.IsJunk == data.IsJunk && this.CN == data.CN);
	}
}
