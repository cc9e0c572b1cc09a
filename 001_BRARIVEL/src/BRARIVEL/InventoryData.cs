/*
 * Holds the player's inventory as rebuilt from a server inventory response, and answers lookups
 * against it. UpdateFrom(ResInventory) is the entry point. For each section present in the
 * response, it calls the matching list overload, which replaces that whole list with new wrapper
 * objects. It then derives currency totals, the material-plus-junk count and the capacity limits,
 * and finally fires InventoryUpdateListener. The Get...From lookups read these lists and return
 * null or 0 while a list is still unfilled. The shortage helpers compare price master entries with
 * ItemList before opening a popup.
 */
using System;
using System.Collections.Generic;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

namespace BRARIVEL
{
    public class InventoryData
    {
        /// <summary>
        /// 所有しているアイテム
        /// </summary>
        public System.Collections.Generic.List<ItemData> ItemList = null;

        /// <summary>
        /// Gets the Sephirah.
        /// </summary>
		public int Sephirah
        {
			// Set in UpdateFrom to the count held under CN 30001 plus the counts along its alias
			// chain, so it can be larger than ChargedSephirah, which reads only the 30001 entry
			// itself.
			get;
			private set;
		}

        /// <summary>
        /// Gets the Sephirah.
        /// </summary>
		public int ChargedSephirah
        {
			// 0 when ItemList has no entry for the CN read in UpdateFrom, never null-dependent.
			get;
			private set;
		}

        /// <summary>
        /// Gets the Sephirah.
        /// </summary>
		public int FreeSephirah
        {
			get;
			private set;
		}

        /// <summary>
        /// Gets the Exploit.
        /// </summary>
		public int Exploit
        {
			get;
			private set;
		}

        /// <summary>
        /// Gets the Scrap iron.
        /// </summary>
		public int ScrapIron
        {
			get;
			private set;
		}

        /// <summary>
        /// Gets the Yen.
        /// </summary>
		public int Yen
        {
			get;
			private set;
		}

        /// <summary>
        /// Plain decimal digits with no group separators, e.g. a Yen of 12500 gives "12500".
        /// </summary>
        public string YenText
        {
            get { return this.Yen.ToString(); }
        }

        /// <summary>
        /// Gets the item count.
        /// </summary>
        public int ItemCount
        {
            // Refreshed only when MaterialList and JunkList both exist, so it stays 0 until both
            // sections have arrived at least once.
            get;
			private set;
        }

        /// <summary>
        /// インベントリの装備数制限
        /// </summary>
        public int ItemLimit
        {
            // The three limits keep their previous values whenever a response carries no LIMIT
            // section.
            get;
            private set;
        }

        /// <summary>
        /// インベントリの悪魔保有数限界
        /// </summary>
        public int DemonLimit
        {
            get;
            private set;
        }

        /// <summary>
        /// インベントリの武器保有数現割
        /// </summary>
        public int WeaponLimit
        {
            get;
            private set;
        }

        /// <summary>
        /// List of demons.
        /// </summary>
		public System.Collections.Generic.List<DemonData> DemonList = null;

        /// <summary>
        /// List of demons parts.
        /// </summary>
        public System.Collections.Generic.List<DemonPartsData> DemonPartsList = null;

        /// <summary>
        /// List of weapons.
        /// </summary>
		public System.Collections.Generic.List<WeaponData> WeaponList = null;

        /// <summary>
        /// List of material.
        /// </summary>
        public System.Collections.Generic.List<MaterialData> MaterialList = null;

        /// <summary>
        /// List of junk.
        /// </summary>
        public System.Collections.Generic.List<JunkData> JunkList = null;

        // インベントリの中身に変更があったときに通知
        public Action InventoryUpdateListener;

