/*
 * Holds the material master table. GetListDataFromCN scans LIST in order and returns the first
 * entry whose CN matches, or null when none does. A LIST that was never filled makes Array.Find
 * throw.
 */
namespace BRARIVEL.Net.Master
{
	using System;

	/// <summary>
	/// Material master table.
	/// </summary>
	public class MstMaterial : MasterDataMember
	{
		public string VER { get; set; }

		public MstMaterial.List[] LIST { get; set; }

		public MstMaterial.List GetListDataFromCN(int cn)
		{
			return Array.Find<MstMaterial.List>(this.LIST, (MstMaterial.List i) => {
				return i.CN == cn;
			});
		}

		public class List
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string KANA { get; set; }

			public string DETAIL { get; set; }

			public int RARITY { get; set; }

			public int EXP { get; set; }

			public int ELEMENTAL { get; set; }

			public string ICON_PATH { get; set; }

			public int VEND { get; set; }

			public int ALERT { get; set; }
		}
	}
}
