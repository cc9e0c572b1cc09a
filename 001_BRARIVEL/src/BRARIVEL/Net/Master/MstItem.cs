/*
 * Holds the item master table and finds an item by CN with a linear scan of LIST. The first
 * matching entry wins on duplicate CNs, null comes back when none matches, and a LIST that was
 * never filled makes Array.Find throw.
 */
namespace BRARIVEL.Net.Master
{
	using System;

	/// <summary>
	/// Item master table.
	/// </summary>
	public class MstItem : MasterDataMember
	{
		public string VER { get; set; }

		public MstItem.List[] LIST { get; set; }

		public MstItem.List GetListDataFromCN(int cn)
		{
			return Array.Find<MstItem.List>(this.LIST, (MstItem.List i) => {
				return i.CN == cn;
			});
		}

		public class List
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }

			public int TYPE { get; set; }

			public string ICON_PATH { get; set; }

			public int ALIAS_CN { get; set; }

			public int VEND { get; set; }

			public int ALERT { get; set; }
		}
	}
}
