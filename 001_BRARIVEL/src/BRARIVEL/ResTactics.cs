/*
 * Holds one tactics result: identifiers, a status, a creation-date string, and RESULT. RESULT's
 * COUNT array gives rank and tactics experience for each user together with a BENEDICTION integer
 * array. Parse fills it through LitJson.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のTacticsResult情報
	/// </summary>
	public class ResTactics : ResponseBase
	{
		
		public int ID { get; set; }


		public int ROOM_ID { get; set; }


		public int CN { get; set; }
		public int STATUS { get; set; }
		public string CREATE_DATE { get; set; }
		public Result RESULT { get; set; }

        public ResTactics() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResTactics>( json );
		}
		#endregion


		#region Class Define
		public class Result
        {
			public Count[] COUNT { get; set; }
		}

		public class Count
        {
			public int USER_ID { get; set; }
			public int NO { get; set; }
			public int RANK_EXP { get; set; }
			public int TACTICS_EXP { get; set; }
			public int[] BENEDICTION { get; set; }
		}

		#endregion

	}
}}
