/*
 * Request for "user/NameUpdate" holding one string, HANDLE_NAME, set by the caller.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserNameUpdate : ReqBase{

		//============================================================
		public ReqUserNameUpdate() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/NameUpdate";
		}
		//------------------------------------------------------------
		public string HANDLE_NAME{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// No length or emptiness rule is applied to HANDLE_NAME, so a null value passes
			// whenever the base check does.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
