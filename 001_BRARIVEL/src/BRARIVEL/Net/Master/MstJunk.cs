/*
 * Holds the junk master table and a second table naming the junk types. Both lookups scan their
 * arrays in order, return the first match and return null when nothing matches. A junk's TYPE
 * value is what GetType matches against Type.TYPE to reach the type's NAME.
 */
namespace BRARIVEL.Net.Master
{
	using System;

	/// <summary>
	/// Junk master table with the names of the junk types.
	/// </summary>
	public class MstJunk : MasterDataMember
	{
		public string VER { get; set; }

		public MstJunk.List[] LIST { get; set; }

		public MstJunk.Type[] TYPE { get; set; }

		/// <summary>
		/// Overloads the parameterless object.GetType(): a call with an int argument binds here and
		/// returns null for an unlisted type.
		/// </summary>
		public MstJunk.Type GetType(int type)
		{
			return Array.Find<MstJunk.Type>(this.TYPE, (MstJunk.Type i) => {
				return i.TYPE == type;
			});
		}

		public MstJunk.List GetListDataFromCN(int cn)
		{
			return Array.Find<MstJunk.List>(this.LIST, (MstJunk.List i) => {
				return i.CN == cn;
			});
		}

		public class List
		{
			public int CN { get; set; }

			public string NAME { get; set; }

			public string KANA { get; set; }

			public string DETAIL { get; set; }

			public int TYPE { get; set; }

			public int RARITY { get; set; }

			public string ICON_PATH { get; set; }

			public int VEND { get; set; }

			public int ALERT { get; set; }
		}

		public class Type
		{
			public int TYPE { get; set; }

			public string NAME { get; set; }
		}
	}
}
