/*
 * Request for "letter/List" carrying the integers OFFSET and LIMIT, the same pair used by the
 * present list and purchase history requests.
 */
using LitJson;
using System.Collections.Generic;

namespace BRARIVEL.Net{
	public class ReqLetterList : ReqBase{

		//============================================================
		public ReqLetterList() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "letter/List";
		}
		//------------------------------------------------------------
		public int OFFSET{ get ; set ; }
		/// <summary>
		/// Both integers default to zero. No code here relates LIMIT to OFFSET or caps it.
		/// </summary>
		public int LIMIT{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Negative OFFSET or LIMIT values are not rejected by this override.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
