/*
 * Collects ItemData entries; AddItem keeps one entry per CN by summing counts into the first entry
 * stored for that CN.
 */
namespace BRARIVEL
{
    using System;
    using System.Collections.Generic;

    public class ItemList
    {
        public ItemList()
        {
            this.List = new List<ItemData>();
        }

        public List<ItemData> List { get; private set; }

        public void AddItem(ItemData[] list)
        {
            foreach (ItemData data in list)
            {
                this.AddItem(data);
            }
        }

        /// <summary>
        /// When an entry with this CN already exists, only its Count grows and the passed object is
        /// not stored. Adding CN 10 with count 2, then CN 10 with count 3, leaves one entry with
        /// Count 5.
        /// </summary>
        public void AddItem(ItemData item)
        {
            ItemData itemDataFromCN = this.GetItemDataFromCN(item.CN);
            if (itemDataFromCN == null)
            {
                this.List.Add(item);
            }
            else
            {
                itemDataFromCN.AddCount(item.Count);
            }
        }

        /// <summary>
        /// Returns the first entry with a matching CN, or null.
        /// </summary>
        public ItemData GetItemDataFromCN(int cn)
        {
            ItemData data = this.List.Find((i) => (i.CN == cn));
            return data;
        }
    }
}
