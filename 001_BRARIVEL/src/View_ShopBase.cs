/*
 * Base shop view: it wires the tab, back and sort buttons of the View_ShopObjects on the same
 * GameObject to events, and re-applies sort and filter to the list rows. Init must run first,
 * because it fetches objects and creates m_sortData and m_filterData, which OnClickSort and
 * SortAndFilter read. Tab taps only raise OnTapTabEvent with a TabType, and subclasses decide what
 * to rebuild. Sorting and filtering work on ListItem_ShopItem children already in the hierarchy
 * and show or hide them instead of rebuilding them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BRARIVEL;
using BRARIVEL.Net;
using BradeRel.Unity;

/// <summary>
/// 購入・売却画面の基底クラス
/// </summary>
public class View_ShopBase : UIBase
{
	/// <summary>
	/// ソート情報
	/// </summary>
	protected SortData m_sortData = null;

	/// <summary>
	/// フィルター情報
	/// </summary>
	protected FilterData m_filterData = null;

	/// <summary>
	/// Null when the GameObject has no View_ShopObjects; Init then skips all button wiring, and
	/// SortAndFilter skips repositioning.
	/// </summary>
	protected View_ShopObjects objects;

	/// <summary>
	/// リスト表示用のアイテム達
	/// </summary>
	protected List<ShopItemData> itemList = new List<ShopItemData>();

	/// <summary>
	/// タブをタップし、リストが変化する時に呼び出される際に登録されるデリゲート
	/// </summary>
	public event Action<ShopItemData.TabType> OnTapTabEvent;

	/// <summary>
	/// 戻るボタンをタップした時に呼ばれるデリゲート
	/// </summary>
	public event Action OnTapBackButtonEvent;



	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Init()
	{

		this.objects = base.gameObject.GetComponent<View_ShopObjects>();

		if (objects != null)
		{

			EventDelegate.Add(objects.AllTab.onClick, OnTapAllTab);
			EventDelegate.Add(objects.ItemTab.onClick, OnTapItemTab);
			EventDelegate.Add(objects.MaterialTab.onClick, OnTapMaterialTab);
			EventDelegate.Add(objects.ConductorTab.onClick, OnTapConductorTab);
			EventDelegate.Add(objects.EtceteraTab.onClick, OnTapEtceteraTab);
			EventDelegate.Add(objects.SpecialPriceItemTab.onClick, OnTapSpecialTab);

			//戻るボタン
			EventDelegate.Add(objects.BackButton.onClick, OnTapBackButton);

			//ソートのイベントを追加
			if ( objects.buttonSort != null )
			{
				EventDelegate.Add(objects.buttonSort.onClick, OnClickSort);
			}
		}

		//ソート・フィルタデータ初期化
		m_sortData = new SortData("ShopBaseList", "種類", "昇順");
		// Both are created with defaults on every Init call, so calling Init again discards
		// whatever the user last chose in the sort popup.
		m_filterData = new FilterData("ShopBaseList");
	}

	/// <summary>
	/// 「全て」のタブがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapAllTab()
	{
		// Without a subscriber the tap is ignored, and the null check avoids invoking an empty
		// event.
		if (this.OnTapTabEvent != null)
		{
			this.OnTapTabEvent(ShopItemData.TabType.All);
		}
	}

	/// <summary>
	/// 「材料」のタブがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapMaterialTab()
	{
		if (this.OnTapTabEvent != null)
		{
			this.OnTapTabEvent(ShopItemData.TabType.Material);
		}
	}

	/// <summary>
	/// 「道具」のタブがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapItemTab()
	{
		if (this.OnTapTabEvent != null)
		{
			this.OnTapTabEvent(ShopItemData.TabType.Item);
		}
	}

	/// <summary>
	/// 「指揮」のタブがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapConductorTab()
	{
		if (this.OnTapTabEvent != null)
		{
			this.OnTapTabEvent(ShopItemData.TabType.Conductor);
		}
	}

	/// <summary>
	/// 「その他」のタブがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapEtceteraTab()
	{
		if (this.OnTapTabEvent != null)
		{
			this.OnTapTabEvent(ShopItemData.TabType.Etcetera);
		}
	}

	/// <summary>
	/// 「限定」のタブがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapSpecialTab()
	{
		if (this.OnTapTabEvent != null)
		{
			this.OnTapTabEvent(ShopItemData.TabType.SpecialPrice);
		}
	}

	/// <summary>
	/// 戻るボタンがタップされたときの挙動
	/// イベントを発火させる
	/// </summary>
	void OnTapBackButton()
	{
		if (this.OnTapBackButtonEvent != null)
		{
			this.OnTapBackButtonEvent();
		}
	}

	/// <summary>
	/// ソートボタンがタップされたときの挙動
	/// ポップアップを表示する
	/// </summary>
	void OnClickSort()
	{
		PopupSort popup = PopupManager.Create<PopupSort>("PopupSort");
		popup.Init(
			"03_item_set",
			m_sortData,
			m_filterData,
			(sort, filter) => 
			{
				// The popup's result replaces both stored objects, and the no-match popup is
				// enabled so an empty result after the user's choice is reported.
				this.m_sortData = sort;
				this.m_filterData = filter;
				SortAndFilter(true);
			}
		);
	}

	/// <summary>
	/// 登録されているアイテムからソートとフィルターを適用して表示する
	/// </summary>
	/// <param name="bNeedNoItemPopup">該当アイテムが無い時にポップアップを出すか</param>
	protected virtual void SortAndFilter(bool bNeedNoItemPopup)
	{
		bool bIsFilteredItem = false;
		// Passing true includes inactive children, so rows hidden by an earlier filter are checked
		// again and can reappear.
		ListItem_ShopItem[] arrItems = gameObject.GetComponentsInChildren<ListItem_ShopItem>(true);
		for (int ii = 0; ii < arrItems.Length; ++ii)
		{
			ListItem_ShopItem item = arrItems[ii];

			ItemData itemData = item.ShopItemData.ItemBase;
			// A row with no ItemBase is always hidden, and the filter is never consulted for it.
			bool bIsActive = itemData != null && m_filterData.IsActive( item.ShopItemData.ItemBase );

			if ( bIsActive )
			{
				// Only visible rows are renamed to the sort key, and hidden rows keep whatever
				// name they last had.
				item.name = m_sortData.SortScoreName(item.ShopItemData);
			}

			//表示状態を設定
			item.gameObject.SetActive(bIsActive);

			// Becomes true as soon as any row stays visible; for example, rows evaluated false,
			// true, false leave it true, so no popup is shown.
			bIsFilteredItem |= bIsActive;
		}

		// フィルターされたアイテムが１件も無い
		if (bNeedNoItemPopup && !bIsFilteredItem)
		{
			PopupOK popup = PopupManager.Create<PopupOK>("PopupOK");
			popup.Init(Localization.Get("FILTER_DATA_NOTHING"), null, true);
		}

		//TableRootが利用されていないビューを考慮(売却ページなど)
		if (objects != null && objects.ScrollList != null)
		{
			// Rows changed visibility above, so the list layout is recomputed immediately.
			objects.ScrollList.RepositionNow();
		}
	}

	protected void SetChildrenButtonEnable(bool flag)
	{
	}

	protected void RestoreChildrenButtonEnable()
	{
	}
}
