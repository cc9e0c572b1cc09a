/*
 * Request for "user/OneWordUpdate" carrying a single string property, ONE_WORD, that the caller
 * assigns.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserOneWordUpdate : ReqBase{

		//============================================================
		public ReqUserOneWordUpdate() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/OneWordUpdate";
		}
		//------------------------------------------------------------
		public string ONE_WORD{ get ; set ; }

		//------------------------------------------------------------
		public override bool IsValid()
		{
			// ONE_WORD is not inspected, so null, empty or long strings pass here. Validity is the
			// base result.
			if(!base.IsValid()){ return false; }
			return true;
		}
		//============================================================
	}
}
