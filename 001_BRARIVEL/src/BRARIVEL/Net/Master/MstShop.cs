/*
 * Shop master data whose entries can be checked against a time window. IsExchangeOpen scans LIST
 * for entries with TYPE 6 and returns true as soon as one is open at the given time by
 * List.IsOpen; no such entry, or none open, gives false. Each entry's CONTAINER splits its
 * contents into six arrays of CN and COUNT pairs, and BANNER holds separate URL and asset path
 * records.
 */
namespace BRARIVEL.Net.Master
{
	using System;

	public class MstShop : MasterDataMember
	{
		public string VER { get; set; }

		public MstShop.List[] LIST { get; set; }

		public MstShop.Banner[] BANNER { get; set; }

		public bool IsExchangeOpen(DateTime datetime)
		{
			// A null LIST makes the Length read throw, so LIST must be set before this is called.
			MstShop.List[] lIST = this.LIST;
			for (int i = 0; i < lIST.Length; i++) {
				MstShop.List list = lIST [i];
				if (list.TYPE != 6) {
					continue;
				}
				if (!list.IsOpen(datetime)) {
					continue;
				}
				return true;
			}
			return false;
		}

		public class List
		{
			/// <summary>
			/// Both bounds are optional and inclusive: a null or empty OPEN_DATE or CLOSE_DATE
			/// leaves that side unbounded, and a time exactly equal to CLOSE_DATE still returns
			/// true; only a later one fails. DateTime.Parse runs on every call and throws
			/// FormatException on text it cannot read.
			/// </summary>
			public bool IsOpen(DateTime time)
			{
				if (!string.IsNullOrEmpty(this.OPEN_DATE)) {
					DateTime open_TIME = DateTime.Parse(this.OPEN_DATE);
					if (time < open_TIME) {
						return false;
					}
				}
				if (!string.IsNullOrEmpty(this.CLOSE_DATE)) {
					DateTime close_TIME = DateTime.Parse(this.CLOSE_DATE);
					if (time > close_TIME) {
						return false;
					}
				}
				return true;
			}

			public int CN { get; set; }

			public int TYPE { get; set; }

			public string NAME { get; set; }

			public string KANA { get; set; }

			public string DETAIL { get; set; }

			public int PRICE_CN { get; set; }

			public string ICON_PATH { get; set; }

			public int PRIORITY { get; set; }

			public string OPEN_DATE { get; set; }

			public string CLOSE_DATE { get; set; }

			public int STOCK_MAX { get; set; }

			public MstShop.Container CONTAINER { get; set; }
		}

		public class Banner
		{
			public int CN { get; set; }

			public int TYPE { get; set; }

			public string URL { get; set; }

			public string ASSET_PATH { get; set; }
		}

		public class Container
		{
			public MstShop.Item[] ITEM { get; set; }

			public MstShop.Material[] MATERIAL { get; set; }

			public MstShop.Demon[] DEMON { get; set; }

			public MstShop.DemonParts[] DEMON_PARTS { get; set; }

			public MstShop.Weapon[] WEAPON { get; set; }

			public MstShop.Junk[] JUNK { get; set; }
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

		public class Demon
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}

		public class DemonParts
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}

		public class Weapon
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}

		public class Junk
		{
			public int CN { get; set; }

			public int COUNT { get; set; }
		}
	}
}
