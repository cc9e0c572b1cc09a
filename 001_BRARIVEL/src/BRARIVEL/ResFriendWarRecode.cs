/*
 * Maps friend war records: each LIST entry pairs a user ID with an array of CN and VALUE pairs.
 * Parse fills them through LitJson.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のフレンド戦績情報
	/// </summary>
	public class ResFriendWarRecode : ResponseBase
	{
		
		public List[] LIST { get; set; }


        public ResFriendWarRecode() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResFriendWarRecode>( json );
		}
		#endregion


		#region Class Define
		public class List
        {
			public int USER_ID { get; set; }
			public WarRecode[] WAR_RECODE { get; set; }
		}

		public class WarRecode
        {
			public int CN { get; set; }
			public int VALUE { get; set; }
		}

		#endregion

	}
}}
