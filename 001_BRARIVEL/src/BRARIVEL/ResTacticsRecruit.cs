/*
 * Maps a list of tactics recruitment entries, each with tactics and room IDs, a FROM integer and
 * an EXPIRE string left unparsed. Parse deserializes them through LitJson.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	 /// <summary>
	 /// 応答のTACTICS_RECRUIT情報
	 /// </summary>
	 public class ResTacticsRecruit : ResponseBase
	{
		
		public RecruitList[] LIST { get; set; }


        public ResTacticsRecruit() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResTacticsRecruit>( json );
		}
		#endregion


		#region Class Define
		public class RecruitList
        {
			public int TACTICS_ID { get; set; }
			public int ROOM_ID { get; set; }
			public int FROM { get; set; }
			public string EXPIRE { get; set; }
		}

		#endregion

	}
}}
