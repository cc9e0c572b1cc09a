/*
 * Request for "letter/Open" that holds one integer, LETTER_ID, and names the call. All further
 * behaviour comes from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqLetterOpen : ReqBase{

		//============================================================
		public ReqLetterOpen() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "letter/Open";
		}
		//------------------------------------------------------------
		public int LETTER_ID{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// LETTER_ID goes unchecked, so validity is exactly the base class result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
