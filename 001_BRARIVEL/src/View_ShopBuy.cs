/*
 * Purchase screen: it builds ShopItemDataBuy entries from the cached shop response, shows rows for
 * the chosen tab, keeps the receipt totals in step with row quantity changes, and sends the chosen
 * quantities to the server. Start calls Init, which wires the base events, fills itemList and
 * builds the All tab. A purchase runs OnTapBuyButton, which checks balances and asks for
 * confirmation, then the ReqBuy coroutine. After a successful request, ReqBuy reloads itemList
 * from the response cache and re-binds or removes the existing rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes.Shop.Buy;
using BradeRel.Unity;

/// <summary>
/// ショップ購入画面の実装
/// </summary>
public class View_ShopBuy : View_ShopBase
{
	/// <summary>
	/// 現在のタブを保存しておく
	/// 同じアイテムを生成しないおため保存しておく
	/// </summary>
	ShopItemData.TabType selectedTab = ShopItemData.TabType.None;

	void Start()
	{
		this.Init();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init()
	{
		base.Init();

		// True selects buy mode, which shows and initializes the purchase receipt and hides the
		// sell box.
		objects.Init(true);

		// The decide button in View_ShopObjects reaches OnTapBuyButton through this subscription.
		objects.OnTapDecideButtonEvent += this.OnTapBuyButton;

		// itemList must be filled before the first MakeListitem call below, because that call
		// filters it.
		this.SetShopItemData();

		// 各タブがタップされた場合にリスト表示を切り替える
		OnTapTabEvent += (tabType) =>
		{
			this.MakeListitem(tabType);
		};

		// 戻るボタンがタップされた場合に商店トップビューに遷移する
		OnTapBackButtonEvent += () => 
		{
			Screen_Shop.SharedInstance.UpdateView_ShopTop();
			Sound_Manager.SE.PlaySE( ESEKind.eCANCEL );
		};

		// アイテムのリストを作る
		this.MakeListitem(ShopItemData.TabType.All);

		// チュートリアル
		TutorialController.UpdatePoint("SHOP_BUY");
		TutorialController.TutorialPlay(TutorialDefine.FirstShopBuy);
	}

	/// <summary>
	/// タブがタップされた時にリストアイテムを生成する
	/// </summary>
	/// <param name="tab">Tab.</param>
	void MakeListitem(ShopItemData.TabType tab)
	{
		// Tapping the tab already shown does nothing, so its rows are not rebuilt. selectedTab
		// starts as None, so the first All build from Init always runs.
		if (this.selectedTab == tab)
		{
			return;
		}
		this.selectedTab = tab;

		// アイテムがないことを表示するラベルを消しておく
		this.objects.ItemNoneMsgLabel.gameObject.SetActive(false);

		// All previous rows are discarded before the new tab's rows are created.
		this.objects.ScrollList.Clear(true);

		// 合致した分のアイテムのリストを作る
		List<ShopItemData.TabType> tabList = new List<ShopItemData.TabType>();
		
		// All expands to the five concrete tab types, so entries tagged with any other TabType
		// never get a row.
		if (tab == ShopItemData.TabType.All)
		{
			tabList.Add(ShopItemData.TabType.Item);
			tabList.Add(ShopItemData.TabType.Material);
			tabList.Add(ShopItemData.TabType.Conductor);
			tabList.Add(ShopItemData.TabType.Etcetera);
			tabList.Add(ShopItemData.TabType.SpecialPrice);

		}
		else
		{
			tabList.Add(tab);
		}

		// This local list shadows the field, and the field keeps every enabled entry for ReqBuy.
		List<ShopItemData> itemList = this.itemList.FindAll((item) => { return tabList.Contains(item.Tab); });

		foreach (var itemData in itemList)
		{
			var buyData = itemData as ShopItemDataBuy;

			// Entries that are not open are left without a row.
			if(!buyData.IsOpen)
				continue;

			ListItem_ShopItem listItem = UnityEngine.Object.Instantiate (this.objects.ListItemPrefab).GetComponent<ListItem_ShopItem>();
			listItem.Init (itemData, true);

			// 数量が増えた際のデリゲートを登録
			listItem.OnIncreaseDelegate = (item) =>
			{
                // Only UseItemCN 30004 and 30001 change the receipt, feeding NeedMoney and
                // NeedSephirah respectively. Rows priced in any other item change neither total.
                if( item.ShopItemData.UseItemCN == 30004 )
                {
				    this.objects.receiptBuy.AddNeedMoney(item.Price);
                }
                else if( item.ShopItemData.UseItemCN == 30001 )
                {
                    this.objects.receiptBuy.AddNeedSephirah(item.Price);
                }

				TutorialController.UpdatePoint ("SHOP_BUYCONFIRM");
			};
			
			// 数量が減った際のデリゲートを登録
			listItem.OnDecreaseDelegate = (item) =>
			{
                // This mirrors the increase handler with a negated price; for a price of 500, one
                // increase followed by one decrease leaves the total unchanged.
                if( item.ShopItemData.UseItemCN == 30004 )
                {
				    this.objects.receiptBuy.AddNeedMoney(-item.Price);
                }
                else if( item.ShopItemData.UseItemCN == 30001 )
                {
                    this.objects.receiptBuy.AddNeedSephirah(-item.Price);
                }

			};

			// リストにアイテム追加
			this.objects.ScrollList.Add(listItem);
		}

		// False, because an empty tab is reported by ItemNoneMsgLabel below instead of a popup.
		this.SortAndFilter(false);

		this.objects.ItemNoneMsgLabel.gameObject.SetActive(this.objects.ScrollList.GetList().Length <= 0);
	}

	/// <summary>
	/// 購入ボタンが押されたときの挙動
	/// </summary>
	public void OnTapBuyButton()
	{
		if (null == GameStateManager.UserData)
		{
			return;
		}

        List<System.Object> shortageItemList = new List<System.Object>();
        // Each currency is checked separately. For example, needing 1200 Yen with 1000 held adds a
        // shortage entry of 1200, which is the full need and not the difference, and the
        // confirmation popup is not opened.
        if( this.objects.receiptBuy.NeedSephirah > BRARIVELApp.InventoryData.Sephirah )
        {
            shortageItemList.Add( new ItemData( 30001, this.objects.receiptBuy.NeedSephirah ) );
        }

        if( this.objects.receiptBuy.NeedMoney > BRARIVELApp.InventoryData.Yen )
        {
            shortageItemList.Add( new ItemData( 30004, this.objects.receiptBuy.NeedMoney ) );
        }

        if( shortageItemList.Count > 0 )
        {
            BRARIVELApp.InventoryData.ShortagePopupFromList( shortageItemList.ToArray(), this.objects.UpdateInventoryUI );
            return;
        }

		 this.SetChildrenButtonEnable(false);

		PopupChangeInventory popup = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
		// The first callback starts the ReqBuy coroutine, and the second one restores the child
		// buttons.
		popup.Init(Localization.Get("SHOP_DIALOG_06"), () =>
		{
			base.StartCoroutine(this.ReqBuy());
		}, () =>
		{
			this.RestoreChildrenButtonEnable();
		});

		// Only currencies with a positive total are listed, each with the held count and the
		// needed amount.
		if (this.objects.receiptBuy.NeedMoney > 0)
		{
            ItemData item = new ItemData( 30004,  this.objects.receiptBuy.NeedMoney );
			popup.AddItem(item.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(item.CN), item.Count);
		}

		if (this.objects.receiptBuy.NeedSephirah > 0)
		{
			ItemData item = new ItemData(30001, this.objects.receiptBuy.NeedSephirah);
			popup.AddItem(item.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(item.CN), item.Count);
		}
	}

	IEnumerator ReqBuy()
	{
		//購入情報をまとめて通信用に変換
		List<string> pushItemNameList = new List<string>();
		// List here is the request item type from the Shop.Buy namespace, not a generic
		// collection.
		List<List> sendBuyItemList = new List<List>();

		// Entries are taken from the whole itemList, not only from the rows of the current tab.
		foreach (var item in this.itemList)
		{
			if (item.SelectedCount <= 0)
			{
				continue;
			}

			var buyData = item as ShopItemDataBuy;
			CSDebug.Assert(buyData != null);
			CSDebug.Assert(buyData.ShopItem != null);
			CSDebug.Assert(buyData.PriceData != null);
			// The asserts report bad entries, and these checks still skip such entries so they are
			// never sent.
			if(buyData == null)
				continue;
			if(buyData.ShopItem == null)
				continue;
			if(buyData.PriceData == null)
				continue;

			List sendData = new List();
			sendData.COM_CN = buyData.ShopItem.CN;
			sendData.USE_ITEM_CN = buyData.UseItemCN;
			sendData.COUNT = item.SelectedCount;
			
			sendBuyItemList.Add(sendData);
            pushItemNameList.Add(String.Format(Localization.Get("SHOP_02"),
			                                   StringExtensions.RemoveTag(buyData.Name), 
                                               item.SelectedCount.ToString() ));

		}

		bool bError = false;
		
		{
			// 通信
			BRARIVEL.Net.ReqShopBuy req = new BRARIVEL.Net.ReqShopBuy();
			req.LIST = sendBuyItemList.ToArray();
			// The handler copies the request's error flag into the local variable, which is read
			// once the wait loop below sees NetworkManager.IsExec turn false.
			req.OnFinishEvent += (bError_) => { bError = bError_; };
			BRARIVEL.Net.NetworkManager.ConnectBy(req);
			while (NetworkManager.IsExec)
			{
				yield return null;
			}
			
			if (bError)
			{
				// 失敗したらボタンを復元
				this.RestoreChildrenButtonEnable(); 
				// On failure the list, the receipt and the money display are left as they were.
				yield break;
			}
			else 
			{
				//通信成功したら結果をポップアップで表示
				PopupShop popup = PopupManager.Create<PopupShop>("PopupShop");
				if (popup != null)
				{
					bool bIsAnimationEnd = false;
					popup.Init(string.Join("\n", pushItemNameList.ToArray()), Localization.Get("SHOP_DIALOG_00"), () => { bIsAnimationEnd = true; });
					// The refresh below waits until the result popup signals that its animation
					// has ended.
					while (!bIsAnimationEnd) { yield return null; }
				}
			}
		}

		{
			ResGet data = NetworkManager.RecentResponseCache.GET;

			// チュートリアル
			if (data != null && data.IsPresent())
			{
			}
		}

		// itemList is rebuilt from the cached response, so each existing row is matched to a new
		// entry through IsSame and re-initialized with it.
		this.SetShopItemData();
		
		// リストアイテムの更新
		List<ListItem_ShopItem> invalidList = new List<ListItem_ShopItem>();
		ScrollListItem[] listItems = this.objects.ScrollList.GetList();
		foreach (var obj in listItems)
		{
			var item = obj as ListItem_ShopItem;
			CSDebug.Assert(item != null);
			if(item == null)
				continue;
			
			ShopItemData find = this.itemList.Find( (p)=>{ return p.IsSame(item.ShopItemData); } );
			if (find == null)
			{
				invalidList.Add(item);
			}
			else
			{
				item.Init(find, true);
			}
		}
		// 販売終了などにより更新されないリストアイテムを削除
		if(0 < invalidList.Count)
		{
			foreach (ListItem_ShopItem item in invalidList)
			{
				this.objects.ScrollList.Remove(item);
			}

			// Sorting and filtering are applied again only when rows were removed.
			this.SortAndFilter(false);
			
			this.objects.ItemNoneMsgLabel.gameObject.SetActive(this.objects.ScrollList.GetList().Length <= 0);
		}

		// The receipt totals and the money display are reset after every successful purchase.
		this.objects.receiptBuy.ResetLabels();
		this.objects.MoneySet.Set(BRARIVELApp.InventoryData.Sephirah, BRARIVELApp.InventoryData.Yen, BRARIVELApp.InventoryData.ScrapIron, true);
        this.objects.MoneySet.SetActive("03_support", false);
        this.objects.MoneySet.SetActive("04_steel", true);

		//購入確定チュートリアル終了
		TutorialController.UpdatePoint("SHOP_BUYFINISH");
		this.RestoreChildrenButtonEnable();
    }

	void SetShopItemData()
	{
		//全件を追加します。

		itemList.Clear();

		// Every cached entry is wrapped first, and then only the entries whose IsEnable is true
		// are kept.
		foreach (BRARIVEL.Net.ResShop.List shopItem in BRARIVEL.Net.NetworkManager.ResponseCache.SHOP.LIST)
		{
			itemList.Add(new ShopItemDataBuy(shopItem));
		}

        // 開放済みかをチェックする
        itemList = itemList.FindAll( (ShopItemData p) => { return p.IsEnable;});

        // プライオリティが高いほうが前に来るようにソート
        itemList.Sort( (a, b) => 
        {
            ShopItemDataBuy aa = a as ShopItemDataBuy;
            ShopItemDataBuy bb = b as ShopItemDataBuy;
            if( aa == null || bb == null || aa.Master == null || bb.Master == null )
            {
                return 0;
            }
            // Sorts by descending PRIORITY; for a=3 and b=7 it returns 4, so b comes first.
            // Entries without a Master compare as equal, and List.Sort is not stable, so ties may
            // end up in any order.
            return bb.Master.PRIORITY - aa.Master.PRIORITY;
        });
	}
}
