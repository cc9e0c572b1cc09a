/*
 * Fieldless request whose sole override, ApiName, returns "loginbonus/Status". Validity comes
 * unchanged from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqLoginbonusStatus : ReqBase{

		//============================================================
		public ReqLoginbonusStatus() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "loginbonus/Status";
		}
		//============================================================
	}
}
