/*
 * Lists every owned demon that passes an optional predicate as a tappable item, orders the items
 * through their names, and hides those the current filter rejects. Sort and filter settings are
 * built from the "MajinList" key, or from fixed values during the tutorial. The sort button opens
 * a popup whose result re-runs the layout. SetActiveMajin moves the checkmark to one demon, and
 * Update keeps the arrow buttons in step with the scroll ends.
 */
using BRARIVEL;
using System;
using UnityEngine;

public class Majin_ScrollView_Majin : UIBase
{
    SortData m_sortData;
    FilterData m_filterData;
    Func<DemonData, bool> m_didListup;
    Action<Majin_ListItem_Majin> m_didTapItem;

    public void Init(Action<Majin_ListItem_Majin> didTapItem = null, Func<DemonData, bool> didListup = null)
    {
        m_didTapItem = didTapItem;
        m_didListup = didListup;
        // During the tutorial a fixed sort and a default-constructed filter replace the
        // "MajinList" settings.
        if (TutorialController.IsPlaying)
        {
            m_sortData = new SortData("入手", "昇順");
            m_filterData = new FilterData();
        }
        else
        {
            m_sortData = new SortData("MajinList");
            m_filterData = new FilterData("MajinList");
        }
        CommonSortPopup.Reset();

        EventDelegate.Add(GetScript<UIButton>("Btn_sort").onClick, DidTapSort);
        UpdateList();
    }

    /// <summary>
    /// リストアップ
    /// </summary>
    public void UpdateList()
    {
        // Stays true only when no demon was listed; in that case the "PGM_not_display" object is
        // shown.
        bool bTutorialHide = true;
        RemoveItems<Majin_ListItem_Majin>();
        foreach (var majin in BRARIVELApp.InventoryData.DemonList)
        {
            if (m_didListup != null)
            {
                if (m_didListup(majin) == false)
                {
                    continue;
                }
            }
            var listItem = this.InstantiatePrefab(GetScript<UIGrid>("Grid").gameObject, "Majin_ListItem_Majin").AddComponent<Majin_ListItem_Majin>();
            // Items start 2000 units up, and an item draws itself only inside the camera frame, so
            // it waits until the grid moves it into place.
            listItem.transform.localPosition += new Vector3(0, 2000);
            listItem.Init(majin, m_didTapItem);
            // Set after Init so that the "acted" marker reflects the cached deck response.
            listItem.IsDeckJoin = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(majin);
            bTutorialHide = false;
        }
        RepositionList();
        GetScript<Transform>("PGM_not_display").gameObject.SetActive(bTutorialHide);
    }

    /// <summary>
    /// Renames each item to its sort score, which the grid's custom sort SortByNumericNameDesc
    /// reads, and deactivates the items the filter rejects. The "FILTER_DATA_NOTHING" popup appears
    /// only when bSort is true, which happens after the sort popup, and every item was filtered
    /// out.
    /// </summary>
    public void RepositionList(bool bSort = false)
    {
        // フィルタリング
        bool isFilter = false;
        foreach (var itemView in gameObject.GetComponentsInChildren<Majin_ListItem_Majin>(true))
        {
            itemView.name = m_sortData.SortScoreName(itemView.DemonData);
            itemView.gameObject.SetActive(m_filterData.IsActive(itemView.DemonData));
            if (m_filterData.IsActive(itemView.DemonData))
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

    public void SetActiveMajin(DemonData majin)
    {
        foreach (var itemView in gameObject.GetComponentsInChildren<Majin_ListItem_Majin>(true))
        {
            // Compares by reference: only the item holding this exact object is checked, and a
            // demon that isn't in the list unchecks every item.
            itemView.IsSelect = itemView.MajinData == majin;
        }
    }

    void DidTapSort()
    {
        var popup = PopupManager.Create<PopupSort>("PopupSort");
        // The popup returns new settings, which are stored and then applied with bSort true so
        // that an empty result is reported.
        popup.Init("01_majin_set", m_sortData, m_filterData, (sort, filter) =>
        {
            m_sortData = sort;
            m_filterData = filter;
            RepositionList(true);
        });
    }

    /// <summary>
    /// Every frame, a side's Check sprite shows while the list is at that end, and its Background
    /// shows otherwise.
    /// </summary>
    void Update()
    {
        GetScript<UISprite>("Btn_left/Check").gameObject.SetActive(GetScript<ScrollListArrowControl>(name).IsLeftEnd);
        GetScript<UISprite>("Btn_left/Background").gameObject.SetActive(!GetScript<ScrollListArrowControl>(name).IsLeftEnd);

        GetScript<UISprite>("Btn_right/Check").gameObject.SetActive(GetScript<ScrollListArrowControl>(name).IsRightEnd);
        GetScript<UISprite>("Btn_right/Background").gameObject.SetActive(!GetScript<ScrollListArrowControl>(name).IsRightEnd);
    }
}
