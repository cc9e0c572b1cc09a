/*
 * Request for "tutorial/Regist" carrying one integer property named CN, which the caller sets.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqTutorialRegist : ReqBase{

		//============================================================
		public ReqTutorialRegist() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "tutorial/Regist";
		}
		//------------------------------------------------------------
		public int CN{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// CN is not checked, so an unset value of zero passes this override.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
