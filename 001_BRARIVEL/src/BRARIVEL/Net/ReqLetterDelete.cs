/*
 * Request for "letter/Delete" carrying one integer, LETTER_ID, the same single-field shape as the
 * letter open request.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqLetterDelete : ReqBase{

		//============================================================
		public ReqLetterDelete() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "letter/Delete";
		}
		//------------------------------------------------------------
		public int LETTER_ID{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Nothing checks LETTER_ID, so an unset property at its default of zero still passes
			// here.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
