/*
 * Shows either the inventory list or the medal list in one view, each paged across a left and a
 * right grid by its own PageSelector, with both sharing the arrow buttons and page labels.
 * Inventory rows are created here from materials, then junk, nine per grid, and reordered by
 * SortImpl using the saved sort and filter. Medal rows are borrowed from Home_Screen's shared
 * medal object, three per grid. Clear runs before either list is built and again on close: it
 * destroys inventory rows and hands medal rows back to the shared object. Closing also adds medal
 * CNs to the stored achievement array, then calls the close callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo_Item_View : UIBase
{
	/// <summary>
	/// Replaced by every SortImpl call, so the sort popup opens with the last choice.
	/// </summary>
	private SortData m_sortItem = null;
	private FilterData m_filterItem = null;
	private Action<PlayerInfo_Item_View> m_didTapClose;
	private PageSelector.Params m_itemParams = new PageSelector.Params();
	private PageSelector m_itemPageSelector = new PageSelector();
	private PageSelector.Params m_medalParams = new PageSelector.Params();
	private PageSelector m_medalPageSelector = new PageSelector();

	public void SetItemList(Action<PlayerInfo_Item_View> didTapClose = null)
	{
		GetScript<Transform>("01_mochimono_set").gameObject.SetActive(true);
		GetScript<Transform>("02_kun-sirei-set").gameObject.SetActive(false);

		// Every title label is hidden first, so only the inventory title stays visible.
		foreach(Transform t in GetScript<Transform>("title_set"))
		{
			t.gameObject.SetActive(false);
		}
		GetScript<UILabel>("Lab_01_mochimono").gameObject.SetActive(true);

		// Clear must run before the params are replaced, because it walks the old objects lists.
		Clear();
		// Two grids of nine rows make an eighteen-row spread.
		m_itemParams = new PageSelector.Params()
		{
			uigrid1 = GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid").transform,
			uigrid2 = GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid_R").transform,
			uigrid1Max = 9,
			uigrid2Max = 9,
			leftArrow = GetScript<UIButton>("Btn_arrow_left"),
			rightArrow = GetScript<UIButton>("Btn_arrow_right"),
			objects = new List<GameObject>(),
			rightPageLabel = GetScript<UILabel>("Lab_Page_R/Lab_Page_score"),
			leftPageLabel = GetScript<UILabel>("Lab_Page_L/Lab_Page_score"),
			leftOriginalArrow = GetScript<UISprite>("Btn_arrow_left/Background"),
			leftSkipArrow = GetScript<UISprite>("Btn_arrow_left/Check"),
			rightOriginalArrow = GetScript<UISprite>("Btn_arrow_right/Background"),
			rightSkipArrow = GetScript<UISprite>("Btn_arrow_right/Check"),
			loopFlag = true
		};

		// Materials are added before junk, but SortImpl reorders all rows at the end of this
		// method.
		foreach (BRARIVEL.MaterialData item in BRARIVELApp.InventoryData.MaterialList)
		{
			GameObject obj = InstantiatePrefab(this.gameObject, "PlayerInfo_Item_Listitem");
			obj.GetComponent<PlayerInfo_Item_Listitem>().Init(item, DidTapItem);
			obj.GetComponent<PlayerInfo_Item_Listitem>().SetCategoryColor(this);
			m_itemParams.objects.Add(obj);
		}

		foreach (BRARIVEL.JunkData item in BRARIVELApp.InventoryData.JunkList)
		{
			GameObject obj = InstantiatePrefab(this.gameObject, "PlayerInfo_Item_Listitem");
			obj.GetComponent<PlayerInfo_Item_Listitem>().Init(item, DidTapItem);
			obj.GetComponent<PlayerInfo_Item_Listitem>().SetCategoryColor(this);
			m_itemParams.objects.Add(obj);
		}

		m_itemPageSelector.Init(m_itemParams, 0);

		// Add appends this sound handler to whatever onClick already holds instead of replacing
		// it.
		EventDelegate.Add(GetScript<UIButton>("Btn_arrow_left").onClick, DidTapArrowButton);
		EventDelegate.Add(GetScript<UIButton>("Btn_arrow_right").onClick, DidTapArrowButton);


		// Shows the HOME_INVENTORY text followed by the item count and limit, for example 12/100.
		GetScript<UILabel>("Background/Label").text = Localization.Get("HOME_INVENTORY") + BRARIVELApp.InventoryData.ItemCount + "/" + BRARIVELApp.InventoryData.ItemLimit;

		GetScript<UIButton>("btn_Sort").gameObject.SetActive(true);
		EventDelegate.Set(GetScript<UIButton>("btn_Sort").onClick, DidTapSort);
		EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, DidTapClose);
		EventDelegate.Set(GetScript<UIButton>("btn_sirei").onClick, DidTapMap);

		m_didTapClose = didTapClose;

		// Sort and filter are built with the PlayerItemList key and applied at once, so the first
		// page already shows sorted, filtered rows.
		m_sortItem = new SortData("PlayerItemList");
		m_filterItem = new FilterData("PlayerItemList");
		// ソート・フィルタ情報取得
		SortImpl(m_sortItem, m_filterItem);
		GetScript<UILabel>("Background/Label_01").text = m_sortItem.SortType;
		GetScript<UILabel>("Background/Label_02").text = m_sortItem.OrderType;
	}

	private void DidTapArrowButton()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
	}

	private void Clear()
	{
		// Inventory rows are destroyed, while medal rows are only reparented to the shared medal
		// object, which is then hidden, so they survive for the next medal list.
		if(m_itemParams != null && m_itemParams.objects != null)
		{
			foreach(GameObject go in m_itemParams.objects)
			{
				if(go != null)
				{
					Destroy(go);
				}
			}
		}
		if(m_medalParams != null && m_medalParams.objects != null)
		{
			foreach(GameObject go in m_medalParams.objects)
			{
				if(go != null)
				{
					go.transform.parent = Home_Screen.SharedInstance.m_MedalObject.transform;
				}
			}
		}
		Home_Screen.SharedInstance.m_MedalObject.SetActive(false);
	}

	public void SetMedalList(Action<PlayerInfo_Item_View> didTapClose = null)
	{
		GetScript<Transform>("01_mochimono_set").gameObject.SetActive(false);
		GetScript<Transform>("02_kun-sirei-set").gameObject.SetActive(true);

		foreach(Transform t in GetScript<Transform>("title_set"))
		{
			t.gameObject.SetActive(false);
		}
		GetScript<UILabel>("Lab_03_kunsho").gameObject.SetActive(true);

		foreach(Transform t in GetScript<UIGrid>("Scroll View__PlayerInfo_Listitem_kunsho/Grid").transform)
		{
		}
		// Detaching unparents the current grid children without destroying them; Clear then
		// reparents the rows of the previous medal list to the shared object.
		GetScript<UIGrid>("Scroll View__PlayerInfo_Listitem_kunsho/Grid").transform.DetachChildren();

		Clear();

		m_medalParams = new PageSelector.Params()
		{
			uigrid1 = GetScript<UIGrid>("Scroll View__PlayerInfo_Listitem_kunsho/Grid").transform,
			uigrid2 = GetScript<UIGrid>("Scroll View__PlayerInfo_Listitem_kunsho/Grid_R").transform,
			uigrid1Max = 3,
			uigrid2Max = 3,
			leftArrow = GetScript<UIButton>("Btn_arrow_left"),
			rightArrow = GetScript<UIButton>("Btn_arrow_right"),
			objects = new List<GameObject>(),
			leftOriginalArrow = GetScript<UISprite>("Btn_arrow_left/Background"),
			leftSkipArrow = GetScript<UISprite>("Btn_arrow_left/Check"),
			rightOriginalArrow = GetScript<UISprite>("Btn_arrow_right/Background"),
			rightSkipArrow = GetScript<UISprite>("Btn_arrow_right/Check"),
			rightPageLabel = GetScript<UILabel>("Lab_Page_R/Lab_Page_score"),
			leftPageLabel = GetScript<UILabel>("Lab_Page_L/Lab_Page_score"),
		};

		// The shared object is shown while medals are listed; Clear hides it again.
		Home_Screen.SharedInstance.m_MedalObject.SetActive(true);
		int[] achCnArray = BRARIVELApp.LocalAchieveData.GetAchieveCNArray();

		// Inactive children are included, and the rows are sorted by ascending CN, so CN 3 comes
		// before CN 7.
		var lst = new List<PlayerInfo_Listitem_kunsho>(Home_Screen.SharedInstance.m_MedalObject.GetComponentsInChildren<PlayerInfo_Listitem_kunsho>(true));
		lst.Sort(
			(PlayerInfo_Listitem_kunsho a, PlayerInfo_Listitem_kunsho b) =>
			{
				return a.CN - b.CN;
			}
		);

		foreach(PlayerInfo_Listitem_kunsho t in lst)
		{
			t.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			PlayerInfo_Listitem_kunsho kun = t.gameObject.gameObject.GetComponent<PlayerInfo_Listitem_kunsho>();

			// 先頭から探し、未チェックなのが見つかったらすぐ終了
			if (achCnArray != null) 
			{
				// Array.Find returns the matching element, or 0 when none matches, so the new mark
				// shows for a CN missing from the stored array: with {2, 5}, CN 5 hides it and CN
				// 4 shows it, and a CN of 0 always shows it.
				int index = Array.Find(achCnArray, c => c == kun.CN);
				kun.SetNewMarkActive(index == 0);
			}
			m_medalParams.objects.Add(t.gameObject);
		}

		m_medalPageSelector.Init(m_medalParams, 0);

		// ArrowButtonのイベントが呼ばれないので改めてセット
		EventDelegate.Add(GetScript<UIButton>("Btn_arrow_left").onClick, DidTapArrowButton);
		EventDelegate.Add(GetScript<UIButton>("Btn_arrow_right").onClick, DidTapArrowButton);

		// Sorting applies only to the inventory, so its button is hidden here.
		GetScript<UIButton>("btn_Sort").gameObject.SetActive(false);
		EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, DidTapClose);

		m_didTapClose = didTapClose;
	}

	/// <summary>
	/// Returns whether at least one row passes the filter; the sort callback shows a message when
	/// none does.
	/// </summary>
	private bool SortImpl(SortData sort, FilterData filter)
	{
		// もとのソート情報退避
		m_sortItem = sort;
		m_filterItem = filter;
		// ソートアイテム表示
		bool visibleItem = false;

		// ソート表示
		foreach (GameObject go in m_itemParams.objects)
		{
			if(go == null)
				continue;
			// ParentObjectのPrefab自体を movetoFrontが実行されると同時に非表示に変えるメソッドを呼び出し
			go.SetActive(false);
			PlayerInfo_Item_Listitem item = go.GetComponent<PlayerInfo_Item_Listitem>();
			// Rows without data stay hidden and keep their old name.
			if (item.ItemData == null)
				continue;

			// The comparer SortByNumericNameDesc works on GameObjects, so each row's sort score is
			// written into its name before sorting.
			go.name = m_sortItem.SortScoreName(item.ItemData);
			// フィルタ適応
			go.gameObject.SetActive(m_filterItem.IsActive(item.ItemData));

			if (go.gameObject.GetActive())
			{
				// フィルタの結果1件でも表示されるアイテムアリ
				visibleItem = true;
			}
		}

		// ここでGameObjectの並び順を並べ替え（ソート）実行
		m_itemParams.objects.Sort(m_sortItem.SortByNumericNameDesc);

		//非表示なものはうしろにもっていく
		for (int unchecked_index = 0; unchecked_index < m_itemParams.objects.Count; unchecked_index++)
		{
			// Moves hidden rows behind shown ones while shown rows keep their sorted order: [A
			// off, B on, C on] becomes [B, A, C] at index 0 and then [B, C, A] at index 1.
			for (int checked_index = unchecked_index + 1; checked_index < m_itemParams.objects.Count; checked_index++)
			{
				if (m_itemParams.objects[unchecked_index].GetActive() == false && m_itemParams.objects[checked_index].GetActive() == true)
				{
					//swap
					GameObject temp = m_itemParams.objects[unchecked_index];
					m_itemParams.objects[unchecked_index] = m_itemParams.objects[checked_index];
					m_itemParams.objects[checked_index] = temp;
				}
			}
		}

		// Pages are rebuilt from the new order, and the view returns to the first page.
		m_itemPageSelector.Rearrange();
		// ソート表示後に1ページ目に戻る
		m_itemPageSelector.Reset();

		return visibleItem;
	}

	private void DidTapSort()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

		// ソート情報表示
		PopupSort obj = PopupManager.Create<PopupSort>("PopupSort");
		// The popup starts from the current sort and filter; its callback reapplies them, updates
		// both labels and, if nothing passed the filter, opens an OK popup with
		// HOME_PLAYER_ITEM_NOTHING.
		obj.Init("03_item_set", m_sortItem, m_filterItem,
						  delegate (SortData sort, FilterData filter)
						  {
							  bool result = SortImpl(sort, filter);
							  // ソート情報表示変更
							  GetScript<UILabel>("Background/Label_01").text = sort.SortType;
							  GetScript<UILabel>("Background/Label_02").text = sort.OrderType;
							  if(result == false)
							  {
								  PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("HOME_PLAYER_ITEM_NOTHING"));
							  }
						  });
	}

	private void DidTapItem(PlayerInfo_Item_Listitem item)
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		PopupManager.Create<PopupItemDetail>("PopupItemDetail").Init(item.item);
	}

	// 前回の描画部品を削除
	private void ClearGrid()
	{
		// Destroy takes effect later in the frame, so the children are also detached now and both
		// grids are flagged to reposition without them.
		foreach(Transform t in GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid").transform)
		{
			Destroy(t.gameObject);
		}
		GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid").transform.DetachChildren();
		GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid").repositionNow = true;

		foreach(Transform t in GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid_R").transform)
		{
			Destroy(t.gameObject);
		}
		GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid_R").transform.DetachChildren();
		GetScript<UIGrid>("Scroll View__PlayerInfo_Item_Listitem/Grid_R").repositionNow = true;
	}

	private void DidTapMap()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
		PopupManager.Create<PopupItemMap>("PopupItemMap").Init(null);
	}

	private void DidTapClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

		// Clear runs first, so medal rows are moved back to the shared object and inventory rows
		// are destroyed before the grids are emptied.
		Clear();
		ClearGrid();

		int[] achCnArray = BRARIVELApp.LocalAchieveData.GetAchieveCNArray();
		// Stored CNs and the CNs added below are merged in a set, so duplicates are kept once.
		var uncheckedSet = new HashSet<int>(achCnArray);

		var medals = new List<PlayerInfo_Listitem_kunsho>(Home_Screen.SharedInstance.m_MedalObject.GetComponentsInChildren<PlayerInfo_Listitem_kunsho>(true));
		if(medals != null)
		{
			// Adds the CNs of the first MaxPageNum times three medals; with 4 pages that is 12,
			// taken in the shared object's child order rather than by CN.
			int checker_num = m_medalPageSelector.MaxPageNum * m_medalParams.uigrid1Max;
			for(int i = 0; i < checker_num && i < medals.Count; ++i)
			{
				uncheckedSet.Add(medals[i].CN);
			}
		}

		List<int> nextArray = new List<int>();
		foreach(int cn in uncheckedSet)
		{
			nextArray.Add(cn);
		}
		// Saving the merged set hides the new mark on those medals the next time SetMedalList
		// runs.
		BRARIVELApp.LocalAchieveData.SetAchieveCNArray(nextArray.ToArray());

		if(m_didTapClose != null)
		{
			m_didTapClose(this);
		}
	}
}
