/*
 * Lets the player pick up to five owned weapons, shows the running sale totals, confirms through a
 * popup and sends the sale to the server. Init builds one row per weapon in
 * InventoryData.WeaponList through CreateSellTable and wires each row's tap and detail callbacks.
 * Every change to the selection goes through ClearSellList and then SetSellList, which redraw the
 * five slots and recompute the totals. DidTapSell opens the confirmation popup, and confirming
 * starts VendWeapon, which sends the sold IDs, requests the weapon list again and rebuilds the
 * table after the player dismisses the OK popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes;

public class weapon_shopping_sell : UIBase
{
	/// <summary>
	/// Sum of PriceForSell over the selection, rebuilt by SetSellList. DidTapSell adds it to the
	/// current Yen to show the after-sale value.
	/// </summary>
	private int m_totalPrice;
	/// <summary>
	/// Sum of ItemForSell over the selection. DidTapSell adds it to ScrapIron for the after-sale
	/// value.
	/// </summary>
	private int m_totalItemNumber;
	private GameObject m_table;
	/// <summary>
	/// Set while a sale is being sent. It clears on server failure or when the success popup is
	/// dismissed, and DidTapSell ignores taps while it is true.
	/// </summary>
	private bool m_isVending;
	
	/// <summary>
	/// Positions in InventoryData.WeaponList, in tap order; slot n of the sell panel shows entry
	/// n-1. DidTapItem caps it at five. The positions only hold while WeaponList is unchanged, so
	/// it is emptied whenever the table is rebuilt after a sale.
	/// </summary>
	private List<int> m_selectedItemListForSell = new List<int>();

	public void Init()
	{
		m_table = GetScript<Transform>("Scroll View____listitem_24_wepon_sell/Table").gameObject;
		// Old rows go first so the new rows' Index values match their positions in WeaponList.
		ClearTable();
		CreateSellTable();
		ClearSellList();

		GetScript<Transform>("PGM_not_display").gameObject.SetActive(BRARIVELApp.InventoryData.WeaponList.Count == 0);
		GetScript<UILabel>("label_05_syoji_wepon").text = BRARIVELApp.InventoryData.WeaponList.Count.ToString();
		GetScript<UILabel>("label_01_saidai_wepon").text = BRARIVELApp.InventoryData.WeaponLimit.ToString();
		
		EventDelegate.Set(GetScript<UIButton>("Btn_sell").onClick, DidTapSell);
		// Starts disabled; SetSellList enables it once anything is selected.
		GetScript<UIButton>("Btn_sell").isEnabled = false;

		EventDelegate.Set(GetScript<UIButton>("Btn_cancel01").onClick, DidTapCancel1);
		EventDelegate.Set(GetScript<UIButton>("Btn_cancel02").onClick, DidTapCancel2);
		EventDelegate.Set(GetScript<UIButton>("Btn_cancel03").onClick, DidTapCancel3);
		EventDelegate.Set(GetScript<UIButton>("Btn_cancel04").onClick, DidTapCancel4);
		EventDelegate.Set(GetScript<UIButton>("Btn_cancel05").onClick, DidTapCancel5);
    }

	public void CreateSellTable()
	{
        this.m_totalPrice = 0;
        this.m_totalItemNumber = 0;

		m_selectedItemListForSell.Clear();

		for(int i = 0; i < BRARIVELApp.InventoryData.WeaponList.Count; i++)
        {
			// Each row gets its list position i as Index, which is the value stored in
			// m_selectedItemListForSell.
			this.InstantiatePrefab(m_table.gameObject, "listitem_24_wepon_sell").GetComponent<listitem_24_wepon_sell>().Init(BRARIVELApp.InventoryData.WeaponList[i], i, DidTapItem, DidTapDetail);
		}

		// repositionNow lays out the new rows and ResetPosition scrolls back to the top.
		GetScript<UITable>("Scroll View____listitem_24_wepon_sell/Table").repositionNow = true;
		GetScript<UIScrollView>("Scroll View____listitem_24_wepon_sell").ResetPosition();
	}
	

	private void DidTapSell()
	{
	    // Taps are ignored while the weapon details view reports its book as active.
	    if( ( WeaponDetails_View.SharedInstance != null ) && ( WeaponDetails_View.SharedInstance.GetBookActive() ) )
	    {
	        return;	        
	    }

		if(m_isVending || m_selectedItemListForSell.Count == 0)
        {
			return;
		}

		// Setup the popup to show the user before executing --
		PopupYNShopping.PopupData popupData = new PopupYNShopping.PopupData();
		// The first before/after entry is Yen and the second is ScrapIron. For example, 1000 Yen
		// with a total of 250 shows 1000 → 1250.
		int userYen = BRARIVELApp.InventoryData.Yen;
		int userSe = BRARIVELApp.InventoryData.ScrapIron;
		popupData.beforeValueList.Add(userYen);
		popupData.beforeValueList.Add(userSe);
		popupData.afterValueList.Add(userYen + this.m_totalPrice);
		popupData.afterValueList.Add(userSe + this.m_totalItemNumber);

		MajinSell_Confirmation_Popup sellPopup = this.InstantiatePrefab(this.gameObject, "MajinSell_Confirmation_Popup").GetComponent<MajinSell_Confirmation_Popup>();
		bool hasSunoHouseitem = false;
		foreach(int selectionIndex in m_selectedItemListForSell) {
			sellPopup.AddMaterial(BRARIVELApp.InventoryData.WeaponList[selectionIndex]);
			// The flag goes to SetForWeapon as its third argument and turns true if any selected
			// weapon has Rarity.CN of 300 or more.
			if (BRARIVELApp.InventoryData.WeaponList[selectionIndex].Rarity.CN >= 300) {
				hasSunoHouseitem = true;
			}
		}
		sellPopup.SetForWeapon(() =>
		{
			// Only IDs are sent, in fresh Weapon objects. The selection is read when the player
			// confirms, not when the popup opens.
			List<Weapon> sellWeaponList = new List<Weapon>();
			foreach(int selectionIndex in m_selectedItemListForSell) {
				Weapon sellWeapon = new Weapon();
				sellWeapon.ID = BRARIVELApp.InventoryData.WeaponList[selectionIndex].ID;
				sellWeaponList.Add(sellWeapon);
			}
		
			this.StartCoroutine(VendWeapon(sellWeaponList.ToArray()));
		}, ()=>{
			// Do nothing - he canceled.
		}, hasSunoHouseitem);		
		sellPopup.UpdateList();
	}

	IEnumerator VendWeapon(Weapon[] weaponData)
  {
		// Input stays locked only for the vend request, and is unlocked before success is checked
		// so the failure path also releases it.
		LockInputManager.SharedInstance.IsLock = true;
		NetworkManager.DisplayConnectingIcon = true;
    m_isVending = true;
    IEnumerator coroutine = APIHelper.ReqInventoryVendWeapon(weaponData);
    yield return StartCoroutine(coroutine);
		LockInputManager.SharedInstance.IsLock = false;

    // The request coroutine's last yielded value is taken as a bool success flag.
    bool success = (bool)coroutine.Current;
    if(!success)
    {
			// On failure the selection and the table are kept, so the player can try again.
			m_isVending = false;
			yield break;
		}

		yield return this.StartCoroutine(APIHelper.ReqCommon<ReqInventoryListWeapon>(false));
		NetworkManager.DisplayConnectingIcon = false;
		PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("WEAPON_SELL_DONE"), () =>
		{
			// This runs only after the OK popup is dismissed. The selection is cleared first
			// because its positions refer to the old WeaponList. The sell button stays blocked
			// until then, because m_isVending is reset here.
			m_selectedItemListForSell.Clear();

			ClearTable();
			CreateSellTable();
			ClearSellList();
			SetSellList();

			m_isVending = false;

			GetScript<Transform>("PGM_not_display").gameObject.SetActive(BRARIVELApp.InventoryData.WeaponList.Count == 0);
			GetScript<UILabel>("label_05_syoji_wepon").text = BRARIVELApp.InventoryData.WeaponList.Count.ToString();
			GetScript<UILabel>("label_01_saidai_wepon").text = BRARIVELApp.InventoryData.WeaponLimit.ToString();
		}, true);
		
	}
	/// <summary>
	/// num is the 1-based slot and index is 0-based. Tapping slot 3 removes entry 2, and later
	/// entries shift up so the panel refills from slot 1.
	/// </summary>
	private void DidTapCancelImpl(int num)
	{
	    if( ( WeaponDetails_View.SharedInstance != null ) && ( WeaponDetails_View.SharedInstance.GetBookActive() ) )
	    {
	        return;	        
	    }
		int index = num - 1;

		GetScript<UIButton>("Btn_sell").isEnabled = true;
		if(m_selectedItemListForSell.Count == 0)
        {
			GetScript<UIButton>("Btn_sell").isEnabled = false;
			return;
		}
		// A slot past the selection count does nothing.
		if(m_selectedItemListForSell.Count <= index)
        {
		}
		else
        {
			m_selectedItemListForSell.RemoveAt(index);

			ClearSellList();
			SetSellList();

			GameObject table = GetScript<UITable>("Scroll View____listitem_24_wepon_sell/Table").gameObject;
			// Check marks are refreshed on every row, because removal may shift which rows are
			// selected.
			foreach (Transform child in table.transform)
			{
				if (child.gameObject.GetComponent<listitem_24_wepon_sell>() != null)
				{
					listitem_24_wepon_sell item = child.gameObject.GetComponent<listitem_24_wepon_sell>();

					int selectedIndex = m_selectedItemListForSell.FindIndex((int i) =>
					{
						return item.Index == i;
					});
					item.SetMarkActive(selectedIndex != -1);
				}
			}

		}
	}
	private void DidTapCancel1()
	{
		DidTapCancelImpl(1);
	}
	private void DidTapCancel2()
	{
		DidTapCancelImpl(2);
	}
	private void DidTapCancel3()
	{
		DidTapCancelImpl(3);
	}
	private void DidTapCancel4()
	{
		DidTapCancelImpl(4);
	}
	private void DidTapCancel5()
	{
		DidTapCancelImpl(5);
	}
	
	private void ClearSellList()
	{
		// There are exactly five slots, matching the five-item cap in DidTapItem.
		for(int i = 1; i <= 5; i++)
        {
			GetScript<UILabel>("Lab_0" + i + "_name").text = string.Empty;
			GetScript<UIButton>("Btn_cancel0"+ i).gameObject.SetActive(false);
		}

		GetScript<UILabel>("Lab_11_money").text = string.Empty;
		GetScript<UILabel>("Lab_12_money_shoji").text = BRARIVELApp.InventoryData.Yen.ToString();
		GetScript<UILabel>("Lab_13_hurutetu").text = string.Empty;
		GetScript<UILabel>("Lab_14_hurutetu_shoji").text = BRARIVELApp.InventoryData.ScrapIron.ToString();

		// The totals are zeroed here and recomputed by SetSellList.
		m_totalPrice = 0;
		m_totalItemNumber = 0;
	}

	private void SetSellList()
	{
		this.m_totalPrice = 0;
		this.m_totalItemNumber = 0;

		GameObject table = GetScript<UITable>("Scroll View____listitem_24_wepon_sell/Table").gameObject;
		// At the cap, every row's check button is set off; below it, the check buttons are
		// restored and ChangeLock is called on each row.
		if (m_selectedItemListForSell.Count == 5)
        {
			foreach (Transform child in table.transform)
			{
				if (child.gameObject.GetComponent<listitem_24_wepon_sell>() != null)
				{
					listitem_24_wepon_sell item = child.gameObject.GetComponent<listitem_24_wepon_sell>();
					item.SetButtonCheck(false);
				}
			}
		}
		else
        {
			foreach (Transform child in table.transform)
			{
				if (child.gameObject.GetComponent<listitem_24_wepon_sell>() != null)
				{
					listitem_24_wepon_sell item = child.gameObject.GetComponent<listitem_24_wepon_sell>();
					item.SetButtonCheck();
					item.ChangeLock();
				}
			}
		}

		// Slots are 1-based and the list is 0-based, hence i-1. A selection of [4, 1] shows
		// WeaponList[4] in slot 1 and WeaponList[1] in slot 2, and both are added to the totals.
		for (int i = 1; i <= m_selectedItemListForSell.Count; i++)
        {
			GetScript<UIButton>("Btn_cancel0" + i).gameObject.SetActive(true);
			GetScript<UILabel>("Lab_0" + i + "_name").text = BRARIVELApp.InventoryData.WeaponList[m_selectedItemListForSell[i-1]].Name;
			this.m_totalPrice += BRARIVELApp.InventoryData.WeaponList[m_selectedItemListForSell[i-1]].PriceForSell;
			this.m_totalItemNumber += BRARIVELApp.InventoryData.WeaponList[m_selectedItemListForSell[i-1]].ItemForSell;
		}

		GetScript<UILabel>("Lab_11_money").text = this.m_totalPrice.ToString();
		GetScript<UILabel>("Lab_12_money_shoji").text = BRARIVELApp.InventoryData.Yen.ToString();
		GetScript<UILabel>("Lab_13_hurutetu").text = this.m_totalItemNumber.ToString();
		GetScript<UILabel>("Lab_14_hurutetu_shoji").text = BRARIVELApp.InventoryData.ScrapIron.ToString();

		GetScript<UIButton>("Btn_sell").isEnabled = m_selectedItemListForSell.Count != 0 ? true : false;

	}

	private void DidTapItem(listitem_24_wepon_sell sItem)
	{
	    if( ( WeaponDetails_View.SharedInstance != null ) && ( WeaponDetails_View.SharedInstance.GetBookActive() ) )
	    {
	        return;	        
	    }

		// Position of the tapped row in the selection, or -1 if it is not selected.
		int selectedSell = m_selectedItemListForSell.FindIndex((int i) =>
		{
			return sItem.Index == i;
		});

		// Tapping toggles the row: an unselected row is added unless five are already chosen, and
		// a selected row is removed by value.
		if(m_selectedItemListForSell.Count == 0)
        {
			m_selectedItemListForSell.Add(sItem.Index);
		}
		else if(selectedSell == -1 )
        {
			if(m_selectedItemListForSell.Count == 5)
            {
				// A sixth pick is ignored silently.
				return;
            }

			m_selectedItemListForSell.Add(sItem.Index);
		}
		else
        {
			m_selectedItemListForSell.Remove(sItem.Index);
		}

		ClearSellList();
		SetSellList();

		GameObject table = GetScript<UITable>("Scroll View____listitem_24_wepon_sell/Table").gameObject;
		foreach (Transform child in table.transform)
		{
			if (child.gameObject.GetComponent<listitem_24_wepon_sell>() != null)
			{
				listitem_24_wepon_sell item = child.gameObject.GetComponent<listitem_24_wepon_sell>();
				
				selectedSell = m_selectedItemListForSell.FindIndex((int i) =>
				{
					return item.Index == i;
				});
				item.SetMarkActive(selectedSell != -1);
			}
		}

	}

	private void DidTapDetail(listitem_24_wepon_sell sItem)
	{
		// A weapon whose Custody is 1 is dropped from the selection, and its mark is cleared.
		if (sItem.WeaponData.Custody == 1)
		{
			m_selectedItemListForSell.Remove(sItem.Index);
			ClearSellList();
			SetSellList();
			sItem.SetMarkActive(false);
		}

		// This uses the same cap rule as SetSellList: at five selections the row's check button is
		// set off.
		if (m_selectedItemListForSell.Count == 5)
		{
			sItem.SetButtonCheck(false);
		}
		else
        {
			sItem.ChangeLock();
		}
	}

	private void ClearTable()
	{
		// DetachChildren removes the old rows from the hierarchy at once, so loops over
		// table.transform only see rows created afterwards.
		UIBase.ClearChildren(m_table.gameObject);
		m_table.transform.DetachChildren();
	}

	protected override void OnDestroy()
	{
		// InventoryUpdateListener is cleared on destroy, and only if InventoryData exists.
		if (BRARIVELApp.InventoryData != null)
		{
			BRARIVELApp.InventoryData.InventoryUpdateListener = null;
		}

		base.OnDestroy();
	}
}
