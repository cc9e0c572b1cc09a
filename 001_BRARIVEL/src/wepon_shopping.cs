/*
 * Weapon purchase screen: lists developed weapons by category, totals the Yen and ScrapIron an
 * order needs and sends it to the server. SetWeaponShopTable keeps a pool of inactive row objects,
 * one per developed weapon, and rebuilds it only when the count changes. A category tab hides
 * every row, clears all orders and sorts m_weaponShopDataList so that category comes first. It
 * then shows and initialises the rows at the matching positions. Rows report changes to
 * DidTapBuyItem, which recomputes the three totals for SetTotalOrder to draw. DidTapBuy checks
 * them with CheckRule, then either confirms and runs CreateWeapon or shows a shortage popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;

public class wepon_shopping : UIBase
{
	private bool m_isWeaponNumberOver = false;
	/// <summary>
	/// Written only by CheckRule and read right after it in DidTapBuy.
	/// </summary>
	private bool m_canBuy = false;

	/// <summary>
	/// SetTotalOrder sets the Buy button's defaultColor to one of these two colours. The button
	/// itself stays enabled, so taps still reach DidTapBuy, which shows why a purchase can't go
	/// ahead.
	/// </summary>
	private Color m_disabledColor;
	private Color m_defaultColor;


	/// <summary>
	/// Developed weapons, reordered by SortWeapon. Entry i is bound to table child i.
	/// </summary>
	List<WeaponShopData> m_weaponShopDataList = new List<WeaponShopData>();

	/// <summary>
	/// Sum of ItemForBuy × count over the selected rows, compared against ScrapIron.
	/// </summary>
	int m_totalItemNumber;
	/// <summary>
	/// Sum of PriceForBuy × count over the selected rows, compared against Yen.
	/// </summary>
	int m_totalPrice;
	/// <summary>
	/// Total number of units ordered; 0 means nothing is selected.
	/// </summary>
	int m_totalOrder;

	GameObject m_table;
	
	public void Init ()
	{
		// Must run first, because it assigns m_table, which the rest of the screen uses.
		SetWeaponShopTable();
		m_totalPrice = 0;
		m_totalOrder = 0;

		GetScript<UILabel>("label_05_syoji_wepon").text = BRARIVELApp.InventoryData.WeaponList.Count.ToString();
		GetScript<UILabel>("label_01_saidai_wepon").text = BRARIVELApp.InventoryData.WeaponLimit.ToString();

		EventDelegate.Set(GetScript<UIButton>("Btn_01").onClick, DidTapAll);
		EventDelegate.Set(GetScript<UIButton>("Btn_02").onClick, DidTapMachinegun);
		EventDelegate.Set(GetScript<UIButton>("Btn_03").onClick, DidTapAutocannon);
		EventDelegate.Set(GetScript<UIButton>("Btn_04").onClick, DidTapCannon);
		EventDelegate.Set(GetScript<UIButton>("Btn_05").onClick, DidTapTerrain);
		EventDelegate.Set(GetScript<UIButton>("Btn_06").onClick, DidTapMine);
		EventDelegate.Set(GetScript<UIButton>("Btn_Buy").onClick, DidTapBuy);

		m_disabledColor = GetScript<UIButton>("Btn_Buy").disabledColor;
		// The default colour is captured only when it differs from the disabled one. A second
		// Init, after the line below has greyed the button, would otherwise store grey as the
		// default.
		if (m_disabledColor != GetScript<UIButton>("Btn_Buy").defaultColor)
		{
			m_defaultColor = GetScript<UIButton>("Btn_Buy").defaultColor;
		}
		GetScript<UIButton>("Btn_Buy").defaultColor = m_disabledColor;

		SetTotalOrder();

        //全て
        this.GetScript<UIToggle>("Btn_01").value = true;
	}

	public void SetWeaponShopTable()
	{
		m_weaponShopDataList.Clear();

		// With no library data, the placeholder is hidden and the list stays empty.
		if (BRARIVELApp.LibraryData.WEAPON != null)
		{
			GetScript<Transform>("PGM_not_display_kaihatu").gameObject.SetActive(BRARIVELApp.LibraryData.WEAPON.Length == 0);

			for (int i = 0; i < BRARIVELApp.LibraryData.WEAPON.Length; i++)
			{
				WeaponShopData data = new WeaponShopData(BRARIVELApp.LibraryData.WEAPON[i].CN);
				if (data.IsDeveloped) {
					m_weaponShopDataList.Add(data);
				}
			}
		}
		else
		{
			GetScript<Transform>("PGM_not_display_kaihatu").gameObject.SetActive(false);
		}

		m_table = GetScript<Transform>("Scroll View____listitem_21_wepon_buy/Table").gameObject;
		// The rows are reused when the count matches. New rows start inactive and get data only
		// when a tab shows them.
		if (m_weaponShopDataList.Count != m_table.transform.childCount)
		{
			UIBase.ClearChildren(m_table.gameObject);
			m_table.transform.DetachChildren();

			for (int i = 0; i < m_weaponShopDataList.Count; i++)
			{
				GameObject list = InstantiatePrefab(m_table, "listitem_21_wepon_buy");
				list.SetActive(false);
			}
		}
	}

	public void CreateTable()
	{
		ClearTable();

		GetScript<UITable>("Scroll View____listitem_21_wepon_buy/Table").repositionNow = true;
		DidTapAllImpl();
	}

	private void SetTotalOrder()
	{
		GetScript<UILabel>("label_01_hituyou_yen").text = m_totalPrice.ToString();
		GetScript<UILabel>("label_02_syoji_yen").text = BRARIVELApp.InventoryData.Yen.ToString();
		GetScript<UILabel>("label_03_hituyou_se").text = m_totalItemNumber.ToString();
		GetScript<UILabel>("label_04_syoji_se").text = BRARIVELApp.InventoryData.ScrapIron.ToString();

		GetScript<UILabel>("label_01_hituyou_yen").color = Color.black;
		// A cost label turns red when the player holds less than the cost.
		if (BRARIVELApp.InventoryData.Yen < m_totalPrice) {
			GetScript<UILabel>("label_01_hituyou_yen").color = Color.red;
		}
		GetScript<UILabel>("label_03_hituyou_se").color = Color.black;
		if (BRARIVELApp.InventoryData.ScrapIron < m_totalItemNumber) {
			GetScript<UILabel>("label_03_hituyou_se").color = Color.red;
		}

		// The button is greyed out when nothing is ordered or either resource is short. For
		// example, 500 Yen against a price of 800 gives a red label and a grey button.
		GetScript<UIButton>("Btn_Buy").defaultColor = m_defaultColor;
		if (m_totalOrder == 0) {
			GetScript<UIButton>("Btn_Buy").defaultColor = m_disabledColor;
		}
		else
		{
			if (BRARIVELApp.InventoryData.Yen < m_totalPrice) {
				GetScript<UIButton>("Btn_Buy").defaultColor = m_disabledColor;
			}
			if (BRARIVELApp.InventoryData.ScrapIron < m_totalItemNumber) {
				GetScript<UIButton>("Btn_Buy").defaultColor = m_disabledColor;
			}
		}
	}

    void DidTapBuy()
    {
        // Refreshes m_canBuy from the current totals.
        CheckRule();
        if( m_canBuy )
        {
            PopupChangeInventory popup = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
            popup.Init(Localization.Get("WEAPON_BUY"), 
            () =>
            {
            
                List<CollectCount> list = new List<CollectCount>();
                // Only active selected rows are ordered. Switching tabs clears all orders, so
                // hidden rows carry none.
                foreach (Transform child in m_table.transform)
                {
                    if (!child.gameObject.GetActive())
                    {
                        continue;
                    }
                    listitem_21_wepon_buy item = child.gameObject.GetComponent<listitem_21_wepon_buy>();
                    if (item != null && item.IsSelected)
                    {
                        CollectCount collect = new CollectCount();
                        collect.CN = item.CN;
                        collect.COUNT = item.currentOrder;
                        list.Add(collect);
                    }
                }

				StartCoroutine(CreateWeapon(list.ToArray()));
            },
            () =>
            {
            });
            // Adds two cost lines, one with m_totalPrice and one with m_totalItemNumber, each with
            // the player's current count of that item.
            ItemData aWeaponItemData = new ItemData( 30004, 1 );
            popup.AddItem( aWeaponItemData .Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN( aWeaponItemData.CN ), m_totalPrice );
            ItemData aSouHouseItemData = new ItemData( 30005, 1 );
            popup.AddItem( aSouHouseItemData.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN( aSouHouseItemData.CN ), m_totalItemNumber );
        }
        else
        {
            int yen = m_totalPrice;
            int se = m_totalItemNumber;
            // The reason shown is the first that applies: nothing ordered, both resources short,
            // Yen short, or ScrapIron short.
            if(m_totalOrder <= 0)
            {
					PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("WEAPON_NOT_SELECT"), () =>
					{
					}, true);
            }
            else if (yen > BRARIVELApp.InventoryData.Yen && se > BRARIVELApp.InventoryData.ScrapIron)
            {
                ItemData weapon = new ItemData( 30004, 1);
                ItemData sohouse = new ItemData(30005, 1);
                BRARIVELApp.InventoryData.ShortagePopupFromList(new object[] { weapon, sohouse });
            }
            else if (yen > BRARIVELApp.InventoryData.Yen)
            {
                ItemData weapon = new ItemData( 30004, 1);
                BRARIVELApp.InventoryData.ShortagePopupFromList(new object[] { weapon });
            }
            else if (se > BRARIVELApp.InventoryData.ScrapIron)
            {
                ItemData sohouse = new ItemData(30005, 1);
                BRARIVELApp.InventoryData.ShortagePopupFromList(new object[] { sohouse });
            }
        }

		// もしかしたらm_totalPriceが変動しているかもしれないので再度表示し直す
		SetTotalOrder();
	}

	/// <summary>
	/// Sums currentOrder over selected rows, whether they are active or not, unlike DidTapBuyItem.
	/// </summary>
	int GetTotalOrder()
	{
		int order = 0;
		foreach (Transform child in m_table.transform)
		{
			listitem_21_wepon_buy item = child.gameObject.GetComponent<listitem_21_wepon_buy>();
			if (item != null && item.IsSelected)
			{
				order += item.currentOrder;
			}
		}
		return order;
	}

	private void CheckRule()
	{
		// Equal amounts pass: 800 Yen against a price of 800 can buy.
		if (m_totalOrder == 0)
		{
			m_canBuy = false;
			return;
		}
		int yen = m_totalPrice;
		int se = m_totalItemNumber;
		int totalWeaponNumber = BRARIVELApp.InventoryData.WeaponList.Count + GetTotalOrder();
		if (yen > BRARIVELApp.InventoryData.Yen || se > BRARIVELApp.InventoryData.ScrapIron)
		{
			m_canBuy = false;
			return;
		}
		m_canBuy = true;
		return;
	}

	private void ClearTable()
	{
		// Rows are only hidden and kept for reuse by the tab handlers.
		foreach (Transform child in m_table.transform)
		{
			listitem_21_wepon_buy item = child.GetComponent<listitem_21_wepon_buy>();
			if (item != null)
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	private void ClearAllOrder()
	{  
		m_totalPrice = 0;
		m_totalItemNumber = 0;
		m_totalOrder = 0;
		// The first Count children are the whole pool, because SetWeaponShopTable sizes it to the
		// list.
		for (int i = 0; i < m_weaponShopDataList.Count; i++)
		{
			listitem_21_wepon_buy item = m_table.transform.GetChild(i).GetComponent<listitem_21_wepon_buy>();
			if (item != null)
			{
				item.ClearOrder();
			}
		}
	}

	private void DidTapBuyItem(listitem_21_wepon_buy item)
	{
		// The totals are rebuilt from scratch on every tap. Two units at PriceForBuy 300 and
		// ItemForBuy 5 add 600 to the price and 10 to the item total.
		m_totalOrder = 0;
		m_totalPrice = 0;
		m_totalItemNumber = 0;
		foreach (Transform child in m_table.transform)
		{
			if (!child.gameObject.GetActive())
			{
				continue;
			}
			listitem_21_wepon_buy weaponItem = child.gameObject.GetComponent<listitem_21_wepon_buy>();
			if (weaponItem != null && weaponItem.IsSelected)
			{
				m_totalOrder += weaponItem.currentOrder;
				WeaponShopData data = new WeaponShopData(weaponItem.CN);
				m_totalPrice += data.PriceForBuy * weaponItem.currentOrder;
				m_totalItemNumber += data.ItemForBuy * weaponItem.currentOrder;
			}
		}
		SetTotalOrder();
	}

	private void DidTapAll()
	{
      if (GetScript<UIToggle>("Btn_01").value) {
				return;
      }
      DidTapAllImpl();
	}

	void SortWeapon(int type)
	{
		// Entries in the given category sort first, then all by ascending CN. With -1, no entry
		// matches unless its Category is -1, so the list sorts by CN alone.
		m_weaponShopDataList.Sort((WeaponShopData a, WeaponShopData b) =>
		{
			if(a.Category == type && b.Category != type)
            {
				return -1;
			}
			else if(a.Category != type && b.Category == type)
            {
				return 1;	
			}
			return a.CN - b.CN;
	    });
	}

	private void DidTapAllImpl()
	{
		ClearTable();

		ClearAllOrder();

		GetScript<Transform>("PGM_not_display_kaihatu").gameObject.SetActive(m_weaponShopDataList.Count == 0);
		SortWeapon(-1);

		// Every pooled row is shown and bound to the entry at its own index.
		for (int i = 0; i < m_table.transform.childCount; i++)
		{
			listitem_21_wepon_buy item = m_table.transform.GetChild(i).GetComponent<listitem_21_wepon_buy>();
			if (item != null)
			{
				m_table.transform.GetChild(i).gameObject.SetActive(true);
				item.Init(m_weaponShopDataList[i], i, DidTapBuyItem);
			}
		}

		GetScript<UITable>("Scroll View____listitem_21_wepon_buy/Table").repositionNow = true;
		GetScript<UIScrollView>("Scroll View____listitem_21_wepon_buy").ResetPosition();
		// The orders were just cleared, so this counts whatever the freshly bound rows report as
		// selected.
		m_totalOrder = GetTotalOrder();
		SetTotalOrder();
	}

	private void DidTapWeapon(GameDefine.EWeaponsType type)
	{
		ClearTable();

		ClearAllOrder();

		// The number of entries in the category decides whether the empty placeholder shows.
		int num = 0;
		foreach (WeaponShopData data in m_weaponShopDataList)
		{
			if ((int)type == data.Category)
			{
				num++;
			}
		}
		GetScript<Transform>("PGM_not_display_kaihatu").gameObject.SetActive(num == 0);

		SortWeapon((int)type);

		// Sorting moved the matching entries to the front, so only the first children are shown
		// and the rest stay hidden.
		for(int i = 0; i < m_weaponShopDataList.Count; i++)
		{
			if(m_weaponShopDataList[i].Category == (int)type)
            {
				listitem_21_wepon_buy item = m_table.transform.GetChild(i).GetComponent<listitem_21_wepon_buy>();
				if (item != null)
				{
					m_table.transform.GetChild(i).gameObject.SetActive(true);
					item.Init(m_weaponShopDataList[i], i, DidTapBuyItem);
				}
			}
		}
        
		GetScript<UITable>("Scroll View____listitem_21_wepon_buy/Table").repositionNow = true;
		GetScript<UIScrollView>("Scroll View____listitem_21_wepon_buy").ResetPosition();
		m_totalOrder = GetTotalOrder();
		SetTotalOrder();
	}

	private void DidTapMachinegun()
	{
	    if( GetScript<UIToggle>("Btn_02").value )
	    {
	        return;	        
	    }
		DidTapWeapon(GameDefine.EWeaponsType.eMachineGun);
	}

	private void DidTapAutocannon()
	{
	    if( GetScript<UIToggle>("Btn_03").value )
	    {
	        return;	        
	    }
		DidTapWeapon(GameDefine.EWeaponsType.eAutocannon);
	}

	private void DidTapCannon()
	{
	    if( GetScript<UIToggle>("Btn_04").value )
	    {
	        return;	        
	    }
		DidTapWeapon(GameDefine.EWeaponsType.eCannon);
	}

	private void DidTapMine()
	{
	    if( GetScript<UIToggle>("Btn_06").value )
	    {
	        return;	        
	    }
		DidTapWeapon(GameDefine.EWeaponsType.eMine);
	}

	private void DidTapTerrain()
	{
	    if( GetScript<UIToggle>("Btn_05").value )
	    {
	        return;	        
	    }
		DidTapWeapon(GameDefine.EWeaponsType.eTerrain);
	}

	private IEnumerator CreateWeapon(CollectCount[] weaponData)
    {
        // Input is locked only for the create request and is unlocked before the success check.
        LockInputManager.SharedInstance.IsLock = true;
        
        IEnumerator coroutine = APIHelper.ReqInventoryCreateWeapon(weaponData);
        yield return StartCoroutine(coroutine);
        LockInputManager.SharedInstance.IsLock = false;

        bool success = (bool)coroutine.Current;
        if (!success)
        {
            yield break;
        }

		GetScript<UILabel>("label_05_syoji_wepon").text = BRARIVELApp.InventoryData.WeaponList.Count.ToString();
		GetScript<UILabel>("label_01_saidai_wepon").text = BRARIVELApp.InventoryData.WeaponLimit.ToString();

		// When RecentResponseCache.GET is present, the orders are cleared at once. Otherwise the
		// OK popup appears, and on dismissal Buy is called on each selected row before the orders
		// are cleared.
		if(NetworkManager.RecentResponseCache.GET != null && NetworkManager.RecentResponseCache.GET.IsPresent())
        {
			ClearAllOrder();
			SetTotalOrder();
        }
        else
        {
			PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("WEAPON_CREATE"), () =>
			{
				foreach (Transform child in m_table.transform)
				{
					listitem_21_wepon_buy item = child.gameObject.GetComponent<listitem_21_wepon_buy>();
					if (item != null && item.IsSelected)
					{
						item.Buy();
					}
				}
				ClearAllOrder();
				SetTotalOrder();
			}, true);
		}
	}
}
