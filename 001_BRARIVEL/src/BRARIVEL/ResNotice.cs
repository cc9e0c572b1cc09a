/*
 * Maps the notice block: banner entries with a type, an asset URL and a link URL, and news entries
 * with a number and a URL. Parse fills them through LitJson.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のNOTICE情報
	/// </summary>
	public class ResNotice : ResponseBase
	{
		
		public Bunner[] BUNNER { get; set; }
		public News[] NEWS { get; set; }


        public ResNotice() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResNotice>( json );
		}
		#endregion


		#region Class Define
		public class Bunner
        {
			public int TYPE { get; set; }
			public string ASSET_URL { get; set; }
			public string URL { get; set; }
		}

		public class News
        {
			public int NO { get; set; }
			public string URL { get; set; }
		}

		#endregion

	}
}}
