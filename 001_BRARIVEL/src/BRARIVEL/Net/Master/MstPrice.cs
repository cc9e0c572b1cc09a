/*
 * Looks up price entries by CN and returns either the preferred ITEM or the first JUNK.
 * GetListFromCN finds the entry with Array.Find and sorts its ITEM array in place by descending
 * PRIORITY, so GetDataFromCN and GetItemFromCN, which both go through it, return the
 * highest-priority item, and the stored array stays reordered afterwards.
 */
namespace BRARIVEL.Net.Master
{
	using System;

	public class MstPrice : MasterDataMember
	{
		public string VER { get; set; }
		public MstPrice.List[] LIST { get; set; }

		public Item GetDataFromCN(int cn)
		{
			MstPrice.List list = this.GetListFromCN(cn);
			if ((list == null) || (list.ITEM == null) || (list.ITEM.Length <= 0)) {
				return null;
			}
			return list.ITEM [0];
		}

		public MstPrice.List GetListFromCN(int cn)
		{
			MstPrice.List list = Array.Find<MstPrice.List>(this.LIST, (MstPrice.List i) => {
				return i.CN == cn;
			});
			if (list == null) {
				return null;
			}
			if (list.ITEM != null) {
				// Descending sort: priorities 1, 5, 3 become 5, 3, 1, so ITEM[0] has PRIORITY 5;
				// Array.Sort is not stable, so equal priorities may come back in any order.
				Array.Sort<MstPrice.Item>(list.ITEM, delegate(MstPrice.Item a, MstPrice.Item b) {
					return b.PRIORITY - a.PRIORITY;
				});
			}

			return list;
		}

		public MstPrice.Junk GetJunkFromCN(int cn)
		{
			MstPrice.List list = this.GetListFromCN(cn);
			if ((list == null) || (list.JUNK == null) || (list.JUNK.Length <= 0)) {
				return null;
			}
			// JUNK is never sorted, so this is the first junk entry as stored.
			return list.JUNK [0];
		}

		public MstPrice.Item GetItemFromCN(int cn)
		{
			MstPrice.List list = this.GetListFromCN(cn);
			if ((list == null) || (list.ITEM == null) || (list.ITEM.Length <= 0)) {
				return null;
			}
			return list.ITEM [0];
		}

		public class Item
		{
			public int CN { get; set; }

			public int COUNT { get; set; }

			public int PRIORITY { get; set; }

			public int Yen {
				get {
					// Returns COUNT only when CN is 30004, and 0 for any other CN.
					return CN == 30004 ? COUNT : 0;
				}
			}
		}

		public class List
		{
			public int CN { get; set; }

			public Item[] ITEM { get; set; }

			public Junk[] JUNK { get; set; }
		}

		public class Junk
		{
			public int CN { get; set; }

			public int COUNT { get; set; }

			public int PRIORITY { get; set; }
		}
	}
}
