/*
 * Parameterless request that only overrides ApiName, returning "inventory/ListAll". All other
 * behaviour, including validity, comes from ReqBase.
 */
using LitJson;

namespace BRARIVEL.Net{
	public class ReqInventoryListAll : ReqBase{

		//============================================================
		public ReqInventoryListAll() : base()
		{
		}
		//------------------------------------------------------------
		public override string ApiName()
		{
			return "inventory/ListAll";
		}
		//============================================================
	}
}
