/*
 * Holds the library block of a server response: demons and weapons with CN, FIRST and COUNT,
 * demon-part evolution pairs, and terminology entries. Parse fills it through LitJson, and
 * ApplyToLocal passes the result to the app's library data.
 */
using System.Collections.Generic;
using LitJson;


namespace BRARIVEL {
namespace Net {
	/// <summary>
	/// 応答のLIBRARY情報
	/// </summary>
	public class ResLibrary : ResponseBase
	{
		public Demon[] DEMON { get; set; }
		public DemonPartsEvolution[] DEMON_PARTS_EVOLUTION { get; set; }
		public Weapon[] WEAPON { get; set; }
		public List[] TERMINOLOGY { get; set; }


        public ResLibrary () : base(){}

		#region ResponseBase

		public override void ApplyToLocal()
		{
            // When no library store exists, ApplyToLocal does nothing and the parsed data is not
            // applied.
            if (BRARIVELApp.LibraryData != null)
            {
                BRARIVELApp.LibraryData.UpdateFrom(this);
            }
		}



		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResLibrary>(json);
		}
		#endregion


		#region Class Define

		public class Demon {
			public int CN { get; set; }
			public string FIRST { get; set; }
			public int COUNT { get; set; }
		}

		public class DemonPartsEvolution {
			public int DEMON_CN { get; set; }
			public int DEMON_PARTS_CN { get; set; }
		}
		
		public class Weapon {
			public int CN { get; set; }
			public string FIRST { get; set; }
			public int COUNT { get; set; }
			public int DEVELOPED { get; set; }
		}
			
        // 文章
		public class List {
			public int CN { get; set; }
			public string READ { get; set; }
		}

		#endregion

	}
}}
