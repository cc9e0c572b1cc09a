/*
 * Fieldless request for "loginbonus/Collect". Its only override of ReqBase is ApiName, so validity
 * comes unchanged from the base class.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqLoginbonusCollect : ReqBase{

		//============================================================
		public ReqLoginbonusCollect() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "loginbonus/Collect";
		}
		//============================================================
	}
}
