/*
 * Request for "user/Transfer" that returns true from IsIgnoreSession and holds two strings, TRS_ID
 * and GUID, plus an integer PLATFORM.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserTransfer : ReqBase{

		//============================================================
		public ReqUserTransfer() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/Transfer";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//------------------------------------------------------------
		public string TRS_ID{ get ; set ; }
		public string GUID{ get ; set ; }
		/// <summary>
		/// Defaults to zero if unset, like PLATFORM in the other requests that return true from
		/// IsIgnoreSession.
		/// </summary>
		public int PLATFORM{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// None of the three fields is checked; only the base check decides.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
