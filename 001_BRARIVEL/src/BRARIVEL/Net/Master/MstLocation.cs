/*
 * Holds the location master table and finds a location by CN with a linear scan, returning the
 * first match, or null when no entry has that CN.
 */
namespace BRARIVEL.Net.Master
{
	using System;

	/// <summary>
	/// Location master table.
	/// </summary>
	public class MstLocation : MasterDataMember
	{
		public string VER { get; set; }

		public MstLocation.List[] LIST { get; set; }

		public MstLocation.List GetListDataFromCN(int cn)
		{
			return Array.Find<MstLocation.List>(this.LIST, (MstLocation.List i) => {
				return i.CN == cn;
			});
		}

		public class List
		{
			public int CN { get; set; }

			public int TYPE { get; set; }

			public string NAME { get; set; }

			public string DETAIL { get; set; }
		}
	}
}
