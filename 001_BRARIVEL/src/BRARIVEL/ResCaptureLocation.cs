/*
 * Deserializes the capture-location block of a server response. Gained entries arrive as arrays
 * per category, presents arrive as nested bundles of the same entry types, and experience arrives
 * as two plain integers. Parse hands the whole reader to LitJson, which fills the properties whose
 * names match the JSON keys.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のCAPTURE_LOCATION情報
	/// </summary>
	public class ResCaptureLocation : ResponseBase
	{
		
		public GetItem[] ITEM { get; set; }
		public GetCatalogItem[] DEMON { get; set; }
		public GetCatalogItem[] PARTS { get; set; }
		public GetCatalogItem[] WEAPON { get; set; }
		public GetCatalogItem[] MATERIAL { get; set; }
		public GetCatalogItem[] JUNK { get; set; }
		public GetPresent[] PRESENT { get; set; }
		public GetExp EXP { get; set; }


        public ResCaptureLocation() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResCaptureLocation>( json );
		}
		#endregion


		#region Class Define
		public class GetItem
        {
			public int CN { get; set; }
			public int COUNT { get; set; }
			public int NEW { get; set; }
		}

		/// <summary>
		/// Differs from GetItem only by the extra ID field; both carry CN, COUNT and NEW.
		/// </summary>
		public class GetCatalogItem
        {
			public int ID { get; set; }
			public int CN { get; set; }
			public int COUNT { get; set; }
			public int NEW { get; set; }
		}

		/// <summary>
		/// Each present repeats the top-level category layout, so the same entry types read both
		/// direct gains and present contents.
		/// </summary>
		public class GetPresent
        {
			public GetItem[] ITEM { get; set; }
			public GetCatalogItem[] MATERIAL { get; set; }
			public GetCatalogItem[] DEMON { get; set; }
			public GetCatalogItem[] PARTS { get; set; }
			public GetCatalogItem[] WEAPON { get; set; }
			public GetCatalogItem[] JUNK { get; set; }
		}

		public class GetExp
        {
			public int RANK { get; set; }
			public int TACTICS { get; set; }
		}

		#endregion

	}
}}
