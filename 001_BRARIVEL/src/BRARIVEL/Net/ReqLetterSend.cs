/*
 * Request for "letter/Send" holding an integer USER_ID and two strings, TITLE and TEXT, which the
 * caller fills in.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqLetterSend : ReqBase{

		//============================================================
		public ReqLetterSend() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "letter/Send";
		}
		//------------------------------------------------------------
		public int USER_ID{ get ; set ; }
		public string TITLE{ get ; set ; }
		/// <summary>
		/// Strings left unset stay null. No length or emptiness rule is applied here.
		/// </summary>
		public string TEXT{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// Only the base check runs, so an empty TITLE or TEXT passes.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
