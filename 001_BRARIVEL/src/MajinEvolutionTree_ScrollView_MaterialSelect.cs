/*
 * Shows a scrollable grid of the evolution materials that can be used for one demon-parts item,
 * and lets the player hold a single selection in m_selectItem. Init stores the item list and the
 * tap callback, draws the target icon, builds the rows and hooks up the sort button. UpdateList
 * rebuilds the rows, then UpdateDisp and RepositionList work out each row's selected and used
 * flags and whether it is shown. A tap goes through SelectListItem, which toggles the selection
 * and then forwards the row to the caller's callback. Init must run first, because every other
 * method reads the fields it sets.
 */
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;

public class MajinEvolutionTree_ScrollView_MaterialSelect : UIBase
{
	SortData m_sortData;
    FilterData m_filterData;

	int m_itemID;
	List<EvolutionItemData> m_itemList;
	EvolutionItemData m_selectItem;
	System.Action<MajinEvolutionTree_ListItem_MaterialSelect> m_didTapListItem;

	List<MajinEvolutionTree_ListItem_MaterialSelect> m_materialList;

	public int DemonPartsCN{
		get{ return m_itemID; }
	}

	public EvolutionItemData SelectItem{
		get{ return m_selectItem; }
		set{m_selectItem = value;}
	}

	public void Init(int itemID, List<EvolutionItemData> itemList ,System.Action<MajinEvolutionTree_ListItem_MaterialSelect> didTapListItem)
	{
		m_itemID = itemID;
		m_itemList = itemList;
		m_didTapListItem = didTapListItem;

		m_sortData = new SortData("EvolutionItemList");
        m_filterData = new FilterData("EvolutionItemList");

		var itemData = new DemonPartsData (itemID, 1, 40);
		CommonIcon.CreateIcon(GetScript<Transform>("PGM_root_icon"), itemData);

		UpdateList();
		EventDelegate.Add(GetScript<UIButton>("Btn_sort").onClick, DidTapSort);
	}

	public void UpdateList()
	{
		m_materialList = new List<MajinEvolutionTree_ListItem_MaterialSelect> ();

		// Old rows are removed and m_materialList is reset before new rows are made, so repeated
		// calls don't leave duplicates.
		RemoveItems<MajinEvolutionTree_ListItem_MaterialSelect>();
		foreach(var item in m_itemList)
		{
			// Items that can't be used for m_itemID get no row at all, while used items get a row
			// that RepositionList hides.
			if( item.IsCanUsed(m_itemID) == false ){
				continue;
			}

			var obj = InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "MajinEvolutionTree_ListItem_MaterialSelect");
			var script = obj.GetComponent<MajinEvolutionTree_ListItem_MaterialSelect>();
			script.Init(item, DidTapListItem);

			if(item.IsDemonData)
			{
				var demonData = item.DemonData;
				// Deck membership comes from the cached deck response, and SelectListItem reads it
				// to block selecting deck members.
				script.IsDeckJoin = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(demonData);
			}

			m_materialList.Add(script);
		}