        /// <summary>
        /// Updates from response data.
        /// </summary>
        public void UpdateFrom(ResInventory data)
        {
            // Every section is optional, and a missing one leaves its list and derived values
            // untouched, so a partial response updates only what it contains.
            if (data.ITEM != null)
            {
                // 消費アイテム
                UpdateFrom(data.ITEM.LIST);

                // Must run after the ItemList rebuild above, because the alias lookups read
                // ItemList.
                Sephirah = GetItemCountFromAliasCN(30001);

                ItemData chargedData = GetItemDataFromCN(30001);
                // A missing entry is treated as zero held rather than propagated as null.
                ChargedSephirah = chargedData != null ? chargedData.Count : 0;

                ItemData freeData = GetItemDataFromCN(30002);
                FreeSephirah = freeData != null ? freeData.Count : 0;

                Exploit = GetItemCountFromAliasCN(30003);

                Yen = GetItemCountFromAliasCN(30004);

                ScrapIron = GetItemCountFromAliasCN(30005);
            }

            if (data.DEMON != null)
            {
                // 悪魔
                UpdateFrom(data.DEMON.LIST);
            }

            if (data.DEMON_PARTS != null)
            {
                // 悪魔パーツ
                UpdateFrom(data.DEMON_PARTS.LIST);
            }

            if (data.WEAPON != null)
            {
                // 武器
                UpdateFrom(data.WEAPON.LIST);
            }

            if (data.MATERIAL != null)
            {
                // 素材
                UpdateFrom(data.MATERIAL.LIST);
            }
            
            if (data.JUNK != null)
            {
                // 用品
                UpdateFrom(data.JUNK.LIST);
            }

            // 素材+用品の合計
            if (MaterialList != null && JunkList != null)
            {
                // Counts list entries, one per individual item, e.g. 12 material entries and 5
                // junk entries give 17.
                ItemCount = MaterialList.Count + JunkList.Count;
            }

            if (data.LIMIT != null)
            {
                ItemLimit   = data.LIMIT.MJ;
                DemonLimit  = data.LIMIT.DEMON;
                WeaponLimit = data.LIMIT.WEAPON;
            }

            // Fired once per call after every present section is applied, even when the response
            // changed nothing.
            if (InventoryUpdateListener != null) {
                InventoryUpdateListener ();
            }
        }

        /// <summary>
        /// Replaces ItemList instead of merging, so entries missing from the new response
        /// disappear; the other list overloads below follow the same rule.
        /// </summary>
        public void UpdateFrom(BRARIVEL.Net.Classes.CollectCount[] list)
        {
            ItemList = new List<ItemData>();
            foreach (var item in list)
            {
                ItemList.Add(new ItemData(item));
            }
        }

        public void UpdateFrom(ResInventory.Demon.List[] list)
        {
            DemonList = new List<DemonData>();
            foreach (var item in list)
            {
                DemonList.Add(new DemonData(item));
            }
        }

        public void UpdateFrom(ResInventory.DemonParts.List[] list)
        {
            DemonPartsList = new List<DemonPartsData>();
            foreach (var item in list)
            {
                DemonPartsList.Add(new DemonPartsData(item));
            }
        }

        public void UpdateFrom(ResInventory.Weapon.List[] list)
        {
            WeaponList = new List<WeaponData>();
            foreach (var item in list)
            {
                WeaponList.Add(new WeaponData(item));
            }
        }

        public void UpdateFrom(ResInventory.Material.List[] list)
        {
            MaterialList = new List<MaterialData>();
            foreach (var item in list)
            {
                MaterialList.Add(new MaterialData(item));
            }
        }

        public void UpdateFrom(ResInventory.Junk.List[] list)
        {
            JunkList = new List<JunkData>();
            foreach (var item in list)
            {
                JunkList.Add(new JunkData(item));
            }
        }

        /// <summary>
        /// Returns only the first junk entry with that CN, although several individual entries can
        /// share one CN.
        /// </summary>
        public JunkData GetJunkDataFromCN(int cn)
        {
            if (JunkList == null)
            {
                return null;
            }

            var data = JunkList.Find(i => i.CN == cn);
            return data;
        }

        /// <summary>
        /// Counts individual entries rather than summing quantities, e.g. three separate junk
        /// entries of one CN give 3.
        /// </summary>
        public int GetJunkDataCountFromCN(int cn)
        {
            if (JunkList == null)
            {
                return 0;
            }

            var datas = JunkList.FindAll(i => i.CN == cn);
            if (datas == null)
            {
                return 0;
            }

            return datas.Count;
        }
        
        public ItemData GetItemDataFromCN(int cn)
        {
            if (ItemList == null)
            {
                return null;
            }

            var data = ItemList.Find(i => i.CN == cn);
            return data;
        }

        /// <summary>
        /// Walks the alias chain recursively, returning the held count of cn plus the total for its
        /// alias, with alias 0 ending the chain. Example: holding 10 of A, whose alias is B, and 4
        /// of B, which has no alias, gives 14. A cn of 0 ends the walk at once.
        /// </summary>
        public int GetItemCountFromAliasCN(int cn)
        {
            if (cn==0)
            {
                return 0;
            }
            var data = GetItemDataFromCN(cn);
            if (data == null)
            {
                // For an unheld CN, the cached item master supplies its ALIAS_CN, so counting
                // continues through the chain without a local entry; with no master data it counts
                // as 0.
                if (MasterDataManager.SharedInstance.Cache.ITEM == null)
                    return 0;
                var cnData = MasterDataManager.SharedInstance.Cache.ITEM.GetListDataFromCN(cn);
                if (cnData == null)
                    return 0;
                return GetItemCountFromAliasCN(cnData.ALIAS_CN);
            }
            if (data.AliasCN == 0)
            {
                return data.Count;
            }
            else
            {
                return data.Count + GetItemCountFromAliasCN(data.AliasCN);
            }
        }

