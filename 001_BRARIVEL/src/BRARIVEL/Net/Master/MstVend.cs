/*
 * Vend master data keyed by CN, with a lookup that turns an entry's ITEM array into ItemData
 * objects; MATERIAL entries are kept but never converted.
 */
namespace BRARIVEL.Net.Master
{
	using System;
	using System.Collections.Generic;

	public class MstVend : MasterDataMember
	{
		public string VER { get; set; }

		public MstVend.List[] LIST { get; set; }

		public MstVend.List GetListDataFromCN(int cn)
		{
			MstVend.List list = Array.Find<MstVend.List>(this.LIST, (MstVend.List i) => {
				return i.CN == cn;
			});
			if (list == null) {
				return null;
			}
			return list;
		}

		/// <summary>
		/// Returns an empty array, not null, when no entry matches or its ITEM is null; each Item
		/// becomes ItemData(CN, COUNT) in stored order.
		/// </summary>
		public ItemData[] GetItemListFromCN(int cn)
		{
			// This resolves to the generic collection, not the nested List class, because C#
			// matches type names by type-argument count.
			List<ItemData> list = new List<ItemData>();
			MstVend.List listDataFromCN = this.GetListDataFromCN(cn);
			if (listDataFromCN == null) {
			} else if (listDataFromCN.ITEM != null) {
				MstVend.Item[] iTEM = listDataFromCN.ITEM;
				for (int i = 0; i < iTEM.Length; i++) {
					MstVend.Item item = iTEM [i];
					list.Add(new ItemData(item.CN, item.COUNT));
				}
			}
			return list.ToArray();
		}

		public class List
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public MstVend.Item[] ITEM { get; set; }

			public MstVend.Material[] MATERIAL { get; set; }
		}

		public class Item
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}

		public class Material
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}
	}
}
