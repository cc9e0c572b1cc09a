/*
 * Maps terminology entries as CN and READ integer pairs through LitJson. ResLibrary's TERMINOLOGY
 * uses its own List type, in which READ is a string.
 */
using System.Collections.Generic;
using LitJson;

namespace BRARIVEL { 
namespace Net {
	 /// <summary>
	 /// 応答のTERMINOLOGY情報
	 /// </summary>
	 public class ResTerminology : ResponseBase
	{
		
		public List[] LIST { get; set; }


        public ResTerminology () : base(){}
		#region ResponseBase
	
		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResTerminology>( json );
		}
		
		#endregion


		#region Class Define
		public class List
        {
			public int CN { get; set; }
			public int READ { get; set; }
		}

		#endregion

	}
    

}}
