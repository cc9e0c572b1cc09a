/*
 * Shows one shop row for buying or selling and lets the player pick a quantity. Init binds a
 * ShopItemData to the labels, the icon and the rarity sprite, shows the buy-only or sell-only
 * objects, counts how many of the item the player already holds, and wires the + and − buttons.
 * The button handlers change SelectedCount on the bound data object, keeping it between 0 and
 * Stock, tell the owning list through the delegates, and refresh the counter, the check mark and
 * the button states. Init must run before either handler, because both read ShopItemData.
 */
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.Net.Classes;

/// @file ListItem_ShopItem.cs
/// @brief アイテム
///  
/// アイテム
/// 
/// @date 2015/5/26
public class ListItem_ShopItem:ScrollListItem
{
	public ShopItemData ShopItemData { get; private set; }
	/// <summary>
	/// CN, Price and ComCN return 0 while no data is bound.
	/// </summary>
	public int CN { get { return (ShopItemData != null) ? ShopItemData.CN: 0; } }
	/// <summary>
	/// ComCN is nonzero only when the data is a ShopItemDataBuy, and then it reads its Master's CN,
	/// not the data's own CN.
	/// </summary>
	public int ComCN { get { return (ShopItemData != null && ShopItemData as ShopItemDataBuy != null) ? (ShopItemData as ShopItemDataBuy).Master.CN : 0; } }
	public int Price { get { return (ShopItemData != null) ? ShopItemData.Price : 0; } }

	[SerializeField]
	private CommonTalkLab NameLabel;	//!< 名前表示用ラベル
	[SerializeField]
	private UILabel PriceLabel;			//!< 値段表示用ラベル
	[SerializeField]
	private UILabel DescriptionLabel;	//!< 説明文用ラベル
	[SerializeField]
	private UILabel CategoryLabel;		//!< カテゴリー表示用ラベル
	[SerializeField]
	private UILabel StockLabel;			//!< 在庫数表示用ラベル
	[SerializeField]
	private UILabel RestLabel;			//!< 売り残り表示用ラベル
	[SerializeField]
	private UILabel CounterLabel;		//!< 購入売却数量表示用ラベル
	[SerializeField]
	private UITexture ItemIcon;			//!< アイテムアイコン表示用テクスチャ
	[SerializeField]
	private UIButton DetailButton;		//!< 詳細ボタン
	[SerializeField]
	private UIButton IncreaseButton;	//!< ＋ボタン
	[SerializeField]
	private UIButton DecreaseButton;	//!< −ボタン
	[SerializeField]
	private GameObject CheckObject;		//!< チェックボックス表示用オブジェクト
	[SerializeField]
	private GameObject BuyConstLabels;	//!< 購入用ラベル
	[SerializeField]
	private GameObject SellConstLabels;	//!< 売却用ラベル
	[SerializeField]
	private GameObject SoldOutObject;	//!< 売り切れ表示用オブジェクト
	// 売買ボタンの背景スプライト
	[SerializeField]
	private GameObject DecButtonBgForSell;
	[SerializeField]
	private GameObject IncButtonBgForSell;
	[SerializeField]
	private GameObject DecButtonBgForBuy;
	[SerializeField]
	private GameObject IncButtonBgForBuy;

	[SerializeField]
	private UILabel labelBuyNeedCurrency;	// 購入に必要な通貨表示用ラベル
	[SerializeField]
	private UISprite spriteRarity;			// レアリティアイコンのスプライト

	public System.Action<ListItem_ShopItem> OnTapDelegate;		//!< タップデリゲート
	/// <summary>
	/// The decrease and increase delegates fire only when the count really changed, and after
	/// SelectedCount is updated, so handlers read the new value.
	/// </summary>
	public System.Action<ListItem_ShopItem> OnDecreaseDelegate;	//!< 減少用デリゲート
	public System.Action<ListItem_ShopItem> OnIncreaseDelegate;	//!< 増加用デリゲート