        /// <summary>
        /// ID selects one owned instance, while the CN lookup below returns the first instance of
        /// that master kind.
        /// </summary>
        public DemonData GetDemonDataFromID(long id)
		{
			if(DemonList == null )
			{
				return null;
			}

			var data = DemonList.Find(i => i.ID == id);
			return data;
		}
		
		public DemonData GetDemonDataFromCN(int cn)
		{
			if(DemonList == null )
			{
				return null;
			}
			
			var data = DemonList.Find(i => i.CN == cn);
			return data;
		}

		public WeaponData GetWeaponDataFromID(long id)
		{
			if(WeaponList == null )
			{
				return null;
			}
			
			var data = WeaponList.Find(i => i.ID == id);
			return data;
		}

        public JunkData GetJunkDataFromID(long id)
        {
            if (JunkList == null)
            {
                return null;
            }

            return JunkList.Find(p => p.ID == id);
        }

        public MaterialData GetMaterialDataFromID(long id)
        {
            if (MaterialList == null)
            {
                return null;
            }

            return MaterialList.Find(p => p.ID == id);
        }

        /// <summary>
        /// 指定したPriceが足りない場合は、購入促進ダイアログを出す
        /// </summary>
        /// <param name="cn"></param>
        public bool ShortagePopupFromPriceCN(int cn)
        {
            // Returns false with no popup when the price CN has no master entry.
            BRARIVEL.Net.Master.MstPrice.List priceData = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN(cn);
            if (priceData == null) { return false; }

            List<System.Object> itemDataList = new List<System.Object>();
            foreach (BRARIVEL.Net.Master.MstPrice.Item priceItem in priceData.ITEM)
            {
                // An unheld item counts as short, and a held one is short only when its Count is
                // below the required COUNT.
                ItemData localItemData = GetItemDataFromCN(priceItem.CN);
                if (localItemData != null && localItemData.Count >= priceItem.COUNT)
                {
                    // 所持数が支払額以上ある
                    continue;
                }
                else
                {
                    // 不足
                    itemDataList.Add(new ItemData(priceItem.CN, priceItem.COUNT));
                }
            }
            
            // Nothing short, including a price entry with no items, means no popup and a false
            // result.
            if (itemDataList.Count <= 0) { return false; }

            // Only the first collected shortage is shown, because ShortagePopupFromList stops
            // after one ItemData.
            ShortagePopupFromList(itemDataList.ToArray());
            return true;
        }
        
        /// <summary>
        /// 指定したObjectが足りない場合は、購入促進ダイアログを出す
        /// </summary>
        /// <param name="onPurchasePopupClose"></param>
        public void ShortagePopupFromList(object[] list, System.Action onPurchasePopupClose = null)
        {
            // Finds the first ItemData in the list, shows one popup for it and stops.
            foreach (var target in list)
            {
                // An exact type match, so subclass instances such as JunkData or MaterialData are
                // skipped.
                if (target.GetType() == typeof(ItemData))
                {
                    var itemData = target as ItemData;
                    // The key is built from the CN, e.g. CN 40 gives "SHORTAGE_ITEM_40".
                    var key = string.Format("SHORTAGE_ITEM_{0}", itemData.CN.ToString());

                    // 石の場合
                    if (itemData.CN == 30001)
                    {
                        // Only this yes/no path hands onPurchasePopupClose on, through the
                        // purchase popup opened on yes.
                        var popup = PopupManager.Create<PopupYN>("PopupYN");
                        popup.Init(Localization.Get(key), () =>
                          {
                            // はいを押したら、購入促進ポップアップを表示
                            Purchase_Popup.Open(onPurchasePopupClose);
                          }, () =>
                          {
                              // NOP
                          }, false);
                    }
                    else if (Localization.GetAll(key).Count > 0)
                    {
                        // Used when localization has text for this CN's own key.
                        var popup = PopupManager.Create<PopupOK>("PopupOK");
                        popup.Init(Localization.Get(key), () =>
                          {
                              // NOP
                          }, true);
                    }
                    else
                    {
                        // 指定したものが不足しているデータがない場合ので、汎用のを表示
						var popup = PopupManager.Create<PopupOK>("PopupOK");
						// The fallback text takes the item's display name as its {0} argument.
						popup.Init(string.Format(Localization.Get("SHORTAGE_ITEM_COMMON"), itemData.Name), () =>
                            {
                                // NOP
                            }, true);
                    }
                    // Ends the loop after the first ItemData, so at most one popup opens per call.
                    break;
                }
            }
        }


    }
}
