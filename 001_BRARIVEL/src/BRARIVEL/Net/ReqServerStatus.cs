/*
 * Request for "server/Status" that returns true from IsIgnoreSession unconditionally and carries
 * one integer, PLATFORM, set by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqServerStatus : ReqBase{

		//============================================================
		public ReqServerStatus() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "server/Status";
		}
		//------------------------------------------------------------
		public override bool IsIgnoreSession(){ return true; }
		//------------------------------------------------------------
		public int PLATFORM{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// An unset PLATFORM stays zero and still passes here; only ReqBase's check applies.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
