/*
 * Plain data for terminology entries; ORDER is a public field rather than a property, unlike every
 * other member of List.
 */
namespace BRARIVEL.Net.Master
{
	public class MstTerminology : MasterDataMember
	{
		public string VER { get; set; }

		public MstTerminology.List[] LIST { get; set; }

		public class List
		{
			public int ORDER;

			public int CN { get; set; }

			public string NAME { get; set; }

			public string KANA { get; set; }

			public string DETAIL { get; set; }

			public int UNLOCK_CN { get; set; }
		}
	}
}