		// Passing true shows the "nothing matches" popup if the filter hides every row, and resets
		// the scroll position. UpdateDisp then repositions again without sorting.
		RepositionList (true);
		UpdateDisp ();
	}

	public void RepositionList(bool bSort = false)
	{
		bool isActive = false;
		var materialItems = gameObject.GetComponentsInChildren<MajinEvolutionTree_ListItem_MaterialSelect>(true);

		foreach(var listItem in materialItems)
		{
			if(listItem.EvolutionItemData == null) continue;

			if(listItem.IsUsed)
			{
				listItem.gameObject.SetActive(false);
				continue;
			}
			listItem.gameObject.SetActive(true);

            if (listItem.EvolutionItemData.IsDemonData)
            {
                var demonData = listItem.EvolutionItemData.DemonData;
                // The row's GameObject name becomes its sort score, because the grid's custom sort
                // (SortByNumericNameDesc) orders rows by name.
                listItem.name = m_sortData.SortScoreName(demonData);

                // The filter result overrides the SetActive(true) above, and isActive records
                // whether any unused row passed the filter.
                listItem.gameObject.SetActive(m_filterData.IsActive(demonData));

			    if (m_filterData.IsActive(demonData)) isActive = true;
            }
            else if (listItem.EvolutionItemData.IsDemonPartsData)
            {
                var demonPartsData = listItem.EvolutionItemData.DemonPartsData;
                listItem.name = m_sortData.SortScoreName(demonPartsData);

                listItem.gameObject.SetActive(m_filterData.IsActive(demonPartsData));

				if (m_filterData.IsActive(demonPartsData)) isActive = true;
            }
		}

		if (bSort)
		{
            // The popup appears only when sorting and only when no unused row passed the filter.
            if (!isActive)
            {
                var popup = PopupManager.Create<PopupOK>("PopupOK");
                popup.Init(Localization.Get("FILTER_DATA_NOTHING"), () => { }, true);
            }
        }

		GetScript<UIGrid>("Grid").sorting = UIGrid.Sorting.Custom;
        GetScript<UIGrid>("Grid").onCustomSort = m_sortData.SortByNumericNameDesc;
		// Custom sorting plus repositionNow makes the grid reorder on its next update.
		GetScript<UIGrid>("Grid").repositionNow = true;
        if (bSort)
        {
            GetScript<UIScrollView>("Scroll View").ResetPosition();
        }

		GetScript<UILabel>("Lab_SortType").text = m_sortData.SortType;
		GetScript<UILabel>("Lab_SortOrder").text = m_sortData.OrderType;
	}

	public void UpdateDisp()
	{
		if( m_selectItem != null ){
			// 選択中のカードがキャンプされているなら解除
			if(m_selectItem.IsDemonData){
				// A selected demon that is in custody is deselected.
				if( m_selectItem.DemonData.Custody ){
					m_selectItem = null;
				}
			}
		}

		// 表示時の選択/使用状況が変わっている可能性も見越して情報を更新
		foreach(var itemScript in m_materialList)
		{
			// 自分自身が選択中のアイテムと一致しているなら選択状態
			if(itemScript.EvolutionItemData == m_selectItem)
			{
				// Rows are matched to the selection by reference. For example, if A is selected
				// and B's data still has IsSelect set, then B is marked used and hidden.
				itemScript.IsSelect = true;
				itemScript.IsUsed = false;
			}
			else if(itemScript.EvolutionItemData.IsSelect)
			{
				// 自分自身が選択中のアイテムと一致しないが、選択状態ならほかのアイテムが選択中
				itemScript.IsSelect = false;
				itemScript.IsUsed = true;
			}
			else
			{
				// それ以外は未選択状態
				itemScript.IsSelect = false;
				itemScript.IsUsed = false;
			}
		}

		// Passing false keeps the scroll position and never shows the popup.
		RepositionList (false);
	}

	// 選択・以外のアイテムをタップしたとき
	void DidTapListItem(MajinEvolutionTree_ListItem_MaterialSelect item)
	{
		SelectListItem (item);
	}

	// クリックしたとき -> 選択する
	void SelectListItem(MajinEvolutionTree_ListItem_MaterialSelect item)
	{
		// キャンプは押せないように
		if( item.IsCustody ){
			return;
		}

		// デッキに編成されていない||既に選択中 -> 選択・未選択 トグル
		var isDeckJoin = item.IsDeckJoin;	// 魔人進化類のフラグは参照できないので別途デッキ情報から取ってくる
		// Deck members are never toggled. Otherwise an unselected item replaces the current
		// selection, and a selected one clears it.
		if(isDeckJoin == false)
		{
			if( !item.EvolutionItemData.IsSelect ){
				m_selectItem = item.EvolutionItemData;
			}else{
				m_selectItem = null;
			}
		}

		// リストアイテムをタップしたよ！
		if( m_didTapListItem != null ){
			// The callback fires even when the tap didn't change the selection, but custody rows
			// return before reaching it.
			m_didTapListItem( item );
		}
	}

	void Update () {
		//リストスクロール矢印
		GetScript<UISprite>("Btn_left/Check").gameObject.SetActive(GetScript<ScrollListArrowControl>(name).IsLeftEnd);
		GetScript<UISprite>("Btn_left/Background").gameObject.SetActive(!GetScript<ScrollListArrowControl>(name).IsLeftEnd);
		GetScript<UISprite>("Btn_right/Check").gameObject.SetActive(GetScript<ScrollListArrowControl>(name).IsRightEnd);
		GetScript<UISprite>("Btn_right/Background").gameObject.SetActive(!GetScript<ScrollListArrowControl>(name).IsRightEnd);
	}

	void DidTapSort()
    {
		var popup = PopupManager.Create<PopupSort>("PopupSort");
		popup.Init("05_majin_evolution_set", m_sortData, m_filterData, (SortData sort, FilterData filter)=>
        {
			m_sortData = sort;
			m_filterData = filter;
            // Both new settings replace the old ones, and sorting mode means an empty result shows
            // the popup.
            RepositionList(bSort: true);
		});
    }
}
