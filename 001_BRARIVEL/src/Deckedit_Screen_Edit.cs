/*
 * Drives the deck edit screen: it copies the player's inventory into working lists, lets the
 * player change deck slots, weapon grid positions and accessories, and sends the result to the
 * server. Init builds three lists (demons, weapons, accessories) from the inventory and the cached
 * deck, then creates the fifteen deck slots and wires the buttons. Taps, popups and list items
 * change the working entries; every change is followed by UpdateDisp, which refreshes all list
 * items and the cost and member totals. UpdateList rebuilds the owned-unit grid for the active
 * tab, and RepositionList re-sorts and filters it. DidTapOk checks the deck, builds a formation
 * request, and returns to the top screen only when the request succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;

/// <summary>
/// A single screen instance is kept in SharedInstance so static helpers and list items can reach
/// the working lists; Init must run before any lookup method, because the lists are created there.
/// </summary>
public class Deckedit_Screen_Edit : UIBase {
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys its own GameObject in Awake.
    /// </summary>
    public static Deckedit_Screen_Edit SharedInstance;
    /// <summary>
    /// NGUI grid that holds the owned-unit items for the current tab; RepositionList sets its
    /// custom sort.
    /// </summary>
    public UIGrid	OwnGrid;

    /// <summary>
    /// Sort and filter settings for each tab; the sort popups replace them, and RepositionList
    /// reads them.
    /// </summary>
    SortData		m_sortMajin;
    SortData		m_sortWeapon;
    SortData		m_sortItem;
    FilterData      m_filterMajin;
    FilterData      m_filterWeapon;
    FilterData      m_filterItem;
    
    /// <summary>
    /// Deck number being edited, used to read the cached deck, to fill the request's NO, and to
    /// return to the top screen on that deck.
    /// </summary>
    BRARIVEL.Net.Classes.Deck m_deckData;
    int m_deckIndex;
    /// <summary>
    /// Working copies of the inventory. A DeckIndex of -1 is treated everywhere as "not placed in
    /// the deck"; slots 1 to 15 are deck positions.
    /// </summary>
    DeckeditUnitData[] m_deckList;
    List<DeckeditUnitData> m_itemList;
    List<DeckeditUnitData> m_demonList;
    List<DeckeditUnitData> m_weaponList;
    /// <summary>
    /// 0 = demons, 1 = weapons, 2 = accessories; the tab handlers compare it so that tapping the
    /// current tab does nothing.
    /// </summary>
    int m_tabID;
    
    //--------------------------------------------------
    // 初期化
    //--------------------------------------------------
    void Awake() {
		// A second screen keeps the first as the shared instance and removes itself, so
		// SharedInstance always points to one live screen.
		if(SharedInstance != null) {
			Destroy(this.gameObject);
			return;
		}
		
		SharedInstance = this;
    }
    
    /// <summary>
    /// Static access to m_deckList for code without a screen reference; returns null when no screen
    /// exists.
    /// </summary>
    static public DeckeditUnitData[] DeckList {
        get {
            if(SharedInstance == null) {
                return null;
            }
            return SharedInstance.m_deckList;
        }
    }
    
    public int TabID { 
        get {
            return m_tabID;
        }
    }
    
    /// <summary>
    /// Must be called once after the screen is created; every later method reads the lists built
    /// here.
    /// </summary>
    public void Init(int deckIndex) {
        m_deckIndex = deckIndex;
        
        // The deck may be missing from the cache; every entry then keeps its constructed
        // placement, and the deck name label is left as it is.
        BRARIVEL.Net.Classes.Deck deckData = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(m_deckIndex);
        if(deckData != null) {
            this.GetScript<UILabel>("PGM_deck_name").text = deckData.NAME;
        }
        
        // デッキデータ（悪魔）をリストアップ
        m_demonList = new List<DeckeditUnitData>();
        // Each demon gets a working entry even if it is not in the deck, so the owned list can
        // show it and it can be added later.
        foreach(DemonData demon in BRARIVELApp.InventoryData.DemonList) {
            DeckeditUnitData deckUnitData = new DeckeditUnitData(demon);
            m_demonList.Add(deckUnitData);
            // The demon's current accessory is copied into a working value; DidTapOk sends only
            // the demons whose working value now differs from the inventory value.
            deckUnitData.EquipJunkID = demon.EquipJunkID;
            if(deckData == null) { 
                continue;
            }
            BRARIVEL.Net.Classes.Demon deckDemonData = deckData.GetDemonFromID(demon.ID);
            if(deckDemonData == null) { 
                continue;
            }
            // A DISP of zero or less means the demon is not given a slot, so its DeckIndex stays
            // as constructed.
            if(deckDemonData.DISP <= 0) { 
                continue;
            }
            deckUnitData.DeckIndex = deckDemonData.DISP;
        }
        
        // デッキデータ（武器）をリストアップ
        m_weaponList = new List<DeckeditUnitData>();
        foreach(WeaponData weapon in BRARIVELApp.InventoryData.WeaponList) {
            DeckeditUnitData deckUnitData = new DeckeditUnitData(weapon);
            m_weaponList.Add(deckUnitData);
            if(deckData == null) { 
                continue;
            }
            BRARIVEL.Net.Classes.Weapon deckWeaponData = deckData.GetWeaponFromID(weapon.ID);
            if(deckWeaponData == null) { 
                continue;
            }
            // Weapons take DISP without the positive check that demons get, and their grid cell is
            // flattened to one index on an 8-wide grid: x 3, y 2 gives 3 + 2 * 8 = 19.
            deckUnitData.DeckIndex = deckWeaponData.DISP;
            deckUnitData.NodeIndex = deckWeaponData.POSITION_X + deckWeaponData.POSITION_Y * 8;
        }
        
        // デッキデータ（アクセサリ）をリストアップ
        m_itemList = new List<DeckeditUnitData>();
        foreach(JunkData junk in BRARIVELApp.InventoryData.JunkList) {
            // Only junk whose Kind equals 1 is offered on the accessory tab; the rest of the junk
            // list is skipped.
            if(junk.Kind != 1) {
                continue;
            }
            m_itemList.Add(new DeckeditUnitData(junk));
        }
        
        // During the tutorial the demon list uses a fixed sort and a default filter instead of the
        // settings named by the list key.
        if (TutorialController.IsPlaying) {
            m_sortMajin = new SortData("入手", "昇順");
            m_filterMajin = new FilterData();
        }
        else {
            m_sortMajin = new SortData("DeckeditDemonItemList");
            m_filterMajin = new FilterData("DeckeditDemonItemList");
        }
        m_sortWeapon = new SortData("DeckeditWeaponItemList");
        m_filterWeapon = new FilterData("DeckeditWeaponItemList");
        m_sortItem = new SortData("DeckeditItemItemList");
        m_filterItem = new FilterData("DeckeditItemItemList");

        // Creates the fifteen deck slot items numbered 1 to 15, matching the slot range used by
        // SearchFreeDeckIndex and the join maximum.
        for (int i = 1; i <= 15; i++) {
            GameObject prefab = Instantiate(GetPrefab("Deckedit_ListItem_EditDeck")) as GameObject;
            prefab.GetComponent<Deckedit_ListItem_EditDeck>().Init(i);
            prefab.AddComponent<CircleViewController>();
            GetScript<CircleView>("ContainerDeck").AddItem(prefab);
        }
        
        EventDelegate.Add(this.GetScript<UIButton>("Btn_ok").onClick, DidTapOk);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_back").onClick, DidTapBack);
        this.GetScript<UIButton>("Btn_listup").gameObject.SetActive(true);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_listup").onClick, DidTapListup);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_majin").onClick, DidTapMajinTab);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_wepon").onClick, DidTapWeaponTab);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_epic").onClick, DidTapItemTab);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_change").onClick, DidTapWeaponDispose);
        EventDelegate.Add(this.GetScript<UIButton>("PGM_weapon_repair").onClick, DidTapWeaponRepair);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_sort_majin").onClick, DidTapSortMajin);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_sort_weapon").onClick, DidTapSortWeapon);
        EventDelegate.Add(this.GetScript<UIButton>("Btn_sort_epic").onClick, DidTapSortItem);        
        EventDelegate.Add(this.GetScript<UIButton>("PGM_change_deck_name").onClick, DidTapChangeDeckName);        
        
        // The initial list is built for tab 0 only after the working lists exist, and
        // UpdatePosition runs last so the circle view lays out all fifteen slots.
        UpdateList(0);
        UpdateDisp();
        GetScript<CircleView>("ContainerDeck").UpdatePosition();

        // The weapon repair button stays disabled until the weapon development tutorial is
        // cleared.
        if(!TutorialController.IsClear(TutorialDefine.WeaponDevelop)) {
            this.GetScript<UIButton>("PGM_weapon_repair").isEnabled = false;
        }
        
        TutorialController.UpdatePoint("DECKEDIT_EDIT");
    }
    
    //--------------------------------------------------
    // デッキ
    //--------------------------------------------------
    public int SearchFreeDeckIndex() {
        // Returns the lowest slot from 1 to 15 that no demon or weapon uses, or -1 when all
        // fifteen are taken. Slots 1, 2 and 4 filled gives 3.
        for (int i = 1; i <= 15; i++) {
            if (GetUnitDataFromDeckIndex(i) != null) {
                continue;
            }
            return i;
        }
        return -1;
    }
    
    //--------------------------------------------------
    // 表示更新
    //--------------------------------------------------
    public void UpdateDisp() {
        // Weapon entries are refreshed before the list items redraw, so the items read updated
        // weapon data.
        foreach(DeckeditUnitData weaponData in m_weaponList) {
            weaponData.Update();
        }
        
        // Inactive children are included, so items hidden by a filter are also refreshed and are
        // current when the filter shows them again.
        foreach(Deckedit_ListItem_EditOwn item in this.gameObject.GetComponentsInChildren(typeof(Deckedit_ListItem_EditOwn), true)) {
            item.UpdateDisp();
        }
        
        foreach(Deckedit_ListItem_EditDeck item in this.gameObject.GetComponentsInChildren(typeof(Deckedit_ListItem_EditDeck), true)) {
            item.UpdateDisp();
        }
        
        int cost = 0;
        int join = 0;
        
        // デッキに参加する悪魔のコストと配置数をカウント
        foreach(DeckeditUnitData data in m_demonList) {
            if(data == null) {
                continue;
            }
            
            if(data.DeckIndex == -1) {
                continue;
            }
            
            cost += data.DemonData.Cost;
            
            join++;
        }

        // デッキに参加する武器のコストと配置数をカウント
        foreach(DeckeditUnitData data in m_weaponList) {
            if(data == null) {
                continue;
            }
            
            if(data.DeckIndex == -1) {
                continue;
            }
            
            cost += data.WeaponData.Cost;
            
            join++;
        }
        
        this.GetScript<UILabel>("PGM_Cost").text = cost.ToString();
        this.GetScript<UILabel>("PGM_CostMax").text = BRARIVELApp.UserData.MaxCost.ToString();
        this.GetScript<UILabel>("PGM_Join").text = join.ToString();
        // The join maximum is fixed at 15, the number of deck slots created in Init.
        this.GetScript<UILabel>("PGM_JoinMax").text = "15";
    }
    
    //--------------------------------------------------
    // ユニットデータ取得
    //--------------------------------------------------
    public DeckeditUnitData GetUnitDataFromUnitData(DeckeditUnitData unit) {
        // Finds the working entry that wraps the same UnitData as the given entry, searching
        // demons before weapons; accessories are not searched. Returns null when none matches.
        foreach(DeckeditUnitData data in m_demonList) {
            if(data.UnitData != unit.UnitData) {
                continue;
            }
            return data;
        }

        foreach(DeckeditUnitData data in m_weaponList) {
            if(data.UnitData != unit.UnitData) {
                continue;
            }
            return data;
        }
        
        return null;
    }

    /// <summary>
    /// Returns the demon or weapon in a slot, demons first. A slot index of -1 matches the first
    /// unplaced entry, so callers should pass 1 to 15.
    /// </summary>
    public DeckeditUnitData GetUnitDataFromDeckIndex(int index) {
        foreach(DeckeditUnitData data in m_demonList) {
            if(data.DeckIndex != index) {
                continue;
            }
            return data;
        }

        foreach(DeckeditUnitData data in m_weaponList) {
            if(data.DeckIndex != index) {
                continue;
            }
            return data;
        }
        
        return null;
    }
    
    //--------------------------------------------------
    // アクセサリ取得
    //--------------------------------------------------
    public DeckeditUnitData GetUnitDataFromJunkID(long id) {
        foreach(DeckeditUnitData data in m_itemList) {
            JunkData junk = data.JunkData;
            if(junk.ID != id) {
                continue;
            }
            return data;
        }
        
        return null;
    }
    
    /// <summary>
    /// Finds the first demon or weapon whose working accessory ID equals id, which shows whether an
    /// accessory is already equipped by someone.
    /// </summary>
    public DeckeditUnitData GetUnitDataFromEquipJunkID(long id) {
        foreach(DeckeditUnitData data in m_demonList) {
            if(data.EquipJunkID != id) {
                continue;
            }
            return data;
        }

        foreach(DeckeditUnitData data in m_weaponList) {
            if(data.EquipJunkID != id) {
                continue;
            }
            return data;
        }
        
        return null;
    }
    
    //--------------------------------------------------
    // ノード取得
    //--------------------------------------------------
    public DeckeditUnitData GetUnitDataFromNodeIndex(int index) {
        foreach(DeckeditUnitData data in m_weaponList) {
            if(data.DeckIndex == -1) {
                continue;
            }
            if(data.NodeIndex != index) {
                continue;
            }
            return data;
        }
        
        return null;
    }
    
    /// <summary>
    /// Same search as GetUnitDataFromJunkID, except that entries which are not junk are skipped
    /// instead of being read.
    /// </summary>
    public DeckeditUnitData GetJunkDataFromID(long id) {
        foreach(DeckeditUnitData data in m_itemList) {
            if(!data.IsJunkData) { 
                continue;
            }
            JunkData junk = data.JunkData;
            if(junk.ID != id) {
                continue;
            }
            return data;
        }
        
        return null;
    }

    /// <summary>
    /// Returns the position of this exact entry in DeckList, or -1 when no screen exists or the
    /// entry is not there.
    /// </summary>
    static public int DeckListGetIndex(DeckeditUnitData unit) {
        if(SharedInstance == null) {
            return -1;
        }
        
        for(int i = 0; i < DeckList.Length; i++) {
            if(DeckList[i] != unit) {
                continue;
            }
            
            return i;
        }
        
        return -1;
    }
    
    /// <summary>
    /// The given unit goes first in the list, followed by every weapon placed in the deck, so the
    /// dispose view sees the new weapon together with those already arranged.
    /// </summary>
    public void OpenWeaponDispose(DeckeditUnitData data, System.Action<List<DeckeditUnitData>> didTap) {
        List<DeckeditUnitData> list = new List<DeckeditUnitData>();

        list.Add(data);
        foreach(DeckeditUnitData weapon in m_weaponList) {
            if(weapon == null) {
                continue;
            }

            if(weapon.DeckIndex == -1) {
                continue;
            }

            list.Add(weapon);
        }
        
        Deckedit_View_WeaponDispose scrWeaponDispose = InstantiatePrefab(this.gameObject, "Deckedit_View_WeaponDispose").GetComponent<Deckedit_View_WeaponDispose>();
        scrWeaponDispose.Init(list, didTap);
    }
    
    //--------------------------------------------------
    // 開く：武器配置pnl
    //--------------------------------------------------
    public void CreatePanel_WeaponArrange(BRARIVEL.WeaponData weapon, System.Action<SNodePos> didTap) {
        // Opens the weapon placement panel; the chosen grid node goes to didTap, which the caller
        // uses to update the weapon.
        Deckedit_Panel_WeaponArrange scrWeaponArrange = InstantiatePrefab(this.gameObject, "Deckedit_Panel_WeaponArrange").GetComponent<Deckedit_Panel_WeaponArrange>();
        scrWeaponArrange.Init(weapon, didTap);
    }

    //--------------------------------------------------
    // リスト
    //--------------------------------------------------
    public void UpdateList(int tabID) {
        // The tab ID is stored before the toggle check, so it changes even when no toggle is
        // active and the list is left as it was.
        m_tabID = tabID;
        
        // NGUI toggle group 8 holds the three tab buttons; the active toggle's name picks which
        // list to build.
        UIToggle tab = UIToggle.GetActiveToggle(8);
        
        if(tab == null) {
            return;
        }

		bool bExist = false;

        // Old items are removed before new ones are built, and unused assets are unloaded to free
        // the textures of the removed items.
        RemoveItems<Deckedit_ListItem_EditOwn>();
        Resources.UnloadUnusedAssets();
        
        if(tab.name == "Btn_majin") {
            foreach(DeckeditUnitData data in m_demonList) {
                if(data.IsDemonData == false) {
                    continue;
                }

                Deckedit_ListItem_EditOwn scrItem = InstantiatePrefab(OwnGrid.gameObject, "Deckedit_ListItem_EditOwn").GetComponent<Deckedit_ListItem_EditOwn>();
                scrItem.Init(data);
                // New items start at y 2000 and are placed by the grid reposition that
                // RepositionList requests.
                scrItem.transform.localPosition = new Vector3(0, 2000, 0);
				bExist = true;
            }
            
            // The "none" placeholder shows only when the list produced no item; filtering is
            // applied later in RepositionList and does not change it.
            this.GetScript<Transform>("PGM_none_majin").gameObject.SetActive(!bExist);
        } else if(tab.name == "Btn_wepon") {
            foreach(DeckeditUnitData data in m_weaponList) {
                if(data.IsWeaponData == false) {
                    continue;
                }

                Deckedit_ListItem_EditOwn scrItem = InstantiatePrefab(OwnGrid.gameObject, "Deckedit_ListItem_EditOwn").GetComponent<Deckedit_ListItem_EditOwn>();
                scrItem.Init(data);
                scrItem.transform.localPosition = new Vector3(0, 2000, 0);
				bExist = true;
            }
            
            this.GetScript<Transform>("PGM_none_weapon").gameObject.SetActive(!bExist);
        }
        // The accessory branch is a separate if, but tab names differ, so at most one branch runs.
        if(tab.name == "Btn_epic") {
            foreach(DeckeditUnitData data in m_itemList) {
                if(data.IsJunkData == false) {
                    continue;
                }
                
                Deckedit_ListItem_EditOwn scrItem = InstantiatePrefab(OwnGrid.gameObject, "Deckedit_ListItem_EditOwn").GetComponent<Deckedit_ListItem_EditOwn>();
                scrItem.Init(data);
                scrItem.transform.localPosition = new Vector3(0, 2000, 0);
				bExist = true;
            }
            
            this.GetScript<Transform>("PGM_none_epic").gameObject.SetActive(!bExist);
        }
        
        // Totals are refreshed first and sorting and filtering run last, so new items get their
        // sort names and visibility.
        UpdateDisp();
        RepositionList();
    }
    
    //--------------------------------------------------
    // 並び替え
    //--------------------------------------------------
    public void RepositionList(bool bSort = false) {
        // Each visible item is renamed to a sort score string, and the grid's custom sort orders
        // children by that name, so the name carries the sort key.
        UIToggle tab = UIToggle.GetActiveToggle(8);
        
        if(tab == null) {
            return;
        }
        
		bool bExist = false;

        if(tab.name == "Btn_majin") {
            Deckedit_ListItem_EditOwn[] items = this.gameObject.GetComponentsInChildren<Deckedit_ListItem_EditOwn>(true);
            foreach(Deckedit_ListItem_EditOwn scrItem in items) {
                if(scrItem.UnitData.IsDemonData == false) {
                    continue;
                }
                scrItem.name = m_sortMajin.SortScoreName(scrItem.UnitData.DemonData);
                // Items that fail the filter are deactivated rather than removed, so changing the
                // filter later does not rebuild the list.
                scrItem.gameObject.SetActive(m_filterMajin.IsActive(scrItem.UnitData.DemonData));
				if(m_filterMajin.IsActive(scrItem.UnitData.DemonData)) {
					bExist = true;
				}
            }
            
            GetScript<UILabel>("PGM_SortType_Majin").text = m_sortMajin.SortType;
            GetScript<UILabel>("PGM_SortOrder_Majin").text = m_sortMajin.OrderType;
            OwnGrid.sorting = UIGrid.Sorting.Custom;
            OwnGrid.onCustomSort = m_sortMajin.SortByNumericNameDesc;
        }
        else if(tab.name == "Btn_wepon") {
            Deckedit_ListItem_EditOwn[] items = this.gameObject.GetComponentsInChildren<Deckedit_ListItem_EditOwn>(true);
            foreach(Deckedit_ListItem_EditOwn scrItem in items) {
                if(scrItem.UnitData.IsWeaponData == false) {
                    continue;
                }
                scrItem.name = m_sortWeapon.SortScoreName(scrItem.UnitData.WeaponData);
                scrItem.gameObject.SetActive(m_filterWeapon.IsActive(scrItem.UnitData.WeaponData));
				if(m_filterWeapon.IsActive(scrItem.UnitData.WeaponData)) {
					bExist = true;
				}
            }
            
            GetScript<UILabel>("PGM_SortType_Weapon").text = m_sortWeapon.SortType;
            GetScript<UILabel>("PGM_SortOrder_Weapon").text = m_sortWeapon.OrderType;
            OwnGrid.sorting = UIGrid.Sorting.Custom;
            OwnGrid.onCustomSort = m_sortWeapon.SortByNumericNameDesc;
        }
        
        if(tab.name == "Btn_epic") {
            Deckedit_ListItem_EditOwn[] items = this.gameObject.GetComponentsInChildren<Deckedit_ListItem_EditOwn>(true);
            foreach(Deckedit_ListItem_EditOwn scrItem in items) {
                if(scrItem.UnitData.IsJunkData == false) {
                    continue;
                }
                scrItem.name = m_sortItem.SortScoreName(scrItem.UnitData.JunkData);
                // Accessory items are named from JunkData but filtered with ItemData.
                scrItem.gameObject.SetActive(m_filterItem.IsActive(scrItem.UnitData.ItemData));
				if(m_filterItem.IsActive(scrItem.UnitData.ItemData)) {
					bExist = true;
				}
            }
            
            GetScript<UILabel>("PGM_SortType_Item").text = m_sortItem.SortType;
            GetScript<UILabel>("PGM_SortOrder_Item").text = m_sortItem.OrderType;
            OwnGrid.sorting = UIGrid.Sorting.Custom;
            OwnGrid.onCustomSort = m_sortItem.SortByNumericNameDesc;
        }
        
        // repositionNow makes the grid lay out its children again; the scroll view's bars and
        // position are reset after that so the view starts at the top.
        OwnGrid.repositionNow = true;
        GetScript<UIScrollView>("Scroll View").UpdateScrollbars(true);
        GetScript<UIScrollView>("Scroll View").ResetPosition();

		// The "nothing matches" popup shows only after a sort popup is confirmed (bSort true), not
		// on a tab switch, and only when no item passed the filter.
		if(bSort) {
			if(!bExist) {
				PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("FILTER_DATA_NOTHING"), delegate() { return; }, true);
			}
		}
    }
    
    //--------------------------------------------------
    // 更新
    //--------------------------------------------------
    void Update() {
        // On page 4 the two arrow button sets are moved 80 units inward; on pages 1 to 3 they stay
        // at their origin.
        if(GetCenterPage() == 4) {
            this.GetScript<Transform>("button_R_set").localPosition = new Vector3(-80, 0, 0);
            this.GetScript<Transform>("button_L_set").localPosition = new Vector3( 80, 0, 0);
        } else {
            this.GetScript<Transform>("button_R_set").localPosition = Vector3.zero;
            this.GetScript<Transform>("button_L_set").localPosition = Vector3.zero;
        }

        // Each page shows four slots, but the label shows page pairs: page 1 shows 1 and 2, page 4
        // and any other value shows 7 and 8.
        switch(GetCenterPage())
        {
            case 1:
                this.GetScript<UILabel>("Lab_page_number").text = string.Format(Localization.Get("DECKEDIT_PAGE"), 1, 2);
                break;
            case 2:
                this.GetScript<UILabel>("Lab_page_number").text = string.Format(Localization.Get("DECKEDIT_PAGE"), 3, 4);
                break;
            case 3:
                this.GetScript<UILabel>("Lab_page_number").text = string.Format(Localization.Get("DECKEDIT_PAGE"), 5, 6);
                break;
            default:
                this.GetScript<UILabel>("Lab_page_number").text = string.Format(Localization.Get("DECKEDIT_PAGE"), 7, 8);
                break;
        }

        // ←ボタン
        this.GetScript<UISprite>("Btn_left/Check").gameObject.SetActive(this.GetScript<ScrollListArrowControl>(this.name).IsLeftEnd);
        this.GetScript<UISprite>("Btn_left/Background").gameObject.SetActive(!this.GetScript<ScrollListArrowControl>(this.name).IsLeftEnd);
        
        // →ボタン
        this.GetScript<UISprite>("Btn_right/Check").gameObject.SetActive(this.GetScript<ScrollListArrowControl>(this.name).IsRightEnd);
        this.GetScript<UISprite>("Btn_right/Background").gameObject.SetActive(!this.GetScript<ScrollListArrowControl>(this.name).IsRightEnd);
    }
    
    //--------------------------------------------------
    // 終了
    //--------------------------------------------------
    bool IsDeckChange() {
        // Compares the working state with the cached deck and inventory; without a cached deck it
        // reports no change.
        BRARIVEL.Net.Classes.Deck deckData = BRARIVEL.Net.NetworkManager.ResponseCache.DECK.GetDeckListFromNo(m_deckIndex);
        if(deckData == null) {
            return false;
        }
        
        // The deck name label holds the edited name, so a renamed deck counts as a change.
        if(this.GetScript<UILabel>("PGM_deck_name").text != deckData.NAME) {
            return true;
        }
        
        // Entries whose demon no longer exists in the inventory are skipped. A demon absent from
        // the deck is expected to have DeckIndex -1, and any slot or accessory difference returns
        // true.
        foreach(DeckeditUnitData unit in m_demonList) {
            DemonData demon = unit.DemonData;
            DemonData realData = BRARIVELApp.InventoryData.GetDemonDataFromID(demon.ID);
            if(realData == null) {
                continue;
            }
            
            int index = -1;
            long junkID = realData.EquipJunkID;
            BRARIVEL.Net.Classes.Demon deckDemonData = deckData.GetDemonFromID(realData.ID);
            if(deckDemonData != null) {
                index = deckDemonData.DISP;
            }
            
            if(unit.DeckIndex != index) {
                return true;
            }
            
            if(unit.EquipJunkID != junkID) {
                return true;
            }
        }
        
        // For weapons only the slot is compared with the deck's DISP; grid position is not checked
        // here.
        foreach(DeckeditUnitData unit in m_weaponList) {
            WeaponData weapon = unit.WeaponData;
            WeaponData realData = BRARIVELApp.InventoryData.GetWeaponDataFromID(weapon.ID);
            if(realData == null) {
                continue;
            }
            
            int index = -1;
            BRARIVEL.Net.Classes.Weapon deckWeaponData = deckData.GetWeaponFromID(realData.ID);
            if(deckWeaponData != null)
            {
                index = deckWeaponData.DISP;
            }
            
            if(unit.DeckIndex != index) {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Checks first that at least one demon is placed and then that the total cost is within
    /// MaxCost; the first failing check shows its popup and stops before any request is sent.
    /// </summary>
    void DidTapOk() {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        
        int costSum = 0;
        
        List<DeckeditUnitData> demons = new List<DeckeditUnitData>();
        foreach(DeckeditUnitData data in m_demonList) {
            if(data.DeckIndex == -1) {
                continue;
            }
            demons.Add(data);
            
            costSum += data.DemonData.Cost;
        }
        
        List<DeckeditUnitData> weapons = new List<DeckeditUnitData>();
        foreach(DeckeditUnitData data in m_weaponList) {
            if(data.DeckIndex == -1) {
                continue;
            }
            weapons.Add(data);
            
            costSum += data.WeaponData.Cost;
        }
        
        if(demons.Count <= 0) {
            PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("DECKEDIT_ERR_MAJIN_NONE"), delegate() { return; }, true);
            return;
        }
        
		if(costSum > BRARIVELApp.UserData.MaxCost) {
            PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("DECKEDIT_ERR_COST_OVER"), delegate() { return; }, true);
            return;
		}
        
        // A new deck record is built from placed entries only; the name comes from the label, so
        // an accepted rename is saved with the deck.
        BRARIVEL.Net.Classes.Deck deckData = new BRARIVEL.Net.Classes.Deck();
        deckData.NO = m_deckIndex;
        deckData.NAME = this.GetScript<UILabel>("PGM_deck_name").text;
        
        deckData.DEMON = new BRARIVEL.Net.Classes.Demon[demons.Count];
        for(int i = 0; i < demons.Count; i++) {
            BRARIVEL.Net.Classes.Demon demon = new BRARIVEL.Net.Classes.Demon();
            demon.ID = demons[i].DemonData.ID;
            demon.DISP = demons[i].DeckIndex;
            deckData.DEMON[i] = demon;
        }
        
        deckData.WEAPON = new BRARIVEL.Net.Classes.Weapon[weapons.Count];
        for(int i = 0; i < weapons.Count; i++) {
            BRARIVEL.Net.Classes.Weapon weapon = new BRARIVEL.Net.Classes.Weapon();
            weapon.ID = weapons[i].WeaponData.ID;
            weapon.DISP = weapons[i].DeckIndex;
            // Turns the flat node index back into grid coordinates: node 19 gives x 19 % 8 = 3 and
            // y 19 / 8 = 2, the reverse of the packing in Init.
            weapon.POSITION_X = weapons[i].NodeIndex % 8;
            weapon.POSITION_Y = weapons[i].NodeIndex / 8;
            
            deckData.WEAPON[i] = weapon;
        }
        
        // Only demons whose working accessory differs from their inventory accessory are sent, so
        // unchanged equipment does not appear in the request.
        List<BRARIVEL.Net.Classes.EquipDemon> equipDemonList = new List<BRARIVEL.Net.Classes.EquipDemon>();
        foreach(DeckeditUnitData data in m_demonList) {
            if(!data.IsDemonData) {
                continue;
            }
            if(data.EquipJunkID == data.DemonData.EquipJunkID) {
                continue;
            }
            
            BRARIVEL.Net.Classes.EquipDemon equipDemon = new BRARIVEL.Net.Classes.EquipDemon();
            equipDemon.DEMON_ID = data.DemonData.ID;
            equipDemon.JUNK_ID = data.EquipJunkID;
            
            equipDemonList.Add(equipDemon);
        }
        
        BRARIVEL.Net.ReqDeckFormation req = new BRARIVEL.Net.ReqDeckFormation();
        req.LIST = new BRARIVEL.Net.Classes.Deck[1]{ deckData };
        req.EQUIP_DEMON = equipDemonList.ToArray();
        // On error the screen stays so the player can retry; on success it returns to the top
        // screen for this deck.
        req.OnFinishEvent += delegate(bool bError) {
            if(bError) {
                return;
            }
            
            Deckedit_Scene.UpdateScreen_Top(m_deckIndex);
        };
        BRARIVEL.Net.NetworkManager.ConnectBy(req);
    }
    
    void DidTapBack() {
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

        // Unsaved changes ask for confirmation: yes leaves without saving, and no closes the popup
        // and stays.
        if(IsDeckChange()) {
            PopupManager.Create<PopupYN>("PopupYN").Init(Localization.Get("DECKEDIT_BACK_CONFIRM"), () => {
                Deckedit_Scene.UpdateScreen_Top(m_deckIndex);
            }, () => {
            }, false);
        }
        else {
            Deckedit_Scene.UpdateScreen_Top(m_deckIndex);
        }
    }
    
    void DidTapListup() {
        // Slots are renumbered from 1 with no gaps, demons first and then weapons, in list order
        // rather than by old slot. Demons in slots 3 and 9 and a weapon in slot 12 become 1, 2 and
        // 3.
        int listupIndex = 1;
        
        // DeckIndexが振られてる悪魔のDeckIndexを上から詰めて更新
        foreach(DeckeditUnitData data in m_demonList) {
            if(data.DeckIndex == -1) {
                continue;
            }
            
            data.DeckIndex = listupIndex;
            listupIndex++;
        }
        
        // DeckIndexが振られてる武器のDeckIndexを上から詰めて更新
        foreach(DeckeditUnitData data in m_weaponList) {
            if(data.DeckIndex == -1) {
                continue;
            }
            
            data.DeckIndex = listupIndex;
            listupIndex++;
        }
        
        UpdateDisp();

        Sound_Manager.SE.PlaySE(ESEKind.eTAP);

        // After renumbering, the circle view is centered on index 0 so the filled slots are in
        // view.
        GetScript<CircleView>("ContainerDeck").CenterIndex = 0;
    }
    
    void DidTapMajinTab() {
        // Tapping the tab already shown does nothing, so the list is not rebuilt and no sound or
        // tutorial point fires.
        if(m_tabID == 0) {
            return;
        }
        
        UpdateList(0);
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        
        TutorialController.UpdatePoint("DECKEDIT_EDIT_TAP_TAB");
    }
    
    void DidTapWeaponTab() {
        if(m_tabID == 1) {
            return;
        }
        
        UpdateList(1);
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        
        TutorialController.UpdatePoint("DECKEDIT_EDIT_TAP_TAB");
    }
    
    void DidTapItemTab() {
        if(m_tabID == 2) {
            return;
        }
        
        UpdateList(2);
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        
        TutorialController.UpdatePoint("DECKEDIT_EDIT_TAP_TAB");
    }
    
    void DidTapWeaponDispose() {
        // Only weapons placed in the deck are passed to the dispose view; unplaced weapons cannot
        // be rearranged here.
        List<DeckeditUnitData> list = new List<DeckeditUnitData>();
        foreach(DeckeditUnitData weapon in m_weaponList) {
            if(weapon == null) {
                continue;
            }

            if(weapon.DeckIndex == -1) {
                continue;
            }

            list.Add(weapon);
        }
        
        Deckedit_View_WeaponDispose scrWeaponDispose = InstantiatePrefab(this.gameObject, "Deckedit_View_WeaponDispose").GetComponent<Deckedit_View_WeaponDispose>();
        // For each unit sent back, the matching working entry is found by its UnitData. A
        // NodeIndex of -1 removes the weapon from the deck; any other value moves it to that node
        // and keeps its slot.
        scrWeaponDispose.Init(list, delegate(List<DeckeditUnitData> disposeList) {
            foreach(DeckeditUnitData unit in disposeList) {
                DeckeditUnitData data = SharedInstance.GetUnitDataFromUnitData(unit);
                if(data == null) {
                    continue;
                }
                
                if(unit.NodeIndex == -1) {
                    data.DeckIndex = -1;
                }
                else
                {
                    data.NodeIndex = unit.NodeIndex;
                }
            }
            
            UpdateDisp();
        });

        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
    }
    
    void DidTapWeaponRepair() {
        // Opens the weapon scene with the WeaponList flag set in the scene arguments.
        Hashtable args = new Hashtable();
        args["WeaponList"] = true;
        Scenes.Change(ESceneID.eWEAPON, args, true);
		
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
    }
    
    /// <summary>
    /// Maps the centered slot index to one of four pages of four slots: 0 to 3 give 1, 4 to 7 give
    /// 2, 8 to 11 give 3, and higher give 4. Index 9 gives page 3.
    /// </summary>
    int GetCenterPage() {
        if(GetScript<CircleView>("ContainerDeck").CenterIndex < 4) {
            return 1;
        }
        if(GetScript<CircleView>("ContainerDeck").CenterIndex < 8) {
            return 2;
        }
        if(GetScript<CircleView>("ContainerDeck").CenterIndex < 12) {
            return 3;
        }
        return 4;
    }

    void DidTapPrevPage() {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        // Moves to the last slot of the previous page; from page 1 it wraps to index 14.
        if(GetScript<CircleView>("ContainerDeck").CenterIndex < 4) {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 14;
        } else if(GetScript<CircleView>("ContainerDeck").CenterIndex < 8) {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 3;
        } else if(GetScript<CircleView>("ContainerDeck").CenterIndex < 12) {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 7;
        } else {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 11;
        }
    }

    void DidTapNextPage() {
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
        // Moves to the first slot of the next page; from page 4 it wraps back to index 0.
        if(GetScript<CircleView>("ContainerDeck").CenterIndex < 4) {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 4;
        } else if(GetScript<CircleView>("ContainerDeck").CenterIndex < 8) {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 8;
        } else if(GetScript<CircleView>("ContainerDeck").CenterIndex < 12) {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 12;
        } else {
            GetScript<CircleView>("ContainerDeck").CenterIndex = 0;
        }
    }

    void DidTapSortMajin() {
        PopupSort pop = PopupManager.Create<PopupSort>("PopupSort");
        // The popup gets the current sort and filter and returns new ones; they are stored before
        // RepositionList(true) runs, so an empty result shows the "nothing matches" popup.
        pop.Init("01_majin_set", m_sortMajin, m_filterMajin, (sort, filter) => {
                                                                 m_sortMajin = sort;
                                                                 m_filterMajin = filter;
				                                                 RepositionList(true);
                                                             });

        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
    }
    
    void DidTapSortWeapon() {
        PopupSort pop = PopupManager.Create<PopupSort>("PopupSort");
        pop.Init("02_heiki_set", m_sortWeapon, m_filterWeapon, (sort, filter) => {
                                                                   m_sortWeapon = sort;
                                                                   m_filterWeapon = filter;
			                                                       RepositionList(true);
                                                               });
        
        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
    }

    void DidTapSortItem() {
        PopupSort pop = PopupManager.Create<PopupSort>("PopupSort");
        pop.Init("09_formation_item_set", m_sortItem, m_filterItem, (sort, filter) => {
                                                                        m_sortItem = sort;
                                                                        m_filterItem = filter;
			                                                            RepositionList(true);
                                                                    });

        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
    }
    
    void DidTapChangeDeckName() {
        // The label's current text is offered as the start value. A name with a banned word is
        // rejected with a popup and the label keeps its old text; any other name becomes the label
        // text that DidTapOk saves.
        PopupManager.Create<PopupInput>("PopupInputDeckName").Init(this.GetScript<UILabel>("PGM_deck_name").text, (text) => {
            if(NgWord.IsNgWord(text, true)) {
                PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SYS_ERR_NGWORD_NAME"), delegate() { return; }, true);
                return;
            }
            else {
                this.GetScript<UILabel>("PGM_deck_name").text = text;
            }
        }, delegate() { return; });

        Sound_Manager.SE.PlaySE(ESEKind.eTAP);
    }
}
