/*
 * Fieldless request whose sole override, ApiName, returns "user/Status". Validity comes unchanged
 * from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqUserStatus : ReqBase{

		//============================================================
		public ReqUserStatus() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "user/Status";
		}
		//============================================================
	}
}
