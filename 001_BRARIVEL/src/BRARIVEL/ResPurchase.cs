/*
 * Deserializes purchase data. LIST describes purchasable products with a YEN amount and bundled
 * item and material counts, HISTORY records dated past purchases with their containers, and BANNER
 * lists banner paths with open and close strings. Parse maps it through LitJson, and nothing is
 * applied locally.
 */
using LitJson;
using BRARIVEL.Net.Classes;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のPURCHASE情報
	/// </summary>
	public class ResPurchase : ResponseBase
	{
		
		public List[] LIST { get; set; }
		public History[] HISTORY { get; set; }
		public Banner[] BANNER { get; set; }


        public ResPurchase() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResPurchase>( json );
		}
		#endregion


		#region Class Define
		public class List
        {
			public int CN { get; set; }
			public string NAME { get; set; }
			public string DETAIL { get; set; }
			public string PRODUCT_ID { get; set; }
			public int ICON { get; set; }
			public int YEN { get; set; }
			public int FIRST_FLG { get; set; }
			/// <summary>
			/// Each product carries only ITEM and MATERIAL counts, whereas History's container also
			/// has demon, demon-part, weapon and junk arrays.
			/// </summary>
			public CollectCount[] ITEM { get; set; }
			public CollectCount[] MATERIAL { get; set; }
			public int DISP_FLG { get; set; }
			public int ICON_SUB { get; set; }
			public string NAME_SUB { get; set; }
		}

		public class History
        {
			public string DATE { get; set; }
			public Container CONTAINER { get; set; }

			/// <summary>
			/// This nested Container hides BRARIVEL.Net.Classes.Container inside History.
			/// </summary>
			public class Container
	        {
				public CollectCount[] ITEM { get; set; }
				public CollectCount[] MATERIAL { get; set; }
				public CollectCount[] DEMON { get; set; }
				public CollectCount[] DEMON_PARTS { get; set; }
				public CollectCount[] WEAPON { get; set; }
				public CollectCount[] JUNK { get; set; }
			}
		}

		public class Banner
        {
			public int CN { get; set; }
			public string PATH { get; set; }
			/// <summary>
			/// OPEN and CLOSE arrive as strings and are not parsed into dates here.
			/// </summary>
			public string OPEN { get; set; }
			public string CLOSE { get; set; }
		}

		#endregion

	}
}}
