/*
 * Wraps one shop master entry as an exchange offer and works everything out in the constructor.
 * The constructor first stores the master entry, because the MstData property it reads next
 * depends on it. It then looks up the live shop response for the entry's CN to supply stock, picks
 * the one reward the entry grants, and builds the price list from the PRICE master record named by
 * PRICE_CN. Later reads only return these cached results.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BRARIVEL
{
    public class MajinExchangeData
    {
        private BRARIVEL.Net.Master.MstShop.List m_mstData;
        private BRARIVEL.Net.ResShop.List m_resData;
        private object m_exchangeData;
        private object[] m_priceList;

        public MajinExchangeData( BRARIVEL.Net.Master.MstShop.List data )
        {
            m_mstData = data;
            // Stock treats a null lookup result as zero, so this object still works for entries
            // with no live response.
            m_resData = BRARIVEL.Net.NetworkManager.ResponseCache.SHOP.GetDataFromCN( MstData.CN );
            m_exchangeData = GetExchangeData( MstData );
            m_priceList = GetPriceList( MstData.PRICE_CN );
        }

        public BRARIVEL.Net.Master.MstShop.List MstData
        {
            get { return m_mstData; }
        }

        public string Name
        {
            get { return MstData.NAME; }
        }

        public object ExchangeData
        {
            get { return m_exchangeData; }
        }

        public object[] PriceList
        {
            get { return m_priceList; }
        }

        public int Stock
        {
            get
            {
                // A missing shop response reads as zero stock, not as an error.
                if ( m_resData == null )
                    return 0;
                return m_resData.STOCK;
            }
        }

        /// <summary>
        /// Checks the container lists in a fixed order: demon, item, junk, material, demon parts,
        /// weapon. Only the first entry of the first non-empty list is used, so an entry holding
        /// both a demon and an item yields the demon. Returns null when every list is empty.
        /// </summary>
        private object GetExchangeData( BRARIVEL.Net.Master.MstShop.List mst )
        {
            if ( mst.CONTAINER.DEMON.Length != 0 )
            {
                var data = mst.CONTAINER.DEMON[0];
                return new DemonData( data.CN, 1 );
            }
            else if ( mst.CONTAINER.ITEM.Length != 0 )
            {
                var data = mst.CONTAINER.ITEM[0];
                return new ItemData( data.CN, 1 );
            }
            else if ( mst.CONTAINER.JUNK.Length != 0 )
            {
                var data = mst.CONTAINER.JUNK[0];
                return new JunkData( data.CN );
            }
            else if ( mst.CONTAINER.MATERIAL.Length != 0 )
            {
                var data = mst.CONTAINER.MATERIAL[0];
                return new MaterialData( data.CN );
            }
            else if ( mst.CONTAINER.DEMON_PARTS.Length != 0 )
            {
                var data = mst.CONTAINER.DEMON_PARTS[0];
                return new DemonPartsData( data.CN, 1,40);
            }
            else if ( mst.CONTAINER.WEAPON.Length != 0 )
            {
                var data = mst.CONTAINER.WEAPON[0];
                return new WeaponData( data.CN );
            }

            return null;
        }

        /// <summary>
        /// Item costs go in before junk costs, so the array holds items then junk, each group in
        /// master order. A price record with no items and no junk gives an empty array.
        /// </summary>
        private object[] GetPriceList( int cn )
        {
            var list = new List<object>();
            var data = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.PRICE.GetListFromCN( cn );

            foreach ( var item in data.ITEM )
            {
                list.Add( new ItemData( item.CN, item.COUNT ) );
            }

            foreach ( var item in data.JUNK )
            {
                list.Add( new JunkData( item.CN, item.COUNT ) );
            }

            return list.ToArray();
        }
    }
}
