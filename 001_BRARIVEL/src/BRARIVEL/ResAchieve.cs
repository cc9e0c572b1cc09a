/*
 * Holds the achievement block of a server response in properties that LitJson fills from JSON keys
 * of the same names. Parse builds a new instance from the reader, and ApplyToLocal passes it to
 * the app's user data when that data exists.
 */
using System.Collections.Generic;
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のACHIEVE情報
	/// </summary>
	public class ResAchieve : ResponseBase
	{
		
		public List[] LIST { get; set; }
		public int NC { get; set; }
		public Quest QUEST { get; set; }


        public ResAchieve () : base(){}

		#region ResponseBase

		public override void ApplyToLocal()
		{
            // When user data has not been created yet, the response is parsed but not applied, and
            // no error is raised.
            if (BRARIVELApp.UserData != null)
            {
                BRARIVELApp.UserData.UpdateFrom(this);
            }
		}

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResAchieve>(json);
		}
		#endregion


		#region Class Define
		public class List
        {
			public int CN { get; set; }
			public int PROGRESS { get; set; }
			public string CLEAR_DATE { get; set; }
			public string REWARD_DATE { get; set; }
		}
		
		public class Quest
        {
			public List[] CHAPTER { get; set; }
			public List[] STORY { get; set; }
		}

		#endregion

	}
}}
