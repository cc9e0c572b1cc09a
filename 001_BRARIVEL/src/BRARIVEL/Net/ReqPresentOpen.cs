/*
 * Request for "present/Open" that holds one integer, PRESENT_ID, and otherwise relies on ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqPresentOpen : ReqBase{

		//============================================================
		public ReqPresentOpen() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "present/Open";
		}
		//------------------------------------------------------------
		public int PRESENT_ID{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// PRESENT_ID is not checked, so zero or negative values pass whenever the base check
			// does.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
