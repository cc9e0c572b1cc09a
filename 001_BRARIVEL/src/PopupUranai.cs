/*
 * Builds a single popup that lists purchasable items from the shop's Conductor tab and shows the
 * player's Sephirah count. Init wires the close button and starts a shop-list request, and the
 * list and the Sephirah purchase button are set up only if that request succeeds. After a Sephirah
 * purchase, UpdateTable refreshes this popup, the uranai button and the home screen. Awake keeps
 * one instance in SharedInstance and destroys later copies.
 */
using BRARIVEL;
using BRARIVEL.Net;
using static BRARIVEL.Net.ResShop;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupUranai : UIBase
{
	/// <summary>
	/// Set by the first instance to wake; any later instance destroys itself while this is
	/// non-null.
	/// </summary>
	public static PopupUranai SharedInstance;

	private List<ShopItemData> itemList = new List<ShopItemData>();

	private Action m_didTap;

	private void Awake()
	{
		if (PopupUranai.SharedInstance != null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		PopupUranai.SharedInstance = this;
	}

	public void Init(Action tapClose)
	{
		this.m_didTap = tapClose;
		// Set replaces any handlers already on the button, so repeated Init calls do not stack
		// them.
		EventDelegate.Set(base.GetScript<UIButton>("PGM_btn_close").onClick, new EventDelegate.Callback(this.DidTapClose));
		base.StartCoroutine(this.ReqShopItemList());
	}

	public void UpdateTable()
	{
		// Relies on PopupUranai_Button.SharedInstance and Home_Screen.SharedInstance being
		// present.
		base.GetScript<UILabel>("PGM_sefira").text = BRARIVELApp.InventoryData.Sephirah.ToString();
		PopupUranai_Button.SharedInstance.SetUranaiMessage();
		Home_Screen.SharedInstance.UpdateUranai();
		this.CreateUranaiList();
	}

	private void SetSefira()
	{
		base.GetScript<UILabel>("PGM_sefira").text = BRARIVELApp.InventoryData.Sephirah.ToString();
		EventDelegate.Set(base.GetScript<UIButton>("Btn_Sephirah_buy").onClick, new EventDelegate.Callback(this.DidTapSephirah));
		Transform script = base.GetScript<Transform>("Btn_Sephirah_buy/info_icon_set");
		if (script != null)
		{
			script.gameObject.SetActive(PurchaseData.IsBargainSale);
		}
	}

	private void CreateUranaiList()
	{
		this.itemList.Clear();
		// Every cached shop entry is wrapped, then kept only if it is enabled, open and on the
		// Conductor tab.
		foreach (BRARIVEL.Net.ResShop.List list in NetworkManager.ResponseCache.SHOP.LIST)
		{
			this.itemList.Add(new ShopItemDataBuy(list));
		}
		this.itemList = this.itemList.FindAll(delegate(ShopItemData p)
		{
			bool flag = p.IsEnable;
			ShopItemDataBuy shopItemDataBuy = p as ShopItemDataBuy;
			flag &= (shopItemDataBuy.IsOpen && shopItemDataBuy.Tab == ShopItemData.TabType.Conductor);
			return flag;
		});
		// Sorts by Master.PRIORITY in descending order, so items with priorities 5 and 9 put the 9
		// first. A pair with a missing master compares as equal.
		this.itemList.Sort(delegate(ShopItemData a, ShopItemData b)
		{
			ShopItemDataBuy shopItemDataBuy = a as ShopItemDataBuy;
			ShopItemDataBuy shopItemDataBuy2 = b as ShopItemDataBuy;
			if (shopItemDataBuy == null || shopItemDataBuy2 == null || shopItemDataBuy.Master == null || shopItemDataBuy2.Master == null)
			{
				return 0;
			}
			return shopItemDataBuy2.Master.PRIORITY - shopItemDataBuy.Master.PRIORITY;
		});
		// Rows are made on the first build; later builds reuse rows in order, hide unused rows and
		// add rows for any extra items.
		if (base.GetScript<Transform>("PGM_grid__ListItem_home_uranai").childCount == 0)
		{
			foreach (ShopItemData shopItemData in this.itemList)
			{
				GameObject gameObject = this.InstantiatePrefab(base.GetScript<Transform>("PGM_grid__ListItem_home_uranai").gameObject, "PopupUranai_ListItem");
				gameObject.GetComponent<PopupUranai_ListItem>().Init(shopItemData as ShopItemDataBuy, base.GetScript<Animation>("anime2"));
			}
		}
		else
		{
			int num = 0;
			foreach (Transform transform in base.GetScript<Transform>("PGM_grid__ListItem_home_uranai"))
			{
				// num counts only children that carry a list-item component, so other children
				// neither take an item nor shift the index.
				if (transform.gameObject.GetComponent<PopupUranai_ListItem>() != null)
				{
					bool inUse = num < this.itemList.Count;
					transform.gameObject.SetActive(inUse);
					if (inUse)
					{
						transform.gameObject.GetComponent<PopupUranai_ListItem>().Init(this.itemList[num] as ShopItemDataBuy, base.GetScript<Animation>("anime2"));
					}
					num++;
				}
			}
			for (; num < this.itemList.Count; num++)
			{
				GameObject gameObject = this.InstantiatePrefab(base.GetScript<Transform>("PGM_grid__ListItem_home_uranai").gameObject, "PopupUranai_ListItem");
				gameObject.GetComponent<PopupUranai_ListItem>().Init(this.itemList[num] as ShopItemDataBuy, base.GetScript<Animation>("anime2"));
			}
		}
		// After the rows change, the scroll position is reset and the grid lays its rows out
		// again.
		base.GetScript<UIScrollView>("ScrollView").ResetPosition();
		base.GetScript<UIGrid>("PGM_grid__ListItem_home_uranai").repositionNow = true;
	}

	private void DidTapSephirah()
	{
		// Rebuilds the table after the purchase popup reports back.
		Purchase_Popup.Open(delegate
		{
			this.UpdateTable();
		});
	}

	private IEnumerator ReqShopItemList()
	{
		IEnumerator co = APIHelper.ReqCommon<ReqShopList>(false);
		yield return StartCoroutine(co);
		// The request coroutine's last yielded value is its success flag; on failure nothing is
		// built or wired.
		if (!(bool)co.Current)
		{
			yield break;
		}
		this.CreateUranaiList();
		this.SetSefira();
		yield break;
	}

	private void DidTapClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE, false, 0f);
		if (this.m_didTap != null)
		{
			this.m_didTap();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