    /// <summary>
    /// 初期化を行います
    /// </summary>
    /// <param name="shopItemData">アイテムデータ</param>
    /// <param name="bBuy">購入フラグ</param>
	public void Init(ShopItemData shopItemData, bool bBuy)
	{
		ShopItemData = shopItemData;
		if (ShopItemData != null)
		{
			if (NameLabel != null)
			{
				NameLabel.Init();
				NameLabel.SetTalkText(ShopItemData.Name);
			}

			DescriptionLabel.text = ShopItemData.Detail.ReplaceNewLine();
			CategoryLabel.text = ShopItemData.CategoryName;
			
			// The icon loads asynchronously, so the callback checks IsDestroyed in case the row is
			// gone. The loaded asset is expected to be a GameObject carrying a UITexture whose
			// texture is copied. The path is IconAssetPath joined directly to IconSpriteName, so
			// IconAssetPath must supply its own separator.
			AssetBundleManager.GetAsset(shopItemData.IconAssetPath + shopItemData.IconSpriteName, (asset, isError) => {
				if(isError || asset == null || IsDestroyed)return;
				var texture = (asset as GameObject).GetComponent<UITexture>();
				if(texture != null) ItemIcon.mainTexture = texture.mainTexture;
			}, true);

			// スプライト適用
			if (spriteRarity != null)
			{
				spriteRarity.spriteName = ShopItemData.RaritySpriteName;
			}
		}
		PriceLabel.text = ShopItemData.Price.ToString();
		if (bBuy == true)
		{
			// Buy mode hides only the sell-side button backgrounds, and sell mode hides only the
			// buy-side ones. The other pair keeps its prefab state.
			DecButtonBgForSell.SetActive(false);
			IncButtonBgForSell.SetActive(false);

			if (labelBuyNeedCurrency != null && ShopItemData != null)
			{
				// The currency text is chosen by UseItemCN. Any value other than these two leaves
				// the label's current text unchanged.
				if (ShopItemData.UseItemCN == 30004)
				{
					labelBuyNeedCurrency.text = Localization.Get("SHOP_00");
				}
				else if (ShopItemData.UseItemCN == 30001)
				{
					labelBuyNeedCurrency.text = Localization.Get("SHOP_01");
				}
			}
		}
		else
		{
			DecButtonBgForBuy.SetActive(false);
			IncButtonBgForBuy.SetActive(false);
		}
		StockLabel.text = ShopItemData.Stock.ToString();
		CounterLabel.text = ShopItemData.SelectedCount.ToString();
		BuyConstLabels.SetActive(bBuy);
		SellConstLabels.SetActive(!bBuy);
		// The check mark shows when at least one unit is selected. Sold out shows only when Stock
		// is exactly 0.
		CheckObject.SetActive(ShopItemData.SelectedCount > 0);
		SoldOutObject.SetActive(ShopItemData.Stock == 0);

		// A LongPressHandler is added only when the button has none yet, so a reused list item
		// keeps one handler per button.
		LongPressHandler inc = IncreaseButton.gameObject.GetComponent<LongPressHandler>();
		if (inc == null) inc = IncreaseButton.gameObject.AddComponent<LongPressHandler>();
		inc.SetActionLongPress(OnTapIncreaseButton);
		LongPressHandler dec = DecreaseButton.gameObject.GetComponent<LongPressHandler>();
		if (dec == null) dec = DecreaseButton.gameObject.AddComponent<LongPressHandler>();
		dec.SetActionLongPress(OnTapDecreaseButton);

		// 所持数
		int haveCount = 0;
		if (shopItemData.IsJunk)
		{
			foreach (var junk in BRARIVELApp.InventoryData.JunkList)
			{
				if (shopItemData.CN == junk.CN)
				{
					haveCount++;
				}
			}
		}
		else if (shopItemData.IsMaterial)
		{
			foreach (var material in BRARIVELApp.InventoryData.MaterialList)
			{
				if (shopItemData.CN == material.CN)
				{
					haveCount++;
				}
			}
		}
		else if (shopItemData.IsItem)
		{
			foreach (var item in BRARIVELApp.InventoryData.ItemList)
			{
				if (shopItemData.CN == item.CN)
				{
					haveCount += item.Count;
				}
			}
		}
		// The owned-count label is visible and filled only in buy mode.
		GetScript<UILabel>("Lab_07_shoyu").gameObject.SetActive(bBuy);
		if(bBuy)
			GetScript<UILabel>("Lab_07_shoyu").text = haveCount.ToString();

		// This brings the button states into line with the restored SelectedCount.
		UpdateButtons();
	}

	#region interface
	/// <summary>
	/// Taps on the row body do nothing here. Quantity changes go through the + and − handlers.
	/// </summary>
	public override void OnTap() { }
	#endregion

    /// <summary>
    /// 増加するボタンが押されたことを通知
    /// </summary>
	public void OnTapIncreaseButton()
	{
		// The count grows only while it is below Stock. With Stock 3 and count 3, nothing changes
		// and no delegate fires, but UpdateButtons still runs so the + button ends up disabled.
		if (ShopItemData.SelectedCount < ShopItemData.Stock)
		{
			ShopItemData.SelectedCount++;
			if (OnIncreaseDelegate != null) { OnIncreaseDelegate(this); }
			CounterLabel.text = ShopItemData.SelectedCount.ToString();
			CheckObject.SetActive(true);
		}

		UpdateButtons();
	}

    /// <summary>
    /// 減少するボタンが押されたことを通知
    /// </summary>
	public void OnTapDecreaseButton()
	{
		// The count never drops below 0. At 0, the tap changes nothing, and UpdateButtons keeps −
		// disabled.
		if (ShopItemData.SelectedCount > 0)
		{
			ShopItemData.SelectedCount--;
			if (OnDecreaseDelegate != null) { OnDecreaseDelegate(this); }
			CounterLabel.text = ShopItemData.SelectedCount.ToString();
			CheckObject.SetActive(ShopItemData.SelectedCount > 0);
		}

		// ＋ボタン、−ボタンの状態を更新
		UpdateButtons();
	}

	/// <summary>
	/// ＋ボタン、−ボタンの状態を更新
	/// </summary>
	private void UpdateButtons()
	{
		if (ShopItemData != null)
		{
			if (DecreaseButton != null)
			{
				// − is enabled when at least one unit is selected, and + while the count is below
				// Stock. With Stock 0, both are disabled.
				DecreaseButton.isEnabled = ShopItemData.SelectedCount > 0;
			}
			if (IncreaseButton != null)
			{
				IncreaseButton.isEnabled = ShopItemData.SelectedCount < ShopItemData.Stock;
			}
		}
	}

	private void OnIconLoaded(UnityEngine.Object asset, bool isError)
	{
		// This does the same as the icon callback written inline in Init.
		if (isError || asset == null || IsDestroyed) return;
		var texture = (asset as GameObject).GetComponent<UITexture>();
		if (texture != null) ItemIcon.mainTexture = texture.mainTexture;
	}
}
