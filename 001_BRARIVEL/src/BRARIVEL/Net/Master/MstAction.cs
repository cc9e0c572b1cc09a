namespace BRARIVEL.Net.Master
{
	using BRARIVEL;
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Action master table: what an API costs, keyed by the API name. An API may have several
	/// entries, each one way to pay.
	/// </summary>
	public class MstAction : MasterDataMember
	{
		public string VER { get; set; }

		public MstAction.List[] LIST { get; set; }

		/// <summary>
		/// The first entry for the API; null when it has none.
		/// </summary>
		public MstAction.List GetActionInfo(string api)
		{
			return Array.Find<MstAction.List>(this.LIST, (MstAction.List i) => {
				return i.API == api;
			});
		}

		/// <summary>
		/// Every entry for the API, in table order, with its costs as item and junk data.
		/// </summary>
		public List<ActionData> GetActionData(string api)
		{
			List<ActionData> result = new List<ActionData>();
			foreach (MstAction.List list in Array.FindAll<MstAction.List>(this.LIST, (MstAction.List i) => i.API == api)) {
				ActionData data = new ActionData();
				if (list.ITEM != null) {
					foreach (MstAction.Item item in list.ITEM) {
						data.ItemDataList.Add(new ItemData(item.CN, item.COUNT));
					}
				}
				if (list.JUNK != null) {
					foreach (MstAction.Item junk in list.JUNK) {
						data.JunkDataList.Add(new JunkData(junk.CN, junk.COUNT));
					}
				}
				result.Add(data);
			}
			return result;
		}

		public class List
		{
			public string API { get; set; }

			public MstAction.Item[] ITEM { get; set; }

			public MstAction.Item[] JUNK { get; set; }
		}

		public class Item
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}
	}
}
