/*
 * Accumulates item counts keyed by CN. AddItem looks up an existing entry with GetDataFromCN, then
 * either adds to that entry's Count or appends a new InventoryCountData, so each CN appears at
 * most once while entries are added only through AddItem.
 */
using System.Collections.Generic;

namespace BRARIVEL
{
    public class InventoryCountList
    {
        public InventoryCountList()
        {
            List = new List< InventoryCountData >();
        }

        public List< InventoryCountData > List{ get; private set; }

        public void AddItem( int cn, int count )
        {
            var data = GetDataFromCN( cn );
            // No entry exists for this CN yet. For example, AddItem(5, 2) followed by AddItem(5,
            // 3) leaves a single entry with Count 5.
            if( data == null )
            {
                List.Add( new InventoryCountData( cn, count ) );
            }
            else
            {
                data.AddCount( count );
            }
        }

        /// <summary>
        /// CNからNetクラスデータを取得
        /// </summary>
        /// <returns>The list data from c.</returns>
        /// <param name="cn">Cn.</param>
        public InventoryCountData GetDataFromCN( int cn )
        {
            // Linear scan that returns the first matching entry, or null when no entry has this
            // CN.
            InventoryCountData data = List.Find( delegate( InventoryCountData i )
            {
                return i.CN == cn;
            } );

            return data;
        }
    }

    public class InventoryCountData
    {
        public InventoryCountData( int cn, int count )
        {
            CN = cn;
            Count = count;
        }

        /// <summary>
        /// CN.
        /// </summary>
        /// <value>The c.</value>
        public int CN{ get; private set; }
        /// <summary>
        /// 数
        /// </summary>
        /// <value>The count.</value>
        public int Count{ get; private set; }

        public void AddCount( int count )
        {
            // Plain addition with no bounds, so a negative count lowers the total.
            Count += count;
        }
    }
}
