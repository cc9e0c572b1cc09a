/*
 * Builds the sell screen of the shop from the player's inventory. Items get one entry each, while
 * junk and materials are grouped by CN with a count. Tabs rebuild the scroll list from that data,
 * and each row's increase and decrease adjust the receipt total by its price. The decide button
 * gathers the chosen rows into a confirmation popup with rarity and alert warnings. On confirm,
 * Req sends one vend request, waits for the network, shows a summary popup, then rebuilds the data
 * and refreshes or removes rows.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Classes.Vend;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class View_ShopSell : View_ShopBase
{
    /// <summary>
    /// Starts as None so that the first MakeListitem(All) call in Init is not skipped by the
    /// same-tab check.
    /// </summary>
    private ShopItemData.TabType selectedTab = ShopItemData.TabType.None;

    public View_ShopSell() : base()
    {
    }


    private void Start()
    {
        this.Init();
    }


    public override void Init()
    {
        base.Init();

        this.objects.Init(false);
        // Appended with +=, so any handler already on the decide button stays and
        // this one runs after it.
        this.objects.OnTapDecideButtonEvent += this.OnTapSellButton;

        // itemList has to exist before the tab handler and MakeListitem below read it.
        itemList = this.MakeList();

        this.OnTapTabEvent += (ShopItemData.TabType tabType) => { this.MakeListitem(tabType); };
        this.OnTapBackButtonEvent += () => { Screen_Shop.SharedInstance.UpdateView_ShopTop(); Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f); };
        this.MakeListitem(ShopItemData.TabType.All);

        this.objects.UranaiButton.gameObject.SetActive(false);
        this.objects.SpecialPriceItemTab.gameObject.SetActive(false);

        TutorialController.UpdatePoint("SHOP_SELL");
        TutorialController.TutorialPlay(TutorialDefine.FirstShopSell, null, null);
    }


    private void MakeListitem(ShopItemData.TabType tab)
    {
        // Tapping the tab already shown does nothing, so its rows and their receipt handlers are
        // not rebuilt.
        if (this.selectedTab == tab)
            return;

        this.selectedTab = tab;

        this.objects.ScrollList.Clear(true);

        var tabList = new List<ShopItemData.TabType>();
        // All expands to the five concrete tabs. An entry whose Tab is none of these, such as
        // None, never appears under All.
        if (tab == ShopItemData.TabType.All)
        {
            tabList.Add(ShopItemData.TabType.Item);
            tabList.Add(ShopItemData.TabType.Material);
            tabList.Add(ShopItemData.TabType.Conductor);
            tabList.Add(ShopItemData.TabType.Etcetera);
            tabList.Add(ShopItemData.TabType.SpecialPrice);
        }
        else
        {
            tabList.Add(tab);
        }

        var filterd = this.itemList.FindAll(p => tabList.Contains(p.Tab));
        foreach (var data in filterd)
        {
            var item = GameObject.Instantiate(this.objects.ListItemPrefab).GetComponent<ListItem_ShopItem>();
            item.Init(data, false);
            // Each tap adds or subtracts the row's Price. With a price of 120, two increases and
            // one decrease leave the receipt 120 higher.
            item.OnIncreaseDelegate = (ListItem_ShopItem target) => { this.objects.receiptSell.AddGetMoney(target.Price); };
            item.OnDecreaseDelegate = (ListItem_ShopItem target) => { this.objects.receiptSell.AddGetMoney(-target.Price); };
            this.objects.ScrollList.Add(item);
        }

        this.SortAndFilter(false);
        // The empty-list message shows only when no rows remain after SortAndFilter.
        this.objects.ItemNoneMsgLabel.gameObject.SetActive(this.objects.ScrollList.GetList().Length <= 0);
    }


    public void OnTapSellButton()
    {
        // This returns before any button is disabled, so the screen stays usable.
        if (GameStateManager.UserData == null)
            return;

        PopupYNShopping.PopupDataItemSell data = new PopupYNShopping.PopupDataItemSell();

        // Before is the current Yen and after adds TotalGetMoney. With 1000 Yen and a total of
        // 300, the values are 1000 and 1300.
        data.beforeValueList.Add(BRARIVELApp.InventoryData.Yen);
        data.afterValueList.Add(BRARIVELApp.InventoryData.Yen + this.objects.receiptSell.TotalGetMoney);

        List<ShopItemDataSell> items = new List<ShopItemDataSell>();
        List<long> materials = new List<long>();
        List<long> junks = new List<long>();
        // Buttons are disabled before the popup opens. The paths that follow re-enable them: the
        // popup's cancel callback, a request error in Req, and the end of a successful Req.
        this.SetChildrenButtonEnable(false);
        MajinSell_Confirmation_Popup popup = Screen_Shop.SharedInstance.InstantiatePrefab(gameObject, "MajinSell_Confirmation_Popup").GetComponent<MajinSell_Confirmation_Popup>();

        int warning = 0;

        bool decided = false;

        foreach(var i in itemList)
        {
            // Only rows with a positive SelectedCount are sold. Entries that are not
            // ShopItemDataSell are skipped.
            if (i.SelectedCount <= 0)
                continue;

            var shopData = i as ShopItemDataSell;

            if (shopData == null)
                continue;

            if(shopData.IsItem)
            {
                // Items are sent by CN with a count in Req, so the data object itself is kept.
                items.Add(shopData);
            } 
            else if(shopData.IsMaterial)
            {
                // Materials and junk are sold by individual ID. The first SelectedCount inventory
                // entries with this CN are taken: a count of 2 with 5 entries sends the first 2
                // IDs, and if fewer entries exist, only those are sent.
                var ms = BRARIVELApp.InventoryData.MaterialList.FindAll(p => p.CN == shopData.CN);
                for (int i2 = 0; i2 < ms.Count; i2++)
                {
                    if (i2 >= shopData.SelectedCount)
                        break;
                    materials.Add(ms[i2].ID);
                }
            }
            else if(shopData.IsJunk)
            {
                var js = BRARIVELApp.InventoryData.JunkList.FindAll(p => p.CN == shopData.CN);
                for (int i2 = 0; i2 < js.Count; i2++)
                {
                    if (i2 >= shopData.SelectedCount)
                        break;
                    junks.Add(js[i2].ID);
                }
            }
            else
            {
                // Rows that are none of item, material or junk are not added to the popup and
                // raise no warning.
                continue;
            }

            popup.AddMaterial(shopData);

            // warning is a bit set. Bit 1 marks Rarity of 300 or more and bit 2 marks a non-zero
            // Alert. Each message is added once, however many rows set its bit.
            if (shopData.Rarity >= 300)
                warning |= 1;
            if (shopData.Alert != 0)
                warning |= 2;
        }

        popup.UpdateList();
        popup.SetForItem(
            () => {
                this.StartCoroutine(Req(items, materials, junks)); },
             () => { this.RestoreChildrenButtonEnable(); },
             decided);

        if(warning != 0)
        {
            // Each message ends in a newline, so with both bits set the label shows the rarity
            // line and then the alert line.
            string w = string.Empty;

            if ((warning & 1) != 0)
                w += Localization.Get("SHOP_WARNING_RARITY_R") + "\n";
            if ((warning & 2) != 0)
                w += Localization.Get("SHOP_WARNING_ALERT_00") + "\n";

            popup.ShowWarningLabel(w);
        }
    }


    /// <summary>
    /// requestList counts entries per tag-stripped name for the summary popup. An item adds 1 per
    /// row whatever its COUNT, while junk and materials add 1 per ID. IDs whose inventory data
    /// cannot be found are still sent but are left out of the summary.
    /// </summary>
    IEnumerator Req(List<ShopItemDataSell> items, List<long> materials, List<long> junks)
    {
        var requestList = new Dictionary<string, int>();
        bool error = false;
        ReqInventoryVendInventory req = new ReqInventoryVendInventory();
        req.ITEM = new Item[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            req.ITEM[i] = new Item();
            req.ITEM[i].CN = items[i].CN;
            req.ITEM[i].COUNT = items[i].SelectedCount;

            var name = items[i].Name.RemoveTag();
            if (!requestList.ContainsKey(name))
                requestList[name] = 0;
            requestList[name] = requestList[name] + 1;
        }

        req.JUNK = new Junk[junks.Count];
        for (int i = 0; i < junks.Count; i++)
        {
            req.JUNK[i] = new Junk();
            req.JUNK[i].ID = junks[i];

            var j = BRARIVELApp.InventoryData.GetJunkDataFromID(junks[i]);
            if (j != null)
            {
                var name = j.Name.RemoveTag();
                if (!requestList.ContainsKey(name))
                    requestList[name] = 0;
                requestList[name] = requestList[name] + 1;
            }
        }

        req.MATERIAL = new BRARIVEL.Net.Classes.Vend.Material[materials.Count];
        for (int i = 0; i < materials.Count; i++)
        {
            req.MATERIAL[i] = new BRARIVEL.Net.Classes.Vend.Material();
            req.MATERIAL[i].ID = materials[i];

            var cm = BRARIVELApp.InventoryData.GetMaterialDataFromID(materials[i]);
            if (cm != null)
            {
                var name = cm.Name.RemoveTag();
                if (!requestList.ContainsKey(name))
                    requestList[name] = 0;
                requestList[name] = requestList[name] + 1;
            }
        }

        // The finish handler only records the error flag. The loop below polls
        // NetworkManager.IsExec each frame and reads the flag once nothing is executing.
        req.OnFinishEvent += (bool _bError) => { error = _bError; };
        NetworkManager.ConnectBy(req);

        while (NetworkManager.IsExec)
        {
            yield return null;
        }

        if (error)
        {
            this.RestoreChildrenButtonEnable();
            // On failure the buttons come back, but the rows and receipt keep the player's
            // selection.
            yield break;
        }

        PopupShop o = PopupManager.Create<PopupShop>("PopupShop");

        if (o != null)
        {
            var list = new List<string>();

            foreach (var i in requestList)
            {
                // Produces one line per distinct name, built from the SHOP_02 format with the name
                // and its count. The lines are joined with newlines below.
                list.Add(string.Format(Localization.Get("SHOP_02"), i.Key, i.Value.ToString()));
            }

            bool closed = false;

            o.Init(string.Join("\n", list.ToArray()), Localization.Get("SHOP_DIALOG_01"), () => { closed = true; });

            // Waits for the summary popup's close callback. If the popup could not be created, the
            // coroutine goes straight on to the refresh.
            while (!closed)
                yield return null;
        }

        // アイテム一覧を再初期化
        this.itemList = this.MakeList();

        // Existing rows are matched to the rebuilt data with IsSame and re-initialized in place.
        // Rows with no match are collected first and removed after the loop, so the list is not
        // changed while it is being walked.
        var addList = new List<ListItem_ShopItem>();
        var items2 = this.objects.ScrollList.GetList();

        for (int i = 0; i < items2.Length; i++)
        {
            var item = items2[i] as ListItem_ShopItem;
            if (item == null)
                continue;

            var data = this.itemList.Find(p => p.IsSame(item.ShopItemData));
            if (data == null)
            {
                addList.Add(item);
                continue;
            }

            item.Init(data, false);
        }

        if (addList.Count > 0)
        {
            foreach (var i in addList)
            {
                this.objects.ScrollList.Remove(i);
            }
            // Sorting and the empty message are refreshed only when rows were removed.
            this.SortAndFilter(false);
            this.objects.ItemNoneMsgLabel.gameObject.SetActive(this.objects.ScrollList.GetList().Length <= 0);
        }

        // After a sale the receipt is reset and the money display is refreshed from the inventory.
        this.objects.receiptSell.ResetLabels();
        this.objects.MoneySet.Set(BRARIVELApp.InventoryData.Sephirah, BRARIVELApp.InventoryData.Yen, BRARIVELApp.InventoryData.ScrapIron, true);
        this.objects.MoneySet.SetActive("03_support", false);
        this.objects.MoneySet.SetActive("04_steel", true);
        TutorialController.UpdatePoint("SHOP_SELLFINISH");

        this.RestoreChildrenButtonEnable();
    }


    /// <summary>
    /// Items are added one row per inventory entry. Junk and then materials are grouped by CN in
    /// first-seen order, each group passed as its first entry plus its size; three junk entries
    /// with CN 5 give one row built with count 3. Entries whose IsEnable is false are dropped at
    /// the end.
    /// </summary>
    private List<ShopItemData> MakeList()
    {
        var list = new List<ShopItemData>();

        var inventory = BRARIVELApp.InventoryData;

        // With no inventory the screen gets an empty list.
        if (inventory == null)
            return list;

        foreach (var data in inventory.ItemList)
        {
            list.Add(new ShopItemDataSell(data));
        }

        // リストアップしたジャンク一覧
        var ids = new List<int>();
        foreach(var data in inventory.JunkList)
        {
            if (ids.Contains(data.CN))
                continue;
            ids.Add(data.CN);
        }

        foreach(var cn in ids)
        {
            var c = cn;
            var filtered = inventory.JunkList.FindAll(p => p.CN == c);
            if (filtered.Count > 0)
                list.Add(new ShopItemDataSell(filtered[0], filtered.Count));
        }

        ids.Clear();

        // リストアップした素材一覧
        foreach (var data in inventory.MaterialList)
        {
            if (ids.Contains(data.CN))
                continue;
            ids.Add(data.CN);
        }

        foreach (var cn in ids)
        {
            var c = cn;
            var filtered = inventory.MaterialList.FindAll(p => p.CN == c);
            if (filtered.Count > 0)
                list.Add(new ShopItemDataSell(filtered[0], filtered.Count));
        }

        return list.FindAll(_ => _.IsEnable);
    }
}
