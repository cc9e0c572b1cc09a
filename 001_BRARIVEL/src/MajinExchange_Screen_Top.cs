/*
 * The exchange top screen. UpdateScrollView rebuilds one lineup row for each shop master entry of
 * type 6 that is open at server time. It also gathers the distinct price items of those rows with
 * their held counts into five inventory slots, and shows a close date. A tap on a row's exchange
 * button is checked against inventory. A shortage shows a shortage popup. Otherwise a confirmation
 * popup is shown, and confirming sends a ReqShopBuy; on success a result popup appears, and
 * closing it runs UpdateScrollView again so counts and rows refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MajinExchange_Screen_Top : UIBase
{
	private	StatusMoneySet		m_status			= null;

	//! 初期化
	public void Init()
	{
		// m_status is created once here. UpdateScrollView calls m_status.Set() at its end, so Init
		// must run first.
		m_status = InstantiatePrefab( gameObject,
										"00_status_money_set" ).GetComponent<StatusMoneySet>();
		m_status.SetActive("03_support", true);
		m_status.SetActive("04_steel", false);

		UpdateScrollView();

		EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick,				DidTapBack);
		EventDelegate.Add(GetScript<UIButton>("Btn_detail_webview").onClick,	DidTapWebView);
	}

	//! スクロールビュー更新
	void UpdateScrollView()
	{
		// データから提供品を作る

		System.DateTime	date	= BRARIVEL.Net.NetworkManager.ServerTime.DateTime;

		List<BRARIVEL.ItemData>	inventory	= new List<BRARIVEL.ItemData>();
		// A default DateTime has Year 1, which later means "no close date". Each open entry with a
		// non-empty CLOSE_DATE overwrites it, so the last such entry in master order decides the
		// shown date.
		System.DateTime		closeDate	= new System.DateTime();
		// Old rows are removed first so a rebuild after an exchange does not duplicate entries.
		RemoveItems<MajinExchange_ListItem_Lineup>();
		foreach(BRARIVEL.Net.Master.MstShop.List data in BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.SHOP.LIST)
		{
			// タイプ Excgange
			if(data.TYPE != 6){ continue; }
			// 開催中
			if(!data.IsOpen(date)){ continue; }

			BRARIVEL.MajinExchangeData	ex	= new BRARIVEL.MajinExchangeData(data);
			MajinExchange_ListItem_Lineup	exItem	= InstantiatePrefab(GetScript<UIGrid>("PGM_grid_lineup").gameObject, "MajinExchange_ListItem_Lineup").GetComponent<MajinExchange_ListItem_Lineup>();
			exItem.Init(ex, DidTapExchange);

			if(!string.IsNullOrEmpty(data.CLOSE_DATE))
			{
				closeDate = System.DateTime.Parse(data.CLOSE_DATE);
			}

			// インベントリリスト
			foreach(System.Object obj in ex.PriceList)
			{
				BRARIVEL.ItemData	tmp	= obj as BRARIVEL.ItemData;
				// Items are deduplicated by CN and kept in the order first seen. The count is the
				// current inventory count, not the price amount.
				if(inventory.Find(a => a.CN == tmp.CN) != null)
				{
					continue;
				}
				inventory.Add(new BRARIVEL.ItemData( tmp.CN, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(tmp.CN) ));
			}
		}
		GetScript<UIGrid>("PGM_grid_lineup").repositionNow	= true;
		// Year 1 means no open entry set a close date.
		if(closeDate.Year == 1)
		{
			GetScript<UILabel>("PGM_date_time").text = Localization.Get("MAJIN_EXCHANGE_CLOSE_DATE_NONE");			
		}
		else
		{
			GetScript<UILabel>("PGM_date_time").text = closeDate.ToString(Localization.Get("MAJIN_EXCHANGE_CLOSE_DATE"));
		}

		// インベントリ数

		for(int i = 0; i < 5; ++i)
		{
			// Only the first five distinct price items are shown; extra slots are blanked.
			BRARIVEL.ItemData	item	= inventory.Count > i ? inventory[i] : null;
			if(item == null)
			{
				GetScript<UILabel>("PGM_inventory_name" + i.ToString("d2")).text	= string.Empty;
				GetScript<UILabel>("PGM_inventory_count" + i.ToString("d2")).text	= string.Empty;
			}
			else
			{
				GetScript<UILabel>("PGM_inventory_name" + i.ToString("d2")).text	= item.Name;
				GetScript<UILabel>("PGM_inventory_count" + i.ToString("d2")).text	= "×" + item.Count.ToString();
			}
		}

		m_status.Set();
	}

	//! タップ
	private void DidTapBack()
	{
		Scenes.ChangeBack();
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
	}

	private void DidTapWebView()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		WebView.Open(BRARIVEL.Net.NetworkManager.ResponseCache.URL.GetURL("WEB_EVENT"), null, null);
	}

	private void DidTapExchange(MajinExchange_ListItem_Lineup item)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		List<object>	shortageList	= new List<object>();
		foreach(System.Object obj in item.ExchangeData.PriceList)
		{
			BRARIVEL.ItemData	itemData	= obj as BRARIVEL.ItemData;
			// The same test as the row's colouring. An item is short when the held count is below
			// its per-unit cost times the chosen count.
			if(BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemData.CN) < itemData.Count * item.ExchangeCount)
			{
				shortageList.Add(itemData);
			}
		}

		// 素材不足
		if(shortageList.Count > 0)
		{
			BRARIVELApp.InventoryData.ShortagePopupFromList(shortageList.ToArray(), null);
			return;
		}

		PopupChangeInventory	popup	= PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
		popup.Init(Localization.Get("MAJIN_EXCHANGE_CHECK"), ()=>
		{
			BRARIVEL.Net.ReqShopBuy	req	= new BRARIVEL.Net.ReqShopBuy();
			List<BRARIVEL.Net.Classes.Shop.Buy.List>	list	= new List<BRARIVEL.Net.Classes.Shop.Buy.List>();
			BRARIVEL.Net.Classes.Shop.Buy.List	buy	= new BRARIVEL.Net.Classes.Shop.Buy.List();
			buy.COM_CN	= item.ExchangeData.MstData.CN;
			buy.COUNT	= item.ExchangeCount;
			list.Add(buy);
			req.LIST	= list.ToArray();
			// On a network error the handler returns, with no result popup and no list refresh.
			req.OnFinishEvent	+=	(bool bError)=>
			{
				if(bError){ return; }
				ExchangeResult(item, ()=>
				{
					UpdateScrollView();
				});
			};
			BRARIVEL.Net.NetworkManager.ConnectBy(req);
		}, ()=>{});

		// 交換素材
		foreach(System.Object obj in item.ExchangeData.PriceList)
		{
			BRARIVEL.ItemData	itemData	= obj as BRARIVEL.ItemData;
			popup.AddItem(itemData.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(itemData.CN), itemData.Count * item.ExchangeCount);
		}
	}

	//! 交換結果
	private void ExchangeResult(MajinExchange_ListItem_Lineup item, System.Action didEnd = null)
	{
		// SHOP_02 is formatted with the item name as {0} and the exchanged count as {1}.
		string				text	= string.Format(Localization.Get("SHOP_02"), item.ExchangeData.Name, item.ExchangeCount);
		PopupShop	popup	= PopupManager.Create<PopupShop>("PopupShop");
		popup.Init(text, Localization.Get("MAJIN_EXCHANGE_RESULT"), ()=>
		{
			if(didEnd != null){ didEnd(); }
		});
	}
}
