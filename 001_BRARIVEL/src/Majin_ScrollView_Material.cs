/*
 * Runs a material selection window that animates in and out. Start and Remove lock input while the
 * window animations play, and Remove destroys the window once its out animation ends. Init fills
 * the window with owned materials under the material sort and filter settings. InitLimitbreak
 * instead lists the other owned demons that share a given demon's CN. Taps and the close button go
 * to callbacks given at init, FrameInListItem scrolls so that an item lands inside a fixed
 * horizontal band, and Update keeps the arrow buttons in step with the scroll ends.
 */
using BRARIVEL;
using BRARIVEL.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Majin_ScrollView_Material : UIBase
{
    SortData m_sortData;
    FilterData m_filterData;

    Action<Majin_ListItem_Material> m_didTapItem;
    Action m_didTapClose;

    /// <summary>
    /// Input stays locked from the first frame until "11_window_in" finishes playing.
    /// </summary>
    void Start()
    {
        //　入力制御開始
        LockInputManager.SharedInstance.IsLock = true;

        StartCoroutine(AnimePlay("11_window_in", () =>
        {
            //　入力制御終了
            LockInputManager.SharedInstance.IsLock = false;
        }));
    }

    /// <summary>
    /// Builds the list before adding the sort and close handlers. Every owned material is listed,
    /// with no predicate.
    /// </summary>
    public void Init(Action<Majin_ListItem_Material> didTapItem = null, Action didTapClose = null)
    {
        m_didTapItem = didTapItem;
        m_didTapClose = didTapClose;
        if (TutorialController.IsPlaying)
        {
            m_sortData = new SortData("入手", "昇順");
            m_filterData = new FilterData();
        }
        else
        {
            m_sortData = new SortData("MaterialList");
            m_filterData = new FilterData("MaterialList");
        }


        UpdateList();
        EventDelegate.Add(GetScript<UIButton>("Btn_sort").onClick, DidTapSort);
        EventDelegate.Add(GetScript<UIButton>("Btn_close_win").onClick, OnTapClose);
    }

    void UpdateList()
    {
        RemoveItems<Majin_ListItem_Material>();

        // Stays true only when no material was listed, which shows "PGM_not_display".
        bool bTutorialHide = true;
        foreach (var mat in BRARIVELApp.InventoryData.MaterialList)
        {
            var listItem = this.InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Majin_ListItem_Material").AddComponent<Majin_ListItem_Material>();
            listItem.Init(mat, m_didTapItem);
            bTutorialHide = false;
        }
        RepositionList();
        GetScript<Transform>("PGM_not_display").gameObject.SetActive(bTutorialHide);

    }
    /// <summary>
    /// Works like the demon list's layout pass but keys the names and the filter on MaterialData.
    /// Names become sort scores for the grid's numeric descending sort, rejected items are
    /// deactivated, and when bSort is true and nothing is left the "FILTER_DATA_NOTHING" popup
    /// opens.
    /// </summary>
    public void RepositionList(bool bSort = false)
    {
        // フィルタリング
        bool isFilter = false;
        foreach (var itemView in gameObject.GetComponentsInChildren<Majin_ListItem_Material>(true))
        {
            itemView.name = m_sortData.SortScoreName(itemView.MaterialData);
            itemView.gameObject.SetActive(m_filterData.IsActive(itemView.MaterialData));
            if (m_filterData.IsActive(itemView.MaterialData))
            {
                isFilter = true;
            }
        }

        // 通知
        if (bSort)
        {
            if (isFilter == false)
            {
                var popup = PopupManager.Create<PopupOK>("PopupOK");
                popup.Init(Localization.Get("FILTER_DATA_NOTHING"), () => { });
            }
        }

        GetScript<UIGrid>("Grid").sorting = UIGrid.Sorting.Custom;
        GetScript<UIGrid>("Grid").onCustomSort = m_sortData.SortByNumericNameDesc;
        GetScript<UIGrid>("Grid").repositionNow = true;
        GetScript<UIScrollView>("Scroll View").ResetPosition();

        GetScript<UILabel>("Lab_SortType").text = m_sortData.SortType;
        GetScript<UILabel>("Lab_SortOrder").text = m_sortData.OrderType;
    }

    /// <summary>
    /// 悪魔強化画面用
    /// </summary>
    /// <param name="didTapItem">Did tap item.</param>
    /// <param name="didTapClose">Did tap close.</param>
    public void InitLimitbreak(DemonData demon, Action<Majin_ListItem_Majin> didTapItem = null, Action didTapClose = null)
    {
        // Only the close callback is stored; the tap callback goes straight to the items. This
        // prefab's close button is "Btn_close", not "Btn_close_win".
        m_didTapClose = didTapClose;
        UpdateListLimitbreak(demon, didTapItem);

        EventDelegate.Add(GetScript<UIButton>("Btn_close").onClick, OnTapClose);
    }

    /// <summary>
    /// セルにフレームインさせる
    /// </summary>
    public void FrameInListItem(GameObject obj)
    {
        // pos is the item's position plus the scroll view's offset, and the allowed x band runs
        // from -300 to 136. Outside the band the scroll view moves by the gap: at pos.x = -400 the
        // shift is 400 - 300 = 100, and at pos.x = 200 it is -200 + 136 = -64. The y and z of -pos
        // go into the same shift.
        Vector3 pos = obj.transform.localPosition + GetScript<UIScrollView>("Scroll View").transform.localPosition;
        if (pos.x < -300)
        {
            GetScript<ScrollListArrowControl>(name).AddScrollView(-pos - new Vector3(300, 0, 0));
        }
        else if (pos.x > 136)
        {
            GetScript<ScrollListArrowControl>(name).AddScrollView(-pos + new Vector3(136, 0, 0));
        }
    }

    /// <summary>
    /// Lists every owned demon with the same CN as demon except demon itself, compared by
    /// reference, and marks deck members. It then repositions the grid without the sort and filter
    /// pass.
    /// </summary>
    void UpdateListLimitbreak(DemonData demon, Action<Majin_ListItem_Majin> didTapItem = null)
    {
        RemoveItems<Majin_ListItem_Majin>();
        bool bTutorialHide = true;
        foreach (var majin in BRARIVELApp.InventoryData.DemonList)
        {
            if (majin == demon) continue;
            if (majin.CN != demon.CN) continue;
            var listItem = this.InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Majin_ListItem_Majin").AddComponent<Majin_ListItem_Majin>();
            listItem.Init(majin, didTapItem);
            listItem.IsDeckJoin = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(majin);
            bTutorialHide = false;
        }
        // Shown only when no other demon with this CN is owned.
        GetScript<Transform>("PGM_not_display").gameObject.SetActive(bTutorialHide);
        GetScript<UIGrid>("Grid").repositionNow = true;
        GetScript<UIScrollView>("Scroll View").ResetPosition();
    }

    public void SetActiveMajin(DemonData majin)
    {
        foreach (var itemView in gameObject.GetComponentsInChildren<Majin_ListItem_Majin>(true))
        {
            // Only the item holding this exact demon object is checked; SelectMaterialMajin drives
            // this.
            itemView.IsSelect = itemView.MajinData == majin;
        }
    }

    /// <summary>
    /// Locks input for the out animation, then lifts the lock and destroys the window in the same
    /// callback, so callers must not use this object afterwards.
    /// </summary>
    public void Remove()
    {
        //　入力制御開始
        LockInputManager.SharedInstance.IsLock = true;

        StartCoroutine(AnimePlay("11_window_out", () =>
        {
            //　入力制御終了
            LockInputManager.SharedInstance.IsLock = false;

            Destroy(gameObject);
        }));
    }

    /// <summary>
    /// Polls once per frame until the clip stops, then turns the "anime" object off and on before
    /// calling didEnd. If the clip is not playing right after Play, didEnd runs in the same frame.
    /// </summary>
    IEnumerator AnimePlay(string name, Action didEnd = null)
    {
        GetScript<Animation>("anime").Play(name);
        while (GetScript<Animation>("anime").isPlaying)
        {
            yield return null;
        }
        GetScript<Animation>("anime").gameObject.SetActive(false);
        GetScript<Animation>("anime").gameObject.SetActive(true);
        if (didEnd != null)
        {
            didEnd();
        }
    }

    /// <summary>
    /// Only forwards to the callback; the window stays until Remove is called.
    /// </summary>
    void OnTapClose()
    {
        if (m_didTapClose != null)
        {
            m_didTapClose();
        }
    }

    /// <summary>
    /// データソート
    /// </summary>
    void DidTapSort()
	{
	    // Passes "10_material_set" to the popup. The returned settings are applied with bSort true
	    // so that an empty filter result is announced.
	    var popup = PopupManager.Create<PopupSort>("PopupSort");
		popup.Init( "10_material_set", m_sortData, m_filterData, ( sort, filter ) => 
        {
			m_sortData = sort;
			m_filterData = filter;
			RepositionList( true );
		});
	}

    /// <summary>
    /// 悪魔限界突破画面のデータソート
    /// </summary>
    void DidTapSortLimitbreak()
    {
        // Opens the common sort popup over the user's item list; its sort event copies the chosen
        // type and order labels into the caption labels.
        var popup = PopupManager.Create<ItemCommonSortPopup>("common_popup_sort_set");
        popup.Init(GameStateManager.UserData.m_itemList);
        popup.OnTapSortButtonEvent += (typeLabel, orderLabel) =>
        {
            GetScript<UILabel>("Lab_SortType").text = typeLabel;
            GetScript<UILabel>("Lab_SortOrder").text = orderLabel;
        };
        popup.OnTapFilterButtonEvent += list =>
        {
        };
    }

    /// <summary>
    /// Every frame, a side's Check sprite shows at that scroll end, and its Background shows
    /// otherwise.
    /// </summary>
    void Update()
    {
        GetScript<UISprite>("Btn_left/Check").gameObject.SetActive(GetScript<ScrollListArrowControl>(name).IsLeftEnd);
        GetScript<UISprite>("Btn_left/Background").gameObject.SetActive(!GetScript<ScrollListArrowControl>(name).IsLeftEnd);

        GetScript<UISprite>("Btn_right/Check").gameObject.SetActive(GetScript<ScrollListArrowControl>(name).IsRightEnd);
        GetScript<UISprite>("Btn_right/Background").gameObject.SetActive(!GetScript<ScrollListArrowControl>(name).IsRightEnd);
    }
}
